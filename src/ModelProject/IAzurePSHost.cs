/*
 * Declares the operations a storage host offers over blob containers, blobs, queues and messages,
 * returning results as model objects from the Storage namespace. It takes an account name, key and
 * blob and queue endpoints through Initialize. It reports progress text through a string-message
 * event and exposes a runspace state that callers can read and assign.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Microsoft.Samples.WindowsAzureMmc.Model.Storage;

namespace Microsoft.Samples.WindowsAzureMmc.Model
{
    // snippet_begin: Microsoft_Samples_WindowsAzureMmc_Model_ProgressEventHandler
    public delegate void ProgressEventHandler(string message);
    // snippet_end: Microsoft_Samples_WindowsAzureMmc_Model_ProgressEventHandler

    // snippet_begin: Microsoft_Samples_WindowsAzureMmc_Model_IAzurePSHost
    public interface IAzurePSHost
    {
        event ProgressEventHandler OnProgress;

        RunspaceState State
        {
            get;
            set;
        }

        void Initialize(string account, string key, Uri blobServiceEndpoint, Uri queueServiceEndpoint);

        Collection<AzureBlobContainer> RetrieveBlobContainers();

        AzureBlobContainer RetrieveBlobContainer(string containerName);

        AzureBlobContainer CreateBlobContainer(string containerName, bool isPrivate);

        AzureBlob UploadBlob(string containerName, string blobName, string fileName);

        AzureBlobContainer UploadContainer(string localPath, string containerName, bool isPrivate);

        void DownloadContainer(string containerName, string path);

        Collection<AzureBlob> RetrieveBlobs(string containerName, string blobName);

        void DeleteBlobContainer(string containerName);

        /// <summary>
        /// Unlike UploadBlob and RetrieveBlobs, this takes a blob name with no container name.
        /// </summary>
        void DeleteBlob(string blobName);

        Collection<AzureQueue> RetrieveQueues();

        AzureQueue CreateQueue(string queueName);

        AzureQueue RetrieveQueue(string queueName);

        void DeleteQueue(string queueName);

        void PurgeQueue(string queueName);

        /// <summary>
        /// Returns message models built from PowerShell output, up to the caller-given count.
        /// </summary>
        Collection<AzureMessage> PeekMessages(string queueName, int maxMessages, bool getContent);

        /// <summary>
        /// Reports its outcome as a bool rather than returning a message model.
        /// </summary>
        bool CreateMessage(string queueName, string message);
    }
    // snippet_end: Microsoft_Samples_WindowsAzureMmc_Model_IAzurePSHost
}
