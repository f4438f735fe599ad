/*
 * A modal dialog built row by row. Each Add call places a label and a field at the running top
 * offset and then moves that offset down. OnLoad puts OK and Cancel below the last row and sizes
 * the form to fit. Callers add their fields before ShowDialog and read them afterwards by the name
 * they gave: the indexer returns text and IsChecked returns check boxes. Enter and Escape press OK
 * and Cancel through AcceptButton and CancelButton.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Forms
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Asks the input an action needs: names, text, local files and folders, options
    /// </summary>
    public class InputDialog : Form
    {
        private const int LABELWIDTH = 110;
        private const int FIELDWIDTH = 270;
        /// <summary>
        /// Y position of the next row; it starts at the top margin and only grows.
        /// </summary>
        private int top = 12;
        private Button ok;
        private Button cancel;

        public InputDialog(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Looks up a control by the name given to an Add call; an unknown name yields a null
        /// control, so reading Text throws.
        /// </summary>
        public string this[string name]
        {
            get { return Controls[name].Text; }
        }

        public bool IsChecked(string name)
        {
            // The cast requires that the name was added with AddCheck.
            return ((CheckBox)Controls[name]).Checked;
        }

        public TextBox AddText(string name, string label, bool multiline)
        {
            TextBox field = new TextBox { Name = name, Multiline = multiline, AcceptsReturn = multiline };
            // A multi-line box is 80 pixels tall and a single-line box 22; AcceptsReturn lets
            // Enter start a new line in it instead of pressing OK.
            AddRow(label, field, multiline ? 80 : 22);
            return field;
        }

        public TextBox AddPath(string name, string label, bool folder)
        {
            TextBox field = AddText(name, label, false);
            // The box gives up 80 pixels to the 75-pixel button and its 5-pixel gap: 270 becomes
            // 190, so the box ends at 127+190=317 and the button runs from 322 to 397, the right
            // edge of a full-width field.
            field.Width -= 80;
            Button browse = new Button { Text = "Browse...", Location = new Point(field.Right + 5, field.Top - 1), Width = 75 };
            browse.Click += delegate
            {
                if (folder)
                {
                    using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                    {
                        // The folder browser opens at whatever folder is already typed.
                        dialog.SelectedPath = field.Text;
                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            field.Text = dialog.SelectedPath;
                        }
                    }
                }
                else
                {
                    using (OpenFileDialog dialog = new OpenFileDialog())
                    {
                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            field.Text = dialog.FileName;
                        }
                    }
                }
            };
            Controls.Add(browse);
            return field;
        }

        public CheckBox AddCheck(string name, string label)
        {
            CheckBox field = new CheckBox { Name = name, Text = label, Location = new Point(LABELWIDTH + 17, top), Width = FIELDWIDTH };
            Controls.Add(field);
            // A check-box row takes 28 pixels and leaves the label column empty.
            top += 28;
            return field;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            // The buttons are placed here rather than in the constructor because their position
            // depends on rows added after construction; OK starts at 127+270-160=237, and Cancel,
            // with the default button width of 75, starts at 322 and ends at 397.
            ok.Location = new Point(LABELWIDTH + 17 + FIELDWIDTH - 160, top + 8);
            cancel.Location = new Point(ok.Right + 10, top + 8);
            Controls.Add(ok);
            Controls.Add(cancel);
            // A width of 110+270+29=409 leaves a 12-pixel margin on each side of the content that
            // spans 12 to 397; the height leaves room for the buttons 8 pixels below the last row.
            ClientSize = new Size(LABELWIDTH + FIELDWIDTH + 29, top + 45);
            base.OnLoad(e);
        }

        private void AddRow(string label, Control field, int height)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), Width = LABELWIDTH });
            field.Location = new Point(LABELWIDTH + 17, top);
            field.Size = new Size(FIELDWIDTH, height);
            Controls.Add(field);
            // Each row moves top down by its height plus an 8-pixel gap, so a single-line text row
            // moves it from 12 to 42.
            top += height + 8;
        }
    }
}
