/*
 * Reads and writes per-folder ignore list files that hold paths to skip. GetList collects the
 * folders to check (the one folder, or with ProcessDirectory it and every subfolder). For each
 * folder that has a list file, it adds the list file's own path and then each non-empty line that
 * wReadList reads. SaveList goes the other way: for each path it picks the folder (the path itself
 * if it is a directory, else its parent) and stores the entry through wAddItem, which skips
 * duplicates.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace FlashSynchron {
    class IgnoreList {
        public static string IgnoreListName = "flash-synchron.ignore.list";

        public static List<string> GetList(string folderPath, bool includeSubfolders, bool isOnFlash) {
            List<string> ignoreFiles = new List<string>();
            List<string> paths = new List<string>();

            //fills the paths list
            if(includeSubfolders) ProcessDirectory(folderPath, paths);
            else paths.Add(folderPath);

            foreach(string thisPath in paths) {
                string listFile = Path.Combine(thisPath, IgnoreListName);
                if(File.Exists(listFile)) {
                    // The list file's own path goes in first, so the list file itself is also
                    // skipped.
                    ignoreFiles.Add(listFile);
                    wReadList(listFile, ignoreFiles, isOnFlash);
                }
            }
            return ignoreFiles;
        }

        private static void wReadList(string listFile, List<string> items, bool isOnFlash) {
            // For "E:\docs\flash-synchron.ignore.list" the root is "E:\", which is prepended to
            // the stored entries on the flash drive.
            string root = Path.GetPathRoot(listFile);

            // Any read error ends this file quietly, and the lines added before it stay in items.
            try {
                using(StreamReader sr = new StreamReader(listFile)) {
                    string line;
                    while((line = sr.ReadLine()) != null) {
                        if(line.Length > 0) {
                            if(isOnFlash) {
                                // "docs\a.txt" becomes "E:\docs\a.txt"; a line that is already
                                // rooted comes back unchanged from Path.Combine.
                                line = Path.Combine(root, line);
                            }
                            items.Add(line);
                        }
                    }
                }
            }
            catch(Exception) {
                // intentionally ignore
            }
        }

        /// <summary>
        /// Walks depth-first and adds each parent before its subfolders; a missing directory adds
        /// nothing.
        /// </summary>
        public static void ProcessDirectory(string targetDirectory, List<string> paths) {
            if(!Directory.Exists(targetDirectory))
                return;

            paths.Add(targetDirectory);

            // Recurse into subdirectories of this directory.
            string[] subdirectoryEntries = Directory.GetDirectories(targetDirectory);
            foreach(string subdirectory in subdirectoryEntries) {
                ProcessDirectory(subdirectory, paths);
            }
        }

        public static void SaveList(List<string> list, string flashDriveLetter) {
            try {
                foreach(string dir in list) {
                    string folderPath;
                    if(Directory.Exists(dir)) folderPath = dir;
                    else folderPath = Path.GetDirectoryName(dir);

                    folderPath = Path.Combine(folderPath, IgnoreListName);

                    string newItem;
                    if(dir.Contains(flashDriveLetter)) {
                        // With "E:\" and "E:\docs\a.txt" this stores "docs\a.txt", the root-less
                        // form that wReadList re-roots.
                        newItem = dir.Substring(flashDriveLetter.Length);
                    }
                    else newItem = dir;

                    wAddItem(folderPath, newItem);
                }
            }
            catch(Exception e) {
                // The first failure stops the remaining items, but entries already written stay in
                // their files.
                MessageBox.Show("Could not write to the ignore  list, message: \n\n" + e.Message, Form1.ProgramName);
            }
        }

        private static void wAddItem(string listFile, string itemPath) {
            // Compares each line exactly, case included; the entry is appended only when no line
            // matches, and a missing file is created holding just this entry.
            if(File.Exists(listFile)) {
                bool alreadyOnList = false;
                using(StreamReader sr = new StreamReader(listFile)) {
                    string line;
                    while((line = sr.ReadLine()) != null) {
                        if(line == itemPath) {
                            alreadyOnList = true;
                            break;
                        }
                    }
                }

                if(alreadyOnList == false) {
                    using(StreamWriter sw = File.AppendText(listFile)) {
                        sw.WriteLine(itemPath);
                    }
                }
            }
            else {
                using(StreamWriter sw = File.CreateText(listFile)) {
                    sw.WriteLine(itemPath);
                }
            }
        }
    }
}
