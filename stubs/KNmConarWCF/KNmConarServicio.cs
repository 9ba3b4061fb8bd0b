// Stand-in for the application server behind IKNmConarWCF, a host program that can't be had here.
// It answers from what it is sent: sessions and data providers live in memory, no SQL is run and
// no password is checked.
using KNmConarBD.ServiceReference;
using KactusDiscovery;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace KNmConarWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmConarServicio : IKNmConarWCF
    {
        //Proveedores de datos: Delta guardado y ultimos Params recibidos
        private static ConcurrentDictionary<string, object> gProveedores = new ConcurrentDictionary<string, object>();
        private static ConcurrentDictionary<string, object> gParams = new ConcurrentDictionary<string, object>();

        private string gUsuario;
        private string gEmpresa;

        public static ServiceHost Abrir(int pnPuerto)
        {
            ServiceHost host = new ServiceHost(typeof(KNmConarServicio));
            KnownTypesBehavior.Apply(host.AddServiceEndpoint(typeof(IKNmConarWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + pnPuerto + "/KNmConarWCF"));
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int lnPuerto = args.Length > 0 ? int.Parse(args[0]) : 8090;
            Abrir(lnPuerto);
            Console.WriteLine("KNmConarWCF escuchando en net.tcp://localhost:" + lnPuerto + "/KNmConarWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        //Imprime la llamada y exige el login de la sesion
        private void Llamada(string pStOperacion, object pEntrada, bool pbLogin = true)
        {
            object[] lArr = pEntrada as object[];
            Console.WriteLine(pStOperacion + " [" + gUsuario + "] " + (lArr != null ? string.Join(", ", lArr) : pEntrada));
            if (pbLogin && gUsuario == null)
                throw new FaultException("La sesion no ha ingresado: llame primero a ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string lStUsuario = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            Llamada("ProgramLogin", lStUsuario, false);
            pDataOUT = null;
            if (string.IsNullOrEmpty(lStUsuario))
            {
                pStError = "Usuario vacio: indique el usuario";
                return 1;
            }
            gUsuario = lStUsuario;
            pDataOUT = new object[] { gUsuario, OperationContext.Current.SessionId };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa", pDataIN);
            gEmpresa = pDataIN[0] as string;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("EjecutarSQL", pDataIN);
            pDataOUT = null;
            string lStSQL = pDataIN[0] as string;
            if (string.IsNullOrEmpty(lStSQL))
            {
                pStError = "Texto SQL vacio";
                return 1;
            }
            pDataOUT = new object[] { lStSQL, gUsuario, gEmpresa };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public DateTime BuscarFechaServidor()
        {
            Llamada("BuscarFechaServidor", null, false);
            return DateTime.Now;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Llamada("AS_ApplyUpdates", ProviderName);
            gProveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Llamada("AS_GetRecords", ProviderName);
            object lDelta;
            if (!gProveedores.TryGetValue(ProviderName, out lDelta))
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            gParams[ProviderName] = Params;
            RecsOut = 1;
            return lDelta;
        }

        public object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames", null);
            return gProveedores.Keys.ToArray<object>();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Llamada("AS_GetParams", ProviderName);
            object lParams;
            gParams.TryGetValue(ProviderName, out lParams);
            return lParams;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Llamada("AS_Execute", CommandText);
            gParams[ProviderName] = Params;
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("CommandText vacio");
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Llamada("AS_RowRequest", ProviderName);
            return Row;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Llamada("AS_DataRequest", ProviderName);
            return Data;
        }
    }
}
