using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.Threading;
using Torrozo.Core.Util;

namespace Torrozo.Core.WCF
{
    /// <summary>
    /// A client of one RT service: Service is a channel to the endpoint of that name in the
    /// program's config, made anew when the last one has faulted. Each thread has its own
    /// channel: Mono's NetTcp channel mixes up the replies of calls made at once.
    /// </summary>
    public class RtClient<TClient, TService> : Singleton<TClient> where TClient : class, new()
    {
        private readonly ChannelFactory<TService> _factory;
        private readonly ThreadLocal<TService> _service = new ThreadLocal<TService>();

        protected RtClient(string endpointName)
        {
            var endpoint = RtEndpoints.All.First(e => e.Name == endpointName);
            _factory = new ChannelFactory<TService>(RtEndpoints.Binding, new EndpointAddress(endpoint.Address));
            KnownTypesBehavior.Apply(_factory.Endpoint.Contract);
        }

        public TService Service
        {
            get
            {
                if (_service.Value == null || ((ICommunicationObject)_service.Value).State == CommunicationState.Faulted)
                    lock (_factory)
                        _service.Value = _factory.CreateChannel();
                return _service.Value;
            }
        }
    }

    /// <summary>
    /// The RT's endpoints as the config's client section names them. The binding is made here:
    /// Mono's WCF looks a configured contract up in every loaded assembly, and fails on those
    /// that need WPF.
    /// </summary>
    public static class RtEndpoints
    {
        public static Binding Binding
        {
            get { return new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue }; }
        }

        public static IEnumerable<ChannelEndpointElement> All
        {
            get { return ((ClientSection)ConfigurationManager.GetSection("system.serviceModel/client")).Endpoints.Cast<ChannelEndpointElement>(); }
        }
    }
}
