using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Management.Automation.Host;
using System.IO;
using Microsoft.Samples.WindowsAzureMmc.Powershell.Host.Helpers;
using Microsoft.Samples.WindowsAzureMmc.Model.Storage;
using Microsoft.Samples.WindowsAzureMmc.Model;
using System.Globalization;

namespace Microsoft.Samples.WindowsAzureMmc.Powershell.Host
{
    /// <summary>
    /// Custom host for the Azure PowerShell snapin.
    /// Implements methods exposed by Microsoft.Samples.WindowsAzureMmc.Model.IAzurePSHost interface for
    /// interfacing RunSpace and PowerShell execution functions.
    /// Provides custom cmdlet implementations for supporting create/delete/share/retrieve storage account operations.
    /// </summary>
    public class AzurePSHost : PSHost, IAzurePSHost, IDisposable
    {
        /// <summary>
        /// Monikers include the colon, so paths read like "blob:photos/a.png" when a segment does
        /// not start with "/".
        /// </summary>
        private const string QUEUEDRIVEMONIKER = @"queue:";
        private const string BLOBDRIVEMONIKER = @"blob:";
        private const string PATHSEPERATOR = @"/";
        private const string WILDCARDSTRING = @"*";

        private const string FOLDERTYPENAME = @".FolderInfo";
        private const string BLOBTYPENAME = @".BlobInfo";

        Guid instanceId;
        PSHostUserInterface powershellHostUserInterface;
        RunspaceState runspaceState;
        AzureStorageCredentials storageCredentials;
        string accountName;
        bool disposed;
        /// <summary>
        /// When true, blob URL paths start with "/" + accountName. That segment is stripped when
        /// building drive paths and added when building blob URIs.
        /// </summary>
        bool usingDevStorage;

        public event ProgressEventHandler OnProgress;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="account"></param>
        /// <param name="key"></param>
        /// <param name="isLocal"></param>
        /// <param name="ui"></param>
        public AzurePSHost(string account, string key, Boolean isLocal, Uri blobEndpoint, Uri queueEndpoint, PSHostUserInterface ui)
        {
            instanceId = Guid.NewGuid();
            powershellHostUserInterface = ui;
            accountName = account;
            usingDevStorage = isLocal;
            // Starts as BeforeOpen and changes only through the State setter or
            // RunspaceStateChanged.
            State = RunspaceState.BeforeOpen;

            AzureStorageCredentials creds = new AzureStorageCredentials();
            creds.AccountName = account;
            creds.AccountKey = key;
            creds.BlobServiceEndpoint = blobEndpoint;
            creds.QueueServiceEndpoint = queueEndpoint;
            // The endpoints in these credentials are read at call time, for example by
            // RetrieveBlobs, so replacing Credentials later affects subsequent calls.
            Credentials = creds;
        }

        #region PSHost Overrides
        public override PSHostUserInterface UI
        {
            get
            {
                return powershellHostUserInterface;
            }
        }

        public override Version Version
        {
            get
            {
                return new Version(1, 0, 0, 0);
            }
        }

        public override string Name
        {
            get
            {
                return "AzureBlobsAndQueuesPSHost";
            }
        }

        public override Guid InstanceId
        {
            get
            {
                return instanceId;
            }
        }

        public override System.Globalization.CultureInfo CurrentCulture
        {
            get
            {
                // Read from the calling thread on every access rather than captured at
                // construction.
                return System.Threading.Thread.CurrentThread.CurrentCulture;
            }
        }

        public override System.Globalization.CultureInfo CurrentUICulture
        {
            get
            {
                return System.Threading.Thread.CurrentThread.CurrentUICulture;
            }
        }
        #endregion

        #region IAzurePSHost implementation
        /// <summary>
        /// Gets or sets the runspace state of the snapin.
        /// </summary>
        public RunspaceState State
        {
            get { return runspaceState; }
            set { runspaceState = value; }
        }

        /// <summary>
        /// Gets or sets the storage credentials of the snapin
        /// </summary>
        public AzureStorageCredentials Credentials
        {
            get { return storageCredentials; }
            set { storageCredentials = value; }
        }

