/*
 * Integration tests drive an AzurePSHost against the storage account, key and blob and queue
 * endpoints read from the Settings defaults. One host is built in QueuesInitialize and disposed in
 * QueuesCleanup, so every test in the class shares it. Tests that need a queue create
 * GOODQUEUENAME, and TestCleanup deletes it after each test so the next one starts without it.
 * Success tests cover creating, listing, retrieving, deleting, peeking and purging. Failure tests
 * use ExpectedException to pin which PowerShell automation exception the host raises for bad
 * names, missing queues and oversized peeks.
 */
namespace Microsoft.Samples.WindowsAzureMmc.Powershell.Host.Tests.Storage
{
    using System;
    using System.Globalization;
    using Microsoft.Samples.WindowsAzureMmc.Model.Storage;
    using Microsoft.Samples.WindowsAzureMmc.Powershell.Host.Tests.Helpers;
    using Microsoft.Samples.WindowsAzureMmc.Powershell.Host.Tests.Properties;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    [TestClass]
    public class Queues
    {
        private const string GOODQUEUENAME = "qtestq";

        /// <summary>
        /// No test creates this name, so calls that use it act on a queue that is absent.
        /// </summary>
        private const string NOTEXISTSQUEUENAME = "fredisadog";

        /// <summary>
        /// CreateQueueWithBadName expects this name to be rejected with
        /// CmdletProviderInvocationException.
        /// </summary>
        private const string BADQUEUENAME = "&$^*&$^^$&*($^&*(";

        /// <summary>
        /// Largest peek count the success tests use; PeekTooManyMessagesFromQueue asks for 42 and
        /// expects MethodInvocationException instead.
        /// </summary>
        private const int MAXMESSAGES = 32;

        /// <summary>
        /// Static, so its state carries across tests; order-dependent checks such as GetQueueList
        /// rely on TestCleanup resetting the shared queue.
        /// </summary>
        private static AzurePSHost host;

        [ClassInitialize]
        public static void QueuesInitialize(TestContext context)
        {
            // Each Settings string is passed to new Uri, so a malformed endpoint value throws here
            // and every test in the class fails.
            host = new AzurePSHost(Settings.Default.Account, Settings.Default.Key, true, new Uri(Settings.Default.BlobServiceUrl), new Uri(Settings.Default.QueueServiceUrl), new PSHostUIForTesting());
        }

        [ClassCleanup]
        public static void QueuesCleanup()
        {
            // Runs once after the last test, releasing the host all tests shared.
            host.Dispose();
        }

        [TestCleanup]
        public void TestCleanup()
        {
            // The catch is empty because many tests leave no queue to delete: DeleteQueue removes
            // its own, and the failure tests never create one.
            try
            {
                host.DeleteQueue(GOODQUEUENAME);
            }
            catch
            {
            }

        }

        [TestMethod]
        public void CreateQueue()
        {
            AzureQueue returnedQueue = host.CreateQueue(GOODQUEUENAME);
            Assert.IsNotNull(returnedQueue, "Failed to create queue");
            Assert.AreEqual(GOODQUEUENAME, returnedQueue.Name);
            // A freshly created queue is expected to report zero messages.
            Assert.AreEqual(0, returnedQueue.Length);
        }

        [TestMethod]
        public void GetQueueList()
        {
            // The count check below assumes GOODQUEUENAME is absent here and no other queue is
            // added between the two listings; for example, 4 queues before means exactly 5 after.
            var beforeList = host.RetrieveQueues();
            Assert.IsNotNull(beforeList, "Could not get any queues");
            int beforeCount = beforeList.Count;
            AzureQueue newQueue = host.CreateQueue(GOODQUEUENAME);
            Assert.IsNotNull(newQueue, "Failed to create queue");
            var afterList = host.RetrieveQueues();
            Assert.IsNotNull(afterList, "Could not get any queues");
            Assert.IsTrue(afterList.Count == beforeCount + 1, "Could not get the correct number of queues");
        }

