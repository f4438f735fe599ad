/*
 * Hosts the PizzaServiceV2 WCF service in a console process, prints its listener addresses, and
 * serves requests until Enter is pressed.
 */
using System;
using TelviZa;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;

namespace ObteZa
{
    class Program
    {
        static void Main(string[] args)
        {
            ServiceHost svcHost = new ServiceHost(typeof(PizzaServiceV2));
            svcHost.Open();

            Console.WriteLine("****** V2 PizzaService *****\n");
            Console.WriteLine("{0} is up and running with these listeners:",
                svcHost.Description.ServiceType);
            // This loop comes after Open, since the channel dispatchers are populated when the
            // host opens.
            foreach (ChannelDispatcher dispatcher in svcHost.ChannelDispatchers)
            {
                Console.WriteLine(dispatcher.Listener.Uri);
            }
            Console.WriteLine();
            // Blocks here so the host keeps serving.
            Console.ReadLine();
            svcHost.Close();
        }
    }
}
