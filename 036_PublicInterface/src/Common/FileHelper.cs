using System.IO;

namespace Common
{
    class FileHelper
    {
        public static byte[] szReadFile(string filename)
        {
            using (FileStream stmTemp = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] tmpBytes = new byte[stmTemp.Length];
                stmTemp.Read(tmpBytes, 0, tmpBytes.Length);
                return tmpBytes;
            }
        }
    }
}
