using System;
using System.IO;
using System.Text;

namespace Common
{
    class LogHelper
    {
        /// <summary>
        /// 写入日志
        /// </summary>
        public static void WriteLine(string text)
        {
            try
            {
                string path = Jx_HB_Interface.PublicVar.LogPath;
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                File.AppendAllText(path + "JxHB" + DateTime.Now.ToString("yyyyMMdd") + ".log", DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n", Encoding.UTF8);
            }
            catch
            {
            }
        }
    }
}
