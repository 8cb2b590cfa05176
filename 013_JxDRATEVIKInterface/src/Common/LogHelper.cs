/*
 * Writes timestamped text to log files, either to a day-named file in a shared folder or to a path
 * the caller gives. The shared folder sits in the static logFile field, so every static method
 * sees whatever value was last set. Rewrite and the two-argument WriteLine AES-encrypt each entry.
 * Rewrite only writes when a debug.ini file exists. Most methods swallow exceptions, so logging
 * never interrupts the caller, but neither plain Write overload catches errors.
 */
using System;
using System.Text;
using System.IO;
using Jx_DRATEVIK_Interface;

namespace Common
{
    class LogHelper
    {
        /// <summary>
        /// 程序执行路径
        /// </summary>
        private static string AppPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// 记录日志文件
        /// </summary>
        private static string logFile = AppPath + @"Log\JXService\";

        public LogHelper() { }

        /// <summary>
        /// LogHelper实例
        /// </summary>
        /// <param name="log_File"></param>
        public LogHelper(string log_File)
        {
            // The field is static, so building any instance redirects the default-folder writes of
            // every later caller.
            logFile = log_File;
        }

        #region 写入文本
        public static void Write(string text)
        {
            // The folder is created on demand; any IO error here or below reaches the caller
            // because nothing is caught.
            if (!Directory.Exists(logFile))
                Directory.CreateDirectory(logFile);
            // Appends to a file named by the current day in yyyyMMdd form, so each day gets a
            // fresh file; no line break is added after the text.
            using (StreamWriter sw = new StreamWriter(logFile + @"\" + DateTime.Now.ToString("yyyyMMdd") + ".log", true, System.Text.Encoding.UTF8))
            {
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }
        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="logFile"></param>
        /// <param name="text"></param>
        public static void Write(string logFile, string text)
        {
            // Unlike the one-argument form, the file's folder is not created, so a missing folder
            // throws to the caller.
            using (StreamWriter sw = new StreamWriter(logFile, true, System.Text.Encoding.UTF8))
            {
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }
        /// <summary>
        /// 重写入日志
        /// </summary>
        /// <param name="logFile"></param>
        /// <param name="text"></param>
        public static void Rewrite(string logFile, string text)
        {
            try
            {
                // Acts as a switch: without debug.ini in the application folder nothing is written
                // at all.
                if (!File.Exists(PublicVar.AppPath + "debug.ini"))
                    return;
                string logDir = Path.GetDirectoryName(logFile);
                if (!Directory.Exists(logDir))
                    Directory.CreateDirectory(logDir);
                text = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text;
                try
                {
                    // If encryption throws, the timestamped plain text is written instead.
                    text = AESHelper.AesEncrypt(text, AESHelper.AESKey);
                }
                catch { }
                // Append is false, so the file keeps only the latest entry.
                using (StreamWriter sw = new StreamWriter(logFile, false, System.Text.Encoding.UTF8))
                {
                    sw.Write(text);
                }
            }
            catch
            { }
        }
        #endregion

        #region 写入日志

        /// <summary>
        /// 写入文本
        /// </summary>
        /// <param name="text"></param>
        public static void WriteLine(string text)
        {
            try
            {
                if (!Directory.Exists(logFile))
                    Directory.CreateDirectory(logFile);
                // Uses StreamWriter's default encoding rather than the explicit UTF-8 of the Write
                // overloads.
                using (StreamWriter writer = new StreamWriter(logFile + @"\" + DateTime.Now.ToString("yyyyMMdd") + ".log", true))
                {
                    writer.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Timestamps and ends the entry with CRLF, encrypts it, then adds another CRLF so each
        /// encrypted entry sits on its own line.
        /// </summary>
        public static void WriteLine(string logFile,string text)
        {
            try
            {
                // Makes sure PublicVar.LogPath exists; the logFile argument's own folder is not
                // checked.
                if (!Directory.Exists(PublicVar.LogPath))
                    Directory.CreateDirectory(PublicVar.LogPath);
                text = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n";
                text = AESHelper.AesEncrypt(text, AESHelper.AESKey) + "\r\n";
                using (StreamWriter sw = new StreamWriter(logFile, true, System.Text.Encoding.UTF8))
                {
                    sw.Write(text);
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
