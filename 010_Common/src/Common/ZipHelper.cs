/*
 * Turns Base64 text holding gzip data into the decompressed bytes, which CaEncrypt uses when
 * decrypting zipped input.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Common
{
    class ZipHelper
    {
        public static Byte[] GZipDecompressString(string zippedString)
        {
            // Null or empty input returns an empty array without decoding. Any other text must be
            // valid Base64, or FromBase64String throws.
            if (string.IsNullOrEmpty(zippedString) || zippedString.Length == 0)
            {
                return System.Text.Encoding.UTF8.GetBytes("");
            }

            byte[] gZipBuffer = System.Convert.FromBase64String(zippedString);

            return Decompress(gZipBuffer);

        }

        public static Byte[] Decompress(byte[] zippedData)
        {
            MemoryStream ms = new MemoryStream(zippedData);
            GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Decompress);
            MemoryStream outBuffer = new MemoryStream();
            // Data is copied in 1024-byte blocks until Read returns 0, so the output size is not
            // limited by the block size.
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
            // MemoryStream.ToArray still returns the contents after Dispose, so the data survives
            // this ordering.
            return outBuffer.ToArray();
        }

    }
}
