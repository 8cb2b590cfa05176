using System.IO;

namespace System
{
    /// <summary>
    /// 日志：写到程序目录 Log\ 下，按文件名和日期分文件
    /// </summary>
    internal static class LogHelper
    {
        private static string LogPath = AppDomain.CurrentDomain.BaseDirectory + "Log\\";
        private static readonly object Sync = new object();

        public static void Log(string fileName, string message)
        {
            try
            {
                lock (Sync)
                {
                    if (!Directory.Exists(LogPath))
                        Directory.CreateDirectory(LogPath);
                    File.AppendAllText(LogPath + fileName + DateTime.Now.ToString("yyyyMMdd") + ".log", DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + message + "\r\n");
                }
            }
            catch { }
        }
    }
}
