/*
 * Appends timestamped lines to log files under the application's base directory and removes old
 * ones. The one-argument WriteLine writes to a per-day file named from the current date, the
 * two-argument form writes to a path the caller gives, and deleteLogFile removes matching files
 * whose creation date is not today.
 */
using System;
using System.IO;
using System.Text;

namespace XxPublicInterface
{
    class LogHelper
    {
        private static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        private static string LogPath = AppPath + @"Log\XXService\";

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="text">日志内容</param>
        public static void WriteLine(string text)
        {
            // Every exception is swallowed, including failure to create the folder, so logging
            // here cannot stop the caller.
            try
            {
                if (!Directory.Exists(LogPath))
                    Directory.CreateDirectory(LogPath);

                using (StreamWriter w = new StreamWriter(LogPath + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".log", true))
                {
                    w.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
                }
            }
            catch { }
        }

        public static void WriteLine(string logFile, string text)
        {
            text = text + "\r\n";
            // This overload has no try block, so I/O failures reach the caller, unlike the
            // one-argument overload.
            using (StreamWriter w = new StreamWriter(logFile, true, Encoding.UTF8))
            {
                w.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }

        /// <summary>
        /// 删除不是今天生成的 .log 或 .txt 日志文件
        /// </summary>
        public static void deleteLogFile(string fileType)
        {
            // fileType is used as a search pattern such as *.log. Subfolders of Log are searched
            // too, and GetFiles throws if the Log folder does not exist.
            string[] fileDates = System.IO.Directory.GetFiles(AppPath + "Log", fileType, System.IO.SearchOption.AllDirectories);
            foreach (string s_file in fileDates)
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(s_file);
                String str_FileCreationDate = fileInfo.CreationTime.ToString("yyyyMMdd");
                // The file's creation date is compared as yyyyMMdd text. A failed delete is
                // ignored and the loop moves on to the next file.
                if (str_FileCreationDate != DateTime.Now.ToString("yyyyMMdd"))
                {
                    try
                    {
                        System.IO.File.Delete(s_file);
                    }
                    catch { }
                }
            }
        }
    }
}
