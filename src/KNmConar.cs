/*
 * Exposes a COM object that relays each call, including the Midas.IAppServer methods, to a
 * session-based WCF service through the single channel held in com. Callers must run Set_Appserver
 * and then ProgramLogin, and both save their inputs so that InicializaServer can open a fresh
 * channel and log in again. Most service failures reach the caller as a COMException. Some methods
 * instead rebuild the session through InicializaServer and retry once, and ProgramLogin reports a
 * lost connection through its return value. Dispose releases the channel.
 */
using KNmConarBD.ServiceReference;
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace KNmConarBD
{
    #region CLASS

    /// <summary>
    /// AutoDual gives COM clients a dual class interface built from this class's public members, so
    /// changing their signatures changes what early-bound clients are compiled against.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual),ComVisible(true)]
    [GuidAttribute("8A231687-E13F-488A-8E77-8479C0855E65"), ProgId("KNmConarBD.KNmConar")]
    public class KNmConar : IKNmConar, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel for the current session, typed as the service contract. It stays null until
        /// Set_Appserver runs, so a call made earlier ends in a method's general catch as a
        /// COMException.
        /// </summary>
        private IKNmConarWCF com;
        /// <summary>
        /// Appended to the exception type name when a call times out or loses its connection and is
        /// not retried. For example, "System.TimeoutException" is followed directly by this
        /// sentence.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        //********
        //Variables globales para emuladores WCF
        /// <summary>
        /// These fields keep the last endpoint and login input, so InicializaServer can rebuild the
        /// session after a failure.
        /// </summary>
        private Object g_data_in;
        private Object g_data_out;
        /// <summary>
        /// Holds the error text from the last re-login, which becomes the COMException message when
        /// that login returns 1.
        /// </summary>
        private String g_Txterror;
        private String g_Servidor;
        private String g_Servicio;
        //********

        public KNmConar()
        {
        }

        //Inicializar del Server
        private void InicializaServer()
        {
            // The channel is reopened before logging in because the login has to travel over the
            // new channel. Both saved values exist only after Set_Appserver and ProgramLogin have
            // each run once.
            this.Set_Appserver(g_Servidor, g_Servicio);
            // Only a result of exactly 1 counts as failure. If the network is still down,
            // ProgramLogin itself returns 1, so the reconnect ends here as a COMException carrying
            // that error text.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(String valueA, String valueB)
        {
            //Variables para servidor
            g_Servidor = valueA;
            g_Servicio = valueB;
            // The endpoint is stored and the new channel obtained before the old one is aborted.
            // If building the wrapper throws, com still points at the previous channel while the
            // saved endpoint is the new one.
            ServiceWrapper<IKNmConarWCF> wrapper = new ServiceWrapper<IKNmConarWCF>(valueA, valueB);
            // Every later call goes through this channel. Calling this method again aborts the
            // old one and replaces it.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = wrapper.Channel;
        }

        #region AppServer

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Object lObjResultado;
            try
            {
                lObjResultado = com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount, ref OwnerData);
                // A null result is replaced by DBNull.Value, so the COM caller receives a null
                // variant rather than an empty reference.
                if (lObjResultado == null)
                    return DBNull.Value;
                else
                    return lObjResultado;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause has to stay
                // above the next one. Service-side faults are reported with their own message and
                // never cause a reconnect.
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // A lost connection rebuilds the session and sends the delta once more. An
                // exception from that retry or from InicializaServer is thrown from inside this
                // catch, so the clauses below do not wrap it.
                InicializaServer();
                lObjResultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (lObjResultado == null)
                    return DBNull.Value;
                else
                    return lObjResultado;
            }
            catch (TimeoutException e)
            {
                // The server may have applied the delta already, so it is not sent again. The
                // session is rebuilt for the next call.
                InicializaServer();
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                // Any other exception is wrapped with its type name prepended and no separator,
                // e.g. "System.InvalidCastException" followed directly by its message.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            Object lObjResultado;
            // Arguments are normalized before sending: null text becomes "", and a DBNull Params
            // becomes "" so it is wrapped like any other single value below.
            if (CommandText == null)
                CommandText = "";
            if (Params is System.DBNull)
                Params = "";
            Object[] lObjParam;
            // The contract takes an object array. An array is passed as is and any other value is
            // wrapped, so Params = 5 becomes {5} and DBNull becomes {""}.
            if (Params is Object[])
                lObjParam = (Object[])Params;
            else
            {
                lObjParam = new Object[1];
                lObjParam[0] = Params;
            }
            
            try
            {
                lObjResultado=com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lObjParam, ref OwnerData);
                // Params is reset to "" for the caller. Whatever the service sends back through
                // the ref array stays in lObjParam, while RecsOut and OwnerData do reach the
                // caller.
                Params = "";
                return lObjResultado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                lObjResultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lObjParam, ref OwnerData);
                Params = "";
                return lObjResultado;
            }
            catch (TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here also rebuilds the session and repeats the
                // request with the same prepared arguments.
                InicializaServer();
                lObjResultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lObjParam, ref OwnerData);
                Params = "";
                return lObjResultado;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] lObjData;

            // Data must be DBNull or an object array. DBNull is sent as {""}. Any other type fails
            // this cast, which sits outside the try, so the caller sees an InvalidCastException
            // rather than a COMException.
            if (!(Data is DBNull))
                lObjData = (Object[])Data;
            else
            {
                lObjData = new Object[1];
                lObjData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, lObjData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // A lost connection is retried once after a reconnect, but a timeout below is not
                // retried and reports the inactivity text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, lObjData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same pattern as AS_DataRequest: one retry after a lost connection and none after
                // a timeout. The next two methods follow it as well.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Unlike the other AppServer methods, a lost connection is not retried here. It is
                // reported with the exception's own message rather than the inactivity text.
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is saved before the cast and the call, so InicializaServer replays it
                // even if this login fails or the value is not an object array.
                g_data_in = p_data_in;
                // If this cast fails, the last catch turns the exception into a COMException
                // carrying only its message.
                Object[] lObjDataIN = (Object[])p_data_in;
                Object[] lObjDataOUT;
                // The service's result is returned unchanged, and InicializaServer treats 1 as a
                // failed login.
                Int32 lnRes=com.ProgramLogin(lObjDataIN,out lObjDataOUT,out p_txtError);
                p_data_out=lObjDataOUT;
                return lnRes;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Lost connections and timeouts during login do not throw. They return 1, as a
                // failed login does, with 0 as the output and the exception text as the error.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] lObjDataIN;
            // DBNull input is sent as {""}. Any other value is cast to an object array outside the
            // try, so a mismatch escapes as an InvalidCastException.
            if (pDataIN is System.DBNull)
            {
                lObjDataIN = new Object[1];
                lObjDataIN[0] = "";
            }
            else
                lObjDataIN = (Object[])pDataIN;

            Object[] lObjDataOUT;

            Int32 lnRes;
            try
            {
                lnRes = com.Generic(lObjDataIN,out lObjDataOUT);
                pDataOUT = lObjDataOUT;
                return lnRes;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Generic never retries. A lost connection and a timeout both become a
                // COMException with the type name followed by the inactivity text.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // From here on, two spaces separate the type name from the text. This method and
                // the four after it never retry, so a lost connection or timeout always reaches
                // the caller as a COMException.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array pArrPrograma is reported through the
                // last catch as a COMException.
                object[] lArrPrograma = (Object[])pArrPrograma;
                Object[] lObjDataOUT;
                com.BuscarPathProgramaArreglo(lArrPrograma, pStParams, pStTipUsua,pStCodUsua, out lObjDataOUT);
                pDataOUT = lObjDataOUT;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                // pDataIN must be an object array, otherwise the cast failure is reported through
                // the last catch. The service's integer result is returned unchanged.
                Object[] lDataIN = (Object[])pDataIN;
                return com.GenerarRMT(lDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                Object[] lDataIN = (Object[])pDataIN;
                com.AsignaEmpresa(lDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            Object[] lObjDataIN;
            Object[] lObjDataOUT;
            Int32 lnRes;
            try
            {
                // The cast is inside the try, so a mismatch is wrapped by the last catch. The
                // retry clauses cast again because a variable assigned in a try is not definitely
                // assigned inside its catch.
                lObjDataIN = (Object[])pDataIN;
                lnRes = com.EjecutarSQL(lObjDataIN, out lObjDataOUT, out pStError);
                pDataOUT = lObjDataOUT;
                return lnRes;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Unlike AS_ApplyUpdates, both a lost connection and a timeout lead to a rebuilt
                // session and a second execution with the same input. A failure of that second
                // attempt escapes unwrapped.
                InicializaServer();
                lObjDataIN = (Object[])pDataIN;
                lnRes = com.EjecutarSQL(lObjDataIN, out lObjDataOUT, out pStError);
                pDataOUT = lObjDataOUT;
                return lnRes;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                lObjDataIN = (Object[])pDataIN;
                lnRes = com.EjecutarSQL(lObjDataIN, out lObjDataOUT, out pStError);
                pDataOUT = lObjDataOUT;
                return lnRes;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            // Does nothing when Set_Appserver has never created a channel.
            if (com != null)
            {
                // Close on a faulted WCF channel throws, so a faulted channel is aborted instead,
                // and any other state is closed normally.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

    }
    #endregion
}
