// Stand-in for the COM client program, which creates KNmIkebsBD.KNmIkebs through its ProgID.
namespace Example
{
	using System;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Text;

	using KNmIkebsBD;

	public class Program
	{
		/// <summary>
		/// Example.exe HOST PORT USER PASSWORD PROVIDER VALUE...
		/// </summary>
		public static int Main(string[] args)
		{
			KNmIkebs kn = new KNmIkebs();
			// Needs at least five arguments (host, port, user, password and provider); with fewer,
			// indexing args throws IndexOutOfRangeException.
			kn.Set_Appserver(args[0], args[1]);
			object salida;
			string error;
			// A result of 1 means the login was refused, error then holds the reason and the
			// program exits with 1.
			if (kn.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error) == 1)
			{
				Console.WriteLine(error);
				return 1;
			}
			string proveedor = args[4];
			object[] valores = args.Skip(5).ToArray<object>();
			object owner = null;
			object parametros = DBNull.Value;
			int n;
			// The remaining values are joined with spaces and sent as UTF-8 bytes under the
			// provider, so the next line decodes the same text: the values x y are stored and
			// printed as "x y".
			Mostrar("AS_ApplyUpdates", () => kn.AS_ApplyUpdates(proveedor, Encoding.UTF8.GetBytes(string.Join(" ", valores)), -1, out n, ref owner));
			Mostrar("AS_GetRecords", () => Encoding.UTF8.GetString((byte[])kn.AS_GetRecords(proveedor, -1, out n, 0, null, ref parametros, ref owner)));
			Mostrar("AS_GetProviderNames", () => kn.AS_GetProviderNames());
			Mostrar("Generic", () => kn.Generic(valores, out salida) + " " + string.Join(" ", (object[])salida));
			Mostrar("BuscarFechaServidor", () => kn.BuscarFechaServidor());
			kn.Dispose();
			return 0;
		}

		/// <summary>
		/// Only COMException is caught and printed; any other exception ends the program before
		/// Dispose runs.
		/// </summary>
		private static void Mostrar(string pStLlamada, Func<object> pLlamada)
		{
			try
			{
				Console.WriteLine(pStLlamada + ": " + pLlamada());
			}
			catch (COMException e)
			{
				Console.WriteLine(pStLlamada + ": " + e.Message);
			}
		}
	}
}
