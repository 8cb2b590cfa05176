/*
 * Turns a Base64 string holding GZip data back into raw bytes. GZipDecompressString decodes the
 * Base64 text and passes the bytes to Decompress, which streams them through a GZipStream into a
 * memory buffer.
 */
using System;
using System.IO.Compression;
using System.IO;
using System.Linq;
using System.Text;

namespace Common
{
    class ZipHelper
    {
        /// <summary>
        /// 解压base64的gzip
        /// </summary>
        /// <param name="zippedString">要解压的base64的gzip</param>
        /// <returns>解压后的数据</returns>
        public static byte[] GZipDecompressString
         (String zippedString)
        {
            // Null or empty input returns an empty byte array and never reaches the Base64
            // decoder.
            if (string.IsNullOrEmpty(zippedString) || zippedString.Length == 0)
            {
                return Encoding.UTF8.GetBytes("");
            }
            else
            {
                Byte[] zippedData = Convert.FromBase64String((zippedString.ToString()));
                return (Decompress(zippedData));
            }
        }

        ///<summary>
        ///解压GZip数据
        ///</summary>
        ///<param name="zippedData">被压缩的数据</param>
        ///<returns>解压缩后的数据</returns>
        public static byte[]
         Decompress(byte[] zippedData)
        {
            MemoryStream ms = new MemoryStream(zippedData);
            GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Decompress);
            MemoryStream outBuffer = new MemoryStream();
            // Decompressed output is read in 1 KB chunks and appended to outBuffer until Read
            // returns 0.
            byte[] block = new byte[1024];
            while (true)
            {
                int bytesRead = compressedzipStream.Read(block, 0, block.Length);
                if (bytesRead <= 0)
                    break;
                else
                    outBuffer.Write(block, 0, bytesRead);
            }
            compressedzipStream.Close();
            ms.Dispose();
            outBuffer.Dispose();
            // MemoryStream.ToArray still returns the written bytes after Dispose, so reading the
            // buffer after disposal works.
            return outBuffer.ToArray();
        }
    }
}
