/*
 * Base for the blob, container, message and queue models, holding the PowerShell object each was
 * built from and a display Name that each derived constructor fills.
 */
using System.Management.Automation;
using System.ComponentModel;

namespace Microsoft.Samples.WindowsAzureMmc.Model.Storage
{
    // snippet_begin: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureObject
    public class AzureObject
    {
        private PSObject _powershellObject;
        private string _objectName;

        /// <summary>
        /// Browsable(false) keeps the raw PowerShell object out of property grids.
        /// </summary>
        [Browsable(false)]
        public PSObject PSObject
        {
            get { return _powershellObject; }
            set { _powershellObject = value; }
        }

        [ReadOnly(true)]
        public string Name
        {
            get { return _objectName; }
            set { _objectName = value; }
        }
    }
    // snippet_end: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureObject
}