        /// <summary>
        /// Retrieves all the blob containers of a given storage account.
        /// </summary>
        /// <returns>Object collection representing Blob containers</returns>
        public Collection<AzureBlobContainer> RetrieveBlobContainers()
        {
            //Create a empty collection to hold the query results
            Collection<AzureBlobContainer> capturedBlobContainers = new Collection<AzureBlobContainer>();

            Int32 i = 0;

            ReportProgress("Fetching BLOB containers");

            //Construct a command to get all the blob containers using a cmdlet called get-childitem aliased as dir.
            //dir -path "blob:"
            Command cmdRetrieveBlobContainers = new Command("dir");
            cmdRetrieveBlobContainers.Parameters.Add("Path", BLOBDRIVEMONIKER);
            cmdRetrieveBlobContainers.Parameters.Add("ErrorAction", "SilentlyContinue");

            //Execute the prepared command.
            Collection<PSObject> rawResult = PSHelper.ExecuteCommand(this, cmdRetrieveBlobContainers);

            //Construct a script to determine whether a blob container is private or public.
            //$p = $c.IsPublic()
            string isPublicScript = @"$p = $c.IsPublic()";

            //Iterate through the results to build the content model.
            foreach (PSObject psObject in rawResult)
            {
                //Report the progress
                ReportProgress("Fetching BLOB container properties", ++i);

                AzureBlobContainer container = new AzureBlobContainer(psObject);

                Dictionary<string, object> scriptParameters = new Dictionary<string, object>
                {
                    { "c", container.PSObject },
                    { "p", null },
                };
                // One extra script run per container, so N containers cost N + 1 pipeline
                // executions.
                PSHelper.ExecuteScript(this, isPublicScript, scriptParameters);

                // The script's result is read back from the same dictionary it was given. Unboxing
                // requires a Boolean there; a null left in "p" would throw.
                container.IsPublic = (Boolean)scriptParameters["p"];

                capturedBlobContainers.Add(container);
            }


            return capturedBlobContainers;
        }

        /// <summary>
        /// Retrieves a blob container
        /// </summary>
        /// <param name="containerName"></param>
        /// <returns></returns>
        public AzureBlobContainer RetrieveBlobContainer(string containerName)
        {
            ReportProgress("Fetching BLOB container");

            AzureBlobContainer container = null;

            Command cmdRetrieveContainer = new Command("get-item");
            cmdRetrieveContainer.Parameters.Add("Path", BuildCloudPath(BLOBDRIVEMONIKER, containerName, PATHSEPERATOR));
            // Lookups use SilentlyContinue, so a missing item produces an empty or null result
            // instead of an exception. Callers get null back. Mutating commands use stop, so their
            // errors reach the caller.
            cmdRetrieveContainer.Parameters.Add("ErrorAction", "SilentlyContinue");

            Collection<PSObject> capturedContainers = PSHelper.ExecuteCommand(this, cmdRetrieveContainer);
            if (capturedContainers != null && capturedContainers.Count > 0)
            {
                container = new AzureBlobContainer(capturedContainers[0]);
                Dictionary<string, object> scriptParameters = new Dictionary<string, object> { { "c", container.PSObject }, { "p", null } };
                PSHelper.ExecuteScript(this, @"$p = $c.IsPublic()", scriptParameters);
                // Same IsPublic read-back as in RetrieveBlobContainers; a null result would throw
                // on unboxing.
                container.IsPublic = (Boolean)scriptParameters["p"];
                return container;
            }

            return null;
        }

