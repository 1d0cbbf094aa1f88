using System;
using System.IO;
using System.Threading;
using FlashSynchronizer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FlashSynchron.Tests
{
    /// <summary>
    /// A source and a target folder in a new temporary folder, deleted on Dispose.
    /// </summary>
    public sealed class Folders : IDisposable
    {
        public static readonly DateTime BaseTime = new DateTime(2024, 1, 10, 12, 0, 0);

        public readonly string Root = Path.Combine(Path.GetTempPath(), "flash-synchron-" + Guid.NewGuid().ToString("N"));

        public Folders()
        {
            Directory.CreateDirectory(Source);
            Directory.CreateDirectory(Target);
        }

        public string Source { get { return Path.Combine(Root, "source"); } }

        public string Target { get { return Path.Combine(Root, "target"); } }

        public string S(string name) { return Path.Combine(Source, name); }

        public string T(string name) { return Path.Combine(Target, name); }

        /// <summary>
        /// Writes text to path and dates it the given number of minutes before BaseTime.
        /// </summary>
        public string Write(string path, string text, int minutesBefore = 0)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            File.SetLastWriteTime(path, BaseTime.AddMinutes(-minutesBefore));
            return path;
        }

        public SynchronizedFolder.SynchronizeOptions Run(SynchronizedFolder.SynchronizeOptions options)
        {
            new SynchronizedFolder(Source, Target).Synchronize(ref options);
            return options;
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// Runs posted callbacks at once on the posting thread, so a background run's reports are
    /// answered before the worker goes on.
    /// </summary>
    public class InlineContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            d(state);
        }
    }
}