        [TestMethod]
        public void GetQueue()
        {
            AzureQueue newQueue = host.CreateQueue(GOODQUEUENAME);
            Assert.IsNotNull(newQueue, "Failed to create queue");
            AzureQueue retrieveedQueue = host.RetrieveQueue(GOODQUEUENAME);
            Assert.IsNotNull(retrieveedQueue, "Queue could not be found");
        }

        [TestMethod]
        public void DeleteQueue()
        {
            AzureQueue newQueue = host.CreateQueue(GOODQUEUENAME);
            Assert.IsNotNull(newQueue, "Failed to create queue");
            host.DeleteQueue(GOODQUEUENAME);
            // After deletion the host is expected to return null rather than throw.
            AzureQueue retrieveedQueue = host.RetrieveQueue(GOODQUEUENAME);
            Assert.IsNull(retrieveedQueue, "Queue was found after deletion");
        }

        [TestMethod]
        public void Peek10Messages()
        {
            AzureQueue newQueue = host.CreateQueue(GOODQUEUENAME);
            Assert.IsNotNull(newQueue, "Failed to create queue");
            host.CreateMessage(GOODQUEUENAME, "testone");
            host.CreateMessage(GOODQUEUENAME, "testtwo");
            host.CreateMessage(GOODQUEUENAME, "testthree");
            // Asks for up to 10 but only 3 exist, so the result holds exactly the 3 available
            // messages.
            var retrievedMessages = host.PeekMessages(GOODQUEUENAME, 10, true);
            Assert.IsNotNull(retrievedMessages, "Failed to Peek Messages");
            Assert.IsTrue(retrievedMessages.Count == 3, "Did not find exactly 3 messages in the queue");
        }

        [TestMethod]
        public void PeekMaxMessages()
        {
            AzureQueue newQueue = host.CreateQueue(GOODQUEUENAME);
            Assert.IsNotNull(newQueue, "Failed to create queue");
            // Runs for c = 0 to 33, adding 34 messages, two more than the peek limit, so the count
            // argument alone must cap the result at 32.
            for (int c = 0; c < MAXMESSAGES + 2; ++c)
            {
                host.CreateMessage(GOODQUEUENAME, "test" + c.ToString(CultureInfo.InvariantCulture));
            }
            var retrievedMessages = host.PeekMessages(GOODQUEUENAME, MAXMESSAGES, true);
            Assert.IsNotNull(retrievedMessages, "Failed to Peek Messages");
            Assert.IsTrue(retrievedMessages.Count == MAXMESSAGES, "Did not find exactly MAX messages in the queue");
        }

        [TestMethod]
        public void PeekAllMessagesOnEmptyQueue()
        {
            AzureQueue newQueue = host.CreateQueue(GOODQUEUENAME);
            Assert.IsNotNull(newQueue, "Failed to create queue");
            // Peeking an empty queue must return an empty collection, not null.
            var retrievedMessages = host.PeekMessages(GOODQUEUENAME, MAXMESSAGES, true);
            Assert.IsNotNull(retrievedMessages, "Failed to Peek Messages");
            Assert.IsTrue(retrievedMessages.Count == 0, "Messages found in the queue when there should be none");
        }

        [TestMethod]
        public void PurgeMessages()
        {
            AzureQueue newQueue = host.CreateQueue(GOODQUEUENAME);
            Assert.IsNotNull(newQueue, "Failed to create queue");
            host.CreateMessage(GOODQUEUENAME, "testone");
            host.CreateMessage(GOODQUEUENAME, "testtwo");
            host.CreateMessage(GOODQUEUENAME, "testthree");
            var retrievedMessages = host.PeekMessages(GOODQUEUENAME, MAXMESSAGES, true);
            Assert.IsNotNull(retrievedMessages, "Failed to Peek Messages");
            Assert.IsTrue(retrievedMessages.Count == 3, "Did not find exactly 3 messages in the queue");
            // After the purge the queue still exists, so the second peek succeeds and returns zero
            // messages.
            host.PurgeQueue(GOODQUEUENAME);
            retrievedMessages = host.PeekMessages(GOODQUEUENAME, MAXMESSAGES, true);
            Assert.IsNotNull(retrievedMessages, "Failed to Peek Messages");
            Assert.IsTrue(retrievedMessages.Count == 0, "Messages in the queue after purge");
        }

