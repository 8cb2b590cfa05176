/*
 * Appends timestamped lines to log files and deletes old log files. The one-argument WriteLine
 * writes to a daily file under Log\JXService in the base directory, creates the folder when it is
 * missing, and swallows every exception. The two-argument form writes UTF-8 text to a path the
 * caller supplies and lets errors propagate. deleteLogFile searches the Log tree.
 */
using System;
using System.IO;
using System.Text;

namespace JxPublicInterface.Tool
{
    class LogHelper
    {
        ///initial path
        private static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        private static string LogPath = AppPath + "Log\\JXService\\";

        /// <summary>
        /// write log
        /// </summary>
        /// <param name="text"></param>
        public static void WriteLine(string text)
        {
            try
            {
                if (!System.IO.Directory.Exists(LogPath))
                {
                    Directory.CreateDirectory(LogPath);
                }
                // The file is named after the current day, for example 20xx0115.log, and is opened
                // for append. All calls made on the same day share one file.
                using (StreamWriter sw = new StreamWriter(LogPath + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".log", true))
                {
                    sw.Write(System.DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
                }
            }
            catch (Exception)
            {
            }
        }

        public static void WriteLine(string logFile, string text)
        {
            text += "\r\n";
            using (StreamWriter sw = new StreamWriter(logFile, true, System.Text.Encoding.UTF8))
            {
                sw.Write(System.DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }

        /// <summary>
        /// 按文件类型删除日志文件
        /// </summary>
        public static void deleteLogFile(string fileType)
        {
            // GetFiles is not guarded, so a missing Log folder throws to the caller.
            string[] listFiles = Directory.GetFiles(AppPath + "Log", fileType, SearchOption.AllDirectories);
            foreach (string item in listFiles)
            {
                FileInfo fileInfo = new FileInfo(item);
                // The comparison uses the calendar day, so a file created just before midnight
                // yesterday is deleted.
                if (fileInfo.CreationTime.ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))
                {
                    try
                    {
                        File.Delete(item);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
