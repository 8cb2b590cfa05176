using System;
using System.IO;
using System.Text;

namespace ChinaTax.Common
{
    class LogHelper
    {
        /// <summary>
        /// 写入错误日志
        /// </summary>
        public static void WriteLine(string text)
        {
            try
            {
                if (!Directory.Exists(PublicVar.LogPath))
                {
                    Directory.CreateDirectory(PublicVar.LogPath);
                }
                text = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n";
                using (StreamWriter streamWriter = new StreamWriter(PublicVar.LogPath + "ChinaTax" + DateTime.Now.ToString("yyyyMMdd") + ".log", true, Encoding.UTF8))
                {
                    streamWriter.Write(text);
                }
            }
            catch
            {
            }
        }
    }
}
