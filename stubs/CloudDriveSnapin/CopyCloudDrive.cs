// Replacement of the Azure SDK's CloudDrive snap-in: Copy-CloudDrive (alias copy-cd) uploads a local
// file to "drive:container/blob" or downloads a blob to a local file. The destination container is
// resolved as PowerShell resolves paths: wildcards expand, and when they match nothing, nothing is copied.
using System.IO;
using System.Management.Automation;

namespace CloudDriveSnapin
{
    [Cmdlet("Copy", "CloudDrive"), Alias("copy-cd")]
    public class CopyCloudDriveCommand : PSCmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string Path { get; set; }

        [Parameter(Mandatory = true, Position = 1)]
        public string Destination { get; set; }

        protected override void ProcessRecord()
        {
            foreach (PathInfo source in SessionState.Path.GetResolvedPSPathFromPSPath(Path))
            {
                if (source.Drive == null)
                {
                    Upload(source.ProviderPath);
                }
                else
                {
                    Download((BlobDriveInfo)source.Drive, source.ProviderPath);
                }
            }
        }

        private void Upload(string file)
        {
            string target = SessionState.Path.GetUnresolvedProviderPathFromPSPath(Destination);
            string[] parts = target.Split(new[] { '/' }, 2);
            string blobName = parts.Length > 1 ? parts[1] : System.IO.Path.GetFileName(file);
            foreach (PathInfo container in SessionState.Path.GetResolvedPSPathFromPSPath(Destination.Substring(0, Destination.IndexOf(':') + 1) + parts[0]))
            {
                ((BlobDriveInfo)container.Drive).Client.GetContainerReference(container.ProviderPath).GetBlockBlobReference(blobName).UploadFromFile(file);
            }
        }

        private void Download(BlobDriveInfo drive, string blobPath)
        {
            string target = SessionState.Path.GetUnresolvedProviderPathFromPSPath(Destination);
            string[] parts = blobPath.Split(new[] { '/' }, 2);
            if (Directory.Exists(target))
            {
                target = System.IO.Path.Combine(target, parts[1].Substring(parts[1].LastIndexOf('/') + 1));
            }
            drive.Client.GetContainerReference(parts[0]).GetBlobReference(parts[1]).DownloadToFile(target, FileMode.Create);
        }
    }
}
