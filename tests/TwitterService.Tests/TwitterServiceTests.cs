/*
 * Tests the TwitterService web application over HTTP. The class starts the AspNetHost program
 * under mono for the application folder, waits until the service answers, and stops it after all
 * tests. Tests read or post XML through the TwitterService.svc address, parse statuses in the data
 * contract namespace, and check ids, users and texts; others fetch the RSS and Atom feeds and the
 * Default.aspx page. One host serves every test, so a status posted by one test is visible to the
 * others.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace TwitterService.Tests
{
    // Serves the TwitterService web application with the stand-in ASP.NET host on the port its page reads the feed from.
    [TestClass]
    public class TwitterServiceTests
    {
        const string Site = "http://127.0.0.1:8090/";
        const string Service = Site + "TwitterService.svc/";
        static readonly XNamespace ns = "http://schemas.datacontract.org/2004/07/TwitterServiceLib";
        static Process host;

        [ClassInitialize]
        public static void StartHost(TestContext context)
        {
            string bin = Path.GetDirectoryName(typeof(TwitterServiceTests).Assembly.Location);
            // The application folder is found five levels above the test binaries, so this depends
            // on the build output layout.
            string app = Path.GetFullPath(Path.Combine(bin, "../../../../../src/TwitterService"));
            host = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(bin, "AspNetHost.exe")}\" \"{app}\" {Site}")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
            });
            // Polls the first status once a second until the host answers; the filter lets the
            // WebException from attempt 61 escape, failing class setup after about a minute.
            for (int i = 0; ; i++)
            {
                try
                {
                    Get("status/1");
                    return;
                }
                catch (WebException) when (i < 60)
                {
                    Thread.Sleep(1000);
                }
            }
        }

        [ClassCleanup]
        public static void StopHost()
        {
            // A line on the host's standard input asks it to stop; if it has not exited after ten
            // seconds it is killed.
            host.StandardInput.WriteLine();
            if (!host.WaitForExit(10000))
                host.Kill();
        }

        static string Get(string path)
        {
            using (var client = new WebClient())
                return client.DownloadString(Service + path);
        }

        static string[] Ids(string path)
        {
            // Returns the Id of each Status child of the root element, in document order.
            return XElement.Parse(Get(path)).Elements(ns + "Status").Select(s => (string)s.Element(ns + "Id")).ToArray();
        }

        [TestMethod]
        public void ListsTheFiveStatuses()
        {
            // Only the first five ids are compared, because a status posted by another test may
            // also be listed.
            CollectionAssert.AreEqual(new[] { "1", "2", "3", "4", "5" }, Ids("").Take(5).ToArray());
        }

        [TestMethod]
        public void ListsTheStatusesOfOneUser()
        {
            CollectionAssert.AreEqual(new[] { "1", "2", "5" }, Ids("alice"));
        }

        [TestMethod]
        public void UserFooIsForbidden()
        {
            var e = Assert.ThrowsException<WebException>(() => Get("foo"));
            // The WebException's Response carries the HTTP status, which must be 403 Forbidden.
            Assert.AreEqual(HttpStatusCode.Forbidden, ((HttpWebResponse)e.Response).StatusCode);
        }

        [TestMethod]
        public void GetsOneStatusById()
        {
            XElement status = XElement.Parse(Get("status/3"));
            Assert.AreEqual("bob", (string)status.Element(ns + "Username"));
            Assert.AreEqual("Walking back from China Town", (string)status.Element(ns + "Text"));
        }

        [TestMethod]
        public void PostedStatusGetsTheNextIdAndIsListed()
        {
            var status = new XElement(ns + "Status", new XElement(ns + "Text", "Off to the airport"), new XElement(ns + "Username", "carol"));
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/xml";
                client.UploadData(Service, Encoding.UTF8.GetBytes(status.ToString()));
                // The content type is set again before the second upload.
                client.Headers[HttpRequestHeader.ContentType] = "application/xml";
                // This status has no Username; the assertions below expect carol's status to get
                // id 6 and to be the only one in her list.
                client.UploadData(Service, Encoding.UTF8.GetBytes(new XElement(ns + "Status", new XElement(ns + "Text", "No name given")).ToString()));
            }
            Assert.AreEqual("carol", (string)XElement.Parse(Get("status/6")).Element(ns + "Username"));
            CollectionAssert.Contains(Ids(""), "6");
            CollectionAssert.AreEqual(new[] { "6" }, Ids("carol"));
        }

        [TestMethod]
        public void FeedComesAsRssOrAtom()
        {
            XElement rss = XElement.Parse(Get("feed?format=rss"));
            Assert.AreEqual("rss", rss.Name.LocalName);
            // At least five items are required, since posted statuses may add more.
            Assert.IsTrue(rss.Element("channel").Elements("item").Count() >= 5);
            XElement atom = XElement.Parse(Get("feed?format=atom"));
            Assert.AreEqual(XName.Get("feed", "http://www.w3.org/2005/Atom"), atom.Name);
        }

        [TestMethod]
        public void PageListsTheStatuses()
        {
            string page;
            using (var client = new WebClient())
                page = client.DownloadString(Site + "Default.aspx");
            StringAssert.Contains(page, "Having dinner with Bob in China town.");
            StringAssert.Contains(page, "Looking at the X61 vs the equiv Dell");
        }
    }
}
