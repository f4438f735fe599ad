namespace Microsoft.Samples.WindowsAzureMmc.SnapIn
{
    using System.Collections.ObjectModel;
    using System.Drawing;
    using Microsoft.Samples.WindowsAzureMmc.Model.Storage;

    /// <summary>
    /// An action of a control that needs no item, e.g. refresh the list
    /// </summary>
    public delegate void ActionDelegate();

    /// <summary>
    /// An action of a control on the named queue or container
    /// </summary>
    public delegate void ActionNamedItemDelegate(string name);

    /// <summary>
    /// An action of a control on some BLOBs of the named container
    /// </summary>
    public delegate void ActionNamedItemWithBlobsDelegate(string name, Collection<AzureBlob> blobs);

    /// <summary>
    /// The user right-clicked the list at the given screen point
    /// </summary>
    public delegate void ActionShowRightClickDelegate(Point point);
}
