/*
 * Turns one PowerShell output object describing a queue into a display model. It keeps the raw
 * object, takes Path from the Uri property and takes Name from the Name property. Length and
 * Timeout keep their defaults of 0 and TimeSpan.Zero until a caller assigns them.
 */
using System;
using System.Management.Automation;
using System.ComponentModel;

namespace Microsoft.Samples.WindowsAzureMmc.Model.Storage
{
    // snippet_begin: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureQueue
    public class AzureQueue : AzureObject
    {
        public AzureQueue(PSObject powershellObject)
        {
            this.PSObject = powershellObject;
            // The as-cast leaves Path null when the value is not a Uri, whereas a null Name on the
            // next line throws.
            this.Path = powershellObject.Properties["Uri"].Value as Uri;
            this.Name = powershellObject.Properties["Name"].Value.ToString();
        }

        private Uri _uri;
        private int _length;
        private TimeSpan _timeout;
        private bool _usePathStyleUris;

        public Uri Path
        {
            get { return _uri; }
            private set { _uri = value; }
        }

        [ReadOnly(true)]
        public int Length
        {
            get { return _length; }
            set { _length = value; }
        }

        [ReadOnly(true)]
        public TimeSpan Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        /// <summary>
        /// Its setter is private and the constructor does not call it, so the value stays false.
        /// </summary>
        public bool UsePathStyleUris
        {
            get { return _usePathStyleUris; }
            private set { _usePathStyleUris = value; }
        }
    }
    // snippet_end: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureQueue
}
