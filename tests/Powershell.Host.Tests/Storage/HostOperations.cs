/*
 * Each test gets a new AzurePSHost built from the test settings (account, key, blob and queue
 * URLs) with the console test UI. It also gets an unused temp folder path, which is not created
 * here. The container and queue names are fixed, so the tests depend on cleanup removing them
 * before the next test. Cleanup also deletes the folder if a test made it, and disposes the host.
 * The expected paths start with /devstoreaccount1/, so the settings must point at development
 * storage, whose URLs carry the account name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation.Runspaces;
using Microsoft.Samples.WindowsAzureMmc.Model.Storage;
using Microsoft.Samples.WindowsAzureMmc.Powershell.Host.Tests.Helpers;
using Microsoft.Samples.WindowsAzureMmc.Powershell.Host.Tests.Properties;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Microsoft.Samples.WindowsAzureMmc.Powershell.Host.Tests.Storage
{
    /// <summary>
    /// The storage operations of AzurePSHost that Blobs and Queues leave out. What a test makes is
    /// named "hostops-..." and removed after it.
    /// </summary>
    [TestClass]
    public class HostOperations
    {
        private const string PUBLICCONTAINER = "hostops-public";
        private const string PRIVATECONTAINER = "hostops-private";
        private const string QUEUENAME = "hostops-queue";
        private AzurePSHost host;
        private string folder;

        [TestInitialize]
        public void HostOperationsInitialize()
        {
            host = new AzurePSHost(Settings.Default.Account, Settings.Default.Key, true, new Uri(Settings.Default.BlobServiceUrl), new Uri(Settings.Default.QueueServiceUrl), new PSHostUIForTesting());
            folder = Path.Combine(Path.GetTempPath(), "hostops-" + Guid.NewGuid().ToString("N"));
        }

        [TestCleanup]
        public void HostOperationsCleanup()
        {
            // Called for both containers whether or not the test made one, so deleting a missing
            // container must not throw here.
            host.DeleteBlobContainer(PUBLICCONTAINER);
            host.DeleteBlobContainer(PRIVATECONTAINER);
            // Checked first so that DeleteQueue is called only when a test actually made the
            // queue.
            if (host.RetrieveQueue(QUEUENAME) != null)
            {
                host.DeleteQueue(QUEUENAME);
            }
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            host.Dispose();
        }

        [TestMethod]
        public void ListContainersPublicOrPrivate()
        {
            host.CreateBlobContainer(PUBLICCONTAINER, false);
            host.CreateBlobContainer(PRIVATECONTAINER, true);
            // The "hostops-" prefix filter drops containers from other sources. ToDictionary maps
            // each name to IsPublic and would throw on a repeated name.
            Dictionary<string, bool> containers = host.RetrieveBlobContainers().Where(c => c.Name.StartsWith("hostops-", StringComparison.Ordinal)).ToDictionary(c => c.Name, c => c.IsPublic);
            // Created with false, so false gives a public container and true gives a private one.
            Assert.IsTrue(containers[PUBLICCONTAINER]);
            Assert.IsFalse(containers[PRIVATECONTAINER]);
        }

        [TestMethod]
        public void DeleteContainer()
        {
            host.CreateBlobContainer(PRIVATECONTAINER, true);
            host.DeleteBlobContainer(PRIVATECONTAINER);
            Assert.IsNull(host.RetrieveBlobContainer(PRIVATECONTAINER));
        }

        [TestMethod]
        public void ListBlobsWithWildcardAndUnderFolder()
        {
            host.CreateBlobContainer(PRIVATECONTAINER, true);
            // "solutions.jpg" is a relative path, resolved against the current directory, so the
            // file must sit where the tests run.
            host.UploadBlob(PRIVATECONTAINER, "solutions", "solutions.jpg");
            host.UploadBlob(PRIVATECONTAINER, @"somefolder\solutions", "solutions.jpg");
            Assert.AreEqual(2, host.RetrieveBlobs(PRIVATECONTAINER, "*").Count);
            // The backslash in the uploaded name becomes a slash in the blob URL. The pattern
            // "somefolder\*" matches only that blob, while "*" matched both.
            Assert.AreEqual("/devstoreaccount1/hostops-private/somefolder/solutions", host.RetrieveBlobs(PRIVATECONTAINER, @"somefolder\*").Single().Url.AbsolutePath);
            AzureBlob listed = host.RetrieveBlobs(PRIVATECONTAINER, "solutions").Single();
            listed.PSObject.Properties["Size"].Value = 3000000000L;
            Assert.AreEqual(3000000000L, new AzureBlob(listed.Container, listed.PSObject, new Uri(Settings.Default.BlobServiceUrl)).Size);
        }

        [TestMethod]
        public void DeleteBlob()
        {
            host.CreateBlobContainer(PRIVATECONTAINER, true);
            host.UploadBlob(PRIVATECONTAINER, "solutions", "solutions.jpg");
            // DeleteBlob takes the URL path, here "/devstoreaccount1/hostops-private/solutions".
            host.DeleteBlob(host.RetrieveBlobs(PRIVATECONTAINER, "solutions").Single().Url.AbsolutePath);
            Assert.AreEqual(0, host.RetrieveBlobs(PRIVATECONTAINER, "solutions").Count);
        }

        [TestMethod]
        public void DownloadSelectedBlobs()
        {
            host.CreateBlobContainer(PRIVATECONTAINER, true);
            host.UploadBlob(PRIVATECONTAINER, "one", "solutions.jpg");
            host.UploadBlob(PRIVATECONTAINER, "two", "solutions.jpg");
            // Only the "one" blob is passed in, so exactly one file, named after the blob, must
            // appear under folder/<account>/<container>.
            host.DownloadBlobs(PRIVATECONTAINER, new Collection<AzureBlob>(host.RetrieveBlobs(PRIVATECONTAINER, "one")), folder);
            string[] files = Directory.GetFiles(Path.Combine(folder, "devstoreaccount1", PRIVATECONTAINER));
            Assert.AreEqual("one", Path.GetFileName(files.Single()));
            CollectionAssert.AreEqual(File.ReadAllBytes("solutions.jpg"), File.ReadAllBytes(files[0]));
        }

        [TestMethod]
        public void UploadFolderAsContainer()
        {
            WriteFolder(folder);
            Assert.AreEqual(PUBLICCONTAINER, host.UploadContainer(folder, PUBLICCONTAINER, false).Name);
            // AreEquivalent ignores order. sub\b.txt in the folder becomes the blob path
            // sub/b.txt.
            CollectionAssert.AreEquivalent(new[] { "/devstoreaccount1/hostops-public/a.txt", "/devstoreaccount1/hostops-public/sub/b.txt" }, host.RetrieveBlobs(PUBLICCONTAINER, "*").Select(b => b.Url.AbsolutePath).ToArray());
        }

        [TestMethod]
        public void DownloadContainerToFolder()
        {
            WriteFolder(Path.Combine(folder, "up"));
            host.UploadContainer(Path.Combine(folder, "up"), PRIVATECONTAINER, true);
            host.DownloadContainer(PRIVATECONTAINER, Path.Combine(folder, "down"));
            // The download nests under the account and container names, as DownloadBlobs does.
            string downloaded = Path.Combine(folder, "down", "devstoreaccount1", PRIVATECONTAINER);
            Assert.AreEqual("a", File.ReadAllText(Path.Combine(downloaded, "a.txt")));
            Assert.AreEqual("b", File.ReadAllText(Path.Combine(downloaded, "sub", "b.txt")));
        }

        [TestMethod]
        public void ListQueuesWithLength()
        {
            host.CreateQueue(QUEUENAME);
            host.CreateMessage(QUEUENAME, "one");
            host.CreateMessage(QUEUENAME, "two");
            Assert.AreEqual(2, host.RetrieveQueues().Single(q => q.Name == QUEUENAME).Length);
        }

        [TestMethod]
        public void AddAndPeekMessagesWithContent()
        {
            host.CreateQueue(QUEUENAME);
            Assert.IsTrue(host.CreateMessage(QUEUENAME, "first"));
            host.CreateMessage(QUEUENAME, "second");
            CollectionAssert.AreEqual(new[] { "first", "second" }, host.PeekMessages(QUEUENAME, 10, true).Select(m => m.ContentAsString).ToArray());
        }

        [TestMethod]
        public void ReportProgress()
        {
            List<string> messages = new List<string>();
            // OnProgress hands each progress message to the handler. Creating a container must
            // raise exactly one message.
            host.OnProgress += messages.Add;
            host.CreateBlobContainer(PRIVATECONTAINER, true);
            CollectionAssert.AreEqual(new[] { "Creating container" }, messages);
        }

        [TestMethod]
        public void FollowRunspaceState()
        {
            // A new host has not opened its runspace. After one call it is Closed, so no runspace
            // stays open between calls.
            Assert.AreEqual(RunspaceState.BeforeOpen, host.State);
            host.RetrieveBlobContainer(PRIVATECONTAINER);
            Assert.AreEqual(RunspaceState.Closed, host.State);
        }

        /// <summary>
        /// Directory.CreateDirectory also creates path itself, so the folder need not exist first.
        /// </summary>
        private static void WriteFolder(string path)
        {
            Directory.CreateDirectory(Path.Combine(path, "sub"));
            File.WriteAllText(Path.Combine(path, "a.txt"), "a");
            File.WriteAllText(Path.Combine(path, "sub", "b.txt"), "b");
        }
    }
}
