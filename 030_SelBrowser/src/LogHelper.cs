/*
 * Writes timestamped text to a UTF-8 log file, either appending or overwriting, and opens and
 * closes the file on every call. Each overload that takes only text uses a path held in a static
 * field, and the constructor with a path sets that field for the whole program. The other
 * overloads take the path each time.
 */
using System;
using System.IO;
using System.Text;

namespace SelBrowser
{
    /// <summary>
    /// 日志操作类
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// This field is shared by all instances and static calls. It stays empty until a LogHelper
        /// is built with a path, so that constructor must run before any text-only call.
        /// </summary>
        static string logFile = "";
        public LogHelper()
        {
        }
        public LogHelper(string logFile)
        {
            LogHelper.logFile = logFile;
            
        }
        /// <summary>
        /// 日志写入（追加模式）
        /// </summary>
        /// <param name="text">需要写入日志文件中的文本</param>
        public static void Write(string text)
        {
            using (StreamWriter sw = new StreamWriter(logFile, true, Encoding.UTF8))
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
        }

        /// <summary>
        /// 日志写入（追加模式）
        /// </summary>
        /// <param name="logFile">日志文件路径</param>
        /// <param name="text">需要写入日志文件中的文本</param>
        public static void Write(string logFile, string text)
        {
            using (StreamWriter sw = new StreamWriter(logFile, true, Encoding.UTF8))
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
        }

        public static void Rewrite(string text)
        {
            // Passing false truncates the file, so afterwards only this one entry remains.
            using (StreamWriter sw = new StreamWriter(logFile, false, Encoding.UTF8))
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
        }

        public static void Rewrite(string logFile, string text)
        {
            using (StreamWriter sw = new StreamWriter(logFile, false, Encoding.UTF8))
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
        }

        public static void WriteLine(string text)
        {
            // Only this overload catches failures, and it shows the error message in a dialog
            // instead of throwing.
            try
            {
                // Write and Rewrite add no line break, so successive Write calls run together on a
                // single line.
                text = text + "\r\n";
                using (StreamWriter sw = new StreamWriter(logFile, true, Encoding.UTF8))
                    sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        public static void WriteLine(string logFile, string text)
        {
            text = text + "\r\n";
            using (StreamWriter sw = new StreamWriter(logFile, true, Encoding.UTF8))
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
        }
    }
}
