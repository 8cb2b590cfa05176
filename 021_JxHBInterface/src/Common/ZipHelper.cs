using System;

namespace Common
{
    class ZipHelper
    {
        /// <summary>
        /// Base64 的 GZip 数据解压为字节
        /// </summary>
        public static byte[] GZipDecompressString(string zippedString)
        {
            return ZipHelper2.Decompress(Convert.FromBase64String(zippedString));
        }
    }
}
