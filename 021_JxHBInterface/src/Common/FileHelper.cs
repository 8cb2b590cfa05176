using System.IO;

namespace Common
{
    class FileHelper
    {
        /// <summary>
        /// 读取二进制文件
        /// </summary>
        public static byte[] szReadFile(string filename)
        {
            return File.ReadAllBytes(filename);
        }
    }
}
