// Stand-in for the application server that KNmIkebs calls: no database or business logic stands behind it,
// every answer is computed from the call's arguments.
namespace AppServer
{
	using System;
	using System.Collections.Concurrent;
	using System.IO;
	using System.Linq;
	using System.ServiceModel;
	using System.Threading;

	using KNmIkebsBD.ServiceReference;

	// Under Mono a FaultException reaches the client with its own text only when exception details are included.
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class Servidor : IAppServerService
	{
		private static string g_usuario = null;
		private static string g_clave = null;
		private static ConcurrentDictionary<string, object> g_datos = new ConcurrentDictionary<string, object>();
		private static ConcurrentDictionary<string, object> g_parametros = new ConcurrentDictionary<string, object>();

		/// <summary>
		/// What ActualizarSalidas and AsignaEmpresa last received.
		/// </summary>
		public static string Salidas = null;
		public static object[] Empresa = null;

		private bool conectado = false;

		public static void Main(string[] args)
		{
			ServiceHost host = Abrir(args[0], args[1], args[2]);
			Console.WriteLine("Servidor de aplicaciones escuchando en " + host.BaseAddresses[0]);
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Opens the host at net.tcp://localhost:PORT/ that accepts the given user and password.
		/// </summary>
		public static ServiceHost Abrir(string pStPuerto, string pStUsuario, string pStClave)
		{
			g_usuario = pStUsuario;
			g_clave = pStClave;
			ServiceHost host = new ServiceHost(typeof(Servidor), new Uri("net.tcp://localhost:" + pStPuerto + "/"));
			host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), "");
			host.Open();
			return host;
		}

		private void Validar()
		{
			if (!this.conectado)
				throw new FaultException("La sesión no ha ingresado: llame primero a ProgramLogin");
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			this.conectado = pDataIN.Length == 2 && g_usuario.Equals(pDataIN[0]) && g_clave.Equals(pDataIN[1]);
			pDataOUT = this.conectado ? new object[] { pDataIN[0] } : null;
			pStError = this.conectado ? "" : "El usuario o la contraseña no son válidos";
			return this.conectado ? 0 : 1;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			this.Validar();
			g_datos[ProviderName] = Delta;
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			this.Validar();
			object datos;
			if (!g_datos.TryGetValue(ProviderName, out datos))
				throw new FaultException("El proveedor " + ProviderName + " no tiene datos");
			RecsOut = 1;
			return datos;
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			this.Validar();
			return Data.Length;
		}

		public object AS_GetProviderNames()
		{
			this.Validar();
			return string.Join(",", g_datos.Keys);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			this.Validar();
			object parametros;
			g_parametros.TryGetValue(ProviderName, out parametros);
			return parametros;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			this.Validar();
			return Row;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			this.Validar();
			g_parametros[ProviderName] = Params;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			this.Validar();
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			this.Validar();
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			this.Validar();
			Salidas = pStCodProg;
			Console.WriteLine("Salidas actualizadas para " + pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			this.Validar();
			pDataOUT = pArrPrograma.Select(p => (object)Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p.ToString())).ToArray();
		}

		public int GenerarRMT(object[] pDataIN)
		{
			this.Validar();
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			this.Validar();
			Empresa = pDataIN;
			Console.WriteLine("Empresa asignada: " + string.Join(", ", pDataIN));
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			this.Validar();
			if (string.IsNullOrEmpty(pDataIN[0] as string))
			{
				pDataOUT = null;
				pStError = "La sentencia SQL está vacía";
				return 1;
			}
			pDataOUT = pDataIN;
			pStError = "";
			return 0;
		}
	}
}
