/*
 * Wraps a PowerShell queue-message object as a read-only model, using the message Id as its
 * display Name. Expiration, pop receipt and next-visible time are optional, while Id and insertion
 * time must be present.
 */
using System;
using System.ComponentModel;
using System.Management.Automation;

namespace Microsoft.Samples.WindowsAzureMmc.Model.Storage
{
    public class AzureMessage : AzureObject
    {
        public AzureMessage(PSObject powershellObject)
        {
            PSObject = powershellObject;
            // When ExpirationTime is null, the property keeps DateTime.MinValue.
            if (powershellObject.Properties["ExpirationTime"].Value != null)
            {
                ExpirationTime = (DateTime)powershellObject.Properties["ExpirationTime"].Value;
            }
            // A null Id throws, because ToString is called on it directly.
            Id = powershellObject.Properties["Id"].Value.ToString();
            Name = Id;

            InsertionTime = (DateTime)powershellObject.Properties["InsertionTime"].Value;
            if (powershellObject.Properties["PopReceipt"].Value != null)
            {
                PopReceipt = powershellObject.Properties["PopReceipt"].Value.ToString();
            }
            // The NextVisibleTime source property fills TimeNextVisible and keeps
            // DateTime.MinValue when null.
            if (powershellObject.Properties["NextVisibleTime"].Value != null)
            {
                TimeNextVisible = (DateTime)powershellObject.Properties["NextVisibleTime"].Value;
            }
        }

        /// <summary>
        /// Not filled by the constructor; it stays null until a caller assigns it.
        /// </summary>
        [ReadOnly(true)]
        public string ContentAsString { get; set; }
        [ReadOnly(true)]
        public DateTime ExpirationTime { get; set; }
        [ReadOnly(true)]
        public string Id { get; set; }
        [ReadOnly(true)]
        public DateTime InsertionTime { get; set; }
        [ReadOnly(true)]
        public string PopReceipt { get; set; }
        [ReadOnly(true)]
        public DateTime TimeNextVisible { get; set; }
    }
}
