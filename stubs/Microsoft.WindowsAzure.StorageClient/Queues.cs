// Replacement of the Azure SDK 1.x StorageClient's queue classes (Microsoft.WindowsAzure.StorageClient
// is not served): the members that the CloudDrive snap-in, the models and the hosts call, each handed
// on to the served WindowsAzure.Storage library. PutMessage and ContentAsString are the earlier
// revision's names for AddMessage and AsString.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Auth;

namespace Microsoft.WindowsAzure.StorageClient
{
    public class CloudQueueClient
    {
        private readonly Storage.Queue.CloudQueueClient client;

        // An address by IP (like the storage emulator's) carries the account name in its path.
        public CloudQueueClient(Uri baseAddress, string accountName, string accountKey)
        {
            UsePathStyleUris = baseAddress.HostNameType == UriHostNameType.IPv4 || baseAddress.HostNameType == UriHostNameType.IPv6 || baseAddress.IsLoopback;
            Uri accountAddress = UsePathStyleUris ? new Uri(baseAddress, accountName) : baseAddress;
            client = new Storage.Queue.CloudQueueClient(accountAddress, new StorageCredentials(accountName, accountKey));
            Timeout = TimeSpan.FromSeconds(90);
        }

        public Uri BaseUri
        {
            get { return client.BaseUri; }
        }

        public TimeSpan Timeout
        {
            get { return client.DefaultRequestOptions.ServerTimeout.Value; }
            set { client.DefaultRequestOptions.ServerTimeout = value; }
        }

        public bool UsePathStyleUris { get; private set; }

        public CloudQueue GetQueueReference(string queueAddress)
        {
            return new CloudQueue(this, client.GetQueueReference(queueAddress));
        }

        public IEnumerable<CloudQueue> ListQueues()
        {
            // The whole listing is read here, before the caller enumerates it, whereas the
            // StorageClient 1.x ListQueues fetched its segments lazily as the result was
            // enumerated.
            return client.ListQueues().Select(q => new CloudQueue(this, q)).ToList();
        }
    }

    public class CloudQueue
    {
        private readonly Storage.Queue.CloudQueue queue;

        internal CloudQueue(CloudQueueClient serviceClient, Storage.Queue.CloudQueue queue)
        {
            ServiceClient = serviceClient;
            this.queue = queue;
        }

        public string Name
        {
            get { return queue.Name; }
        }

        public Uri Uri
        {
            get { return queue.Uri; }
        }

        public CloudQueueClient ServiceClient { get; private set; }

        // Known after FetchAttributes.
        public int? ApproximateMessageCount
        {
            get { return queue.ApproximateMessageCount; }
        }

        public void FetchAttributes()
        {
            queue.FetchAttributes();
        }

        public bool Exists()
        {
            return queue.Exists();
        }

        public void Create()
        {
            queue.Create();
        }

        public void Delete()
        {
            queue.Delete();
        }

        public void Clear()
        {
            queue.Clear();
        }

        public IEnumerable<CloudQueueMessage> PeekMessages(int messageCount)
        {
            return queue.PeekMessages(messageCount).Select(m => new CloudQueueMessage(m)).ToList();
        }

        public bool AddMessage(CloudQueueMessage message)
        {
            queue.AddMessage(message.Message);
            return true;
        }

        public bool PutMessage(CloudQueueMessage message)
        {
            return AddMessage(message);
        }
    }

    public class CloudQueueMessage
    {
        public CloudQueueMessage(string content)
        {
            Message = new Storage.Queue.CloudQueueMessage(content);
        }

        internal CloudQueueMessage(Storage.Queue.CloudQueueMessage message)
        {
            Message = message;
        }

        public string Id
        {
            get { return Message.Id; }
        }

        public string PopReceipt
        {
            get { return Message.PopReceipt; }
        }

        public DateTime? InsertionTime
        {
            get { return Message.InsertionTime?.UtcDateTime; }
        }

        public DateTime? ExpirationTime
        {
            get { return Message.ExpirationTime?.UtcDateTime; }
        }

        public DateTime? NextVisibleTime
        {
            get { return Message.NextVisibleTime?.UtcDateTime; }
        }

        public string AsString
        {
            get { return Message.AsString; }
        }

        internal Storage.Queue.CloudQueueMessage Message { get; private set; }

        public string ContentAsString()
        {
            return AsString;
        }
    }
}
