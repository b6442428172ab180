using KSlPacofBD;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using Xunit;

namespace KSlPacofBD.Tests
{
	/// <summary>
	/// Each test hosts the stand-in service on its own localhost port and calls a real KSlPacof
	/// as a COM client would: Set_Appserver, then ProgramLogin.
	/// </summary>
	public class KSlPacofTests : IDisposable
	{
		/// <summary>
		/// Incremented before use, so the first test gets port 18523; Interlocked keeps two
		/// constructors running at once from taking the same port.
		/// </summary>
		static int ultimoPuerto = 18522;
		readonly int puerto = Interlocked.Increment(ref ultimoPuerto);
		readonly string proveedor;
		ServiceHost host;
		readonly KSlPacof pacof;
		readonly int resultadoLogin;
		readonly object salidaLogin;
		readonly string errorLogin;
		object owner, salida;
		string error;
		int errores, registros;

		public KSlPacofTests()
		{
			// For port 18523 this gives Empleados18523, so no other test's AS_ApplyUpdates or
			// AS_Execute overwrites this test's entry.
			proveedor = "Empleados" + puerto;
			host = PayrollService.PayrollService.Abrir(puerto);
			pacof = Conecta();
			resultadoLogin = pacof.ProgramLogin(new object[] { "ana", "clave" }, out salidaLogin, out errorLogin);
		}

		public void Dispose()
		{
			pacof.Dispose();
			host.Abort();
		}

		KSlPacof Conecta()
		{
			KSlPacof nuevo = new KSlPacof();
			nuevo.Set_Appserver("net.tcp://localhost:" + puerto + "/", "KSlPacofWCF");
			return nuevo;
		}

		/// <summary>
		/// Drops every session: the host is aborted and opened again on the same port.
		/// </summary>
		void ReiniciaServicio()
		{
			// Abort ends the host and its open sessions at once, so the per-session service
			// instance holding this client's login is gone.
			host.Abort();
			host = PayrollService.PayrollService.Abrir(puerto);
		}

		object LeePaquete(ref object parametros)
		{
			return pacof.AS_GetRecords(proveedor, -1, out registros, 0, "SELECT * FROM EMPLEADOS", ref parametros, ref owner);
		}

		[Fact]
		public void ConectaEInicia()
		{
			Assert.Equal(0, resultadoLogin);
			Assert.Equal(new object[] { "ana" }, (object[])salidaLogin);
			Assert.Equal("", errorLogin);
			Assert.Equal(1, pacof.ProgramLogin(new object[] { "", "clave" }, out salida, out error));
			Assert.False(string.IsNullOrEmpty(error));
		}

		[Fact]
		public void GuardaYLeePaquete()
		{
			byte[] paquete = { 1, 2, 3 };
			// The service answers null; the client is expected to give it back as DBNull.
			Assert.Equal(DBNull.Value, pacof.AS_ApplyUpdates(proveedor, paquete, 0, out errores, ref owner));
			object parametros = new object[] { "1001", 2 };
			Assert.Equal(paquete, (byte[])LeePaquete(ref parametros));
			// The service counts the elements of Params, so the two-element array gives 2; a
			// single value or DBNull below gives 1, so each is expected to arrive as a one-element
			// array.
			Assert.Equal(2, registros);
			Assert.Equal("SELECT * FROM EMPLEADOS", owner);
			// The parameters variable is expected to come back replaced by an empty string.
			Assert.Equal("", parametros);
			parametros = 1001;
			LeePaquete(ref parametros);
			Assert.Equal(1, registros);
			parametros = DBNull.Value;
			LeePaquete(ref parametros);
			Assert.Equal(1, registros);
		}

		[Fact]
		public void ListaProveedores()
		{
			pacof.AS_ApplyUpdates(proveedor + "B", new byte[] { 2 }, 0, out errores, ref owner);
			pacof.AS_ApplyUpdates(proveedor + "A", new byte[] { 1 }, 0, out errores, ref owner);
			// Contains rather than an exact list, because the static dictionary also holds
			// providers stored by other tests.
			string[] nombres = ((string)pacof.AS_GetProviderNames()).Split(',');
			Assert.Contains(proveedor + "A", nombres);
			Assert.Contains(proveedor + "B", nombres);
		}

		[Fact]
		public void EjecutaYLeeParametros()
		{
			object parametro = "2026";
			pacof.AS_Execute(proveedor, "UPDATE NOMINA SET ANO = :ANO", ref parametro, ref owner);
			Assert.Equal("UPDATE NOMINA SET ANO = :ANO", pacof.AS_GetParams(proveedor, ref owner));
		}

		[Fact]
		public void PideFila()
		{
			Assert.Equal(new byte[] { 7, 8 }, (byte[])pacof.AS_RowRequest(proveedor, new byte[] { 7, 8 }, 4, ref owner));
			Assert.Equal(4, owner);
		}

