/*
 * Exercises KNmIkebs end to end against the in-process Servidor host. Each test opens the host
 * with Servidor.Abrir on a port no other test uses, connects through Set_Appserver and
 * ProgramLogin (mostly via Conectar), then asserts what comes back. Because the host runs in the
 * test process, tests read Servidor's static fields directly, and the provider data the server
 * stores is static too, so it outlives a closed host. Faults thrown by the server are expected to
 * reach the caller as COMException carrying the fault text.
 */
namespace KNmIkebsBD.Tests
{
	using System;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.ServiceModel;
	using System.Text;

	using AppServer;
	using Xunit;

	/// <summary>
	/// Each test opens the stand-in server on a port of its own and calls KNmIkebs as a COM client does.
	/// </summary>
	public class KNmIkebsTests
	{
		/// <summary>
		/// Requires a host already open on pStPuerto; the assertion fails the calling test if the
		/// fixed pair "ana"/"clave" is refused, so every host in this class is opened with that
		/// pair.
		/// </summary>
		private KNmIkebs Conectar(string pStPuerto)
		{
			KNmIkebs kn = new KNmIkebs();
			kn.Set_Appserver("localhost", pStPuerto);
			object salida;
			string error;
			Assert.Equal(0, kn.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
			return kn;
		}

		[Fact]
		public void ProgramLogin_AceptaSoloElParCorrecto()
		{
			using (ServiceHost host = Servidor.Abrir("8711", "ana", "clave"))
			using (KNmIkebs kn = new KNmIkebs())
			{
				object salida;
				string error;
				kn.Set_Appserver("localhost", "8711");
				// A refused login leaves the same object usable: the second ProgramLogin on it
				// succeeds, and the output holds only the user name.
				Assert.Equal(1, kn.ProgramLogin(new object[] { "ana", "otra" }, out salida, out error));
				Assert.Equal("El usuario o la contraseña no son válidos", error);
				Assert.Equal(0, kn.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
				Assert.Equal(new object[] { "ana" }, salida);
			}
		}

		[Fact]
		public void DatosDeProveedor_SeGuardanYSeLeen()
		{
			using (ServiceHost host = Servidor.Abrir("8712", "ana", "clave"))
			using (KNmIkebs kn = this.Conectar("8712"))
			{
				byte[] paquete = Encoding.UTF8.GetBytes("clientes");
				object owner = null;
				object parametros = DBNull.Value;
				int n;
				// The server returns null from AS_ApplyUpdates; the test expects it to arrive as
				// DBNull.Value, and expects the bytes stored under "clientes" to come back
				// unchanged from AS_GetRecords.
				Assert.Equal(DBNull.Value, kn.AS_ApplyUpdates("clientes", paquete, -1, out n, ref owner));
				Assert.Equal(paquete, kn.AS_GetRecords("clientes", -1, out n, 0, null, ref parametros, ref owner));
				// The DBNull.Value passed in as parametros is expected back as an empty string.
				Assert.Equal("", parametros);
				Assert.Contains("clientes", ((string)kn.AS_GetProviderNames()).Split(','));
				// A provider with no stored data makes the server throw a FaultException, expected
				// here as a COMException whose message contains the fault text.
				COMException e = Assert.Throws<COMException>(() => kn.AS_GetRecords("ninguno", -1, out n, 0, "", ref parametros, ref owner));
				Assert.Contains("El proveedor ninguno no tiene datos", e.Message);
			}
		}

		[Fact]
		public void OtrasLlamadasDeProveedor_DevuelvenLoRecibido()
		{
			using (ServiceHost host = Servidor.Abrir("8713", "ana", "clave"))
			using (KNmIkebs kn = this.Conectar("8713"))
			{
				object owner = null;
				object parametros = "fecha=2026";
				// AS_Execute stores parametros under the provider name and AS_GetParams reads it
				// back; AS_DataRequest returns the length of the array the server receives, so 1
				// means DBNull.Value reached it as a one-element array.
				kn.AS_Execute("nomina", "update", ref parametros, ref owner);
				Assert.Equal("fecha=2026", kn.AS_GetParams("nomina", ref owner));
				Assert.Equal(1, kn.AS_DataRequest("nomina", DBNull.Value));
				Assert.Equal("fila 3", kn.AS_RowRequest("nomina", "fila 3", 0, ref owner));
			}
		}

		[Fact]
		public void LlamadasDeLaAplicacion_RespondenASuEntrada()
		{
			using (ServiceHost host = Servidor.Abrir("8714", "ana", "clave"))
			using (KNmIkebs kn = this.Conectar("8714"))
			{
				object salida;
				string error;
				// The server's Generic returns its input's length and echoes the input, so 1 and {
				// "" } show DBNull.Value arriving as a one-element array holding an empty string.
				Assert.Equal(1, kn.Generic(DBNull.Value, out salida));
				Assert.Equal(new object[] { "" }, salida);
				// Client and host share one clock here, so the server time must fall within the
				// last five seconds.
				Assert.InRange(kn.BuscarFechaServidor(), DateTime.Now.AddSeconds(-5), DateTime.Now);
				kn.BuscarPathProgramaArreglo(new object[] { "nomina.exe" }, "", "A", "ana", out salida);
				Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "nomina.exe"), ((object[])salida)[0]);
				Assert.Equal(2, kn.GenerarRMT(new object[] { "a", 7 }));
				kn.AsignaEmpresa(new object[] { "01", "Central" });
				// Empresa and Salidas are static fields set by the host inside this process, so
				// the test reads them directly.
				Assert.Equal(new object[] { "01", "Central" }, Servidor.Empresa);
				kn.ActualizarSalidas("NOM01");
				Assert.Equal("NOM01", Servidor.Salidas);
				Assert.Equal(0, kn.EjecutarSQL(new object[] { "select 1", 5 }, out salida, out error));
				Assert.Equal(new object[] { "select 1", 5 }, salida);
				// An empty first element makes EjecutarSQL return 1 with the server's message
				// instead of throwing; a string passed where an array is expected must raise
				// COMException.
				Assert.Equal(1, kn.EjecutarSQL(new object[] { "" }, out salida, out error));
				Assert.Equal("La sentencia SQL está vacía", error);
				Assert.Throws<COMException>(() => kn.GenerarRMT("no es arreglo"));
			}
		}

