// Hace la parte del programa Delphi que carga KNmPrequ por COM: Example.exe servidor:puerto servicio usuario
namespace Example
{
    using System;
    using KNmPrequBD;

    public class Program
    {
        public static int Main(string[] args)
        {
            // The using block disposes the client when it ends, and the last test expects a
            // disposed KNmPrequ to refuse further calls.
            using (var prequ = new KNmPrequ())
            {
                // args[0] is servidor:puerto and args[1] the service name; with fewer than three
                // arguments, reading args[2] below throws IndexOutOfRangeException.
                prequ.Set_Appserver(args[0], args[1]);

                object datos;
                string error;
                // A result of 1 means the login failed, with the reason in error; RemoteAppServer
                // instead echoes the user back as the first element of datos.
                if (prequ.ProgramLogin(new object[] { args[2] }, out datos, out error) == 1)
                {
                    Console.WriteLine("ProgramLogin: " + error);
                    return 1;
                }
                Console.WriteLine("ProgramLogin: " + ((object[])datos)[0]);

                Midas.IAppServer appServer = prequ;
                int errores, registros;
                // The tests expect a DBNull.Value passed as parameters to come back as "".
                object owner = null, parametros = DBNull.Value;
                // RemoteAppServer keeps this delta under dspEmpleados, so the AS_GetRecords call
                // that follows returns "empleado 1" with registros 1.
                appServer.AS_ApplyUpdates("dspEmpleados", "empleado 1", 0, out errores, ref owner);
                Console.WriteLine("AS_ApplyUpdates: " + errores + " errores");
                object registro = appServer.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref owner);
                Console.WriteLine("AS_GetRecords: " + registro + " (" + registros + " registros)");

                IKNmPrequ kactus = prequ;
                Console.WriteLine("BuscarFechaServidor: " + kactus.BuscarFechaServidor());
            }
            return 0;
        }
    }
}
