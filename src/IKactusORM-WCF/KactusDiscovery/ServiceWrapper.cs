/*
 * Builds a client proxy for contract T over a transport-secured NetTcpBinding; the factory stays
 * local to the constructor, so callers reach the server only through Channel.
 */
namespace KactusDiscovery
{
    using System.ServiceModel;

    // Canal WCF al servidor de aplicaciones: net.tcp://{servidor:puerto}/{servicio}.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string servicio)
        {
            var binding = new NetTcpBinding(SecurityMode.Transport);
            var factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
            this.Channel = factory.CreateChannel();
        }
    }
}