		[Fact]
		public void TrasPerderLaConexion_ReintentaConLoginRepetido()
		{
			// The host is not in a using block because it is replaced mid-test; it is closed after
			// the clients are disposed.
			ServiceHost host = Servidor.Abrir("8715", "ana", "clave");
			using (KNmIkebs kn = this.Conectar("8715"))
			using (KNmIkebs otro = this.Conectar("8715"))
			using (KNmIkebs cambios = this.Conectar("8715"))
			using (KNmIkebs sql = this.Conectar("8715"))
			{
				byte[] paquete = Encoding.UTF8.GetBytes("cargos");
				object owner = null;
				object parametros = DBNull.Value;
				object salida;
				string error;
				int n;
				kn.AS_ApplyUpdates("cargos", paquete, -1, out n, ref owner);
				// Closing and reopening the host drops every session, so the new host sees each
				// client as not logged in, while the static store still holds "cargos".
				host.Close();
				host = Servidor.Abrir("8715", "ana", "clave");
				// kn is expected to log in again and repeat the read, returning the stored bytes.
				Assert.Equal(paquete, kn.AS_GetRecords("cargos", -1, out n, 0, null, ref parametros, ref owner));
				// Generic on otro is expected to fail with the timeout message rather than be
				// retried.
				COMException e = Assert.Throws<COMException>(() => otro.Generic(DBNull.Value, out salida));
				Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
				// After a timeout the server may already have applied the call, so it is not sent again.
				e = Assert.Throws<COMException>(() => cambios.AS_ApplyUpdates("puestos", paquete, -1, out n, ref owner));
				Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
				// Reading "puestos" through kn shows that the update sent through cambios never
				// reached the server.
				e = Assert.Throws<COMException>(() => kn.AS_GetRecords("puestos", -1, out n, 0, null, ref parametros, ref owner));
				Assert.Contains("El proveedor puestos no tiene datos", e.Message);
				// EjecutarSQL is likewise not sent again, so the delete never runs.
				e = Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "delete from cargos" }, out salida, out error));
				Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
			}
			// Closes the reopened host, which is the one the variable now holds.
			host.Close();
		}

		[Fact]
		public void LlamadaSinSesion_EsCOMException()
		{
			using (ServiceHost host = Servidor.Abrir("8716", "ana", "clave"))
			{
				KNmIkebs kn = new KNmIkebs();
				// Before Set_Appserver there is no server to call, and the call must still raise
				// COMException.
				Assert.Throws<COMException>(() => kn.AS_GetProviderNames());
				kn.Set_Appserver("localhost", "8716");
				// With the server set but no login, the server's fault must arrive with exactly
				// its own text.
				COMException e = Assert.Throws<COMException>(() => kn.AS_GetProviderNames());
				Assert.Equal("La sesión no ha ingresado: llame primero a ProgramLogin", e.Message);
				kn.Dispose();
				// After Dispose, calls are again expected to raise COMException.
				Assert.Throws<COMException>(() => kn.BuscarFechaServidor());
			}
		}
	}
}
