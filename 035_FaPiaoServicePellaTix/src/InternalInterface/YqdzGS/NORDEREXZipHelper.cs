/*
 * Packs a list of named text or base64 entries into a zip archive, either in memory with the
 * archive returned as a base64 string or into a file at a given path. Both overloads skip entries
 * whose content is null or empty. They decode base64 content to raw bytes or encode plain text
 * with the given encoding, and set each entry's CRC from those bytes before writing. Any exception
 * ends the call with false and the exception message in outMsg; on success outMsg holds the base64
 * archive or stays empty.
 */
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS
{
    class NORDEREXZipHelper
    {
        /// <summary>
        /// Describes one zip entry: fileName becomes the entry name, which may include folder
        /// parts, and content is decoded according to IsBase64.
        /// </summary>
        public struct NORDEREXZipStreamStruct
        {
            /// <summary>
            /// 文件名
            /// </summary>
            public string fileName { get; set; }
            /// <summary>
            /// 内容
            /// </summary>
            public string content { get; set; }
            /// <summary>
            /// 内容是否为base64字符串
            /// </summary>
            public bool IsBase64 { get; set; }
        }
        /// <summary>
        /// 以流方式压缩字符串
        /// </summary>
        /// <param name="dict">key为文件名带文件名的全路径(例如E:/1.txt)，value为文件内容</param>
        /// <returns></returns>
        public static bool ZipStream(List<NORDEREXZipStreamStruct> dict,out string outMsg,string encode="UTF-8")
        {
            outMsg = "";
            try
            {
                //携带压缩包
                using (MemoryStream ms = new MemoryStream())//定义并创建一个内存用以压缩
                {
                    Crc32 oCrc = new Crc32();
                    using (ZipOutputStream zipOut = new ZipOutputStream(ms))//通过ICSharpCode.SharpZipLib.dll组件来实现压缩，把上面创建的内存模板传到这个压缩类中
                    {
                        // Level 6 on the deflate scale of 0 to 9.
                        zipOut.SetLevel(6);  //设置压缩比
                        foreach(NORDEREXZipStreamStruct t_var in dict)
                        {
                            string content = t_var.content;
                            string fileName = t_var.fileName;
                            bool isBase64 = t_var.IsBase64;
                            if (string.IsNullOrEmpty(content))
                                continue;
                            byte[] buffer;
                            if (isBase64)
                                buffer = Convert.FromBase64String(content);
                            else
                                buffer = Encoding.GetEncoding(encode).GetBytes(content);
                            ZipEntry entry1 = new ZipEntry(fileName);
                            entry1.DateTime = DateTime.Now;
                            // Flags the entry name as UTF-8 in the zip header so that non-ASCII
                            // file names read back correctly.
                            entry1.IsUnicodeText = true; //解决中文问题
                            // The same Crc32 is reset for each entry so that each CRC covers only
                            // that entry's bytes.
                            oCrc.Reset();
                            oCrc.Update(buffer);
                            entry1.Crc = oCrc.Value;
                            zipOut.PutNextEntry(entry1);
                            zipOut.Write(buffer, 0, buffer.Length);
                        }
                        // Closing the zip stream then leaves the MemoryStream open; its own using
                        // block disposes of it.
                        zipOut.IsStreamOwner = false;
                        // Finish writes the central directory; reading ms before this point would
                        // give an incomplete archive.
                        zipOut.Finish();
                        zipOut.Close();
                    }
                    outMsg = Convert.ToBase64String(ms.ToArray());
                    ms.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                outMsg = e.Message;
                return false;
            }
        }
        /// <summary>
        /// 以流方式压缩字符串
        /// </summary>
        /// <param name="dict">key为文件名但是不需要文件名的全路径，value为文件内容</param>
        /// <param name="encode">编码</param>
        /// <returns></returns>
        public static bool ZipStream(List<NORDEREXZipStreamStruct> dict, string zipFilePath, out string outMsg,string encode = "UTF-8")
        {
            // Writes to zipFilePath, creating or overwriting the file. Unlike the in-memory
            // overload, it keeps the library's default compression level and closes each entry
            // explicitly.
            outMsg = "";
            try
            {
                Crc32 oCrc = new Crc32();
                using (ZipOutputStream zipOut = new ZipOutputStream(File.Create(zipFilePath)))//通过ICSharpCode.SharpZipLib.dll组件来实现压缩，把上面创建的内存模板传到这个压缩类中
                {
                    foreach (NORDEREXZipStreamStruct t_var in dict)
                    {
                        string content = t_var.content;
                        string fileName = t_var.fileName;
                        bool isBase64 = t_var.IsBase64;
                        if (string.IsNullOrEmpty(content))
                            continue;
                        byte[] buffer;
                        if (isBase64)
                            buffer = Convert.FromBase64String(content);
                        else
                            buffer = Encoding.GetEncoding(encode).GetBytes(content);
                        ZipEntry entry1 = new ZipEntry(fileName);
                        entry1.DateTime = DateTime.Now;
                        entry1.IsUnicodeText = true; //解决中文问题
                        oCrc.Reset();
                        oCrc.Update(buffer);
                        entry1.Crc = oCrc.Value;
                        zipOut.PutNextEntry(entry1);
                        zipOut.Write(buffer, 0, buffer.Length);
                        // Completes the current entry before the next one begins.
                        zipOut.CloseEntry();
                    }
                    zipOut.Finish();
                    zipOut.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                outMsg = e.Message;
                return false;
            }
        }
    }
}
