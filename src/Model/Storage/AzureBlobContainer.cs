/*
 * Wraps a PowerShell container object as a read-only model, copying its URL, write time, name and
 * metadata. The name doubles as the display Name.
 */
using System;
using System.ComponentModel;
using System.Management.Automation;
using Microsoft.WindowsAzure.StorageClient;
using System.Collections.Specialized;

namespace Microsoft.Samples.WindowsAzureMmc.Model.Storage
{
    public class AzureBlobContainer : AzureObject
    {
        public AzureBlobContainer(PSObject powershellObject)
        {
            PSObject = powershellObject;
            // A missing Url, LastWriteTimeUtc or ObjectName value throws here.
            Url = new Uri((powershellObject.Properties["Url"].Value).ToString());
            LastWriteTimeUtc = (DateTime)powershellObject.Properties["LastWriteTimeUtc"].Value;
            ObjectName = (powershellObject.Properties["ObjectName"].Value).ToString();
            // Only the property's existence is checked; a value of another type leaves Metadata
            // null.
            if (powershellObject.Properties["MetaData"] != null)
            {
                Metadata = powershellObject.Properties["MetaData"].Value as NameValueCollection;
            }
            Name = ObjectName;
        }

        [ReadOnly(true)]
        public DateTime LastWriteTimeUtc { get; set; }
        [ReadOnly(true)]
        public string ObjectName { get; set; }
        [ReadOnly(true)]
        public NameValueCollection Metadata { get; set; }
        /// <summary>
        /// The constructor never sets IsPublic, so it stays false unless a caller assigns it.
        /// </summary>
        [ReadOnly(true)]
        public bool IsPublic { get; set; }
        [ReadOnly(true)]
        public Uri Url { get; private set; }
    }
}
