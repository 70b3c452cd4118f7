/*
 * Exposes a set of app-server and business operations to COM clients and forwards each call to a
 * session-based WCF channel typed as IRemoteAppServer. Set_Appserver must run before any other
 * member, because it builds the channel held in com. ProgramLogin records its input so that
 * InicializaServer can rebuild the channel and log in again after a lost connection. Each wrapper
 * turns COM variants, such as DBNull or a single value, into the object[] the contract expects,
 * and turns WCF and other exceptions into COMException text. Some operations reconnect and retry
 * once, the rest fail at once, and Dispose closes or aborts the channel.
 */
namespace KNmPrequBD
{
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// COM-visible contract that the class below implements; COM clients bind to it through the
    /// fixed interface GUID.
    /// </summary>
    [Guid("AAC39B00-A920-4B7D-A19F-A9D4D424BE70")]
    [ComVisibleAttribute(true)]
    public interface IKNmPrequ
    {
        
        /// <summary>
        /// Must be called first; it creates the channel that every other member uses.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        
        /// <summary>
        /// Returns the service's login code. A communication or timeout failure returns 0 with the
        /// exception text in p_txtError instead of throwing.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        
        int Generic(object pDataIN, out object pDataOUT);
        
        System.DateTime BuscarFechaServidor();
        
        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        
        int GenerarRMT(object pDataIN);
        
        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
    
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
    [GuidAttribute("9798AC3D-BE19-4C2F-8FA0-6E232F53453B")]
    [ComVisibleAttribute(true)]
    [ProgId("KNmPrequBD.KNmPrequ")]
    public class KNmPrequ : IKNmPrequ, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Current WCF channel. It stays null until Set_Appserver runs and is replaced on every
        /// reconnect.
        /// </summary>
        KNmPrequBD.ServiceReference.IRemoteAppServer com;
        /// <summary>
        /// Last login input. InicializaServer replays it when it logs in again after a reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of a replayed login; nothing else reads it.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint arguments kept from Set_Appserver so that InicializaServer can build an
        /// equivalent channel later.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        /// <summary>
        /// Fixed inactivity notice that is appended to the exception type name when a call fails
        /// with no retry.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente" ;
        public KNmPrequ()
        {
        }

        /// <summary>
        /// Reconnects by building a new channel from the stored endpoint values and then logging in
        /// again with the stored login data. Only a return code of 1 throws. A communication or
        /// timeout failure during the re-login makes ProgramLogin return 0, so the caller's retry
        /// still goes ahead.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            this.g_valueA = valueA;
            this.g_valueB = valueB;

