using System.IO;

namespace Common
{
    class FileHelper
    {
        public static byte[] szReadFile(string filename)
        {
            using (FileStream fsRead = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] btRead = new byte[fsRead.Length];
                fsRead.Read(btRead, 0, btRead.Length);
                return btRead;
            }
        }
    }
}
