/*
 * Packs text or whole folders into zip archives with SharpZipLib and unpacks them again, handing
 * archives back as Base64 strings or files. The text helpers write content into two nested GUID
 * folders under the application base directory. FastZip zips the inner folder into the outer one,
 * the zip is read back as Base64, and both folders are deleted; UnZipToString reverses this in
 * memory. Folder zipping walks directories recursively and names each entry relative to the root,
 * while extraction tries FastZip first and falls back to reading entries one by one with path
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace FaPiaoService.PellaTix.CommonBase.Compress
{
    class GZipHelper
    {
    }

    class ZipHelper
    {
        /// <summary>
        /// 将Base64格式的string解压为string，用该方法需要确保压缩的文件就一个
        /// </summary>
        /// <param name="base64str"></param>
        /// <param name="fileName"></param>
        public static string UnZipToString(string base64str, ref string fileName)
        {
            // Stays empty, and fileName keeps its passed value, when the archive has no entries.
            string strReturn = "";
            byte[] bzip = Convert.FromBase64String(base64str);
            Stream strm = new MemoryStream(bzip);
            using (ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(strm))
            {
                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                // Every entry is read, but each pass overwrites fileName and strReturn, so with
                // several entries only the last one's name and text are returned; hence the
                // one-file rule.
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    fileName = theEntry.Name;
                    List<byte> lstbs = new List<byte>();
                    while (true)
                    {
                        int size = 4096;
                        byte[] data = new byte[size];
                        size = s.Read(data, 0, size);
                        if (size > 0)
                        {
                            lstbs.AddRange(data.Take(size));
                        }
                        else
                            break;
                    }
                    // Decoded as UTF-8, which matches the BOM-less UTF-8 text that ZipFilebase64
                    // writes.
                    strReturn = Encoding.UTF8.GetString(lstbs.ToArray());
                }
                s.Close();
            }

            return strReturn;
        }
        /// <summary>
        /// 将string转为zip的base64格式，文件一个
        /// </summary>
        /// <param name="str"></param>
        /// <param name="fileName"></param>
        /// <param name="zipname"></param>
        public static string ZipFilebase64(string str, string fileName, string zipname)
        {
            string strReturn = "";
            // The inner GUID folder holds only the files to pack, and the zip goes into the outer
            // one, so the archive is never written into the folder being zipped.
            string modelDic = AppDomain.CurrentDomain.BaseDirectory + Guid.NewGuid().ToString();
            string modelDic2 = modelDic + "\\" + Guid.NewGuid().ToString();
            if (!Directory.Exists(modelDic2))
                Directory.CreateDirectory(modelDic2);
            fileName = modelDic2 + "\\" + fileName;
            zipname = modelDic + "\\" + zipname;

            File.WriteAllText(fileName, str,new UTF8Encoding(false));
            ICSharpCode.SharpZipLib.Zip.FastZip fz = new ICSharpCode.SharpZipLib.Zip.FastZip();
            // Zips the inner folder recursively with empty file and directory filters; entry names
            // are relative to it, so the archive holds just fileName.
            fz.CreateZip(zipname, modelDic2,true, "", "");


            byte[] bzip = File.ReadAllBytes(zipname);
            strReturn = Convert.ToBase64String(bzip);

            // Deleting the outer folder removes both temp folders; a failure is swallowed so the
            // Base64 result is still returned, though the folder may stay on disk.
            try { Directory.Delete(modelDic, true); }
            catch { }
            return strReturn;
        }

        /// <summary>
        /// 将string转为zip的base64格式，文件多个
        /// </summary>
        /// <param name="files"></param>
        /// <param name="zipname"></param>
        public static string ZipFilebase64(Dictionary<string, string> files, string zipname)
        {
            string strReturn = "";
            string modelDic = AppDomain.CurrentDomain.BaseDirectory + Guid.NewGuid().ToString();
            string modelDic2 = modelDic + "\\" + Guid.NewGuid().ToString();
            if (!Directory.Exists(modelDic2))
                Directory.CreateDirectory(modelDic2);
            zipname = modelDic + "\\" + zipname;
            // Each key becomes a file name in the inner folder and each value its BOM-less UTF-8
            // content, so {"a.xml": "<x/>"} gives one entry a.xml.
            foreach (var item in files)
            {
                string filename = modelDic2 + "\\" + item.Key;
                File.WriteAllText(filename, item.Value, new UTF8Encoding(false));

            }
            ICSharpCode.SharpZipLib.Zip.FastZip fz = new ICSharpCode.SharpZipLib.Zip.FastZip();
            fz.CreateZip(zipname, modelDic2, true, "", "");


            byte[] bzip = File.ReadAllBytes(zipname);
            strReturn = Convert.ToBase64String(bzip);

            try { Directory.Delete(modelDic, true); }
            catch { }
            return strReturn;
        }

        public static void UnZip(string zipedFile, string strDirectory, string password, bool overWrite)
        {
            // Any exception from FastZip leads to the manual ZipInputStream extraction below,
            // which uses the same password.
            try
            {
                ICSharpCode.SharpZipLib.Zip.FastZip fz = new ICSharpCode.SharpZipLib.Zip.FastZip();
                fz.Password = password;
                fz.ExtractZip(zipedFile, strDirectory, overWrite ? ICSharpCode.SharpZipLib.Zip.FastZip.Overwrite.Always : ICSharpCode.SharpZipLib.Zip.FastZip.Overwrite.Never, null, "", null, fz.RestoreDateTimeOnExtract);
            }
            catch
            {
                // An empty target means the current working directory, and a trailing backslash
                // lets entry paths be appended by plain concatenation.
                if (strDirectory == "")
                    strDirectory = Directory.GetCurrentDirectory();
                if (!strDirectory.EndsWith("\\"))
                    strDirectory = strDirectory + "\\";

                using (ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(zipedFile)))
                {
                    s.Password = password;
                    ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        string directoryName = "";
                        string pathToZip = "";
                        pathToZip = theEntry.Name;

                        if (Path.IsPathRooted(pathToZip))
                            continue;

                        // For entry a/b.txt, directoryName becomes a\ and fileName b.txt; a folder
                        // entry such as a/ yields an empty fileName and only creates the folder.
                        if (pathToZip != "")
                            directoryName = Path.GetDirectoryName(pathToZip) + "\\";

                        string fileName = Path.GetFileName(pathToZip);

                        // An entry whose resolved path leaves the target, such as ..\x.txt, is
                        // skipped before any folder or file is created.
                        if (!IsInsideDirectory(strDirectory, strDirectory + directoryName + fileName))
                            continue;

                        Directory.CreateDirectory(strDirectory + directoryName);

                        if (fileName != "")
                        {
                            (strDirectory + directoryName + fileName).not_ReadOnly();
                            // An existing file is replaced only when overWrite is true, and
                            // otherwise the entry is skipped, just as in the FastZip attempt
                            // above.
                            if ((File.Exists(strDirectory + directoryName + fileName) && overWrite) || (!File.Exists(strDirectory + directoryName + fileName)))
                            {
                                using (FileStream streamWriter = File.Create(strDirectory + directoryName + fileName))
                                {
                                    int size = 2048;
                                    byte[] data = new byte[2048];
                                    while (true)
                                    {
                                        size = s.Read(data, 0, data.Length);
                                        if (size > 0)
                                            streamWriter.Write(data, 0, size);
                                        else
                                            break;
                                    }
                                    streamWriter.Close();
                                }
                            }
                        }
                    }
                    s.Close();
                }

            }
        }
        /// <summary>
        /// Both paths are made absolute, which resolves .. parts, and the base gets a trailing
        /// backslash so C:\out does not match C:\outer; base C:\out with C:\out\..\x.txt resolves
        /// to C:\x.txt and fails. The second test accepts the base folder itself, and case is
        /// ignored.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string path)
        {
            string fullBase = Path.GetFullPath(baseDirectory);
            if (!fullBase.EndsWith("\\"))
                fullBase += "\\";
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase)
                || (fullPath + "\\").Equals(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Extracts with FastZip, creating empty folders and restoring stored attributes and
        /// timestamps; it returns true whenever it returns, since failures surface as exceptions.
        /// </summary>
        public static bool DeCompress(string zipFileName, string targetDirectory, string password = null)
        {
            ICSharpCode.SharpZipLib.Zip.FastZip fz = new ICSharpCode.SharpZipLib.Zip.FastZip();
            fz.Password = password;
            fz.CreateEmptyDirectories = true;
            fz.RestoreAttributesOnExtract = true;
            fz.RestoreDateTimeOnExtract = true;
            fz.ExtractZip(zipFileName, targetDirectory, "");
            return true;
        }

        /// <summary>
        /// Inflates zlib-format data held in memory through SharpZipLib's InflaterInputStream.
        /// </summary>
        public static byte[] DeCompress(byte[] data)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(data))
            {
                using (ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputStream inputStream = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputStream(ms))
                {
                    using (System.IO.MemoryStream output = new System.IO.MemoryStream())
                    {
                        byte[] buffer = new byte[4096];
                        int read;
                        while ((read = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                            output.Write(buffer, 0, read);
                        return output.ToArray();
                    }
                }
            }
        }
        public static byte[] DeCompressBase64(string data)
        {
            return DeCompress(Convert.FromBase64String(data));
        }
        /// <summary>
        /// 解压Base64字符串数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="encode"></param>
        /// <returns></returns>
        public static string DeCompressBase64(string data, System.Text.Encoding encode = null)
        {
            // Both overloads fit a single argument, and C# picks the one that needs no default
            // value, so this calls the byte[] overload rather than itself.
            byte[] bytes = DeCompressBase64(data);
            if (encode == null)
            {
                // On .NET Framework, Encoding.Default is the system ANSI code page, so results can
                // vary between machines unless an encoding is passed.
                encode = System.Text.Encoding.Default;
            }
            return encode.GetString(bytes);
        }





        /// <summary>
        /// 压缩文件到一个压缩包 
        /// </summary>
        /// <param name="strFile">压缩文件目录</param>
        /// <param name="strZip">压缩文件名</param>
        /// <param name="errMsg">异常信息</param>
        /// <param name="IsComplete">目录与文件架构是否完整</param>
        /// <returns>true or false</returns>
        public static bool ZipFile(string strFile, string strZip, out string errMsg, bool IsComplete = true)
        {
            errMsg = "";
            bool ret = false;
            ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = null;
            try
            {
                // An empty strFile throws here, and the catch turns that, like any other failure,
                // into errMsg and a false return; the trailing separator lets entry names be cut
                // relative to this root.
                if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                    strFile += Path.DirectorySeparatorChar;
                s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(strZip));
                s.SetLevel(6);
                // Zip sets a CRC on each entry and ZipRar does not; both walk subfolders the same
                // way.
                if (IsComplete)
                    Zip(strFile, s, strFile);
                else
                    ZipRar(strFile, s, strFile);
                // Finish writes the archive's central directory, without which the file is not a
                // readable zip.
                s.Finish();
                s.Close();
                ret = true;
            }
            catch (System.Exception ex)
            {
                errMsg = "压缩失败：" + ex.Message;
                if (s != null)
                {
                    try { s.Close(); }
                    catch { }
                }
            }
            return ret;
        }

        /// <summary>
        /// Recurses depth-first into subfolders, while staticFile stays the top root so every entry
        /// name remains relative to it.
        /// </summary>
        private static void Zip(string strFile, ICSharpCode.SharpZipLib.Zip.ZipOutputStream s, string staticFile)
        {
            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                strFile += Path.DirectorySeparatorChar;
            ICSharpCode.SharpZipLib.Checksum.Crc32 crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();
            string[] filenames = Directory.GetFileSystemEntries(strFile);
            foreach (string file in filenames)
            {
                if (Directory.Exists(file))
                {
                    Zip(file, s, staticFile);
                }
                else
                {
                    using (FileStream fs = File.OpenRead(file))
                    {
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        // staticFile ends with a separator, so LastIndexOf finds that final one;
                        // root C:\out\ and file C:\out\a\b.txt give the entry a\b.txt.
                        string tempfile = file.Substring(staticFile.LastIndexOf("\\") + 1);
                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(tempfile);

                        entry.DateTime = System.DateTime.Now;
                        entry.Size = fs.Length;

                        // Reset per file because one Crc32 instance is shared across the loop.
                        crc.Reset();
                        crc.Update(buffer);

                        entry.Crc = crc.Value;
                        s.PutNextEntry(entry);

                        s.Write(buffer, 0, buffer.Length);
                    }
                }
            }
        }

        /// <summary>
        /// 压缩 不含文件夹为根目录
        /// </summary>
        /// <param name="strFile"></param>
        /// <param name="s"></param>
        /// <param name="staticFile"></param>
        private static void ZipRar(string strFile, ICSharpCode.SharpZipLib.Zip.ZipOutputStream s, string staticFile)
        {
            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                strFile += Path.DirectorySeparatorChar;
            string[] filenames = Directory.GetFileSystemEntries(strFile);
            foreach (string file in filenames)
            {
                if (Directory.Exists(file))
                {
                    ZipRar(file, s, staticFile);
                }
                else
                {
                    using (FileStream fs = File.OpenRead(file))
                    {
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        // Cut relative to staticFile just as in Zip.
                        string tempfile = file.Substring(staticFile.LastIndexOf("\\") + 1);
                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(tempfile);

                        entry.DateTime = System.DateTime.Now;
                        entry.Size = fs.Length;
                        s.PutNextEntry(entry);
                        s.Write(buffer, 0, buffer.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Zips one file under the fixed entry name ZippedFile, whatever the source is called; a
        /// missing source throws FileNotFoundException before any output is created.
        /// </summary>
        public static void ZipFile(string FileToZip, string ZipedFile, int CompressionLevel, int BlockSize)
        {
            if (!System.IO.File.Exists(FileToZip))
            {
                throw new System.IO.FileNotFoundException("The specified file " + FileToZip + " could not be found. Zipping aborderd");
            }
            System.IO.FileStream StreamToZip = new System.IO.FileStream(FileToZip, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.FileStream ZipFile = System.IO.File.Create(ZipedFile);
            ICSharpCode.SharpZipLib.Zip.ZipOutputStream ZipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(ZipFile);
            ICSharpCode.SharpZipLib.Zip.ZipEntry ZipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry("ZippedFile");
            ZipStream.PutNextEntry(ZipEntry);
            ZipStream.SetLevel(CompressionLevel);
            byte[] buffer = new byte[BlockSize];
            int sizeRead = StreamToZip.Read(buffer, 0, buffer.Length);
            ZipStream.Write(buffer, 0, sizeRead);
            try
            {
                // Loops until the running total reaches the file length: a 10000-byte file with
                // BlockSize 4096 reads 4096, then 8192 in total, then 10000.
                while (sizeRead < StreamToZip.Length)
                {
                    int sizeRead1 = StreamToZip.Read(buffer, 0, buffer.Length);
                    ZipStream.Write(buffer, 0, sizeRead1);
                    sizeRead += sizeRead1;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            ZipStream.Finish();
            ZipStream.Close();
            StreamToZip.Close();
        }
    }
}
