/*
 * Forwards each COM call to a sessionful WCF channel typed by IPayrollWcfService, converting COM
 * variants such as DBNull into the object[] arguments the contract expects and rethrowing most
 * failures as COMException. Set_Appserver must run first because it builds the channel in com;
 * ProgramLogin records its input so InicializaServer can rebuild the channel and replay that
 * login. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL reconnect and retry once after
 * communication or timeout errors, and AS_DataRequest, AS_GetProviderNames, AS_GetParams and
 * AS_RowRequest do so only after communication errors; ProgramLogin returns 1 for both, and the
 * rest throw. Dispose releases the channel.
 */
using KactusDiscovery;
using KSlPacofBD.ServiceReference;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KSlPacofBD
{
	[Guid("BE082246-3C94-40C6-99FD-4FF67F269B3D")]
	[ProgId("KSlPacofBD.KSlPacof")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	public class KSlPacof : IKSlPacof, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// Inactivity text placed after the exception type name when a communication or timeout
		/// error is reported instead of retried.
		/// </summary>
		string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		public KSlPacof()
		{
		}

		#region codigo Kactus

		/// <summary>
		/// Channel built by Set_Appserver and rebuilt on each reconnect; while it is null, the
		/// forwarding calls hit a NullReferenceException inside their try, and their generic catch
		/// rethrows it as a COMException.
		/// </summary>
		IPayrollWcfService com;
		/// <summary>
		/// g_data_in keeps the last login input for InicializaServer to replay; g_data_out only
		/// receives that replay's output.
		/// </summary>
		object g_data_in, g_data_out;
		/// <summary>
		/// g_direccion and g_servicio keep the Set_Appserver arguments so a reconnect rebuilds the
		/// same channel; g_Txterror receives the replayed login's error text.
		/// </summary>
		string g_Txterror, g_direccion, g_servicio;

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			object res;
			// FaultException derives from CommunicationException, so its catch must stay first;
			// otherwise a server-side fault would trigger a reconnect and retry instead of being
			// reported.
			try
			{
				res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				// A null result is returned as DBNull.Value, so the COM caller receives DBNull
				// rather than a null reference.
				return res == null ? DBNull.Value : res;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				// Reconnecting first reopens the channel from the stored direccion/servicio and replays
				// the last login; if that login returns 1 a COMException with its error text is
				// thrown and the retry below never runs.
				InicializaServer();
				res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				return res == null ? DBNull.Value : res;
			}
			catch (TimeoutException)
			{
				// An exception raised by the retry inside this catch block is not handled by the
				// sibling catches, so it reaches the caller unwrapped.
				InicializaServer();
				res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				return res == null ? DBNull.Value : res;
			}
			catch (Exception ex)
			{
				// The full type name is followed directly by the message with no separator, e.g.
				// "System.InvalidCastException" immediately followed by its text.
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Every forwarding member depends on com, so COM clients must call this before anything
		/// else; the stored values let InicializaServer repeat it.
		/// </summary>
		public void Set_Appserver(string direccion, string servicio)
		{
			g_direccion = direccion;
			g_servicio = servicio;
			com = new ServiceWrapper<IPayrollWcfService>(direccion, servicio).Channel;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			if (CommandText == null)
				CommandText = "";
			// DBNull becomes "", which the next step wraps, so Params = DBNull reaches the service
			// as the one-element array {""}.
			if (Params is DBNull)
				Params = "";
			object[] paramObject;
			// Any value that is not already an array, including a single scalar, is wrapped in a
			// one-element array.
			if (Params is object[])
				paramObject = (object[])Params;
			else
			{
				paramObject = new object[1];
				paramObject[0] = Params;
			}

			object res;
			try
			{
				// Whatever the service writes back into paramObject is discarded: after every
				// successful call, including both retries, the caller's Params is overwritten with
				// an empty string.
				res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramObject, ref OwnerData);
				Params = "";
				return res;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramObject, ref OwnerData);
				Params = "";
				return res;
			}
			catch (TimeoutException)
			{
				InicializaServer();
				res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramObject, ref OwnerData);
				Params = "";
				return res;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] dataObject;
			// The cast runs before the try, so a value of any other type throws
			// InvalidCastException straight to the caller; DBNull is sent as {""}.
			if (!(Data is DBNull))
				dataObject = (object[])Data;
			else
			{
				dataObject = new object[1];
				dataObject[0] = "";
			}
			try
			{
				return com.AS_DataRequest(ProviderName, dataObject);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_DataRequest(ProviderName, dataObject);
			}
			catch (TimeoutException ex)
			{
				// Unlike AS_ApplyUpdates, a timeout here is not retried; the message is the type
				// name followed directly by the inactivity text.
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
			{
				// OwnerData travels by ref, so whatever the service writes back reaches the COM
				// caller.
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				// Row is forwarded as-is, without the DBNull or array conversion used by
				// AS_DataRequest and AS_GetRecords.
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// No reconnect here: communication errors become a COMException carrying only the WCF
		/// message, while Params and OwnerData come back as the service leaves them.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		#endregion

		#region metodos propios
		/// <summary>
		/// The channel is rebuilt before the login replay because ProgramLogin calls through com;
		/// ProgramLogin returns 1 on its own communication or timeout errors, so an unreachable
		/// server also ends in the COMException below.
		/// </summary>
		private void InicializaServer()
		{
			Set_Appserver(g_direccion, g_servicio);
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
				throw new COMException(g_Txterror);
		}

		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			try
			{
				// Stored before the cast, so a reconnect replays exactly the object the caller
				// passed.
				g_data_in = p_data_in;
				// Input must be an object array or null; any other type throws
				// InvalidCastException, which the generic catch rethrows with only its message.
				object[] lDataIN = (object[])p_data_in, lDataOUT;
				int lResult = com.ProgramLogin(lDataIN, out lDataOUT, out p_txtError);
				p_data_out = lDataOUT;
				return lResult;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				// Channel failures are not thrown: the call returns 1, with p_data_out set to a
				// boxed 0 and the WCF message as the error text, which InicializaServer checks.
				p_data_out = 0;
				p_txtError = ex.Message;
				return 1;
			}
			catch (TimeoutException ex)
			{
				p_data_out = 0;
				p_txtError = ex.Message;
				return 1;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message);
			}
		}

		public int Generic(object pDataIN, out object pDataOUT)
		{
			object[] lDataIN;
			// DBNull is sent as {""}; the cast of any other value happens outside the try, so a
			// non-array input throws InvalidCastException unwrapped.
			if (pDataIN is DBNull)
			{
				lDataIN = new object[1];
				lDataIN[0] = "";
			}
			else
				lDataIN = (object[])pDataIN;
			try
			{
				object[] lDataOUT;
				int lResult = com.Generic(lDataIN, out lDataOUT);
				pDataOUT = lDataOUT;
				return lResult;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				// Generic never reconnects; communication and timeout errors both yield the type
				// name followed by the inactivity text.
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public System.DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				// From here on, the type name and the text are separated by two spaces.
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
		{
			try
			{
				// Casting inside the try means a non-array argument surfaces as a COMException
				// rather than a raw InvalidCastException.
				object[] lArrPrograma = (object[])pArrPrograma, lDataOUT;
				com.BuscarPathProgramaArreglo(lArrPrograma, pStParams, pStTipUsua, pStCodUsua, out lDataOUT);
				pDataOUT = lDataOUT;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public int GenerarRMT(object pDataIN)
		{
			try
			{
				return com.GenerarRMT((object[])pDataIN);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void AsignaEmpresa(object pDataIN)
		{
			try
			{
				com.AsignaEmpresa((object[])pDataIN);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
			object[] lDataIN, lDataOUT;
			int respuesta;

			try
			{
				lDataIN = (object[])pDataIN;
				respuesta = com.EjecutarSQL(lDataIN, out lDataOUT, out pStError);
				pDataOUT = lDataOUT;
				return respuesta;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				// A failed cast raises InvalidCastException, not a communication error, so
				// reaching this retry means pDataIN already converted once.
				InicializaServer();
				// The cast is repeated because C# does not treat a variable assigned inside try as
				// definitely assigned in its catch blocks.
				lDataIN = (object[])pDataIN;
				respuesta = com.EjecutarSQL(lDataIN, out lDataOUT, out pStError);
				pDataOUT = lDataOUT;
				return respuesta;
			}
			catch (TimeoutException)
			{
				InicializaServer();
				lDataIN = (object[])pDataIN;
				respuesta = com.EjecutarSQL(lDataIN, out lDataOUT, out pStError);
				pDataOUT = lDataOUT;
				return respuesta;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public int ValorConcepto(object pDataIn, out object pDataOut, out string lStError)
		{
			try
			{
				object[] lDataIn = (object[])pDataIn, lDataOut;
				int lResult = com.ValorConcepto(lDataIn, out lDataOut, out lStError);
				pDataOut = lDataOut;
				return lResult;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				// ValorConcepto does not reconnect; channel errors return as the type name plus
				// the inactivity text.
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		#endregion
		#region IDisposable Support


		private void OnChannelFaulted(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Close on a faulted WCF channel throws, so a faulted channel is aborted and any other is
		/// closed; nothing happens if Set_Appserver never ran.
		/// </summary>
		public void Dispose()
		{
			if (com != null)
			{
				IClientChannel channel = (IClientChannel)com;
				if (channel.State == CommunicationState.Faulted)
				{
					channel.Abort();
				}
				else
				{
					channel.Close();
				}
			}

		}
		#endregion
	}
}
