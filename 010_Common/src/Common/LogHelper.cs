/*
 * Writes timestamped text to log files, either appending to them or overwriting them. The
 * one-argument methods write to the static logFile, which every instance shares and which only the
 * constructor taking a path sets. The two-argument methods take the path on each call. Rewrite and
 * WriteLine with an explicit path do nothing unless debug.ini exists in the application base
 * directory, and this switches _51InvPubIntf's request and response logs on and off.
 */
using System;
using System.IO;
using System.Text;

namespace Common
{
    class LogHelper
    {
        private static string filePath = AppDomain.CurrentDomain.BaseDirectory;
        private static string logPath = filePath + "Log";
        /// <summary>
        /// Empty until a LogHelper is built with a path; a one-argument call before that has no
        /// file to open and throws, except WriteLine, which discards the error.
        /// </summary>
        private static string logFile = "";

        public LogHelper()
        {
        }

        public LogHelper(string logFile)
        {
            // Sets the static path for every caller, so the last instance built decides where the
            // one-argument methods write.
            LogHelper.logFile = logFile;
        }

        /// <summary>
        /// 将内容追加到日志文件末尾
        /// </summary>
        /// <param name="text"></param>
        public static void Write(string text)
        {
            using (StreamWriter writer = new StreamWriter(logFile, true, Encoding.UTF8))
            {
                // No line break is added, so consecutive Write calls run together on one line.
                writer.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }

        /// <summary>
        /// 将内容追加到日志文件末尾
        /// </summary>
        /// <param name="logFile"></param>
        /// <param name="text"></param>
        public static void Write(string logFile, string text)
        {
            using (StreamWriter writer = new StreamWriter(logFile, true, Encoding.UTF8))
            {
                writer.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }

        /// <summary>
        /// 改写日志文件的内容
        /// </summary>
        /// <param name="text"></param>
        public static void Rewrite(string text)
        {
            using (StreamWriter writer = new StreamWriter(logFile, false, Encoding.UTF8))
            {
                writer.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }

        /// <summary>
        /// 改写日志文件的内容
        /// </summary>
        /// <param name="logFile"></param>
        /// <param name="text"></param>
        public static void Rewrite(string logFile, string text)
        {
            // Writes only while debug.ini is present; otherwise the call returns without touching
            // the file.
            if (!File.Exists(filePath + "debug.ini"))
                return;
            // Opening with false overwrites the file, so it keeps only the latest text, such as
            // the latest request for an interface code.
            using (StreamWriter writer = new StreamWriter(logFile, false, Encoding.UTF8))
            {
                writer.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }

        /// <summary>
        /// 将内容追加到日志文件末尾，并换行
        /// </summary>
        /// <param name="text"></param>
        public static void WriteLine(string text)
        {
            try
            {
                text = text + "\r\n";
                using (StreamWriter writer = new StreamWriter(logFile, true, Encoding.UTF8))
                {
                    writer.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 将内容追加到日志文件末尾，并换行
        /// </summary>
        /// <param name="logFile"></param>
        /// <param name="text"></param>
        public static void WriteLine(string logFile, string text)
        {
            if (!File.Exists(filePath + "debug.ini"))
                return;
            // Only this method creates the Log folder under the base directory, and it does so
            // even when logFile points elsewhere; the other writers need their target folder to
            // exist already.
            if (!Directory.Exists(logPath))
                Directory.CreateDirectory(logPath);
            text = text + "\r\n";
            using (StreamWriter writer = new StreamWriter(logFile, true, Encoding.UTF8))
            {
                writer.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }
    }
}
