/*
 * Reads certificate and key files whole into memory, and reports the directory that holds the
 * running assembly.
 */
using System;
using System.IO;
using System.Reflection;

namespace Common
{
    //CAEncrypt存储证书、私钥等文件用到
    class FileHelper
    {
        ////////////////////////////////////////////////////////////读取文件内容
        public static byte[] szReadFile(string filename)
        {
            using (FileStream filestr = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The buffer is sized from the stream length and filled by a single Read call; a
                // missing file throws FileNotFoundException.
                byte[] bytes = new byte[filestr.Length];
                filestr.Read(bytes, 0, bytes.Length);
                return bytes;
            }
        }

        //上级目录，相对目录表达时用(../../../aaa.txt)
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                // CodeBase is a URI, so escaped characters such as %20 are turned back into spaces
                // before the file name is stripped off.
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);

            }
        }
    }
}
