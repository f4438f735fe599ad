// Replacement of the Azure SDK's CloudDrive snap-in, queue side: the QueueDrive provider (a path
// inside the drive is a queue name). Its items are StorageClient CloudQueue objects with their
// attributes (the approximate message count) fetched.
using System;
using System.Management.Automation;
using System.Management.Automation.Provider;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.StorageClient;

namespace CloudDriveSnapin
{
    public class QueueDriveInfo : PSDriveInfo
    {
        public QueueDriveInfo(PSDriveInfo drive)
            : base(drive)
        {
            Client = new CloudQueueClient(new Uri(drive.Root), drive.Credential.UserName, drive.Credential.GetNetworkCredential().Password);
        }

        public CloudQueueClient Client { get; private set; }
    }

    [CmdletProvider("QueueDrive", ProviderCapabilities.Credentials)]
    public class QueueDriveProvider : NavigationCmdletProvider
    {
        private CloudQueueClient Client
        {
            get { return ((QueueDriveInfo)PSDriveInfo).Client; }
        }

        protected override PSDriveInfo NewDrive(PSDriveInfo drive)
        {
            return new QueueDriveInfo(drive);
        }

        protected override bool ItemExists(string path)
        {
            return path.Length == 0 || Client.GetQueueReference(path).Exists();
        }

        protected override void GetItem(string path)
        {
            WriteQueue(Client.GetQueueReference(path));
        }

        protected override void GetChildItems(string path, bool recurse)
        {
            foreach (CloudQueue queue in Client.ListQueues())
            {
                try
                {
                    WriteQueue(queue);
                }
                catch (StorageException e) when (e.RequestInformation.HttpStatusCode == 404)
                {
                    // deleted since the listing: not there any more
                }
            }
        }

        protected override void NewItem(string path, string itemTypeName, object newItemValue)
        {
            if (path.Length == 0)
            {
                WriteError(new ErrorRecord(new ArgumentException("A queue name must be given."), "NewItemNoName", ErrorCategory.InvalidArgument, path));
                return;
            }
            CloudQueue queue = Client.GetQueueReference(path);
            queue.Create();
            WriteQueue(queue);
        }

        protected override void RemoveItem(string path, bool recurse)
        {
            Client.GetQueueReference(path).Delete();
        }

        protected override void ClearItem(string path)
        {
            Client.GetQueueReference(path).Clear();
        }

        private void WriteQueue(CloudQueue queue)
        {
            queue.FetchAttributes();
            WriteItemObject(queue, queue.Name, false);
        }
    }
}
