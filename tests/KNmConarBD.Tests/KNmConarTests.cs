/*
 * Checks each KNmConar call against the test server from the shared Servidor fixture. The results,
 * out values and ref values must come back in COM form: DBNull for a null result, and COMException
 * carrying the fault text for server faults and for a closed channel. Most tests take an instance
 * already logged in as "ana" from Servidor.Conectar. The login and fault tests build their own
 * instance so they control that step. Every test uses its own provider name, because the server
 * keeps providers in static dictionaries across sessions.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmConarBD.Tests
{
    /// <summary>
    /// Tests in one xUnit collection share the fixture and never run in parallel, so the server
    /// restarts in SesionPerdidaTests can't cut into these tests.
    /// </summary>
    [Collection("Servidor")]
    public class KNmConarTests
    {
        private Servidor servidor;
        /// <summary>
        /// xUnit builds a new class instance for each test, so this OwnerData value starts as null
        /// in every test.
        /// </summary>
        private Object gObjOwner;

        public KNmConarTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void ProgramLogin_y_BuscarFechaServidor()
        {
            using (KNmConar lObjConar = new KNmConar())
            {
                lObjConar.Set_Appserver("localhost:" + servidor.Puerto, "KNmConarWCF");
                Object lObjDataOUT;
                String lStError;
                // An empty user is refused with return code 1 and the server's message, not with
                // an exception.
                Assert.Equal(1, lObjConar.ProgramLogin(new Object[] { "", "" }, out lObjDataOUT, out lStError));
                Assert.Equal("Usuario vacio: indique el usuario", lStError);
                Assert.Equal(0, lObjConar.ProgramLogin(new Object[] { "ana", "clave" }, out lObjDataOUT, out lStError));
                // The first element of the login output is the user name.
                Assert.Equal("ana", ((Object[])lObjDataOUT)[0]);
                Assert.Equal("", lStError);
                // The server answers with its own DateTime.Now on the same machine, so a
                // one-minute window either side is enough.
                Assert.InRange(lObjConar.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void AS_ApplyUpdates_y_AS_GetRecords()
        {
            using (KNmConar lObjConar = servidor.Conectar())
            {
                Int32 lnErrores, lnRecs;
                Object lObjParams = new Object[] { "p1" };
                // The server returns null from AS_ApplyUpdates, and the test expects the caller to
                // see DBNull.Value instead.
                Assert.Equal(DBNull.Value, lObjConar.AS_ApplyUpdates("Registros", new Object[] { "C001", "Ana" }, 0, out lnErrores, ref gObjOwner));
                // The server returns the delta it stored for the provider.
                Assert.Equal(new Object[] { "C001", "Ana" }, lObjConar.AS_GetRecords("Registros", -1, out lnRecs, 0, "", ref lObjParams, ref gObjOwner));
                Assert.Equal(1, lnRecs);
                // After the call the caller's Params reads "", not the array that was sent.
                Assert.Equal("", lObjParams);
            }
        }

        [Fact]
        public void AS_GetProviderNames_y_AS_GetParams()
        {
            using (KNmConar lObjConar = servidor.Conectar())
            {
                Int32 lnErrores, lnRecs;
                Object lObjParams = new Object[] { "p1", 2 };
                // The provider must be stored first, because AS_GetRecords faults on a provider
                // the server doesn't know.
                lObjConar.AS_ApplyUpdates("Nombres", "D", 0, out lnErrores, ref gObjOwner);
                lObjConar.AS_GetRecords("Nombres", -1, out lnRecs, 0, null, ref lObjParams, ref gObjOwner);
                // Contains rather than Equal, since the providers from other tests stay on the
                // server.
                Assert.Contains("Nombres", (Object[])lObjConar.AS_GetProviderNames());
                // AS_GetParams returns the Params that AS_GetRecords last sent for this provider.
                Assert.Equal(new Object[] { "p1", 2 }, lObjConar.AS_GetParams("Nombres", ref gObjOwner));
            }
        }

        [Fact]
        public void AS_RowRequest_y_AS_DataRequest()
        {
            using (KNmConar lObjConar = servidor.Conectar())
            {
                Assert.Equal("fila", lObjConar.AS_RowRequest("Filas", "fila", 1, ref gObjOwner));
                Assert.Equal(new Object[] { "a", 1 }, lObjConar.AS_DataRequest("Filas", new Object[] { "a", 1 }));
            }
        }

        [Fact]
        public void AS_Execute_guarda_Params_y_sin_texto_da_COMException()
        {
            using (KNmConar lObjConar = servidor.Conectar())
            {
                Object lObjParams = new Object[] { 5 };
                // AS_Execute stores Params before it checks CommandText.
                lObjConar.AS_Execute("Ejecutar", "UPDATE", ref lObjParams, ref gObjOwner);
                Assert.Equal(new Object[] { 5 }, lObjConar.AS_GetParams("Ejecutar", ref gObjOwner));
                // The empty CommandText makes the server fault, and that fault's text becomes the
                // COMException message.
                COMException e = Assert.Throws<COMException>(() => lObjConar.AS_Execute("Ejecutar", "", ref lObjParams, ref gObjOwner));
                Assert.Equal("CommandText vacio", e.Message);
            }
        }

        [Fact]
        public void Generic_GenerarRMT_y_BuscarPathProgramaArreglo()
        {
            using (KNmConar lObjConar = servidor.Conectar())
            {
                Object lObjDataOUT;
                Assert.Equal(2, lObjConar.Generic(new Object[] { "x", 1 }, out lObjDataOUT));
                Assert.Equal(new Object[] { "x", 1 }, lObjDataOUT);
                // GenerarRMT returns the length of the array it is given: 3 here.
                Assert.Equal(3, lObjConar.GenerarRMT(new Object[] { 1, 2, 3 }));
                lObjConar.ActualizarSalidas("PRG01");
                lObjConar.BuscarPathProgramaArreglo(new Object[] { "PRG01" }, "par", "T", "U1", out lObjDataOUT);
                // The output is the program array followed by the three strings.
                Assert.Equal(new Object[] { "PRG01", "par", "T", "U1" }, lObjDataOUT);
            }
        }

        [Fact]
        public void AsignaEmpresa_y_EjecutarSQL()
        {
            using (KNmConar lObjConar = servidor.Conectar())
            {
                Object lObjDataOUT;
                String lStError;
                lObjConar.AsignaEmpresa(new Object[] { "01" });
                // The output holds the SQL text, the session user and the company set just before,
                // so both calls must go through the same session.
                Assert.Equal(0, lObjConar.EjecutarSQL(new Object[] { "SELECT 1" }, out lObjDataOUT, out lStError));
                Assert.Equal(new Object[] { "SELECT 1", "ana", "01" }, lObjDataOUT);
                // Empty SQL gives return code 1 and a message, not an exception.
                Assert.Equal(1, lObjConar.EjecutarSQL(new Object[] { "" }, out lObjDataOUT, out lStError));
                Assert.Equal("Texto SQL vacio", lStError);
            }
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            KNmConar lObjConar = servidor.Conectar();
            lObjConar.Dispose();
            // After Dispose, any call on the instance is expected to throw COMException.
            Assert.Throws<COMException>(() => lObjConar.BuscarFechaServidor());
        }

        [Fact]
        public void Nulos_COM_se_envian_como_arreglo_vacio()
        {
            using (KNmConar lObjConar = servidor.Conectar())
            {
                Int32 lnErrores, lnRecs;
                Object lObjParams = DBNull.Value, lObjDataOUT;
                // A stored delta is needed so that the next AS_GetRecords finds the provider.
                lObjConar.AS_ApplyUpdates("Nulos", "D", 0, out lnErrores, ref gObjOwner);
                lObjConar.AS_GetRecords("Nulos", -1, out lnRecs, 0, null, ref lObjParams, ref gObjOwner);
                Assert.Equal("", lObjParams);
                // A DBNull Params reaches the server as an array holding one empty string.
                Assert.Equal(new Object[] { "" }, lObjConar.AS_GetParams("Nulos", ref gObjOwner));
                // The server echoes the data it receives, so this shows how a DBNull argument was
                // sent.
                Assert.Equal(new Object[] { "" }, lObjConar.AS_DataRequest("Nulos", DBNull.Value));
                lObjConar.Generic(DBNull.Value, out lObjDataOUT);
                Assert.Equal(new Object[] { "" }, lObjDataOUT);
            }
        }

        [Fact]
        public void Falla_del_servidor_llega_como_COMException()
        {
            // This instance is not logged in, so the server refuses the call with its login fault.
            using (KNmConar lObjConar = new KNmConar())
            {
                lObjConar.Set_Appserver("localhost:" + servidor.Puerto, "KNmConarWCF");
                COMException e = Assert.Throws<COMException>(() => lObjConar.ActualizarSalidas("PRG01"));
                Assert.Equal("La sesion no ha ingresado: llame primero a ProgramLogin", e.Message);
            }
            using (KNmConar lObjConar = servidor.Conectar())
            {
                Int32 lnRecs;
                Object lObjParams = "";
                // This instance is logged in, but "Nunca" was never stored as a provider.
                COMException e = Assert.Throws<COMException>(() => lObjConar.AS_GetRecords("Nunca", -1, out lnRecs, 0, "", ref lObjParams, ref gObjOwner));
                Assert.Equal("Proveedor desconocido: Nunca", e.Message);
            }
        }
    }
}
