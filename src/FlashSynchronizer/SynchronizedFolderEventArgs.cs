using System;

namespace FlashSynchronizer
{
    public delegate void SynchronizedFolderEventHandler(object sender, SynchronizedFolderEventArgs e);

    /// <summary>
    /// Carries a run's state to the Progress, Error and Completed handlers. A handler answers
    /// through ActionToTake.
    /// </summary>
    public class SynchronizedFolderEventArgs : EventArgs
    {
        public SynchronizedFolder.ErrorActions ActionToTake;
        public int Progress;
        public int FilesTotal;
        public int FilesProcessed;
        public int FilesCopied;
        public int FilesDeleted;
        public int FilesFailed;
        public int FilesSkipped;
        public bool Aborted;
        public string SourceFile;
        public string TargetFile;
        public string Message;
        public SynchronizedFolder.ErrorReasons Reason;
    }
}
