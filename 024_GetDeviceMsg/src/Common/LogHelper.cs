/*
 * Writes timestamped lines to a log file in the application's Log folder and deletes log files
 * that were not created today. The paths are built once, from the base directory, during static
 * initialization. Each write opens the file in append mode, adds one line prefixed with
 * "[yyyy-MM-dd HH:mm:ss] " and closes it, so no file handle stays open between writes.
 */
using System;
using System.Text;
using System.IO;

namespace Common
{
    public class LogHelper
    {
        private static string AppPath = System.AppDomain.CurrentDomain.BaseDirectory;
        private static string LogPath = AppPath + "Log\\";
        public static string LogFile = LogPath + "GetDeviceMsgLog.log";

        public static void init()
        {
            try
            {
                if (!Directory.Exists(LogPath))
                    Directory.CreateDirectory(LogPath);
            }
            catch
            {

            }
        }


        public static void WriteLine(string text)
        {
            try
            {
                if (!Directory.Exists(LogPath))
                    Directory.CreateDirectory(LogPath);

                using (StreamWriter sw = new StreamWriter(LogFile, true))
                {
                    sw.Write((System.DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + (text + "\r\n")));
                }
                
            }
            catch
            {

            }
        }
        /// <summary>
        /// Unlike the one-argument overload, this one writes UTF-8 to a path the caller gives and
        /// lets exceptions reach the caller.
        /// </summary>
        public static void WriteLine(string logFile, string text)
        {
            text = text + "\r\n";
            using (var sw = new StreamWriter(logFile, true, Encoding.UTF8))
                sw.Write(System.DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
        }

        /// <summary>
        /// 删除非今日日志文件
        /// </summary>
        /// <param name="fileType">文件类型</param>
        public static void deleteLogFile(string fileType)
        {
            if (!Directory.Exists(LogPath))
                return;

            // fileType is a search pattern, such as *.log, matched in Log and all its subfolders.
            string[] UnNeedFiles = Directory.GetFiles(AppPath + "Log", fileType, SearchOption.AllDirectories);
            foreach (var file in UnNeedFiles)
            {
                FileInfo f = new FileInfo(file);
                // Only the calendar day is compared, so a file created yesterday at 23:59 is
                // deleted and one created today at 00:01 is kept.
                if (f.CreationTime.ToString("yyyyMMdd") != System.DateTime.Now.ToString("yyyyMMdd"))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    { }
                }
            }
        }
    }
}
