/*
 * Defines a WCF service contract and its implementation, which formats a greeting from the
 * caller's name, logs it to the console, and returns it.
 */
using System;
using System.ServiceModel;

namespace HelloServiceBusLibrary
{
    [ServiceContract]
    public interface IHelloServiceBus
    {
        [OperationContract]
        string SayHello(string name);
    }

    public class HelloServiceBusService : IHelloServiceBus
    {
        public string SayHello(string name)
        {
            // A null name formats as empty, giving "Hello !".
            string result = string.Format("Hello {0}!", name);
            Console.WriteLine("Returning: {0}", result);
            return result;
        }
    }
}
