/*
 * Collects text lines in memory and writes them to a file at a fixed path, one line per item,
 * either replacing the file or appending to it. Items stay in memory after a save, so saving twice
 * writes them twice.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FlashSynchron
{
	/// <summary>
	/// creates and maintains a list of items in a plain text file.
	/// </summary>
	class SimpleFileList
	{
		private string mPath = "";
		private List<string> mItems = new List<string>();

		public SimpleFileList(string path)
		{
			mPath = path;
		}

		public void Add(string item)
		{
			mItems.Add(item);
		}

        // Saving without first reading them.
		public bool SaveReplace()
		{
			// With no items the file is not touched, so an existing file keeps its old contents;
			// this case returns true.
			if (mItems.Count == 0)
				return true;

			try
			{
				using (StreamWriter stream = File.CreateText(mPath))
				{
					foreach (string item in mItems)
					{
						stream.WriteLine(item);
					}
				}
			}
			catch (Exception)
			{
				// Any I/O failure is reported only as false; the exception is dropped.
				return false;
			}
			return true;
		}

        public bool SaveUpdate()
        {
            if (mItems.Count == 0)
                return true;

            try
            {
                // AppendText creates the file when it does not exist, so this also works for a
                // first save.
                using (StreamWriter stream = File.AppendText(mPath))
                {
                    foreach (string item in mItems)
                    {
                        stream.WriteLine(item);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

	}
}
