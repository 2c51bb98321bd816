/*
 * Declares the COM-visible contract, fixed by its GUID, through which COM clients reach the
 * application server. A client points it at a host and port, logs in, and then runs generic
 * requests, SQL and queries, with every payload passed as an untyped object.
 */
using System;
using System.Runtime.InteropServices;

namespace KEdResevBD
{
    [ComVisible(true)]
    [Guid("B7725688-68D6-4A2B-A9E1-F1B103C61EBA")]
    public interface IKEdResev
    {
        /// <summary>
        /// Must run before every other member, because it builds the channel that all of them use.
        /// </summary>
        void      Set_Appserver(string host, string port);
        int       ProgramLogin(object p_data_in,out object p_data_out,out string p_txtError);
        int       Generic(object pDataIN,out object pDataOUT);
        DateTime  BuscarFechaServidor();
        void      ActualizarSalidas(string pStCodProg);
        void      BuscarPathProgramaArreglo(object pArrPrograma,string pStParams,string pStTipUsua,string pStCodUsua,out object pDataOUT);
        int       GenerarRMT(object pDataIN);
        void      AsignaEmpresa(object pDataIN);
        int       EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int       LocalQuery(object pDataIn, out object pDataOut, out string pStError);
    }
}
