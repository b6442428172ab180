/*
 * Defines the WCF service contract that the COM wrapper calls through, with one operation per
 * wrapper method. Messages are matched by each operation's Action and ReplyAction strings, built
 * from the contract namespace and the IKSlPacofWCF name, not by this interface's C# name, so those
 * strings must match the service exactly. Parameters typed object often carry arrays, which is why
 * most operations declare object[] as a known type.
 */
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace KSlPacofBD.ServiceReference
{
	/// <summary>
	/// SessionMode.Required demands a binding that supports sessions, so calls made over one
	/// channel share a server session; ConfigurationName is the contract name the client endpoint
	/// configuration must use.
	/// </summary>
	[ServiceContract(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKSlPacofWCF", SessionMode = System.ServiceModel.SessionMode.Required), GeneratedCode("System.ServiceModel", "4.0.0.0")]
	public interface IPayrollWcfService
	{
		/// <summary>
		/// ServiceKnownType(object[]) lets the serializer accept an object array where the
		/// signature only says object, as with Delta or OwnerData.
		/// </summary>
		[OperationContract(Action = "http://kactus/IKSlPacofWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKSlPacofWCF/AS_ApplyUpdatesResponse")]
		[ServiceKnownType(typeof(object[]))]
		object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

		/// <summary>
		/// Params is typed object[] here, unlike the wrapper's object parameter, so the wrapper
		/// must turn variants into an array before calling.
		/// </summary>
		[OperationContract(Action = "http://kactus/IKSlPacofWCF/AS_GetRecords", ReplyAction = "http://kactus/IKSlPacofWCF/AS_GetRecordsResponse")]
		[ServiceKnownType(typeof(object[]))]
		object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

		[ServiceKnownType(typeof(object[]))]
		[OperationContract(Action = "http://kactus/IKSlPacofWCF/AS_DataRequest", ReplyAction = "http://kactus/IKSlPacofWCF/AS_DataRequestResponse")]
		object AS_DataRequest(string ProviderName, object[] Data);

		[OperationContract(Action = "http://kactus/IKSlPacofWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKSlPacofWCF/AS_GetProviderNamesResponse")]
		object AS_GetProviderNames();

		[OperationContract(Action = "http://kactus/IKSlPacofWCF/AS_GetParams", ReplyAction = "http://kactus/IKSlPacofWCF/AS_GetParamsResponse")]
		[ServiceKnownType(typeof(object[]))]
		object AS_GetParams(string ProviderName, ref object OwnerData);

		[OperationContract(Action = "http://kactus/IKSlPacofWCF/AS_RowRequest", ReplyAction = "http://kactus/IKSlPacofWCF/AS_RowRequestResponse")]
		[ServiceKnownType(typeof(object[]))]
		object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

		[OperationContract(Action = "http://kactus/IKSlPacofWCF/AS_Execute", ReplyAction = "http://kactus/IKSlPacofWCF/AS_ExecuteResponse")]
		[ServiceKnownType(typeof(object[]))]
		void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

		/// <summary>
		/// Returns a status code, an output array and an error text; the wrapper treats a status of
		/// 1 as a failed login when reconnecting.
		/// </summary>
		[OperationContract(Action = "http://kactus/IKSlPacofWCF/ProgramLogin", ReplyAction = "http://kactus/IKSlPacofWCF/ProgramLoginResponse")]
		[ServiceKnownType(typeof(object[]))]
		int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

		[ServiceKnownType(typeof(object[]))]
		[OperationContract(Action = "http://kactus/IKSlPacofWCF/Generic", ReplyAction = "http://kactus/IKSlPacofWCF/GenericResponse")]
		int Generic(object[] pDataIN, out object[] pDataOUT);

		/// <summary>
		/// No known type is declared because nothing in this signature is typed object.
		/// </summary>
		[OperationContract(Action = "http://kactus/IKSlPacofWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKSlPacofWCF/BuscarFechaServidorResponse")]
		System.DateTime BuscarFechaServidor();

		[OperationContract(Action = "http://kactus/IKSlPacofWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKSlPacofWCF/ActualizarSalidasResponse")]
		void ActualizarSalidas(string pStCodProg);

		[OperationContract(Action = "http://kactus/IKSlPacofWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKSlPacofWCF/BuscarPathProgramaArregloResponse")]
		[ServiceKnownType(typeof(object[]))]
		void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

		[ServiceKnownType(typeof(object[]))]
		[OperationContract(Action = "http://kactus/IKSlPacofWCF/GenerarRMT", ReplyAction = "http://kactus/IKSlPacofWCF/GenerarRMTResponse")]
		int GenerarRMT(object[] pDataIN);

		[OperationContract(Action = "http://kactus/IKSlPacofWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKSlPacofWCF/AsignaEmpresaResponse")]
		[ServiceKnownType(typeof(object[]))]
		void AsignaEmpresa(object[] pDataIN);

		/// <summary>
		/// EjecutarSQL and ValorConcepto both return a status code, with an output array and an
		/// error text passed back through out parameters.
		/// </summary>
		[OperationContract(Action = "http://kactus/IKSlPacofWCF/EjecutarSQL", ReplyAction = "http://kactus/IKSlPacofWCF/EjecutarSQLResponse")]
		[ServiceKnownType(typeof(object[]))]
		int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

		[ServiceKnownType(typeof(object[]))]
		[OperationContract(Action = "http://kactus/IKSlPacofWCF/ValorConcepto", ReplyAction = "http://kactus/IKSlPacofWCF/ValorConceptoResponse")]
		int ValorConcepto(object[] pDataIn, out object[] pDataOut, out string lStError);
	}
}
