/*
 * Reads a whole file into a byte array, and encodes a string and writes it to a file. Both are
 * static helpers that open and close their own FileStream on each call.
 */
using System.IO;
using System.Text ;

namespace Common
{
    class FileHelper
    {
        #region 读取二进制文件
        public static byte[] szReadFile(string filename)
        {
            using (FileStream stmTemp = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] tmpBytes = new byte[stmTemp.Length];
                stmTemp.Read(tmpBytes, 0, tmpBytes.Length);
                return tmpBytes;
            }
        }
        #endregion

        #region 写入二进制文件
        public static void szWriteFile(string filename, string str)
        {
            // The text is encoded with Encoding.Default, so the bytes depend on the runtime and
            // machine settings, and a reader must decode with the same encoding.
            byte[] byteArr = System.Text.Encoding.Default.GetBytes(str);
            // FileMode.Create truncates an existing file, so earlier content is replaced.
            using (FileStream stmTemp = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                stmTemp.Write(byteArr, 0, byteArr.Length);
            }
        }
        #endregion
    }
}
