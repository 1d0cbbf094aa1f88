using System;
using System.Collections.Generic;
using System.IO;

namespace FlashSynchron
{
    /// <summary>
    /// The files and folders that existed at the end of the last synchronization, read from the
    /// plain-text file (one path a line) that SimpleFileList writes. A missing file gives an empty
    /// list.
    /// </summary>
    public class OldFilesList
    {
        private HashSet<string> mItems = new HashSet<string>();

        public OldFilesList(string path)
        {
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    if (line.Length > 0)
                        mItems.Add(line);
                }
            }
        }

        public bool ContainsFile(string path)
        {
            return mItems.Contains(path);
        }

        public bool ContainsFolder(string path)
        {
            return mItems.Contains(path);
        }
    }
}
