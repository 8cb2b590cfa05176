/*
 * Builds zip archives from a single file or a whole folder tree with SharpZipLib, and extracts
 * archives back to disk. The Zip overloads call ZipDirectory or ZipFile depending on whether the
 * path is a folder or a file. ZipDirectory opens one ZipOutputStream and walks the tree through a
 * private recursive overload: a folder entry first, then each file read whole into memory, then
 * its subfolders. UnZip streams entries out with ZipInputStream and skips any entry whose resolved
 * path, checked by IsUnderFolder, falls outside the output folder. Passwords are applied only when
 * non-empty.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;


namespace Saas_H5_Interface.Comm
{
   class SharpZip
    {
        /// <summary>
        /// 压缩文件夹(递归压缩文件夹内部的内容)
        /// </summary>
        /// <param name="folderToZip">需要压缩的文件夹名</param>
        /// <param name="zipStream">压缩输出流</param>
        /// <param name="parentFolderName">父文件夹名(形如：父文件夹名/)</param>
        /// <returns>true-压缩成功，false-压缩失败</returns>
        private static bool ZipDirectory(string folderToZip,
            ZipOutputStream zipStream, string parentFolderName)
        {
            bool result = true;
            string[] folders, filenames;
            ZipEntry entry = null;
            FileStream fs = null;
            Crc32 crc = new Crc32();

            try
            {
                //创建当前文件夹
                entry = new ZipEntry(Path.Combine(parentFolderName, Path.GetFileName(folderToZip) + "/"));  //加上 “/” 才会当成是文件夹创建
                // Example on Windows: zipping C:\data gives the entry "data/". Its subfolder sub
                // is then zipped with parent "data", and Path.Combine produces "data\sub/".
                zipStream.PutNextEntry(entry);
                zipStream.Flush();

                //先压缩文件，再递归压缩文件夹
                filenames = Directory.GetFiles(folderToZip);
                foreach (string file in filenames)
                {
                    //打开压缩文件
                    fs = File.OpenRead(file);
                    // Each file is loaded fully into memory so its size and CRC-32 are known
                    // before PutNextEntry; a large file needs a buffer as long as the file.
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    entry = new ZipEntry(Path.Combine(parentFolderName, Path.GetFileName(folderToZip) + "/" + Path.GetFileName(file)));
                    //设置压缩文件的属性
                    entry.DateTime = DateTime.Now;
                    entry.Size = fs.Length;
                    //添加压缩文件
                    fs.Close();
                    // One Crc32 instance serves every file in this folder, so Reset clears the
                    // checksum left from the previous file.
                    crc.Reset();
                    crc.Update(buffer);
                    entry.Crc = crc.Value;
                    zipStream.PutNextEntry(entry);
                    zipStream.Write(buffer, 0, buffer.Length);

                }
            }
            catch
            {
                // A failure in this folder's files marks the result false, but the code below
                // still recurses into the subfolders.
                result = false;
            }
            finally
            {
                // Only the last opened stream is still referenced here; streams for earlier files
                // were closed inside the loop.
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }

                if (entry != null)
                    entry = null;

                GC.Collect();
                GC.Collect(1);
            }

            // Subfolders are handled after the files, with this folder's path as their parent. The
            // first subfolder that fails stops the walk with false, while an exception from
            // GetDirectories reaches the caller.
            folders = Directory.GetDirectories(folderToZip);
            foreach (string folder in folders)
                if (!ZipDirectory(folder, zipStream, Path.Combine(parentFolderName, Path.GetFileName(folderToZip))))
                    return false;

            return result;
        }

        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="folderToZip">需要压缩的文件夹名</param>
        /// <param name="zipedFile">压缩后的文件名</param>
        /// <param name="password">压缩文件密码</param>
        /// <returns>true-压缩成功，false-压缩失败</returns>
        public static bool ZipDirectory(string folderToZip, string zipedFile, string password)
        {
            bool result = false;

            // A missing folder returns false before the output file is created, so no archive is
            // written.
            if (!Directory.Exists(folderToZip))
                return result;

            // File.Create is outside the try, so an unwritable target throws to the caller instead
            // of returning false; an existing target is overwritten.
            ZipOutputStream zipStream = new ZipOutputStream(File.Create(zipedFile));
            zipStream.SetLevel(6);
            if (!string.IsNullOrEmpty(password))
                zipStream.Password = password;

            try
            {
                result = ZipDirectory(folderToZip, zipStream, "");
            }
            finally
            {
                // Finish runs even when the walk fails, so the archive is closed with whatever
                // entries were written.
                zipStream.Finish();
                zipStream.Close();
            }

            return result;
        }
        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="folderToZip">需要压缩的文件夹名</param>
        /// <param name="zipedFile">压缩后的文件名</param>
        /// <returns>true-压缩成功，false-压缩失败</returns>
        public static bool ZipDirectory(string folderToZip, string zipedFile)
        {
            bool result = ZipDirectory(folderToZip, zipedFile, null);
            return result;
        }
        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="fileToZip">需要压缩的文件名</param>
        /// <param name="zipedFile">压缩后的文件名</param>
        /// <param name="password">压缩文件密码</param>
        /// <returns>true-压缩成功，false-压缩失败</returns>
        public static bool ZipFile(string fileToZip, string zipedFile, string password)
        {
            bool result = true;
            ZipOutputStream zipStream = null;
            FileStream fs = null;
            ZipEntry entry = null;

            if (!File.Exists(fileToZip))
                return false;

            try
            {
                //压缩文件
                fs = File.OpenRead(fileToZip);
                // The source is read fully before the archive is created, so if opening or reading
                // the source fails, no output file exists yet.
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                fs.Close();

                //创建压缩文件
                fs = File.Create(zipedFile);
                zipStream = new ZipOutputStream(fs);
                if (!string.IsNullOrEmpty(password))
                    zipStream.Password = password;
                //设置当前压缩文件或文件夹的名字
                entry = new ZipEntry(Path.GetFileName(fileToZip));

                // The entry name is only the file name, so C:\a\b.txt is stored as b.txt with no
                // folder path.
                zipStream.PutNextEntry(entry);
                zipStream.SetLevel(6);

                zipStream.Write(buffer, 0, buffer.Length);
            }
            catch
            {
                result = false;
            }
            finally
            {
                // The zip stream is finished before fs is closed, so the archive's closing records
                // are written while the file is still open.
                if (zipStream != null)
                {
                    zipStream.Finish();
                    zipStream.Close();
                }
                if (entry != null)
                {
                    entry = null;
                }
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
            GC.Collect();
            GC.Collect(1);

            return result;
        }
        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="fileToZip">需要压缩的文件名</param>
        /// <param name="zipedFile">压缩后的文件名</param>
        /// <returns>true-压缩成功，false-压缩失败</returns>
        public static bool ZipFile(string fileToZip, string zipedFile)
        {
            bool result = ZipFile(fileToZip, zipedFile, null);
            return result;
        }
        /// <summary>
        /// 压缩文件或文件夹
        /// </summary>
        /// <param name="fileToZip">要压缩的路径</param>
        /// <param name="zipedFile">压缩后的文件名</param>
        /// <param name="password">密码</param>
        /// <returns>true-压缩成功，false-压缩失败</returns>
        public static bool Zip(string fileToZip, string zipedFile, string password)
        {
            bool result = false;
            // Folders are checked first; a path that is neither a folder nor a file returns false
            // without creating anything.
            if (Directory.Exists(fileToZip))
                result = ZipDirectory(fileToZip, zipedFile, password);
            else if (File.Exists(fileToZip))
                result = ZipFile(fileToZip, zipedFile, password);

            return result;
        }
        /// <summary>
        /// 压缩文件或文件夹
        /// </summary>
        /// <param name="fileToZip">要压缩的路径</param>
        /// <param name="zipedFile">压缩后的文件名</param>
        /// <returns>true-压缩成功，false-压缩失败</returns>
        public static bool Zip(string fileToZip, string zipedFile)
        {
            bool result = Zip(fileToZip, zipedFile, null);
            return result;
        }

        /// <summary>
        /// 解压缩
        /// </summary>
        /// <param name="targetFile">压缩包名</param>
        /// <param name="outFileDir">解压输出目录</param>
        /// <param name="password">压缩密码</param>
        /// <returns></returns>
        public static bool UnZip(string targetFile, string outFileDir, string password = null)
        {
            try
            {             //检测结束位是不是'\'
                // The trailing backslash lets entry paths be joined by plain concatenation, and it
                // makes outFullDir end with a separator for the prefix check.
                if (!outFileDir.EndsWith("\\"))
                { outFileDir += "\\"; }
                if (!Directory.Exists(outFileDir))
                {
                    Directory.CreateDirectory(outFileDir);
                }
                // Example: outFileDir "C:\out" becomes "C:\out\", and outFullDir is then
                // "C:\out\"; every extracted path is compared against it.
                string outFullDir = Path.GetFullPath(outFileDir);
                using (FileStream inFileStream = File.OpenRead(targetFile))
                {
                    using (ZipInputStream zipStream = new ZipInputStream(inFileStream))
                    {
                        if (!String.IsNullOrEmpty(password)) { zipStream.Password = password; }
                        ZipEntry item;
                        while ((item = zipStream.GetNextEntry()) != null)
                        {
                            string folderName;
                            //判断是文件夹还是文件
                            if (item.IsDirectory)
                            {
                                // A directory entry only creates a folder, and one that resolves
                                // outside the output folder is skipped rather than treated as an
                                // error.
                                folderName = outFileDir + Path.GetDirectoryName(item.Name);
                                if (!IsUnderFolder(outFullDir, folderName))
                                    continue;
                                if (!Directory.Exists(folderName))
                                    Directory.CreateDirectory(folderName);
                            }
                            else if (item.IsFile)
                            {
                                // An empty directory part means the file sits at the archive root.
                                // Otherwise a backslash is appended, so entry "a/x.txt" gives
                                // "C:\out\" + "a\" + "x.txt".
                                folderName = Path.GetDirectoryName(item.Name);
                                if (folderName != "")
                                { folderName += "\\"; }

                                string outFilePath = outFileDir + folderName + Path.GetFileName(item.Name);
                                // An entry such as "..\..\x.txt" builds "C:\out\..\..\x.txt",
                                // which resolves to "C:\x.txt". That path is outside "C:\out\", so
                                // the entry is skipped silently and extraction moves to the next
                                // entry.
                                if (!IsUnderFolder(outFullDir, outFilePath))
                                    continue;

                                // Parent folders are created on demand, since an archive need not
                                // hold a directory entry for every file's folder.
                                string outFileFolder = Path.GetDirectoryName(outFilePath);
                                if (!Directory.Exists(outFileFolder))
                                    Directory.CreateDirectory(outFileFolder);

                                // File.Create overwrites an existing file with the same name.
                                using (FileStream outStream = File.Create(outFilePath))
                                {
                                    int re;
                                    // The entry is copied in 2048-byte chunks; Read returns 0 at
                                    // the end of the current entry, not at the end of the archive.
                                    byte[] buffer = new byte[2048];
                                    while ((re = zipStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        outStream.Write(buffer, 0, re);
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch
            {
                // Any exception ends extraction with false, and files already written stay on
                // disk.
                return false;
            }
        }

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        private static bool IsUnderFolder(string baseFullDir, string path)
        {
            // GetFullPath collapses ".." segments, and the appended backslash lets the output
            // folder match its own prefix. Because the base also ends with a separator,
            // "C:\out2\x" does not count as under "C:\out\". The comparison ignores case, as
            // Windows paths do.
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.EndsWith("\\"))
                fullPath += "\\";
            return fullPath.StartsWith(baseFullDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
