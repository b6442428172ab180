// Stand-in for the remote payroll service that KSlPacof calls over net.tcp; the real one, with
// its database, can't be had on these machines. It has no database: it works out each reply from
// the request, keeps the login and company per session and the providers' data for all sessions.
using KSlPacofBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace PayrollService
{
	// Mono passes a FaultException's text to the client only with IncludeExceptionDetailInFaults.
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class PayrollService : IPayrollWcfService
	{
		static readonly Dictionary<string, object> paquetes = new Dictionary<string, object>();
		static readonly Dictionary<string, string> comandos = new Dictionary<string, string>();
		string usuario, empresa;

		public static ServiceHost Abrir(int puerto)
		{
			ServiceHost host = new ServiceHost(typeof(PayrollService));
			host.AddServiceEndpoint(typeof(IPayrollWcfService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KSlPacofWCF");
			host.Open();
			return host;
		}

		static void Main(string[] args)
		{
			int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
			Abrir(puerto);
			Console.WriteLine("PayrollService escuchando en net.tcp://localhost:" + puerto + "/KSlPacofWCF");
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Logs the call and refuses it with a fault when the session has not logged in.
		/// </summary>
		void Llamada(string metodo, params object[] datos)
		{
			Console.WriteLine(metodo + "(" + string.Join(", ", datos) + ")");
			if (usuario == null)
				throw new FaultException("La sesion no ha iniciado: llame primero a ProgramLogin");
		}

		static string Primero(object[] datos)
		{
			return datos == null || datos.Length == 0 ? "" : Convert.ToString(datos[0]);
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Console.WriteLine("ProgramLogin(" + Primero(pDataIN) + ")");
			usuario = Primero(pDataIN);
			if (usuario == "")
			{
				usuario = null;
				pDataOUT = new object[0];
				pStError = "Usuario vacio";
				return 1;
			}
			pDataOUT = new object[] { usuario };
			pStError = "";
			return 0;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Llamada("AS_ApplyUpdates", ProviderName);
			lock (paquetes)
				paquetes[ProviderName] = Delta;
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Llamada("AS_GetRecords", ProviderName, CommandText);
			object paquete;
			lock (paquetes)
				paquetes.TryGetValue(ProviderName, out paquete);
			RecsOut = Params == null ? 0 : Params.Length;
			OwnerData = CommandText;
			return paquete;
		}

		public object AS_GetProviderNames()
		{
			Llamada("AS_GetProviderNames");
			lock (paquetes)
				return string.Join(",", paquetes.Keys.OrderBy(n => n, StringComparer.Ordinal));
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Llamada("AS_Execute", ProviderName, CommandText);
			lock (comandos)
				comandos[ProviderName] = CommandText;
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Llamada("AS_GetParams", ProviderName);
			string comando;
			lock (comandos)
				comandos.TryGetValue(ProviderName, out comando);
			return comando;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Llamada("AS_RowRequest", ProviderName, RequestType);
			OwnerData = RequestType;
			return Row;
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Llamada("AS_DataRequest", ProviderName);
			return string.Join("|", Data);
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Llamada("Generic", pDataIN.Length);
			pDataOUT = pDataIN.Reverse().ToArray();
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			Llamada("BuscarFechaServidor");
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Llamada("ActualizarSalidas", pStCodProg);
			if (string.IsNullOrEmpty(pStCodProg))
				throw new FaultException("Codigo de programa vacio");
			Console.WriteLine("Salidas actualizadas para " + pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Llamada("BuscarPathProgramaArreglo", pStParams, pStTipUsua, pStCodUsua);
			pDataOUT = pArrPrograma.Select(p => (object)(pStParams + "/" + p)).ToArray();
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Llamada("GenerarRMT", pDataIN.Length);
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			string nueva = Primero(pDataIN);
			Llamada("AsignaEmpresa", nueva);
			if (nueva == "")
				throw new FaultException("Empresa vacia");
			empresa = nueva;
			Console.WriteLine("Empresa de " + usuario + ": " + empresa);
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			string sentencia = Primero(pDataIN);
			Llamada("EjecutarSQL", sentencia);
			pDataOUT = new object[] { sentencia };
			pStError = sentencia == "" ? "Sentencia SQL vacia" : "";
			return sentencia == "" ? 1 : 0;
		}

		public int ValorConcepto(object[] pDataIn, out object[] pDataOut, out string lStError)
		{
			string concepto = Primero(pDataIn);
			Llamada("ValorConcepto", concepto);
			decimal suma = 0;
			foreach (object item in pDataIn.Skip(1))
			{
				TypeCode tipo = Convert.GetTypeCode(item);
				if (tipo >= TypeCode.SByte && tipo <= TypeCode.Decimal)
					suma += Convert.ToDecimal(item);
			}
			pDataOut = new object[] { concepto, suma };
			lStError = concepto == "" ? "Concepto vacio" : "";
			return concepto == "" ? 1 : 0;
		}
	}
}
