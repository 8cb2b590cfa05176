/*
 * Packs a folder tree or a single file into a zip archive with SharpZipLib's ZipOutputStream, and
 * unpacks an archive into a folder. The public ZipDirectory opens the output file, sets the level
 * and an optional password, then hands the stream to a private recursive ZipDirectory. That method
 * writes an entry for the folder, then each file read whole into memory with its CRC and size,
 * then descends into subfolders. Zip picks the folder or the file route by what exists on disk.
 * UnZip reads entries in order, logs through LogHelper, and returns false instead of throwing.
 */
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System;
using System.IO;
using AppUpgradeFrm.Utils;

namespace AppUpgradeFrm
{
    /// <summary>
    /// 使用SharpZipLib ( http://www.icsharpcode.net/OpenSource/SharpZipLib )类库组件的压缩/解压方法
    /// </summary>
    public static class SharpZip
    {
        /// <summary>
        /// 压缩完整的目录 [递归所有目录 会完整压缩文件夹名字]
        /// </summary>
        /// <param name="folderToZip">待压缩的文件夹目录</param>
        /// <param name="zipStream">压缩输出的zipStream</param>
        /// <returns></returns>
        static bool ZipDirectory(string folderToZip, ZipOutputStream zipStream, string parentFolderName)
        {
            // Stays true unless handling this folder's own files throws; subfolder results are
            // folded in further down.
            bool result = true;
            string[] folders, files;
            ZipEntry ZipEntry = null;
            FileStream fs = null;
            Crc32 crc = new Crc32();

            try
            {
                // Writes an entry ending in '/' for the folder itself, so empty folders survive.
                // With parentFolderName empty, Path.Combine leaves just the folder name, e.g.
                // C:\data\logs gives "logs/".
                ZipEntry = new ZipEntry(Path.Combine(parentFolderName, Path.GetFileName(folderToZip) + "/"));
                zipStream.PutNextEntry(ZipEntry);
                zipStream.Flush();

                files = Directory.GetFiles(folderToZip);
                foreach (string file in files)
                {
                    fs = File.OpenRead(file);

                    // Each file is loaded whole into one buffer sized by its length, so memory use
                    // grows with the largest file.
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    // The entry name is the folder's path inside the archive plus the file name,
                    // e.g. "logs/a.txt" for C:\data\logs\a.txt at the top level.
                    ZipEntry = new ZipEntry(Path.Combine(parentFolderName, Path.GetFileName(folderToZip) + "/" + Path.GetFileName(file)));

                    ZipEntry.DateTime = DateTime.Now;
                    ZipEntry.Size = fs.Length;
                    fs.Close();
                    // The CRC is reset for each file so each checksum covers only that entry's
                    // bytes. CRC and size are set before PutNextEntry, so the entry already holds
                    // them when its header is written.
                    crc.Reset();
                    crc.Update(buffer);
                    ZipEntry.Crc = crc.Value;

                    zipStream.PutNextEntry(ZipEntry);

                    zipStream.Write(buffer, 0, buffer.Length);
                }

            }
            catch
            {
                // Any exception while handling this folder's files ends the file loop. The method
                // still walks the subfolders below and returns false at the end.
                result = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (ZipEntry != null)
                {
                    ZipEntry = null;
                }

                GC.Collect();
                GC.Collect(1);
            }

            // Subfolders are listed outside the try, so an error listing them propagates to the
            // caller. Each subfolder recurses with the path so far as its parent, which nests it
            // under this folder's name. The first failing subfolder stops the walk with false.
            folders = Directory.GetDirectories(folderToZip);
            foreach (string folder in folders)
                if (!ZipDirectory(folder, zipStream, Path.Combine(parentFolderName, Path.GetFileName(folderToZip))))
                    return false;

            return result;
        }

        /// <summary>
        /// 压缩目录
        /// </summary>
        /// <param name="folderToZip">待压缩的文件夹目录</param>
        /// <param name="zipedFile">压缩输出后的文件路径</param>
        /// <param name="password">压缩密码</param>
        /// <returns></returns>
        public static bool ZipDirectory(string folderToZip, string zipedFile, string password)
        {
            // A missing source folder returns false before any output file is created.
            bool result = false;
            if (!Directory.Exists(folderToZip))
                return result;

            // File.Create replaces an existing file at zipedFile. The using block disposes the
            // stream even if the recursion throws.
            using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(zipedFile)))
            {
                // Level 6 is the middle of SharpZipLib's 0-9 deflate scale.
                zipStream.SetLevel(6);
                // A null or empty password leaves the archive unencrypted.
                if (!string.IsNullOrEmpty(password)) zipStream.Password = password;
                result = ZipDirectory(folderToZip, zipStream, "");
                // Finish writes the archive's central directory before the stream is closed.
                zipStream.Finish();
                zipStream.Close();
            }

