using System;
using System.IO;
using System.IO.Compression;

namespace Common
{
    class ZipHelper
    {
        /// <summary>
        /// Base64文本GZip解压为字节
        /// </summary>
        public static byte[] GZipDecompressString(string zippedString)
        {
            using (MemoryStream input = new MemoryStream(Convert.FromBase64String(zippedString)))
            using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
