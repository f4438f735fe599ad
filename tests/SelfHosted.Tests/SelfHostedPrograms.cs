/*
 * Starts each sample program as a separate mono process and reads its output until the line that
 * shows it is listening. It then talks to the program over WCF or plain HTTP and closes it by
 * writing an empty line to its input. Start and Stop split the output: Start collects the lines up
 * to the ready line, and Stop returns everything printed after it until the process exits. The
 * pizza services are checked the same way for both menu versions.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using HelloWorldLib;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace SelfHosted.Tests
{
    [TestClass]
    public class SelfHostedPrograms
    {
        [TestMethod]
        public void ConsoleHostListsItsEndpointsAnswersOverHttpAndTcpAndClosesOnEnter()
        {
            StringBuilder output = new StringBuilder();
            // Start stops reading at the net.pipe line, so the two asserts below pass only if the
            // http and tcp endpoints are printed before it.
            Process host = Start("ConsoleHost.exe", "net.pipe://localhost/hello", output);
            Assert.IsTrue(output.ToString().Contains("BasicHttpBinding: http://localhost:8080/hello"), output.ToString());
            Assert.IsTrue(output.ToString().Contains("NetTcpBinding: net.tcp://localhost:8081/hello"), output.ToString());

            // The service answers "Hello, " followed by the name sent.
            Assert.AreEqual("Hello, http", SayHello(new BasicHttpBinding(), "http://localhost:8080/hello", "http"));
            Assert.AreEqual("Hello, tcp", SayHello(new NetTcpBinding(), "net.tcp://localhost:8081/hello", "tcp"));
            Stop(host);
        }

        [TestMethod]
        public void MivoToServesTheV1MenuOnePizzaAndOrders()
        {
            CheckPizzaService("MivoTo.exe", "http://localhost:8001/pizza", "http://evledex/pizza", "Id", "Name");
        }

        [TestMethod]
        public void ObteZaServesTheV2MenuOnePizzaAndOrders()
        {
            // The second version differs from the first only in its XML namespace and in the
            // element names PizzaId and PizzaName.
            CheckPizzaService("ObteZa.exe", "http://localhost:8002/pizza", "http://evledex/pizza/v2", "PizzaId", "PizzaName");
        }

        static void CheckPizzaService(string exe, string address, string ns, string id, string name)
        {
            // The start-up output is not needed, so it goes to a throwaway builder.
            Process host = Start(exe, address, new StringBuilder());
            using (WebClient client = new WebClient())
            {
                XNamespace x = ns;
                XElement menu = XElement.Parse(client.DownloadString(address + "/"));
                // A Pizza without the id element casts to null, which makes the comparison fail
                // instead of throwing.
                CollectionAssert.AreEqual(new[] { "1", "2", "3" }, menu.Elements(x + "Pizza").Select(p => (string)p.Element(x + id)).ToArray());

                XElement pizza = XElement.Parse(client.DownloadString(address + "/2"));
                Assert.AreEqual("Hawaiin", (string)pizza.Element(x + name));

                // Id 9 is not on the menu of ids 1 to 3, yet the service still answers a parsable
                // element, only without children.
                XElement unknown = XElement.Parse(client.DownloadString(address + "/9"));
                Assert.IsFalse(unknown.HasElements, "an unknown id answers an empty pizza");

                client.Headers[HttpRequestHeader.ContentType] = "application/octet-stream";
                // Posts an empty body to order pizza 2. The program prints the order, which Stop
                // returns.
                client.UploadString(address + "/orders/2", "");
            }
            StringAssert.Contains(Stop(host), "You ordered pizza: 2");
        }

        static string SayHello(System.ServiceModel.Channels.Binding binding, string address, string name)
        {
            ChannelFactory<IHelloWorldService> factory = new ChannelFactory<IHelloWorldService>(binding, address);
            try
            {
                return factory.CreateChannel().SayHello(name);
            }
            finally
            {
                // Abort in finally drops the factory whether or not the call threw, without a
                // closing handshake with the program.
                factory.Abort();
            }
        }

        // Starts the program as the README does and reads its output up to the line that ends with `ready`.
        static Process Start(string exe, string ready, StringBuilder output)
        {
            // The working directory is the test output folder, so the bare exe name resolves
            // there. Input is redirected so that Stop can press Enter.
            ProcessStartInfo info = new ProcessStartInfo("mono", exe)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            Process process = Process.Start(info);
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null)
            {
                output.AppendLine(line);
                // If the program exits without printing the ready line, ReadLine gives null and
                // the loop ends in Assert.Fail. The return null after it is never reached, because
                // Assert.Fail throws.
                if (line.EndsWith(ready))
                    return process;
            }
            Assert.Fail(exe + " ended before it was up: " + output);
            return null;
        }

        // Presses Enter, as a person closes the program, and returns what it printed until it ended.
        static string Stop(Process process)
        {
            process.StandardInput.WriteLine();
            // ReadToEnd blocks until the program closes its output, usually by exiting. The
            // 10-second wait then catches a program that never ends.
            string rest = process.StandardOutput.ReadToEnd();
            Assert.IsTrue(process.WaitForExit(10000), "the program did not close on Enter");
            return rest;
        }
    }
}
