/*
 * Declares the WCF service contract, with one operation that takes a name and returns a string.
 */
using System.ServiceModel;

namespace Client
{
    [ServiceContract]
    public interface IHelloServiceBus
    {
        [OperationContract]
        string SayHello(string name);
    }
}
