// Stand-in for the AppFabric Service Bus SDK's ServiceRegistrySettings: an endpoint behaviour that carries
// the endpoint's registry listing. There is no relay and no registry here, so the behaviour only rides on
// the endpoint and leaves the client and dispatch runtimes as they are.
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Microsoft.ServiceBus
{
    public class ServiceRegistrySettings : IEndpointBehavior
    {
        public DiscoveryType DiscoveryMode { get; set; }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
