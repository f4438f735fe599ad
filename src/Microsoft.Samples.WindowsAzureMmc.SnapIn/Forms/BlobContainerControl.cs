/*
 * Shows a storage account's blob containers in an upper list and the blobs of one container in a
 * lower list, and raises public events so subscribers carry out storage work such as listing,
 * adding, uploading, downloading and deleting. The host must call SetupView with a
 * BlobContainerFormView before any selection or before setting DisplayedBlobContainers, because
 * both use the view it stores. The host fills the lists through DisplayedBlobContainers and
 * DisplayedBlobs; each row's Tag keeps its model object, which the getSelected helpers read back.
 * Selecting in either list swaps the Actions pane between a container set and a blob set of MMC
 * actions. Column clicks sort each list through its own ListViewColumnSorter, and resizing
 * stretches the Path column to fill spare width.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.ManagementConsole;
    using Microsoft.Samples.WindowsAzureMmc.Model.Storage;
    using Microsoft.Samples.WindowsAzureMmc.SnapIn;
    using Microsoft.Samples.WindowsAzureMmc.SnapIn.Views;
    using Microsoft.Win32;

    /// <summary>
    /// Form control for displaying and managing Blobs and Containers in a Storage Account
    /// </summary>
    public partial class BlobContainerControl : UserControl
    {
        #region private fields

        /// <summary>
        /// Smallest width in pixels the auto-sized column may get; if the computed spare width is
        /// 25, the column is set to 40 instead.
        /// </summary>
        private const int MIN_COL_SIZE = 40;
        /// <summary>
        /// Pixels held back from the list's width when sizing the stretch column, so the summed
        /// column widths end slightly short of the control's edge.
        /// </summary>
        private const int LV_COL_PADDING = 4;

        /// <summary>
        /// Header text that picks the column which absorbs spare width; it is matched against the
        /// header's Text, so renaming the "Path" header in the designer means changing this too, or
        /// column 0 (Name) is stretched instead.
        /// </summary>
        private const string AUTO_SIZE_CONTAINERS = "Path";
        /// <summary>
        /// Same rule for the blob list: its "Path" header is the column that takes up the slack
        /// width.
        /// </summary>
        private const string AUTO_SIZE_BLOBS = "Path";

        /// <summary>
        /// Last collection handed to DisplayedBlobs; the setter rebuilds blobsLV from it and the
        /// getter returns it unchanged.
        /// </summary>
        private Collection<AzureBlob> _displayedBlobs;
        /// <summary>
        /// Last collection handed to DisplayedBlobContainers; its setter rebuilds containersLV and
        /// empties the blob list.
        /// </summary>
        private Collection<AzureBlobContainer> _displayedBlobContainers;

        /// <summary>
        /// The view passed to SetupView, cast to its concrete type; its SelectionData holds the
        /// selection-dependent Actions pane items and the display name that every selection handler
        /// updates.
        /// </summary>
        private BlobContainerFormView _blobFormView;
        /// <summary>
        /// Actions kept as fields so the show helpers can find these exact instances with Contains
        /// and add or remove them when the selection moves between the two lists.
        /// </summary>
        private Microsoft.ManagementConsole.Action _containerProperties;
        private Microsoft.ManagementConsole.Action _blobProperties;
        private Microsoft.ManagementConsole.Action _browseBlob;
        private Microsoft.ManagementConsole.Action _blobUpload;
        private Microsoft.ManagementConsole.Action _contUpload;
        private Microsoft.ManagementConsole.Action _contDownload;
        private Microsoft.ManagementConsole.Action _containerDelete;
        private Microsoft.ManagementConsole.Action _blobDelete;
        private Microsoft.ManagementConsole.Action _blobDownload;

        /// <summary>
        /// View groups and separators kept for the same add-and-remove swapping; the container ones
        /// are placed in the pane by SetupView, the blob ones only by showBlobActions.
        /// </summary>
        private ActionGroup _viewContainer;
        private ActionGroup _viewBlob;
        private ActionSeparator _sepBlob;
        private ActionSeparator _sepContainer;
        private ActionSeparator _sepViewBlob;
        private ActionSeparator _sepViewContainer;

        /// <summary>
        /// Sort type for each containersLV column, indexed by column number, so it must follow the
        /// designer's column order: Name, Path, Last Modified (Date), Public.
        /// </summary>
        private ListViewColumnSorter.Types[] CONTAINERS_LV_TYPES =
            {ListViewColumnSorter.Types.String, ListViewColumnSorter.Types.String, ListViewColumnSorter.Types.Date,
                                ListViewColumnSorter.Types.String};

        /// <summary>
        /// Sort type for each blobsLV column in designer order: Name, Path, Content Type, and Size
        /// (KB), which is marked Int so the sorter can compare it as a number instead of as text.
        /// </summary>
        private ListViewColumnSorter.Types[] BLOBS_LV_TYPES =
            {ListViewColumnSorter.Types.String, ListViewColumnSorter.Types.String, ListViewColumnSorter.Types.String,
            ListViewColumnSorter.Types.Int };


        #endregion

        #region public events

        /// <summary>
        /// Event to be raised when the user selects a container in the list
        /// </summary>
        public event ActionNamedItemDelegate GetBlobForContainer;

        /// <summary>
        /// Event to be raised when the container list should be refreshed
        /// </summary>
        public event ActionDelegate UpdateBlobContainer;

        /// <summary>
        /// Event to be raised when the user selects to add a new container
        /// </summary>
        public event ActionDelegate AddNewContainer;

        /// <summary>
        /// Event to be raised when the user selects to upload content
        /// </summary>
        public event ActionNamedItemDelegate UploadBlob;

        /// <summary>
        /// Event to be raised when the user chooses to upload a whole container
        /// </summary>
        public event ActionDelegate UploadContainer;

        /// <summary>
        /// Event to be raised when the user chooses to download selected content
        /// </summary>
        public event ActionNamedItemWithBlobsDelegate DownloadBlobs;

        /// <summary>
        /// Event to be raised when the user chooses to download a whole container 
        /// </summary>
        public event ActionNamedItemDelegate DownloadContainer;

        /// <summary>
        /// Event to be raised when the user chooses to delete a container
        /// </summary>
        public event ActionNamedItemDelegate DeleteContainer;

        /// <summary>
        /// Event to be raised when the user chooses to delete a blob
        /// </summary>
        public event ActionNamedItemDelegate DeleteBlob;

        /// <summary>
        /// Event to be raised when the user wants to display context menu
        /// </summary>
        public event ActionShowRightClickDelegate ShowRightClick;

        #endregion

        /// <summary>
        /// Setup the control with necessary items
        /// </summary>
        public BlobContainerControl()
        {
            // Must run before the sorter lines, since it creates both list views.
            InitializeComponent();

            //assign a column sorter to each of the lists
            containersLV.ListViewItemSorter = new ListViewColumnSorter();
            // Each list gets its own sorter so each remembers its own sort column and order;
            // LV_ColumnClick casts ListViewItemSorter back to ListViewColumnSorter, so another
            // comparer type here would break that cast.
            blobsLV.ListViewItemSorter = new ListViewColumnSorter();
        }

        /// <summary>
        /// Setup all of the actions available to the user for blob and container management
        /// </summary>
        /// <param name="view"></param>
        public void SetupView(FormView view)
        {
            //this happens when the user selects a container
            _blobUpload = new Microsoft.ManagementConsole.Action("Upload BLOB", "Upload a BLOB to the current container");
            // Container actions go into SelectionData rather than the scope node, so they are tied
            // to the current selection and can later be swapped out for blob actions.
            _blobUpload.Triggered += blobUpload_Triggered;
            view.SelectionData.ActionsPaneItems.Add(_blobUpload);

            //this happens when the user selects a container
            _contDownload = new Microsoft.ManagementConsole.Action("Download Container", "Download a container to a local folder");
            _contDownload.Triggered += contDownload_Triggered;
            view.SelectionData.ActionsPaneItems.Add(_contDownload);

            //this happens when the user selects a container
            _containerDelete = new Microsoft.ManagementConsole.Action("Delete Container", "Delete the selected container");
            _containerDelete.Triggered += containerDelete_Triggered;
            view.SelectionData.ActionsPaneItems.Add(_containerDelete);

            //actions when user selects a blob
            _blobDownload = new Microsoft.ManagementConsole.Action("Download BLOBs", "Delete the selected BLOBs");
            // Blob download and delete are built and wired but not added to any pane here;
            // showBlobActions adds them once a blob row is selected.
            _blobDownload.Triggered += blobDownload_Triggered;

            _blobDelete = new Microsoft.ManagementConsole.Action("Delete BLOB", "Delete the selected BLOB");
            _blobDelete.Triggered += blobDelete_Triggered;

            //always available actions
            Microsoft.ManagementConsole.Action actionAdd = new Microsoft.ManagementConsole.Action("Add Container", "Add a container to Azure");
            // Add, upload-container and refresh go on the scope node, so they stay in the pane
            // whatever is selected in either list.
            actionAdd.Triggered += addContainer_Triggered;
            view.ScopeNode.ActionsPaneItems.Add(actionAdd);

            _contUpload = new Microsoft.ManagementConsole.Action("Upload Container", "Upload local folder to create a new container");
            _contUpload.Triggered += contUpload_Triggered;
            view.ScopeNode.ActionsPaneItems.Add(_contUpload);

            // Separates the add and upload actions from Refresh in the scope node's pane.
            view.ScopeNode.ActionsPaneItems.Add(new ActionSeparator());

            Microsoft.ManagementConsole.Action actionRefresh = new Microsoft.ManagementConsole.Action("Refresh", "Refresh the view");
            actionRefresh.Triggered += refreshContainers_Triggered;
            view.ScopeNode.ActionsPaneItems.Add(actionRefresh);

            //view options, put all of the views in a group for readability
            _sepViewBlob = new ActionSeparator();
            // The blob view separator is only created here; showBlobActions adds it later, while
            // the container separator goes into the pane now.
            _sepViewContainer = new ActionSeparator();
            view.SelectionData.ActionsPaneItems.Add(_sepViewContainer);

            // Groups the five view-mode actions for the container list under one "View" entry;
            // each action only changes containersLV.View.
            _viewContainer = new ActionGroup("View", "Change the view type for the container list");
            Microsoft.ManagementConsole.Action actionChangeContainer1 =
                new Microsoft.ManagementConsole.Action("Large Icon", "Change the view to large icons");
            actionChangeContainer1.Triggered += largeIconContainer_Click;
            _viewContainer.Items.Add(actionChangeContainer1);

            Microsoft.ManagementConsole.Action actionChangeContainer2 =
                new Microsoft.ManagementConsole.Action("Small Icon", "Change the view to small icons");
            actionChangeContainer2.Triggered += smallIconContainer_Click;
            _viewContainer.Items.Add(actionChangeContainer2);

            Microsoft.ManagementConsole.Action actionChangeContainer3 =
                new Microsoft.ManagementConsole.Action("List", "Change the view to list");
            actionChangeContainer3.Triggered += listContainer_Click;
            _viewContainer.Items.Add(actionChangeContainer3);

            Microsoft.ManagementConsole.Action actionChangeContainer4 =
                new Microsoft.ManagementConsole.Action("Details", "Change the view to details");
            actionChangeContainer4.Triggered += detailsContainer_Click;
            _viewContainer.Items.Add(actionChangeContainer4);

            Microsoft.ManagementConsole.Action actionChangeContainer5 =
                new Microsoft.ManagementConsole.Action("Tile", "Change the view to tile");
            actionChangeContainer5.Triggered += tileContainer_Click;
            _viewContainer.Items.Add(actionChangeContainer5);

            view.SelectionData.ActionsPaneItems.Add(_viewContainer);

            // The blob list's view group is built the same way but is not added here;
            // showBlobActions inserts it when a blob is selected.
            _viewBlob = new ActionGroup("View", "Change the view type for the BLOB list");
            Microsoft.ManagementConsole.Action actionChangeBlob1 =
                new Microsoft.ManagementConsole.Action("Large Icon", "Change the view to large icons");
            actionChangeBlob1.Triggered += largeIconBlob_Click;
            _viewBlob.Items.Add(actionChangeBlob1);

            Microsoft.ManagementConsole.Action actionChangeBlob2 =
                new Microsoft.ManagementConsole.Action("Small Icon", "Change the view to small icons");
            actionChangeBlob2.Triggered += smallIconBlob_Click;
            _viewBlob.Items.Add(actionChangeBlob2);

            Microsoft.ManagementConsole.Action actionChangeBlob3 =
                new Microsoft.ManagementConsole.Action("List", "Change the view to list");
            actionChangeBlob3.Triggered += listBlob_Click;
            _viewBlob.Items.Add(actionChangeBlob3);

            Microsoft.ManagementConsole.Action actionChangeBlob4 =
                new Microsoft.ManagementConsole.Action("Details", "Change the view to details");
            actionChangeBlob4.Triggered += detailsBlob_Click;
            _viewBlob.Items.Add(actionChangeBlob4);

            Microsoft.ManagementConsole.Action actionChangeBlob5 =
                new Microsoft.ManagementConsole.Action("Tile", "Change the view to tile");
            actionChangeBlob5.Triggered += tileBlob_Click;
            _viewBlob.Items.Add(actionChangeBlob5);

            //properties
            _sepContainer = new ActionSeparator();
            // Container properties start in the pane together with the other container items.
            view.SelectionData.ActionsPaneItems.Add(_sepContainer);
            _containerProperties = new Microsoft.ManagementConsole.Action("Properties", "Get the properties for the selected container");
            _containerProperties.Triggered += containerProperties_Triggered;
            view.SelectionData.ActionsPaneItems.Add(_containerProperties);

            // Blob separator, browse and properties are kept ready for showBlobActions and are not
            // added now.
            _sepBlob = new ActionSeparator();
           
            _browseBlob = new Microsoft.ManagementConsole.Action("View in Browser", "View the current BLOB in a browser");
            _browseBlob.Triggered += browseBlob_Triggered;

            _blobProperties = new Microsoft.ManagementConsole.Action("Properties", "Get the properties for the selected BLOB");
            _blobProperties.Triggered += blobProperties_Triggered;

            // Throws InvalidCastException when the view is not a BlobContainerFormView; until this
            // line runs, the selection handlers and DisplayedBlobContainers have no view to
            // update.
            _blobFormView = (BlobContainerFormView)view;
        }

        #region Action implementations

        /// <summary>
        /// The ten view-mode handlers each set one list's View property; only Details shows the
        /// column headers, so column sorting and the Path auto-size only show up in that mode.
        /// </summary>
        private void largeIconContainer_Click(object sender, ActionEventArgs e)
        {
            containersLV.View = System.Windows.Forms.View.LargeIcon;
        }

        private void smallIconContainer_Click(object sender, ActionEventArgs e)
        {
            containersLV.View = System.Windows.Forms.View.SmallIcon;
        }

        private void detailsContainer_Click(object sender, ActionEventArgs e)
        {
            containersLV.View = System.Windows.Forms.View.Details;
        }

        private void listContainer_Click(object sender, ActionEventArgs e)
        {
            containersLV.View = System.Windows.Forms.View.List;
        }

        private void tileContainer_Click(object sender, ActionEventArgs e)
        {
            containersLV.View = System.Windows.Forms.View.Tile;
        }

        private void largeIconBlob_Click(object sender, ActionEventArgs e)
        {
            blobsLV.View = System.Windows.Forms.View.LargeIcon;
        }

        private void smallIconBlob_Click(object sender, ActionEventArgs e)
        {
            blobsLV.View = System.Windows.Forms.View.SmallIcon;
        }

        private void detailsBlob_Click(object sender, ActionEventArgs e)
        {
            blobsLV.View = System.Windows.Forms.View.Details;
        }

        private void listBlob_Click(object sender, ActionEventArgs e)
        {
            blobsLV.View = System.Windows.Forms.View.List;
        }

        private void tileBlob_Click(object sender, ActionEventArgs e)
        {
            blobsLV.View = System.Windows.Forms.View.Tile;
        }

        /// <summary>
        /// Downloads every selected blob in one request, paired with the name of a container.
        /// </summary>
        private void blobDownload_Triggered(object sender, ActionEventArgs e)
        {
            if (blobsLV.SelectedItems.Count > 0)
            {
                Collection<AzureBlob> blobs = getSelectedBlobs();

                if (blobs.Count > 0)
                {
                    // The container name comes from the selected container; if none is selected in
                    // the upper list, the first selected blob's own Container is used instead.
                    AzureBlobContainer container = getSelectedContainer() ?? blobs[0].Container;
                    DownloadBlobs(container.Name, blobs);
                }
            }
        }

        /// <summary>
        /// Acts only when exactly one blob row is selected; with two or more selected, Delete or
        /// the action does nothing.
        /// </summary>
        private void blobDelete_Triggered(object sender, ActionEventArgs e)
        {
            if (blobsLV.SelectedItems.Count == 1)
            {
                AzureBlob blob = getSelectedBlob();

                if (blob != null && MessageBox.Show(this, "Are you sure you want to delete this BLOB?", "Confirm",
                                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Read before raising DeleteBlob so the same container's listing can be asked
                    // for again afterwards.
                    AzureBlobContainer container = getSelectedContainer();

                    // Subscribers get the path part of the blob's URL (container and blob name
                    // under the account), not the blob's Name.
                    DeleteBlob(blob.Url.AbsolutePath);

                    //update the listing of blobs in the container
                    if (container != null)
                    {
                        // Asks subscribers to load this container's blobs again so the deleted row
                        // disappears; with no container selected, no reload is requested.
                        GetBlobForContainer(container.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the blob's URL with the shell only when its container is public; otherwise a
        /// warning is shown and nothing is launched.
        /// </summary>
        private void browseBlob_Triggered(object sender, ActionEventArgs e)
        {
            if (blobsLV.SelectedItems.Count == 1)
            {
                AzureBlob blob = getSelectedBlob();

                if (blob != null)
                {
                    //check if container is public
                    if (blob.Container.IsPublic)
                    {
                        try
                        {
                            // Process.Start with a URL hands it to the system's default handler
                            // for that scheme, usually the browser.
                            Process.Start(blob.Url.AbsoluteUri);
                        }
                        catch (Exception ex)
                        {
                            // Launch failures are caught and reported in a warning box, so the
                            // handler never lets the exception reach the caller.
                            MessageBox.Show(this, "Unable to launch browser for URL '" + blob.Url + "'" + 
                                Environment.NewLine + Environment.NewLine + ex.Message, 
                                "Error!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, "BLOB Container is not Public so the BLOB cannot be browsed", "Error!",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the selected blob in a modal PropertiesViewer; the using block disposes the dialog
        /// once it closes.
        /// </summary>
        private void blobProperties_Triggered(object sender, ActionEventArgs e)
        {
            if (blobsLV.SelectedItems.Count == 1)
            {
                using (PropertiesViewer pv = new PropertiesViewer(getSelectedBlob(), false))
                {
                    pv.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Does nothing when no container is selected; otherwise subscribers get the container's
        /// name to upload into.
        /// </summary>
        private void blobUpload_Triggered(object sender, ActionEventArgs e)
        {
            var container = getSelectedContainer();
            if (container != null)
            {
                UploadBlob.Invoke(container.Name);
            }
        }

        /// <summary>
        /// Raises the upload request first, then the refresh request, so the container list is
        /// reloaded only after the upload handlers return.
        /// </summary>
        private void contUpload_Triggered(object sender, ActionEventArgs e)
        {
            //call delegate to response to container upload request
            UploadContainer();

            //call delegate to refresh
            UpdateBlobContainer();
        }

        /// <summary>
        /// Requests a download of the whole selected container by name; with no selection nothing
        /// is raised.
        /// </summary>
        private void contDownload_Triggered(object sender, ActionEventArgs e)
        {
            AzureBlobContainer container = getSelectedContainer();
            if (container != null)
            {
                DownloadContainer(container.Name);
            }
        }

        /// <summary>
        /// Needs exactly one selected container and a Yes in the confirmation box before it asks
        /// subscribers to delete it.
        /// </summary>
        private void containerDelete_Triggered(object sender, ActionEventArgs e)
        {
            if (containersLV.SelectedItems.Count == 1)
            {
                AzureBlobContainer container = getSelectedContainer();

                if (container != null && MessageBox.Show(this, "Are you sure you want to delete this container?", "Confirm",
                                                          MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                    DialogResult.Yes)
                {
                    // Delete is raised before the refresh so the reloaded list no longer contains
                    // the removed container.
                    DeleteContainer(container.Name);
                    UpdateBlobContainer();
                }
            }
        }

        /// <summary>
        /// Add is raised first and the container list is refreshed after the add handlers return.
        /// </summary>
        private void addContainer_Triggered(object sender, ActionEventArgs e)
        {
            AddNewContainer();
            UpdateBlobContainer();
        }

        /// <summary>
        /// Also reached through F5 in either list, so F5 always refreshes the containers, not just
        /// the blobs.
        /// </summary>
        private void refreshContainers_Triggered(object sender, ActionEventArgs e)
        {
            UpdateBlobContainer();
        }

        /// <summary>
        /// Shows the selected container in a modal PropertiesViewer, disposed when the dialog
        /// closes.
        /// </summary>
        private void containerProperties_Triggered(object sender, ActionEventArgs e)
        {
            if (containersLV.SelectedItems.Count == 1)
            {
                using (PropertiesViewer pv = new PropertiesViewer(getSelectedContainer(), false))
                {
                    pv.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Fires on deselection as well as selection; moving from one row to another can raise it
        /// first with zero items, which clears the selection data before the one-item case fills it
        /// again.
        /// </summary>
        private void containersLV_SelectedIndexChanged(object sender, EventArgs e)
        {
            //set the form view menu options
            //is there anything selected?
            if (containersLV.SelectedItems.Count == 0)
            {
                // With nothing selected, the pane's selection-based items and display name are
                // reset.
                _blobFormView.SelectionData.Clear();
            }

            //if we have one selected, update the standard information block
            if (containersLV.SelectedItems.Count == 1)
            {
                var selectedContainer = getSelectedContainer();
                // Sets the container as the MMC selection object so the result pane's standard
                // information reflects it.
                _blobFormView.SelectionData.Update(selectedContainer, false, null, null);
                if (selectedContainer != null)
                {
                    //this will display container properties
                    _blobFormView.SelectionData.DisplayName = "Container: " + selectedContainer.Name;

                    //let subscribers know that we want to get the blobs for this container
                    GetBlobForContainer(selectedContainer.Name);
                }
            }

            //show the container actions
            showContainerActions();
        }

        /// <summary>
        /// Reapplies the container selection on any click, even when the selected row did not
        /// change, such as clicking back into the container list after the blob list took over the
        /// pane; unlike SelectedIndexChanged it does not request blobs.
        /// </summary>
        private void containersLV_MouseClick(object sender, MouseEventArgs e)
        {
            var selectedContainer = getSelectedContainer();
            _blobFormView.SelectionData.Update(selectedContainer, false, null, null);
            if (selectedContainer != null)
            {
                //this will display container properties
                _blobFormView.SelectionData.DisplayName = "Container: " + selectedContainer.Name;

                //now show the container actions
                showContainerActions();

                //let the parent respond to the click
                if (e.Button == MouseButtons.Right)
                {
                    // PointToScreen turns the click position, relative to the list, into screen
                    // coordinates for the host's context menu.
                    ShowRightClick(containersLV.PointToScreen(e.Location));
                }
            }
        }

        /// <summary>
        /// Mirrors the container handler: zero selected clears the selection data, one selected
        /// sets the blob and its display name, and the blob actions are always shown.
        /// </summary>
        private void blobsLV_SelectedIndexChanged(object sender, EventArgs e)
        {
            //set the form view menu options
            //is there anything selected?
            if (blobsLV.SelectedItems.Count == 0)
            {
                _blobFormView.SelectionData.Clear();
            }

            //if we have one selected, update the standard information block
            if (blobsLV.SelectedItems.Count == 1)
            {
                var selectedBlob = getSelectedBlob();
                _blobFormView.SelectionData.Update(selectedBlob, false, null, null);
                if (selectedBlob != null)
                {
                    //this will display blob properties
                    _blobFormView.SelectionData.DisplayName = "BLOB: " + selectedBlob.Name;
                }
            }

            //show the blob actions
            showBlobActions();
        }

        /// <summary>
        /// Reapplies the blob selection on a click and swaps the pane to blob actions; a right
        /// click also asks the host for a context menu at the screen point.
        /// </summary>
        private void blobsLV_MouseClick(object sender, MouseEventArgs e)
        {
            var selectedBlob = getSelectedBlob();
            _blobFormView.SelectionData.Update(selectedBlob, false, null, null);
            if (selectedBlob != null)
            {
                //this will display blob properties
                _blobFormView.SelectionData.DisplayName = "BLOB: " + selectedBlob.Name;

                //now show the blob actions
                showBlobActions();

                //let the parent respond to the click
                if (e.Button == MouseButtons.Right)
                {
                    ShowRightClick(blobsLV.PointToScreen(e.Location));
                }
            }
        }

        /// <summary>
        /// A double-click on a row reuses the browse action; the null event args are fine because
        /// that handler never reads them.
        /// </summary>
        private void blobsLV_DoubleClick(object sender, EventArgs e)
        {
            if (getSelectedBlob() != null)
            {
                browseBlob_Triggered(sender, null);
            }
        }

        /// <summary>
        /// KeyData includes modifier keys, so Alt+Enter is matched as the combined value and a
        /// plain Enter does nothing; Delete still goes through the confirmation box.
        /// </summary>
        private void containersLV_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.F5:
                    refreshContainers_Triggered(sender, null);
                    break;
                case Keys.Enter | Keys.Alt:
                    containerProperties_Triggered(sender, null);
                    break;
                case Keys.Delete:
                    containerDelete_Triggered(sender, null);
                    break;
            }
        }

        /// <summary>
        /// Same keys for the blob list; Delete reaches blobDelete_Triggered, which works only with
        /// a single selected row.
        /// </summary>
        private void blobsLV_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.F5:
                    refreshContainers_Triggered(sender, null);
                    break;
                case Keys.Enter | Keys.Alt:
                    blobProperties_Triggered(sender, null);
                    break;
                case Keys.Delete:
                    blobDelete_Triggered(sender, null);
                    break;
            }
        }

        /// <summary>
        /// Stretches the Path column so all columns fill the list's width, minus padding, with
        /// MIN_COL_SIZE as the floor.
        /// </summary>
        private void containersLV_SizeChanged(object sender, EventArgs e)
        {
            int usedWidth = 0;
            int autoSizeIndex = 0;

            // Sums every column's width, the stretch column's current width included, and notes
            // which index carries the Path header.
            foreach (ColumnHeader ch in containersLV.Columns)
            {
                if (ch.Text.Equals(AUTO_SIZE_CONTAINERS))
                {
                    autoSizeIndex = ch.Index;
                }

                usedWidth += ch.Width;
            }

            // Adds the stretch column's own width back because it was part of the sum; e.g. width
            // 514 with columns 90+166+120+60=436 gives (514-436-4)+166=240 for Path, and width 300
            // gives 26, which is raised to 40.
            int remainingWidth = (containersLV.Width - usedWidth - LV_COL_PADDING) +
                                 containersLV.Columns[autoSizeIndex].Width;
            containersLV.Columns[autoSizeIndex].Width =
                (MIN_COL_SIZE > remainingWidth) ? MIN_COL_SIZE : remainingWidth;
        }

        /// <summary>
        /// Same sizing for the blob list; with columns 140+200+120+60=520 and width 514, Path
        /// becomes (514-520-4)+200=190.
        /// </summary>
        private void blobsLV_SizeChanged(object sender, EventArgs e)
        {
            int usedWidth = 0;
            int autoSizeIndex = 0;

            foreach (ColumnHeader ch in blobsLV.Columns)
            {
                if (ch.Text.Equals(AUTO_SIZE_BLOBS))
                {
                    autoSizeIndex = ch.Index;
                }

                usedWidth += ch.Width;
            }

            int remainingWidth = (blobsLV.Width - usedWidth - LV_COL_PADDING) +
                                 blobsLV.Columns[autoSizeIndex].Width;
            blobsLV.Columns[autoSizeIndex].Width =
                (MIN_COL_SIZE > remainingWidth) ? MIN_COL_SIZE : remainingWidth;
        }

        /// <summary>
        /// Shared by both lists: clicking the current sort column flips the order, clicking another
        /// column sorts it ascending using that list's type table.
        /// </summary>
        private void LV_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ListView lv = (ListView) sender;

            //sort the clicked column
            ListViewColumnSorter lvColumnSorter = (ListViewColumnSorter) lv.ListViewItemSorter;
            if (e.Column == lvColumnSorter.SortColumn)
            {
                if (lvColumnSorter.Order == SortOrder.Ascending)
                    lvColumnSorter.Order = SortOrder.Descending;
                else
                    lvColumnSorter.Order = SortOrder.Ascending;
            }
            else
            {
                lvColumnSorter.SortColumn = e.Column;
                lvColumnSorter.Order = SortOrder.Ascending;
                // Picks the type table by comparing the sender with containersLV; e.Column indexes
                // it, so each table needs one entry per column.
                lvColumnSorter.SortColumnType = (lv.Equals(containersLV))
                                                    ? CONTAINERS_LV_TYPES[e.Column]
                                                    : BLOBS_LV_TYPES[e.Column];
            }
            // Sort runs after the sorter's fields are set so the new column and order take effect
            // on this click.
            lv.Sort();
        }



        #endregion

        #region public properties

        /// <summary>
        /// The list of blobs that should be displayed in the list
        /// </summary>
        public Collection<AzureBlob> DisplayedBlobs
        {
            get { return _displayedBlobs; }
            set
            {
                // The setter replaces all rows; a null collection leaves the list empty.
                _displayedBlobs = value;

                //update the form before redrawing
                blobsLV.Items.Clear();

                if (_displayedBlobs != null)
                {
                    //add the blobs to the list
                    foreach (AzureBlob blob in _displayedBlobs)
                    {
                        // Image index 2 points to the file icon in both image lists; the size is
                        // divided by 1024 to match the "Size (KB)" header.
                        ListViewItem lvi = blobsLV.Items.Add(new ListViewItem(new string[]
                                                                                  {
                                                                                      blob.Name,
                                                                                      blob.Url.AbsoluteUri,
                                                                                      blob.ContentType,
                                                                                      (blob.Size/1024).ToString()
                                                                                  }, 2));

                        // Keeping the blob object in Tag lets the selection helpers return it
                        // directly instead of reading row text.
                        lvi.Tag = blob;
                    }
                }

                // Redraws the list at once after the rows are replaced.
                blobsLV.Refresh();
            }
        }

        /// <summary>
        /// The list of containers that should be displayed in the list
        /// </summary>
        public Collection<AzureBlobContainer> DisplayedBlobContainers
        {
            get { return _displayedBlobContainers; }
            set
            {
                // The setter rebuilds the container rows, then empties the blob rows and the
                // selection data.
                _displayedBlobContainers = value;

                //update the form before redrawing
                containersLV.Items.Clear();

                if (_displayedBlobContainers != null)
                {
                    //add the containers to the list
                    foreach (AzureBlobContainer blobContainer in _displayedBlobContainers)
                    {
                        // Image index 1 is the container icon; the "g" format gives the general
                        // short date and time in the current culture.
                        ListViewItem lvi =
                            containersLV.Items.Add(
                                new ListViewItem(new string[]
                                                     {
                                                         blobContainer.Name,
                                                         blobContainer.Url.AbsoluteUri,
                                                         blobContainer.LastWriteTimeUtc.ToString("g"),
                                                         blobContainer.IsPublic ? "Yes" : "No"
                                                     }, 1));
                        // The container object in Tag is what getSelectedContainer returns.
                        lvi.Tag = blobContainer;
                    }
                }

                containersLV.Refresh();

                //blank out the blob list as well since the containers will be different
                blobsLV.Items.Clear();
                // Needs SetupView to have run first, because this clears the stored view's
                // selection data; blob rows are cleared since they belonged to a container in the
                // old listing.
                _blobFormView.SelectionData.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Return the current selected container
        /// </summary>
        /// <returns></returns>
        private AzureBlobContainer getSelectedContainer()
        {
            // containersLV has MultiSelect off, so the first selected item is the only one; null
            // is returned when nothing is selected or the Tag is not a container.
            if (containersLV.SelectedItems.Count > 0)
            {
                return containersLV.SelectedItems[0].Tag as AzureBlobContainer;
            }

            return null;
        }

        /// <summary>
        /// Return the first selected blob
        /// </summary>
        /// <returns></returns>
        private AzureBlob getSelectedBlob()
        {
            // blobsLV allows several selected rows, so this returns only the first; null when none
            // are selected.
            if (blobsLV.SelectedItems.Count > 0)
            {
                return blobsLV.SelectedItems[0].Tag as AzureBlob;
            }

            return null;
        }

        /// <summary>
        /// Return the list of selected blobs
        /// </summary>
        /// <returns></returns>
        private Collection<AzureBlob> getSelectedBlobs()
        {
            // Returns an empty collection, never null, when nothing is selected; blobs come in the
            // order of SelectedItems.
            Collection<AzureBlob> blobs = new Collection<AzureBlob>();
            if (blobsLV.SelectedItems.Count > 0)
            {
                foreach (ListViewItem lvi in blobsLV.SelectedItems)
                {
                    blobs.Add(lvi.Tag as AzureBlob);
                }
            }

            return blobs;
        }

        #region view helpers

        /// <summary>
        /// Show actions needed to work with the container
        /// </summary>
        private void showContainerActions()
        {
            // Each item is added only if absent, so repeated calls never duplicate it; appended
            // items end up in the order upload, download, delete, separator, view group,
            // separator, properties.
            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_blobUpload))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_blobUpload);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_contDownload))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_contDownload);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_containerDelete))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_containerDelete);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_sepViewContainer))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_sepViewContainer);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_viewContainer))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_viewContainer);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_sepContainer))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_sepContainer);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_containerProperties))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_containerProperties);
            }

            //remove the blob actions
            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_browseBlob))
            {
                // Blob items are removed only if present, so the helper is safe to call whatever
                // the pane currently holds.
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_browseBlob);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_blobDownload))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_blobDownload);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_blobDelete))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_blobDelete);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_sepViewBlob))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_sepViewBlob);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_viewBlob))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_viewBlob);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_sepBlob))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_sepBlob);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_blobProperties))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_blobProperties);
            }
        }

        /// <summary>
        /// Show actions needed to work with the blob
        /// </summary>
        private void showBlobActions()
        {
            //remove the container actions
            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_blobUpload))
            {
                // Mirrors showContainerActions: container items are removed first, then blob items
                // are appended if missing.
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_blobUpload);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_contDownload))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_contDownload);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_containerDelete))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_containerDelete);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_sepViewContainer))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_sepViewContainer);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_viewContainer))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_viewContainer);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_sepContainer))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_sepContainer);
            }

            if (_blobFormView.SelectionData.ActionsPaneItems.Contains(_containerProperties))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Remove(_containerProperties);
            }

            //add blob actions
            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_browseBlob))
            {
                // Appended order after a switch is browse, download, delete, separator, view
                // group, separator, properties.
                _blobFormView.SelectionData.ActionsPaneItems.Add(_browseBlob);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_blobDownload))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_blobDownload);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_blobDelete))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_blobDelete);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_sepViewBlob))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_sepViewBlob);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_viewBlob))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_viewBlob);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_sepBlob))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_sepBlob);
            }

            if (!_blobFormView.SelectionData.ActionsPaneItems.Contains(_blobProperties))
            {
                _blobFormView.SelectionData.ActionsPaneItems.Add(_blobProperties);
            }
        }
        #endregion        
    }
}
