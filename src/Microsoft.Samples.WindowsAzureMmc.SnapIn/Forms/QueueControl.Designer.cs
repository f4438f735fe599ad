namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Forms
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Microsoft.ManagementConsole;
    using Action = Microsoft.ManagementConsole.Action;
    partial class QueueControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
	


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueueControl));
            this.queueSplitContainer = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.queuesLV = new System.Windows.Forms.ListView();
            this.QueueName = new System.Windows.Forms.ColumnHeader();
            this.Path = new System.Windows.Forms.ColumnHeader();
            this.Length = new System.Windows.Forms.ColumnHeader();
            this.PollInterval = new System.Windows.Forms.ColumnHeader();
            this.Timeout = new System.Windows.Forms.ColumnHeader();
            this.largeImages = new System.Windows.Forms.ImageList(this.components);
            this.smallImages = new System.Windows.Forms.ImageList(this.components);
            this.messagesLV = new System.Windows.Forms.ListView();
            this.idColumn = new System.Windows.Forms.ColumnHeader();
            this.insertTimeColumn = new System.Windows.Forms.ColumnHeader();
            this.popReceiptColumn = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.queueSplitContainer.Panel1.SuspendLayout();
            this.queueSplitContainer.Panel2.SuspendLayout();
            this.queueSplitContainer.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // queueSplitContainer
            // 
            this.queueSplitContainer.BackColor = System.Drawing.SystemColors.Window;
            this.queueSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.queueSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.queueSplitContainer.Name = "queueSplitContainer";
            this.queueSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // queueSplitContainer.Panel1
            // 
            this.queueSplitContainer.Panel1.BackColor = System.Drawing.Color.Transparent;
            this.queueSplitContainer.Panel1.Controls.Add(this.panel2);
            this.queueSplitContainer.Panel1.Controls.Add(this.queuesLV);
            this.queueSplitContainer.Panel1.Padding = new System.Windows.Forms.Padding(10, 2, 10, 2);
            // 
            // queueSplitContainer.Panel2
            // 
            this.queueSplitContainer.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.queueSplitContainer.Panel2.Controls.Add(this.messagesLV);
            this.queueSplitContainer.Panel2.Controls.Add(this.panel1);
            this.queueSplitContainer.Panel2.Padding = new System.Windows.Forms.Padding(10, 2, 10, 2);
            this.queueSplitContainer.Size = new System.Drawing.Size(505, 351);
            this.queueSplitContainer.SplitterDistance = 173;
            this.queueSplitContainer.SplitterWidth = 5;
            this.queueSplitContainer.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = global::Microsoft.Samples.WindowsAzureMmc.SnapIn.Properties.Resources.GradientFill;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.label2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(10, 2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(485, 25);
            this.panel2.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Location = new System.Drawing.Point(3, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "Queues";
            // 
            // queuesLV
            // 
            this.queuesLV.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.queuesLV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.queuesLV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.QueueName,
            this.Path,
            this.Length,
            this.PollInterval,
            this.Timeout});
            this.queuesLV.FullRowSelect = true;
            this.queuesLV.LargeImageList = this.largeImages;
            this.queuesLV.Location = new System.Drawing.Point(10, 25);
            this.queuesLV.MultiSelect = false;
            this.queuesLV.Name = "queuesLV";
            this.queuesLV.Size = new System.Drawing.Size(485, 146);
            this.queuesLV.SmallImageList = this.smallImages;
            this.queuesLV.TabIndex = 0;
            this.queuesLV.UseCompatibleStateImageBehavior = false;
            this.queuesLV.View = System.Windows.Forms.View.Details;
            this.queuesLV.MouseClick += new System.Windows.Forms.MouseEventHandler(this.queuesLV_MouseClick);
            this.queuesLV.SelectedIndexChanged += new System.EventHandler(this.queuesLV_SelectedIndexChanged);
            this.queuesLV.SizeChanged += new System.EventHandler(this.queuesLV_SizeChanged);
            this.queuesLV.DoubleClick += new System.EventHandler(this.queuesLV_SelectedIndexChanged);
            this.queuesLV.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.LV_ColumnClick);
            this.queuesLV.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.queuesLV_PreviewKeyDown);
            // 
            // QueueName
            // 
            this.QueueName.Text = "Name";
            this.QueueName.Width = 90;
            // 
            // Path
            // 
            this.Path.Text = "Path";
            this.Path.Width = 200;
            // 
            // Length
            // 
            this.Length.Text = "Length";
            // 
            // PollInterval
            // 
            this.PollInterval.Text = "Poll Interval";
            this.PollInterval.Width = 80;
            // 
            // Timeout
            // 
            this.Timeout.Text = "Timeout";
            // 
            // largeImages
            // 
            this.largeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("largeImages.ImageStream")));
            this.largeImages.TransparentColor = System.Drawing.Color.Transparent;
            this.largeImages.Images.SetKeyName(0, "cloud32.ico");
            this.largeImages.Images.SetKeyName(1, "container32.ico");
            this.largeImages.Images.SetKeyName(2, "file32.ico");
            this.largeImages.Images.SetKeyName(3, "queue32.ico");
            // 
            // smallImages
            // 
            this.smallImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("smallImages.ImageStream")));
            this.smallImages.TransparentColor = System.Drawing.Color.Transparent;
            this.smallImages.Images.SetKeyName(0, "cloud16.ico");
            this.smallImages.Images.SetKeyName(1, "container16.ico");
            this.smallImages.Images.SetKeyName(2, "file16.ico");
            this.smallImages.Images.SetKeyName(3, "queue16.ico");
            // 
            // messagesLV
            // 
            this.messagesLV.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messagesLV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.messagesLV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.idColumn,
            this.insertTimeColumn,
            this.popReceiptColumn});
            this.messagesLV.LargeImageList = this.largeImages;
            this.messagesLV.Location = new System.Drawing.Point(10, 25);
            this.messagesLV.MultiSelect = false;
            this.messagesLV.Name = "messagesLV";
            this.messagesLV.Size = new System.Drawing.Size(485, 146);
            this.messagesLV.SmallImageList = this.smallImages;
            this.messagesLV.TabIndex = 1;
            this.messagesLV.UseCompatibleStateImageBehavior = false;
            this.messagesLV.View = System.Windows.Forms.View.Details;
            this.messagesLV.MouseClick += new System.Windows.Forms.MouseEventHandler(this.messagesLV_MouseClick);
            this.messagesLV.SelectedIndexChanged += new System.EventHandler(this.messagesLV_SelectedIndexChanged);
            this.messagesLV.SizeChanged += new System.EventHandler(this.messagesLV_SizeChanged);
            this.messagesLV.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.LV_ColumnClick);
            this.messagesLV.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.messagesLV_PreviewKeyDown);
            // 
            // idColumn
            // 
            this.idColumn.Text = "ID";
            this.idColumn.Width = 210;
            // 
            // insertTimeColumn
            // 
            this.insertTimeColumn.Text = "Inserted On";
            this.insertTimeColumn.Width = 120;
            // 
            // popReceiptColumn
            // 
            this.popReceiptColumn.Text = "Pop Receipt";
            this.popReceiptColumn.Width = 150;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = global::Microsoft.Samples.WindowsAzureMmc.SnapIn.Properties.Resources.GradientFill;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(10, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(485, 25);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(3, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Messages";
            // 
            // QueueControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.queueSplitContainer);
            this.Name = "QueueControl";
            this.Size = new System.Drawing.Size(505, 351);
            this.queueSplitContainer.Panel1.ResumeLayout(false);
            this.queueSplitContainer.Panel2.ResumeLayout(false);
            this.queueSplitContainer.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Microsoft.ManagementConsole.Action _queueProperties;
        private Action _messageProperties;
        private Action _messageAdd;
        private Action _deleteQueue;
        private Action _purgeQueue;
        private ActionGroup _viewQueue;
        private ActionGroup _viewMessage;
        private ActionSeparator _sepMessage;
        private ActionSeparator _sepQueue;
        private ActionSeparator _sepViewQueue;
        private SplitContainer queueSplitContainer;
        private ListView queuesLV;
        private ListView messagesLV;
        private ColumnHeader Path;
        private ColumnHeader Length;
        private ColumnHeader PollInterval;
        private ColumnHeader Timeout;
        private ColumnHeader QueueName;
        private ColumnHeader idColumn;
        private ColumnHeader insertTimeColumn;
        private ColumnHeader popReceiptColumn;
        private Panel panel1;
        private Label label1;
        private Panel panel2;
        private Label label2;
        private ImageList largeImages;
        private ImageList smallImages;
    }
}
