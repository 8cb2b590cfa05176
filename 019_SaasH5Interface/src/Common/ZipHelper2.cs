/*
 * Converts between text and Base64-encoded gzip data using System.IO.Compression.GZipStream.
 * CompressString encodes the text as UTF-8, gzips it and returns Base64. DecompressString undoes
 * those steps in reverse order, so it only accepts Base64 text of UTF-8 gzip data, such as
 * CompressString output.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Common
{
    class ZipHelper2
    {
        public static string CompressString(string str)
        {
            byte[] buffer = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(str);
            byte[] data = Compress(buffer);

            string compressStr = Convert.ToBase64String(data);
            return compressStr;
        }

        public static string DecompressString(string str)
        {
            byte[] buffer = Convert.FromBase64String(str);

            byte[] data = Decompress(buffer);

            string decompressStr = System.Text.Encoding.GetEncoding("UTF-8").GetString(data);

            return decompressStr;
        }

        public static byte[] Compress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // leaveOpen is true so that ms stays usable after the gzip stream closes. The
                // stream must be closed before ms is read, because the gzip trailer is written
                // only on close.
                GZipStream compressedStream = new GZipStream(ms, CompressionMode.Compress, true);
                compressedStream.Write(data, 0, data.Length);
                compressedStream.Close();
                // ms.Length is taken after the close, so the buffer holds the complete gzip
                // output.
                byte[] buffer = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(buffer, 0, buffer.Length);
                ms.Close();
                return buffer;
            }
            catch (Exception ex)
            {
                // Any failure surfaces as a plain Exception that carries the original message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 解压缩Byte[]代码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] Decompress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream(data);
                GZipStream compressedStream = new GZipStream(ms, CompressionMode.Decompress, true);
                MemoryStream outBuffer = new MemoryStream();
                byte[] block = new byte[4096];
                // Reads in 4096-byte blocks until Read returns 0, so output of any size is
                // collected without knowing the uncompressed length in advance.
                while (true)
                {
                    int readLength = compressedStream.Read(block, 0, block.Length);
                    if (readLength <= 0)
                        break;
                    outBuffer.Write(block, 0, readLength);
                }
                compressedStream.Close();
                ms.Close();
                outBuffer.Position = 0;
                block = outBuffer.ToArray();
                outBuffer.Close();
                return block;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
