// Stand-in for the AppFabric Service Bus SDK's DiscoveryType: whether an endpoint is listed in the service registry.
namespace Microsoft.ServiceBus
{
    public enum DiscoveryType
    {
        Private,
        Public
    }
}
