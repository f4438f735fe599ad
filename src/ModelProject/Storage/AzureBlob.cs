/*
 * Turns one PowerShell output object describing a blob into a model with typed properties for
 * display. The constructor copies each property once and keeps the raw object on the base class.
 * Url is derived on demand from Path. If Path parses to a URI with no recognizable host, the
 * constructor rebuilds Path from the supplied base URL.
 */
using System;
using System.Management.Automation;
using System.ComponentModel;
using System.Collections.Specialized;

namespace Microsoft.Samples.WindowsAzureMmc.Model.Storage
{
    // snippet_begin: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureBlob
    public class AzureBlob : AzureObject
    {
        private const string PATHSEPERATOR = "/";

        public AzureBlob(AzureBlobContainer container,
            PSObject powershellObject, Uri baseUrl)
        {
            this.Container = container;
            this.PSObject = powershellObject;

            // Only the content properties and metadata are optional; FullName, LastWriteTimeUtc,
            // ObjectName, Size and Path are dereferenced directly, so a null Value there throws
            // NullReferenceException.
            if (powershellObject.Properties["ContentEncoding"].Value != null)
                this.ContentEncoding = powershellObject.Properties["ContentEncoding"].Value.ToString();

            if (powershellObject.Properties["ContentLanguage"].Value != null)
                this.ContentLanguage = powershellObject.Properties["ContentLanguage"].Value.ToString();

            if (powershellObject.Properties["ContentType"].Value != null)
                this.ContentType = powershellObject.Properties["ContentType"].Value.ToString();

            this.FullName = powershellObject.Properties["FullName"].Value.ToString();
            // Unboxing requires the value to be a DateTime, otherwise InvalidCastException is
            // thrown.
            this.LastWriteTimeUtc = (DateTime)powershellObject.Properties["LastWriteTimeUtc"].Value;
            this.ObjectName = powershellObject.Properties["ObjectName"].Value.ToString();
            // Name on the base class mirrors ObjectName so shared display code sees the blob's own
            // name.
            this.Name = this.ObjectName;

            // Size goes through its string form and invariant-culture parsing, so "1024" becomes
            // 1024L whatever the thread culture; non-numeric text throws FormatException.
            this.Size = Convert.ToInt64(powershellObject.Properties["Size"].Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);

            // This checks the property itself rather than its Value; the as-cast leaves Metadata
            // null when the value is not a NameValueCollection.
            if (powershellObject.Properties["MetaData"] != null)
                this.Metadata = powershellObject.Properties["MetaData"].Value as NameValueCollection;

            this.Path = powershellObject.Properties["Path"].Value.ToString();

            // Reading Url parses Path here, so a Path that is not an absolute URI throws
            // UriFormatException during construction.
            if (this.Url.HostNameType == UriHostNameType.Unknown)
            {
                this.Path = baseUrl + this.Url.AbsolutePath;
            }
        }

        private string _contentEncoding;
        private string _contentLanguage;
        private string _contentType;
        private string _fullName;
        private DateTime _lastWriteTimeUtc;
        private string _objectName;
        private long _size;
        private string _path;
        private NameValueCollection _metadata;
        private AzureBlobContainer _container;

        /// <summary>
        /// ReadOnly(true) only tells property grids not to offer editing; the setter stays public
        /// to code.
        /// </summary>
        [ReadOnly(true)]
        public string ContentEncoding
        {
            get { return _contentEncoding; }
            set { _contentEncoding = value; }
        }

        [ReadOnly(true)]
        public string ContentLanguage
        {
            get { return _contentLanguage; }
            set { _contentLanguage = value; }
        }

        [ReadOnly(true)]
        public string ContentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }

        [ReadOnly(true)]
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }

        [ReadOnly(true)]
        public DateTime LastWriteTimeUtc
        {
            get { return _lastWriteTimeUtc; }
            set { _lastWriteTimeUtc = value; }
        }

        [ReadOnly(true)]
        public string ObjectName
        {
            get { return _objectName; }
            set { _objectName = value; }
        }

        [ReadOnly(true)]
        public long Size
        {
            get { return _size; }
            set { _size = value; }
        }

        [ReadOnly(true)]
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        [ReadOnly(true)]
        public NameValueCollection Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        /// <summary>
        /// Browsable(false) hides the parent link from property grids; the private setter means
        /// only the constructor assigns it.
        /// </summary>
        [Browsable(false)]
        public AzureBlobContainer Container
        {
            get { return _container; }
            private set { _container = value; }
        }

        // snippet_begin: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureBlob_Url
        [Browsable(false)]
        public Uri Url
        {
            // A fresh Uri is parsed from Path on every read, so it always reflects the current
            // Path value.
            get
            {
                Uri newUri = new Uri(this.Path);
                return newUri;
            }
        }
        // snippet_end: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureBlob_Url
    }
    // snippet_end: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureBlob
}
