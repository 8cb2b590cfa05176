/*
 * Reads a whole file as raw bytes, and writes a string to a file, replacing any existing content.
 */
using System.IO;
using System.Text;

namespace Common
{
    class FileHelper
    {
        public static byte[] szReadFile(string filename)
        {
            using (FileStream fsRead = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The buffer is sized to the file length at the moment the file is opened.
                byte[] btRead = new byte[fsRead.Length];
                fsRead.Read(btRead, 0, btRead.Length);
                return btRead;
            }
        }
        public static void szWriteFile(string filename, string str)
        {
            // Encoding.Default depends on the platform, so the bytes written may not be UTF-8.
            byte[] byteArr = System.Text.Encoding.Default.GetBytes(str);
            using (FileStream fsWrite = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                fsWrite.Write(byteArr, 0, byteArr.Length);
            }
        }
    }
}
