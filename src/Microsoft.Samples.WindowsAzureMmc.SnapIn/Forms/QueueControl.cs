/*
 * Shows storage queues in an upper list and the messages of one queue in a lower list, and turns
 * MMC actions, mouse clicks and keys into requests that the hosting code handles through events.
 * The owner fills both lists by assigning DisplayedQueues and DisplayedMessages and subscribes to
 * the events; selecting a queue, for example, raises GetMessagesForQueue with its name, and the
 * owner can answer by assigning DisplayedMessages. SetupView must run after construction and
 * before any user interaction, because it creates the actions and stores the QueueFormView that
 * every selection handler writes to. Selecting in either list swaps queue-only and message-only
 * actions in the shared selection actions pane.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Forms
{
    using System;
    using System.Windows.Forms;
    using System.Collections.ObjectModel;
    using Microsoft.ManagementConsole;
    using Microsoft.Samples.WindowsAzureMmc.Model;
    using Microsoft.Samples.WindowsAzureMmc.Model.Storage;
    using Microsoft.Samples.WindowsAzureMmc.SnapIn.Views;
    using System.ComponentModel;
    using System.Drawing;
    using Action = Microsoft.ManagementConsole.Action;
    using View = System.Windows.Forms.View;

    public partial class QueueControl : UserControl
    {
        /// <summary>
        /// Lower bound in pixels for the auto-sized column, so shrinking the control never squeezes
        /// that column below 40.
        /// </summary>
        private const int MINCOLSIZE = 40;
        /// <summary>
        /// Pixels left free after the last column when the auto-sized column fills the remaining
        /// width.
        /// </summary>
        private const int LVCOLPADDING = 4;
        /// <summary>
        /// Header text, not the field name, of the queue column that absorbs spare width; if no
        /// header has this text, the first column is resized instead.
        /// </summary>
        private const string AUTOSIZEQUEUES = "Path";
        /// <summary>
        /// Header text of the message column that absorbs spare width; it matches the "ID" header
        /// of idColumn.
        /// </summary>
        private const string AUTOSIZEMESSAGES = "ID";

        /// <summary>
        /// Comparison type per queue column, indexed by column index, so its order and count must
        /// match the five columns of queuesLV: Name, Path, Length, Poll Interval, Timeout. A column
        /// added without extending this array makes LV_ColumnClick index past its end.
        /// </summary>
        ListViewColumnSorter.Types[] QUEUES_LV_TYPES = new ListViewColumnSorter.Types[] {
                            ListViewColumnSorter.Types.String, 
                            ListViewColumnSorter.Types.String,
                            ListViewColumnSorter.Types.Int,
                            ListViewColumnSorter.Types.Int,
                            ListViewColumnSorter.Types.Date};
        /// <summary>
        /// Comparison types for the three message columns, in the order ID, Inserted On, Pop
        /// Receipt.
        /// </summary>
        ListViewColumnSorter.Types[] MESSAGES_LV_TYPES = new ListViewColumnSorter.Types[] {
                            ListViewColumnSorter.Types.String, 
                            ListViewColumnSorter.Types.Date,
                            ListViewColumnSorter.Types.String};

        /// <summary>
        /// Assigned at the end of SetupView; the selection and click handlers all write to its
        /// SelectionData, so they depend on SetupView having run.
        /// </summary>
        private QueueFormView queueFormView;
        /// <summary>
        /// Backing delegates for the custom event accessors below; the action methods call them
        /// directly, so each event needs at least one subscriber before an action that raises it
        /// runs.
        /// </summary>
        private ActionNamedItemDelegate getMessagesForQueueHandler;
        private ActionDelegate updateQueuesHandler;
        private ActionDelegate addNewQueueHandler;
        private ActionNamedItemDelegate addMessageHandler;
        private ActionNamedItemDelegate deleteQueueHandler;
        private ActionNamedItemDelegate purgeQueueHandler;
        private ActionShowRightClickDelegate showRightClickHandler;


        /// <summary>
        /// Starts as an empty collection, so the getter returns null only after a caller assigns
        /// null.
        /// </summary>
        private Collection<AzureMessage> displayedMessages = new Collection<AzureMessage>();
        /// <summary>
        /// Only assigning this property rebuilds the list; adding to the collection returned by the
        /// getter leaves messagesLV unchanged.
        /// </summary>
        public Collection<AzureMessage> DisplayedMessages
        {
            get { return displayedMessages; }
            set
            {
                displayedMessages = value;
                // Old rows are cleared first, so reassigning never duplicates rows, and assigning
                // null leaves the list empty.
                messagesLV.Items.Clear();
                if (displayedMessages != null)
                {
                    foreach (AzureMessage message in displayedMessages)
                    {
                        // Cells follow the column order ID, Inserted On, Pop Receipt; format "g"
                        // gives the short date and short time, and image index 2 is the file icon
                        // in both image lists.
                        ListViewItem item = messagesLV.Items.Add(new ListViewItem(new String[] { message.Id, message.InsertionTime.ToString("g"), message.PopReceipt }, 2));
                        // The Tag keeps the model object so getSelectedMessage can read it back
                        // from the selected row.
                        item.Tag = message;
                    }
                }
                this.messagesLV.Refresh();
            }
        }

        private Collection<AzureQueue> displayedQueues = new Collection<AzureQueue>();
        /// <summary>
        /// Only assigning this property rebuilds queuesLV; changing the returned collection in
        /// place does not.
        /// </summary>
        public Collection<AzureQueue> DisplayedQueues
        {
            get { return displayedQueues; }
            set
            {
                displayedQueues = value;
                // Clearing before filling means reassignment never duplicates rows; null leaves
                // the list empty.
                queuesLV.Items.Clear();
                if (displayedQueues != null)
                {
                    foreach (AzureQueue queue in displayedQueues)
                    {
                        // Five cells in column order, with the Poll Interval cell left as an empty
                        // string; image index 3 is the queue icon.
                        ListViewItem item = queuesLV.Items.Add(new ListViewItem(new String[] { queue.Name, queue.Path.ToString(), queue.Length.ToString(), String.Empty, queue.Timeout.ToString() }, 3));
                        // The Tag keeps the queue object so getSelectedQueue can recover it.
                        item.Tag = queue;
                    }
                }
                this.queuesLV.Refresh();
            }
        }

        /// <summary>
        /// Raised with a queue name when that queue's messages are wanted: on selection, after a
        /// purge and after adding a message; deleting a queue raises it with an empty name.
        /// </summary>
        public event ActionNamedItemDelegate GetMessagesForQueue
        {
            add { getMessagesForQueueHandler = (ActionNamedItemDelegate)Delegate.Combine(getMessagesForQueueHandler, value); }
            remove { getMessagesForQueueHandler = (ActionNamedItemDelegate)Delegate.Remove(getMessagesForQueueHandler, value); }
        }

        /// <summary>
        /// Raised with no argument to reload the queue list after add, delete, purge, Refresh or
        /// F5, and when the queue properties dialog closes with a result other than OK.
        /// </summary>
        public event ActionDelegate UpdateQueues
        {
            add { updateQueuesHandler = (ActionDelegate)Delegate.Combine(updateQueuesHandler, value); }
            remove { updateQueuesHandler = (ActionDelegate)Delegate.Remove(updateQueuesHandler, value); }
        }

        /// <summary>
        /// Raised by the Add Queue action, which raises UpdateQueues right after it.
        /// </summary>
        public event ActionDelegate AddNewQueue
        {
            add { addNewQueueHandler = (ActionDelegate)Delegate.Combine(addNewQueueHandler, value); }
            remove { addNewQueueHandler = (ActionDelegate)Delegate.Remove(addNewQueueHandler, value); }
        }

        /// <summary>
        /// Raised with the selected queue's name by Add Message, followed by GetMessagesForQueue
        /// for the same name.
        /// </summary>
        public event ActionNamedItemDelegate AddMessage
        {
            add { addMessageHandler = (ActionNamedItemDelegate)Delegate.Combine(addMessageHandler, value); }
            remove { addMessageHandler = (ActionNamedItemDelegate)Delegate.Remove(addMessageHandler, value); }
        }

        /// <summary>
        /// Raised with the selected queue's name only after the user confirms the deletion.
        /// </summary>
        public event ActionNamedItemDelegate DeleteQueue
        {
            add { deleteQueueHandler = (ActionNamedItemDelegate)Delegate.Combine(deleteQueueHandler, value); }
            remove { deleteQueueHandler = (ActionNamedItemDelegate)Delegate.Remove(deleteQueueHandler, value); }
        }

        /// <summary>
        /// Raised with the selected queue's name only after the user confirms the purge.
        /// </summary>
        public event ActionNamedItemDelegate PurgeQueue
        {
            add { purgeQueueHandler = (ActionNamedItemDelegate)Delegate.Combine(purgeQueueHandler, value); }
            remove { purgeQueueHandler = (ActionNamedItemDelegate)Delegate.Remove(purgeQueueHandler, value); }
        }

        /// <summary>
        /// Raised on a right click in either list, with the click point converted to screen
        /// coordinates.
        /// </summary>
        public event ActionShowRightClickDelegate ShowRightClick
        {
            add { showRightClickHandler = (ActionShowRightClickDelegate)Delegate.Combine(showRightClickHandler, value); }
            remove { showRightClickHandler = (ActionShowRightClickDelegate)Delegate.Remove(showRightClickHandler, value); }
        }

        public QueueControl()
        {
            this.InitializeComponent();

            // Each list gets its own sorter because LV_ColumnClick casts ListViewItemSorter to
            // ListViewColumnSorter and keeps sort column and order per list; this must follow
            // InitializeComponent, which creates the lists.
            this.queuesLV.ListViewItemSorter = new ListViewColumnSorter();
            this.messagesLV.ListViewItemSorter = new ListViewColumnSorter();
            
        }

        /// <summary>
        /// Creates every action once and places them; the view passed in must be a QueueFormView,
        /// or the cast at the end throws after the actions have already been added.
        /// </summary>
        public void SetupView(FormView view)
        {

            // Actions added to SelectionData belong to the current selection; showQueueActions and
            // showMessageActions later add or remove them as the selection changes.
            _messageAdd = new Microsoft.ManagementConsole.Action("Add Message", "Add a message to the current queue");
            _messageAdd.Triggered += new Action.ActionEventHandler(this.messageAdd_Triggered);
            view.SelectionData.ActionsPaneItems.Add(_messageAdd);

            // Add Queue and Refresh go on the scope node's pane instead of the selection pane, so
            // they are never swapped out by selection changes.
            Microsoft.ManagementConsole.Action addQueue = new Action("Add Queue", "Add a queue to Azure");
            addQueue.Triggered += new Action.ActionEventHandler(this.addQueue_Triggered);
            view.ScopeNode.ActionsPaneItems.Add(addQueue);

            _purgeQueue = new Action("Purge", "Purge the selected queue messages");
            _purgeQueue.Triggered += new Action.ActionEventHandler(this.purgeQueue_Triggered);
            view.SelectionData.ActionsPaneItems.Add(_purgeQueue);
            view.ScopeNode.ActionsPaneItems.Add(new ActionSeparator());
            Microsoft.ManagementConsole.Action refreshContainers = new Action("Refresh", "Refresh the view");
            refreshContainers.Triggered += new Action.ActionEventHandler(this.refreshContainers_Triggered);
            view.ScopeNode.ActionsPaneItems.Add(refreshContainers);
            _deleteQueue = new Action("Delete", "Delete the selected queue");
            _deleteQueue.Triggered += new Action.ActionEventHandler(this.deleteQueue_Triggered);
            view.SelectionData.ActionsPaneItems.Add(_deleteQueue);

            // Kept in a field so showMessageActions can remove this particular separator.
            _sepViewQueue = new ActionSeparator();
            view.SelectionData.ActionsPaneItems.Add(_sepViewQueue);
            
            // Submenu whose five entries each set queuesLV.View to one layout.
            _viewQueue = new ActionGroup("View", "Change the view type for the queue list");
            Microsoft.ManagementConsole.Action largeIconQueue = new Action("Large Icon", "Change the view to large icons");
            largeIconQueue.Triggered += new Action.ActionEventHandler(this.largeIconQueue_Click);
            _viewQueue.Items.Add(largeIconQueue);
            Microsoft.ManagementConsole.Action smallIconQueue = new Action("Small Icon", "Change the view to small icons");
            smallIconQueue.Triggered += new Action.ActionEventHandler(this.smallIconQueue_Click);
            _viewQueue.Items.Add(smallIconQueue);
            Microsoft.ManagementConsole.Action listQueue = new Action("List", "Change the view to list");
            listQueue.Triggered += new Action.ActionEventHandler(this.listQueue_Click);
            _viewQueue.Items.Add(listQueue);
            Microsoft.ManagementConsole.Action detailsQueue = new Action("Details", "Change the view to details");
            detailsQueue.Triggered += new Action.ActionEventHandler(this.detailsQueue_Click);
            _viewQueue.Items.Add(detailsQueue);
            Microsoft.ManagementConsole.Action tileQueue = new Action("Tile", "Change the view to tile");
            tileQueue.Triggered += new Action.ActionEventHandler(this.tileQueue_Click);
            _viewQueue.Items.Add(tileQueue);
            view.SelectionData.ActionsPaneItems.Add(_viewQueue);
            
            // The message View submenu is built here but not added to any pane; showMessageActions
            // adds it when a message is selected.
            _viewMessage = new ActionGroup("View", "Change the view type for the message list");
            Microsoft.ManagementConsole.Action largeIconMessage = new Action("Large Icon", "Change the view to large icons");
            largeIconMessage.Triggered += new Action.ActionEventHandler(this.largeIconMessage_Click);
            _viewMessage.Items.Add(largeIconMessage);
            Microsoft.ManagementConsole.Action smallIconMessage = new Action("Small Icon", "Change the view to small icons");
            smallIconMessage.Triggered += new Action.ActionEventHandler(this.smallIconMessage_Click);
            _viewMessage.Items.Add(smallIconMessage);
            Microsoft.ManagementConsole.Action listMessage = new Action("List", "Change the view to list");
            listMessage.Triggered += new Action.ActionEventHandler(this.listMessage_Click);
            _viewMessage.Items.Add(listMessage);
            Microsoft.ManagementConsole.Action detailsMessage = new Action("Details", "Change the view to details");
            detailsMessage.Triggered += new Action.ActionEventHandler(this.detailsMessage_Click);
            _viewMessage.Items.Add(detailsMessage);
            Microsoft.ManagementConsole.Action tileMessage = new Action("Tile", "Change the view to tile");
            tileMessage.Triggered += new Action.ActionEventHandler(this.tileMessage_Click);
            _viewMessage.Items.Add(tileMessage);

            // _sepMessage is likewise added only by showMessageActions, while _sepQueue is added
            // right away below.
            _sepMessage = new ActionSeparator();
            _sepQueue = new ActionSeparator();

            view.SelectionData.ActionsPaneItems.Add(_sepQueue);
            _queueProperties = new Action("Properties", "Get the properties for the selected queue");
            _queueProperties.Triggered += new Action.ActionEventHandler(this.queueProperties_Triggered);
            view.SelectionData.ActionsPaneItems.Add(_queueProperties);
            // Message Properties is created but not added until a message is selected.
            _messageProperties = new Action("Properties", "Get the properties for the selected message");
            _messageProperties.Triggered += new Action.ActionEventHandler(this.messageProperties_Triggered);

            // Stored last, so nothing that reads queueFormView can run meaningfully before
            // SetupView completes.
            this.queueFormView = (QueueFormView)view;
        }

        #region Action Methods
        /// <summary>
        /// This and the following nine handlers only set the View of one list; the designer's large
        /// and small image lists supply icons for the icon and tile layouts.
        /// </summary>
        private void largeIconQueue_Click(object sender, ActionEventArgs e)
        {
            queuesLV.View = View.LargeIcon;
        }

        private void smallIconQueue_Click(object sender, ActionEventArgs e)
        {
            queuesLV.View = View.SmallIcon;
        }

        private void detailsQueue_Click(object sender, ActionEventArgs e)
        {
            queuesLV.View = View.Details;
        }

        private void listQueue_Click(object sender, ActionEventArgs e)
        {
            queuesLV.View = View.List;
        }
        private void tileQueue_Click(object sender, ActionEventArgs e)
        {
            queuesLV.View = View.Tile;
        }

        private void largeIconMessage_Click(object sender, ActionEventArgs e)
        {
            messagesLV.View = View.LargeIcon;
        }

        private void smallIconMessage_Click(object sender, ActionEventArgs e)
        {
            messagesLV.View = View.SmallIcon;
        }

        private void detailsMessage_Click(object sender, ActionEventArgs e)
        {
            messagesLV.View = View.Details;
        }

        private void listMessage_Click(object sender, ActionEventArgs e)
        {
            messagesLV.View = View.List;
        }
        private void tileMessage_Click(object sender, ActionEventArgs e)
        {
            messagesLV.View = View.Tile;
        }

        /// <summary>
        /// Asks for confirmation, then raises PurgeQueue, reloads the queue list and reloads
        /// messages for the same queue name, in that order.
        /// </summary>
        private void purgeQueue_Triggered(object sender, ActionEventArgs e)
        {
            // With no queue selected nothing happens, so the action can be triggered safely from
            // an empty selection.
            AzureQueue queue = getSelectedQueue();
            if (queue != null)
            {
                if (MessageBox.Show(this, "Are you sure you want to delete all messages in this queue?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    purgeQueueHandler(queue.Name);
                    updateQueuesHandler();
                    getMessagesForQueueHandler(queue.Name);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, raises DeleteQueue, reloads the queue list, then requests
        /// messages with an empty name instead of the deleted queue's name.
        /// </summary>
        private void deleteQueue_Triggered(object sender, ActionEventArgs e)
        {
            AzureQueue queue = getSelectedQueue();
            if (queue != null)
            {
                if (MessageBox.Show(this, "Are you sure you want to delete this queue and all messages it's messages?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    deleteQueueHandler(queue.Name);
                    updateQueuesHandler();
                    getMessagesForQueueHandler(String.Empty);
                }
            }
        }
        /// <summary>
        /// The reload runs after the add handler returns, so a queue created by it can appear in
        /// the list.
        /// </summary>
        private void addQueue_Triggered(object sender, ActionEventArgs e)
        {
            addNewQueueHandler();
            updateQueuesHandler();
        }
        private void refreshContainers_Triggered(object sender, ActionEventArgs e)
        {
            updateQueuesHandler();
        }

        /// <summary>
        /// Runs only when exactly one queue row is selected; the dialog gets true as its second
        /// argument, and the queue list is reloaded whenever the dialog closes with any result
        /// other than OK.
        /// </summary>
        private void queueProperties_Triggered(object sender, ActionEventArgs e)
        {
            if (queuesLV.SelectedItems.Count == 1)
            {
                AzureQueue queue = getSelectedQueue();
                using (PropertiesViewer p = new PropertiesViewer(queue, true))
                {
                    if (p.ShowDialog() != DialogResult.OK)
                    {
                        updateQueuesHandler();
                    }
                }
            }
        }
        /// <summary>
        /// Shows the selected message with false as the second argument; the dialog result is
        /// ignored and nothing is reloaded.
        /// </summary>
        private void messageProperties_Triggered(object sender, ActionEventArgs e)
        {
            if (messagesLV.SelectedItems.Count == 1)
            {
                using (PropertiesViewer p = new PropertiesViewer(getSelectedMessage(), false))
                {
                    p.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Requires a selected queue; after the add handler returns, the message list is reloaded
        /// for that queue.
        /// </summary>
        private void messageAdd_Triggered(object sender, ActionEventArgs e)
        {
            AzureQueue queue = getSelectedQueue();
            if (queue != null)
            {
                addMessageHandler(queue.Name);
                getMessagesForQueueHandler(queue.Name);
            }
        }
        #endregion

        /// <summary>
        /// The designer also wires queuesLV DoubleClick to this handler. With MultiSelect off the
        /// count is 0 or 1: zero clears the selection data, one publishes the queue, loads its
        /// messages and switches the pane to queue actions.
        /// </summary>
        private void queuesLV_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (queuesLV.SelectedItems.Count == 0)
            {
                queueFormView.SelectionData.Clear();
            }
            if (queuesLV.SelectedItems.Count == 1)
            {
                AzureQueue queue = getSelectedQueue();
                // Update runs before the null check, so a row whose Tag is not an AzureQueue
                // publishes null as the selection.
                queueFormView.SelectionData.Update(queue, false, null, null);
                if (queue != null)
                {
                    queueFormView.SelectionData.DisplayName = "Queue: " + queue.Name;
                    getMessagesForQueueHandler(queue.Name);
                    showQueueActions();
                }
            }
        }

        /// <summary>
        /// A click republishes the selection and queue actions without loading messages; only the
        /// selection-change handler requests messages.
        /// </summary>
        private void queuesLV_MouseClick(object sender, MouseEventArgs e)
        {
            AzureQueue queue = getSelectedQueue();
            queueFormView.SelectionData.Update(queue, false, null, null);
            if (queue != null)
            {
                queueFormView.SelectionData.DisplayName = "Queue: " + queue.Name;
                showQueueActions();
            }
            if (e.Button == MouseButtons.Right)
            {
                // e.Location is relative to the list, so it is converted to screen coordinates
                // before being raised.
                showRightClickHandler(queuesLV.PointToScreen(e.Location));
            }
        }

        /// <summary>
        /// Both lists share one SelectionData, so deselecting the last message also clears whatever
        /// queue selection was published.
        /// </summary>
        private void messagesLV_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (messagesLV.SelectedItems.Count == 0)
            {
                queueFormView.SelectionData.Clear();
            }
            if (messagesLV.SelectedItems.Count == 1)
            {
                AzureMessage message = getSelectedMessage();
                if (message != null)
                {
                    queueFormView.SelectionData.Update(message, false, null, null);
                    queueFormView.SelectionData.DisplayName = "Message: " + message.Id;
                    showMessageActions();
                }
            }
        }

        /// <summary>
        /// Publishes the selected message only when one exists; a right click raises ShowRightClick
        /// whether or not a row was hit.
        /// </summary>
        private void messagesLV_MouseClick(object sender, MouseEventArgs e)
        {
            AzureMessage message = getSelectedMessage();
            if (message != null)
            {
                queueFormView.SelectionData.Update(message, false, null, null);
                queueFormView.SelectionData.DisplayName = "Message: " + message.Id;
                showMessageActions();
            }
            if (e.Button == MouseButtons.Right)
            {
                showRightClickHandler(messagesLV.PointToScreen(e.Location));
            }
        }

        /// <summary>
        /// KeyData includes modifier bits, so the Alt | Enter case matches only that combination
        /// and plain Enter falls through; the handlers get null event arguments, which they never
        /// read.
        /// </summary>
        private void queuesLV_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.F5:
                    refreshContainers_Triggered(sender, null);
                        break;
                case Keys.Alt | Keys.Enter:
                    queueProperties_Triggered(sender, null);
                    break;
                case Keys.Delete:
                    deleteQueue_Triggered(sender, null);
                    break;
            }
        }

        /// <summary>
        /// No Delete case here, so Delete in the message list does nothing, while F5 reloads the
        /// queue list.
        /// </summary>
        private void messagesLV_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.F5:
                    refreshContainers_Triggered(sender, null);
                    break;
                case Keys.Alt | Keys.Enter:
                    messageProperties_Triggered(sender, null);
                    break;
            }
        }

        /// <summary>
        /// Grows or shrinks the Path column so all columns fill the list width minus LVCOLPADDING.
        /// With designer widths 90 + 200 + 60 (default) + 80 + 60 = 490 and a list width of 485,
        /// adjustment = 485 - 490 - 4 = -9 and Path becomes 191; a repeat call at the same width
        /// gives adjustment 0, so the result does not drift.
        /// </summary>
        private void queuesLV_SizeChanged(object sender, EventArgs e)
        {
            int totalcolsize = 0;
            int autosizecol = 0;
            foreach (ColumnHeader ch in this.queuesLV.Columns)
            {
                // Matching is by header text; if several headers match the last one wins, and if
                // none match column 0 is resized.
                if (ch.Text.Equals(AUTOSIZEQUEUES))
                {
                    autosizecol = ch.Index;
                }
                totalcolsize += ch.Width;
            }
            int adjustment = this.queuesLV.Width - totalcolsize - LVCOLPADDING;
            int newSize = this.queuesLV.Columns[autosizecol].Width + adjustment;
            // The clamp applies when the list gets narrow: at width 300 with the designer widths,
            // adjustment = 300 - 490 - 4 = -194, so Path would be 6 and is set to 40 instead.
            this.queuesLV.Columns[autosizecol].Width = (MINCOLSIZE > newSize ? MINCOLSIZE : newSize);
        }
        /// <summary>
        /// Same fill rule for the ID column: designer widths 210 + 120 + 150 = 480, so at list
        /// width 485 the adjustment is 485 - 480 - 4 = 1 and ID becomes 211.
        /// </summary>
        private void messagesLV_SizeChanged(object sender, EventArgs e)
        {
            int totalcolsize = 0;
            int autosizecol = 0;
            foreach (ColumnHeader ch in this.messagesLV.Columns)
            {
                if (ch.Text.Equals(AUTOSIZEMESSAGES))
                {
                    autosizecol = ch.Index;
                }
                totalcolsize += ch.Width;
            }
            int adjustment = this.messagesLV.Width - totalcolsize - LVCOLPADDING;
            int newSize = this.messagesLV.Columns[autosizecol].Width + adjustment;
            this.messagesLV.Columns[autosizecol].Width = (MINCOLSIZE > newSize ? MINCOLSIZE : newSize);
        }
        /// <summary>
        /// Shared by both lists; the sender identifies which list was clicked and therefore which
        /// sorter and which type table apply.
        /// </summary>
        private void LV_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ListView item = (ListView)sender;
            ListViewColumnSorter lvwColumnSorter = (ListViewColumnSorter)item.ListViewItemSorter;
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == lvwColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (lvwColumnSorter.Order == SortOrder.Ascending)
                {
                    // A second click on the sorted column flips the order; the column type stays
                    // as set when the column was first chosen.
                    lvwColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorter.SortColumn = e.Column;
                // A newly chosen column always starts ascending.
                lvwColumnSorter.Order = SortOrder.Ascending;
                // The type is looked up by column index in the clicked list's table: clicking
                // Length in the queue list gives index 2 and Int, Inserted On in the message list
                // gives index 1 and Date.
                lvwColumnSorter.SortColumnType = item.Equals(queuesLV) ? QUEUES_LV_TYPES[e.Column] : MESSAGES_LV_TYPES[e.Column];

            }
            // Perform the sort with these new sort options.
            item.Sort();

        }


        #region Helper methods
        /// <summary>
        /// Returns the first selected row's Tag; null when nothing is selected or the Tag is not an
        /// AzureQueue.
        /// </summary>
        private AzureQueue getSelectedQueue()
        {
            if (queuesLV.SelectedItems.Count > 0)
            {
                return queuesLV.SelectedItems[0].Tag as AzureQueue;
            }
            return null;
        }
        /// <summary>
        /// Returns the first selected message row's Tag; null when nothing is selected or the Tag
        /// is not an AzureMessage.
        /// </summary>
        private AzureMessage getSelectedMessage()
        {
            if (messagesLV.SelectedItems.Count > 0)
            {
                return messagesLV.SelectedItems[0].Tag as AzureMessage;
            }
            return null;
        }


        /// <summary>
        /// Makes the queue actions present and the message actions absent; each Contains check
        /// keeps an item at most once, so repeated clicks never duplicate entries. Items already
        /// present keep their place and missing ones are appended in the order below.
        /// </summary>
        private void showQueueActions()
        {
            if (!queueFormView.SelectionData.ActionsPaneItems.Contains(_messageAdd))
            {
                queueFormView.SelectionData.ActionsPaneItems.Add(_messageAdd);
            }
            if (!queueFormView.SelectionData.ActionsPaneItems.Contains(_purgeQueue))
            {
                queueFormView.SelectionData.ActionsPaneItems.Add(_purgeQueue);
            }
            if (!queueFormView.SelectionData.ActionsPaneItems.Contains(_deleteQueue))
            {
                queueFormView.SelectionData.ActionsPaneItems.Add(_deleteQueue);
            }
            if (!queueFormView.SelectionData.ActionsPaneItems.Contains(_sepViewQueue))
            {
                queueFormView.SelectionData.ActionsPaneItems.Add(_sepViewQueue);
            }
            if (!queueFormView.SelectionData.ActionsPaneItems.Contains(_viewQueue))
            {
                queueFormView.SelectionData.ActionsPaneItems.Add(_viewQueue);
            }
            if (!queueFormView.SelectionData.ActionsPaneItems.Contains(_sepQueue))
            {
                queueFormView.SelectionData.ActionsPaneItems.Add(_sepQueue);
            }
            if (!queueFormView.SelectionData.ActionsPaneItems.Contains(_queueProperties))
            {
                queueFormView.SelectionData.ActionsPaneItems.Add(_queueProperties);
            }
            // The message-only items are removed last, so the pane ends with only queue actions
            // for this selection.
            if (queueFormView.SelectionData.ActionsPaneItems.Contains(_viewMessage))
            {
                queueFormView.SelectionData.ActionsPaneItems.Remove(_viewMessage);
            }
            if (queueFormView.SelectionData.ActionsPaneItems.Contains(_sepMessage))
            {
                queueFormView.SelectionData.ActionsPaneItems.Remove(_sepMessage);
            }
            if (queueFormView.SelectionData.ActionsPaneItems.Contains(_messageProperties))
            {
                queueFormView.SelectionData.ActionsPaneItems.Remove(_messageProperties);
            }
        }

        /// <summary>
        /// Inverse of showQueueActions: removes Add Message, Purge, Delete, the queue View group,
        /// both queue separators and queue Properties, then appends the message View group, its
        /// separator and message Properties if they are missing.
        /// </summary>
        private void showMessageActions()
        {
            if (queueFormView.SelectionData.ActionsPaneItems.Contains(_messageAdd))
            {
                queueFormView.SelectionData.ActionsPaneItems.Remove(_messageAdd);
            }
            if (queueFormView.SelectionData.ActionsPaneItems.Contains(_purgeQueue))
            {
                queueFormView.SelectionData.ActionsPaneItems.Remove(_purgeQueue);
            }
            if (queueFormView.SelectionData.ActionsPaneItems.Contains(_sepViewQueue))
            {
                queueFormView.SelectionData.ActionsPaneItems.Remove(_sepViewQueue);
            }
            if (queueFormView.SelectionData.ActionsPaneItems.Contains(_deleteQueue))
            {
                queueFormView.SelectionData.ActionsPaneItems.Remove(_deleteQueue);
            }
            if (queueFormView.SelectionData.ActionsPaneItems.Contains(_viewQueue))
            {
                queueFormView.SelectionData.ActionsPaneItems.Remove(_viewQueue);
            }
            if (queueFormView.SelectionData.ActionsPaneItems.Contains(_sepQueue))
            {
                queueFormView.SelectionData.ActionsPaneItems.Remove(_sepQueue);
            }
            if (queueFormView.SelectionData.ActionsPaneItems.Contains(_queueProperties))
            {
                queueFormView.SelectionData.ActionsPaneItems.Remove(_queueProperties);
            }
            if (!queueFormView.SelectionData.ActionsPaneItems.Contains(_viewMessage))
            {
                queueFormView.SelectionData.ActionsPaneItems.Add(_viewMessage);
            }
            if (!queueFormView.SelectionData.ActionsPaneItems.Contains(_sepMessage))
            {
                queueFormView.SelectionData.ActionsPaneItems.Add(_sepMessage);
            }
            if (!queueFormView.SelectionData.ActionsPaneItems.Contains(_messageProperties))
            {
                queueFormView.SelectionData.ActionsPaneItems.Add(_messageProperties);
            }
        }
        #endregion
    }
}