            // The wrapper is built from the two stored values, and its Channel becomes the proxy
            // that all wrappers call.
            var kactusChannel = new KactusDiscovery.ServiceWrapper<KNmPrequBD.ServiceReference.IRemoteAppServer>(valueA, valueB);
            this.com = kactusChannel.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Forwards an update batch. A null result becomes DBNull.Value so the COM caller receives
        /// a variant null. On a communication or timeout failure it reconnects and retries once.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                // Intenta una primera vez con el servicio cacheado.
                var obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (obj == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return obj;
                }
            }
            catch (System.ServiceModel.FaultException e)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // above that one. Otherwise service-side faults would trigger a reconnect instead
                // of being reported.
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry runs inside the catch block, so a second failure is not caught by the
                // sibling catches. It leaves as its original .NET exception, not as a
                // COMException.
                InicializaServer();
                var obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (obj == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return obj;
                }
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                var obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (obj == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return obj;
                }
            }
            catch (Exception e)
            {
                // The type name and message are joined with no separator, for example
                // "System.InvalidCastException" directly followed by the message text.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments before the call. A null CommandText becomes "" and a DBNull
        /// Params becomes "". Any non-array value is then wrapped in a one-element array. For
        /// example, DBNull becomes "" and then the array [""].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            if (Params is DBNull)
            {
                Params = "";
            }

            object[] parametros;
            if (Params is Object[])
            {
                parametros = (Object[])Params;
            }
            else
            {
                parametros = new object[1];
                parametros[0] = Params;
            }
            try
            {
                // Intenta una primera vez con el servicio cacheado.
                var obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                // The service's updated parametros is not copied back. On every successful path
                // the caller's Params comes back as an empty string.
                Params = "";
                return obj;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and repeats the call with the same normalized arguments. Any failure
                // here propagates uncaught.
                InicializaServer();
                var obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                var obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] A;

            // This cast runs outside the try. A non-null value that is not an array throws
            // InvalidCastException directly instead of a COMException. DBNull becomes the array
            // [""].
            if (!(Data is DBNull))
            {
                A = (Object[])Data;
            }
            else
            {
                A = new object[1];
                A[0] = "";
            }

            try
            {
                // Intenta una primera vez con el servicio cacheado.
                return com.AS_DataRequest(ProviderName, A);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // Only communication failures are retried here. A timeout is reported with the
                // inactivity notice instead.
                return com.AS_DataRequest(ProviderName, A);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest: one retry after a reconnect on a communication failure,
        /// and no retry on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                // Intenta una primera vez con el servicio cacheado.
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference, so on success the caller sees any value the service
        /// wrote back.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // Intenta una primera vez con el servicio cacheado.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Row is forwarded unchanged as an object, because the contract for this operation takes
        /// an object and not an array.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Intenta una primera vez con el servicio cacheado.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Never retries. A communication failure is reported with its own message, while a timeout
        /// gets the inactivity notice.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, so even a failed login replaces the data
                // that InicializaServer replays.
                g_data_in = p_data_in;
                // The cast is inside the try. A non-array input therefore ends in the last catch
                // and becomes a COMException carrying only the message.
                Object[] arglist = (Object[])p_data_in;

                Object[] array;
                int i = com.ProgramLogin(arglist, out array, out p_txtError);

                p_data_out = array;

                return i;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // The out value becomes a boxed 0 and not an array. Callers must check the return
                // code and p_txtError before using it.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// A DBNull input becomes the array [""]. Any other input must already be an object[]; that
        /// cast sits outside the try, so a wrong type throws InvalidCastException directly.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] A;

            if (pDataIN is DBNull)
            {
                A = new object[1];
                A[0] = "";
            }
            else
            {
                A = (Object[])pDataIN;
            }

            try
            {
                Object[] array;
                int i = com.Generic(A, out array);

                pDataOUT = array;

                return i;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Returns the server's date and time. Error texts use two spaces between the type name and
        /// the message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
               throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


                /// <summary>
                /// Forwards the code unchanged and never retries.
                /// </summary>
                public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
               throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array input becomes a COMException with the
                // type name prefixed.
                Object[] A = (Object[])pArrPrograma;

                Object[] array;

                com.BuscarPathProgramaArreglo(A, pStParams, pStTipUsua, pStCodUsua, out array);
                pDataOUT = array;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        
        /// <summary>
        /// Returns the service's integer result unchanged. The input must be an object[].
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                Object[] A = (Object[])pDataIN;

                return com.GenerarRMT(A);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        
        /// <summary>
        /// The input must be an object[]. The call has no return value, so failures surface only as
        /// a COMException.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                Object[] A = (Object[])pDataIN;

                com.AsignaEmpresa(A);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        
        /// <summary>
        /// Runs a request on the service. On a communication or timeout failure it reconnects and
        /// retries once, returning the service code along with the output array and error text.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                Object[] A = (Object[])pDataIN;

                // Intenta una primera vez con el servicio cacheado.
                Object[] array;
                int i = com.EjecutarSQL(A, out array, out pStError);

                pDataOUT = array;

                return i;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The array cast inside the try is out of scope here, so the input is cast again
                // before the retry.
                Object[] A = (Object[])pDataIN;
                Object[] array;
                int i = com.EjecutarSQL(A, out array, out pStError);
                pDataOUT = array;
                return i;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                Object[] A = (Object[])pDataIN;
                Object[] array;
                int i = com.EjecutarSQL(A, out array, out pStError);
                pDataOUT = array;
                return i;
            }
            catch (Exception e)
            {
               throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Assumes the proxy also implements IClientChannel. A faulted channel must be aborted,
        /// because Close on a faulted WCF channel throws; otherwise Close shuts it down gracefully.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                var channel = (System.ServiceModel.IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }  
        }

    }
}
