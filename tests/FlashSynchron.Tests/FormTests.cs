/*
 * Exercises the two Windows Forms windows by showing them for real and driving their named
 * controls, with no mocking. Find locates a control by name anywhere below a parent. AnswerDialogs
 * answers a modal dialog that a click is about to open, because ShowDialog and MessageBox would
 * otherwise block the test thread. The ActionsForm test checks how checked, unchecked and deleted
 * rows become SkipItems. The Form1 test swaps process-wide state (the old files list path and the
 * synchronization context) and puts it back, because a background run reports back through that
 * context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FlashSynchronizer;
using Xunit;

namespace FlashSynchron.Tests
{
    public class FormTests
    {
        /// <summary>
        /// Searches nested containers too. Single throws when no control or more than one control
        /// has the name, so a renamed control fails the test here instead of later.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Answers the next modal dialog from a timer, so that ShowDialog and MessageBox return.
        /// </summary>
        private static List<Form> AnswerDialogs(Action<Form> answer)
        {
            // Filled later, from a tick, so callers read it only after the blocking click has
            // returned.
            List<Form> answered = new List<Form>();
            // A Windows Forms timer ticks on the UI thread through whatever message loop is
            // running, including the modal loop of the dialog it waits for.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Modal forms are opened last, so the last open modal form is the dialog just
                // shown; ticks before it appears find nothing and wait for the next tick.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal);
                if (dialog != null)
                {
                    // Stopping first means each call answers exactly one dialog.
                    timer.Stop();
                    answered.Add(dialog);
                    answer(dialog);
                }
            };
            timer.Start();
            return answered;
        }

        /// <summary>
        /// Builds a New action whose paths are never touched on disk, which is enough for a form
        /// that only lists and returns them.
        /// </summary>
        private static SynchronizedFolder.ActionInfo Action(string name)
        {
            return new SynchronizedFolder.ActionInfo { ActionToDo = SynchronizedFolder.ActionInfo.Action.New,
                SourcePath = "/source/" + name, TargetPath = "/target/" + name, FileName = name };
        }

        [Fact]
        public void ActionsFormShowsRowsCheckedAndReturnsTheUncheckedOnesAsSkipItems()
        {
            SynchronizedFolder.ActionInfo kept = Action("kept.txt");
            SynchronizedFolder.ActionInfo skipped = Action("unchecked.txt");
            using (ActionsForm form = new ActionsForm())
            {
                // Each list in the ArrayList is one group of actions; both groups show up as rows,
                // with FileName in the second column and every row checked to start with.
                form.ListOfActions = new ArrayList { new List<SynchronizedFolder.ActionInfo> { kept }, new List<SynchronizedFolder.ActionInfo> { skipped } };
                form.Show();
                ListView list = Find<ListView>(form, "objectListView1");
                Assert.Equal(new[] { "kept.txt", "unchecked.txt" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                Assert.All(list.Items.Cast<ListViewItem>(), i => Assert.True(i.Checked));

                // Only the unchecked row is returned, as its source path followed by its target
                // path.
                list.Items[1].Checked = false;
                Find<Button>(form, "buttonRun").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(new[] { skipped.SourcePath, skipped.TargetPath }, form.SkipItems);
            }

            using (ActionsForm form = new ActionsForm())
            {
                form.ListOfActions = new ArrayList { new List<SynchronizedFolder.ActionInfo> { kept } };
                form.Show();
                // Close gives Cancel and an empty skip list, with no row unchecked.
                Find<Button>(form, "buttonClose").PerformClick();

                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.Empty(form.SkipItems);
            }

            using (Folders f = new Folders())
            using (ActionsForm form = new ActionsForm())
            {
                SynchronizedFolder.ActionInfo deleted = new SynchronizedFolder.ActionInfo { ActionToDo = SynchronizedFolder.ActionInfo.Action.Overwrite,
                    SourcePath = f.Write(f.S("deleted.txt"), "source"), TargetPath = f.Write(f.T("deleted.txt"), "target"), FileName = "deleted.txt" };
                form.ListOfActions = new ArrayList { new List<SynchronizedFolder.ActionInfo> { deleted } };
                form.Show();
                Find<ListView>(form, "objectListView1").Items[0].Selected = true;
                // The Delete button asks for confirmation first; answering Yes deletes the
                // selected row's source file from disk, and after Run that row is also reported as
                // a skip item.
                AnswerDialogs(dialog => dialog.DialogResult = DialogResult.Yes);
                Find<Button>(form, "buttonDelete").PerformClick();
                Find<Button>(form, "buttonRun").PerformClick();

                Assert.False(File.Exists(deleted.SourcePath));
                Assert.Equal(new[] { deleted.SourcePath, deleted.TargetPath }, form.SkipItems);
            }
        }

        [Fact]
        public void MainWindowPreviewsRunsInTheBackgroundAndSavesTheOldFilesList()
        {
            // Both values are static or per-thread and outlive this test, so they are saved here
            // and restored in the finally block.
            string oldFilesListPath = Form1.OldFilesListPath;
            SynchronizationContext previous = SynchronizationContext.Current;
            using (Folders f = new Folders())
            using (Form1 form = new Form1())
            {
                try
                {
                    Form1.OldFilesListPath = Path.Combine(f.Root, "old-files.list");
                    // Without a Windows Forms context the background run would have nowhere to
                    // post its results back to the UI thread.
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    f.Write(f.S(Path.Combine("sub", "b.txt")), "source");
                    form.Show();
                    Find<TextBox>(form, "textBoxTarget").Text = f.Target;
                    Button synchronize = Find<Button>(form, "buttonSynchronize");

                    // With no source folder set, the click shows a plain dialog instead of the
                    // preview, and closing it ends the attempt.
                    List<Form> refused = AnswerDialogs(dialog => dialog.Close());
                    synchronize.PerformClick();
                    Assert.False(refused.Single() is ActionsForm);

                    Find<TextBox>(form, "textBoxSource").Text = f.Source;
                    // With both folders set, the preview opens; pressing its Run button starts the
                    // synchronization in the background.
                    List<Form> previews = AnswerDialogs(dialog => Find<Button>(dialog, "buttonRun").PerformClick());
                    synchronize.PerformClick();
                    // The button being enabled again marks the end of the run; DoEvents pumps the
                    // posted callbacks, and the deadline keeps a hung run from blocking forever.
                    DateTime deadline = DateTime.Now.AddSeconds(30);
                    while (!synchronize.Enabled && DateTime.Now < deadline)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }

                    Assert.IsType<ActionsForm>(previews.Single());
                    Assert.Equal("source", File.ReadAllText(f.T(Path.Combine("sub", "b.txt"))));
                    // After the run, the copied target file is listed in the old files list.
                    Assert.Contains(f.T(Path.Combine("sub", "b.txt")), File.ReadAllLines(Form1.OldFilesListPath));
                }
                finally
                {
                    Form1.OldFilesListPath = oldFilesListPath;
                    SynchronizationContext.SetSynchronizationContext(previous);
                }
            }
        }
    }
}
