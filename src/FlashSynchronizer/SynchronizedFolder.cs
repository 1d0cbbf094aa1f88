/*
 * Copies files between a source and a target directory tree, choosing for each file from
 * last-write times and archive flags, and can delete files and folders that exist on only one
 * side. A run enters the private Synchronize, either on the caller's thread or on a
 * BackgroundWorker. It counts files for progress, then walks the trees recursively through
 * wDeleteInSynchronizedFolder and wSynchronizeFolder, which ask wShouldCopyFile for each decision
 * and use wDoFileCopy for each copy. Every problem goes through ProcessError, which asks the Error
 * handler directly or, in background runs, posts the question through the worker and blocks on an
 * AutoResetEvent until the answer arrives. ProcessFileAction turns that answer into skip,
 * overwrite or a SynchronizeFailedException that ends the run as aborted. SynchronizeOptions
 * carries settings in and carries counters and, with StatsOnly, a list of planned ActionInfo
 * entries out, while the instance fields hold the progress state of the current run.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;


namespace FlashSynchronizer
{    

    /// <summary>
    /// Holds one source and target pair plus the per-run progress state. The doingBackground flag
    /// only tracks background runs, and it decides whether reports and error questions go straight
    /// to the handlers or through the worker.
    /// </summary>
    public class SynchronizedFolder
    {
        /// <summary>
        /// These are the answers an Error handler leaves in ActionToTake, with Skip as the default.
        /// ProcessFileAction turns Skip into false, Overwrite into true and Abort into a thrown
        /// SynchronizeFailedException.
        /// </summary>
        public enum ErrorActions
        {
            Skip,
            Abort,
            Overwrite
        }

        /// <summary>
        /// NoError marks an ordinary progress report, and worker_ProgressChanged sends any other
        /// value to the Error handler instead of the Progress handler. ConflictBothA is raised when
        /// both files carry the archive flag. ConflictTargetA is raised when only the target
        /// carries it while the source is newer.
        /// </summary>
        public enum ErrorReasons
        {
            NoError,
            OutOfFreeSpace,
            FileError,
            ConflictBothA,
            ConflictTargetA
        }


        /// <summary>
        /// Synchronize copies in both directions. The other modes copy only from source to target.
        /// </summary>
        public enum SynchronizeMode
        {
            Synchronize,
            OverwriteAll,
            OverwriteOlder,
            OverwriteDifferent
        }

        /// <summary>
        /// This object carries the settings in and the counters and planned actions out. It is
        /// reused, so each run resets its counters at its start.
        /// </summary>
        public class SynchronizeOptions
        {
            public SynchronizedFolder.SynchronizeMode Mode = SynchronizeMode.Synchronize;
            /// <summary>
            /// Turns on the delete passes that remove files and folders with no counterpart on the
            /// other side. When it is set together with DoIntelligentDelete, Synchronize clears
            /// DoIntelligentDelete.
            /// </summary>
            public bool DeleteSingles = false;
            /// <summary>
            /// Only read in Synchronize mode with DeleteSingles on. Setting it to false also
            /// deletes source items that are missing from the target.
            /// </summary>
            public bool NoDeleteInSource = true;
            /// <summary>
            /// When set, a changed flag raises conflicts in Synchronize mode and shields files and
            /// whole subfolders from deletion, and the flag is cleared on both files after each
            /// copy done by wDoFileCopy itself.
            /// </summary>
            public bool UseArchiveAttribute = true;
            /// <summary>
            /// Only consulted when no Error handler is attached. It then turns every error into
            /// Abort instead of Skip.
            /// </summary>
            public bool FailOnAnyError = false;
            /// <summary>
            /// A StatsOnly run changes no files. It still raises the counters as if the work were
            /// done and records each planned change in Actions.
            /// </summary>
            public bool StatsOnly = false;
            /// <summary>
            /// Treats time differences between 59:58 and 1:00:02 as equal, so a pair whose only
            /// difference is a one-hour clock offset is not copied.
            /// </summary>
            public bool IgnoreDST = true;

            /// <summary>
            /// Holds full paths compared by exact string equality against source files, target
            /// folders and files being considered for deletion.
            /// </summary>
            public System.Collections.Generic.List<string> SkipItems;

            public bool DoIntelligentDelete = false;
            /// <summary>
            /// Needed whenever DoIntelligentDelete is on, because the target-folder check in
            /// wSynchronizeFolder calls ContainsFolder on it without testing for null.
            /// </summary>
            public FlashSynchron.OldFilesList ListOfOldFiles = null;
            /// <summary>
            /// When set, wDoFileCopy hands every copy to this agent and returns at once. The
            /// encrypted-file path and the archive-flag clearing are then skipped.
            /// </summary>
            public FlashSynchron.JdFileOperationAgent FileOperationAgent = null;
            /// <summary>
            /// Entries are plain substrings, not wildcards. For example, the mask "\tmp" excludes
            /// every source file path and every missing target folder path that contains it.
            /// </summary>
            public System.Collections.Generic.List<string> ExcludeMasks;

            /// <summary>
            /// These are results filled in by a run. Each run resets them at its start.
            /// </summary>
            public bool Aborted = false;
            /// <summary>
            /// Counts copies even in StatsOnly runs, where nothing is written.
            /// </summary>
            public int FilesCopied = 0;
            /// <summary>
            /// In Synchronize mode this is halved after the two copy passes. Integer division
            /// rounds down, so 17 becomes 8.
            /// </summary>
            public int FilesProcessed = 0;
            /// <summary>
            /// Raised by ProcessError for every reported error, whatever the answer.
            /// </summary>
            public int FilesFailed = 0;
            public int FilesDeleted = 0;
            /// <summary>
            /// Counts pairs whose dates differ but which were not copied. Identical pairs are not
            /// counted here.
            /// </summary>
            public int FilesSkipped = 0;

            /// <summary>
            /// Unlike the counters, a run does not clear this list, so entries pile up across runs
            /// that reuse the same options object.
            /// </summary>
            public System.Collections.Generic.List<SynchronizedFolder.ActionInfo> Actions = new System.Collections.Generic.List<FlashSynchronizer.SynchronizedFolder.ActionInfo>();

            /// <summary>
            /// Gives both lists non-null values, because the skip and exclude checks iterate them
            /// without testing for null.
            /// </summary>
            public SynchronizeOptions()
            {
                SkipItems = new System.Collections.Generic.List<string>();
                DoIntelligentDelete = false;
                ListOfOldFiles = null;
                ExcludeMasks = new System.Collections.Generic.List<string>();
            }
        }

        /// <summary>
        /// Records one planned change in a StatsOnly run. An empty SourcePath and DateTime.MinValue
        /// stand for sides that do not apply, such as deletes and folder actions.
        /// </summary>
        public class ActionInfo
        {
            public enum Action
            {
                New,
                Overwrite,
                Delete,
                CreateFolder,
                DeleteFolder
            }

            public string SourcePath;
            public string TargetPath;
            public ActionInfo.Action ActionToDo;
            public DateTime SourceModified;
            public DateTime TargetModified;
            public string FileName;
        }

        /// <summary>
        /// Folder name placed at the root of the drive that holds the item.
        /// PerformIntelligentDelete moves removed items there instead of deleting them.
        /// </summary>
        public readonly string DeletedItemsFolder = ".flash_synchronizer_deleted";


        /// <summary>
        /// Thrown only from ProcessFileAction on an Abort answer, with Reason set to UserAbort. The
        /// private Synchronize and SynchronizeFile catch it and set options.Aborted.
        /// </summary>
        protected class SynchronizeFailedException : System.ApplicationException
        {
            public enum Reasons
            {
                Other,
                OutOfFreeSpace,
                FileError,
                InvalidKey,
                UserAbort
            }

            public Reasons Reason = Reasons.Other;

            public SynchronizeFailedException() : base()
            {
                Reason = Reasons.Other;
            }

            public SynchronizeFailedException(string message)
            {
                Reason = Reasons.Other;
            }

            public SynchronizeFailedException(string message, Exception inner)
            {
                Reason = Reasons.Other;
            }

            protected SynchronizeFailedException(
              System.Runtime.Serialization.SerializationInfo info,
              System.Runtime.Serialization.StreamingContext context)
            { }
        }

        /// <summary>
        /// The source path is fixed at construction and used as the root of every run.
        /// </summary>
        private string mPathSource;
        private string mPathTarget;
        /// <summary>
        /// Total work units for the progress percentage: all source files, plus all target files in
        /// Synchronize mode, doubled when DeleteSingles is on. For example, 10 source and 6 target
        /// files give 16, or 32 with deletes.
        /// </summary>
        private int mMaxFiles;
        /// <summary>
        /// Current percentage, from 0 to 100, written by the walking methods and read by
        /// ReportProgress.
        /// </summary>
        private int mProgress;
        private BackgroundWorker worker;
        /// <summary>
        /// Volatile because the worker thread reads it while the thread that started the run sets
        /// it and RunWorkerCompleted clears it.
        /// </summary>
        private volatile bool doingBackground;
        /// <summary>
        /// Hands the Error handler's answer from the UI side to the waiting worker thread. As an
        /// AutoResetEvent, each Set releases one WaitOne and then resets itself.
        /// </summary>
        private System.Threading.AutoResetEvent mEvent;
        /// <summary>
        /// Written by worker_ProgressChanged just before it calls mEvent.Set, and read by
        /// GetAsyncAnswer right after its wait ends.
        /// </summary>
        private ErrorActions mBackgroundAction;
        /// <summary>
        /// -1 means nothing has been reported yet in this run. After that, a report is sent only
        /// when the rounded percentage rises, so a run sends about 100 progress reports.
        /// </summary>
        private int mLastReportedProgress = -1;
        /// <summary>
        /// Date differences of 2 seconds or less count as equal.
        /// </summary>
        private static readonly TimeSpan Time2Sec = new TimeSpan(0, 0, 2);
        /// <summary>
        /// Lower and upper ends of the window around one hour used by IgnoreDST.
        /// </summary>
        private static readonly TimeSpan Time1HourMin = new TimeSpan(0, 59, 58);
        private static readonly TimeSpan Time1HourMax = new TimeSpan(1, 0, 2);

        /// <summary>
        /// In background runs this is raised from worker_ProgressChanged. A handler that sets
        /// ActionToTake to Abort stops the run.
        /// </summary>
        public event SynchronizedFolderEventHandler Progress;
        
        /// <summary>
        /// The handler answers through ActionToTake, which starts as Skip.
        /// </summary>
        public event SynchronizedFolderEventHandler Error;
        
        /// <summary>
        /// Raised only for background runs, once the worker has finished, and carries the final
        /// counters.
        /// </summary>
        public event SynchronizedFolderEventHandler Completed;

        public string SourcePath
        {
            get { return mPathSource; }
        }

        public string TargetPath
        {
            get { return mPathTarget; }
        }

        /// <summary>
        /// Stores the two roots without checking them and prepares the worker and the wait event
        /// that background runs need.
        /// </summary>
        public SynchronizedFolder(string sourcePath, string targetPath)
        {
            mPathSource = sourcePath;
            mPathTarget = targetPath;
            InitializeBackgroundWorker();
            mEvent = new System.Threading.AutoResetEvent(false);
        }

        /// <summary>
        /// Runs the whole synchronization on the calling thread. It refuses while a background run
        /// is active, since both share the progress fields.
        /// </summary>
        public void Synchronize(ref SynchronizeOptions options)
        {
            if (doingBackground)
            {
                throw new System.Exception("Synchronization is in progress.");
            }
            Synchronize(ref options, false);
        }

        /// <summary>
        /// Resets the per-run counters and progress, sizes the work for the progress percentage,
        /// then runs the delete and copy passes in an order that depends on the mode.
        /// </summary>
        private void Synchronize(ref SynchronizeOptions options, bool background)
        {
            mLastReportedProgress = -1;
            mProgress = 0;

            options.FilesCopied = 0;
            options.FilesDeleted = 0;
            options.FilesFailed = 0;
            options.FilesProcessed = 0;
            options.FilesSkipped = 0;

            try
            {
                // IO errors while counting are not caught here. A synchronous run passes them to
                // its caller, and a background run ends as aborted in worker_DoWork.
                mMaxFiles = GetNumberOfFiles(mPathSource, "*.*", true);
                if (options.DoIntelligentDelete && options.DeleteSingles)
                {
                    // delete singles overrides intelligent delete
                    options.DoIntelligentDelete = false;
                }

                if (options.Mode == SynchronizeMode.Synchronize)
                {
                    // Both trees are walked in Synchronize mode, so target files join the total.
                    mMaxFiles += GetNumberOfFiles(mPathTarget, "*.*", true);
                    if (options.DeleteSingles == true)
                    {
                        // Doubling reserves room for the delete passes, which visit files again.
                        // For example, 16 becomes 32.
                        mMaxFiles += mMaxFiles;
                        // Target files with no source counterpart are removed before the copy
                        // passes. Otherwise the target-to-source pass below would copy them back
                        // into the source.
                        wDeleteInSynchronizedFolder(Path.Combine(mPathTarget, "*.*"), mPathSource, ref options);
                        if (options.NoDeleteInSource != true)
                        {
                            wDeleteInSynchronizedFolder(Path.Combine(mPathSource, "*.*"), mPathTarget, ref options);
                        }
                    }
                    // Two copy passes with the roles swapped. A file copied in the first pass gets
                    // its source date, so the second pass sees equal dates and leaves it alone.
                    wSynchronizeFolder(Path.Combine(mPathSource, "*.*"), mPathTarget, ref options);
                    wSynchronizeFolder(Path.Combine(mPathTarget, "*.*"), mPathSource, ref options);
                    // Halving folds the two passes' counts, which see the same pairs from both
                    // sides.
                    options.FilesSkipped = options.FilesSkipped / 2;
                    options.FilesProcessed = options.FilesProcessed / 2;
                }
                else
                {
                    // In one-way modes the copy pass runs first and the target cleanup runs after
                    // it.
                    if (options.DeleteSingles == true)
                    {
                        mMaxFiles += mMaxFiles;
                    }
                    wSynchronizeFolder(Path.Combine(mPathSource, "*.*"), mPathTarget, ref options);
                    if (options.DeleteSingles == true)
                    {
                        wDeleteInSynchronizedFolder(Path.Combine(mPathTarget, "*.*"), mPathSource, ref options);
                    }
                }
                options.Aborted = false;
            }
            catch (SynchronizeFailedException)
            {
                // no answer is pending now, so the next run's first error waits for its own
                if (doingBackground)
                    mEvent.Reset();
                options.Aborted = true;
            }

            // The final report shows 100 percent whether the run finished or was aborted. In
            // background runs it travels through the worker like every other report.
            mProgress = 100;

            // The delegate is copied to a local first, so a handler removed after the null test is
            // not called through a null reference.
            SynchronizedFolderEventHandler reportHandler = Progress;
            if (reportHandler != null)
            {
                ReportProgress(reportHandler, ref options, "", "");
            }
        }

        /// <summary>
        /// Applies the same date, archive and mode rules to a single pair, on the calling thread,
        /// without intelligent delete. It returns false only when the copy itself throws. That
        /// failure is not reported through ProcessError and does not raise FilesFailed. An Abort
        /// answer to a conflict sets Aborted and leaves the file uncopied.
        /// </summary>
        public bool SynchronizeFile(string sourcePath, string targetPath, ref SynchronizeOptions options)
        {
            options.FilesCopied = 0;
            options.FilesDeleted = 0;
            options.FilesFailed = 0;
            options.FilesProcessed = 1;
            options.FilesSkipped = 0;
            options.Aborted = false;
            options.DoIntelligentDelete = false;

            bool differ = false;
            bool sourceIsNewer = false;
            bool archiveSource = false;
            bool archiveTarget = false;
            // A missing target counts as different and not newer. wShouldCopyFile deals with the
            // missing case before it looks at which side is newer.
            bool bTargetExists = System.IO.File.Exists(targetPath);
            bool bCopy = false;

            System.DateTime sourceDate = System.IO.File.GetLastWriteTime(sourcePath);

            if (bTargetExists)
            {
                System.DateTime targetDate = System.IO.File.GetLastWriteTime(targetPath);
                TimeSpan diff = sourceDate - targetDate;
                // Duration gives the absolute gap, so the checks below do not depend on which side
                // is newer.
                diff = diff.Duration();

                // For example, source 14:00:00 and target 13:00:01 give a gap of 59:59. That falls
                // inside the window, so the pair counts as equal. A gap of 3 seconds outside the
                // window counts as different.
                if (options.IgnoreDST)
                {
                    bool DSTdiff;
                    if (diff >= Time1HourMin && diff <= Time1HourMax)
                    {
                        DSTdiff = true;
                    }
                    else
                    {
                        DSTdiff = false;
                    }
                    if (targetDate != sourceDate && !DSTdiff && diff > Time2Sec)
                    {
                        differ = true;
                        if (sourceDate > targetDate)
                        {
                            sourceIsNewer = true;
                        }
                        else
                        {
                            sourceIsNewer = false;
                        }
                    }
                }
                else
                {
                    if (targetDate != sourceDate && diff > Time2Sec)
                    {
                        differ = true;
                        if (sourceDate > targetDate)
                        {
                            sourceIsNewer = true;
                        }
                        else
                        {
                            sourceIsNewer = false;
                        }
                    }
                }
            }
            else
            {
                sourceIsNewer = false;
                differ = true;
            }

            // Archive flags are read only when the option is on. Otherwise both count as clear, so
            // no archive conflict can arise.
            if (options.UseArchiveAttribute)
            {
                if ((System.IO.File.GetAttributes(sourcePath) & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive)
                {
                    archiveSource = true;
                }
                else
                {
                    archiveSource = false;
                }

                if (bTargetExists)
                {
                    if ((System.IO.File.GetAttributes(targetPath) & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive)
                    {
                        archiveTarget = true;
                    }
                    else
                    {
                        archiveTarget = false;
                    }
                }
                else
                {
                    archiveTarget = false;
                }
            }
            else
            {
                archiveTarget = false;
                archiveSource = false;
            }

            try
            {
                // Throws SynchronizeFailedException when the user answers Abort to a conflict.
                // bCopy then stays false.
                bCopy = wShouldCopyFile(ref options, targetPath, sourcePath, differ, sourceIsNewer, archiveSource, archiveTarget, bTargetExists);
            }
            catch (SynchronizeFailedException)
            {
                options.Aborted = true;
            }

            if (bCopy)
            {
                try
                {
                    if (options.StatsOnly == false)
                    {
                        wDoFileCopy(options, targetPath, sourcePath);
                        // Copying the source's write and creation times to the target makes the
                        // next comparison see equal dates.
                        System.IO.File.SetLastWriteTime(targetPath, sourceDate);
                        System.IO.File.SetCreationTime(targetPath, System.IO.File.GetCreationTime(sourcePath));
                    }
                    options.FilesCopied++;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                if (differ)
                {
                    // A pair that differs but is not copied counts as skipped.
                    options.FilesSkipped++;
                }
            }

            return true;
        }


        /// <summary>
        /// Returns the drive's volume label. When that is empty, it returns the text after "label="
        /// on the first autorun.inf line containing it, and otherwise an empty string. An invalid
        /// drive argument throws from the DriveInfo constructor, which sits outside the try blocks.
        /// </summary>
        public static string GetVolumeLabel(string drive)
        {
            string label = "";
            DriveInfo info = new DriveInfo(drive);

            try
            {
                // Reading VolumeLabel can throw, for example on a drive that is not ready, and
                // that case returns an empty string.
                if (info.VolumeLabel.Length > 0)
                {
                    label = info.VolumeLabel;
                }
            }
            catch (Exception)
            {
                return "";
            }

            if (label.Length > 0)
            {
                return info.VolumeLabel;
            }

            string labelFile = System.IO.Path.Combine(drive, "autorun.inf");
            if (System.IO.File.Exists(labelFile) == false)
            {
                return "";
            }

            try
            {
                using (StreamReader reader = new StreamReader(labelFile))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // The match is case-sensitive, so a line with "Label=" is passed over.
                        if (line.Contains("label="))
                        {
                            label = line.Trim();
                            int pos = label.IndexOf("label=");
                            // Six is the length of "label=". Anything before it on the line is
                            // dropped, so the line "x label=DATA" gives "DATA".
                            label = label.Substring(pos + 6);
                            return label;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            return "";
        }

        /// <summary>
        /// Picks the largest unit that the byte count strictly exceeds and rounds to a whole
        /// number. Exactly 1024 stays in the bottom unit as "1024 bites".
        /// </summary>
        public static string GetSizeString(long bytes)
        {
            string unit = "";
            decimal amount = 0;
            if (bytes > 1024 * 1024 * 1024)
            {
                unit = "GB";
                amount = (decimal)bytes / (1024 * 1024 * 1024);
            }
            else if (bytes > 1024 * 1024)
            {
                unit = "MB";
                amount = (decimal)bytes / (1024 * 1024);
            }
            else if (bytes > 1024)
            {
                unit = "KB";
                amount = (decimal)bytes / 1024;
            }
            else
            {
                unit = "bites";
                amount = bytes;
            }

            // Math.Round on a decimal rounds halves to the even neighbour, so 2560 bytes (2.5 KB)
            // gives "2 KB" while 3584 bytes (3.5 KB) gives "4 KB".
            amount = Math.Round(amount, 0);

            return amount.ToString() + " " + unit;
        }

        /// <summary>
        /// The worker reports progress, so error questions can travel to the UI thread. It supports
        /// cancellation, so an Abort from the Progress handler can reach the worker.
        /// </summary>
        private void InitializeBackgroundWorker()
        {
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
        }

        /// <summary>
        /// RunWorkerAsync throws if the worker is busy, and a busy worker always has the flag set,
        /// so that check comes first. The flag is set before the worker starts, so the run's first
        /// reports already go through the worker.
        /// </summary>
        public void SynchronizeInBackground(SynchronizeOptions options)
        {
            if (doingBackground)
            {
                throw new System.Exception("Synchronization is in progress.");
            }
            doingBackground = true;
            worker.RunWorkerAsync(options);
        }

        /// <summary>
        /// Runs on a thread-pool thread. Options of another type produce a null result, so
        /// Completed is not raised, but the busy flag is still cleared afterwards.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            SynchronizeOptions options = e.Argument as SynchronizeOptions;
            if (options == null)
            {
                return;
            }
            try
            {
                Synchronize(ref options, true);
            }
            catch (Exception)
            {
                // Any other exception, such as an IO error while counting files, ends the run as
                // aborted, so Completed is still raised and the next run is accepted.
                options.Aborted = true;
            }
            e.Result = options;
        }

        /// <summary>
        /// Runs on the synchronization context of the thread that called SynchronizeInBackground.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SynchronizedFolderEventHandler handler = Completed;
            if (handler != null)
            {
                SynchronizeOptions options = e.Result as SynchronizeOptions;
                if (options != null)
                {
                    SynchronizedFolderEventArgs ea = new SynchronizedFolderEventArgs();
                    ea.ActionToTake = ErrorActions.Skip;
                    ea.FilesProcessed = options.FilesProcessed;
                    ea.FilesTotal = mMaxFiles;
                    ea.FilesSkipped = options.FilesSkipped;
                    ea.FilesFailed = options.FilesFailed;
                    ea.FilesDeleted = options.FilesDeleted;
                    ea.FilesCopied = options.FilesCopied;
                    ea.Aborted = options.Aborted;
                    ea.Message = "";
                    ea.Progress = 100;
                    ea.Reason = ErrorReasons.NoError;
                    ea.SourceFile = "";
                    ea.TargetFile = "";

                    handler(this, ea);
                }
            }

            // The flag is cleared only after the handler returns, so starting a new background run
            // from inside Completed throws.
            doingBackground = false;
        }

        /// <summary>
        /// Runs on the starting thread's context and routes each posted report by its Reason. Error
        /// questions are answered here while the worker thread is blocked in GetAsyncAnswer.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SynchronizedFolderEventArgs ea = e.UserState as SynchronizedFolderEventArgs;
            if (ea != null)
            {
                if (ea.Reason == ErrorReasons.NoError)
                {
                    SynchronizedFolderEventHandler progressHandler = Progress;
                    if (progressHandler != null)
                    {
                        progressHandler(this, ea);
                        // Cancellation does not stop the worker at once. The walking loops notice
                        // CancellationPending at their next file and throw through
                        // ProcessFileAction.
                        if (ea.ActionToTake == ErrorActions.Abort)
                        {
                            worker.CancelAsync();
                        }
                    }
                }
                else
                {
                    SynchronizedFolderEventHandler errorHandler = Error;
                    if (errorHandler != null)
                    {
                        errorHandler(this, ea);
                        // The answer is stored before Set, so the worker reads the new answer once
                        // its wait ends.
                        mBackgroundAction = ea.ActionToTake;
                        mEvent.Set(); // signal to background worker
                    }
                }
            }
        }

        /// <summary>
        /// The source argument is a folder path ending in "*.*", which GetDirectoryName strips, so
        /// "D:\Data\*.*" yields "D:\Data". The target is a plain folder path. The method lists the
        /// folder's files, makes sure the target folder exists, decides and copies file by file,
        /// then recurses into subfolders, pairing them by name.
        /// </summary>
        private void wSynchronizeFolder(string source, string target, ref SynchronizeOptions options)
        {
            string folderName = Path.GetDirectoryName(source);
            if (folderName == null)
            {
                return;
            }

            string[] files;
            try
            {
                // Only the top level is listed here. Subfolders are reached by the recursion at
                // the end.
                files = Directory.GetFiles(folderName);
            }
            catch (System.UnauthorizedAccessException)
            {
                // A Skip or Overwrite answer leaves this folder and its subfolders unvisited. An
                // Abort answer throws out of the whole run.
                ErrorActions action = ProcessError(ref options, ErrorReasons.FileError, folderName, "", "Access denied in directory.");
                ProcessFileAction(action);
                return;
            }
            catch (DirectoryNotFoundException)
            {
                ErrorActions action = ProcessError(ref options, ErrorReasons.FileError, folderName, "", "DirectoryNotFoundException.");
                ProcessFileAction(action);
                return;
            }

            // Skip and exclude rules also apply to target folders, so a listed or masked folder is
            // neither created nor descended into.
            if (Directory.Exists(target) == false)
            {
                if (options.SkipItems.Contains(target))
                {
                    return;
                }

                foreach (string m in options.ExcludeMasks)
                {
                    if (target.Contains(m))
                    {
                        return;
                    }
                }

                try
                {
                    bool bIntelliDel = false;

                    // In StatsOnly the target folder is not created, so every file inside it is
                    // then recorded as New.
                    if (options.StatsOnly)
                    {
                        if (options.SkipItems.Contains(target))
                        {
                            return;
                        }

                        // A target folder that is in the old-files list but no longer exists is
                        // taken as removed on the target side, so the matching source folder is
                        // marked for deletion instead of being recreated.
                        if (options.DoIntelligentDelete == true && options.ListOfOldFiles.ContainsFolder(target) == true)
                        {
                            bIntelliDel = true;
                        }

                        ActionInfo action = new ActionInfo();
                        action.SourcePath = "";
                        if (bIntelliDel == false)
                        {
                            action.ActionToDo = ActionInfo.Action.CreateFolder;
                        }
                        else
                        {
                            action.ActionToDo = ActionInfo.Action.DeleteFolder;
                        }
                        action.TargetPath = target;
                        action.TargetModified = DateTime.MinValue;
                        action.SourceModified = DateTime.MinValue;
                        action.FileName = Path.GetFileName(target);
                        options.Actions.Add(action);

                        // Returning here keeps the files of a folder marked for deletion out of
                        // the action list.
                        if (bIntelliDel)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (options.SkipItems.Contains(target))
                        {
                            return;
                        }

                        if (options.DoIntelligentDelete == true && options.ListOfOldFiles.ContainsFolder(target) == true)
                        {
                            bIntelliDel = true;
                        }
                        if (bIntelliDel == false)
                        {
                            Directory.CreateDirectory(target);
                        }
                        else
                        {
                            // The whole source folder is moved into the deleted-items folder on
                            // its own drive. Nothing is left to copy, hence the return.
                            PerformIntelligentDelete(ref options, folderName, true);
                            return;
                        }
                    }
                }
                catch (Exception x)
                {
                    // After a Skip answer the file loop still runs, and each copy into the missing
                    // folder then fails and is reported separately.
                    ErrorActions action = ProcessError(ref options, ErrorReasons.FileError, "", target, "Failed to create target folder. Reason: " + x.Message);
                    ProcessFileAction(action);
                }
            }

            foreach (string file in files)
            {
                // Counted before any checks, so skipped and excluded files still advance the
                // progress.
                options.FilesProcessed++;

                // Cancellation requested by the Progress handler in a background run is turned
                // into an abort here.
                if (doingBackground == true)
                {
                    if (worker.CancellationPending == true)
                    {
                        ProcessFileAction(ErrorActions.Abort);
                    }
                }

                string targetFile = System.IO.Path.Combine(target, Path.GetFileName(file));

                // For example, 50 processed out of 200 gives 25. The clamp covers counts that
                // exceed the total taken at the start of the run.
                mProgress = (int)Math.Round((float)options.FilesProcessed / mMaxFiles * 100);
                if (mProgress > 100)
                    mProgress = 100;

                if (mLastReportedProgress == -1 || mProgress - mLastReportedProgress > 0)
                {
                    mLastReportedProgress = mProgress;

                    SynchronizedFolderEventHandler progressHandler = Progress;
                    if (progressHandler != null)
                    {
                        // ReportProgress returns false only in synchronous runs, when the handler
                        // answers Abort.
                        if (ReportProgress(progressHandler, ref options, file, targetFile) == false)
                        {
                            ProcessFileAction(ErrorActions.Abort);
                        }
                    }
                }

                bool differ = false;
                bool sourceIsNewer = false;
                bool targetExists = true;
                bool archiveSource = false;
                bool archiveTarget = false;

                targetExists = File.Exists(targetFile);

                bool bCopy = false;

                System.DateTime sourceDate = File.GetLastWriteTime(file);

                if (targetExists)
                {
                    System.DateTime targetDate = File.GetLastWriteTime(targetFile);
                    TimeSpan diff = sourceDate - targetDate;
                    diff = diff.Duration();

                    if (options.IgnoreDST)
                    {
                        bool DSTdiff;
                        if (diff >= Time1HourMin && diff <= Time1HourMax)
                        {
                            DSTdiff = true;
                        }
                        else
                        {
                            DSTdiff = false;
                        }
                        if (targetDate != sourceDate && !DSTdiff && diff > Time2Sec)
                        {
                            differ = true;
                            if (sourceDate > targetDate)
                            {
                                sourceIsNewer = true;
                            }
                            else
                            {
                                sourceIsNewer = false;
                            }
                        }
                    }
                    else
                    {
                        if (targetDate != sourceDate && diff > Time2Sec)
                        {
                            differ = true;
                            if (sourceDate > targetDate)
                            {
                                sourceIsNewer = true;
                            }
                            else
                            {
                                sourceIsNewer = false;
                            }
                        }
                    }
                }
                else
                {
                    sourceIsNewer = false;
                    differ = true;
                }

                // The File.Exists tests leave the flag clear for a file that is missing by the
                // time it is checked.
                if (options.UseArchiveAttribute)
                {
                    if (File.Exists(file) && (((File.GetAttributes(file) & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive)))
                    {
                        archiveSource = true;
                    }
                    else
                    {
                        archiveSource = false;
                    }

                    if (File.Exists(targetFile) && (((File.GetAttributes(targetFile) & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive)))
                    {
                        archiveTarget = true;
                    }
                    else
                    {
                        archiveTarget = false;
                    }
                }
                else
                {
                    archiveTarget = false;
                    archiveSource = false;
                }

                // Can throw SynchronizeFailedException when a conflict is answered with Abort,
                // which ends the run.
                bCopy = wShouldCopyFile(ref options, targetFile, file, differ, sourceIsNewer, archiveSource, archiveTarget, targetExists);

                if (bCopy)
                {
                    try
                    {
                        if (options.StatsOnly == false)
                        {
                            wDoFileCopy(options, targetFile, file);
                            File.SetLastWriteTime(targetFile, sourceDate);
                            File.SetCreationTime(targetFile, File.GetCreationTime(file));
                        }
                        options.FilesCopied++;
                    }
                    catch (Exception x)
                    {
                        // A failed copy is reported and counted in ProcessError. On a Skip answer
                        // the loop moves to the next file.
                        ErrorActions action = ProcessError(ref options, ErrorReasons.FileError, file, targetFile, x.Message);
                        ProcessFileAction(action);
                    }
                }
                else
                {
                    if (differ)
                    {
                        options.FilesSkipped++;
                    }
                }
            }

            // recursively process subfolders
            string[] subfolders;
            try
            {
                subfolders = Directory.GetDirectories(folderName);
            }
            catch (Exception x)
            {
                ErrorActions action = ProcessError(ref options, ErrorReasons.FileError, folderName, "", "Failed to find subfolders: " + x.Message);
                ProcessFileAction(action);
                return;
            }
            foreach (string subfolder in subfolders)
            {
                string lastSubfolder = System.IO.Path.GetFileName(subfolder);
                // The target subfolder path is built even when it does not exist. The recursive
                // call creates or records it.
                wSynchronizeFolder(System.IO.Path.Combine(subfolder, "*.*"), System.IO.Path.Combine(target, lastSubfolder), ref options);
            }
        }

        /// <summary>
        /// Copies one file, overwriting the target. An encrypted source is read whole into memory
        /// and written into a newly created target file. Every other file goes through File.Copy.
        /// </summary>
        private static void wDoFileCopy(SynchronizeOptions options, string targetFile, string sourceFile)
        {
            if (options.FileOperationAgent != null)
            {
                options.FileOperationAgent.CopyFile(sourceFile, targetFile);
                return;
            }

            if ((System.IO.File.GetAttributes(sourceFile) & System.IO.FileAttributes.Encrypted) == System.IO.FileAttributes.Encrypted)
            {
                using (System.IO.FileStream targetStream = System.IO.File.Create(targetFile))
                {
                    byte[] sourceBytes = System.IO.File.ReadAllBytes(sourceFile);
                    targetStream.Write(sourceBytes, 0, sourceBytes.Length);
                    targetStream.Close();
                }
            }
            else
            {
                File.Copy(sourceFile, targetFile, true);
            }

            // Clearing the archive flags of the source and of its fresh copy after a copy marks
            // both as synchronized. A flag comes back when its file is next written.
            if (options.UseArchiveAttribute)
            {
                if ((System.IO.File.GetAttributes(sourceFile) & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive)
                {
                    // XOR flips only the archive bit. Because it runs only when the bit is set, it
                    // clears it.
                    System.IO.File.SetAttributes(sourceFile, System.IO.File.GetAttributes(sourceFile) ^ System.IO.FileAttributes.Archive);
                }
                if ((System.IO.File.GetAttributes(targetFile) & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive)
                {
                    System.IO.File.SetAttributes(targetFile, System.IO.File.GetAttributes(targetFile) ^ System.IO.FileAttributes.Archive);
                }
            }
        }


        /// <summary>
        /// Moves a file or folder into the deleted-items folder at the root of its drive, replacing
        /// any item of the same name already there. For example, "E:\Docs\a.txt" goes to
        /// "E:\.flash_synchronizer_deleted\a.txt", so equally named items from different folders
        /// replace each other. It returns true and counts a deletion on success. On failure it
        /// reports an error and returns false, unless the answer is Abort, which throws.
        /// </summary>
        private bool PerformIntelligentDelete(ref SynchronizeOptions options, string path, bool isFolder)
        {
            string IDDrive = Path.GetPathRoot(path);

            IDDrive = Path.Combine(IDDrive, DeletedItemsFolder);

            try
            {
                if (isFolder == false)
                {
                    string IDTarget = Path.Combine(IDDrive, Path.GetFileName(path));
                    if (File.Exists(IDTarget))
                    {
                        // With OnlyErrorDialogs the library may show its own error dialogs while
                        // deleting.
                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(IDTarget,
                             Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs,
                                Microsoft.VisualBasic.FileIO.RecycleOption.DeletePermanently);
                    }
                    Microsoft.VisualBasic.FileIO.FileSystem.MoveFile(path, IDTarget, true);

                }
                else
                {
                    string IDTarget = Path.Combine(IDDrive, Path.GetFileName(path));
                    if (Directory.Exists(IDTarget))
                    {
                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(IDTarget,
                             Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs,
                                Microsoft.VisualBasic.FileIO.RecycleOption.DeletePermanently,
                                    Microsoft.VisualBasic.FileIO.UICancelOption.DoNothing);
                    }
                    Microsoft.VisualBasic.FileIO.FileSystem.MoveDirectory(path, IDTarget, true);
                }
            }
            catch (Exception x)
            {
                ErrorActions action = ProcessError(ref options, ErrorReasons.FileError, path, "", x.Message);
                ProcessFileAction(action);
                return false;
            }

            options.FilesDeleted++;
            return true;
        }

        /// <summary>
        /// Builds a progress report from the counters. In a background run it posts the report and
        /// returns true, and an Abort answer comes back through cancellation instead. In a
        /// synchronous run it calls the handler inline and returns false if the handler asked to
        /// abort.
        /// </summary>
        private bool ReportProgress(SynchronizedFolderEventHandler reportHandler, ref SynchronizeOptions options, string sourceFile, string targetFile)
        {
            if (reportHandler != null)
            {
                SynchronizedFolderEventArgs ea = new SynchronizedFolderEventArgs();
                ea.ActionToTake = ErrorActions.Skip;
                ea.Progress = mProgress;
                ea.FilesTotal = mMaxFiles;
                ea.FilesProcessed = options.FilesProcessed;
                ea.FilesCopied = options.FilesCopied;
                ea.FilesDeleted = options.FilesDeleted;
                ea.FilesFailed = options.FilesFailed;
                ea.FilesSkipped = options.FilesSkipped;
                ea.Aborted = false;
                ea.SourceFile = sourceFile;
                ea.TargetFile = targetFile;
                ea.Message = "";
                ea.Reason = ErrorReasons.NoError;

                if (doingBackground == true)
                {
                    worker.ReportProgress(mProgress, ea);
                }
                else
                {
                    reportHandler(this, ea);
                    if (ea.ActionToTake == ErrorActions.Abort)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The file argument is the source path and targetPath its counterpart. Skip and exclude
        /// rules are checked against the source path, then the mode decides. The result is true
        /// when the file should be copied. In StatsOnly runs it also records the planned action,
        /// and in Synchronize mode it may move the source away through intelligent delete or ask
        /// the Error handler about conflicts.
        /// </summary>
        private bool wShouldCopyFile(ref SynchronizeOptions options, string targetPath, string file, bool datesDifferent, bool sourceNewer, bool archiveSource, bool archiveTarget, bool targetExists)
        {
            bool result = false;
            bool actionLogged = false;

            if (options.SkipItems.Contains(file))
            {
                return false;
            }

            foreach (string m in options.ExcludeMasks)
            {
                if (file.Contains(m))
                {
                    return false;
                }
            }


            switch (options.Mode)
            {
                // The order of the branches matters: a missing target first, then equal dates,
                // then both flags set, then a flagged target with a newer source, then plain age.
                // For example, with source 10:00 and target 09:00 both flagged, the result is
                // ConflictBothA, and answering Overwrite copies the file.
                case SynchronizeMode.Synchronize:
                    if (targetExists == false)
                    {
                        result = true; // source file is not present on target drive
                        bool IDel = false;

                        // A missing target that the old-files list still holds is taken as deleted
                        // on the target side, so the source copy is removed rather than restored.
                        if (options.DoIntelligentDelete && options.ListOfOldFiles != null && options.ListOfOldFiles.ContainsFile(targetPath) == true)
                        {
                            // this file was deleted by user, do not copy it
                            IDel = true;
                            result = false;
                        }

                        if (options.StatsOnly == true)
                        {
                            ActionInfo action = new ActionInfo();
                            if (IDel)
                            {
                                // The delete entry points at the source file, since that is the
                                // file intelligent delete would move away.
                                action.ActionToDo = ActionInfo.Action.Delete;
                                action.SourcePath = "";
                                action.TargetPath = file;
                            }
                            else
                            {
                                action.ActionToDo = ActionInfo.Action.New;
                                action.SourcePath = file;
                                action.TargetPath = targetPath;
                            }
                            action.TargetModified = DateTime.MinValue;
                            action.SourceModified = File.GetLastWriteTime(file);
                            action.FileName = Path.GetFileName(file);
                            options.Actions.Add(action);
                            // so the New or Overwrite entry at the end is not added as well
                            actionLogged = true;
                        }
                        else
                        {
                            // a failed move is already counted by ProcessError
                            if (IDel)
                            {
                                PerformIntelligentDelete(ref options, file, false);
                            }
                        }
                    }
                    else if (datesDifferent == false)
                    {
                        result = false; // both files the same
                    }
                    else if ((archiveTarget && archiveSource) == true)
                    {
                        ErrorActions action = ProcessError(ref options, ErrorReasons.ConflictBothA, file, targetPath, "Both source and target are changed");
                        result = ProcessFileAction(action);
                    }
                    else if (archiveTarget && sourceNewer != false)
                    {
                        ErrorActions action = ProcessError(ref options, ErrorReasons.ConflictTargetA, file, targetPath, "Target file has changed but has older date.");
                        result = ProcessFileAction(action);
                    }
                    else if (sourceNewer == true)
                    {
                        // Only the source changed, or neither flag is in use, so the newer source
                        // wins.
                        result = true;
                    }
                    else
                    {
                        result = false; // only target changed, current state of target is preferred
                    }
                    break;

                case SynchronizeMode.OverwriteAll:
                    // Copies every file that passed the skip and exclude checks, identical ones
                    // included.
                    result = true;
                    break;

                case SynchronizeMode.OverwriteOlder:
                    if (targetExists == false)
                    {
                        result = true; // source file is not present on target drive
                    }
                    else if (datesDifferent == true)
                    {
                        // A missing target was handled above, so here only a newer source is
                        // copied.
                        result = sourceNewer;
                    }
                    else
                    {
                        result = false; // both files the same
                    }
                    break;

                case SynchronizeMode.OverwriteDifferent:
                    // A missing target also counts as different, so it is copied too.
                    if (datesDifferent == true)
                        result = true;
                    else
                        result = false;
                    break;
                default:
                    break;
            }


            if (options.StatsOnly == true)
            {
                // check if file was added or overwritten
                if (result == true && actionLogged == false)
                {
                    ActionInfo action = new ActionInfo();
                    // A conflict answered with Overwrite is recorded here as Overwrite.
                    action.ActionToDo = targetExists ? ActionInfo.Action.Overwrite : ActionInfo.Action.New;
                    action.SourcePath = file;
                    action.TargetPath = targetPath;
                    action.TargetModified = targetExists ? File.GetLastWriteTime(targetPath) : DateTime.MinValue;
                    action.SourceModified = File.GetLastWriteTime(file);
                    action.FileName = Path.GetFileName(file);
                    options.Actions.Add(action);
                }
            }

            return result;
        }


        /// <summary>
        /// The deleteFolder argument ends in "*.*" and names the side being cleaned. The
        /// templateFolder argument decides what should exist. A file is deleted when the template
        /// has no file of the same name, unless its archive flag is set (with the option on) or it
        /// is in SkipItems. Subfolders missing from the template are removed whole. Those that
        /// exist are walked recursively.
        /// </summary>
        private void wDeleteInSynchronizedFolder(string deleteFolder, string templateFolder, ref SynchronizeOptions options)
        {
            string folderName = Path.GetDirectoryName(deleteFolder);
            if (folderName == null)
            {
                return;
            }

            string[] files;
            try
            {
                files = Directory.GetFiles(folderName);
            }
            catch (System.UnauthorizedAccessException)
            {
                ErrorActions action = ProcessError(ref options, ErrorReasons.FileError, folderName, "", "Access denied in directory.");
                ProcessFileAction(action);
                return;
            }
            catch (DirectoryNotFoundException)
            {
                ErrorActions action = ProcessError(ref options, ErrorReasons.FileError, folderName, "", "DirectoryNotFoundException.");
                ProcessFileAction(action);
                return;
            }

            foreach (string file in files)
            {
                if (doingBackground == true)
                {
                    if (worker.CancellationPending == true)
                    {
                        ProcessFileAction(ErrorActions.Abort);
                    }
                }


                bool bDelete = false;

                // The counterpart is matched by file name only within the matching template
                // folder.
                string sourceFile = Path.Combine(templateFolder, Path.GetFileName(file));

                options.FilesProcessed++;

                mProgress = (int)Math.Round((float)options.FilesProcessed / mMaxFiles * 100);
                if (mProgress > 100)
                    mProgress = 100;
                if (mLastReportedProgress == -1 || mProgress - mLastReportedProgress > 0)
                {
                    mLastReportedProgress = mProgress;

                    SynchronizedFolderEventHandler progressHandler = Progress;
                    if (progressHandler != null)
                    {
                        // The counterpart path is passed as the report's target file.
                        if (ReportProgress(progressHandler, ref options, file, sourceFile) == false)
                        {
                            ProcessFileAction(ErrorActions.Abort);
                        }
                    }
                }

                if (File.Exists(sourceFile) == false)
                {
                    bDelete = true;
                }

                if (options.UseArchiveAttribute)
                {
                    // A flagged file changed after the last synchronization, so it is kept even
                    // without a counterpart.
                    if ((File.GetAttributes(file) & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive)
                    {
                        bDelete = false;
                    }
                }

                if (options.SkipItems.Contains(file))
                {
                    bDelete = false;
                }

                if (bDelete)
                {
                    try
                    {
                        if (options.StatsOnly == false)
                        {
                            // Deletion here is permanent and does not use the deleted-items
                            // folder.
                            File.Delete(file);
                        }
                        else
                        {
                            ActionInfo action = new ActionInfo();
                            action.ActionToDo = ActionInfo.Action.Delete;
                            action.SourcePath = "";
                            action.TargetPath = file;
                            action.TargetModified = File.GetLastWriteTime(file);
                            action.SourceModified = DateTime.MinValue;
                            action.FileName = Path.GetFileName(sourceFile);
                            options.Actions.Add(action);
                        }
                        // Counted in StatsOnly runs as well, where the file is only recorded.
                        options.FilesDeleted++;
                    }
                    catch (Exception x)
                    {
                        ErrorActions action = ProcessError(ref options, ErrorReasons.FileError, file, "", x.Message);
                        ProcessFileAction(action);
                        // After a Skip or Overwrite answer the method returns, so the rest of this
                        // folder's files and all its subfolders are left for a later run.
                        return;
                    }
                }
            }



            // recursively process subfolders
            string[] subfolders;
            try
            {
                subfolders = Directory.GetDirectories(folderName);
            }
            catch (Exception x)
            {
                ErrorActions action = ProcessError(ref options, ErrorReasons.FileError, folderName, "", "Failed to find subfolders: " + x.Message);
                ProcessFileAction(action);
                return;
            }
            foreach (string subfolder in subfolders)
            {
                string lastSubfolder = System.IO.Path.GetFileName(subfolder);
                string sourceFolder = System.IO.Path.Combine(templateFolder, lastSubfolder);
                // The template has no subfolder of this name, so the whole subfolder is a
                // candidate for removal.
                if (Directory.Exists(sourceFolder) == false)
                {
                    try
                    {
                        bool bArchive = false;

                        if (options.UseArchiveAttribute)
                        {
                            // The scan is recursive, and one flagged file anywhere below keeps the
                            // whole subfolder. A subfolder kept this way is not descended into, so
                            // none of its files are deleted in this pass.
                            string[] subfiles = Directory.GetFiles(subfolder, "*.*", System.IO.SearchOption.AllDirectories);
                            foreach (string f in subfiles)
                            {
                                if ((File.GetAttributes(f) & System.IO.FileAttributes.Archive) == System.IO.FileAttributes.Archive)
                                {
                                    bArchive = true;
                                    break;
                                }
                            }
                        }

                        if (bArchive == false && options.StatsOnly == false)
                        {
                            System.IO.Directory.Delete(subfolder, true);
                        }

                        if (options.StatsOnly == true && bArchive == false)
                        {
                            ActionInfo action = new ActionInfo();
                            action.ActionToDo = ActionInfo.Action.DeleteFolder;
                            action.SourcePath = "";
                            action.TargetPath = subfolder;
                            action.SourceModified = System.DateTime.MinValue;
                            action.TargetModified = System.DateTime.MinValue;
                            action.FileName = Path.GetFileName(subfolder);
                            options.Actions.Add(action);
                        }
                    }
                    catch (Exception x)
                    {
                        // On a Skip answer the loop continues with the next subfolder.
                        ErrorActions action = ProcessError(ref options, ErrorReasons.FileError, subfolder, "", "Failed to delete directory: " + x.Message);
                        ProcessFileAction(action);
                    }
                }
                else
                {
                    // Both sides have this subfolder, so its contents are checked the same way.
                    wDeleteInSynchronizedFolder(System.IO.Path.Combine(subfolder, "*.*"), System.IO.Path.Combine(templateFolder, lastSubfolder), ref options);
                }
            }
        }

        /// <summary>
        /// Turns an answer into a copy decision. Abort throws, so callers that ignore the return
        /// value still stop the run through the exception. A value outside the three names, such as
        /// (ErrorActions)7, throws ArgumentException, which the SynchronizeFailedException catch in
        /// Synchronize does not handle.
        /// </summary>
        private bool ProcessFileAction(ErrorActions a)
        {
            if (a == ErrorActions.Abort)
            {
                throw (new SynchronizeFailedException()
                {
                    Reason = SynchronizeFailedException.Reasons.UserAbort
                });
            }
            else if (a == ErrorActions.Skip)
            {
                return false;
            }
            else if (a == ErrorActions.Overwrite)
            {
                return true;
            }
            else
            {
                throw (new ArgumentException("Invalid action."));
            }
        }

        /// <summary>
        /// Counts the failure before asking, so FilesFailed rises even when the answer is
        /// Overwrite. With no Error handler attached, FailOnAnyError alone picks the answer.
        /// </summary>
        private ErrorActions ProcessError(ref SynchronizeOptions options, ErrorReasons reason, string sourceFile, string targetFile, string errorMessage)
        {
            options.FilesFailed++;
            SynchronizedFolderEventHandler errorHandler = Error;
            if (errorHandler != null)
            {
                SynchronizedFolderEventArgs ea = new SynchronizedFolderEventArgs();
                ea.ActionToTake = ErrorActions.Skip;
                // Unlike the walking loops, this truncates instead of rounding, so 2 of 3
                // processed shows 66 rather than 67.
                ea.Progress = (int)((float)options.FilesProcessed / mMaxFiles * 100);
                ea.FilesTotal = mMaxFiles;
                ea.FilesProcessed = options.FilesProcessed;
                ea.FilesDeleted = options.FilesDeleted;
                ea.FilesFailed = options.FilesFailed;
                ea.FilesSkipped = options.FilesSkipped;
                ea.Aborted = false;
                ea.SourceFile = sourceFile;
                ea.TargetFile = targetFile;
                ea.Message = errorMessage;
                ea.Reason = reason;

                if (doingBackground == true)
                {
                    // The worker thread then blocks until worker_ProgressChanged handles this
                    // report and sets the event. The run can only go on while the thread that
                    // started it keeps processing those reports.
                    worker.ReportProgress(ea.Progress, ea);
                    return GetAsyncAnswer();

                }
                else
                {
                    errorHandler(this, ea);
                    return ea.ActionToTake;
                }
            }
            else
            {
                if (options.FailOnAnyError == true)
                {
                    return ErrorActions.Abort;
                }
                else
                {
                    return ErrorActions.Skip;
                }
            }
        }

        /// <summary>
        /// Waits without a timeout for the answer that worker_ProgressChanged stores and signals.
        /// </summary>
        private ErrorActions GetAsyncAnswer()
        {
            mEvent.WaitOne();
            return mBackgroundAction;
        }

        /// <summary>
        /// Returns 0 for a missing folder. Otherwise it counts every file matching the pattern,
        /// recursing when asked. An unreadable subfolder makes Directory.GetFiles throw, and this
        /// method does not catch it.
        /// </summary>
        private int GetNumberOfFiles(string folder, string searchPattern, bool includeSubfolders)
        {
            System.IO.SearchOption option;
            if (includeSubfolders == true)
            {
                option = System.IO.SearchOption.AllDirectories;
            }
            else
            {
                option = System.IO.SearchOption.TopDirectoryOnly;
            }

            if (Directory.Exists(folder) == false)
                return 0;

            string[] results = System.IO.Directory.GetFiles(folder, searchPattern, option);
            return results.Length;
        }
    }
}
