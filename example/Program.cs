/*
 * Logs in to the application server named on the command line, runs a short series of KNmConar
 * calls and prints each result. Set_Appserver must come first, and ProgramLogin opens the session
 * that the later calls run in. A failed login prints the error and exits with 1. AS_ApplyUpdates
 * stores a delta under "Clientes" before AS_GetRecords reads that same provider back.
 */
using KNmConarBD;
using System;

namespace Example
{
    //Hace la parte de un cliente COM: Example host:puerto servicio usuario
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (KNmConar lObjConar = new KNmConar())
            {
                // args must hold at least three entries: host:port and service name here, and the
                // user for the login.
                lObjConar.Set_Appserver(args[0], args[1]);
                Object lObjDataOUT;
                String lStError;
                if (lObjConar.ProgramLogin(new Object[] { args[2], "" }, out lObjDataOUT, out lStError) == 1)
                {
                    Console.WriteLine("ProgramLogin: " + lStError);
                    return 1;
                }
                Console.WriteLine("ProgramLogin: " + String.Join(", ", (Object[])lObjDataOUT));

                Int32 lnCount, lnRecs;
                // lObjParams starts as DBNull.Value and lObjOwner as null; both are passed by ref
                // to the AS_ calls.
                Object lObjOwner = null, lObjParams = DBNull.Value;
                lObjConar.AS_ApplyUpdates("Clientes", new Object[] { "C001", "Ana" }, 0, out lnCount, ref lObjOwner);
                Console.WriteLine("AS_GetProviderNames: " + String.Join(", ", (Object[])lObjConar.AS_GetProviderNames()));
                // Count -1, Options 0 and a null CommandText read the records held for the
                // "Clientes" provider.
                Object lObjRecords = lObjConar.AS_GetRecords("Clientes", -1, out lnRecs, 0, null, ref lObjParams, ref lObjOwner);
                Console.WriteLine("AS_GetRecords: " + String.Join(", ", (Object[])lObjRecords));

                lObjConar.AsignaEmpresa(new Object[] { "01" });
                lObjConar.EjecutarSQL(new Object[] { "SELECT * FROM Clientes" }, out lObjDataOUT, out lStError);
                Console.WriteLine("EjecutarSQL: " + String.Join(", ", (Object[])lObjDataOUT));
                Console.WriteLine("BuscarFechaServidor: " + lObjConar.BuscarFechaServidor());
            }
            return 0;
        }
    }
}
