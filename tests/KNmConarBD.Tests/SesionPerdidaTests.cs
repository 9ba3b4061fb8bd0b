/*
 * Checks how KNmConar recovers when its server session is lost. Servidor.Reiniciar aborts the host
 * and opens a new one on the same port, so the next call on an existing instance meets a session
 * with no user. The providers survive the restart because the server keeps them in static fields.
 * The tests expect AS_GetRecords and EjecutarSQL to log in again and succeed. AS_ApplyUpdates,
 * Generic and AS_Execute are expected to fail with the inactivity message.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmConarBD.Tests
{
    //Cada caso hace su propio login y pierde la sesion al reiniciar el servidor
    [Collection("Servidor")]
    public class SesionPerdidaTests
    {
        private Servidor servidor;
        private Object gObjOwner;

        public SesionPerdidaTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void AS_GetRecords_y_EjecutarSQL_ingresan_de_nuevo()
        {
            Int32 lnErrores, lnRecs;
            Object lObjParams = "", lObjDataOUT;
            String lStError;
            using (KNmConar lObjConar = servidor.Conectar())
            {
                lObjConar.AS_ApplyUpdates("Perdida", "D", 0, out lnErrores, ref gObjOwner);
                // After this restart the new session has no user, but the provider "Perdida" still
                // holds "D".
                servidor.Reiniciar();
                Assert.Equal("D", lObjConar.AS_GetRecords("Perdida", -1, out lnRecs, 0, "", ref lObjParams, ref gObjOwner));
                //AS_ApplyUpdates ingresa de nuevo pero no reenvia el Delta
                servidor.Reiniciar();
                // EndsWith is used because only the end of the message is fixed.
                COMException e = Assert.Throws<COMException>(() => lObjConar.AS_ApplyUpdates("Perdida", "E", 0, out lnErrores, ref gObjOwner));
                Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
                // The provider still holds "D", which shows that "E" never reached the server.
                Assert.Equal("D", lObjConar.AS_GetRecords("Perdida", -1, out lnRecs, 0, "", ref lObjParams, ref gObjOwner));
            }
            using (KNmConar lObjConar = servidor.Conectar())
            {
                servidor.Reiniciar();
                Assert.Equal(0, lObjConar.EjecutarSQL(new Object[] { "SELECT 1" }, out lObjDataOUT, out lStError));
                // The second output element is the session user, so the new login used "ana"
                // again.
                Assert.Equal("ana", ((Object[])lObjDataOUT)[1]);
            }
        }

        [Fact]
        public void Generic_y_AS_Execute_no_ingresan_de_nuevo()
        {
            // lObjParams must be assigned before it can be passed by ref inside the lambda.
            Object lObjDataOUT, lObjParams = "";
            using (KNmConar lObjConar = servidor.Conectar())
            {
                servidor.Reiniciar();
                COMException e = Assert.Throws<COMException>(() => lObjConar.Generic(new Object[] { 1 }, out lObjDataOUT));
                Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
            }
            using (KNmConar lObjConar = servidor.Conectar())
            {
                servidor.Reiniciar();
                COMException e = Assert.Throws<COMException>(() => lObjConar.AS_Execute("Perdida", "UPDATE", ref lObjParams, ref gObjOwner));
                Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
            }
        }

        [Fact]
        public void ProgramLogin_devuelve_1_con_el_error()
        {
            using (KNmConar lObjConar = servidor.Conectar())
            {
                servidor.Reiniciar();
                Object lObjDataOUT;
                String lStError;
                Assert.Equal(1, lObjConar.ProgramLogin(new Object[] { "ana", "" }, out lObjDataOUT, out lStError));
                // The test expects the failed login's output to read 0, not null.
                Assert.Equal(0, lObjDataOUT);
                Assert.NotEmpty(lStError);
            }
        }

        [Fact]
        public void Login_repetido_que_falla_da_COMException()
        {
            KNmConar lObjConar = servidor.Conectar();
            Int32 lnRecs;
            Object lObjParams = "", lObjDataOUT;
            String lStError;
            // This login fails, yet the test expects the next automatic login to reuse its empty
            // user.
            Assert.Equal(1, lObjConar.ProgramLogin(new Object[] { "" }, out lObjDataOUT, out lStError));
            servidor.Reiniciar();
            COMException e = Assert.Throws<COMException>(() => lObjConar.AS_GetRecords("Perdida", -1, out lnRecs, 0, "", ref lObjParams, ref gObjOwner));
            // The error from that automatic login reaches the caller as a COMException with the
            // server's text.
            Assert.Equal("Usuario vacio: indique el usuario", e.Message);
            lObjConar.Dispose();
        }
    }
}
