using System;
using System.IO;

namespace FlashSynchron
{
    /// <summary>
    /// Takes over the file copies of a synchronization when SynchronizeOptions.FileOperationAgent
    /// is set.
    /// </summary>
    public class JdFileOperationAgent
    {
        public void CopyFile(string source, string target)
        {
            File.Copy(source, target, true);
        }
    }
}
