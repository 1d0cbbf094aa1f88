/*
 * Shows a checked list of pending synchronization actions, lets the user open folders, delete
 * source files or exclude rows, and reports the outcome back to the caller through DialogResult
 * and SkipItems. The caller must set ListOfActions before showing the form, because Load flattens
 * it into the list view and creates a new SkipItems. Run returns OK and adds the paths of
 * unchecked rows to SkipItems, while Close returns Cancel. Deleting a file adds its paths to
 * SkipItems right away and drops its row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace FlashSynchron
{
    public partial class ActionsForm : Form
    {
        // list of lists of actions to be displayed
        public System.Collections.ArrayList ListOfActions;

        // whether the check statuses of any items were changed
        private bool CheckChanged = false;

        // list of paths to be skipped because the user did not want them synchronized
        public List<string> SkipItems;

        /// <summary>
        /// Passed unchanged to IgnoreList.SaveList when rows are excluded.
        /// </summary>
        public string FlashDriveLetter;

        public ActionsForm()
        {
            InitializeComponent();
        }

        private void ActionsForm_Load(object sender, EventArgs e)
        {
            // make sure a list has been assigned to this form
            if (ListOfActions == null)
            {
                // Every element of ListOfActions must be a List of ActionInfo, or the cast in the
                // foreach below throws.
                throw new Exception("ListOfActions must be set before showing this form.");
            }

            // load the ListView from the list
            List<FlashSynchronizer.SynchronizedFolder.ActionInfo> list = new List<FlashSynchronizer.SynchronizedFolder.ActionInfo>();
            // Flattens the nested lists in order, so two lists of 3 and 2 actions become one list
            // of 5 rows.
            foreach (List<FlashSynchronizer.SynchronizedFolder.ActionInfo> l in this.ListOfActions)
            {
                foreach (FlashSynchronizer.SynchronizedFolder.ActionInfo item in l)
                {
                    list.Add(item);
                }
            }

            objectListView1.SetObjects(list);

            // check all the items at first
            foreach (ListViewItem lvi in objectListView1.Items)
            {
                // Each assignment raises ItemChecked, which sets CheckChanged to true.
                lvi.Checked = true;
            }

            // Reset after the check loop so that the initial checking does not count as a user
            // change.
            this.CheckChanged = false;
            this.SkipItems = new List<string>();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // if check statuses of items were changed, warn user that they'll be lost
            int countChanged = 0;
            // The flag only says that some check toggled; the loop then counts rows that are still
            // unchecked, so a user who unchecks and re-checks a row closes without a prompt.
            if (this.CheckChanged)
            {
                foreach (BrightIdeasSoftware.OLVListItem item in this.objectListView1.Items)
                {
                    if (!item.Checked)
                    {
                        countChanged++;
                    }
                }

                if (countChanged > 0)
                {
                    DialogResult res = MessageBox.Show("The changes you have made will be lost if you do not run the actions now.\n" +
                                                       "Do you really want to close this windows and lose changes?", Form1.ProgramName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (res != DialogResult.Yes)            // abort closing
                    {
                        return;
                    }
                }
            }

            // Cancel tells the caller not to run the actions. SkipItems holds only the rows whose
            // file was deleted, because only buttonRun adds the unchecked ones.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void openFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The context menu acts on SelectedObject, which is a single row; with several rows
            // selected nothing happens.
            if (objectListView1.SelectedObject is FlashSynchronizer.SynchronizedFolder.ActionInfo)
            {
                FlashSynchronizer.SynchronizedFolder.ActionInfo info = this.objectListView1.SelectedObject as FlashSynchronizer.SynchronizedFolder.ActionInfo;
                if (info != null)
                {
                    this.OpenFolder(info, true);
                }
                else
                {
                    MessageBox.Show("This action is not valid for current selection.", Form1.ProgramName);
                }
            }
        }

        private void OpenFolder(FlashSynchronizer.SynchronizedFolder.ActionInfo info, bool source)
        {
            // get folder path to use
            string path;
            // source picks which side of the action to open; the menu handlers pass true for
            // source and false for target.
            if (source)
                path = info.SourcePath;
            else
                path = info.TargetPath;

            if (path == null || path.Length == 0)
            {
                MessageBox.Show("This action is not valid for current selection.", Form1.ProgramName);
                return;
            }

            // compute correct folder path
            if (!info.ActionToDo.ToString().Contains("Folder"))
                path = System.IO.Path.GetDirectoryName(path);

            // GetDirectoryName yields an empty string for a bare file name with no directory part.
            if (path.Length == 0) return;

            // open folder
            if (System.IO.Directory.Exists(path))
            {
                try
                {
                    // Starting a directory path hands it to the shell, which opens it in a file
                    // browser window.
                    System.Diagnostics.Process.Start(path);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not open the folder, message: \n\n" + ex.Message, Form1.ProgramName);
                }
            }
            else
                MessageBox.Show("The folder does not exist.\n\n" + path, Form1.ProgramName);


        }

        private void openTargetFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (objectListView1.SelectedObject is FlashSynchronizer.SynchronizedFolder.ActionInfo)
            {
                FlashSynchronizer.SynchronizedFolder.ActionInfo info = this.objectListView1.SelectedObject as FlashSynchronizer.SynchronizedFolder.ActionInfo;
                this.OpenFolder(info, false);
            }
        }

        private void buttonRun_Click(object sender, EventArgs e)
        {
            // With no check changes since Load every row is still checked, so there is nothing to
            // skip.
            if (this.CheckChanged)
            {
                // check if items were unchecked, if yes, add their source and target paths to skip list
                foreach (BrightIdeasSoftware.OLVListItem item in this.objectListView1.Items)
                {
                    if (!item.Checked)
                    {
                        FlashSynchronizer.SynchronizedFolder.ActionInfo info = item.RowObject as FlashSynchronizer.SynchronizedFolder.ActionInfo;
                        if (info != null)
                        {
                            // Empty paths are left out, so a one-sided action adds a single entry.
                            if (info.SourcePath.Length > 0)
                                this.SkipItems.Add(info.SourcePath);

                            if (info.TargetPath.Length > 0)
                                this.SkipItems.Add(info.TargetPath);
                        }
                    }
                }
            }

            // OK tells the caller to run the actions, leaving out those whose paths are in
            // SkipItems.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void objectListView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Also fires while Load checks every row, which is why Load clears the flag
            // afterwards.
            this.CheckChanged = true;
        }

        private void deleteSourceFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Routes the menu command through the button handler so both use one delete path.
            this.buttonDelete.PerformClick();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selected = this.objectListView1.SelectedItems;

            // if more than one item is selected, we have to ask for confirmation
            if (selected.Count > 1)
            {
                // With several rows one confirmation covers them all, and DeleteSourceFile is then
                // called with askUser false so it does not prompt per file.
                DialogResult res = MessageBox.Show("\n\nDo you really want to delete selected files?",
                                                    Form1.ProgramName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res != DialogResult.Yes)
                {
                    return;
                }

                // delete all
                foreach (ListViewItem lvi in selected)
                {
                    BrightIdeasSoftware.OLVListItem item = lvi as BrightIdeasSoftware.OLVListItem;
                    if (item != null)
                    {
                        FlashSynchronizer.SynchronizedFolder.ActionInfo ai = item.RowObject as FlashSynchronizer.SynchronizedFolder.ActionInfo;
                        if (ai != null)
                        {
                            bool deleted = this.DeleteSourceFile(ai, false);
                            // remove item from ListView
                            if (deleted)
                            {
                                this.objectListView1.Items.Remove(lvi);
                            }
                        }
                    }
                }
            }
            else
            {
                if (selected.Count == 0)
                    return;
                
                BrightIdeasSoftware.OLVListItem item = selected[0] as BrightIdeasSoftware.OLVListItem;
                FlashSynchronizer.SynchronizedFolder.ActionInfo ai = item.RowObject as FlashSynchronizer.SynchronizedFolder.ActionInfo;
                // A single selected row gets its own prompt, which shows the file path.
                bool deleted = this.DeleteSourceFile(ai, true);
                if (deleted)
                {
                    // A row is removed only when its file really went to the recycle bin.
                    this.objectListView1.Items.Remove(selected[0]);
                }
            }
        }

        /// <summary>
        /// Returns true only when the source file was sent to the recycle bin, and then adds both
        /// paths to SkipItems, so the action is not run. Folder actions, an empty path, a missing
        /// file or a declined prompt return false. The target side is never touched.
        /// </summary>
        private bool DeleteSourceFile(FlashSynchronizer.SynchronizedFolder.ActionInfo info, bool askUser)
        {
            string path;
            bool ret = false;

            path = info.SourcePath;
            // Folder actions are recognized from the action name, the same test OpenFolder uses.
            if (info.ActionToDo.ToString().Contains("Folder"))
            {
                if (askUser)
                    MessageBox.Show("Selected item is folder. It cannot be deleted this way.\nPlease use the Open Folder command and delete the folder in the window which opens.",
                    Form1.ProgramName);

                return ret;
            }

            if (path.Length == 0) 
                return ret;

            if (System.IO.File.Exists(path))
            {
                // ask user
                if (askUser)
                {
                    DialogResult res = MessageBox.Show(path +"\n\nDo you really want to delete this file?",
                                                       Form1.ProgramName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (res != DialogResult.Yes)
                    {
                        return ret;
                    }
                }

                try
                {
                    // delete the file
                    Cursor.Current = Cursors.WaitCursor;
                    // OnlyErrorDialogs shows the shell's error dialogs but no progress or
                    // confirmation, and the recycle-bin option keeps the file recoverable.
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(path,
                                                                       Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs,
                                                                       Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                    ret = true;
                    // Paths are added only after DeleteFile returned, so a failed delete leaves
                    // SkipItems unchanged and the catch below reports it.
                    this.SkipItems.Add(path);
                    if (info.TargetPath.Length > 0)
                        this.SkipItems.Add(info.TargetPath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error deleting the file: " + ex.Message, Form1.ProgramName);
                }
            }
            else
                MessageBox.Show("The file does not exist.\n\n" + path, Form1.ProgramName);

            return ret;
        }

        private void buttonIgnoreSelected_Click(object sender, EventArgs e)
        {
            // The warning does not stop the save; the rows are still written to the ignore list.
            if (!Settings1.Default.UseIgnoreLists)
                MessageBox.Show("Please note that the \"Allow files to be permanently excluded from synchronization\" must be anabled in the Settings tab " +
                                "for this action to have effect and it is currently not enabled!");

            List<string> list = new List<string>();
            int count = 0;

            ListView.SelectedListViewItemCollection selected = this.objectListView1.SelectedItems;

            if (selected.Count == 0)
            {
                MessageBox.Show("Nothing is selected in the list.\nPlease select the items you wish to exclude.");
                return;
            }

            foreach (ListViewItem lvi in selected)
            {
                BrightIdeasSoftware.OLVListItem item = lvi as BrightIdeasSoftware.OLVListItem;
                if (item != null)
                {
                    FlashSynchronizer.SynchronizedFolder.ActionInfo ai = item.RowObject as FlashSynchronizer.SynchronizedFolder.ActionInfo;
                    if (ai != null)
                    {
                        // Both paths are added for every row, even when one of them is empty, so
                        // list holds two entries per row while count holds one.
                        list.Add(ai.SourcePath);
                        list.Add(ai.TargetPath);
                        count++;
                    }
                }
            }

            if (list.Count > 0)
            {
                // Excluded rows stay in this list and keep their check state, so unless unchecked
                // they are still run this time.
                IgnoreList.SaveList(list, FlashDriveLetter);
            }

            MessageBox.Show(count.ToString() + " items saved.\n" + 
                            "The excluded items will no longer be displayed in this preview or reported as needing synchronization.\n" + 
                            "If you wish to synchronize those files again, you can delete the " + IgnoreList.IgnoreListName + 
                            " file in each folder that contains excluded files you no longer want to exclude.");

        }

    }
}
