namespace FlashSynchron
{
    partial class ActionsForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActionsForm));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openTargetFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSourceFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.buttonIgnoreSelected = new System.Windows.Forms.Button();
            this.buttonRun = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.olvColumn1 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumnItem = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumn2 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumnLMSource = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumn3 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumnLMTarget = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.objectListView1 = new BrightIdeasSoftware.ObjectListView();
            this.contextMenuStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openFolderToolStripMenuItem,
            this.openTargetFolderToolStripMenuItem,
            this.deleteSourceFileToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(179, 70);
            // 
            // openFolderToolStripMenuItem
            // 
            this.openFolderToolStripMenuItem.Name = "openFolderToolStripMenuItem";
            this.openFolderToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.openFolderToolStripMenuItem.Text = "Open Source Folder";
            this.openFolderToolStripMenuItem.Click += new System.EventHandler(this.openFolderToolStripMenuItem_Click);
            // 
            // openTargetFolderToolStripMenuItem
            // 
            this.openTargetFolderToolStripMenuItem.Name = "openTargetFolderToolStripMenuItem";
            this.openTargetFolderToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.openTargetFolderToolStripMenuItem.Text = "Open Target Folder";
            this.openTargetFolderToolStripMenuItem.Click += new System.EventHandler(this.openTargetFolderToolStripMenuItem_Click);
            // 
            // deleteSourceFileToolStripMenuItem
            // 
            this.deleteSourceFileToolStripMenuItem.Name = "deleteSourceFileToolStripMenuItem";
            this.deleteSourceFileToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
            this.deleteSourceFileToolStripMenuItem.Text = "Delete source file";
            this.deleteSourceFileToolStripMenuItem.Click += new System.EventHandler(this.deleteSourceFileToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "action_ok.bmp");
            this.imageList1.Images.SetKeyName(1, "action_stop.bmp");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.objectListView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.buttonIgnoreSelected);
            this.splitContainer1.Panel2.Controls.Add(this.buttonRun);
            this.splitContainer1.Panel2.Controls.Add(this.buttonDelete);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.buttonClose);
            this.splitContainer1.Size = new System.Drawing.Size(940, 451);
            this.splitContainer1.SplitterDistance = 392;
            this.splitContainer1.TabIndex = 6;
            // 
            // buttonIgnoreSelected
            // 
            this.buttonIgnoreSelected.Location = new System.Drawing.Point(140, 5);
            this.buttonIgnoreSelected.Name = "buttonIgnoreSelected";
            this.buttonIgnoreSelected.Size = new System.Drawing.Size(234, 23);
            this.buttonIgnoreSelected.TabIndex = 5;
            this.buttonIgnoreSelected.Text = "Exclude selected files from synchronization";
            this.buttonIgnoreSelected.UseVisualStyleBackColor = true;
            this.buttonIgnoreSelected.Click += new System.EventHandler(this.buttonIgnoreSelected_Click);
            // 
            // buttonRun
            // 
            this.buttonRun.Location = new System.Drawing.Point(561, 5);
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.Size = new System.Drawing.Size(111, 23);
            this.buttonRun.TabIndex = 2;
            this.buttonRun.Text = "Run actions";
            this.buttonRun.UseVisualStyleBackColor = true;
            this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(21, 5);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(87, 23);
            this.buttonDelete.TabIndex = 3;
            this.buttonDelete.Text = "Delete file";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(177, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Right-click any item for more actions";
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(690, 5);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // olvColumn1
            // 
            this.olvColumn1.AspectName = "ActionToDo";
            this.olvColumn1.Text = "Action";
            this.olvColumn1.Width = 120;
            // 
            // olvColumnItem
            // 
            this.olvColumnItem.AspectName = "FileName";
            this.olvColumnItem.Text = "Item";
            this.olvColumnItem.Width = 103;
            // 
            // olvColumn2
            // 
            this.olvColumn2.AspectName = "SourcePath";
            this.olvColumn2.Text = "Source";
            this.olvColumn2.Width = 312;
            // 
            // olvColumnLMSource
            // 
            this.olvColumnLMSource.AspectName = "SourceModified";
            this.olvColumnLMSource.Text = "Last Modified";
            this.olvColumnLMSource.Width = 130;
            // 
            // olvColumn3
            // 
            this.olvColumn3.AspectName = "TargetPath";
            this.olvColumn3.Text = "Target";
            this.olvColumn3.Width = 202;
            // 
            // olvColumnLMTarget
            // 
            this.olvColumnLMTarget.AspectName = "TargetModified";
            this.olvColumnLMTarget.Text = "Last Modified";
            this.olvColumnLMTarget.Width = 130;
            // 
            // objectListView1
            // 
            this.objectListView1.AlternateRowBackColor = System.Drawing.Color.Empty;
            this.objectListView1.CheckBoxes = true;
            this.objectListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumn1,
            this.olvColumnItem,
            this.olvColumn2,
            this.olvColumnLMSource,
            this.olvColumn3,
            this.olvColumnLMTarget});
            this.objectListView1.ContextMenuStrip = this.contextMenuStrip1;
            this.objectListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.objectListView1.EmptyListMsg = null;
            this.objectListView1.FullRowSelect = true;
            this.objectListView1.Location = new System.Drawing.Point(0, 0);
            this.objectListView1.Name = "objectListView1";
            this.objectListView1.ShowGroups = false;
            this.objectListView1.ShowItemToolTips = true;
            this.objectListView1.Size = new System.Drawing.Size(940, 392);
            this.objectListView1.SmallImageList = this.imageList1;
            this.objectListView1.TabIndex = 0;
            this.objectListView1.UseCompatibleStateImageBehavior = false;
            this.objectListView1.View = System.Windows.Forms.View.Details;
            this.objectListView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.objectListView1_ItemChecked);
            // 
            // ActionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(940, 451);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ActionsForm";
            this.Text = "Synchronize actions to be performed";
            this.Load += new System.EventHandler(this.ActionsForm_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private BrightIdeasSoftware.ObjectListView objectListView1;
        private BrightIdeasSoftware.OLVColumn olvColumn1;
        private BrightIdeasSoftware.OLVColumn olvColumn2;
        private BrightIdeasSoftware.OLVColumn olvColumn3;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem openFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openTargetFolderToolStripMenuItem;
        private System.Windows.Forms.Button buttonRun;
        private BrightIdeasSoftware.OLVColumn olvColumnLMSource;
        private BrightIdeasSoftware.OLVColumn olvColumnLMTarget;
        private BrightIdeasSoftware.OLVColumn olvColumnItem;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolStripMenuItem deleteSourceFileToolStripMenuItem;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonIgnoreSelected;
        private System.Windows.Forms.SplitContainer splitContainer1;
    }
}
