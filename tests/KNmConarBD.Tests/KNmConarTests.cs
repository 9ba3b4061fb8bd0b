using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmConarBD.Tests
{
    [Collection("Servidor")]
    public class KNmConarTests
    {
        private Servidor servidor;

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
                Assert.Equal(0, lObjConar.ProgramLogin(new Object[] { "ana", "clave" }, out lObjDataOUT, out lStError));
                Assert.Equal("ana", ((Object[])lObjDataOUT)[0]);
                Assert.Equal("", lStError);
                Assert.InRange(lObjConar.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }
    }
}
