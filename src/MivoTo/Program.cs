/*
 * Hosts the EvviRel.PizzaService type in a WCF ServiceHost, prints each listener address, and
 * keeps the service running until a line is read from the console.
 */
using System;
using System.ServiceModel;

namespace MivoTo
{
    class Program
    {
        static void Main(string[] args)
        {
            var pizzaHost = new ServiceHost(typeof(EvviRel.PizzaService));
            // Opening builds the channel dispatchers, so this must come before the listener loop.
            pizzaHost.Open();

            Console.WriteLine("****** V1 PizzaService *****\n");
            Console.WriteLine("{0} is up and running with these listeners:", pizzaHost.Description.ServiceType);

            // Now print active listeners.
            foreach (System.ServiceModel.Dispatcher.ChannelDispatcher c in pizzaHost.ChannelDispatchers)
            {
                Console.WriteLine(c.Listener.Uri);
            }

            Console.WriteLine();
            // Blocks on console input so the host keeps serving until Enter is pressed.
            Console.ReadLine();
            pizzaHost.Close();
        }
    }
}
