/*
 * A WCF contract with one operation and its implementation, which puts "Hello, " in front of the
 * name, so "world" gives "Hello, world".
 */
using System;
using System.ServiceModel;

namespace HelloWorldLib
{
    [ServiceContract]
    public interface IHelloWorldService
    {
        [OperationContract]
        string SayHello(string name);
    }

    public class HelloWorldService : IHelloWorldService
    {
        public string SayHello(string name)
        {
            return string.Format("Hello, {0}", name);
        }
    }
}
