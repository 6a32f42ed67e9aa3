using System.ServiceModel;
using Torrozo.Core.Util;

namespace Torrozo.Core.WCF
{
    /// <summary>
    /// A client of one RT service: Service is a channel to the endpoint of that name in the
    /// program's config, made anew when the last one has faulted.
    /// </summary>
    public class RtClient<TClient, TService> : Singleton<TClient> where TClient : class, new()
    {
        private readonly ChannelFactory<TService> _factory;
        private TService _service;

        protected RtClient(string endpointName)
        {
            _factory = new ChannelFactory<TService>(endpointName);
            KnownTypesBehavior.Apply(_factory.Endpoint.Contract);
        }

        public TService Service
        {
            get
            {
                lock (_factory)
                {
                    if (_service == null || ((ICommunicationObject)_service).State == CommunicationState.Faulted)
                        _service = _factory.CreateChannel();
                    return _service;
                }
            }
        }
    }
}
