/*
 * Appends timestamped lines to log files. Both overloads open the file, append to it and close it
 * on every call, so no writer stays open between calls.
 */
using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// 日志类
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// 全局变量，写日志
        /// </summary>
        private static String AppPath = AppDomain.CurrentDomain.BaseDirectory + @"FUNCTION\CylaTix\";
        private static String LogPath = AppPath + @"Log\SeldaVik\";
        public static void WriteLine(String text)
        {
            // The empty catch swallows any failure, such as a bad path or a locked file, so this
            // overload never throws to its caller.
            try
            {
                if (!Directory.Exists(LogPath)) Directory.CreateDirectory(LogPath);
                // There is one file per day, named yyyyMMdd.log, and it is opened in append mode.
                using (StreamWriter writer = new StreamWriter(LogPath + @"\" + DateTime.Now.ToString("yyyyMMdd") + ".log", true))
                {
                    writer.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
                }
            }
            catch { }
        }
        /// <summary>
        /// 写入日志文件
        /// </summary>
        /// <param name="logFile">文件名</param>
        /// <param name="text">要写入的文本</param>
        public static void WriteLine(string logFile, string text)
        {
            // Unlike the one-argument overload, this one neither creates the folder nor catches
            // errors, so a bad path throws to the caller.
            text = text + "\r\n";
            using (StreamWriter writer = new StreamWriter(logFile, true, System.Text.Encoding.UTF8))
            {
                writer.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }
    }
}
