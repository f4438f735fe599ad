/*
 * Drives the BLOB Containers view of the snap-in as a user would. Each test makes its containers
 * through the base class. It selects the view and items in the containersLV and blobsLV lists,
 * sets the dialog answers, confirmations or property sink first, and then clicks the action by its
 * caption. Results are read back from the two lists and, for deletes, from storage through Host.
 * Files go under the base class's Folder.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Tests
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.Samples.WindowsAzureMmc.Model.Storage;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    [TestClass]
    public class BlobContainersViewTests : SnapInConsoleTest
    {
        /// <summary>
        /// Returns the view control so the caller can reach the blob list of the selected
        /// container.
        /// </summary>
        private Control SelectContainer(string container)
        {
            Control control = Select("BLOB Containers");
            SelectItem(List(control, "containersLV"), container);
            return control;
        }

        [TestMethod]
        public void ListShowsNamePathModifiedAndPublic()
        {
            string container = NewContainer("list", true);
            ListViewItem item = Item(List(Select("BLOB Containers"), "containersLV"), container);
            // Column 1 ends with the container name after a slash, column 2 must not be empty, and
            // column 3 shows "Yes" because true here makes the container public.
            StringAssert.EndsWith(item.SubItems[1].Text, "/" + container);
            Assert.AreNotEqual(string.Empty, item.SubItems[2].Text);
            Assert.AreEqual("Yes", item.SubItems[3].Text);
        }

        [TestMethod]
        public void SelectingAContainerShowsItsBlobs()
        {
            // The names after the flag are blobs put in the container.
            // DownloadContainerWritesItsBlobsToTheFolder shows that each holds "content of " plus
            // its name.
            string container = NewContainer("select", false, "a.txt", "b.txt");
            Control control = SelectContainer(container);
            CollectionAssert.AreEquivalent(new[] { "a.txt", "b.txt" }, List(control, "blobsLV").Items.Cast<ListViewItem>().Select(i => i.Text).ToList());
        }

        [TestMethod]
        public void AddContainerCreatesItPrivateOrPublic()
        {
            ListView containers = List(Select("BLOB Containers"), "containersLV");
            // Only the names are made here; the containers themselves come from the Add Container
            // dialog below.
            string open = Created(Id + "public", false), closed = Created(Id + "private", false);
            Answer("containerName=" + open, "isPublic=True");
            Click("Add Container");
            // No isPublic answer is given this time, and the second container shows "No", so
            // leaving the field unanswered creates a private container.
            Answer("containerName=" + closed);
            Click("Add Container");
            // The list fetched before the clicks now holds both containers, so the view refreshes
            // the same ListView in place.
            Assert.AreEqual("Yes", Item(containers, open).SubItems[3].Text);
            Assert.AreEqual("No", Item(containers, closed).SubItems[3].Text);
        }

        [TestMethod]
        public void UploadBlobAddsTheFileToTheSelectedContainer()
        {
            string container = NewContainer("upload", false);
            string file = Path.Combine(Folder, "menu.txt");
            File.WriteAllText(file, "margherita");
            Control control = SelectContainer(container);
            Answer("fileName=" + file);
            Click("Upload BLOB");
            // The blob is named after the file alone, not its full path.
            Assert.IsNotNull(Item(List(control, "blobsLV"), "menu.txt"));
        }

        [TestMethod]
        public void UploadContainerMakesAContainerOfTheFolder()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "site", "css"));
            File.WriteAllText(Path.Combine(Folder, "site", "index.html"), "<p/>");
            File.WriteAllText(Path.Combine(Folder, "site", "css", "a.css"), "p{}");
            string container = Created(Id + "site", false);
            Control control = Select("BLOB Containers");
            Answer("folder=" + Path.Combine(Folder, "site"), "containerName=" + container);
            Click("Upload Container");
            // The new container must be selected before its blobs are listed. The two blobs are
            // index.html and css/a.css.
            SelectItem(List(control, "containersLV"), container);
            Assert.AreEqual(2, List(control, "blobsLV").Items.Count);
        }

        [TestMethod]
        public void DownloadContainerWritesItsBlobsToTheFolder()
        {
            string container = NewContainer("down", false, "a.txt");
            SelectContainer(container);
            Answer("folder=" + Path.Combine(Folder, "out"));
            Click("Download Container");
            // The search covers all subfolders because the download nests below the chosen folder.
            // Single fails unless exactly one a.txt was written.
            string file = Directory.GetFiles(Path.Combine(Folder, "out"), "a.txt", SearchOption.AllDirectories).Single();
            Assert.AreEqual("content of a.txt", File.ReadAllText(file));
        }

        [TestMethod]
        public void DownloadBlobsWritesTheSelectedBlobs()
        {
            string container = NewContainer("blobs", false, "a.txt", "b.txt");
            Control control = SelectContainer(container);
            ListView containers = List(control, "containersLV"), blobs = List(control, "blobsLV");
            SelectItem(blobs, "b.txt");
            Answer("folder=" + Path.Combine(Folder, "out"));
            Click("Download BLOBs");
            string[] files = Directory.GetFiles(Path.Combine(Folder, "out"), "*", SearchOption.AllDirectories);
            Assert.AreEqual("b.txt", Path.GetFileName(files.Single()));
            // The second download runs with no container item selected, so the blob selection
            // alone must decide what is written. Two files afterwards means a.txt joined b.txt and
            // nothing else was written.
            Item(containers, container).Selected = false;
            Item(blobs, "b.txt").Selected = false;
            SelectItem(blobs, "a.txt");
            Answer("folder=" + Path.Combine(Folder, "out"));
            Click("Download BLOBs");
            Assert.AreEqual(2, Directory.GetFiles(Path.Combine(Folder, "out"), "*", SearchOption.AllDirectories).Length);
        }

        [TestMethod]
        public void DeleteContainerRemovesItWhenConfirmed()
        {
            string container = NewContainer("delete", false);
            Control control = SelectContainer(container);
            Confirm("Yes", new List<string>());
            Click("Delete Container");
            // The container must be gone both from the list and from storage.
            Assert.IsNull(Item(List(control, "containersLV"), container));
            Assert.IsNull(Host.RetrieveBlobContainer(container));
        }

        [TestMethod]
        public void DeleteBlobRemovesItWhenConfirmed()
        {
            string container = NewContainer("delblob", false, "a.txt", "b.txt");
            Control control = SelectContainer(container);
            SelectItem(List(control, "blobsLV"), "a.txt");
            Confirm("Yes", new List<string>());
            Click("Delete BLOB");
            Assert.AreEqual("b.txt", List(control, "blobsLV").Items.Cast<ListViewItem>().Single().Text);
            // Only one blob remains in storage, the one that was not selected.
            Assert.AreEqual(1, Host.RetrieveBlobs(container, "*").Count);
        }

        [TestMethod]
        public void ViewInBrowserOpensTheUrlOfAPublicBlob()
        {
            string container = NewContainer("browse", true, "a.txt");
            SelectItem(List(SelectContainer(container), "blobsLV"), "a.txt");
            List<string> said = new List<string>();
            Confirm("OK", said);
            Click("View in Browser");
            // Mono cannot hand a URL to a browser here, so the control tells which URL it tried to open
            StringAssert.Contains(said.Single(), "/" + container + "/a.txt");
        }

        [TestMethod]
        public void ViewInBrowserWarnsOfAPrivateContainer()
        {
            string container = NewContainer("private", false, "a.txt");
            SelectItem(List(SelectContainer(container), "blobsLV"), "a.txt");
            List<string> said = new List<string>();
            Confirm("OK", said);
            Click("View in Browser");
            // Only one message is shown, and no URL is opened for a private container.
            StringAssert.Contains(said.Single(), "not Public");
        }

        [TestMethod]
        public void PropertiesShowTheSelectedContainerOrBlob()
        {
            string container = NewContainer("props", false, "a.txt");
            Control control = SelectContainer(container);
            List<object> shown = new List<object>();
            ShowProperties(shown);
            // The first click happens with only a container selected. The second happens after a
            // blob is selected, so shown[0] must be the container and shown[1] the blob.
            Click("Properties");
            SelectItem(List(control, "blobsLV"), "a.txt");
            ShowProperties(shown);
            Click("Properties");
            Assert.AreEqual(container, ((AzureBlobContainer)shown[0]).Name);
            Assert.AreEqual("a.txt", ((AzureBlob)shown[1]).Name);
        }

        [TestMethod]
        public void ViewGroupChangesTheContainerAndBlobLists()
        {
            string container = NewContainer("view", false, "a.txt");
            Control control = SelectContainer(container);
            // The view command goes to containersLV while only a container is selected, and to
            // blobsLV once a blob is, leaving containersLV at SmallIcon.
            Click("Small Icon");
            SelectItem(List(control, "blobsLV"), "a.txt");
            Click("List");
            Assert.AreEqual(View.SmallIcon, List(control, "containersLV").View);
            Assert.AreEqual(View.List, List(control, "blobsLV").View);
        }

        [TestMethod]
        public void ClickingNameSortsAscendingThenDescending()
        {
            // b is made before a, so a list in creation order would not pass the first check.
            string b = NewContainer("b", false), a = NewContainer("a", false);
            ListView containers = List(Select("BLOB Containers"), "containersLV");
            // Raises a click on column 0 through the protected handler. The first click sorts
            // ascending and the second reverses the order.
            Invoke(containers, "OnColumnClick", new ColumnClickEventArgs(0));
            Assert.IsTrue(Item(containers, a).Index < Item(containers, b).Index);
            Invoke(containers, "OnColumnClick", new ColumnClickEventArgs(0));
            Assert.IsTrue(Item(containers, a).Index > Item(containers, b).Index);
        }
    }
}