        /// <summary>
        /// Creates a blob container.
        /// </summary>
        /// <param name="containerName">Name of the blob container</param>
        public void CreateBlobContainer(string containerName, Boolean isPrivate)
        {
            // An empty or null name is rejected before any progress is reported or any command
            // runs.
            if (String.IsNullOrEmpty(containerName))
            {
                throw (new ArgumentException("containerName must be specified"));
            }
            ReportProgress("Creating container");

            Command cmdCreateBlobContainer;

            //For private blob storage use mkdir command
            if (isPrivate)
            {
                //mkdir -path "blob:/Container-Name"
                cmdCreateBlobContainer = new Command("mkdir");
            }
            else//For public blob storage use new-item command with -public switch
            {
                //new-item -public -path "blob:/Container-Name"
                cmdCreateBlobContainer = new Command("new-item");
                // Switch parameter with no value: new-item -Public makes the container public,
                // while mkdir leaves it private.
                cmdCreateBlobContainer.Parameters.Add("Public");
            }

            //Specify the path including which blob container is to be created.
            cmdCreateBlobContainer.Parameters.Add("path", BuildCloudPath(BLOBDRIVEMONIKER, containerName));
            cmdCreateBlobContainer.Parameters.Add("ErrorAction", "stop");

            PSHelper.ExecuteCommand(this, cmdCreateBlobContainer);
        }

        /// <summary>
        /// Uploads the specified file into a blob.
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="blobName"></param>
        /// <param name="fileName"></param>
        public void UploadBlob(string containerName, string blobName, String fileName)
        {
            ReportProgress("Uploading BLOB");
            Command cmdUploadBlob = new Command("copy-cd");
            cmdUploadBlob.Parameters.Add("Path", fileName);
            cmdUploadBlob.Parameters.Add("Destination", BuildCloudPath(BLOBDRIVEMONIKER, containerName, blobName));
            cmdUploadBlob.Parameters.Add("ErrorAction", "stop");

            PSHelper.ExecuteCommand(this, cmdUploadBlob);
        }

