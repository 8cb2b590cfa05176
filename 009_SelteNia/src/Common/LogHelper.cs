/*
 * Appends timestamped lines to log files. There are three targets: a per-day file, a
 * per-tax-number file in an FPC subfolder, or any path the caller gives. The first two methods
 * create their folder when it is missing and swallow every exception, so a logging failure never
 * reaches the caller.
 */
using System;
using System.Text;
using System.IO;
namespace Common
{
    class LogHelper
    {
        private static string AppPath = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\CylaTix\\";
        private static string LogPath = AppPath + "Log\\ObbezoBackSvr\\";

        public static void WriteLine(string text)
        {
            try
            {
            if (!Directory.Exists(LogPath))
                Directory.CreateDirectory(LogPath);
                // The file name is today's date as yyyyMMdd. Opening with append set to true adds
                // to that day's file instead of replacing it.
                using (StreamWriter sw = new StreamWriter(LogPath +  "\\" + DateTime.Now.ToString("yyyyMMdd") + ".log", true))
                {
                    sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
                }
            }
            catch { }
        }

        public static void WriteLineFPC(string text, string qysh)
        {
            try
            {
                if (!Directory.Exists(LogPath + "FPC\\"))
                    Directory.CreateDirectory(LogPath + "FPC\\");
                // An empty qysh falls back to the date-named daily file; any other value gives
                // each tax number a file of its own.
                using (StreamWriter sw = new StreamWriter(LogPath + "FPC\\\\" + (qysh == "" ? DateTime.Now.ToString("yyyyMMdd") : qysh) + ".log", true))
                {
                    sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
                }
            }
            catch { }
        }
        /// <summary>
        /// Unlike the other two, this has no try/catch, so I/O errors reach the caller. The file is
        /// written as UTF-8, and its folder must already exist.
        /// </summary>
        public static void WriteLine(string logFile, string text)
        {
            text += "\r\n";
            using (StreamWriter sw = new StreamWriter(logFile, true, Encoding.UTF8))
            {
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }
    }
}
