/*
 * A console client waits for Enter, calls SayHello once through a WCF channel built from the
 * "DirectEndpoint" configuration, prints the reply, then closes the factory.
 */
using System;
using System.ServiceModel;

namespace Client
{
    /// <summary>
    /// This is the client.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("**** Client ****");
            Console.WriteLine("Press <Enter> to run client.");
            Console.ReadLine();

            // The name must match a client endpoint in the application configuration.
            ChannelFactory<IHelloServiceBus> channelFactory = new ChannelFactory<IHelloServiceBus>("DirectEndpoint");
            IHelloServiceBus channel = channelFactory.CreateChannel();

            string result = channel.SayHello("Service Bus");

            Console.WriteLine(result);

            channelFactory.Close();
        }
    }
}
