// Replacement of the Azure SDK's CloudDrive snap-in, blob side: the BlobDrive provider (paths
// "container/folder/blob" inside a drive whose root is the blob service address) and the items it
// writes, with the members that the models and hosts read. The storage work is done by the served
// WindowsAzure.Storage library.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Provider;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;

namespace CloudDriveSnapin
{
    public class BlobDriveInfo : PSDriveInfo
    {
        // An address by IP (like the storage emulator's) carries the account name in its path.
        public BlobDriveInfo(PSDriveInfo drive)
            : base(drive)
        {
            Uri root = new Uri(drive.Root);
            bool pathStyle = root.HostNameType == UriHostNameType.IPv4 || root.HostNameType == UriHostNameType.IPv6 || root.IsLoopback;
            Client = new CloudBlobClient(pathStyle ? new Uri(root, drive.Credential.UserName) : root, new StorageCredentials(drive.Credential.UserName, drive.Credential.GetNetworkCredential().Password));
        }

        public CloudBlobClient Client { get; private set; }
    }

    public class NewContainerParameters
    {
        public SwitchParameter Public { get; set; }
    }

    [CmdletProvider("BlobDrive", ProviderCapabilities.Credentials)]
    public class BlobDriveProvider : NavigationCmdletProvider
    {
        private CloudBlobClient Client
        {
            get { return ((BlobDriveInfo)PSDriveInfo).Client; }
        }

        protected override PSDriveInfo NewDrive(PSDriveInfo drive)
        {
            return new BlobDriveInfo(drive);
        }

        protected override bool ItemExists(string path)
        {
            string name;
            CloudBlobContainer container = Container(path, out name);
            if (container == null)
            {
                return true;
            }
            return name == null ? container.Exists() : container.GetBlobReference(name).Exists() || (container.Exists() && container.ListBlobs(name + "/").Any());
        }

        protected override void GetItem(string path)
        {
            string name;
            CloudBlobContainer container = Container(path, out name);
            if (name == null)
            {
                container.FetchAttributes();
                WriteItemObject(new ContainerInfo(container), path, true);
                return;
            }
            CloudBlob blob = container.GetBlobReference(name);
            if (blob.Exists())
            {
                blob.FetchAttributes();
                WriteItemObject(new BlobInfo(blob), path, false);
            }
            else
            {
                WriteItemObject(new FolderInfo(container.GetDirectoryReference(name)), path, true);
            }
        }

        protected override void GetChildItems(string path, bool recurse)
        {
            string name;
            CloudBlobContainer container = Container(path, out name);
            if (container != null)
            {
                WriteBlobs(container, name == null ? null : name + "/", recurse);
                return;
            }
            foreach (CloudBlobContainer each in Client.ListContainers(null, ContainerListingDetails.Metadata))
            {
                WriteItemObject(new ContainerInfo(each), each.Name, true);
                if (recurse)
                {
                    WriteBlobs(each, null, true);
                }
            }
        }

        protected override object NewItemDynamicParameters(string path, string itemTypeName, object newItemValue)
        {
            return new NewContainerParameters();
        }

        // Makes a container, public (anyone may read its blobs) with -Public; blobs are made by copy-cd.
        protected override void NewItem(string path, string itemTypeName, object newItemValue)
        {
            string name;
            CloudBlobContainer container = Container(path, out name);
            if (container == null || name != null)
            {
                WriteError(new ErrorRecord(new ArgumentException("Give a container name: blobs are uploaded with Copy-CloudDrive."), "NewItemContainerOnly", ErrorCategory.InvalidArgument, path));
                return;
            }
            container.Create();
            if (((NewContainerParameters)DynamicParameters).Public)
            {
                container.SetPermissions(new BlobContainerPermissions { PublicAccess = BlobContainerPublicAccessType.Container });
            }
            container.FetchAttributes();
            WriteItemObject(new ContainerInfo(container), path, true);
        }

