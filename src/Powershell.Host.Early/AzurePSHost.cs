namespace Microsoft.Samples.WindowsAzureMmc.Powershell.Host
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Management.Automation;
    using System.Management.Automation.Host;
    using System.Management.Automation.Runspaces;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Threading;
    using Microsoft.Samples.WindowsAzureMmc.Model;
    using Microsoft.Samples.WindowsAzureMmc.Model.Storage;

    /// <summary>
    /// Hosts PowerShell and the common utilities for talking to Windows Azure Storage
    /// </summary>
    public class AzurePSHost : PSHost, IAzurePSHost, IDisposable
    {
        /// <summary>
        /// Drive names used when creating the PowerShell drives in Initialize. The matching
        /// monikers below prefix every path built by BuildCloudPath.
        /// </summary>
        private const string QUEUEDRIVENAME = "queue";
        private const string QUEUEDRIVEMONIKER = "queue:";
        private const string BLOBDRIVENAME = "blob";
        private const string BLOBDRIVEMONIKER = "blob:";
        private const string PATHSEPERATOR = "/";
        private const string WILDCARDSTRING = "*";
        private const string FOLDERTYPENAME = ".FolderInfo";
        /// <summary>
        /// Items are recognised as blobs when their first type name ends with this suffix, compared
        /// case-insensitively.
        /// </summary>
        private const string BLOBTYPENAME = ".BlobInfo";

        private Guid instanceId = Guid.NewGuid();
        private PSHostUserInterface powershellHostUserInterface;
        private Runspace runspace;
        private string accountName;
        private Uri blobEndpoint;
        private bool disposed;
        private bool usingDevStorage;
        private ProgressEventHandler onProgress;
        private RunspaceState state;

        /// <summary>
        /// Initializes a new instance of the AzurePSHost class PowerShell execution environment
        /// </summary>
        /// <param name="account">the account name to connect to</param>
        /// <param name="key">the base-64 encoded key of the target account</param>
        /// <param name="isLocal">A value indicating whether this is a dev storage account</param>
        /// <param name="blobEndpoint">the base address of the blob service</param>
        /// <param name="queueEndpoint">the base address of the queue service</param>
        /// <param name="ui">PSHost specific user interface implementation</param>
        public AzurePSHost(
            string account,
            string key,
            bool isLocal,
            Uri blobEndpoint,
            Uri queueEndpoint,
            PSHostUserInterface ui)
        {
            this.powershellHostUserInterface = ui;
            this.accountName = account;
            this.blobEndpoint = blobEndpoint;
            this.usingDevStorage = isLocal;
            // State starts as BeforeOpen and is then kept current by RunspaceStateChanged.
            this.State = RunspaceState.BeforeOpen;

            // If setup fails part way, the host is disposed before the original exception is
            // rethrown.
            try
            {
                this.Initialize(account, key, blobEndpoint, queueEndpoint);
            }
            catch
            {
                this.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Event hanlder for controling the progress message displayed to the user
        /// </summary>
        public event ProgressEventHandler OnProgress
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.onProgress += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.onProgress -= value; }
        }

        /// <summary>
        /// Gets the runspace UI wrapper instance associated with this host
        /// </summary>
        public override PSHostUserInterface UI
        {
            get { return this.powershellHostUserInterface; }
        }

        /// <summary>
        /// Gets the version of the host
        /// </summary>
        public override Version Version
        {
            get { return new Version(1, 0, 0, 0); }
        }

        /// <summary>
        /// Gets the name of the implementation
        /// </summary>
        public override string Name
        {
            get { return "AzureBlobsAndQueuesPSHost"; }
        }

        /// <summary>
        /// Gets the current culture information
        /// </summary>
        public override System.Globalization.CultureInfo CurrentCulture
        {
            get { return Thread.CurrentThread.CurrentCulture; }
        }

        /// <summary>
        /// Gets the current UI culture information
        /// </summary>
        public override System.Globalization.CultureInfo CurrentUICulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
        }

        /// <summary>
        /// Gets or sets the state of the runspace
        /// </summary>
        public RunspaceState State
        {
            get { return this.state; }
            set { this.state = value; }
        }

        /// <summary>
        /// Gets the instance unique ID
        /// </summary>
        public override System.Guid InstanceId
        {
            get { return this.instanceId; }
        }

        /// <summary>
        /// Initializes runspace and opens up queue and blob powershell drives
        /// </summary>
        /// <param name="account">the account name to connect to</param>
        /// <param name="key">the base-64 encoded key of the target account to sign requests</param>
        /// <param name="blobServiceEndpoint">the base address of the blob service</param>
        /// <param name="queueServiceEndpoint">the base address of the queue service</param>
        public void Initialize(string account, string key, Uri blobServiceEndpoint, Uri queueServiceEndpoint)
        {
            // Create and open the runspace
            this.runspace = RunspaceFactory.CreateRunspace(this);
            // The handler is attached before Open, so the state changes that happen while opening
            // are recorded in State.
            this.runspace.StateChanged += new EventHandler<RunspaceStateEventArgs>(this.RunspaceStateChanged);
            this.runspace.Open();

            // Load and initialize the cloud drive snapin
            PSSnapInException ex;
            // The snap-in must be loaded before the drive scripts below run, because they use its
            // BlobDrive and QueueDrive providers.
            this.runspace.RunspaceConfiguration.AddPSSnapIn("CloudDriveSnapin", out ex);

            // copy to secure string
            SecureString secureKey = new SecureString();
            // PSCredential takes the key only as a SecureString, so it is copied in one character
            // at a time. An empty key gives an empty SecureString.
            foreach (char c in key)
            {
                secureKey.AppendChar(c);
            }

            PSCredential creds = new PSCredential(account, secureKey);

            // New-PSDrive -psprovider "BlobDrive" -root "http://$accountName.queue.core.windows.net" -name "queue" -cred $cred
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                // Global scope keeps both drives available to every later pipeline in this
                // runspace. With ErrorAction stop, a failed drive makes Invoke throw, and the
                // constructor then disposes the host.
                const string ScriptFormat = "new-psdrive -psprovider \"{0}\" -root \"{1}\" -name \"{2}\" -cred $cred -scope \"global\" -ErrorAction stop";
                pipeLine.Commands.AddScript(string.Format(CultureInfo.InvariantCulture, ScriptFormat, "BlobDrive", blobServiceEndpoint, AzurePSHost.BLOBDRIVENAME));
                pipeLine.Commands.AddScript(string.Format(CultureInfo.InvariantCulture, ScriptFormat, "QueueDrive", queueServiceEndpoint, AzurePSHost.QUEUEDRIVENAME));
                // $cred is read when the scripts execute, so it only has to be set before Invoke,
                // not before AddScript.
                this.runspace.SessionStateProxy.SetVariable("cred", creds);
                pipeLine.Invoke();
            }
        }

        #region BLOBS
        /// <summary>
        /// Returns a list of blob containers in the storage account
        /// </summary>
        /// <returns>a collection of blob containers</returns>
        public Collection<AzureBlobContainer> RetrieveBlobContainers()
        {
            Collection<PSObject> results = null;
            Collection<AzureBlobContainer> containers = new Collection<AzureBlobContainer>();
            int count = 0;

            this.ReportProgress("Fetching BLOB containers"); // Fetching blob containers...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command dirCommand = new Command("dir");
                dirCommand.Parameters.Add("Path", AzurePSHost.BLOBDRIVEMONIKER);
                // SilentlyContinue means a listing failure returns an empty collection instead of
                // throwing.
                dirCommand.Parameters.Add("ErrorAction", "SilentlyContinue");

                pipeLine.Commands.Add(dirCommand); // dir <containers absolute path>
                results = pipeLine.Invoke();

                if (results != null)
                {
                    foreach (PSObject item in results)
                    {
                        containers.Add(new AzureBlobContainer(item));
                    }
                }
            }

            // Now fetch the properties, we don't fetch these on the original query
            // since it makes so many queries to the service if we fetch everything
            // in one go, and we don't need these till we click on a container
            foreach (AzureBlobContainer container in containers)
            {
                // The counted overload reports only every tenth container.
                this.ReportProgress("Fetching BLOB container properties", ++count);
                using (Pipeline pipeLine = this.runspace.CreatePipeline())
                {
                    const string Script = "$p = $c.IsPublic()";
                    this.runspace.SessionStateProxy.SetVariable("c", container.PSObject);
                    // $p is cleared first so that a value left over from the previous container is
                    // not read back. If the script does not assign $p, the bool cast throws.
                    this.runspace.SessionStateProxy.SetVariable("p", null);
                    pipeLine.Commands.AddScript(Script);
                    pipeLine.Invoke();
                    container.IsPublic = (bool)this.runspace.SessionStateProxy.GetVariable("p");
                }
            }

            return containers;
        }

        /// <summary>
        /// Returns a blob container object
        /// </summary>
        /// <param name="containerName">the name of the target container</param>
        /// <returns>a blob container</returns>
        public AzureBlobContainer RetrieveBlobContainer(string containerName)
        {
            Collection<PSObject> results = null;

            this.ReportProgress("Fetching BLOB container"); // Fetching blob container...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command getContainerCommand = new Command("get-item");
                getContainerCommand.Parameters.Add("Path", BuildCloudPath(AzurePSHost.BLOBDRIVEMONIKER, containerName, PATHSEPERATOR));
                // A missing container produces no results rather than an exception, so this method
                // returns null.
                getContainerCommand.Parameters.Add("ErrorAction", "SilentlyContinue");

                pipeLine.Commands.Add(getContainerCommand); // Get-Item <container absolute path>
                results = pipeLine.Invoke();
            }

            // fetch properties
            if (results != null && results.Count > 0)
            {
                using (Pipeline pipeLine = this.runspace.CreatePipeline())
                {
                    const string Script = "$p = $c.IsPublic()";
                    // IsPublic is asked of the PowerShell item itself, and the answer is copied
                    // onto the new model object.
                    this.runspace.SessionStateProxy.SetVariable("c", results[0]);
                    this.runspace.SessionStateProxy.SetVariable("p", null);
                    pipeLine.Commands.AddScript(Script);
                    pipeLine.Invoke();

                    // this is hoaky, we can't get the results from the item, it doesn't seem
                    // to roundtrip, we have to ask the item the question and then update the local copy instead
                    AzureBlobContainer container = new AzureBlobContainer(results[0]);
                    container.IsPublic = (bool)this.runspace.SessionStateProxy.GetVariable("p");
                    return container;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a new blob container
        /// </summary>
        /// <param name="containerName">the name of the target container</param>
        /// <param name="isPrivate">A value indicating whether or not the container will be public</param>
        /// <returns>a blob container</returns>
        public AzureBlobContainer CreateBlobContainer(string containerName, bool isPrivate)
        {
            Collection<PSObject> results = null;

            // Checked before any pipeline runs, so an empty name never reaches the provider.
            if (string.IsNullOrEmpty(containerName))
            {
                throw new ArgumentException("containerName must be specified");
            }

            this.ReportProgress("Creating container"); // Creating container...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command makeDirCommand = null;
                if (isPrivate)
                {
                    // Private containers are created with mkdir. Public ones go through new-item,
                    // because only that command carries the Public switch.
                    makeDirCommand = new Command("mkdir"); // Greedy, always make a cloud location if possible
                }
                else
                {
                    // mkdir doesn't have an option for making a public container
                    makeDirCommand = new Command("new-item");
                    makeDirCommand.Parameters.Add("Public");
                }

                makeDirCommand.Parameters.Add("path", BuildCloudPath(AzurePSHost.BLOBDRIVEMONIKER, containerName));
                // With ErrorAction stop, an existing or invalid container makes Invoke throw
                // instead of returning.
                makeDirCommand.Parameters.Add("ErrorAction", "stop");

                pipeLine.Commands.Add(makeDirCommand); // mkdir <container absolute path>
                results = pipeLine.Invoke();
            }

            if (results != null)
            {
                // The container is fetched again so the returned object carries IsPublic as
                // reported by the service.
                return this.RetrieveBlobContainer(containerName);
            }

            return null;
        }

        /// <summary>
        /// Uploads a file to a target container/blob
        /// </summary>
        /// <param name="containerName">the name of the target container</param>
        /// <param name="blobName">the name of the blob to create</param>
        /// <param name="fileName">the file to upload</param>
        /// <returns>the AzureBlob defining the uploaded object</returns>
        public AzureBlob UploadBlob(string containerName, string blobName, string fileName)
        {
            this.ReportProgress("Uploading BLOB"); // Uploading blob...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command copyCommand = new Command("copy-cd");
                copyCommand.Parameters.Add("Path", fileName);
                copyCommand.Parameters.Add("Destination", BuildCloudPath(AzurePSHost.BLOBDRIVEMONIKER, containerName, blobName));
                copyCommand.Parameters.Add("ErrorAction", "stop");

                pipeLine.Commands.Add(copyCommand); // copy-cd <localpath> <cloudpath>
                pipeLine.Invoke();
            }

            // The upload produces no item, so the blob is listed again by name. The result is null
            // if that lookup finds nothing.
            Collection<AzureBlob> blobs = this.RetrieveBlobs(containerName, blobName);
            if (blobs.Count > 0)
            {
                return blobs[0];
            }

            return null;
        }

        /// <summary>
        /// Uploads a folder of files and subfolders to a blob container.
        /// Blob names will be of the form [subfolder1/file1.ext|subfolder2/file2.ext]
        /// Upload ignores hidden files.
        /// </summary>
        /// <param name="localPath">The local path to upload from</param>
        /// <param name="containerName">the name of the target container</param>
        /// <param name="isPrivate">A value indicating whether or not to make the container private</param>
        /// <returns>the AzureBlobContainer object defining the uploaded container</returns>
        public AzureBlobContainer UploadContainer(string localPath, string containerName, bool isPrivate)
        {
            AzureBlobContainer container = null;
            this.ReportProgress("Starting upload"); // Starting upload...

            DirectoryInfo localDir = new DirectoryInfo(localPath);

            // The container is created first. If that throws, for example because the container
            // already exists, no file is uploaded.
            container = this.CreateBlobContainer(containerName, isPrivate);
            // The search includes all subfolders, so nested files become blobs with folder-style
            // names.
            FileInfo[] files = localDir.GetFiles("*.*", SearchOption.AllDirectories);
            foreach (FileInfo localFile in files)
            {
                // don't upload hidden files
                bool isFileHidden = (localFile.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
                if (!isFileHidden)
                {
                    string blobName = localFile.DirectoryName;
                    blobName = blobName.Replace(localDir.FullName, string.Empty).ToLowerInvariant() + AzurePSHost.PATHSEPERATOR;
                    this.UploadBlob(containerName, blobName + localFile.Name, localFile.FullName);
                    this.ReportProgress("Uploaded " + localFile.Name); // Uploaded...
                }
            }

            return container;
        }

        /// <summary>
        /// Downloads one or more blobs from the target container in a container 
        /// to a filesystem folder
        /// </summary>
        /// <param name="containerName">the container name to retrieve blobs from</param>
        /// <param name="blobs">the collection of blobs to download</param>
        /// <param name="localPath">the target local root folder for the downloaded blobs</param>
        public void DownloadBlobs(string containerName, Collection<AzureBlob> blobs, string localPath)
        {
            AzureBlobContainer container = null;

            this.ReportProgress("Starting download"); // Starting download...
            
            // A trailing separator is dropped because the URL paths appended below start with "/".
            // For example, "C:\dl\" becomes "C:\dl".
            if (localPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                localPath = localPath.Remove(localPath.Length - 1, 1);
            }

            // get container object, then create local container folder
            container = this.RetrieveBlobContainer(containerName);
            if (container != null)
            {
                // The container's URL path is appended and its slashes converted. Root "C:\dl" and
                // path "/c1" give "C:\dl\c1\".
                string destinationFolderPath = localPath + container.Url.LocalPath + Path.DirectorySeparatorChar;
                destinationFolderPath = destinationFolderPath.Replace(AzurePSHost.PATHSEPERATOR, Path.DirectorySeparatorChar.ToString());
                DirectoryInfo localDir = new DirectoryInfo(destinationFolderPath);

                // ensure root container folder exists before copying in items
                localDir.Create();

                // for each blob, create folder structure if necessary before downloading
                foreach (AzureBlob blob in blobs)
                {
                    // this is the container folder structure added to localPath which is our eventual root local folder
                    string destinationPath = blob.Url.LocalPath.Replace(AzurePSHost.PATHSEPERATOR, Path.DirectorySeparatorChar.ToString());
                    destinationPath = localPath + destinationPath;
                    // The blob's parent folder is created first. Create does nothing if the folder
                    // already exists.
                    localDir = new DirectoryInfo(Path.GetDirectoryName(destinationPath));

                    localDir.Create();

                    using (Pipeline pipeLine = this.runspace.CreatePipeline())
                    {
                        Command copyCommand = new Command("Copy-cd");
                        copyCommand.Parameters.Add(
                            "path", 
                            BuildCloudPath(
                                AzurePSHost.BLOBDRIVEMONIKER, 
                                this.usingDevStorage ? blob.Url.LocalPath.Substring(AzurePSHost.PATHSEPERATOR.Length + this.accountName.Length) : blob.Url.LocalPath));
                        copyCommand.Parameters.Add("destination", destinationPath);
                        // Any failed copy throws and ends the loop, so blobs after it are not
                        // downloaded.
                        copyCommand.Parameters.Add("ErrorAction", "stop");

                        // Copy-cd <cloud path to blob> <local path for blob]
                        pipeLine.Commands.Add(copyCommand);
                        pipeLine.Invoke();
                        this.ReportProgress("Downloaded " + destinationPath); // Downloaded...
                    }
                }
            }
        }

        /// <summary>
        /// Downloads all the blobs in a container to the file system folder specified by path
        /// </summary>
        /// <param name="containerName">the container name to retrieve blobs from</param>
        /// <param name="path">the local root path to download the contents to</param>
        public void DownloadContainer(string containerName, string path)
        {
            AzureBlobContainer container = null;

            string progressMessage = "Starting download"; // Starting download...
            this.ReportProgress(progressMessage);

            // Trimmed for the same reason as in DownloadBlobs: the appended URL paths start with
            // "/".
            if (path.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                path = path.Remove(path.Length - 1, 1);
            }

            // get container and blob objects, then create local container folder
            container = this.RetrieveBlobContainer(containerName);
            if (container != null)
            {
                // "*" makes RetrieveBlobs list the container recursively, so every blob in it is
                // downloaded.
                Collection<AzureBlob> blobs = this.RetrieveBlobs(containerName, AzurePSHost.WILDCARDSTRING);
                string destinationFolderPath = path + container.Url.LocalPath + Path.DirectorySeparatorChar;
                destinationFolderPath = destinationFolderPath.Replace(AzurePSHost.PATHSEPERATOR, Path.DirectorySeparatorChar.ToString());
                DirectoryInfo localDir = new DirectoryInfo(destinationFolderPath);

                // ensure root container folder exists before copying in items
                localDir.Create();

                // for each blob, create folder structure if necessary before downloading
                foreach (AzureBlob blob in blobs)
                {
                    // this is the container folder structure added to path which is our eventual root local folder
                    string destinationPath = blob.Url.LocalPath.Replace(AzurePSHost.PATHSEPERATOR, Path.DirectorySeparatorChar.ToString());
                    destinationPath = path + destinationPath;
                    // The parent folder of each blob must exist before Copy-cd writes into it.
                    localDir = new DirectoryInfo(Path.GetDirectoryName(destinationPath));

                    // ensure the folder exists for our destination path
                    localDir.Create();

                    using (Pipeline pipeLine = this.runspace.CreatePipeline())
                    {
                        Command copyCommand = new Command("Copy-cd");
                        copyCommand.Parameters.Add(
                            "path", 
                            BuildCloudPath(
                                AzurePSHost.BLOBDRIVEMONIKER, 
                                this.usingDevStorage ? blob.Url.LocalPath.Substring(AzurePSHost.PATHSEPERATOR.Length + this.accountName.Length) : blob.Url.LocalPath));
                        copyCommand.Parameters.Add("destination", destinationPath);
                        copyCommand.Parameters.Add("ErrorAction", "stop");

                        // Copy-cd <cloud path to blob> <local path for blob]
                        pipeLine.Commands.Add(copyCommand);
                        pipeLine.Invoke();
                        this.ReportProgress("Downloaded " + destinationPath); // Downloaded...
                    }
                }
            }
        }

        /// <summary>
        /// Returns a list of blobs in a container.  blobName can be "*" for all blobs
        /// or a virtual directory for only those blobs
        /// </summary>
        /// <param name="containerName">the name of the target container to search</param>
        /// <param name="blobName">the target blob to retrieve</param>
        /// <returns>a collection of AzureBlobs</returns>
        public Collection<AzureBlob> RetrieveBlobs(string containerName, string blobName)
        {
            Collection<PSObject> results = null;
            Collection<AzureBlob> blobs = new Collection<AzureBlob>();

            bool isWildCard = blobName.EndsWith(WILDCARDSTRING, StringComparison.OrdinalIgnoreCase);

            this.ReportProgress("Fetching BLOBs"); // Fetching blobs...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                // True search, files+folders <cloud sub path>
                Command searchCommand;
                if (isWildCard)
                {
                    // Recursive true search from root <cloud sub path>
                    searchCommand = new Command("get-childitem"); 
                    searchCommand.Parameters.Add("Path", BuildCloudPath(AzurePSHost.BLOBDRIVEMONIKER, containerName, blobName));
                    searchCommand.Parameters.Add("Recurse");
                }
                else
                {
                    // We need one result for our parent
                    searchCommand = new Command("get-item");
                    searchCommand.Parameters.Add("Path", BuildCloudPath(AzurePSHost.BLOBDRIVEMONIKER, containerName, blobName));
                }

                // A missing path yields no results, so the method returns an empty collection
                // rather than throwing.
                searchCommand.Parameters.Add("ErrorAction", "SilentlyContinue");

                pipeLine.Commands.Add(searchCommand);
                results = pipeLine.Invoke();
            }

            // package results
            if (results != null)
            {
                this.ReportProgress("Fetching BLOB properties"); // Fetching blob properties...
                // The container is looked up once and shared by every blob returned from this
                // call.
                AzureBlobContainer blobContainer = this.RetrieveBlobContainer(containerName);

                foreach (PSObject item in results)
                {
                    if (item.TypeNames != null && item.TypeNames.Count > 0)
                    {
                        string typeName = item.TypeNames[0];
                        // Only blob items are kept. Folders and items without type names are
                        // dropped.
                        if (typeName.EndsWith(AzurePSHost.BLOBTYPENAME, StringComparison.OrdinalIgnoreCase))
                        {
                            if (this.usingDevStorage)
                            {
                                // Development storage includes the account in the path, so the
                                // base address becomes the endpoint plus "/" plus the account
                                // name.
                                blobs.Add(new AzureBlob(blobContainer, item, new Uri(this.blobEndpoint + AzurePSHost.PATHSEPERATOR + this.accountName)));
                            }
                            else 
                            {
                                blobs.Add(new AzureBlob(blobContainer, item, this.blobEndpoint));
                            }
                        }
                    }
                }
            }

            return blobs;
        }

        /// <summary>
        /// Deletes a target container
        /// </summary>
        /// <param name="containerName">the target container</param>
        public void DeleteBlobContainer(string containerName)
        {
            this.ReportProgress("Deleting container"); // Deleting container...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command removeDirCommand = new Command("rd");
                removeDirCommand.Parameters.Add("path", BuildCloudPath(AzurePSHost.BLOBDRIVEMONIKER, containerName));
                // Force removes the container even when it holds blobs. SilentlyContinue means a
                // missing container is not reported.
                removeDirCommand.Parameters.Add("force");
                removeDirCommand.Parameters.Add("ErrorAction", "SilentlyContinue");

                pipeLine.Commands.Add(removeDirCommand);
                pipeLine.Invoke();
            }
        }

        /// <summary>
        /// Deletes a bllob
        /// </summary>
        /// <param name="blobName">the blob to delete</param>
        public void DeleteBlob(string blobName)
        {
            this.ReportProgress("Deleting BLOB"); // Deleting BLOB...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command delCommand = new Command("del");
                if (this.usingDevStorage)
                {
                    // In development storage, a leading "/" plus the account name is removed
                    // before the drive path is built. Account "acct" turns "/acct/c1/a.txt" into
                    // "/c1/a.txt".
                    if (blobName.StartsWith(AzurePSHost.PATHSEPERATOR + this.accountName, StringComparison.OrdinalIgnoreCase))
                    {
                        blobName = blobName.Remove(0, this.accountName.Length + 1);
                    }
                }

                delCommand.Parameters.Add("Path", BuildCloudPath(AzurePSHost.BLOBDRIVEMONIKER, blobName));
                // With ErrorAction Stop, a failed delete throws to the caller.
                delCommand.Parameters.Add("ErrorAction", "Stop");

                pipeLine.Commands.Add(delCommand);
                pipeLine.Invoke();
            }
        }
        #endregion

        #region QUEUES

        /// <summary>
        /// Creates a new queue in the storage account
        /// </summary>
        /// <param name="queueName">the queue to create</param>
        /// <returns>a queue</returns>
        public AzureQueue CreateQueue(string queueName)
        {
            Collection<PSObject> results = null;

            this.ReportProgress("Creating queue"); // Creating queue...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command newQueueCommand = new Command("new-item");
                newQueueCommand.Parameters.Add("path", BuildCloudPath(AzurePSHost.QUEUEDRIVEMONIKER, queueName));
                newQueueCommand.Parameters.Add("ErrorAction", "stop");

                pipeLine.Commands.Add(newQueueCommand); // New-Item <cloud queue path>
                results = pipeLine.Invoke();
            }

            if (results != null)
            {
                // The queue is fetched again so the returned object includes its message count.
                return this.RetrieveQueue(queueName);
            }

            return null;
        }

        /// <summary>
        /// Returns a specific queue
        /// </summary>
        /// <param name="queueName">the target queue</param>
        /// <returns>a queue</returns>
        public AzureQueue RetrieveQueue(string queueName)
        {
            Collection<PSObject> results = null;
            AzureQueue queue = null;

            this.ReportProgress("Retrieving queue"); // Retrieving queue...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command getQueueCommand = new Command("get-item");
                getQueueCommand.Parameters.Add("Path", BuildCloudPath(AzurePSHost.QUEUEDRIVEMONIKER, queueName));
                // A missing queue leaves the results empty, so the method returns null without
                // running the count script.
                getQueueCommand.Parameters.Add("ErrorAction", "SilentlyContinue");

                pipeLine.Commands.Add(getQueueCommand); // get-item <cloud queue path>
                results = pipeLine.Invoke();

                // only one result expected, but lets be safe
                if (results != null && results.Count > 0)
                {
                    queue = new AzureQueue(results[0]);
                }
            }

            if (queue != null)
            {
                // Always get the actual length of the queue and update the model
                using (Pipeline pipeLine = this.runspace.CreatePipeline())
                {
                    // FetchAttributes refreshes the queue before its approximate count is read. $s
                    // is reset to 0 first so that a count from an earlier call is not read back.
                    const string Script = "$q.FetchAttributes(); $s = $q.ApproximateMessageCount";
                    this.runspace.SessionStateProxy.SetVariable("s", 0);
                    pipeLine.Commands.AddScript(Script);
                    this.runspace.SessionStateProxy.SetVariable("q", queue.PSObject);
                    pipeLine.Invoke();
                    // The count is read back through its text form and parsed with the invariant
                    // culture.
                    queue.Length = Convert.ToInt32(this.runspace.SessionStateProxy.GetVariable("s").ToString(), CultureInfo.InvariantCulture);
                }
            }

            return queue;
        }

        /// <summary>
        /// Returns a list of queues in the storage account
        /// </summary>
        /// <returns>a collection of queues</returns>
        public Collection<AzureQueue> RetrieveQueues()
        {
            Collection<PSObject> results = null;
            Collection<AzureQueue> queues = new Collection<AzureQueue>();
            int count = 0;

            this.ReportProgress("Fetching queues"); // Fetching queues...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command dirCommand = new Command("get-item");
                dirCommand.Parameters.Add("path", BuildCloudPath(AzurePSHost.QUEUEDRIVEMONIKER, AzurePSHost.WILDCARDSTRING));
                // Unlike the blob listing, a failure here throws instead of returning an empty
                // collection.
                dirCommand.Parameters.Add("ErrorAction", "stop");

                pipeLine.Commands.Add(dirCommand); // dir <cloud queue path>
                results = pipeLine.Invoke();

                if (results != null)
                {
                    foreach (PSObject item in results)
                    {
                        queues.Add(new AzureQueue(item));
                    }
                }
            }

            // Now fetch the properties, we don't fetch these on the original query
            // since it makes so many queries to the service if we fetch everything
            // in one go, and we don't need these till we click on a queue
            const string Script = "$s = $q.ApproximateMessageCount";
            this.runspace.SessionStateProxy.SetVariable("s", 0);
            foreach (AzureQueue queue in queues)
            {
                // The counted overload reports only every tenth queue.
                this.ReportProgress("Fetching queue properties", ++count);
                this.runspace.SessionStateProxy.SetVariable("q", queue.PSObject);
                using (Pipeline pipeLine = this.runspace.CreatePipeline())
                {
                    pipeLine.Commands.AddScript(Script);
                    pipeLine.Invoke();
                    queue.Length = Convert.ToInt32(this.runspace.SessionStateProxy.GetVariable("s").ToString(), CultureInfo.InvariantCulture);
                }
            }

            return queues;
        }

        /// <summary>
        /// Deletes a queue
        /// </summary>
        /// <param name="queueName">the target queue</param>
        public void DeleteQueue(string queueName)
        {
            this.ReportProgress("Deleting queue"); // Deleting queue...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command delCommand = new Command("del");
                delCommand.Parameters.Add("path", BuildCloudPath(AzurePSHost.QUEUEDRIVEMONIKER, queueName));
                // With ErrorAction stop, a failed delete throws to the caller.
                delCommand.Parameters.Add("confirm");
                delCommand.Parameters.Add("ErrorAction", "stop");

                pipeLine.Commands.Add(delCommand); // del <cloud queue path>
                pipeLine.Invoke();
            }
        }

        /// <summary>
        /// Purges a queue of all messages
        /// </summary>
        /// <param name="queueName">the target queue that will be purged</param>
        public void PurgeQueue(string queueName)
        {
            this.ReportProgress("Purging queue"); // Purging queue...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command delCommand = new Command("clear-item");
                delCommand.Parameters.Add("Path", BuildCloudPath(AzurePSHost.QUEUEDRIVEMONIKER, queueName));
                // Clear-item on a queue path removes all of its messages. With ErrorAction stop, a
                // failure throws.
                delCommand.Parameters.Add("ErrorAction", "stop");

                pipeLine.Commands.Add(delCommand); // clear-item <cloud queue path>
                pipeLine.Invoke();
            }
        }

        /// <summary>
        /// Returns a list of messages from a queue
        /// </summary>
        /// <param name="queueName">the name of the target queue</param>
        /// <param name="maxMessages">the number of messages to retrieve</param>
        /// <param name="getContent">A value indicating whether or not ot fetch the content of the message</param>
        /// <returns>a list of messages</returns>
        public Collection<AzureMessage> PeekMessages(string queueName, int maxMessages, bool getContent)
        {
            Collection<PSObject> results = null;
            Collection<AzureMessage> messages = new Collection<AzureMessage>();
            int count = 0;

            this.ReportProgress("Peeking queue messages"); // Peeking queue messages...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command getQueueCommand = new Command("get-item");
                getQueueCommand.Parameters.Add("Path", BuildCloudPath(AzurePSHost.QUEUEDRIVEMONIKER, queueName));
                getQueueCommand.Parameters.Add("ErrorAction", "SilentlyContinue");

                pipeLine.Commands.Add(getQueueCommand); // get-item <cloud queue path>
                results = pipeLine.Invoke();
            }

            // in case it does fail return an empty list
            this.ReportProgress("Getting message properties"); // Getting message properties...
            // A missing queue returns an empty list, and the content loop below then does nothing.
            if (results != null && results.Count > 0)
            {
                using (Pipeline pipeLine = this.runspace.CreatePipeline())
                {
                    // The count is written into the script text with the invariant culture. For
                    // example, 32 gives "$q.PeekMessages(32)".
                    string script = "$q.PeekMessages(" + maxMessages.ToString(CultureInfo.InvariantCulture) + ")";
                    this.runspace.SessionStateProxy.SetVariable("q", results[0]);
                    pipeLine.Commands.Clear();
                    pipeLine.Commands.AddScript(script); // $q.PeedMessages(count)
                    results = pipeLine.Invoke();
                    if (results != null && results.Count > 0)
                    {
                        foreach (PSObject message in results)
                        {
                            // Null entries in the peek output are skipped rather than turned into
                            // messages.
                            if (message != null)
                            {
                                messages.Add(new AzureMessage(message));
                            }
                        }
                    }
                }
            }

            if (getContent)
            {
                this.ReportProgress("Getting message content"); // Getting message content...
                const string Script = "$content = $message.ContentAsString()";
                foreach (AzureMessage message in messages)
                {
                    // The counted overload reports only every tenth message.
                    this.ReportProgress("Getting message content", ++count);
                    using (Pipeline pipeLine = this.runspace.CreatePipeline())
                    {
                        pipeLine.Commands.AddScript(Script); // $content = $message.ContentAsString()
                        this.runspace.SessionStateProxy.SetVariable("message", message.PSObject);
                        // $content is reset on every iteration so that the previous message's text
                        // is not reused. If the variable does not hold a string, ContentAsString
                        // becomes null.
                        this.runspace.SessionStateProxy.SetVariable("content", string.Empty);
                        results = pipeLine.Invoke();
                        if (results != null)
                        {
                            message.ContentAsString = this.runspace.SessionStateProxy.GetVariable("content") as string;
                        }
                    }
                }
            }

            return messages;
        }

        /// <summary>
        /// Creates a message in a queue
        /// </summary>
        /// <param name="queueName">the name of the target queue</param>
        /// <param name="message">the content of the target message</param>
        /// <returns>true if successfull, otherwise false</returns>
        public bool CreateMessage(string queueName, string message)
        {
            Collection<PSObject> results = null;

            this.ReportProgress("Creating message"); // Creating message...
            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                Command getQueueCommand = new Command("get-item");
                getQueueCommand.Parameters.Add("Path", BuildCloudPath(AzurePSHost.QUEUEDRIVEMONIKER, queueName));
                getQueueCommand.Parameters.Add("ErrorAction", "SilentlyContinue");

                pipeLine.Commands.Add(getQueueCommand); // get-item <cloud queue path>
                results = pipeLine.Invoke();
            }

            using (Pipeline pipeLine = this.runspace.CreatePipeline())
            {
                // A missing queue returns false without attempting to put a message.
                if (results != null && results.Count > 0)
                {
                    string putMessageCommand = "$q.PutMessage($m)";
                    this.runspace.SessionStateProxy.SetVariable("q", results[0]);
                    this.runspace.SessionStateProxy.SetVariable("m", message);
                    pipeLine.Commands.AddScript(putMessageCommand);
                    results = pipeLine.Invoke();
                    if (results != null && results.Count > 0)
                    {
                        // True only when the first value output by PutMessage equals true. Any
                        // other output, or no output, returns false.
                        return results[0].Equals(true);
                    }
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Exit requests from scripts are ignored; the runspace stays open.
        /// </summary>
        public override void SetShouldExit(int exitCode)
        {
        }

        /// <summary>
        /// Nested prompts and application notifications are not supported, so a script that
        /// triggers one fails with NotSupportedException.
        /// </summary>
        public override void EnterNestedPrompt()
        {
            throw new NotSupportedException();
        }

        public override void ExitNestedPrompt()
        {
            throw new NotSupportedException();
        }

        public override void NotifyBeginApplication()
        {
            throw new NotSupportedException();
        }

        public override void NotifyEndApplication()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Releases the runspace. No finalizer runs afterwards.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Moniker + "c1" + "/" + "folder1" + "/" + "folder2"
        private static string BuildCloudPath(string moniker, params string[] pathSegments)
        {
            string cloudPath = moniker;

            for (int index = 0; index < pathSegments.Length; index++)
            {
                // ensure all the path segements use the correct path seperator
                pathSegments[index] = pathSegments[index].Replace(Path.DirectorySeparatorChar.ToString(), PATHSEPERATOR);

                cloudPath += pathSegments[index];
                if (index < pathSegments.Length - 1)
                {
                    cloudPath += PATHSEPERATOR;
                }
            }
            
            return cloudPath;
        }

        private void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.runspace.Dispose();
                }

                this.disposed = true;
            }
        }
        
        private void RunspaceStateChanged(object sender, RunspaceStateEventArgs e)
        {
            // This runs on whatever thread the runspace raises the event on.
            this.State = e.RunspaceStateInfo.State;
        }

        private void ReportProgress(string message)
        {
            // Progress messages are dropped when nobody has subscribed.
            if (this.onProgress != null)
            {
                this.onProgress(message);
            }
        }

        private void ReportProgress(string message, int count)
        {
            // Only multiples of ten are reported: counts 10, 20, 30 appear, and 1 to 9 are silent.
            // The message gets " ... " plus the count appended.
            if ((count % 10) == 0)
            {
                if (this.onProgress != null)
                {
                    this.onProgress(message + " ... " + count.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

    }
}