            return result;
        }

        /// <summary>
        /// 压缩目录
        /// </summary>
        /// <param name="folderToZip">待压缩的文件夹,全路径格式</param>
        /// <param name="zipedFile">压缩后生成的文件名,全路径格式</param>
        /// <returns></returns>
        public static bool ZipDirectory(string folderToZip, string zipedFile)
        {
            // A null password makes this the unencrypted form.
            bool result = ZipDirectory(folderToZip, zipedFile, null);
            return result;
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="fileToZip">待压缩的文件路径</param>
        /// <param name="zipedFile">压缩输出的文件路径</param>
        /// <param name="password">压缩密码</param>
        /// <returns></returns>
        public static bool ZipFile(string fileToZip, string zipedFile, string password)
        {
            bool result = true;
            ZipOutputStream zipStream = null;
            FileStream fs = null;
            ZipEntry ZipEntry = null;
            // A missing source returns false without touching zipedFile.
            if (!File.Exists(fileToZip))
                return false;

            try
            {
                // The whole source file is read into memory. Its stream is closed before fs is
                // reused for the output file.
                fs = File.OpenRead(fileToZip);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                fs.Close();

                fs = File.Create(zipedFile);
                zipStream = new ZipOutputStream(fs);
                if (!string.IsNullOrEmpty(password)) zipStream.Password = password;
                // The single entry is named by the file name alone, so the archive carries no
                // folder path.
                ZipEntry = new ZipEntry(Path.GetFileName(fileToZip));
                zipStream.PutNextEntry(ZipEntry);
                zipStream.SetLevel(6);

                zipStream.Write(buffer, 0, buffer.Length);

            }
            catch
            {
                result = false;
            }
            finally
            {
                // Cleanup runs on success and on failure. Finish and Close on the zip stream come
                // before fs, the archive's underlying file, is closed and disposed.
                if (zipStream != null)
                {
                    zipStream.Finish();
                    zipStream.Close();
                }
                if (ZipEntry != null)
                {
                    ZipEntry = null;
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
        /// <param name="fileToZip">待压缩的文件路径</param>
        /// <param name="zipedFile">压缩输出的文件路径</param>
        /// <returns></returns>
        public static bool ZipFile(string fileToZip, string zipedFile)
        {
            bool result = ZipFile(fileToZip, zipedFile, null);
            return result;
        }

        public static bool Zip(string fileToZip, string zipedFile, string password)
        {
            bool result = false;
            // A folder path takes the folder route and a file path the single-file route. A path
            // that exists as neither returns false.
            if (Directory.Exists(fileToZip))
                result = ZipDirectory(fileToZip, zipedFile, password);
            else if (File.Exists(fileToZip))
                result = ZipFile(fileToZip, zipedFile, password);

            return result;
        }

        public static bool Zip(string fileToZip, string zipedFile)
        {
            bool result = Zip(fileToZip, zipedFile, null);
            return result;
        }

        /// <summary>
        /// 解压功能(解压压缩文件到指定目录)
        /// </summary>
        /// <param name="targetFile">解压文件</param>
        /// <param name="outFileDir">解压文件存放路径</param>
        /// <param name="password"></param>
        public static bool UnZip(string targetFile, string outFileDir, string password = null)
        {
            LogHelper.WriteLine("待解压的文件:" + targetFile);
            LogHelper.WriteLine("指定解压目标目录:" + outFileDir);
            try
            {
                // The trailing backslash lets entry names be appended by plain concatenation:
                // C:\out plus "logs/a.txt" gives C:\out\logs/a.txt.
                if (!outFileDir.EndsWith("\\")) outFileDir += "\\";
                if (!Directory.Exists(outFileDir)) Directory.CreateDirectory(outFileDir);

                using (FileStream fileStream = File.OpenRead(targetFile))
                {
                    using (ZipInputStream zipInputStream = new ZipInputStream(fileStream))
                    {
                        // The password is set only when one is given; otherwise entries are read
                        // as unencrypted.
                        if (!string.IsNullOrEmpty(password)) zipInputStream.Password = password;
                        ZipEntry entry;
                        while ((entry = zipInputStream.GetNextEntry()) != null)
                        {
                            // Entries whose resolved full path does not start with the target
                            // folder are skipped, not written. A name with "..\" climbing above
                            // the folder is one example.
                            if (!Path.GetFullPath(outFileDir + entry.Name).StartsWith(Path.GetFullPath(outFileDir), StringComparison.OrdinalIgnoreCase))
                                continue;
                            string directoryName;
                            if (entry.IsDirectory)
                            {
                                // For a folder entry like "logs/", GetDirectoryName yields "logs",
                                // so C:\out\logs is created.
                                directoryName = outFileDir + Path.GetDirectoryName(entry.Name);
                                if (!Directory.Exists(directoryName))
                                    Directory.CreateDirectory(directoryName);
                            }
                            else if (entry.IsFile)
                            {
                                // A top-level file gives an empty directory name, so nothing is
                                // prepended. A nested one gets a trailing backslash: "logs/a.txt"
                                // becomes C:\out\logs\a.txt.
                                directoryName = Path.GetDirectoryName(entry.Name);
                                if (directoryName != "") directoryName += "\\";

                                if (!Directory.Exists(outFileDir + directoryName)) Directory.CreateDirectory(outFileDir + directoryName);
                                // File.Create overwrites an existing file of the same name.
                                using (FileStream streamWriter = File.Create(outFileDir + directoryName + Path.GetFileName(entry.Name)))
                                {
                                    int size;
                                    byte[] data = new byte[2048];
                                    // ZipInputStream.Read returns 0 at the end of the current
                                    // entry, so the loop copies only this entry, in 2 KB chunks.
                                    while ((size = zipInputStream.Read(data, 0, data.Length)) > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any error, such as a wrong password or a missing targetFile, is logged and
                // reported as false. Files already extracted stay on disk.
                LogHelper.WriteLine("解压文件报错:" + ex.ToString());
                return false;
            }
        }
    }
}
