namespace FlashSynchron
{
    partial class Form1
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
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageSynchronize = new System.Windows.Forms.TabPage();
            this.labelSource = new System.Windows.Forms.Label();
            this.textBoxSource = new System.Windows.Forms.TextBox();
            this.labelTarget = new System.Windows.Forms.Label();
            this.textBoxTarget = new System.Windows.Forms.TextBox();
            this.labelDrive = new System.Windows.Forms.Label();
            this.buttonSynchronize = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.labelStatus = new System.Windows.Forms.Label();
            this.tabPageSettings = new System.Windows.Forms.TabPage();
            this.labelMode = new System.Windows.Forms.Label();
            this.comboBoxMode = new System.Windows.Forms.ComboBox();
            this.checkBoxDeleteSingles = new System.Windows.Forms.CheckBox();
            this.checkBoxNoDeleteInSource = new System.Windows.Forms.CheckBox();
            this.checkBoxUseArchiveAttribute = new System.Windows.Forms.CheckBox();
            this.checkBoxIgnoreDST = new System.Windows.Forms.CheckBox();
            this.checkBoxIntelligentDelete = new System.Windows.Forms.CheckBox();
            this.labelExcludeMasks = new System.Windows.Forms.Label();
            this.textBoxExcludeMasks = new System.Windows.Forms.TextBox();
            this.checkBoxUseIgnoreLists = new System.Windows.Forms.CheckBox();
            this.tabControl1.SuspendLayout();
            this.tabPageSynchronize.SuspendLayout();
            this.tabPageSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageSynchronize);
            this.tabControl1.Controls.Add(this.tabPageSettings);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(524, 301);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPageSynchronize
            // 
            this.tabPageSynchronize.Controls.Add(this.labelSource);
            this.tabPageSynchronize.Controls.Add(this.textBoxSource);
            this.tabPageSynchronize.Controls.Add(this.labelTarget);
            this.tabPageSynchronize.Controls.Add(this.textBoxTarget);
            this.tabPageSynchronize.Controls.Add(this.labelDrive);
            this.tabPageSynchronize.Controls.Add(this.buttonSynchronize);
            this.tabPageSynchronize.Controls.Add(this.buttonStop);
            this.tabPageSynchronize.Controls.Add(this.progressBar1);
            this.tabPageSynchronize.Controls.Add(this.labelStatus);
            this.tabPageSynchronize.Location = new System.Drawing.Point(4, 22);
            this.tabPageSynchronize.Name = "tabPageSynchronize";
            this.tabPageSynchronize.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSynchronize.Size = new System.Drawing.Size(516, 275);
            this.tabPageSynchronize.TabIndex = 0;
            this.tabPageSynchronize.Text = "Synchronize";
            this.tabPageSynchronize.UseVisualStyleBackColor = true;
            // 
            // labelSource
            // 
            this.labelSource.AutoSize = true;
            this.labelSource.Location = new System.Drawing.Point(8, 15);
            this.labelSource.Name = "labelSource";
            this.labelSource.TabIndex = 0;
            this.labelSource.Text = "Source folder:";
            // 
            // textBoxSource
            // 
            this.textBoxSource.Location = new System.Drawing.Point(130, 12);
            this.textBoxSource.Name = "textBoxSource";
            this.textBoxSource.Size = new System.Drawing.Size(370, 20);
            this.textBoxSource.TabIndex = 1;
            // 
            // labelTarget
            // 
            this.labelTarget.AutoSize = true;
            this.labelTarget.Location = new System.Drawing.Point(8, 45);
            this.labelTarget.Name = "labelTarget";
            this.labelTarget.TabIndex = 2;
            this.labelTarget.Text = "Flash drive folder:";
            // 
            // textBoxTarget
            // 
            this.textBoxTarget.Location = new System.Drawing.Point(130, 42);
            this.textBoxTarget.Name = "textBoxTarget";
            this.textBoxTarget.Size = new System.Drawing.Size(370, 20);
            this.textBoxTarget.TabIndex = 3;
            this.textBoxTarget.TextChanged += new System.EventHandler(this.textBoxTarget_TextChanged);
            // 
            // labelDrive
            // 
            this.labelDrive.AutoSize = true;
            this.labelDrive.Location = new System.Drawing.Point(127, 68);
            this.labelDrive.Name = "labelDrive";
            this.labelDrive.TabIndex = 4;
            this.labelDrive.Text = "";
            // 
            // buttonSynchronize
            // 
            this.buttonSynchronize.Location = new System.Drawing.Point(130, 95);
            this.buttonSynchronize.Name = "buttonSynchronize";
            this.buttonSynchronize.Size = new System.Drawing.Size(100, 23);
            this.buttonSynchronize.TabIndex = 5;
            this.buttonSynchronize.Text = "Synchronize";
            this.buttonSynchronize.UseVisualStyleBackColor = true;
            this.buttonSynchronize.Click += new System.EventHandler(this.buttonSynchronize_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Enabled = false;
            this.buttonStop.Location = new System.Drawing.Point(236, 95);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(75, 23);
            this.buttonStop.TabIndex = 6;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(11, 135);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(489, 23);
            this.progressBar1.TabIndex = 7;
            // 
            // labelStatus
            // 
            this.labelStatus.AutoEllipsis = true;
            this.labelStatus.Location = new System.Drawing.Point(8, 165);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(492, 40);
            this.labelStatus.TabIndex = 8;
            // 
            // tabPageSettings
            // 
            this.tabPageSettings.Controls.Add(this.labelMode);
            this.tabPageSettings.Controls.Add(this.comboBoxMode);
            this.tabPageSettings.Controls.Add(this.checkBoxDeleteSingles);
            this.tabPageSettings.Controls.Add(this.checkBoxNoDeleteInSource);
            this.tabPageSettings.Controls.Add(this.checkBoxUseArchiveAttribute);
            this.tabPageSettings.Controls.Add(this.checkBoxIgnoreDST);
            this.tabPageSettings.Controls.Add(this.checkBoxIntelligentDelete);
            this.tabPageSettings.Controls.Add(this.labelExcludeMasks);
            this.tabPageSettings.Controls.Add(this.textBoxExcludeMasks);
            this.tabPageSettings.Controls.Add(this.checkBoxUseIgnoreLists);
            this.tabPageSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageSettings.Name = "tabPageSettings";
            this.tabPageSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSettings.Size = new System.Drawing.Size(516, 275);
            this.tabPageSettings.TabIndex = 1;
            this.tabPageSettings.Text = "Settings";
            this.tabPageSettings.UseVisualStyleBackColor = true;
            // 
            // labelMode
            // 
            this.labelMode.AutoSize = true;
            this.labelMode.Location = new System.Drawing.Point(8, 15);
            this.labelMode.Name = "labelMode";
            this.labelMode.TabIndex = 0;
            this.labelMode.Text = "Mode:";
            // 
            // comboBoxMode
            // 
            this.comboBoxMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMode.Items.AddRange(new object[] {
            "Synchronize both ways",
            "Overwrite all files on the target",
            "Overwrite older files on the target",
            "Overwrite different files on the target"});
            this.comboBoxMode.Location = new System.Drawing.Point(130, 12);
            this.comboBoxMode.Name = "comboBoxMode";
            this.comboBoxMode.Size = new System.Drawing.Size(250, 21);
            this.comboBoxMode.TabIndex = 1;
            // 
            // checkBoxDeleteSingles
            // 
            this.checkBoxDeleteSingles.AutoSize = true;
            this.checkBoxDeleteSingles.Location = new System.Drawing.Point(11, 45);
            this.checkBoxDeleteSingles.Name = "checkBoxDeleteSingles";
            this.checkBoxDeleteSingles.TabIndex = 2;
            this.checkBoxDeleteSingles.Text = "Delete files and folders that exist on one side only";
            this.checkBoxDeleteSingles.UseVisualStyleBackColor = true;
            // 
            // checkBoxNoDeleteInSource
            // 
            this.checkBoxNoDeleteInSource.AutoSize = true;
            this.checkBoxNoDeleteInSource.Checked = true;
            this.checkBoxNoDeleteInSource.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxNoDeleteInSource.Location = new System.Drawing.Point(29, 68);
            this.checkBoxNoDeleteInSource.Name = "checkBoxNoDeleteInSource";
            this.checkBoxNoDeleteInSource.TabIndex = 3;
            this.checkBoxNoDeleteInSource.Text = "Do not delete in the source folder";
            this.checkBoxNoDeleteInSource.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseArchiveAttribute
            // 
            this.checkBoxUseArchiveAttribute.AutoSize = true;
            this.checkBoxUseArchiveAttribute.Checked = true;
            this.checkBoxUseArchiveAttribute.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseArchiveAttribute.Location = new System.Drawing.Point(11, 91);
            this.checkBoxUseArchiveAttribute.Name = "checkBoxUseArchiveAttribute";
            this.checkBoxUseArchiveAttribute.TabIndex = 4;
            this.checkBoxUseArchiveAttribute.Text = "Use the archive attribute";
            this.checkBoxUseArchiveAttribute.UseVisualStyleBackColor = true;
            // 
            // checkBoxIgnoreDST
            // 
            this.checkBoxIgnoreDST.AutoSize = true;
            this.checkBoxIgnoreDST.Checked = true;
            this.checkBoxIgnoreDST.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIgnoreDST.Location = new System.Drawing.Point(11, 114);
            this.checkBoxIgnoreDST.Name = "checkBoxIgnoreDST";
            this.checkBoxIgnoreDST.TabIndex = 5;
            this.checkBoxIgnoreDST.Text = "Ignore one hour differences (daylight saving time)";
            this.checkBoxIgnoreDST.UseVisualStyleBackColor = true;
            // 
            // checkBoxIntelligentDelete
            // 
            this.checkBoxIntelligentDelete.AutoSize = true;
            this.checkBoxIntelligentDelete.Location = new System.Drawing.Point(11, 137);
            this.checkBoxIntelligentDelete.Name = "checkBoxIntelligentDelete";
            this.checkBoxIntelligentDelete.TabIndex = 6;
            this.checkBoxIntelligentDelete.Text = "Intelligent delete: remove items deleted on the other side since the last synchronization";
            this.checkBoxIntelligentDelete.UseVisualStyleBackColor = true;
            // 
            // labelExcludeMasks
            // 
            this.labelExcludeMasks.AutoSize = true;
            this.labelExcludeMasks.Location = new System.Drawing.Point(8, 165);
            this.labelExcludeMasks.Name = "labelExcludeMasks";
            this.labelExcludeMasks.TabIndex = 7;
            this.labelExcludeMasks.Text = "Exclude paths containing (one a line):";
            // 
            // textBoxExcludeMasks
            // 
            this.textBoxExcludeMasks.Location = new System.Drawing.Point(11, 181);
            this.textBoxExcludeMasks.Name = "textBoxExcludeMasks";
            this.textBoxExcludeMasks.Multiline = true;
            this.textBoxExcludeMasks.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxExcludeMasks.Size = new System.Drawing.Size(489, 50);
            this.textBoxExcludeMasks.TabIndex = 8;
            // 
            // checkBoxUseIgnoreLists
            // 
            this.checkBoxUseIgnoreLists.AutoSize = true;
            this.checkBoxUseIgnoreLists.Location = new System.Drawing.Point(11, 240);
            this.checkBoxUseIgnoreLists.Name = "checkBoxUseIgnoreLists";
            this.checkBoxUseIgnoreLists.TabIndex = 9;
            this.checkBoxUseIgnoreLists.Text = "Allow files to be permanently excluded from synchronization";
            this.checkBoxUseIgnoreLists.UseVisualStyleBackColor = true;
            this.checkBoxUseIgnoreLists.CheckedChanged += new System.EventHandler(this.checkBoxUseIgnoreLists_CheckedChanged);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(524, 301);
            this.Controls.Add(this.tabControl1);
            this.Name = "Form1";
            this.Text = "FlashSynchron";
            this.tabControl1.ResumeLayout(false);
            this.tabPageSynchronize.ResumeLayout(false);
            this.tabPageSynchronize.PerformLayout();
            this.tabPageSettings.ResumeLayout(false);
            this.tabPageSettings.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageSynchronize;
        private System.Windows.Forms.Label labelSource;
        private System.Windows.Forms.TextBox textBoxSource;
        private System.Windows.Forms.Label labelTarget;
        private System.Windows.Forms.TextBox textBoxTarget;
        private System.Windows.Forms.Label labelDrive;
        private System.Windows.Forms.Button buttonSynchronize;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.TabPage tabPageSettings;
        private System.Windows.Forms.Label labelMode;
        private System.Windows.Forms.ComboBox comboBoxMode;
        private System.Windows.Forms.CheckBox checkBoxDeleteSingles;
        private System.Windows.Forms.CheckBox checkBoxNoDeleteInSource;
        private System.Windows.Forms.CheckBox checkBoxUseArchiveAttribute;
        private System.Windows.Forms.CheckBox checkBoxIgnoreDST;
        private System.Windows.Forms.CheckBox checkBoxIntelligentDelete;
        private System.Windows.Forms.Label labelExcludeMasks;
        private System.Windows.Forms.TextBox textBoxExcludeMasks;
        private System.Windows.Forms.CheckBox checkBoxUseIgnoreLists;
    }
}
