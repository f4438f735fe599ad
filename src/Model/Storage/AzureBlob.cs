/*
 * Builds a read-only blob model from a PowerShell object, copying its content headers, timestamps,
 * size, metadata and location into typed properties for a property grid. The constructor needs the
 * owning container and the storage base URL so that a full blob URL can be turned into a path
 * under that base.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Management.Automation;
using Microsoft.WindowsAzure.StorageClient;
using System.Collections.Specialized;
using System.Globalization;

namespace Microsoft.Samples.WindowsAzureMmc.Model.Storage
{
    public class AzureBlob : AzureObject
    {
        private const string PATHSEPERATOR = "/";
        public AzureBlob(AzureBlobContainer container, PSObject powershellObject, Uri baseUrl)
        {
            this.Container = container;
            PSObject = powershellObject;
            // Retrieve properties from PowerShell object
            if (powershellObject.Properties["ContentEncoding"].Value != null)
            {
                ContentEncoding = (powershellObject.Properties["ContentEncoding"].Value).ToString();
            }
            if (powershellObject.Properties["ContentLanguage"].Value != null)
            {
                ContentLanguage = (powershellObject.Properties["ContentLanguage"].Value).ToString();
            }
            if (powershellObject.Properties["ContentType"].Value != null)
            {
                ContentType = (powershellObject.Properties["ContentType"].Value).ToString();
            }
            // The fields from here on are required, and a missing or null value throws during
            // construction.
            LastWriteTimeUtc = (DateTime)powershellObject.Properties["LastWriteTimeUtc"].Value;
            ObjectName = (powershellObject.Properties["ObjectName"].Value).ToString();
            Name = ObjectName;
            // Size goes through its string form with the invariant culture, so a value of 1024
            // yields 1024L whatever the current locale.
            Size = Convert.ToInt64((powershellObject.Properties["Size"].Value).ToString(), CultureInfo.InvariantCulture);
            // This checks that the property exists, not its value; a value that is not a
            // NameValueCollection leaves Metadata null.
            if (powershellObject.Properties["MetaData"] != null)
            {
                Metadata = powershellObject.Properties["MetaData"].Value as NameValueCollection;
            }
            // Check if path is relative or absolute
            Path = (powershellObject.Properties["Path"].Value).ToString().Replace(baseUrl.AbsoluteUri, string.Empty);
            Url = new Uri((powershellObject.Properties["Url"].Value).ToString());
            // When the URL host type is Unknown, the stripped path is replaced by the base URL
            // joined to the URL's absolute path.
            if (Url.HostNameType == UriHostNameType.Unknown)
            {
                Path = baseUrl + Url.AbsolutePath;
            }
        }

        [ReadOnly(true)]
        public string ContentEncoding { get; set; }
        [ReadOnly(true)]
        public string ContentLanguage { get; set; }
        [ReadOnly(true)]
        public string ContentType { get; set; }
        [ReadOnly(true)]
        public DateTime LastWriteTimeUtc { get; set; }
        [ReadOnly(true)]
        public string ObjectName { get; set; }
        [ReadOnly(true)]
        public long Size { get; set; }
        [ReadOnly(true)]
        public string Path { get; set; }
        [ReadOnly(true)]
        public NameValueCollection Metadata { get; set; }
        /// <summary>
        /// Browsable(false) hides these from the property grid while keeping them for code.
        /// </summary>
        [Browsable(false)]
        public AzureBlobContainer Container { get; private set; }
        [Browsable(false)]
        public Uri Url { get; private set; }
    }
}
