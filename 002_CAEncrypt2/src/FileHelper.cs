/*
 * Reads whole files into memory for the trust, key and certificate inputs, and finds the folder of
 * the running assembly from its code base URI.
 */
using System;
using System.IO;

namespace CAEncrypt2
{
    class FileHelper
    {
        /// <summary>
        /// Sizes the buffer to the file's full length and fills it with a single Read call; shared
        /// read access lets other processes keep the file open meanwhile.
        /// </summary>
        public static byte[] szReadFile(string filename)
        {
            using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] text = new byte[fileStream.Length];
                fileStream.Read(text, 0, text.Length);
                return text;
            }
        }
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return System.IO.Path.GetDirectoryName(path);
            }
        }
    }
}
