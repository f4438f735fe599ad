/*
 * Wraps a PowerShell queue object as a model, taking its URI and name and, when a queue service
 * client is attached, that client's timeout and path-style URI setting.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Management.Automation;
using Microsoft.WindowsAzure.StorageClient;

namespace Microsoft.Samples.WindowsAzureMmc.Model.Storage
{
    public class AzureQueue : AzureObject
    {
        public AzureQueue(PSObject powershellObject)
        {
            PSObject = powershellObject;
            // A value that is not a Uri leaves Path null.
            Path = powershellObject.Properties["Uri"].Value as Uri;
            Name = (powershellObject.Properties["Name"].Value).ToString();
            CloudQueueClient client = powershellObject.Properties["ServiceClient"].Value as CloudQueueClient;
            // Without a CloudQueueClient, Timeout stays TimeSpan.Zero and UsePathStyleUris stays
            // false.
            if (client != null)
            {
                Timeout = client.Timeout;
                UsePathStyleUris = client.UsePathStyleUris;
            }
        }
        public Uri Path { get; private set; }
        /// <summary>
        /// The constructor does not set Length; it stays zero until assigned.
        /// </summary>
        [ReadOnly(true)]
        public int Length { get; set; }
        [ReadOnly(true)]
        public TimeSpan Timeout { get; set; }
        public bool UsePathStyleUris { get; private set; }
    }
}