		[Fact]
		public void PideDatos()
		{
			Assert.Equal("a|b", pacof.AS_DataRequest(proveedor, new object[] { "a", "b" }));
			Assert.Equal("", pacof.AS_DataRequest(proveedor, DBNull.Value));
		}

		[Fact]
		public void LlamaGeneric()
		{
			Assert.Equal(3, pacof.Generic(new object[] { "a", "b", "c" }, out salida));
			Assert.Equal(new object[] { "c", "b", "a" }, (object[])salida);
			// DBNull reaches the service as one element and comes back as a single empty string.
			Assert.Equal(1, pacof.Generic(DBNull.Value, out salida));
			Assert.Equal(new object[] { "" }, (object[])salida);
		}

		[Fact]
		public void BuscaFechaServidor()
		{
			DateTime antes = DateTime.Now;
			Assert.InRange(pacof.BuscarFechaServidor(), antes.AddSeconds(-1), DateTime.Now.AddSeconds(1));
		}

		[Fact]
		public void ActualizaSalidas()
		{
			pacof.ActualizarSalidas("NOM001");
			// The text of the service's FaultException is expected inside the COMException
			// message.
			Assert.Contains("Codigo de programa vacio", Assert.Throws<COMException>(() => pacof.ActualizarSalidas("")).Message);
		}

		[Fact]
		public void BuscaPathProgramas()
		{
			pacof.BuscarPathProgramaArreglo(new object[] { "Nomina", "Liquidacion" }, "/opt/nomina/bin", "A", "ana", out salida);
			Assert.Equal(new object[] { "/opt/nomina/bin/Nomina", "/opt/nomina/bin/Liquidacion" }, (object[])salida);
		}

		[Fact]
		public void GeneraRMT()
		{
			Assert.Equal(3, pacof.GenerarRMT(new object[] { "RMT", "2026", "12" }));
		}

		[Fact]
		public void AsignaEmpresa()
		{
			pacof.AsignaEmpresa(new object[] { "EMP01", "Principal" });
			Assert.Contains("Empresa vacia", Assert.Throws<COMException>(() => pacof.AsignaEmpresa(new object[] { "", "Principal" })).Message);
		}

		[Fact]
		public void EjecutaSQL()
		{
			Assert.Equal(0, pacof.EjecutarSQL(new object[] { "SELECT COUNT(*) FROM EMPLEADOS", "x" }, out salida, out error));
			Assert.Equal(new object[] { "SELECT COUNT(*) FROM EMPLEADOS" }, (object[])salida);
			Assert.Equal("", error);
			Assert.Equal(1, pacof.EjecutarSQL(new object[] { "", "x" }, out salida, out error));
			Assert.False(string.IsNullOrEmpty(error));
		}

		[Fact]
		public void CalculaValorConcepto()
		{
			Assert.Equal(0, pacof.ValorConcepto(new object[] { "SALARIO", 1500.5, 200 }, out salida, out error));
			Assert.Equal(new object[] { "SALARIO", 1700.5m }, (object[])salida);
		}

		[Fact]
		public void NoLlamaTrasDispose()
		{
			pacof.Dispose();
			Assert.Throws<COMException>(() => pacof.GenerarRMT(new object[] { "RMT" }));
		}

		[Fact]
		public void FallaAntesDelLogin()
		{
			KSlPacof sinLogin = Conecta();
			// This second client on the same host skips ProgramLogin, so the service refuses the
			// call with its not-logged-in fault.
			Assert.Contains("no ha iniciado", Assert.Throws<COMException>(() => sinLogin.GenerarRMT(new object[] { "RMT" })).Message);
			sinLogin.Dispose();
		}

		[Fact]
		public void ReconectaYRepiteElLogin()
		{
			ReiniciaServicio();
			// Each restart drops the session, yet the next call is expected to succeed, so the
			// client has to log in again; the packet survives because the dictionary is static.
			Assert.Equal(DBNull.Value, pacof.AS_ApplyUpdates(proveedor, new byte[] { 5 }, 0, out errores, ref owner));
			ReiniciaServicio();
			object parametros = "";
			Assert.Equal(new byte[] { 5 }, (byte[])LeePaquete(ref parametros));
			ReiniciaServicio();
			Assert.Equal(0, pacof.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
			ReiniciaServicio();
			Assert.Throws<COMException>(() => pacof.AS_GetProviderNames());
		}

		[Fact]
		public void FallaSiElLoginRepetidoFalla()
		{
			object parametros = "";
			pacof.ProgramLogin(new object[] { "" }, out salida, out error);
			ReiniciaServicio();
			// The last login was the failed one with an empty user, so repeating it after the
			// restart fails and its error text is expected as the exception message.
			Assert.Equal(error, Assert.Throws<COMException>(() => LeePaquete(ref parametros)).Message);
		}
	}
}
