/*
 * Appends a timestamped line to a per-day log file in the folder named by
 * FPCY_Interface.PublicVar.LogPath, and creates that folder first if it does not exist.
 * WriteLineHide writes plain text to a "yyyyMMdd.log" file and does nothing when PublicVar.LogSign
 * is "0". WriteLine ignores that switch: it AES-encrypts each stamped line with AESHelper and
 * appends it to "yyyyMMddError.log". Both methods swallow every exception, so a logging failure
 * never reaches the caller.
 */
using System;
using System.Text;
using System.IO;

namespace Common
{
    class LogHelper
    {
        /// <summary>
        /// 写入明文日志（日志开关为"0"时不写）
        /// </summary>
        /// <param name="text"></param>
        public static void WriteLineHide(string text)
        {
            try
            {
                if (FPCY_Interface.PublicVar.LogSign == "0")
                    return;

                if (!Directory.Exists(FPCY_Interface.PublicVar.LogPath))
                {
                    Directory.CreateDirectory(FPCY_Interface.PublicVar.LogPath);
                }
                // The line ends with "\r\n" because Write, not WriteLine, appends it, so each call
                // adds exactly one line.
                text = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n";
                // Opened in append mode and closed by the using block, so each call reopens the
                // file and writes nothing buffered between calls.
                using (StreamWriter streamWriter = new StreamWriter(FPCY_Interface.PublicVar.LogPath + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".log", true, Encoding.UTF8))
                {
                    streamWriter.Write(text);
                }
            }
            catch
            {

            }
        }

        public static void WriteLine(string text)
        {
            try
            {
                if (!Directory.Exists(FPCY_Interface.PublicVar.LogPath))
                {
                    Directory.CreateDirectory(FPCY_Interface.PublicVar.LogPath);
                }
                text = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text;
                // The stamp is encrypted together with the message, and "\r\n" is added after
                // encryption so each encrypted record stays on its own line.
                text = AESHelper.AesEncrypt(text, AESHelper.AESKey) + "\r\n";
                using (StreamWriter streamWriter = new StreamWriter(FPCY_Interface.PublicVar.LogPath + "\\" + DateTime.Now.ToString("yyyyMMdd") + "Error.log", true, Encoding.UTF8))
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
