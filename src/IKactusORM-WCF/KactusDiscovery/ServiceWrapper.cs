namespace KactusDiscovery
{
    using System.ServiceModel;

    // Canal WCF al servidor de aplicaciones: net.tcp://{servidor:puerto}/{servicio}.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var binding = new NetTcpBinding(SecurityMode.Transport);
            var factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            this.Channel = factory.CreateChannel();
        }
    }
}
