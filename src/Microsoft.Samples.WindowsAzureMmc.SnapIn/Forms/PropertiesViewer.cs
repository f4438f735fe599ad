namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Forms
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Shows the properties of a queue, message, container or BLOB. When the item can be refreshed,
    /// a Refresh button closes the dialog with DialogResult.Retry so that the caller reloads it.
    /// </summary>
    public class PropertiesViewer : Form
    {
        /// <summary>
        /// Only properties that are browsable are shown; those marked ReadOnly cannot be edited in
        /// the grid.
        /// </summary>
        public PropertiesViewer(object item, bool canRefresh)
        {
            Text = "Properties";
            ClientSize = new Size(420, 380);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;

            PropertyGrid grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            grid.ToolbarVisible = false;
            grid.SelectedObject = item;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            // Right-to-left flow keeps OK at the right edge, with Refresh to its left.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            buttons.Controls.Add(ok);
            if (canRefresh)
            {
                Button refresh = new Button();
                refresh.Text = "Refresh";
                refresh.DialogResult = DialogResult.Retry;
                buttons.Controls.Add(refresh);
            }
            AcceptButton = ok;
            // Esc also maps to OK, so only the Refresh button returns Retry.
            CancelButton = ok;

            // Docking is laid out in reverse z-order, so the panel added last takes the bottom
            // strip first and the grid fills the rest.
            Controls.Add(grid);
            Controls.Add(buttons);
        }
    }
}
