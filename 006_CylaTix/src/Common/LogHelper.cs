using System;
using System.IO;
namespace Common
{
    class LogHelper
    {
        private static string LogPath = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\CylaTix\\Log\\";

        public static void WriteLine(string text)
        {
            try
            {
                if (!Directory.Exists(LogPath))
                    Directory.CreateDirectory(LogPath);
                File.AppendAllText(LogPath + DateTime.Now.ToString("yyyyMMdd") + ".log", DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
            }
            catch { }
        }
    }
}
