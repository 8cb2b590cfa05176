using System;
using System.IO;
using System.Text;

namespace Common
{
    class LogHelper
    {
        static string LogPath = AppDomain.CurrentDomain.BaseDirectory + @"FUNCTION\CylaTix\Log\SolteMex\";

        /// <summary>
        /// 写入日志
        /// </summary>
        public static void WriteLine(string text)
        {
            try
            {
                if (!Directory.Exists(LogPath)) Directory.CreateDirectory(LogPath);
                File.AppendAllText(LogPath + DateTime.Now.ToString("yyyyMMdd") + ".log", DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n", Encoding.UTF8);
            }
            catch
            {
            }
        }
    }
}
