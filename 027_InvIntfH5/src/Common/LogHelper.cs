/*
 * Writes timestamped text to log files, either to a path held in one static field or to a path
 * passed with each call. The one-argument methods use the static path, and the constructor that
 * takes a path overwrites it for every caller. The two-argument Rewrite and WriteLine run only
 * when a debug.ini file exists under PublicVar.AppPath, and they try to AES-encrypt each entry
 * with AESHelper.pubkey, writing the plain text if encryption throws.
 */
using System;
using System.IO;
using System.Text;
using InvIntf_H5;

namespace Common
{
    /// <summary>
    /// 文本日志
    /// </summary>
    class LogHelper
    {
        /// <summary>
        /// 日志文件路径
        /// </summary>
        static string logFile = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public LogHelper()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="logFile">日志文件路径</param>
        public LogHelper(string logFile)
        {
            // Assigns the shared static path, so every instance and every static call now logs to
            // this file; until this runs the path is empty, and Write and Rewrite then throw
            // ArgumentException while WriteLine swallows it.
            LogHelper.logFile = logFile;
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="text">日志文本</param>
        public static void Write(string text)
        {
            using (StreamWriter write = new StreamWriter(logFile, true, Encoding.UTF8))
            {
                // No line break is added, so successive entries run together on one line unless
                // the text ends with one.
                write.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        public static void Write( string logFile, string text)
        {
            using (StreamWriter write = new StreamWriter(logFile, true, Encoding.UTF8))
            {
                write.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }

        /// <summary>
        /// 重新编写日志
        /// </summary>
        /// <param name="text">日志文本</param>
        public static void Rewrite(string text)
        {
            // Passing false truncates the file, so only the latest entry remains.
            using (StreamWriter write = new StreamWriter(logFile, false, Encoding.UTF8))
            {
                write.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }

        /// <summary>
        /// 重新编写日志
        /// </summary>
        public static void Rewrite(string logFile, string text)
        {
            try
            {
                // AppPath is joined without a separator, so it must already end with one for the
                // debug.ini check to find the file.
                if (File.Exists(PublicVar.AppPath + "debug.ini") == false) return;
                string path = Path.GetDirectoryName(logFile);
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                text = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text;
                try
                {
                    // The timestamp is added before encryption, so it ends up inside the
                    // ciphertext.
                    text = AESHelper.AesEncrypt(text, AESHelper.pubkey);
                }
                catch
                {
                }
                using (StreamWriter write = new StreamWriter(logFile, false, Encoding.UTF8))
                {
                    write.Write(text);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 写日志并换行
        /// </summary>
        /// <param name="text">日志文本</param>
        public static void WriteLine(string text)
        {
            try
            {
                text += "\r\n";
                using (StreamWriter write = new StreamWriter(logFile, true, Encoding.UTF8))
                {
                    write.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 写日志并换行
        /// </summary>
        public static void WriteLine(string logFile, string text)
        {
            if (File.Exists(PublicVar.AppPath + "debug.ini") == false) return;
            // Unlike Rewrite, this creates PublicVar.LogPath rather than the directory of logFile,
            // and exceptions from the write itself are not caught.
            if (!Directory.Exists(PublicVar.LogPath)) Directory.CreateDirectory(PublicVar.LogPath);
            text += "\r\n";
            text = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text;
            try
            {
                text = AESHelper.AesEncrypt(text, AESHelper.pubkey) + "\r\n";
            }
            catch
            {
            }
            using (StreamWriter write = new StreamWriter(logFile, true, Encoding.UTF8))
            {
                write.Write(text);
            }
        }
    }
}
