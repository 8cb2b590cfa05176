/*
 * Gzip-compresses and decompresses byte arrays. String wrappers pair UTF-8 with Base64 so that
 * compressed data can travel as text, and CompressString output can be fed straight back to
 * DecompressString. Any failure inside Compress or Decompress is rethrown as a plain Exception
 * that carries only the original message.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace Common
{
    class ZipHelper2
    {
        /// <summary>
        /// 压缩字符串并输出字符串
        /// </summary>
        /// <param name="str">压缩前的字符串</param>
        /// <returns></returns>
        public static string CompressString(string str)
        {
            // A null str throws here before compression starts. Empty text still produces a small
            // gzip header and footer.
            byte[] inArray = Encoding.GetEncoding("UTF-8").GetBytes(str);
            byte[] outArray = Compress(inArray);
            string ouStr = Convert.ToBase64String(outArray);
            return ouStr;
        }

        /// <summary>
        /// 解压缩string并返回string
        /// </summary>
        /// <param name="str">压缩后的string</param>
        /// <returns></returns>
        public static string DecompressString(string str)
        {
            // Input must be Base64 of gzip data, such as the output of CompressString. Other text
            // throws FormatException, or a gzip error once decoded.
            byte[] inArray = Convert.FromBase64String(str);
            byte[] outArray = Decompress(inArray);
            string unStr = Encoding.GetEncoding("UTF-8").GetString(outArray);
            return unStr;
        }

        /// <summary>
        /// 压缩指定的 byte数组 并返回压缩后的byte数组
        /// </summary>
        /// <param name="data">压缩前的byte数组</param>      
        /// <returns></returns>      
        public static Byte[] Compress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // leaveOpen is true, so closing zipStream writes the final gzip block and footer
                // but leaves ms open to be read back.
                GZipStream zipStream = new GZipStream(ms, CompressionMode.Compress, true);
                zipStream.Write(data, 0, data.Length);
                zipStream.Close();
                // The buffer is sized only after Close, so it includes the footer bytes; sizing it
                // earlier would cut the gzip data short.
                byte[] buffer = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(buffer, 0, buffer.Length);
                ms.Close();
                return buffer;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 解压缩指定的byte数组，并返回解压缩后的byte数组
        /// </summary>
        /// <param name="data">解压前的byte数组</param>        
        /// <returns></returns>
        public static Byte[] Decompress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream(data);
                GZipStream zipStream = new GZipStream(ms, CompressionMode.Decompress, true); //解压
                MemoryStream msreader = new MemoryStream();
                byte[] buffer = new byte[4096];
                while (true)
                {
                    // Reads up to 4096 bytes per pass until Read returns 0 at the end of the gzip
                    // data.
                    int reader = zipStream.Read(buffer, 0, buffer.Length);
                    if (reader <= 0)
                    {
                        break;
                    }
                    msreader.Write(buffer, 0, reader);
                }
                zipStream.Close();
                ms.Close();
                msreader.Position = 0;
                buffer = msreader.ToArray();
                msreader.Close();
                return buffer;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