        /// <summary>
        /// Uploads the specified directory into a container.
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="localPath"></param>
        public AzureBlobContainer UploadContainer(string localPath, string containerName, Boolean isPrivate)
        {
            ReportProgress("Starting upload");
            DirectoryInfo dirInfo = new DirectoryInfo(localPath);
            FileInfo[] fileInfo;

            //Create a container
            CreateBlobContainer(containerName, isPrivate);
            // This lookup uses SilentlyContinue and may return null. The upload loop does not
            // depend on it.
            AzureBlobContainer capturedBlobContainer = RetrieveBlobContainer(containerName);

            fileInfo = dirInfo.GetFiles("*.*", SearchOption.AllDirectories);
            foreach (var oSubFileInfo in fileInfo)
            {
                // Only the file's own Hidden attribute is checked. Files inside hidden folders are
                // still uploaded unless they are hidden themselves.
                if ((oSubFileInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    string folderPath = oSubFileInfo.DirectoryName;
                    // Strips the upload root from the file's folder, lowercases only that folder
                    // part, and appends "/". For example, with root C:\data, C:\data\Img\a.png
                    // yields "\img/a.png", which BuildCloudPath turns into "/img/a.png". A file
                    // directly under the root yields "/a.png". File names keep their case.
                    folderPath = folderPath.Replace(dirInfo.FullName, string.Empty).ToLowerInvariant() + "/";

                    UploadBlob(containerName, folderPath + oSubFileInfo.Name, oSubFileInfo.FullName);
                    ReportProgress("Uploaded " + oSubFileInfo.Name);
                }
            }
            return capturedBlobContainer;
        }

        /// <summary>
        /// Downloads the specified blobs to the local path.
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="blobs"></param>
        /// <param name="localPath"></param>
        public void DownloadBlobs(string containerName, Collection<AzureBlob> blobs, string localPath)
        {
            AzureBlobContainer container = null;
            ReportProgress("Starting download");

            // A trailing separator is dropped because Url.LocalPath already begins with "/". For
            // example, "C:\out\" plus "/photos" gives "C:\out/photos\", which becomes
            // "C:\out\photos\" after the replace below.
            if (localPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                localPath = localPath.Remove(localPath.Length - 1, 1);
            }

            container = RetrieveBlobContainer(containerName);

            if (container != null)
            {
                string containerFolder = localPath + container.Url.LocalPath + System.IO.Path.DirectorySeparatorChar;
                containerFolder = containerFolder.Replace(@"/", System.IO.Path.DirectorySeparatorChar.ToString());
                DirectoryInfo dirpath = new DirectoryInfo(containerFolder);
                // The container folder is created even when there are no blobs to download.
                dirpath.Create();

                foreach (AzureBlob currentBlob in blobs)
                {
                    // The local file path mirrors the blob's URL path under localPath. Creating
                    // its parent folder first lets nested blob names download into subfolders.
                    string filename = (currentBlob.Url.LocalPath.Replace(@"/", System.IO.Path.DirectorySeparatorChar.ToString()));
                    filename = localPath + filename;

                    // DirectoryInfo.Create does nothing when the folder already exists, so blobs
                    // that share a folder are fine.
                    dirpath = new DirectoryInfo(System.IO.Path.GetDirectoryName(filename));
                    dirpath.Create();

                    Command cmdDownloadBlob = new Command("Copy-cd");
                    // In dev storage the URL path looks like "/acct/photos/a.png". Dropping
                    // accountName.Length + 1 characters leaves "/photos/a.png", so the drive path
                    // becomes "blob:/photos/a.png". The path must begin with "/" + accountName for
                    // the cut to land correctly.
                    cmdDownloadBlob.Parameters.Add("path", BuildCloudPath(BLOBDRIVEMONIKER, usingDevStorage ? currentBlob.Url.LocalPath.Substring(accountName.Length + 1) : currentBlob.Url.LocalPath));
                    cmdDownloadBlob.Parameters.Add("destination", filename);
                    cmdDownloadBlob.Parameters.Add("ErrorAction", "stop");

                    PSHelper.ExecuteCommand(this, cmdDownloadBlob);
                    ReportProgress("Downloaded " + filename);
                }
            }
        }

        /// <summary>
        /// Downloads the specified blob container to the local path
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="path"></param>
        public void DownloadContainer(string containerName, string path)
        {
            AzureBlobContainer container = null;
            ReportProgress("Starting download");
            // Same trailing-separator trim as in DownloadBlobs, so path + LocalPath has a single
            // separator.
            if (path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                path = path.Remove(path.Length - 1, 1);
            }
            container = RetrieveBlobContainer(containerName);

            if (container != null)
            {
                // "*" makes RetrieveBlobs recurse, so every blob in the container is downloaded.
                Collection<AzureBlob> currentContainerBlobs = RetrieveBlobs(containerName, WILDCARDSTRING);
                string folder = path + container.Url.LocalPath + System.IO.Path.DirectorySeparatorChar;
                string containerFolder = folder.Replace(@"/", System.IO.Path.DirectorySeparatorChar.ToString());

                DirectoryInfo dirpath = new DirectoryInfo(containerFolder);
                dirpath.Create();

                foreach (AzureBlob currentBlob in currentContainerBlobs)
                {
                    string filename = (currentBlob.Url.LocalPath.Replace(@"/", System.IO.Path.DirectorySeparatorChar.ToString()));
                    filename = path + filename;

                    dirpath = new DirectoryInfo(System.IO.Path.GetDirectoryName(filename));
                    dirpath.Create();

                    Command cmdDownloadBlob = new Command("Copy-cd");
                    // Same account-segment stripping as in DownloadBlobs; see the worked example
                    // there.
                    cmdDownloadBlob.Parameters.Add("path", BuildCloudPath(BLOBDRIVEMONIKER, usingDevStorage ? currentBlob.Url.LocalPath.Substring(accountName.Length + 1) : currentBlob.Url.LocalPath));
                    cmdDownloadBlob.Parameters.Add("destination", filename);
                    cmdDownloadBlob.Parameters.Add("ErrorAction", "stop");

                    PSHelper.ExecuteCommand(this, cmdDownloadBlob);
                    ReportProgress("Downloaded " + filename);
                }
            }
        }

        /// <summary>
        /// Retrieves the blob with the specified name, or all blobs below it when the name ends with a wildcard.
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="blobName"></param>
        /// <returns></returns>
        public Collection<AzureBlob> RetrieveBlobs(string containerName, string blobName)
        {
            //Create a empty collection to hold the query results
            Collection<AzureBlob> capturedBlobs = new Collection<AzureBlob>();

            //If the retrieve is for a wildcard, then recurse when executing the retrieve command.
            bool recurse = blobName.EndsWith(WILDCARDSTRING, StringComparison.Ordinal);
            ReportProgress("Fetching BLOBs");

            Command cmdRetrieveBlob;
            if (!recurse)
            {
                //Construct a command to retrieve a single blob using a cmdlet called get-item.
                //get-item -path "blob:/container/blob1.txt"
                cmdRetrieveBlob = new Command("get-item");
                cmdRetrieveBlob.Parameters.Add("Path", BuildCloudPath(BLOBDRIVEMONIKER, containerName, blobName));
            }
            else
            {
                //Construct a command to retrieve multiple blobs using a cmdlet called get-childitem.
                //get-childitem -path "blob:/container" *.*
                cmdRetrieveBlob = new Command("get-childitem");
                cmdRetrieveBlob.Parameters.Add("Path", BuildCloudPath(BLOBDRIVEMONIKER, containerName, blobName));
                cmdRetrieveBlob.Parameters.Add("Recurse");
            }
            //Set the error action to SilentlyContinue
            //so that any error messages for non-existing blobs are not displayed.
            cmdRetrieveBlob.Parameters.Add("ErrorAction", "SilentlyContinue");

            //Execute the command
            Collection<PSObject> retrieveBlobResult = PSHelper.ExecuteCommand(this, cmdRetrieveBlob);

            if (retrieveBlobResult != null)
            {
                //Report the progress
                ReportProgress("Fetching BLOB properties");
                //If the result is non-empty
                AzureBlobContainer container = RetrieveBlobContainer(containerName);
                foreach (PSObject psObject in retrieveBlobResult)
                {
                    //Work around to ignore the PowerShell formatter data
                    if (psObject.TypeNames != null && psObject.TypeNames.Count > 0)
                    {
                        string typeName = psObject.TypeNames[0];
                        if (typeName.EndsWith(BLOBTYPENAME, StringComparison.OrdinalIgnoreCase))
                        {
                            //for dev storage '/account-name' needs to be added to the url
                            if (usingDevStorage)
                            {
                                // The dev storage base URI gets "/" + accountName appended, so
                                // blob URLs carry the account as their first path segment. The
                                // download and delete paths later strip that segment again.
                                capturedBlobs.Add(new AzureBlob(container, psObject, new Uri(Credentials.BlobServiceEndpoint + "/" + accountName)));
                            }
                            else
                            {
                                capturedBlobs.Add(new AzureBlob(container, psObject, Credentials.BlobServiceEndpoint));
                            }
                        }
                    }
                }
            }
            return capturedBlobs;
        }

        /// <summary>
        /// Deletes a blob container.
        /// </summary>
        /// <param name="containerName"></param>
        public void DeleteBlobContainer(string containerName)
        {
            ReportProgress("Deleting container");

            //Construct a command to delete a container called rd.
            //rd -path "blob:/ContainerName" -force
            Command cmdDeleteContainer = new Command("rd");
            cmdDeleteContainer.Parameters.Add("path", BuildCloudPath(BLOBDRIVEMONIKER, containerName));
            cmdDeleteContainer.Parameters.Add("force");
            cmdDeleteContainer.Parameters.Add("ErrorAction", "SilentlyContinue");

            PSHelper.ExecuteCommand(this, cmdDeleteContainer);
        }

        /// <summary>
        /// Deletes a blob
        /// </summary>
        /// <param name="blobName"></param>
        public void DeleteBlob(String blobName)
        {
            ReportProgress("Deleting BLOB");

            //Construct a command to delete a blob using a cmdlet called del as shown below.
            //del -path "blob:/container/blob1.txt"
            Command cmdDeleteBlob = new Command("del");

            if (usingDevStorage)
            {
                if (blobName.StartsWith(@"/" + accountName, StringComparison.OrdinalIgnoreCase))
                {
                    // Removes "/" + accountName, matched case-insensitively, so the path starts at
                    // the container segment. A name without that prefix is passed on unchanged.
                    blobName = blobName.Remove(0, accountName.Length + 1);
                }
            }
            cmdDeleteBlob.Parameters.Add("Path", BuildCloudPath(BLOBDRIVEMONIKER, blobName));
            cmdDeleteBlob.Parameters.Add("ErrorAction", "Stop");

            PSHelper.ExecuteCommand(this, cmdDeleteBlob);
        }
        #endregion

        #region Queue methods
        /// <summary>
        /// Creates a queue according to a specified name
        /// </summary>
        /// <param name="queueName"></param>
        public AzureQueue CreateQueue(string queueName)
        {
            ReportProgress("Creating queue");
            Command cmdCreateQueue = new Command("new-item");
            cmdCreateQueue.Parameters.Add("path", BuildCloudPath(QUEUEDRIVEMONIKER, queueName));
            cmdCreateQueue.Parameters.Add("ErrorAction", "stop");
            Collection<PSObject> createQueueResult = PSHelper.ExecuteCommand(this, cmdCreateQueue);
            // Any non-null result, even an empty one, triggers a fresh lookup. That lookup can
            // itself return null.
            if (createQueueResult != null)
            {
                return RetrieveQueue(queueName);
            }
            return null;
        }

        /// <summary>
        /// Retrieves a queue according to a specified name
        /// </summary>
        /// <param name="queueName"></param>
        /// <returns></returns>
        public AzureQueue RetrieveQueue(string queueName)
        {
            AzureQueue capturedQueue = null;
            ReportProgress("Retrieving queue");

            Command cmdRetrieveAQueue = new Command("get-item");
            cmdRetrieveAQueue.Parameters.Add("Path", BuildCloudPath(QUEUEDRIVEMONIKER, queueName));
            cmdRetrieveAQueue.Parameters.Add("ErrorAction", "SilentlyContinue");

            Collection<PSObject> queueResult = PSHelper.ExecuteCommand(this, cmdRetrieveAQueue);

            if (queueResult != null && queueResult.Count > 0)
            {
                //construct a script to get the approximate message count
                string queueLengthScript = @"$s = $q.ApproximateMessageCount";
                //cast the result to a Queue object
                AzureQueue queue = new AzureQueue(queueResult[0]);
                ReportProgress("Fetching queue properties");

                Dictionary<string, object> scriptParameters = new Dictionary<string, object>();
                // Seeded with 0 so the ToString below has a value even if the script leaves "s"
                // untouched. The count is parsed with invariant culture.
                scriptParameters.Add("s", 0);
                scriptParameters.Add("q", queue.PSObject);

                PSHelper.ExecuteScript(this, queueLengthScript, scriptParameters);
                queue.Length = Convert.ToInt32(scriptParameters["s"].ToString(), CultureInfo.InvariantCulture);
                capturedQueue = queue;
            }
            return capturedQueue;
        }

        /// <summary>
        /// Retrieves all of the queues for a storage account
        /// </summary>
        /// <returns>list of azure queues</returns>
        public Collection<AzureQueue> RetrieveQueues()
        {
            //cerate an empty collection to hold the result
            Collection<AzureQueue> capturedQueues = new Collection<AzureQueue>();
            ReportProgress("Fetching queues");
            Command cmdRetrieveQueues = new Command("get-item");
            // Lists every queue through the "queue:*" wildcard. Unlike the single-queue lookups,
            // errors here stop and propagate.
            cmdRetrieveQueues.Parameters.Add("path", BuildCloudPath(QUEUEDRIVEMONIKER, WILDCARDSTRING));
            cmdRetrieveQueues.Parameters.Add("ErrorAction", "stop");
            Collection<PSObject> rawResult = PSHelper.ExecuteCommand(this, cmdRetrieveQueues);

            //construct a script to get the approximate message count
            string queueLengthScript = @"$s = $q.ApproximateMessageCount";
            //iterate through the result to build the conent model and populate the approximate messsage count
            Int32 i = 0;
            foreach (PSObject psObject in rawResult)
            {
                AzureQueue queue = new AzureQueue(psObject);
                ReportProgress("Fetching queue properties", ++i);
                Dictionary<string, object> scriptParameters = new Dictionary<string, object>();
                scriptParameters.Add("s", 0);
                scriptParameters.Add("q", queue.PSObject);

                PSHelper.ExecuteScript(this, queueLengthScript, scriptParameters);
                queue.Length = Convert.ToInt32(scriptParameters["s"].ToString(), CultureInfo.InvariantCulture);
                capturedQueues.Add(queue);
            }
            return capturedQueues;
        }

        /// <summary>
        /// Deletes a queue according to a specified name
        /// </summary>
        /// <param name="queueName"></param>
        public void DeleteQueue(string queueName)
        {
            ReportProgress("Deleting queue");
            //construct a command to delete a queue using a cmlet called del as shown below
            Command cmdDeleteQueue = new Command("del");
            cmdDeleteQueue.Parameters.Add("path", BuildCloudPath(QUEUEDRIVEMONIKER, queueName));
            cmdDeleteQueue.Parameters.Add("confirm");
            cmdDeleteQueue.Parameters.Add("ErrorAction", "stop");
            PSHelper.ExecuteCommand(this, cmdDeleteQueue);
        }

        /// <summary>
        /// Clears the content of a specified queue; leaves the queue intact
        /// </summary>
        /// <param name="queueName"></param>
        public void PurgeQueue(string queueName)
        {
            ReportProgress("Purging queue");
            Command cmdClearQueueContents = new Command("clear-item");
            cmdClearQueueContents.Parameters.Add("Path", BuildCloudPath(QUEUEDRIVEMONIKER, queueName));
            cmdClearQueueContents.Parameters.Add("ErrorAction", "stop");
            PSHelper.ExecuteCommand(this, cmdClearQueueContents);
        }

        /// <summary>
        /// Lists up to the specified number of the first messages on the queue
        /// </summary>
        /// <param name="queueName"></param>
        /// <param name="maxMessages"></param>
        /// <param name="getContent"></param>
        /// <returns></returns>
        public Collection<AzureMessage> PeekMessages(string queueName, int maxMessages, Boolean getContent)
        {
            Collection<AzureMessage> capturedMessages = new Collection<AzureMessage>();
            ReportProgress("Peeking queue messages");

            //check for queue length
            Command cmdRetrieveAQueue = new Command("get-item");
            cmdRetrieveAQueue.Parameters.Add("Path", BuildCloudPath(QUEUEDRIVEMONIKER, queueName));
            cmdRetrieveAQueue.Parameters.Add("ErrorAction", "SilentlyContinue");
            Collection<PSObject> queueResult = PSHelper.ExecuteCommand(this, cmdRetrieveAQueue);

            ReportProgress("Getting message properties");
            if (queueResult != null && queueResult.Count > 0)
            {
                //construct a script to peek 
                string peekMessagesScript = @"$q.PeekMessages(" + maxMessages.ToString(CultureInfo.InvariantCulture) + ")";

                Dictionary<string, object> scriptParameters = new Dictionary<string, object>();
                scriptParameters.Add("q", queueResult[0]);

                queueResult = PSHelper.ExecuteScript(this, peekMessagesScript, scriptParameters);

                //construct a script to get the message content
                if (queueResult != null && queueResult.Count > 0)
                {
                    peekMessagesScript = @"$content = $message.AsString";
                    Int32 i = 0;
                    foreach (PSObject psObject in queueResult)
                    {
                        if (psObject != null)
                        {
                            AzureMessage message = new AzureMessage(psObject);
                            if (getContent)
                            {
                                // Content progress is counted only for messages whose content is
                                // fetched, and it is throttled to every tenth.
                                ReportProgress("Getting message content", ++i);
                                scriptParameters = new Dictionary<string, object>();
                                scriptParameters.Add("message", message.PSObject);
                                // Seeded with an empty string so ToString has a value if the
                                // script does not set "content".
                                scriptParameters.Add("content", String.Empty);

                                // Reassigning queueResult does not disturb the foreach, which
                                // keeps enumerating the peek results it started with.
                                queueResult = PSHelper.ExecuteScript(this, peekMessagesScript, scriptParameters);
                                if (queueResult != null)
                                {
                                    message.ContentAsString = scriptParameters["content"].ToString();
                                }
                            }
                            capturedMessages.Add(message);
                        }
                    }
                }
            }

            return capturedMessages;
        }

        /// <summary>
        /// Adds a new message to the queue
        /// </summary>
        /// <param name="queueName"></param>
        /// <param name="message"></param>
        /// <returns>bool</returns>
        public bool CreateMessage(string queueName, string message)
        {
            ReportProgress("Creating message");

            Command cmdRetrieveAQueue = new Command("get-item");
            cmdRetrieveAQueue.Parameters.Add("Path", BuildCloudPath(QUEUEDRIVEMONIKER, queueName));
            cmdRetrieveAQueue.Parameters.Add("ErrorAction", "SilentlyContinue");
            Collection<PSObject> queueResult = PSHelper.ExecuteCommand(this, cmdRetrieveAQueue);

            if (queueResult != null && queueResult.Count > 0)
            {
                //construct a script to add a message
                string addMessageScript = @"$q.AddMessage($m)";

                Dictionary<string, object> scriptParameters = new Dictionary<string, object>();
                scriptParameters.Add("q", queueResult[0]);
                scriptParameters.Add("m", message);

                queueResult = PSHelper.ExecuteScript(this, addMessageScript, scriptParameters);

                if (queueResult != null && queueResult.Count > 0)
                {
                    // True only when the script's first output equals boolean true. An empty
                    // result or a missing queue falls through to false.
                    return queueResult[0].Equals(true);
                }
            }

            return false;
        }

        #endregion

        #region Not used PSHost overrides
        public override void SetShouldExit(int exitCode)
        {
        }

        public override void EnterNestedPrompt()
        {
            throw new NotImplementedException();
        }

        public override void ExitNestedPrompt()
        {
            throw new NotImplementedException();
        }

        public override void NotifyBeginApplication()
        {
            throw new NotImplementedException();
        }

        public override void NotifyEndApplication()
        {
            throw new NotImplementedException();
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Matches the runspace StateChanged handler signature and copies the reported state into
        /// State.
        /// </summary>
        internal void RunspaceStateChanged(object sender, RunspaceStateEventArgs e)
        {
            State = e.RunspaceStateInfo.State;
        }

        /// <summary>
        /// Joins the segments onto the moniker with "/" between them. No separator is added after
        /// the moniker or after the last segment, and platform separators inside a segment become
        /// "/". For example, ("blob:", "photos", "2009\a.png") gives "blob:photos/2009/a.png", and
        /// a segment that already starts with "/" gives "blob:/photos/a.png". With no segments,
        /// only the moniker is returned. The segments are rewritten in place in the array passed
        /// in.
        /// </summary>
        private static string BuildCloudPath(string moniker, params string[] pathSegments)
        {
            string pathName = moniker;

            for (int i = 0; i < pathSegments.Length; i++)
            {
                pathSegments[i] = pathSegments[i].Replace(System.IO.Path.DirectorySeparatorChar.ToString(), "/");
                pathName += pathSegments[i];

                if (i < pathSegments.Length - 1)
                {
                    pathName += "/";
                }
            }
            return pathName;
        }

        /// <summary>
        /// Releases the resources acquired by this instance of the class.   
        /// </summary>
        /// <param name="disposing">Indicates whether this method has been called by an 
        /// user's explicit call (true) or if it is called by System.Object's finalizer.</param>
        private void Dispose(bool disposing)
        {
            // Only the first call flips the flag; later calls do nothing.
            if (!disposed)
            {
                disposed = true;
            }
        }

        private void ReportProgress(string message)
        {
            if (OnProgress != null)
            {
                OnProgress(message);
            }
        }

        /// <summary>
        /// Throttled overload: the message goes out only when count is a multiple of 10. Callers
        /// pre-increment from 0, so the first report comes at item 10, and a list of 9 items
        /// reports nothing here.
        /// </summary>
        private void ReportProgress(string message, int count)
        {
            if (count % 10 == 0)
            {
                if (OnProgress != null)
                {
                    OnProgress(message + " ... " + count.ToString(CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
