/*
 * Builds the MMC snap-in's scope tree when the snap-in is constructed. There is one AzurePSHost
 * made from the application settings, a root node named after the account, and two child nodes
 * whose form views show BLOB containers and queues. Each child carries the host in its Tag, which
 * is the only way the views reach it, and the host is disposed of when MMC shuts the snap-in down.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn
{
    using System;
    using Microsoft.ManagementConsole;
    using Microsoft.Samples.WindowsAzureMmc.Powershell.Host;
    using Microsoft.Samples.WindowsAzureMmc.SnapIn.Forms;
    using Microsoft.Samples.WindowsAzureMmc.SnapIn.Properties;
    using Microsoft.Samples.WindowsAzureMmc.SnapIn.Views;

    /// <summary>
    /// The snap-in MMC starts: creates the storage host from the settings and the scope nodes
    /// of the BLOB containers and queues views
    /// </summary>
    [SnapInSettings("{6E1C6F3A-2B7D-4C1E-9A4F-0D5B8E2C7A31}", DisplayName = "Windows Azure Storage", Description = "Manage the BLOB containers and queues of a Windows Azure storage account")]
    public class AzureSnapIn : SnapIn
    {
        private AzurePSHost host;

        public AzureSnapIn()
        {
            Settings settings = Settings.Default;
            // Because the host is created here, both nodes' views share this one instance; a
            // malformed service URL in the settings makes new Uri throw while the snap-in loads.
            host = new AzurePSHost(settings.Account, settings.Key, settings.UseDevelopmentStorage, new Uri(settings.BlobServiceUrl), new Uri(settings.QueueServiceUrl), null);

            RootNode = new ScopeNode();
            RootNode.DisplayName = "Windows Azure Storage (" + settings.Account + ")";
            RootNode.Children.Add(CreateNode("BLOB Containers", typeof(BlobContainerFormView), typeof(BlobContainerControl)));
            RootNode.Children.Add(CreateNode("Queues", typeof(QueueFormView), typeof(QueueControl)));
        }

        protected override void OnShutdown(AsyncStatus status)
        {
            host.Dispose();
        }

        private ScopeNode CreateNode(string displayName, Type viewType, Type controlType)
        {
            ScopeNode node = new ScopeNode();
            node.DisplayName = displayName;
            // BlobContainerFormView and QueueFormView read this Tag in OnInitialize and cast it to
            // IAzurePSHost.
            node.Tag = host;
            FormViewDescription description = new FormViewDescription();
            description.DisplayName = displayName;
            description.ViewType = viewType;
            description.ControlType = controlType;
            node.ViewDescriptions.Add(description);
            return node;
        }
    }
}
