/*
 * Declares the storage operations a PowerShell-backed host offers for blob containers, blobs,
 * queues and messages, returning the model types defined alongside it, with a RunspaceState that
 * callers can read and set and an event that carries progress text.
 */
using System.Collections.ObjectModel;
using System.Management.Automation.Runspaces;
using Microsoft.Samples.WindowsAzureMmc.Model.Storage;

namespace Microsoft.Samples.WindowsAzureMmc.Model
{
    /// <summary>
    /// Receives one progress text per raised OnProgress event.
    /// </summary>
    public delegate void ProgressEventHandler(string message);

    public interface IAzurePSHost
    {
        event ProgressEventHandler OnProgress;

        RunspaceState State { get; set; }

        Collection<AzureBlobContainer> RetrieveBlobContainers();

        AzureBlobContainer RetrieveBlobContainer(string containerName);

        void CreateBlobContainer(string containerName, bool isPrivate);

        void UploadBlob(string containerName, string blobName, string fileName);

        /// <summary>
        /// Returns the container model for the uploaded container.
        /// </summary>
        AzureBlobContainer UploadContainer(string localPath, string containerName, bool isPrivate);

        void DownloadContainer(string containerName, string path);

        Collection<AzureBlob> RetrieveBlobs(string containerName, string blobName);

        void DeleteBlobContainer(string containerName);

        void DeleteBlob(string blobName);

        Collection<AzureQueue> RetrieveQueues();

        AzureQueue CreateQueue(string queueName);

        AzureQueue RetrieveQueue(string queueName);

        void DeleteQueue(string queueName);

        void PurgeQueue(string queueName);

        /// <summary>
        /// maxMessages caps how many messages come back; getContent selects whether message bodies
        /// are requested.
        /// </summary>
        Collection<AzureMessage> PeekMessages(string queueName, int maxMessages, bool getContent);

        bool CreateMessage(string queueName, string message);
    }
}
