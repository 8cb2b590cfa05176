using System;
using System.IO;

namespace admin_func
{
    /// <summary>
    /// 日志：程序目录 Log\ 下按日期一个 .log
    /// </summary>
    public class LogHelper
    {
        private static string LogPath = AppDomain.CurrentDomain.BaseDirectory + "Log\\";

        public static void Log(string message)
        {
            try
            {
                if (!Directory.Exists(LogPath))
                    Directory.CreateDirectory(LogPath);
                File.AppendAllText(LogPath + DateTime.Now.ToString("yyyyMMdd") + ".log", DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + message + "\r\n");
            }
            catch { }
        }

        /// <summary>
        /// 删除 days 天前的日志
        /// </summary>
        public static void deleteLogFile(int days)
        {
            try
            {
                foreach (string log in Directory.GetFiles(LogPath, "*.log", SearchOption.AllDirectories))
                {
                    if (File.GetCreationTime(log).AddDays(days) < DateTime.Now)
                    {
                        try { File.Delete(log); }
                        catch { }
                    }
                }
            }
            catch { }
        }
    }
}
