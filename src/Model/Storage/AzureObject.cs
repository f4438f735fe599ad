/*
 * Base model holding the wrapped PowerShell object, hidden from the grid, and a read-only display
 * name.
 */
using System.ComponentModel;
using System.Management.Automation;
using Microsoft.WindowsAzure.StorageClient;

namespace Microsoft.Samples.WindowsAzureMmc.Model.Storage
{
    public class AzureObject
    {
        [Browsable(false)]
        public PSObject PSObject { get; set; }
        [ReadOnly(true)]
        public string Name { get; set; }
    }
}
