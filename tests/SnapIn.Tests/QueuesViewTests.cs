/*
 * Exercises the Queues view of the snap-in end to end through the SnapInConsoleTest base. Each
 * test creates its own queues on the host, selects the Queues node, and then drives the queue
 * list, the message list and the action buttons. A dialog opened by an action is answered by work
 * queued with Answer, Confirm or ShowProperties before the Click that opens it. Results are
 * checked both in the list views and on the host.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.Samples.WindowsAzureMmc.Model.Storage;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    [TestClass]
    public class QueuesViewTests : SnapInConsoleTest
    {
        [TestMethod]
        public void ListShowsNamePathLengthAndTimeout()
        {
            // Two messages are added, so the third column should read "2"; the second column holds
            // the queue's URL, made of the local endpoint prefix and the queue name.
            string queue = NewQueue("list", "one", "two");
            ListViewItem item = Item(List(Select("Queues"), "queuesLV"), queue);
            Assert.AreEqual("http://127.0.0.1:10001/devstoreaccount1/" + queue, item.SubItems[1].Text);
            Assert.AreEqual("2", item.SubItems[2].Text);
            // The fifth column is checked only for being non-empty, not for a particular value.
            Assert.AreNotEqual(string.Empty, item.SubItems[4].Text);
        }

        [TestMethod]
        public void SelectingAQueueShowsItsMessages()
        {
            string queue = NewQueue("select", "hello");
            Control control = Select("Queues");
            SelectItem(List(control, "queuesLV"), queue);
            // Single fails the test unless the selected queue shows exactly one message; the
            // item's Tag carries the AzureMessage itself.
            AzureMessage message = (AzureMessage)List(control, "messagesLV").Items.Cast<ListViewItem>().Single().Tag;
            Assert.AreEqual("hello", message.ContentAsString);
            // Selecting the queue also changes the console's selection, whose display name is
            // "Queue: " followed by the queue name.
            Assert.AreEqual("Queue: " + queue, Console.SelectedView.SelectionData.DisplayName);
        }

        [TestMethod]
        public void AddQueueCreatesTheNamedQueue()
        {
            Control control = Select("Queues");
            // The name is registered for cleanup before the dialog creates the queue, so
            // StopConsole deletes it even if an assertion below fails.
            string queue = Created(Id + "added", true);
            // The answer must be queued before Click, because the click opens a modal dialog and
            // the base class's timer fills it in while the click is still running.
            Answer("queueName=" + queue);
            Click("Add Queue");
            Assert.IsNotNull(Item(List(control, "queuesLV"), queue));
            Assert.IsNotNull(Host.RetrieveQueue(queue));
        }

        [TestMethod]
        public void AddMessagePutsTheTextOnTheSelectedQueue()
        {
            string queue = NewQueue("message");
            Control control = Select("Queues");
            SelectItem(List(control, "queuesLV"), queue);
            Answer("messageText=ordered 3 pizzas");
            Click("Add Message");
            // Items[0] is checked, so the new message is expected first in the message list.
            Assert.AreEqual("ordered 3 pizzas", ((AzureMessage)List(control, "messagesLV").Items[0].Tag).ContentAsString);
        }

        [TestMethod]
        public void PurgeEmptiesTheQueueWhenConfirmed()
        {
            string queue = NewQueue("purge", "a", "b");
            Control control = Select("Queues");
            SelectItem(List(control, "queuesLV"), queue);
            List<string> asked = new List<string>();
            Confirm("Yes", asked);
            Click("Purge");
            // Single also proves that exactly one message box was shown for the purge.
            StringAssert.Contains(asked.Single(), "delete all messages");
            Assert.AreEqual(0, List(control, "messagesLV").Items.Count);
            // The queue's length column must be refreshed to "0" as well, not just the message
            // list.
            Assert.AreEqual("0", Item(List(control, "queuesLV"), queue).SubItems[2].Text);
        }

        [TestMethod]
        public void DeleteRemovesTheQueueWhenConfirmed()
        {
            string queue = NewQueue("delete");
            Control control = Select("Queues");
            SelectItem(List(control, "queuesLV"), queue);
            Confirm("Yes", new List<string>());
            Click("Delete");
            // Item returns null when no row has the queue's text, so null here means the row was
            // removed.
            Assert.IsNull(Item(List(control, "queuesLV"), queue));
            Assert.IsNull(Host.RetrieveQueue(queue));
        }

        [TestMethod]
        public void RefreshAndF5ShowNewQueues()
        {
            ListView queues = List(Select("Queues"), "queuesLV");
            string first = NewQueue("refresh");
            Click("Refresh");
            Assert.IsNotNull(Item(queues, first));
            string second = NewQueue("f5");
            // F5 is simulated by calling the list's protected OnPreviewKeyDown handler through
            // reflection, as no real key press is sent.
            Invoke(queues, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.F5));
            Assert.IsNotNull(Item(queues, second));
        }

        [TestMethod]
        public void PropertiesShowTheSelectedQueueOrMessage()
        {
            string queue = NewQueue("properties", "hello");
            Control control = Select("Queues");
            SelectItem(List(control, "queuesLV"), queue);
            List<object> shown = new List<object>();
            ShowProperties(shown);
            Click("Properties");
            // The message row is found by whatever text the first row shows.
            SelectItem(List(control, "messagesLV"), List(control, "messagesLV").Items[0].Text);
            // A second handler is queued for the second Properties dialog; answers are used in
            // order, so shown[0] is the queue and shown[1] the message.
            ShowProperties(shown);
            Click("Properties");
            Assert.AreEqual(queue, ((AzureQueue)shown[0]).Name);
            Assert.AreEqual("hello", ((AzureMessage)shown[1]).ContentAsString);
        }

        [TestMethod]
        public void ViewGroupChangesTheQueueAndMessageLists()
        {
            string queue = NewQueue("view", "hello");
            Control control = Select("Queues");
            SelectItem(List(control, "queuesLV"), queue);
            Click("Tile");
            SelectItem(List(control, "messagesLV"), List(control, "messagesLV").Items[0].Text);
            Click("List");
            // Each view action is expected to apply to the list whose item was last selected: Tile
            // to the queue list, List to the message list.
            Assert.AreEqual(View.Tile, List(control, "queuesLV").View);
            Assert.AreEqual(View.List, List(control, "messagesLV").View);
        }

        [TestMethod]
        public void ClickingLengthSortsByNumberThenReverses()
        {
            string ten = NewQueue("ten", Enumerable.Range(0, 10).Select(i => "m" + i).ToArray());
            string two = NewQueue("two", "a", "b");
            ListView queues = List(Select("Queues"), "queuesLV");
            // Column 2 is the length column; with queues of ten and two messages a numeric sort
            // puts two before ten, where a text sort would put "10" before "2".
            Invoke(queues, "OnColumnClick", new ColumnClickEventArgs(2));
            Assert.IsTrue(Item(queues, two).Index < Item(queues, ten).Index);
            // A second click on the same column reverses the order.
            Invoke(queues, "OnColumnClick", new ColumnClickEventArgs(2));
            Assert.IsTrue(Item(queues, two).Index > Item(queues, ten).Index);
        }
    }
}
