/*
 * Hosts a WCF service whose one operation greets a caller by name. It marks every endpoint for
 * public Service Bus discovery, opens the host, and keeps it open until Enter is pressed.
 */
using System;
using System.ServiceModel.Description;
using Microsoft.ServiceBus;
using System.ServiceModel;

namespace HelloServiceBus
{
    public class HelloServiceBus : IHelloServiceBus
    {
        public string SayHello(string name)
        {
            // For example, "Ann" yields "Hello Ann!", and a null name yields "Hello !".
            string fullResponse = String.Format("Hello {0}!", name);
            Console.WriteLine("Returning: {0}", fullResponse);
            return fullResponse;
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("**** Service ****");
            ServiceHost serviceHost = new ServiceHost(typeof(HelloServiceBus));
            ServiceRegistrySettings registrySettings = new ServiceRegistrySettings();
            registrySettings.DiscoveryMode = DiscoveryType.Public;
            // Behaviors must be attached before Open, because the host applies them when it opens.
            foreach (ServiceEndpoint endpoint in serviceHost.Description.Endpoints)
            {
                endpoint.Behaviors.Add(registrySettings);
            }
            serviceHost.Open();
            Console.WriteLine("Press [Enter] to exit");
            Console.ReadLine();
            serviceHost.Close();
        }
    }

    [ServiceContract]
    public interface IHelloServiceBus
    {
        [OperationContract]
        string SayHello(string name);
    }
}
