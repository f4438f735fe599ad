/*
 * Connects the queue control to the storage host. OnInitialize takes the host from the scope
 * node's Tag, attaches handlers to the control's events and loads the queue list. Asking for a
 * queue's messages peeks at them without removing them. New queues and messages are entered in an
 * InputDialog and created only on OK. Delete and purge events call the host directly.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Views
{
    using System;
    using System.Windows.Forms;
    using Microsoft.ManagementConsole;
    using Microsoft.Samples.WindowsAzureMmc.Model;
    using Microsoft.Samples.WindowsAzureMmc.SnapIn.Forms;

    /// <summary>
    /// The view of the Queues node: sets up its QueueControl and answers the control's events
    /// through the storage host that the scope node carries
    /// </summary>
    public class QueueFormView : FormView
    {
        // the storage service peeks at most 32 messages at once
        private const int MAXMESSAGES = 32;

        private QueueControl queueControl;
        private IAzurePSHost host;

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            // Must come before the wiring, because DeleteQueue and PurgeQueue bind to this host
            // instance.
            host = (IAzurePSHost)ScopeNode.Tag;
            queueControl = (QueueControl)Control;
            queueControl.SetupView(this);
            queueControl.UpdateQueues += UpdateQueues;
            queueControl.GetMessagesForQueue += GetMessagesForQueue;
            queueControl.AddNewQueue += AddNewQueue;
            queueControl.AddMessage += AddMessage;
            queueControl.DeleteQueue += host.DeleteQueue;
            queueControl.PurgeQueue += host.PurgeQueue;
            queueControl.ShowRightClick += ShowContextMenu;
            UpdateQueues();
        }

        private void UpdateQueues()
        {
            // The whole list is replaced each time, so new or deleted queues show up only after
            // this runs.
            queueControl.DisplayedQueues = host.RetrieveQueues();
        }

        private void GetMessagesForQueue(string queueName)
        {
            // A null or empty name clears the message list instead of calling the host.
            queueControl.DisplayedMessages = String.IsNullOrEmpty(queueName) ? null : host.PeekMessages(queueName, MAXMESSAGES, true);
        }

        private void AddNewQueue()
        {
            using (InputDialog dialog = new InputDialog("Add Queue"))
            {
                dialog.AddText("queueName", "Queue name:", false);
                if (dialog.ShowDialog(queueControl) == DialogResult.OK)
                {
                    // The queue list is not reloaded here after the create.
                    host.CreateQueue(dialog["queueName"]);
                }
            }
        }

        private void AddMessage(string queueName)
        {
            using (InputDialog dialog = new InputDialog("Add Message to " + queueName))
            {
                // The field is multi-line, so Enter adds a line to the message instead of pressing
                // OK.
                dialog.AddText("messageText", "Message:", true);
                if (dialog.ShowDialog(queueControl) == DialogResult.OK)
                {
                    // The text is sent as typed, even when it is empty.
                    host.CreateMessage(queueName, dialog["messageText"]);
                }
            }
        }
    }
}
