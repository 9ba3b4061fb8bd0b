/*
 * Declares the COM-visible methods that COM clients call on KNmConar, which implements each by
 * forwarding to the WCF contract IKNmConarWCF. The implementation casts every Object input to an
 * object array, and Generic also accepts DBNull.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmConarBD
{
    [GuidAttribute("B43890B9-3079-40C9-876B-21BBE2CA1FE9"), ComVisible(true)]
    public interface IKNmConar
    {
        void Set_Appserver(String valueA, String valueB);
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        Int32 Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        Int32 GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
