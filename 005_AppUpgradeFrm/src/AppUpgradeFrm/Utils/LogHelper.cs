using System;
using System.IO;

namespace AppUpgradeFrm.Utils
{
    /// <summary>
    /// 日志：程序目录 Log\ 下按日期一个 .txt
    /// </summary>
    public class LogHelper
    {
        private static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        private static string LogPath = AppPath + "Log\\";
        public static void WriteLine(string text)
        {
            try
            {
                if (!Directory.Exists(LogPath))
                    Directory.CreateDirectory(LogPath);
                File.AppendAllText(LogPath + DateTime.Now.ToString("yyyyMMdd") + ".txt", DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
            }
            catch
            {

            }
        }
        /// <summary>
        /// 删除日志：Log 下非今天建的 fileType 文件
        /// </summary>
        /// <param name="fileType">日志类型 *.txt</param>
        public static void deleteLogFile(string fileType)
        {
            try
            {
                foreach (string item in Directory.GetFiles(LogPath, fileType, SearchOption.AllDirectories))
                {
                    if (File.GetCreationTime(item).ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))
                    {
                        try { File.Delete(item); }
                        catch { }
                    }
                }
            }
            catch
            {

            }
        }
    }
}
