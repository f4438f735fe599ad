/*
 * Connects the BLOB container control to the storage host. OnInitialize takes the host from the
 * scope node's Tag, attaches a handler to each of the control's events and loads the container
 * list. Handlers that need input ask for it in an InputDialog and call the host only on OK. Lists
 * go back to the control by setting its Displayed properties. Delete events go straight to the
 * host's methods, and creating or uploading a container does not reload the list by itself.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Views
{
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.ManagementConsole;
    using Microsoft.Samples.WindowsAzureMmc.Model;
    using Microsoft.Samples.WindowsAzureMmc.Model.Storage;
    using Microsoft.Samples.WindowsAzureMmc.Powershell.Host;
    using Microsoft.Samples.WindowsAzureMmc.SnapIn.Forms;

    /// <summary>
    /// The view of the BLOB Containers node: sets up its BlobContainerControl and answers the control's
    /// events through the storage host that the scope node carries
    /// </summary>
    public class BlobContainerFormView : FormView
    {
        /// <summary>
        /// The pattern passed to RetrieveBlobs to list every BLOB of a container.
        /// </summary>
        private const string ALLBLOBS = "*";

        private BlobContainerControl blobControl;
        private IAzurePSHost host;

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            // The host has to be read before the wiring below, because the delete events bind
            // directly to methods of this instance.
            host = (IAzurePSHost)ScopeNode.Tag;
            blobControl = (BlobContainerControl)Control;
            blobControl.SetupView(this);
            blobControl.UpdateBlobContainer += UpdateBlobContainers;
            blobControl.GetBlobForContainer += GetBlobs;
            blobControl.AddNewContainer += AddNewContainer;
            blobControl.UploadBlob += UploadBlob;
            blobControl.UploadContainer += UploadContainer;
            blobControl.DownloadBlobs += DownloadBlobs;
            blobControl.DownloadContainer += DownloadContainer;
            // A delete goes straight to the host, and nothing here refreshes the list afterwards.
            blobControl.DeleteContainer += host.DeleteBlobContainer;
            blobControl.DeleteBlob += host.DeleteBlob;
            blobControl.ShowRightClick += ShowContextMenu;
            // Fills the control with the containers once, when the view opens.
            UpdateBlobContainers();
        }

        private void UpdateBlobContainers()
        {
            blobControl.DisplayedBlobContainers = host.RetrieveBlobContainers();
        }

        private void GetBlobs(string containerName)
        {
            blobControl.DisplayedBlobs = host.RetrieveBlobs(containerName, ALLBLOBS);
        }

        private void AddNewContainer()
        {
            using (InputDialog dialog = new InputDialog("Add Container"))
            {
                dialog.AddText("containerName", "Container name:", false);
                dialog.AddCheck("isPublic", "Public (anyone may read its BLOBs)");
                if (dialog.ShowDialog(blobControl) == DialogResult.OK)
                {
                    // The dialog asks whether the container is public, and the host receives the
                    // negation, so ticking Public passes false.
                    host.CreateBlobContainer(dialog["containerName"], !dialog.IsChecked("isPublic"));
                }
            }
        }

        private void UploadBlob(string containerName)
        {
            using (InputDialog dialog = new InputDialog("Upload BLOB to " + containerName))
            {
                dialog.AddPath("fileName", "File:", false);
                if (dialog.ShowDialog(blobControl) == DialogResult.OK)
                {
                    // The BLOB takes the file's own name, so a path ending in a.txt is stored as
                    // a.txt, and the container's BLOB list is reloaded afterwards.
                    host.UploadBlob(containerName, Path.GetFileName(dialog["fileName"]), dialog["fileName"]);
                    GetBlobs(containerName);
                }
            }
        }

        private void UploadContainer()
        {
            using (InputDialog dialog = new InputDialog("Upload Container"))
            {
                dialog.AddPath("folder", "Local folder:", true);
                dialog.AddText("containerName", "Container name:", false);
                dialog.AddCheck("isPublic", "Public (anyone may read its BLOBs)");
                if (dialog.ShowDialog(blobControl) == DialogResult.OK)
                {
                    // The same negated Public flag as in AddNewContainer.
                    host.UploadContainer(dialog["folder"], dialog["containerName"], !dialog.IsChecked("isPublic"));
                }
            }
        }

        private void DownloadContainer(string containerName)
        {
            string folder = AskFolder("Download Container " + containerName);
            // A null folder means the dialog was cancelled, and nothing is downloaded.
            if (folder != null)
            {
                host.DownloadContainer(containerName, folder);
            }
        }

        /// <summary>
        /// Downloads the BLOBs selected in the control into one folder; unlike the other handlers,
        /// it needs the Tag to hold an AzurePSHost itself.
        /// </summary>
        private void DownloadBlobs(string containerName, Collection<AzureBlob> blobs)
        {
            string folder = AskFolder("Download BLOBs of " + containerName);
            if (folder != null)
            {
                // downloading a selection is a member of the host, not of IAzurePSHost
                ((AzurePSHost)host).DownloadBlobs(containerName, blobs, folder);
            }
        }

        private string AskFolder(string title)
        {
            using (InputDialog dialog = new InputDialog(title))
            {
                dialog.AddPath("folder", "Local folder:", true);
                // Returns the folder on OK and null otherwise; on OK the text comes back as typed,
                // even when it is empty.
                return dialog.ShowDialog(blobControl) == DialogResult.OK ? dialog["folder"] : null;
            }
        }
    }
}
