/*
 * Reads the trust, key and certificate files that CaEncrypt hands to SOFC.dll.
 */
using System.IO;

namespace Common
{
    class FileHelper
    {
        public static byte[] szReadFile(string filename)
        {
            return File.ReadAllBytes(filename);
        }
    }
}
