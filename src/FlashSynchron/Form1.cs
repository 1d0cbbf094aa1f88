/*
 * Form1 takes a source and a flash drive folder plus the Settings tab choices and runs a
 * synchronization in two passes. The first pass is a synchronous preview whose actions ActionsForm
 * lists. The second is a background run with freshly built options plus the items the dialog
 * returns as skipped. The Progress, Error and Completed handlers update the bar and status label,
 * ask the user how to handle each error, and, after a run that was not aborted, save a listing of
 * both folders for the next intelligent delete. mFolder and mStop are shared between the button
 * handlers and these event handlers.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using FlashSynchronizer;

namespace FlashSynchron
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Besides the captions, this also names the subfolder of the application data folder that
        /// holds the old files list.
        /// </summary>
        public const string ProgramName = "FlashSynchron";

        // the files and folders present after the last synchronization, read by intelligent delete
        public static string OldFilesListPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProgramName), "old-files.list");

        /// <summary>
        /// A new instance is made on each Synchronize click, and folder_Completed reads its
        /// SourcePath and TargetPath.
        /// </summary>
        private SynchronizedFolder mFolder;

        // set by the Stop button, the next Progress report then answers Abort
        private bool mStop = false;

        public Form1()
        {
            InitializeComponent();
            // GetOptions casts SelectedIndex straight to SynchronizeMode, so the order of the
            // combo items must match that enum's order.
            comboBoxMode.SelectedIndex = 0;
            // When the saved value is true, this raises CheckedChanged, which saves the same value
            // back.
            checkBoxUseIgnoreLists.Checked = Settings1.Default.UseIgnoreLists;
        }

        private void buttonSynchronize_Click(object sender, EventArgs e)
        {
            string source = textBoxSource.Text.Trim();
            string target = textBoxTarget.Text.Trim();
            // Only the source must exist; the target only has to be non-empty.
            if (source.Length == 0 || !Directory.Exists(source) || target.Length == 0)
            {
                MessageBox.Show("Please enter an existing source folder and a target folder.", ProgramName);
                return;
            }

            mFolder = new SynchronizedFolder(source, target);
            mFolder.Progress += new SynchronizedFolderEventHandler(folder_Progress);
            mFolder.Error += new SynchronizedFolderEventHandler(folder_Error);
            mFolder.Completed += new SynchronizedFolderEventHandler(folder_Completed);
            // Reset so that a Stop pressed during an earlier run does not abort this one.
            mStop = false;

            // preview the actions first, the user chooses which of them to run
            SynchronizedFolder.SynchronizeOptions options = GetOptions(source, target);
            // Options are passed by ref, so the preview's Actions come back in this variable for
            // the dialog.
            options.StatsOnly = true;
            Cursor.Current = Cursors.WaitCursor;
            mFolder.Synchronize(ref options);

            using (ActionsForm form = new ActionsForm())
            {
                form.ListOfActions = new ArrayList();
                form.ListOfActions.Add(options.Actions);
                form.FlashDriveLetter = Path.GetPathRoot(target);
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;

                // Options are built again for the real run and then get the dialog's SkipItems on
                // top of any ignore-list items.
                options = GetOptions(source, target);
                options.SkipItems.AddRange(form.SkipItems);
            }

            // Synchronize stays disabled until folder_Completed enables it again.
            buttonSynchronize.Enabled = false;
            buttonStop.Enabled = true;
            progressBar1.Value = 0;
            mFolder.SynchronizeInBackground(options);
        }

        /// <summary>
        /// Builds the options from the Settings tab. Ignore lists are read from both folders, and
        /// intelligent delete gets the list saved by the last synchronization.
        /// </summary>
        private SynchronizedFolder.SynchronizeOptions GetOptions(string source, string target)
        {
            SynchronizedFolder.SynchronizeOptions options = new SynchronizedFolder.SynchronizeOptions();
            options.Mode = (SynchronizedFolder.SynchronizeMode)comboBoxMode.SelectedIndex;
            options.DeleteSingles = checkBoxDeleteSingles.Checked;
            options.NoDeleteInSource = checkBoxNoDeleteInSource.Checked;
            options.UseArchiveAttribute = checkBoxUseArchiveAttribute.Checked;
            options.IgnoreDST = checkBoxIgnoreDST.Checked;
            options.DoIntelligentDelete = checkBoxIntelligentDelete.Checked;

            foreach (string mask in textBoxExcludeMasks.Lines)
            {
                if (mask.Trim().Length > 0)
                    options.ExcludeMasks.Add(mask.Trim());
            }

            // This reads the stored setting rather than the checkbox; the two agree because
            // CheckedChanged saves every change.
            if (Settings1.Default.UseIgnoreLists)
            {
                string flashRoot = Path.GetPathRoot(target);
                // The third argument is true for the source only when both folders share a drive
                // root. For example, "E:\docs" and "E:\sync" both give "E:\".
                options.SkipItems.AddRange(IgnoreList.GetList(source, true, Path.GetPathRoot(source) == flashRoot));
                options.SkipItems.AddRange(IgnoreList.GetList(target, true, true));
            }

            if (options.DoIntelligentDelete)
                options.ListOfOldFiles = new OldFilesList(OldFilesListPath);

            return options;
        }

        private void folder_Progress(object sender, SynchronizedFolderEventArgs e)
        {
            // The value is clamped to the bar's default 0..100 range, so 130 shows as 100 and -5
            // as 0.
            progressBar1.Value = Math.Max(0, Math.Min(100, e.Progress));
            labelStatus.Text = e.SourceFile;
            if (mStop)
                e.ActionToTake = SynchronizedFolder.ErrorActions.Abort;
        }

        private void folder_Error(object sender, SynchronizedFolderEventArgs e)
        {
            DialogResult res = MessageBox.Show(e.Message + "\n\n" + e.SourceFile + "\n" + e.TargetFile +
                                               "\n\nYes: overwrite, No: skip this file, Cancel: abort the synchronization.",
                                               ProgramName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
            if (res == DialogResult.Yes)
                e.ActionToTake = SynchronizedFolder.ErrorActions.Overwrite;
            else if (res == DialogResult.No)
                e.ActionToTake = SynchronizedFolder.ErrorActions.Skip;
            else
                e.ActionToTake = SynchronizedFolder.ErrorActions.Abort;
        }

        private void folder_Completed(object sender, SynchronizedFolderEventArgs e)
        {
            labelStatus.Text = (e.Aborted ? "Aborted. " : "Done. ") + e.FilesCopied + " copied, " + e.FilesDeleted + " deleted, " +
                               e.FilesSkipped + " skipped, " + e.FilesFailed + " failed.";
            // An aborted run keeps the list saved by the last complete run.
            if (!e.Aborted)
                SaveOldFilesList(mFolder.SourcePath, mFolder.TargetPath);

            buttonSynchronize.Enabled = true;
            buttonStop.Enabled = false;
        }

        /// <summary>
        /// Writes every file and folder under both folders, which the next intelligent delete reads.
        /// </summary>
        private static void SaveOldFilesList(string source, string target)
        {
            // This creates the application data subfolder if it is missing and does nothing if it
            // already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(OldFilesListPath));
            SimpleFileList list = new SimpleFileList(OldFilesListPath);
            foreach (string folder in new string[] { source, target })
            {
                if (!Directory.Exists(folder))
                    continue;
                // Entries from both folders are added recursively, files and folders alike, as
                // full paths.
                foreach (string item in Directory.GetFileSystemEntries(folder, "*", SearchOption.AllDirectories))
                    list.Add(item);
            }
            list.SaveReplace();
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            mStop = true;
        }

        private void textBoxTarget_TextChanged(object sender, EventArgs e)
        {
            labelDrive.Text = "";
            try
            {
                string root = Path.GetPathRoot(textBoxTarget.Text.Trim());
                // GetPathRoot gives "" for a relative path such as "docs", so no drive line is
                // shown; "E:\x" gives "E:\".
                if (root.Length > 0)
                {
                    string label = SynchronizedFolder.GetVolumeLabel(root);
                    labelDrive.Text = "Drive " + root + (label.Length > 0 ? " (" + label + ")" : "") + ", free space: " +
                                      SynchronizedFolder.GetSizeString(new DriveInfo(root).AvailableFreeSpace);
                }
            }
            catch (Exception)
            {
                // no drive information for an incomplete or invalid path
            }
        }

        private void checkBoxUseIgnoreLists_CheckedChanged(object sender, EventArgs e)
        {
            // The setting is saved at once, so it still holds at the next start and GetOptions
            // reads it on the next run.
            Settings1.Default.UseIgnoreLists = checkBoxUseIgnoreLists.Checked;
            Settings1.Default.Save();
        }
    }
}
