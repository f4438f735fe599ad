/*
 * Turns one PowerShell output object describing a queue message into a display model. The raw
 * object is kept on the base class, and Name is set to the message Id. Id and InsertionTime are
 * required. ExpirationTime, PopReceipt and NextVisibleTime are copied only when present, so an
 * absent time stays DateTime.MinValue and an absent receipt stays null. ContentAsString is not
 * filled by the constructor and is left for callers to assign.
 */
using System;
using System.Management.Automation;
using System.ComponentModel;

namespace Microsoft.Samples.WindowsAzureMmc.Model.Storage
{
    // snippet_begin: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureMessage
    public class AzureMessage : AzureObject
    {
        public AzureMessage(PSObject powershellObject)
        {
            this.PSObject = powershellObject;

            if (powershellObject.Properties["ExpirationTime"].Value != null)
                this.ExpirationTime = (DateTime)powershellObject.Properties["ExpirationTime"].Value;

            // A null Id throws NullReferenceException, since the value is dereferenced without a
            // check.
            this.Id = powershellObject.Properties["Id"].Value.ToString();
            this.Name = this.Id;

            // Unboxed directly, so a null InsertionTime throws NullReferenceException and a
            // non-DateTime value throws InvalidCastException.
            this.InsertionTime = (DateTime)powershellObject.Properties["InsertionTime"].Value;

            if (powershellObject.Properties["PopReceipt"].Value != null)
                this.PopReceipt = powershellObject.Properties["PopReceipt"].Value.ToString();

            // The source property is named NextVisibleTime but is stored in TimeNextVisible.
            if (powershellObject.Properties["NextVisibleTime"].Value != null)
                this.TimeNextVisible = (DateTime)powershellObject.Properties["NextVisibleTime"].Value;
        }

        private string _messageAsString;
        private DateTime _expirationTime;
        private string _id;
        private DateTime _insertionTime;
        private string _popReceipt;
        private DateTime _timeNextVisible;

        /// <summary>
        /// Backed by _messageAsString; nothing in this class sets it.
        /// </summary>
        [ReadOnly(true)]
        public string ContentAsString
        {
            get { return _messageAsString; }
            set { _messageAsString = value; }
        }

        [ReadOnly(true)]
        public DateTime ExpirationTime
        {
            get { return _expirationTime; }
            set { _expirationTime = value; }
        }

        [ReadOnly(true)]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [ReadOnly(true)]
        public DateTime InsertionTime
        {
            get { return _insertionTime; }
            set { _insertionTime = value; }
        }

        [ReadOnly(true)]
        public string PopReceipt
        {
            get { return _popReceipt; }
            set { _popReceipt = value; }
        }

        [ReadOnly(true)]
        public DateTime TimeNextVisible
        {
            get { return _timeNextVisible; }
            set { _timeNextVisible = value; }
        }
    }
    // snippet_end: Microsoft_Samples_WindowsAzureMmc_Model_Storage_AzureMessage
}
