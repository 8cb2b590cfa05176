/*
 * Copies a directory tree and deletes files or directory trees. copyDirectory creates the target
 * and copies the top-level files through CopyFile. It then walks each subdirectory, joining its
 * name to the target path, and returns false at the first failure; only
 * exceptions it catches itself are logged. DeleteDirectoryFile removes either a single file or a
 * whole tree, clearing the read-only attribute on each file before deleting it.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FaPiaoService.PellaTix.CommonBase
{
    class DirectoryHelp
    {
        private static string LogFileName = "DirectoryHelp";

        public static void delFile(string path)
        {
            if (Directory.Exists(path))
            {
                // Recursive delete that does nothing when the path is absent.
                Directory.Delete(path, true);
            }
        }

        public static bool copyDirectory(string sPath, string dPath)
        {
            try
            {
                // Throws when sPath does not exist, which sends control to the catch so the method
                // returns false before dPath is created.
                string[] dira = Directory.GetDirectories(sPath);
                if (!Directory.Exists(dPath))
                {
                    Directory.CreateDirectory(dPath);
                }
                DirectoryInfo sourcepath = new DirectoryInfo(sPath);
                DirectoryInfo[] directarr = sourcepath.GetDirectories();
                if (!CopyFile(sourcepath, dPath))
                    return false;

                //map all the DirectoryPath
                if (directarr.Length > 0)
                {
                    foreach (DirectoryInfo dir in directarr)
                    {

                        string pathTemp = dir.FullName;
                        // The child's name is appended to dPath. For example, source
                        // C:\a with child C:\a\b and target D:\x maps to D:\x\b.
                        string path = Path.Combine(dPath, dir.Name);
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                        if (!CopyFile(dir, path))
                            return false;
                        if (!copyDirectory(pathTemp, path))
                            return false;
                    }
                }
                return true;

            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                return false;
            }
        }

        private static bool CopyFile(DirectoryInfo path, string desPath)
        {
            FileInfo[] cfileArray = path.GetFiles();
            foreach (FileInfo file in cfileArray)
            {
                string curSourcepath = file.FullName;
                // The file's name is appended to desPath; for example, C:\s\f.txt with target
                // D:\t gives D:\t\f.txt.
                string curDestpath = Path.Combine(desPath, file.Name);
                try
                {
                    // A failure on any one file stops this directory's copy and returns false
                    // without logging, and files already copied stay in place.
                    curSourcepath.not_ReadOnly();
                    curDestpath.not_ReadOnly();
                    file.CopyTo(curDestpath, true);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }




        /// <summary>
        /// 迭代删除目录下的所有文件
        /// </summary>
        public static void DeleteDirectoryFile(string path)
        {
            if (File.Exists(path))
            {
                FileInfo fileInfo = new FileInfo(path);
                // XOR clears the read-only bit only because the check above proved it is set.
                if ((fileInfo.Attributes & FileAttributes.ReadOnly) > 0)
                    fileInfo.Attributes = fileInfo.Attributes ^ FileAttributes.ReadOnly;
                File.Delete(path);
            }
            else if (Directory.Exists(path))
            {
                DeleteDirectory(path);
            }
        }

        private static void DeleteDirectory(string directoryPath)
        {
            // Entries are both files and subdirectories. Each subdirectory is emptied recursively
            // before its own non-recursive Directory.Delete, which needs the directory to be
            // empty.
            foreach (string f in Directory.GetFileSystemEntries(directoryPath))
            {
                if (File.Exists(f))
                {
                    FileInfo fileInfo = new FileInfo(f);
                    if ((fileInfo.Attributes & FileAttributes.ReadOnly) > 0)
                        fileInfo.Attributes = fileInfo.Attributes ^ FileAttributes.ReadOnly;
                    //如果有子文件删除文件
                    File.Delete(f);
                }
                else
                {
                    //叠加
                    DeleteDirectory(f);
                }
            }

            //删除空文件夹
            Directory.Delete(directoryPath);
        }
    }
}