        #region Failure Tests
        [TestMethod]
        [ExpectedException(typeof(System.Management.Automation.CmdletProviderInvocationException))]
        public void CreateQueueWithBadName()
        {
            AzureQueue queue = host.CreateQueue(BADQUEUENAME);
            Assert.IsNull(queue, "Queue was created with a bad name");
        }

        [TestMethod]
        [ExpectedException(typeof(System.Management.Automation.ActionPreferenceStopException))]
        public void CreateQueueWithBlankName()
        {
            // An empty name fails with ActionPreferenceStopException, which differs from the
            // provider exception raised for bad characters.
            AzureQueue queue = host.CreateQueue(string.Empty);
            Assert.IsNull(queue, "Queue was created with an empty name");
        }

        [TestMethod]
        [ExpectedException(typeof(System.Management.Automation.CmdletProviderInvocationException))]
        public void CreateQueueWithReallyLongName()
        {
            // Doubling 26 letters five times gives 26 × 2^5 = 832 characters, which CreateQueue is
            // expected to reject with CmdletProviderInvocationException.
            string longName = "abcdefghijklmnopqrstuvwxyz";
            for (int c = 0; c < 5; ++c)
            {
                longName += longName;
            }
            AzureQueue queue = host.CreateQueue(longName);
            Assert.IsNull(queue, "Queue was created with a really long name");
        }

        [TestMethod]
        [ExpectedException(typeof(System.Management.Automation.ActionPreferenceStopException))]
        public void DeleteNotExistsQueue()
        {
            // Deleting an absent queue is expected to surface as ActionPreferenceStopException.
            host.DeleteQueue(NOTEXISTSQUEUENAME);
        }

        [TestMethod]
        public void PeekMessagesFromNotExistsQueue()
        {
            // The flag is false here, unlike the other peeks. For a missing queue the host must
            // return an empty collection rather than throw.
            var retrievedMessages = host.PeekMessages(NOTEXISTSQUEUENAME, 10, false);
            Assert.IsNotNull(retrievedMessages, "Messages collection should be empty but not null");
            Assert.IsTrue(retrievedMessages.Count == 0, "Messages found in non-existant queue, which is really wierd");
        }

        [TestMethod]
        [ExpectedException(typeof(System.Management.Automation.MethodInvocationException))]
        public void PeekTooManyMessagesFromQueue()
        {
            AzureQueue newQueue = host.CreateQueue(GOODQUEUENAME);
            Assert.IsNotNull(newQueue, "Failed to create queue");
            host.CreateMessage(GOODQUEUENAME, "testone");
            host.CreateMessage(GOODQUEUENAME, "testtwo");
            host.CreateMessage(GOODQUEUENAME, "testthree");
            // 42 exceeds the 32 used by PeekMaxMessages, and the call is expected to throw
            // MethodInvocationException before any count is checked.
            var retrievedMessages = host.PeekMessages(GOODQUEUENAME, 42, true);
            Assert.IsNotNull(retrievedMessages);
            Assert.AreEqual(3, retrievedMessages.Count);
        }

        [TestMethod]
        [ExpectedException(typeof(System.Management.Automation.ActionPreferenceStopException))]
        public void PurgeMessagesFromNotExistsQueue()
        {
            // Purging an absent queue raises ActionPreferenceStopException, the same exception as
            // deleting one.
            host.PurgeQueue(NOTEXISTSQUEUENAME);
        }
        #endregion Failure Tests


    }
}
