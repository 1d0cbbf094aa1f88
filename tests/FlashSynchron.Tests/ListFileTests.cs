/*
 * Checks the two plain-text list files used by the synchronizer. It writes an ignore list under a
 * real temporary folder and reads it back. It also checks the replace, append and empty-save
 * behaviour of SimpleFileList.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace FlashSynchron.Tests
{
    public class ListFileTests
    {
        [Fact]
        public void IgnoreListStoresFlashEntriesRelativeOnceAndReadsThemBackWhole()
        {
            using (Folders f = new Folders())
            {
                string file = f.Write(f.S("ignored.txt"), "source");
                string root = Path.GetPathRoot(file);

                // The entry is stored with the root prefix cut off. Saving the same path twice
                // leaves one line, not two.
                IgnoreList.SaveList(new List<string> { file }, root);
                IgnoreList.SaveList(new List<string> { file }, root);

                string listFile = f.S(IgnoreList.IgnoreListName);
                Assert.Equal(new[] { file.Substring(root.Length) }, File.ReadAllLines(listFile));
                // Reading back returns the list file itself first, then each stored entry rebuilt
                // as a full path.
                Assert.Equal(new List<string> { listFile, file }, IgnoreList.GetList(f.Root, true, true));
            }
        }

        [Fact]
        public void SimpleFileListReplacesAppendsAndLeavesTheFileAloneWhenEmpty()
        {
            using (Folders f = new Folders())
            {
                string path = Path.Combine(f.Root, "list.txt");
                File.WriteAllLines(path, new[] { "old" });

                SimpleFileList replace = new SimpleFileList(path);
                replace.Add("one");
                // SaveReplace drops the old line "old".
                Assert.True(replace.SaveReplace());
                Assert.Equal(new[] { "one" }, File.ReadAllLines(path));

                SimpleFileList update = new SimpleFileList(path);
                update.Add("two");
                // SaveUpdate appends to what is on disk.
                Assert.True(update.SaveUpdate());
                Assert.Equal(new[] { "one", "two" }, File.ReadAllLines(path));

                // A list with nothing added reports success but leaves the file as it was.
                Assert.True(new SimpleFileList(path).SaveReplace());
                Assert.Equal(new[] { "one", "two" }, File.ReadAllLines(path));
            }
        }
    }
}
