/*
 * Exposes a COM-registered object that forwards each call from COM clients to a sessionful WCF
 * service through the channel built by Set_Appserver. It converts COM variants into the object
 * arrays the service contract expects. Set_Appserver must run first, and ProgramLogin records its
 * input. After a communication failure, InicializaServer uses those stored values to rebuild the
 * channel and log in again, and several methods then resend the failed call once while the rest
 * report it. Most caught failures are rethrown as COMException, carrying either the service
 * fault's message or the exception type name followed by a message.
 */
namespace KNmIkebsBD 
{
	using KactusDiscovery;

	using System.ServiceModel;
	
	using System.Runtime.InteropServices;
	
	using System; 
  
	#region Proyecto
	using KNmIkebsBD.ServiceReference;
	using Midas;
	#endregion
	
	/// <summary>
	/// COM clients bind to this interface through the fixed GUID, so changing the GUID or
	/// reordering the members breaks clients built against the registered layout.
	/// </summary>
	[Guid("CD9809A0-70AB-4FCF-8401-0B11240AA1F3")]   
	[ComVisible(true)]
	public interface IKNmIkebs
	{
		/// <summary>
		/// Must be called before any other member, because the channel stays null until then.
		/// </summary>
		void Set_Appserver(string valueA, string valueB);
		/// <summary>
		/// InicializaServer treats a result of 1 from this call as a failed login.
		/// </summary>
		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
		int Generic(object pDataIN, out object pDataOUT);
		DateTime BuscarFechaServidor();
		void ActualizarSalidas(String pStCodProg);
		void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT);
		int GenerarRMT(object pDataIN);
		void AsignaEmpresa(object pDataIN);
		int EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError);
	}
	
	/// <summary>
	/// AutoDual generates a class interface over all public members, so the IAppServer methods are
	/// reachable through late binding as well as through the interfaces.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[Guid("A84BDBBC-8CAB-4DAB-956D-051CEBB5AEEB")]
	[ProgId("KNmIkebsBD.KNmIkebs")]

	public class KNmIkebs : IKNmIkebs, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// Null until Set_Appserver runs, and replaced by each later call to it, so every method
		/// reads the field again after a reconnect instead of keeping a local copy.
		/// </summary>
		private IAppServerService com = null; 
  
		/// <summary>
		/// These five fields exist only so InicializaServer can replay Set_Appserver and
		/// ProgramLogin; g_data_out and g_Txterror merely receive that replay's outputs.
		/// </summary>
		private Object g_data_in = null;
		private Object g_data_out = null;
		private string g_Txterror=null;
		private string g_valueA=null;
		private string g_valueB=null;

		/// <summary>
		/// Appended to the exception type name for timeout and communication errors: the AS_
		/// methods join them directly, the other methods put two spaces between.
		/// </summary>
		private string Message="El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		public KNmIkebs()
		{
		}

		/// <summary>
		/// Rebuilds the channel and logs in again with the stored values. Only a login result of 1
		/// throws, and a communication or timeout failure inside ProgramLogin yields 0, so neither
		/// stops the caller's retry.
		/// </summary>
		private void InicializaServer()
		{
			this.Set_Appserver(this.g_valueA,this.g_valueB);
			if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
			{
				throw  new COMException(this.g_Txterror);
			}
		} 

		#region Inteface_kactus
		
        /// <summary>
        /// Sends the delta to the provider. On a communication failure it rebuilds the session and
        /// sends the delta once more.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
			try 
			{
				object UpdateStatus = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

				// A null status is replaced by DBNull.Value, which COM receives as a null variant
				// rather than an empty one.
				if (UpdateStatus == null)
				{
					return DBNull.Value;
				}
			
				return UpdateStatus;
			}
			catch (System.ServiceModel.FaultException e)
			{
				// This handler must stay before the CommunicationException handler, because
				// FaultException derives from CommunicationException. Moving it would turn
				// service-side faults into a reconnect and resend.
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException)
			{
				// The resend sits outside the try, so if it fails again the exception reaches the
				// caller unwrapped.
				InicializaServer();
				object UpdateStatus = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

				if (UpdateStatus == null)
				{
					return DBNull.Value;
				}
			
				return UpdateStatus;
			}
			catch (System.TimeoutException ex)
			{
				// The server may have applied the delta before the reply was lost, so it is not sent again.
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Unlike the other methods, a timeout here also triggers a reconnect and retry.
		/// </summary>
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
		
			if (CommandText == null) 
				CommandText = "";
			// DBNull becomes "", and any non-array is then wrapped in a one-element array. For
			// example, DBNull is sent as {""}, 5 is sent as {5}, and an object[] passes through
			// unchanged.
			if (Params is DBNull) 
				Params = "";
		
			object[] _Params;
			if (Params is Object[] && Params is DBNull == false)
				_Params = (object[]) Params;
			else 
			{
				_Params = new object[1];
				_Params[0] = Params;
			}
			try
			{
				object gtRec= com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
				// On success the caller gets Params back as "", so values the service writes into
				// _Params are not handed on.
				Params = "";
				return gtRec;
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				object gtRec= com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
				Params = "";
				return gtRec;
			}
			catch (System.TimeoutException)
			{
				InicializaServer();
				object gtRec= com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
				Params = "";
				return gtRec;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Any Data other than DBNull is cast to object[] before the try, so a non-array value
		/// raises InvalidCastException here instead of a COMException.
		/// </summary>
		public object AS_DataRequest(string ProviderName, object Data)
		{
		
            object[] _Data ;
            if (!(Data is DBNull)) 
                _Data = (object[])Data;
            else
            {
                // DBNull is sent as the one-element array {""}.
                _Data = new object[1];
                _Data[0] = "";
            }
			try 
			{
				object pData = com.AS_DataRequest(ProviderName, _Data);
				return pData;
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				object pData = com.AS_DataRequest(ProviderName, _Data);
				return pData;
			}
			catch (System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message );
			}
		}

		public object AS_GetProviderNames()
		{
		
			try 
			{
				object pData= com.AS_GetProviderNames();
			
				return pData;
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				object pData= com.AS_GetProviderNames();
			
				return pData;
			}
			catch (System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message );
			}
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
		
			try 
			{
				object pData = com.AS_GetParams(ProviderName, ref OwnerData);
				return pData;
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				object pData = com.AS_GetParams(ProviderName, ref OwnerData);
				return pData;
			}
			catch (System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message );
			}
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
		
			try 
			{
			
				object tRow = com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			
				return tRow;
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException)
			{
				InicializaServer();
				object tRow = com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			
				return tRow;
			}
			catch (System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message );
			}
		}

		/// <summary>
		/// There is no reconnect here, and a communication failure is reported with only its own
		/// message.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
		
			try 
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				throw new COMException(e.Message);
			}	
			catch (System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message );
			}
		}

		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
		
			try
			{
				// The input is stored before the cast, so InicializaServer replays exactly what
				// the caller last passed, even when that cast then fails.
				this.g_data_in = p_data_in;
				object[] pDataIN = (object[])p_data_in;
				object[] pDataOUT;
				int pResultado = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
				p_data_out = pDataOUT;
				return pResultado;
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException e)
			{
				// Communication and timeout failures do not throw here: they return 0, set
				// p_data_out to the integer 0, and return the exception message as the error text.
				p_data_out = 0;
				p_txtError= e.Message;
				return 0;
			}
			catch (System.TimeoutException e)
			{
				p_data_out = 0;
				p_txtError= e.Message;
				return 0;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message);
			}
		}

		public int Generic(object pDataIN, out object pDataOUT)
		{
		
			object [] _pDataIN;
			// DBNull is sent as {""}. Any other non-array input fails the cast before the try.
			if (pDataIN is DBNull) 
			{
				_pDataIN = new object[1];
				_pDataIN[0]= "";
			}
			else
				_pDataIN = (object[]) pDataIN;
			
			try 
			{
				object[] _pDataOUT;
				int result = this.com.Generic(_pDataIN,out _pDataOUT);
				pDataOUT = _pDataOUT;
				return result;
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				// There is no reconnect here; a communication failure reports the type name plus
				// the inactivity text.
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message );
			}
		}

		/// <summary>
		/// There is no reconnect in this method or in the ones below that lack one. Each failure
		/// text is the type name, two spaces, and then either the inactivity text or the
		/// exception's message.
		/// </summary>
		public DateTime BuscarFechaServidor()
		{
			try 
			{
				return this.com.BuscarFechaServidor();
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message );
			}
		}
  
		public void ActualizarSalidas(String pStCodProg)
		{
			try 
			{
				this.com.ActualizarSalidas(pStCodProg);
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message );
			}
		}

		public void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT)
		{
			try 
			{
				// pArrPrograma must be an object[], and the service's output array is handed back
				// through pDataOUT.
				object[] pDataIN = (object[]) pArrPrograma;
				object[] pDataOUTs;
				this.com.BuscarPathProgramaArreglo(pDataIN, pStParams, pStTipUsua, pStCodUsua, out pDataOUTs);
				pDataOUT = pDataOUTs;
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message );
			}
		}

		public int GenerarRMT(object pDataIN)
		{
			try 
			{
				object[] pDataIns = (object[]) pDataIN;
				int resultado = this.com.GenerarRMT(pDataIns);
				return resultado;
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message );
			}
		}

		public void AsignaEmpresa(object pDataIN)
		{
			try 
			{
				object[] pDataIns = (object[]) pDataIN;
				this.com.AsignaEmpresa(pDataIns);
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (System.TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message );
			}
		}

		public int EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError)
		{
			try 
			{
				object[] pDataIns = (object[]) pDataIN;
				object[] pDataOUTs;
				int resultado = this.com.EjecutarSQL(pDataIns, out pDataOUTs, out pStError);
				pDataOUT=pDataOUTs;
				return resultado;
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (System.ServiceModel.CommunicationException )
			{
				// Reconnects and runs the statement once more with the same input. The cast is
				// repeated because the try block's local is out of scope in this handler.
				InicializaServer();
				object[] pDataIns = (object[]) pDataIN;
				object[] pDataOUTs;
			    int resultado = this.com.EjecutarSQL(pDataIns, out pDataOUTs, out pStError);
				pDataOUT=pDataOUTs;
				return resultado;
			}
			catch (System.TimeoutException ex)
			{
				// The server may have run the statement before the reply was lost, so it is not run again.
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName  + "  " + ex.Message );
			}
		}

		#endregion

		/// <summary>
		/// Keeps the two values so InicializaServer can rebuild the channel with the same arguments
		/// after a failure. Each call aborts the previous channel, which may be faulted, before replacing it.
		/// </summary>
		public void Set_Appserver(string valueA, string valueB)
        {
            this.g_valueA = valueA;
            this.g_valueB = valueB;
            if (this.com != null)
                ((IClientChannel)this.com).Abort();
            com = new ServiceWrapper<IAppServerService>(valueA,valueB).Channel;
        }
 
		void OnChannelFaulted(object sender, EventArgs e)
		{			
		}

		/// <summary>
		/// Closes the session channel; it does not clear the field, so any call made after Dispose
		/// still uses the closed channel.
		/// </summary>
		public void Dispose()
		{
			if (com != null)
			{
				IClientChannel channel = (IClientChannel)com;
				// Close on a faulted WCF channel throws, so a faulted channel is aborted instead.
				if (channel.State == System.ServiceModel.CommunicationState.Faulted)
					channel.Abort();
				else
					channel.Close();
			}
		}
	}
}