        protected override void RemoveItem(string path, bool recurse)
        {
            string name;
            CloudBlobContainer container = Container(path, out name);
            if (name == null)
            {
                container.Delete();
            }
            else
            {
                container.GetBlobReference(name).Delete();
            }
        }

        private CloudBlobContainer Container(string path, out string name)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            name = parts.Length > 1 ? parts[1] : null;
            return path.Length == 0 ? null : Client.GetContainerReference(parts[0]);
        }

        private void WriteBlobs(CloudBlobContainer container, string prefix, bool recurse)
        {
            foreach (IListBlobItem item in container.ListBlobs(prefix, false, BlobListingDetails.Metadata))
            {
                CloudBlobDirectory folder = item as CloudBlobDirectory;
                if (folder == null)
                {
                    WriteItemObject(new BlobInfo((CloudBlob)item), container.Name + "/" + ((CloudBlob)item).Name, false);
                    continue;
                }
                WriteItemObject(new FolderInfo(folder), container.Name + "/" + folder.Prefix.TrimEnd('/'), true);
                if (recurse)
                {
                    WriteBlobs(container, folder.Prefix, true);
                }
            }
        }

        internal static NameValueCollection ToCollection(IDictionary<string, string> metadata)
        {
            NameValueCollection collection = new NameValueCollection();
            foreach (KeyValuePair<string, string> pair in metadata)
            {
                collection.Add(pair.Key, pair.Value);
            }
            return collection;
        }
    }

    public class ContainerInfo
    {
        private readonly CloudBlobContainer container;

        public ContainerInfo(CloudBlobContainer container)
        {
            this.container = container;
            ObjectName = container.Name;
            Url = container.Uri;
            FullName = container.Uri.AbsoluteUri;
            LastWriteTimeUtc = container.Properties.LastModified.Value.UtcDateTime;
            MetaData = BlobDriveProvider.ToCollection(container.Metadata);
        }

        public string ObjectName { get; private set; }

        public Uri Url { get; private set; }

        public string FullName { get; private set; }

        public DateTime LastWriteTimeUtc { get; private set; }

        public NameValueCollection MetaData { get; private set; }

        public bool IsPublic()
        {
            return container.GetPermissions().PublicAccess != BlobContainerPublicAccessType.Off;
        }
    }

    public class BlobInfo
    {
        public BlobInfo(CloudBlob blob)
        {
            ObjectName = blob.Name.Substring(blob.Name.LastIndexOf('/') + 1);
            Url = blob.Uri;
            FullName = blob.Uri.AbsoluteUri;
            Path = blob.Uri.AbsoluteUri;
            ContentEncoding = blob.Properties.ContentEncoding;
            ContentLanguage = blob.Properties.ContentLanguage;
            ContentType = blob.Properties.ContentType;
            LastWriteTimeUtc = blob.Properties.LastModified.Value.UtcDateTime;
            Size = blob.Properties.Length;
            MetaData = BlobDriveProvider.ToCollection(blob.Metadata);
        }

        public string ObjectName { get; private set; }

        public Uri Url { get; private set; }

        public string FullName { get; private set; }

        public string Path { get; private set; }

        public string ContentEncoding { get; private set; }

        public string ContentLanguage { get; private set; }

        public string ContentType { get; private set; }

        public DateTime LastWriteTimeUtc { get; private set; }

        public long Size { get; private set; }

        public NameValueCollection MetaData { get; private set; }
    }

    // A virtual folder: the blobs whose names start with its path and '/'.
    public class FolderInfo
    {
        public FolderInfo(CloudBlobDirectory folder)
        {
            ObjectName = folder.Prefix.TrimEnd('/').Substring(folder.Prefix.TrimEnd('/').LastIndexOf('/') + 1);
            Url = folder.Uri;
            FullName = folder.Uri.AbsoluteUri;
            Path = folder.Uri.AbsoluteUri;
        }

        public string ObjectName { get; private set; }

        public Uri Url { get; private set; }

        public string FullName { get; private set; }

        public string Path { get; private set; }
    }
}
