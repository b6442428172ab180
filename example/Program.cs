/*
 * Runs every KSlPacof call once against a payroll service, in the order a COM client uses:
 * Set_Appserver first, ProgramLogin next, then the data and payroll methods, printing each result
 * through Texto. The address, service name and user come from up to three positional arguments.
 * One owner variable is passed by ref through the AS_ calls, so whatever one call leaves in it
 * goes into the next. The final AsignaEmpresa, with an empty company code, is the one call wrapped
 * to catch a COMException.
 */
using KSlPacofBD;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ejemplo
{
	/// <summary>
	/// Does what a COM client does: Set_Appserver, ProgramLogin, then each call once.
	/// Arguments: [address] [service] [user].
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Turns any result into printable text: a byte array is decoded as UTF-8, an object array
		/// becomes its elements in braces, for example {c, b, a}, and null prints as the word null.
		/// </summary>
		static string Texto(object valor)
		{
			if (valor is byte[])
				return Encoding.UTF8.GetString((byte[])valor);
			if (valor is object[])
				return "{" + string.Join(", ", (object[])valor) + "}";
			return valor == null ? "null" : valor.ToString();
		}

		static void Main(string[] args)
		{
			// Each missing argument keeps its default, so with a single argument only the address
			// changes and the service and user stay KSlPacofWCF and demo.
			string direccion = args.Length > 0 ? args[0] : "net.tcp://localhost:8523/";
			string servicio = args.Length > 1 ? args[1] : "KSlPacofWCF";
			string usuario = args.Length > 2 ? args[2] : "demo";

			KSlPacof pacof = new KSlPacof();
			pacof.Set_Appserver(direccion, servicio);

			object salida, owner = null;
			string error;
			int errores, registros;
			int res = pacof.ProgramLogin(new object[] { usuario, "clave" }, out salida, out error);
			Console.WriteLine("ProgramLogin: " + res + " " + Texto(salida) + " '" + error + "'");

			object aplicado = pacof.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("empleado 1;empleado 2"), 0, out errores, ref owner);
			Console.WriteLine("AS_ApplyUpdates: " + (aplicado is DBNull ? "DBNull" : Texto(aplicado)) + ", errores " + errores);
			// Declared as object, not object[], because the ref parameter is typed object and C#
			// requires the exact type for a ref argument.
			object parametros = new object[] { "1001", 2 };
			object paquete = pacof.AS_GetRecords("Empleados", -1, out registros, 0, "SELECT * FROM EMPLEADOS", ref parametros, ref owner);
			Console.WriteLine("AS_GetRecords: " + Texto(paquete) + ", registros " + registros + ", owner " + Texto(owner));
			Console.WriteLine("AS_GetProviderNames: " + Texto(pacof.AS_GetProviderNames()));

			object parametro = "2026";
			pacof.AS_Execute("Nomina", "UPDATE NOMINA SET ANO = :ANO", ref parametro, ref owner);
			Console.WriteLine("AS_GetParams: " + Texto(pacof.AS_GetParams("Nomina", ref owner)));
			object fila = pacof.AS_RowRequest("Empleados", Encoding.UTF8.GetBytes("fila 7"), 3, ref owner);
			Console.WriteLine("AS_RowRequest: " + Texto(fila) + ", owner " + Texto(owner));
			Console.WriteLine("AS_DataRequest: " + Texto(pacof.AS_DataRequest("Empleados", new object[] { "a", "b", "c" })));

			res = pacof.Generic(new object[] { "uno", "dos", "tres" }, out salida);
			Console.WriteLine("Generic: " + res + " " + Texto(salida));
			Console.WriteLine("BuscarFechaServidor: " + pacof.BuscarFechaServidor());
			pacof.ActualizarSalidas("NOM001");
			Console.WriteLine("ActualizarSalidas: hecho");
			pacof.BuscarPathProgramaArreglo(new object[] { "Nomina", "Liquidacion" }, "/opt/nomina/bin", "A", usuario, out salida);
			Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(salida));
			Console.WriteLine("GenerarRMT: " + pacof.GenerarRMT(new object[] { "RMT", "2026", "12" }));
			pacof.AsignaEmpresa(new object[] { "EMP01", "Principal" });
			Console.WriteLine("AsignaEmpresa: hecho");
			res = pacof.EjecutarSQL(new object[] { "SELECT COUNT(*) FROM EMPLEADOS", "x" }, out salida, out error);
			Console.WriteLine("EjecutarSQL: " + res + " " + Texto(salida) + " '" + error + "'");
			res = pacof.ValorConcepto(new object[] { "SALARIO", 1500.5, 200 }, out salida, out error);
			Console.WriteLine("ValorConcepto: " + res + " " + Texto(salida) + " '" + error + "'");

			try
			{
				pacof.AsignaEmpresa(new object[] { "", "sin empresa" });
			}
			catch (COMException ex)
			{
				Console.WriteLine("AsignaEmpresa vacia: COMException " + ex.Message);
			}
			pacof.Dispose();
		}
	}
}
