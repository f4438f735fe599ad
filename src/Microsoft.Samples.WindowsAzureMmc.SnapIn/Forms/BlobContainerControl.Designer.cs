namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Forms
{
    partial class BlobContainerControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlobContainerControl));
            this.blobSplitContainer = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.containersLV = new System.Windows.Forms.ListView();
            this.blobContanerName = new System.Windows.Forms.ColumnHeader();
            this.blobContainerPath = new System.Windows.Forms.ColumnHeader();
            this.blobContainerModified = new System.Windows.Forms.ColumnHeader();
            this.blobContainerIsPublic = new System.Windows.Forms.ColumnHeader();
            this.largeImages = new System.Windows.Forms.ImageList(this.components);
            this.smallImages = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.blobsLV = new System.Windows.Forms.ListView();
            this.nameColumn = new System.Windows.Forms.ColumnHeader();
            this.pathColumn = new System.Windows.Forms.ColumnHeader();
            this.typeColumn = new System.Windows.Forms.ColumnHeader();
            this.sizeColumn = new System.Windows.Forms.ColumnHeader();
            this.blobSplitContainer.Panel1.SuspendLayout();
            this.blobSplitContainer.Panel2.SuspendLayout();
            this.blobSplitContainer.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // blobSplitContainer
            // 
            this.blobSplitContainer.BackColor = System.Drawing.Color.White;
            this.blobSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.blobSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.blobSplitContainer.Name = "blobSplitContainer";
            this.blobSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // blobSplitContainer.Panel1
            // 
            this.blobSplitContainer.Panel1.Controls.Add(this.panel2);
            this.blobSplitContainer.Panel1.Controls.Add(this.containersLV);
            this.blobSplitContainer.Panel1.Padding = new System.Windows.Forms.Padding(10, 2, 10, 2);
            // 
            // blobSplitContainer.Panel2
            // 
            this.blobSplitContainer.Panel2.Controls.Add(this.panel1);
            this.blobSplitContainer.Panel2.Controls.Add(this.blobsLV);
            this.blobSplitContainer.Panel2.Padding = new System.Windows.Forms.Padding(10, 2, 10, 2);
            this.blobSplitContainer.Size = new System.Drawing.Size(534, 463);
            this.blobSplitContainer.SplitterDistance = 229;
            this.blobSplitContainer.SplitterWidth = 5;
            this.blobSplitContainer.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = global::Microsoft.Samples.WindowsAzureMmc.SnapIn.Properties.Resources.GradientFill;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.label2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(10, 2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(514, 25);
            this.panel2.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Location = new System.Drawing.Point(3, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(109, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "BLOB Containers";
            // 
            // containersLV
            // 
            this.containersLV.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.containersLV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.containersLV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.blobContanerName,
            this.blobContainerPath,
            this.blobContainerModified,
            this.blobContainerIsPublic});
            this.containersLV.FullRowSelect = true;
            this.containersLV.LargeImageList = this.largeImages;
            this.containersLV.Location = new System.Drawing.Point(10, 26);
            this.containersLV.MultiSelect = false;
            this.containersLV.Name = "containersLV";
            this.containersLV.Size = new System.Drawing.Size(514, 201);
            this.containersLV.SmallImageList = this.smallImages;
            this.containersLV.TabIndex = 2;
            this.containersLV.UseCompatibleStateImageBehavior = false;
            this.containersLV.View = System.Windows.Forms.View.Details;
            this.containersLV.MouseClick += new System.Windows.Forms.MouseEventHandler(this.containersLV_MouseClick);
            this.containersLV.SelectedIndexChanged += new System.EventHandler(this.containersLV_SelectedIndexChanged);
            this.containersLV.SizeChanged += new System.EventHandler(this.containersLV_SizeChanged);
            this.containersLV.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.LV_ColumnClick);
            this.containersLV.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.containersLV_PreviewKeyDown);
            // 
            // blobContanerName
            // 
            this.blobContanerName.Text = "Name";
            this.blobContanerName.Width = 90;
            // 
            // blobContainerPath
            // 
            this.blobContainerPath.Text = "Path";
            this.blobContainerPath.Width = 166;
            // 
            // blobContainerModified
            // 
            this.blobContainerModified.Text = "Last Modified";
            this.blobContainerModified.Width = 120;
            // 
            // blobContainerIsPublic
            // 
            this.blobContainerIsPublic.Text = "Public";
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
            // panel1
            // 
            this.panel1.BackgroundImage = global::Microsoft.Samples.WindowsAzureMmc.SnapIn.Properties.Resources.GradientFill;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(10, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(514, 25);
            this.panel1.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(3, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "BLOBs";
            // 
            // blobsLV
            // 
            this.blobsLV.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.blobsLV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.blobsLV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColumn,
            this.pathColumn,
            this.typeColumn,
            this.sizeColumn});
            this.blobsLV.LargeImageList = this.largeImages;
            this.blobsLV.Location = new System.Drawing.Point(10, 26);
            this.blobsLV.Name = "blobsLV";
            this.blobsLV.Size = new System.Drawing.Size(514, 201);
            this.blobsLV.SmallImageList = this.smallImages;
            this.blobsLV.StateImageList = this.smallImages;
            this.blobsLV.TabIndex = 1;
            this.blobsLV.UseCompatibleStateImageBehavior = false;
            this.blobsLV.View = System.Windows.Forms.View.Details;
            this.blobsLV.MouseClick += new System.Windows.Forms.MouseEventHandler(this.blobsLV_MouseClick);
            this.blobsLV.SelectedIndexChanged += new System.EventHandler(this.blobsLV_SelectedIndexChanged);
            this.blobsLV.SizeChanged += new System.EventHandler(this.blobsLV_SizeChanged);
            this.blobsLV.DoubleClick += new System.EventHandler(this.blobsLV_DoubleClick);
            this.blobsLV.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.LV_ColumnClick);
            this.blobsLV.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.blobsLV_PreviewKeyDown);
            // 
            // nameColumn
            // 
            this.nameColumn.Text = "Name";
            this.nameColumn.Width = 140;
            // 
            // pathColumn
            // 
            this.pathColumn.Text = "Path";
            this.pathColumn.Width = 200;
            // 
            // typeColumn
            // 
            this.typeColumn.Text = "Content Type";
            this.typeColumn.Width = 120;
            // 
            // sizeColumn
            // 
            this.sizeColumn.Text = "Size (KB)";
            this.sizeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // BlobContainerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.blobSplitContainer);
            this.Name = "BlobContainerControl";
            this.Size = new System.Drawing.Size(534, 463);
            this.blobSplitContainer.Panel1.ResumeLayout(false);
            this.blobSplitContainer.Panel2.ResumeLayout(false);
            this.blobSplitContainer.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer blobSplitContainer;
        private System.Windows.Forms.ListView containersLV;
        private System.Windows.Forms.ColumnHeader blobContanerName;
        private System.Windows.Forms.ColumnHeader blobContainerModified;
        private System.Windows.Forms.ColumnHeader blobContainerPath;
        private System.Windows.Forms.ListView blobsLV;
        private System.Windows.Forms.ColumnHeader nameColumn;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ColumnHeader blobContainerIsPublic;
        private System.Windows.Forms.ColumnHeader typeColumn;
        private System.Windows.Forms.ColumnHeader sizeColumn;
        private System.Windows.Forms.ImageList largeImages;
        private System.Windows.Forms.ImageList smallImages;
        private System.Windows.Forms.ColumnHeader pathColumn;
    }
}
