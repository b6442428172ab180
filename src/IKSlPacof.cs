/*
 * Declares, under a fixed COM interface GUID, the operations beyond the Midas app-server calls
 * that KSlPacof exposes to COM clients; array inputs are typed as object so variants can be
 * passed, and the implementation casts them to object[].
 */
using System;
using System.Runtime.InteropServices;

namespace KSlPacofBD
{
	[Guid("84845B45-4B3E-4582-B354-D63978F664CA")]
	[ComVisible(true)]
	public interface IKSlPacof
	{
		void Set_Appserver(string direccion, string servicio);

		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

		int Generic(object pDataIN, out object pDataOUT);

		System.DateTime BuscarFechaServidor();

		void ActualizarSalidas(string pStCodProg);

		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

		int GenerarRMT(object pDataIN);

		void AsignaEmpresa(object pDataIN);

		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

		int ValorConcepto(object pDataIn, out object pDataOut, out string lStError);
	}
}
