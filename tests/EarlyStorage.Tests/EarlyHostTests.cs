/*
 * Checks the earlier storage host against development storage. One AzurePSHost is made in
 * ClassInitialize, shared by every test and disposed in ClassCleanup, so a call that left it
 * broken would also fail the tests after it. Each test gives what it makes a name from a fixed
 * prefix plus ten hex digits of a new GUID, so runs do not collide. Each test removes what it made
 * in a finally block, so a failed assertion still cleans up.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Microsoft.Samples.WindowsAzureMmc.Model.Storage;
using Microsoft.Samples.WindowsAzureMmc.Powershell.Host;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace EarlyStorage.Tests
{
    /// <summary>
    /// The earlier storage host (Powershell.Host.Early) against development storage on 127.0.0.1:
    /// its one runspace serves every call, including calls after a failed one.
    /// </summary>
    [TestClass]
    public class EarlyHostTests
    {
        private const string Key = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";
        private static AzurePSHost host;

        [ClassInitialize]
        public static void Start(TestContext context)
        {
            // The last argument, the user interface that HostOperations fills with a test helper,
            // is null here.
            host = new AzurePSHost("devstoreaccount1", Key, true, new Uri("http://127.0.0.1:10000"), new Uri("http://127.0.0.1:10001"), null);
        }

        [ClassCleanup]
        public static void Stop()
        {
            host.Dispose();
        }

        [TestMethod]
        public void QueueListedWithItsLengthThenPurged()
        {
            // Guid "N" format gives 32 lowercase hex digits, so the name is "earlytq" plus ten of
            // them (17 characters in all), which uses only characters a queue name allows.
            string name = "earlytq" + Guid.NewGuid().ToString("N").Substring(0, 10);
            host.CreateQueue(name);
            try
            {
                Assert.IsTrue(host.CreateMessage(name, "one"));
                Assert.IsTrue(host.CreateMessage(name, "two"));
                // Single also fails if the listing holds the queue more than once or not at all.
                // Length must count both messages just added.
                Assert.AreEqual(2, host.RetrieveQueues().Single(q => q.Name == name).Length);
                CollectionAssert.AreEqual(new[] { "one", "two" }, host.PeekMessages(name, 10, true).Select(m => m.ContentAsString).ToArray());
                host.PurgeQueue(name);
                // After a purge the queue still exists with length 0. This differs from the null
                // that RetrieveQueue gives once the queue is deleted.
                Assert.AreEqual(0, host.RetrieveQueue(name).Length);
            }
            finally
            {
                host.DeleteQueue(name);
            }
            // Checked outside the finally block, so this runs only after the test body passed and
            // the queue was deleted.
            Assert.IsNull(host.RetrieveQueue(name));
        }

        [TestMethod]
        public void FolderUploadedAndDownloadedBack()
        {
            string name = "earlytc" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string root = Path.Combine(Path.GetTempPath(), name);
            string source = Path.Combine(root, "up");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "top");
            // Includes a 0 byte and a 255 byte, so a text conversion on the way up or down would
            // change the content and fail the byte comparison.
            File.WriteAllBytes(Path.Combine(source, "sub", "b.bin"), new byte[] { 0, 1, 2, 255 });
            // The file name contains the account name, which downloads also put in their path. The
            // asserts below check that this blob still lands in its own place.
            File.WriteAllText(Path.Combine(source, "sub", "devstoreaccount1.txt"), "named after the account");
            try
            {
                AzureBlobContainer container = host.UploadContainer(source, name, true);
                // Passing true gives a container that is not public, the same sense as
                // CreateBlobContainer in HostOperations.
                Assert.IsFalse(container.IsPublic);
                AzureBlob listed = host.RetrieveBlobs(name, "a.txt").Single();
                // Setting the listed Size to 3,000,000,000, above Int32.MaxValue (2,147,483,647),
                // checks that building an AzureBlob from the PSObject keeps the full long value.
                listed.PSObject.Properties["Size"].Value = 3000000000L;
                Assert.AreEqual(3000000000L, new AzureBlob(listed.Container, listed.PSObject, new Uri("http://127.0.0.1:10000/devstoreaccount1")).Size);
                host.DownloadContainer(name, Path.Combine(root, "down"));
                // DownloadContainer writes under the target folder, then the account name, then
                // the container name.
                string downloaded = Path.Combine(root, "down", "devstoreaccount1", name);
                Assert.AreEqual("top", File.ReadAllText(Path.Combine(downloaded, "a.txt")));
                CollectionAssert.AreEqual(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(Path.Combine(downloaded, "sub", "b.bin")));
                Assert.AreEqual("named after the account", File.ReadAllText(Path.Combine(downloaded, "sub", "devstoreaccount1.txt")));
                // Names the blob with a backslash. The file is written under
                // one/<account>/<container>/sub.
                host.DownloadBlobs(name, host.RetrieveBlobs(name, @"sub\devstoreaccount1.txt"), Path.Combine(root, "one"));
                Assert.IsTrue(File.Exists(Path.Combine(root, "one", "devstoreaccount1", name, "sub", "devstoreaccount1.txt")));
            }
            finally
            {
                host.DeleteBlobContainer(name);
                Directory.Delete(root, true);
            }
        }

        [TestMethod]
        public void FailedCallLeavesTheRunspaceServing()
        {
            string name = "earlytf" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // An empty container name must fail with ArgumentException.
            Assert.ThrowsException<ArgumentException>(() => host.CreateBlobContainer(string.Empty, true));
            Exception failure = null;
            try
            {
                // The queue was never created, so deleting it must throw. The calls after it then
                // prove the same runspace still creates, reads and deletes a queue.
                host.DeleteQueue(name);
            }
            catch (RuntimeException e)
            {
                failure = e;
            }
            Assert.IsNotNull(failure, "deleting a missing queue with ErrorAction stop must throw");
            host.CreateQueue(name);
            Assert.AreEqual(0, host.RetrieveQueue(name).Length);
            host.DeleteQueue(name);
        }
    }
}
