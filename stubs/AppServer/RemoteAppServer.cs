// Stand-in for the remote Kactus application server (contract IKNmPrequWCF), which can't be had here.
// A ServiceHost at net.tcp://localhost:{port}/KNmPrequ, one instance a session; its answers come from what it is sent.
namespace KactusAppServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using KNmPrequBD.ServiceReference;

    // Mono passes a FaultException's message to the client only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class RemoteAppServer : IRemoteAppServer
    {
        private string usuario;
        private string empresa;
        private Dictionary<string, object> proveedores = new Dictionary<string, object>();

        public static ServiceHost Abrir(int puerto)
        {
            var host = new ServiceHost(typeof(RemoteAppServer));
            host.AddServiceEndpoint(typeof(IRemoteAppServer), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/KNmPrequ");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var host = Abrir(args.Length > 0 ? int.Parse(args[0]) : 8733);
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address + "; Enter para terminar");
            Console.ReadLine();
            host.Close();
        }

        private void Atiende(string llamada)
        {
            Console.WriteLine(llamada);
            if (usuario == null)
            {
                throw new FaultException("Sesión no iniciada");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin");
            pDataOUT = null;
            pStError = "";
            string pUsuario = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (pUsuario == "")
            {
                pStError = "Usuario no informado";
                return 1;
            }
            usuario = pUsuario;
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Atiende("BuscarFechaServidor");
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Atiende("Generic");
            pDataOUT = pDataIN;
            return 0;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Atiende("EjecutarSQL");
            pDataOUT = null;
            pStError = "";
            string pStSQL = Convert.ToString(pDataIN[0]);
            if (pStSQL == "")
            {
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = new object[] { pStSQL };
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Atiende("AsignaEmpresa");
            empresa = Convert.ToString(pDataIN[0]);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Atiende("BuscarPathProgramaArreglo");
            pDataOUT = pArrPrograma.Select(p => (object)(empresa + "/" + p)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Atiende("GenerarRMT");
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Atiende("ActualizarSalidas " + pStCodProg);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Atiende("AS_ApplyUpdates " + ProviderName);
            proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Atiende("AS_Execute " + ProviderName);
            proveedores[ProviderName] = CommandText;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Atiende("AS_GetRecords " + ProviderName);
            object datos;
            RecsOut = proveedores.TryGetValue(ProviderName, out datos) ? 1 : 0;
            return datos;
        }

        public object AS_GetProviderNames()
        {
            Atiende("AS_GetProviderNames");
            return string.Join(",", proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Atiende("AS_GetParams " + ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Atiende("AS_RowRequest " + ProviderName);
            return Row;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Atiende("AS_DataRequest " + ProviderName);
            return Data.Length;
        }
    }
}
