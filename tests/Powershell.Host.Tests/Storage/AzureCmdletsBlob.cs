/*
 * Runs the blob operations of AzurePSHost against live storage endpoints, using one host shared by
 * the whole class. The host is built once from account, key and service URIs in the project
 * settings, and disposed after the last test. After every test the btestb container is deleted, so
 * each test creates it again. Most tests create the container, read it back, upload a deployed
 * local image under a blob name, then query by name or wildcard and check the count, name or
 * container. The error-path tests use ExpectedException to name the PowerShell exception type that
 * the host must surface.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using Microsoft.Samples.WindowsAzureMmc.Model.Storage;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Microsoft.Samples.WindowsAzureMmc.Powershell.Host.Tests.Helpers;

namespace Microsoft.Samples.WindowsAzureMmc.Powershell.Host.Tests.Storage
{
    /// <summary>
    /// Tests the cmdlet wrapper classes.
    /// </summary>
    [TestClass]
    public class Blobs
    {
        /// <summary>
        /// Container used by most tests. TestCleanUp removes it after each test, so no test can
        /// rely on it surviving from an earlier one. The DeleteBlob paths below hard-code
        /// "btestb/", so renaming this constant means editing those strings too.
        /// </summary>
        private const string GOODCONTAINERNAME = "btestb";
        private const string NESTEDFOLDERBLOB = "somefolder\\";
        /// <summary>
        /// No test creates a container with this name; it is only queried, to check how retrieval
        /// behaves when the container is absent.
        /// </summary>
        private const string NOTEXISTSCONTAINERNAME = "fredisadog";
        /// <summary>
        /// Passed as a container name without any create call beforehand.
        /// </summary>
        private const string BADCONTAINERNAME = "&$^*&$^^$&*($^&*(";
        /// <summary>
        /// Static because the class-level initialize and cleanup methods are static. Every test in
        /// the class shares this one instance.
        /// </summary>
        private static AzurePSHost host;

        [ClassInitialize]
        public static void BlobsInitialize(TestContext context)
        {
            // Runs once before any test. It needs the Account, Key, BlobServiceUrl and
            // QueueServiceUrl settings to be filled in, because the URL strings go straight into
            // System.Uri and the tests call the live service.
            host = new AzurePSHost(Properties.Settings.Default.Account, Properties.Settings.Default.Key, true, new System.Uri(Properties.Settings.Default.BlobServiceUrl), new System.Uri(Properties.Settings.Default.QueueServiceUrl), new PSHostUIForTesting());
        }

        [ClassCleanup]
        public static void BlobsCleanup()
        {
            // Releases the shared host once all tests in the class have finished.
            host.Dispose();
        }

        [TestCleanup]
        public void TestCleanUp()
        {
            // Runs after every test, including ones that never created the container. This removes
            // what the test created, so the next test's create call starts from a missing
            // container.
            host.DeleteBlobContainer(GOODCONTAINERNAME);
        }

        [TestMethod, DeploymentItem(@"resources\solutions.jpg")]
        public void UploadBlob()
        {
            // Every test that creates the container passes false here. The host defines what that
            // flag means.
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            // Reading the container back checks that the create call worked before any upload
            // depends on it.
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            // The arguments are container, blob name and local file. The file is found by name
            // because DeploymentItem copies it into the test run directory.
            host.UploadBlob(GOODCONTAINERNAME, @"solutions", @"solutions.jpg");
            // First() throws InvalidOperationException when the query returns nothing, so a
            // missing upload fails the test here, before the name assertions run.
            AzureBlob blob = host.RetrieveBlobs(GOODCONTAINERNAME, @"solutions").First();
            Assert.AreEqual<string>(@"solutions", blob.Name);
            Assert.AreEqual<string>(GOODCONTAINERNAME, blob.Container.Name);
        }

        /// <summary>
        /// Ignore makes the runner skip this test. The flow matches UploadBlob, with a different
        /// deployed image and blob name.
        /// </summary>
        [TestMethod, DeploymentItem(@"resources\shonibare.jpg"), Ignore]
        public void UploadLongSizeBlob()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            host.UploadBlob(GOODCONTAINERNAME, @"shonibare", @"shonibare.jpg");
            AzureBlob blob = host.RetrieveBlobs(GOODCONTAINERNAME, @"shonibare").First();
            Assert.AreEqual<string>(@"shonibare", blob.Name);
            Assert.AreEqual<string>(GOODCONTAINERNAME, blob.Container.Name);
        }

        [TestMethod, DeploymentItem(@"resources\solutions.jpg")]
        public void UploadBlobToFolderInNewContainer()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            // The blob name holds a backslash folder prefix.
            host.UploadBlob(GOODCONTAINERNAME, @"somefolder\solutions", @"solutions.jpg");
            AzureBlob blob = host.RetrieveBlobs(GOODCONTAINERNAME, @"somefolder\solutions").First();
            // The blob was stored as "somefolder\solutions", yet the asserted Name is "solutions".
            // So Name must report only the last path segment, and retrieval by the full path must
            // still find it.
            Assert.AreEqual<string>(@"solutions", blob.Name);
            Assert.AreEqual<string>(GOODCONTAINERNAME, blob.Container.Name);
        }

        [TestMethod, DeploymentItem(@"resources\solutions.jpg"), Ignore]
        public void GetBlobsList()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            host.UploadBlob(GOODCONTAINERNAME, @"solutions", @"solutions.jpg");
            // The "*" wildcard over a container holding one upload must return exactly that one
            // blob.
            Collection<AzureBlob> blobs = host.RetrieveBlobs(GOODCONTAINERNAME, @"*");
            Assert.IsNotNull(blobs, "Could not get any blobs");
            Assert.IsTrue(blobs.Count == 1, "There should be one blob in the container");
        }

        [TestMethod, DeploymentItem(@"resources\solutions.jpg"), Ignore]
        public void GetBlobsListFromNestedFolder()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            host.UploadBlob(GOODCONTAINERNAME, @"solutions", @"solutions.jpg");
            // The same file goes up a second time under a folder-prefixed name, so the container
            // holds two blobs: one at the root and one under somefolder.
            host.UploadBlob(GOODCONTAINERNAME, @"somefolder\solutions", @"solutions.jpg");
            Collection<AzureBlob> blobs = host.RetrieveBlobs(GOODCONTAINERNAME, @"*");
            Assert.IsNotNull(blobs, "Could not get any blobs");
            // A root-level "*" is expected to return both blobs, the nested one included, so the
            // count is 2.
            Assert.IsTrue(blobs.Count == 2, "There should be one blob in the container");
        }

        [TestMethod, DeploymentItem(@"resources\solutions.jpg")]
        public void GetBlob()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            host.UploadBlob(GOODCONTAINERNAME, @"solutions", @"solutions.jpg");
            // An exact blob name with no wildcard must match exactly one blob.
            Collection<AzureBlob> blobs = host.RetrieveBlobs(GOODCONTAINERNAME, @"solutions");
            Assert.IsNotNull(blobs, "Failed to get blobs");
            Assert.IsTrue(blobs.Count == 1, "Did not find exactly one blob in the container");
        }

        [TestMethod, DeploymentItem(@"resources\solutions.jpg")]
        public void GetBlobFromNestedFolder()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            host.UploadBlob(GOODCONTAINERNAME, @"somefolder\solutions", @"solutions.jpg");
            // An exact folder-qualified name must resolve to the single nested blob.
            Collection<AzureBlob> blobs = host.RetrieveBlobs(GOODCONTAINERNAME, @"somefolder\solutions");
            Assert.IsNotNull(blobs, "Failed to get blobs");
            Assert.IsTrue(blobs.Count == 1, "Did not find exactly one blob in the container");
        }

        [TestMethod, DeploymentItem(@"resources\solutions.jpg"), Ignore]
        public void GetAllBlobsInContainerUsingWildcard()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            host.UploadBlob(GOODCONTAINERNAME, @"solutions", @"solutions.jpg");
            Collection<AzureBlob> blobs = host.RetrieveBlobs(GOODCONTAINERNAME, @"*");
            Assert.IsNotNull(blobs, "Failed to get blobs");
            Assert.IsTrue(blobs.Count == 1, "Did not find exactly one blob in the container");
        }

        [TestMethod, DeploymentItem(@"resources\solutions.jpg"), Ignore]
        public void GetAllBlobsInContainerFromNestedFolderWithWildcard()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            host.UploadBlob(GOODCONTAINERNAME, @"somefolder\solutions", @"solutions.jpg");
            // Only a nested blob exists here. A root "*" is still expected to return it, giving a
            // count of 1.
            Collection<AzureBlob> blobs = host.RetrieveBlobs(GOODCONTAINERNAME, @"*");
            Assert.IsNotNull(blobs, "Failed to get blobs");
            Assert.IsTrue(blobs.Count == 1, "Did not find exactly one blob in the container");
        }

        [TestMethod, DeploymentItem(@"resources\solutions.jpg"), Ignore]
        public void GetAllBlobsInContainerWithWildcardThatIncludesNestedFolder()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            host.UploadBlob(GOODCONTAINERNAME, @"somefolder\solutions", @"solutions.jpg");
            // The wildcard is scoped to the folder prefix, so only blobs under somefolder should
            // match.
            Collection<AzureBlob> blobs = host.RetrieveBlobs(GOODCONTAINERNAME, @"somefolder\*");
            Assert.IsNotNull(blobs, "Failed to get blobs");
            Assert.IsTrue(blobs.Count == 1, "Did not find exactly one blob in the container");
        }

        [TestMethod, DeploymentItem(@"resources\solutions.jpg"), Ignore]
        public void DeleteBlob()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            host.UploadBlob(GOODCONTAINERNAME, @"solutions", @"solutions.jpg");
            Collection<AzureBlob> blobs = host.RetrieveBlobs(GOODCONTAINERNAME, @"solutions");
            Assert.IsNotNull(blobs, "Failed to get blobs");
            Assert.IsTrue(blobs.Count == 1, "Did not find exactly one blob in the container");
            // DeleteBlob takes one "container/blob" path rather than separate container and blob
            // arguments. The container segment must match GOODCONTAINERNAME.
            host.DeleteBlob(@"btestb/solutions");
            blobs = host.RetrieveBlobs(GOODCONTAINERNAME, @"solutions");
            Assert.IsNotNull(blobs, "Failed to get blobs");
            // After deletion the same query must return an empty collection, not null.
            Assert.IsTrue(blobs.Count == 0, "Found blobs in the cotainer when there should be none");
        }

        [TestMethod, DeploymentItem(@"resources\image file with really long bad looking name superkalafridgilisticexpieladocious.jpg"), Ignore]
        public void UploadBlobWithReallyLongFileName()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            // The local file name is long and contains spaces, but it is stored under the short
            // blob name "test". A wildcard query then counts the result.
            host.UploadBlob(GOODCONTAINERNAME, @"test", @"image file with really long bad looking name superkalafridgilisticexpieladocious.jpg");
            Collection<AzureBlob> blobs = host.RetrieveBlobs(GOODCONTAINERNAME, @"*");
            Assert.IsTrue(blobs.Count == 1, "Did not find blobs where there should be one");
        }

        /// <summary>
        /// The test passes only if querying a container that was never created throws
        /// ParameterBindingException. The count assertion runs only if no exception is thrown.
        /// </summary>
        [TestMethod, ExpectedException(typeof(ParameterBindingException)), Ignore]
        public void GetBlobsFromNotExistsContainer()
        {
            Collection<AzureBlob> blobs = host.RetrieveBlobs(NOTEXISTSCONTAINERNAME, @"*");
            Assert.IsTrue(blobs.Count == 0, "Found non-existant blobs");
        }

        [TestMethod]
        public void GetNotExistsBlobFromExistingContainer()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            // A name with no blob behind it in an existing container must return an empty,
            // non-null collection rather than throwing.
            Collection<AzureBlob> blobs = host.RetrieveBlobs(GOODCONTAINERNAME, @"solutions");
            Assert.IsNotNull(blobs, "Collection should not be null");
            Assert.IsTrue(blobs.Count == 0, "Found blobs where there should be none");
        }

        [TestMethod, DeploymentItem(@"resources\solutions.jpg")]
        public void UploadBlobFileToNonExistingContainer()
        {
            // This test has no ExpectedException, so both the upload and the query must complete
            // without throwing. The query must then report zero blobs for this container name.
            host.UploadBlob(BADCONTAINERNAME, "solutions", "solutions.jpg");
            Collection<AzureBlob> blobs = host.RetrieveBlobs(BADCONTAINERNAME, "solutions");
            Assert.IsTrue(blobs.Count == 0);
        }

        /// <summary>
        /// Passes only if uploading to a blob name that already exists throws
        /// CmdletProviderInvocationException. The assertions after the second upload run only when
        /// that exception is not raised.
        /// </summary>
        [TestMethod, DeploymentItem(@"resources\solutions.jpg"), Ignore, ExpectedException(typeof(CmdletProviderInvocationException))]
        public void UploadBlobWithoutOverwrite()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            host.UploadBlob(GOODCONTAINERNAME, "solutions", "solutions.jpg");
            AzureBlob blob = host.RetrieveBlobs(GOODCONTAINERNAME, "solutions").First();
            Assert.IsNotNull(blob, "Blob upload failed");
            Assert.AreEqual<string>(@"solutions", blob.Name);
            Assert.AreEqual<string>(GOODCONTAINERNAME, blob.Container.Name);
            // try to load the same blob again
            host.UploadBlob(GOODCONTAINERNAME, "solutions", "solutions.jpg");
            blob = host.RetrieveBlobs(GOODCONTAINERNAME, "solutions").First();
            Assert.IsNull(blob, "Blob upload succeeded when it should not have");
        }

        [TestMethod, ExpectedException(typeof(CmdletInvocationException))]
        public void UploadNotExistsBlobFileToExistingContainer()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Container was not created");
            // The file was never deployed, so the upload is expected to throw
            // CmdletInvocationException while it runs the underlying command.
            host.UploadBlob(GOODCONTAINERNAME, "test", "somemissingfile.jpg");
        }

        /// <summary>
        /// ActionPreferenceStopException is the type PowerShell throws when an error becomes
        /// terminating under a Stop action preference. The test expects the host's delete to
        /// surface exactly that type.
        /// </summary>
        [TestMethod, ExpectedException(typeof(ActionPreferenceStopException))]
        public void DeleteNotExistsBlobFromExistingContainer()
        {
            host.CreateBlobContainer(GOODCONTAINERNAME, false);
            AzureBlobContainer container = host.RetrieveBlobContainer(GOODCONTAINERNAME);
            Assert.IsNotNull(container, "Failed to create container");
            // Only the container exists and no blob was uploaded, so the "solutions.jpg" path
            // names a blob that is not there.
            host.DeleteBlob(@"btestb/solutions.jpg");
        }
    }
}
