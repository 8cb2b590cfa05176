/*
 * Decodes Base64 text and gunzips it into raw bytes, reading the decompressed stream in 1024-byte
 * chunks.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace Common
{
    class ZipHelper
    {
        public static byte[] GZipDecompressString(string zippedString)
        {
            // Null or empty input returns an empty array instead of throwing.
            if (string.IsNullOrEmpty(zippedString) || zippedString.Length == 0)
            {
                byte[] buf = Encoding.UTF8.GetBytes("");
                return buf;
            }
            else
            {
                byte[] zippedData = Convert.FromBase64String(zippedString.ToString());
                return (Decompress(zippedData));
            }
        }
        public static byte[] Decompress(byte[] zippedData)
        {
            MemoryStream ms = new MemoryStream(zippedData);
            GZipStream zipStream = new GZipStream(ms, CompressionMode.Decompress);
            MemoryStream outBuffer = new MemoryStream();
            byte[] block = new byte[1024];
            while (true)
            {
                // Read returns 0 only once the end of the gzip data is reached, which ends the
                // loop.
                int bytesRead = zipStream.Read(block, 0, block.Length);
                if (bytesRead <= 0)
                    break;
                else
                    outBuffer.Write(block, 0, bytesRead);
            }
            zipStream.Close();
            ms.Dispose();
            outBuffer.Dispose();
            // MemoryStream.ToArray still works after Dispose, so the collected bytes are returned
            // intact.
            return outBuffer.ToArray();
        }
    }
}
