/*
 * Hosts HelloWorldService under WCF with HTTP, TCP and named-pipe base addresses, opens the host,
 * prints the binding name and address of each endpoint, then keeps serving until a line is
 * entered.
 */
using System;
using System.ServiceModel;
using HelloWorldLib;
using System.ServiceModel.Description;

namespace ConsoleHost
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            Type serviceType = typeof(HelloWorldService);
            ServiceHost host = new ServiceHost(serviceType, 
              new Uri("http://localhost:8080/hello"),
              new Uri("net.tcp://localhost:8081/hello"),
              new Uri("net.pipe://localhost/hello"));
            // Endpoints are listed only after Open, once the host description is built.
            host.Open();
            Console.WriteLine("{0} is up and running with the following endpoints:",
              host.Description.ServiceType);
            foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
            {
                Console.WriteLine("{0}: {1}", endpoint.Binding.Name, endpoint.Address);
            }
            // Blocks on console input so the host keeps serving until a line is entered.
            Console.ReadLine();
            host.Close();
        }
    }
}
