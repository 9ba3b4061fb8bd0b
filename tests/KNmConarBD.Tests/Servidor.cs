using KNmConarWCF;
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

namespace KNmConarBD.Tests
{
    //Abre el servidor de prueba en un puerto libre de localhost
    public class Servidor : IDisposable
    {
        public int Puerto;
        public ServiceHost Host;

        public Servidor()
        {
            TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
            lListener.Start();
            Puerto = ((IPEndPoint)lListener.LocalEndpoint).Port;
            lListener.Stop();
            Host = KNmConarServicio.Abrir(Puerto);
        }

        //Crea KNmConar como lo hace un cliente y hace el login
        public KNmConar Conectar(String pStUsuario = "ana")
        {
            KNmConar lObjConar = new KNmConar();
            lObjConar.Set_Appserver("localhost:" + Puerto, "KNmConarWCF");
            Object lObjDataOUT;
            String lStError;
            lObjConar.ProgramLogin(new Object[] { pStUsuario, "" }, out lObjDataOUT, out lStError);
            return lObjConar;
        }

        //Pierde las sesiones abiertas: cierra el servidor y lo abre de nuevo en el mismo puerto
        public void Reiniciar()
        {
            Host.Abort();
            Host = KNmConarServicio.Abrir(Puerto);
        }

        public void Dispose()
        {
            Host.Abort();
        }
    }

    [CollectionDefinition("Servidor")]
    public class ServidorCollection : ICollectionFixture<Servidor>
    {
    }
}
