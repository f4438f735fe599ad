/*
 * Holds a storage account's name, key, and blob and queue service endpoint addresses.
 */
using System;

namespace Microsoft.Samples.WindowsAzureMmc.Powershell.Host
{
    public class AzureStorageCredentials
    {
        public string AccountName { get; set; }
        public string AccountKey { get; set; }
        public Uri BlobServiceEndpoint { get; set; }
        public Uri QueueServiceEndpoint { get; set; }
    }
}
