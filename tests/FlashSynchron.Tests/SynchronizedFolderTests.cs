/*
 * Runs SynchronizedFolder against real temporary source and target folders and checks the disk
 * afterwards. The options it returns are checked as well. Most tests go through the synchronous
 * Synchronize call. RunInBackground wraps SynchronizeInBackground: it installs a chosen
 * synchronization context, waits for the Completed event and hands back its arguments. The tests
 * cover the comparison rules, the three overwrite modes and deleting target-only items. They also
 * cover preview without changes, skip and exclude lists, moving items that were deleted on the
 * other side, error answers, aborting, size strings and the file operation agent.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FlashSynchronizer;
using Xunit;
using Mode = FlashSynchronizer.SynchronizedFolder.SynchronizeMode;
using Options = FlashSynchronizer.SynchronizedFolder.SynchronizeOptions;

namespace FlashSynchron.Tests
{
    public class SynchronizedFolderTests
    {
        [Fact]
        public void SynchronizeCopiesNewAndNewerFilesBothWaysAndLeavesEqualOnes()
        {
            using (Folders f = new Folders())
            {
                // The optional third argument to Write sets a time gap in minutes, as the modes
                // theory names it.
                f.Write(f.S("new.txt"), "source");
                f.Write(f.S("back.txt"), "source", 600);
                f.Write(f.T("back.txt"), "target");
                f.Write(f.S("same.txt"), "source");
                f.Write(f.T("same.txt"), "target");
                // A gap of exactly 60 leaves both files as they are, as the asserts below show.
                f.Write(f.S("dst.txt"), "source", 60);
                f.Write(f.T("dst.txt"), "target");

                Options o = f.Run(new Options());

                Assert.Equal("source", File.ReadAllText(f.T("new.txt")));
                Assert.Equal("target", File.ReadAllText(f.S("back.txt")));
                Assert.Equal("source", File.ReadAllText(f.S("same.txt")));
                Assert.Equal("target", File.ReadAllText(f.T("same.txt")));
                Assert.Equal("source", File.ReadAllText(f.S("dst.txt")));
                Assert.Equal("target", File.ReadAllText(f.T("dst.txt")));
                // Two files are copied: new.txt to the target, and back.txt back to the source
                // because its target copy is the newer one. Files with unchanged contents are not
                // counted.
                Assert.Equal(2, o.FilesCopied);
                Assert.False(o.Aborted);
            }
        }

        /// <summary>
        /// OverwriteAll copies even when the dates are equal. OverwriteOlder keeps a newer target.
        /// OverwriteDifferent copies any pair whose dates differ, even from an older source.
        /// </summary>
        [Theory]
        [InlineData(Mode.OverwriteAll, 0, "source")]
        [InlineData(Mode.OverwriteOlder, 600, "target")]
        [InlineData(Mode.OverwriteDifferent, 600, "source")]
        public void OverwriteModesDecideByDates(Mode mode, int sourceMinutesOlder, string expected)
        {
            using (Folders f = new Folders())
            {
                f.Write(f.S("a.txt"), "source", sourceMinutesOlder);
                f.Write(f.T("a.txt"), "target");

                f.Run(new Options { Mode = mode });

                Assert.Equal(expected, File.ReadAllText(f.T("a.txt")));
            }
        }

        [Fact]
        public void DeleteSinglesRemovesTargetOnlyItemsAndKeepsSourceOnes()
        {
            using (Folders f = new Folders())
            {
                f.Write(f.T("single.txt"), "target");
                f.Write(f.T(Path.Combine("singledir", "x.txt")), "target");
                f.Write(f.S("keep.txt"), "source");

                // Items only in the target, whether a file or a whole folder, are deleted. An item
                // only in the source is still copied across.
                f.Run(new Options { DeleteSingles = true });

                Assert.False(File.Exists(f.T("single.txt")));
                Assert.False(Directory.Exists(f.T("singledir")));
                Assert.True(File.Exists(f.S("keep.txt")));
                Assert.True(File.Exists(f.T("keep.txt")));
            }
        }

        [Fact]
        public void PreviewListsEveryKindOfActionAndChangesNothing()
        {
            using (Folders f = new Folders())
            {
                f.Write(f.S("new.txt"), "source");
                f.Write(f.S(Path.Combine("newdir", "x.txt")), "source");
                f.Write(f.S("over.txt"), "source");
                f.Write(f.T("over.txt"), "target", 600);
                f.Write(f.T("single.txt"), "target");
                f.Write(f.T(Path.Combine("singledir", "x.txt")), "target");
                string[] before = Snapshot(f.Root);

                // StatsOnly only fills Actions. Between them, the files here call for each of the
                // five action kinds checked below.
                Options o = f.Run(new Options { DeleteSingles = true, StatsOnly = true });

                var kinds = o.Actions.Select(a => a.ActionToDo).ToList();
                foreach (SynchronizedFolder.ActionInfo.Action kind in new[] { SynchronizedFolder.ActionInfo.Action.New,
                    SynchronizedFolder.ActionInfo.Action.Overwrite, SynchronizedFolder.ActionInfo.Action.CreateFolder,
                    SynchronizedFolder.ActionInfo.Action.Delete, SynchronizedFolder.ActionInfo.Action.DeleteFolder })
                {
                    Assert.Contains(kind, kinds);
                }
                Assert.Contains(o.Actions, a => a.ActionToDo == SynchronizedFolder.ActionInfo.Action.Delete && a.TargetPath == f.T("single.txt"));
                // The snapshot of paths and contents is unchanged, so the preview touched nothing
                // on disk.
                Assert.Equal(before, Snapshot(f.Root));
            }
        }

        private static string[] Snapshot(string root)
        {
            // Folders appear as bare paths and files as path plus content. Sorting makes the
            // result independent of enumeration order.
            return Directory.GetFileSystemEntries(root, "*", SearchOption.AllDirectories)
                .Select(p => p + (File.Exists(p) ? ":" + File.ReadAllText(p) : "")).OrderBy(p => p).ToArray();
        }

        [Fact]
        public void SkipItemsAndExcludeMasksKeepItemsOut()
        {
            using (Folders f = new Folders())
            {
                f.Write(f.S("copied.txt"), "source");
                f.Write(f.S("skipped.txt"), "source");
                f.Write(f.S(Path.Combine("excluded", "x.txt")), "source");
                Options options = new Options();
                // A skip item is the full source path. The exclude mask matches the folder's name,
                // so the whole folder is kept out.
                options.SkipItems.Add(f.S("skipped.txt"));
                options.ExcludeMasks.Add("excluded");

                f.Run(options);

                Assert.True(File.Exists(f.T("copied.txt")));
                Assert.False(File.Exists(f.T("skipped.txt")));
                Assert.False(Directory.Exists(f.T("excluded")));
            }
        }

        [Fact]
        public void IntelligentDeleteMovesItemsDeletedOnTheOtherSide()
        {
            using (Folders f = new Folders())
            {
                // The deleted-items folder sits at the drive root and is shared with every other
                // run. Naming the items after this test's unique root folder avoids clashes there.
                string name = Path.GetFileName(f.Root);
                string deleted = Path.Combine(Path.GetPathRoot(f.Root), ".flash_synchronizer_deleted");
                f.Write(f.S(name + ".txt"), "source");
                f.Write(f.S(Path.Combine(name + "-dir", "x.txt")), "source");
                f.Write(f.S("kept.txt"), "source");
                string listPath = Path.Combine(f.Root, "old.list");
                SimpleFileList list = new SimpleFileList(listPath);
                // The list holds target paths from an earlier run. These items are gone from the
                // target but still in the source, so they count as deleted on the other side and
                // are not copied.
                list.Add(f.T(name + ".txt"));
                list.Add(f.T(name + "-dir"));
                list.SaveReplace();
                try
                {
                    Options o = f.Run(new Options { DoIntelligentDelete = true, ListOfOldFiles = new OldFilesList(listPath) });

                    // Each listed item is gone from both sides and moved, with its folder
                    // contents, under the deleted-items folder. The unlisted kept.txt is copied as
                    // usual.
                    Assert.False(File.Exists(f.S(name + ".txt")));
                    Assert.False(File.Exists(f.T(name + ".txt")));
                    Assert.True(File.Exists(Path.Combine(deleted, name + ".txt")));
                    Assert.False(Directory.Exists(f.S(name + "-dir")));
                    Assert.False(Directory.Exists(f.T(name + "-dir")));
                    Assert.True(File.Exists(Path.Combine(deleted, name + "-dir", "x.txt")));
                    Assert.True(File.Exists(f.T("kept.txt")));
                    Assert.Equal(2, o.FilesDeleted);
                }
                finally
                {
                    // Removes only what this test moved, and the shared folder itself only when
                    // nothing else is left in it.
                    File.Delete(Path.Combine(deleted, name + ".txt"));
                    if (Directory.Exists(Path.Combine(deleted, name + "-dir")))
                        Directory.Delete(Path.Combine(deleted, name + "-dir"), true);
                    if (Directory.Exists(deleted) && !Directory.EnumerateFileSystemEntries(deleted).Any())
                        Directory.Delete(deleted);
                }
            }
        }

        [Fact]
        public void FailedCopyRaisesErrorAndTheAnswerDecides()
        {
            using (Folders f = new Folders())
            {
                f.Write(f.S("locked.txt"), "source");
                f.Write(f.S("fine.txt"), "source");
                // Opening the target with no sharing makes every copy over locked.txt fail while
                // the stream stays open.
                using (new FileStream(f.Write(f.T("locked.txt"), "target"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    SynchronizedFolder folder = new SynchronizedFolder(f.Source, f.Target);
                    SynchronizedFolder.ErrorActions answer = SynchronizedFolder.ErrorActions.Skip;
                    List<string> errors = new List<string>();
                    // The handler records each failing pair and answers with the current value of
                    // answer. That value is read when the error is raised, so changing it changes
                    // later runs.
                    folder.Error += (s, e) => { errors.Add(e.SourceFile + " " + e.TargetFile); e.ActionToTake = answer; };

                    Options skip = new Options { Mode = Mode.OverwriteAll };
                    // Skip counts one failure, keeps going and still copies fine.txt.
                    folder.Synchronize(ref skip);
                    Assert.Equal(new[] { f.S("locked.txt") + " " + f.T("locked.txt") }, errors);
                    Assert.Equal(1, skip.FilesFailed);
                    Assert.False(skip.Aborted);
                    Assert.True(File.Exists(f.T("fine.txt")));

                    answer = SynchronizedFolder.ErrorActions.Abort;
                    Options abort = new Options { Mode = Mode.OverwriteAll };
                    folder.Synchronize(ref abort);
                    Assert.True(abort.Aborted);

                    // With FailOnAnyError and no handler attached, the failure aborts the run.
                    Options unhandled = new Options { Mode = Mode.OverwriteAll, FailOnAnyError = true };
                    f.Run(unhandled);
                    Assert.True(unhandled.Aborted);

                    // in the background each error waits for its own answer, also after an aborted run
                    SynchronizedFolder background = new SynchronizedFolder(f.Source, f.Target);
                    background.Error += (s, e) => e.ActionToTake = answer;
                    // A fresh plain context is passed for each background run.
                    Assert.True(RunInBackground(background, new Options { Mode = Mode.OverwriteAll }, new SynchronizationContext()).Aborted);
                    answer = SynchronizedFolder.ErrorActions.Skip;
                    Assert.False(RunInBackground(background, new Options { Mode = Mode.OverwriteAll }, new SynchronizationContext()).Aborted);
                }
            }
        }

        [Fact]
        public void BackgroundRunReportsCompletionAndStopsOnAbort()
        {
            using (Folders f = new Folders())
            {
                for (int i = 0; i < 3; i++)
                    f.Write(f.S(i + ".txt"), "source");

                SynchronizedFolder folder = new SynchronizedFolder(f.Source, f.Target);
                // Three new files, with no handler attached, all get copied.
                SynchronizedFolderEventArgs done = RunInBackground(folder, new Options(), new InlineContext());
                Assert.Equal(3, done.FilesCopied);
                Assert.False(done.Aborted);

                // Emptying the target makes all three files need copying again. The Progress
                // handler then answers Abort, which ends the run before every file is done.
                Directory.Delete(f.Target, true);
                folder.Progress += (s, e) => e.ActionToTake = SynchronizedFolder.ErrorActions.Abort;
                SynchronizedFolderEventArgs aborted = RunInBackground(folder, new Options(), new InlineContext());
                Assert.True(aborted.Aborted);
                Assert.True(aborted.FilesCopied < 3);

                // an IO exception (the source is a file) ends the run as aborted, and the next run is taken
                SynchronizedFolder fileAsSource = new SynchronizedFolder(f.S("0.txt"), f.Target);
                // Running twice checks that a run which ended in an exception still lets the next
                // one start.
                Assert.True(RunInBackground(fileAsSource, new Options(), new InlineContext()).Aborted);
                Assert.True(RunInBackground(fileAsSource, new Options(), new InlineContext()).Aborted);
            }
        }

        private static SynchronizedFolderEventArgs RunInBackground(SynchronizedFolder folder, Options options, SynchronizationContext context)
        {
            // Set by the Completed handler, which may run on another thread. The event is what
            // publishes it to this thread.
            SynchronizedFolderEventArgs result = null;
            ManualResetEvent completed = new ManualResetEvent(false);
            SynchronizedFolderEventHandler done = (s, e) => { result = e; completed.Set(); };
            folder.Completed += done;
            SynchronizationContext previous = SynchronizationContext.Current;
            // The context is only installed around the start call, then put back for the caller.
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                // the last run's Completed handler may still be returning
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    try { folder.SynchronizeInBackground(options); return true; }
                    catch (System.Exception) { return false; }
                }, 5000));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            // Waits up to 30 seconds for Completed.
            Assert.True(completed.WaitOne(30000));
            // Unsubscribing keeps handlers from piling up when the same folder is run again.
            folder.Completed -= done;
            return result;
        }

        [Fact]
        public void SynchronizeFileCopiesANewerSourceAndSkipsAnEqualPair()
        {
            using (Folders f = new Folders())
            {
                f.Write(f.S("a.txt"), "source");
                f.Write(f.T("a.txt"), "target", 600);
                SynchronizedFolder folder = new SynchronizedFolder(f.Source, f.Target);

                Options options = new Options();
                // The target is older, so the source is copied over it and counted once.
                Assert.True(folder.SynchronizeFile(f.S("a.txt"), f.T("a.txt"), ref options));
                Assert.Equal(1, options.FilesCopied);
                Assert.Equal("source", File.ReadAllText(f.T("a.txt")));

                Assert.True(folder.SynchronizeFile(f.S("a.txt"), f.T("a.txt"), ref options));
                // The same options go in again, and the count comes back 0 rather than 1. The
                // counter covers only this call, in which the now-equal pair is skipped.
                Assert.Equal(0, options.FilesCopied);
            }
        }

        [Fact]
        public void GetSizeStringUsesStrictThresholds()
        {
            // The thresholds are strict: exactly 1024 bytes stays in the smaller unit, and so does
            // exactly 1 MB, shown as 1024 KB. The next whole multiple moves up a unit, as 2048 and
            // 3 MB show.
            Assert.Equal("1024 bites", SynchronizedFolder.GetSizeString(1024));
            Assert.Equal("2 KB", SynchronizedFolder.GetSizeString(2048));
            Assert.Equal("1024 KB", SynchronizedFolder.GetSizeString(1024 * 1024));
            Assert.Equal("3 MB", SynchronizedFolder.GetSizeString(3 * 1024 * 1024));
            Assert.Equal("5 GB", SynchronizedFolder.GetSizeString(5L * 1024 * 1024 * 1024));
        }

        [Fact]
        public void FileOperationAgentCopiesOverTheTarget()
        {
            using (Folders f = new Folders())
            {
                f.Write(f.S("a.txt"), "source");
                f.Write(f.T("a.txt"), "target", 600);

                // Copying goes through the supplied agent; in OverwriteAll it replaces the older
                // target without any failure.
                Options o = f.Run(new Options { Mode = Mode.OverwriteAll, FileOperationAgent = new JdFileOperationAgent() });

                Assert.Equal("source", File.ReadAllText(f.T("a.txt")));
                Assert.Equal(0, o.FilesFailed);
            }
        }
    }
}
