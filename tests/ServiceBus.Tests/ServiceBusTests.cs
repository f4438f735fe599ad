/*
 * Runs each sample program inside this test process, in its own AppDomain with its own config
 * file. A Program proxy runs the program's Main on a background thread there, with the console
 * redirected. Start returns once Main first reads a line, or ends, or 30 seconds pass. The test
 * then calls the service over net.tcp at Address. Stop releases the pending read and returns
 * everything the program printed. Every started program is kept in the list so that Cleanup can
 * release it after the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace ServiceBus.Tests
{
    [TestClass]
    public class ServiceBusTests
    {
        /// <summary>
        /// The programs and the host in ClientCallsDirectEndpoint all use this one address, so the
        /// tests cannot run at the same time.
        /// </summary>
        const string Address = "net.tcp://localhost:9010/HelloServiceBus";
        readonly List<Program> programs = new List<Program>();

        [TestMethod]
        public void ServiceAnswersSayHello()
        {
            Program service = Start("HelloServiceBus.exe");
            Assert.AreEqual("Hello Service Bus!", Ask<HelloServiceBus.IHelloServiceBus>(c => c.SayHello("Service Bus")));
            // Stop waits for Main to end, so the output includes the service's own line about the
            // reply it sent.
            StringAssert.Contains(service.Stop(), "Returning: Hello Service Bus!");
        }

        [TestMethod]
        public void ClientCallsDirectEndpoint()
        {
            // Here the test hosts the service itself, and the program under test is the client,
            // whose output must hold the reply.
            ServiceHost host = new ServiceHost(typeof(HelloServiceBus.HelloServiceBus));
            host.AddServiceEndpoint(typeof(HelloServiceBus.IHelloServiceBus), new NetTcpBinding(), Address);
            host.Open();
            try
            {
                StringAssert.Contains(Start("Client.exe").Stop(), "Hello Service Bus!");
            }
            finally
            {
                // Closed in finally so the port is free for the next test even when the assertion
                // fails.
                host.Close();
            }
        }

        [TestMethod]
        public void LibraryExampleAnswersSayHello()
        {
            Program example = Start("HelloServiceBusLibrary.Example.exe");
            Assert.AreEqual("Hello Service Bus!", Ask<HelloServiceBusLibrary.IHelloServiceBus>(c => c.SayHello("Service Bus")));
            StringAssert.Contains(example.Stop(), "Returning: Hello Service Bus!");
        }

        // Lets every program that still waits for Enter close its host. (Mono may hang unloading a
        // domain that held a net.tcp listener, so the domains stay until the test run ends.)
        [TestCleanup]
        public void Cleanup()
        {
            foreach (Program program in programs)
            {
                // Stopping a program again is harmless: the event is already set, and Join returns
                // at once because the thread has ended.
                program.Stop();
            }
        }

        static string Ask<T>(Func<T, string> call)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(), Address);
            try
            {
                return call(factory.CreateChannel());
            }
            finally
            {
                factory.Abort();
            }
        }

        // Runs the program in its own domain with its own App.config.
        Program Start(string exe)
        {
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = folder, ConfigurationFile = Path.Combine(folder, exe + ".config") };
            AppDomain domain = AppDomain.CreateDomain(exe, null, setup);
            // Program derives from MarshalByRefObject, so this is a proxy and Start runs inside
            // the new domain. Console.SetOut and SetIn then change only that domain's console,
            // which keeps each program's output apart.
            Program program = (Program)domain.CreateInstanceAndUnwrap(typeof(Program).Assembly.FullName, typeof(Program).FullName);
            programs.Add(program);
            program.Start(Path.Combine(folder, exe));
            return program;
        }
    }

    // A program's Main on a thread, its console captured; returns from Start once it waits for Enter.
    public class Program : MarshalByRefObject
    {
        /// <summary>
        /// reading is set when Main first reads a line or when Main ends. enter is set by Stop to
        /// let that read return.
        /// </summary>
        readonly ManualResetEvent reading = new ManualResetEvent(false), enter = new ManualResetEvent(false);
        readonly StringWriter output = new StringWriter();
        Thread thread;

        public void Start(string exe)
        {
            Console.SetOut(output);
            Console.SetIn(new Enter { Reading = reading, Pressed = enter });
            thread = new Thread(() =>
            {
                try
                {
                    // Main gets an empty argument array. Any exception, including one from the
                    // invoke, is printed to the captured output, so Stop returns it.
                    Assembly.LoadFrom(exe).EntryPoint.Invoke(null, new object[] { new string[0] });
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                // Set after Main ends, so a program that never reads does not make Start wait the
                // full 30 seconds.
                reading.Set();
            }) { IsBackground = true };
            thread.Start();
            // The wait's result is ignored, so after 30 seconds Start returns even if the program
            // is not ready.
            reading.WaitOne(30000);
        }

        public string Stop()
        {
            enter.Set();
            thread.Join(30000);
            return output.ToString();
        }
    }

    /// <summary>
    /// Stands in for the keyboard. The first ReadLine signals that the program is waiting and
    /// blocks until Stop. After that, every ReadLine at once returns an empty line, as if Enter
    /// were pressed.
    /// </summary>
    class Enter : TextReader
    {
        public ManualResetEvent Reading, Pressed;

        public override string ReadLine()
        {
            Reading.Set();
            Pressed.WaitOne();
            return "";
        }
    }
}
