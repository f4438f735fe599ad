/*
 * Turns one PowerShell output object describing a blob container into a display model, keeping the
 * raw object on the base class. The constructor copies the full name, last write time, object name
 * and optional metadata, and sets Name to the object name. Url is parsed from FullName on each
 * read. IsPublic is not set by the constructor, so it stays false until a caller assigns it.
 */
using System;
using System.Management.Automation;
using System.ComponentModel;
using System.Collections.Specialized;

namespace Microsoft.Samples.WindowsAzureMmc.Model.Storage
{
    // snippet_begin: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureBlobContainer
    public class AzureBlobContainer : AzureObject
    {
        public AzureBlobContainer(PSObject powershellObject)
        {
            this.PSObject = powershellObject;

            // FullName, LastWriteTimeUtc and ObjectName are required here; a null Value throws,
            // and a non-DateTime time throws InvalidCastException.
            this.FullName = powershellObject.Properties["FullName"].Value.ToString();
            this.LastWriteTimeUtc = (DateTime)powershellObject.Properties["LastWriteTimeUtc"].Value;
            this.ObjectName = powershellObject.Properties["ObjectName"].Value.ToString();
            // Only metadata is optional; the as-cast yields null if the value is not a
            // NameValueCollection.
            if (powershellObject.Properties["MetaData"] != null)
                this.Metadata = powershellObject.Properties["MetaData"].Value as NameValueCollection;

            this.Name = this.ObjectName;
        }

        private string _fullName;
        private DateTime _lastWriteTimeUtc;
        private string _objectName;
        private NameValueCollection _metadata;
        private bool _isPublic;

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
        public NameValueCollection Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }

        [ReadOnly(true)]
        public bool IsPublic
        {
            get { return _isPublic; }
            set { _isPublic = value; }
        }

        public Uri Url
        {
            get
            {
                // Parses FullName on every read, throwing UriFormatException if it is not an
                // absolute URI.
                return new Uri(FullName);
            }
        }
    }
    // snippet_end: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureBlobContainer
}
