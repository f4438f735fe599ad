/*
 * Hosts HelloServiceBusService over WCF with one NetTcpBinding endpoint on local port 9010 for the
 * IHelloServiceBus contract, and closes it once Enter is pressed.
 */
using System;
using System.ServiceModel;

namespace HelloServiceBusLibrary.Example
{
    /// <summary>
    /// Hosts HelloServiceBusService on the address the Client calls.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("**** HelloServiceBusLibrary ****");
            ServiceHost serviceHost = new ServiceHost(typeof(HelloServiceBusService));
            serviceHost.AddServiceEndpoint(typeof(IHelloServiceBus), new NetTcpBinding(), "net.tcp://localhost:9010/HelloServiceBus");
            serviceHost.Open();
            Console.WriteLine("Press [Enter] to exit");
            Console.ReadLine();
            serviceHost.Close();
        }
    }
}
