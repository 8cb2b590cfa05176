/*
 * Turns a Base64 string that holds GZip data back into raw bytes, which the decrypt path passes to
 * the toolkit when the caller asks for unzipping.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace CAEncrypt2
{
    class ZipHelper
    {
        public static byte[] GZipDecompressString(string zippedString)
        {
            // Null or empty input gives an empty array rather than an exception; any other text
            // must be valid Base64, or FromBase64String throws.
            if (string.IsNullOrEmpty(zippedString) || zippedString.Length == 0)
            {
                return System.Text.Encoding.UTF8.GetBytes("");
            }
            else
            {
                var bytes = System.Convert.FromBase64String(zippedString);
                return Decompress(bytes);
            }
        }

        /// <summary>
        /// Copies the decompressed output in 1024-byte blocks until Read returns zero; ToArray
        /// still yields the bytes after the MemoryStream is disposed.
        /// </summary>
        public static byte[] Decompress(byte[] zippedData)
        {
            MemoryStream memoryStream = new MemoryStream(zippedData);
            GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress);
            MemoryStream outBuffer = new MemoryStream();
            byte[] block = new byte[1024];
            while (true)
            {
                int bytesRead = gZipStream.Read(block, 0, block.Length);
                if (bytesRead <= 0)
                    break;
                else
                    outBuffer.Write(block, 0, bytesRead);
            }
            gZipStream.Close();
            memoryStream.Dispose();
            outBuffer.Dispose();
            return outBuffer.ToArray();
        }
    }
}
