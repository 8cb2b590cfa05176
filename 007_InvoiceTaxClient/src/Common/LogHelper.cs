/*
 * Appends timestamped lines to a log file chosen by the caller, in UTF-8.
 */
using System;
using System.Text;
using System.IO;

namespace Common
{
    public class LogHelper
    {

        private static string AppPath = AppDomain.CurrentDomain.BaseDirectory + @"FUNCTION\CylaTix\";
        private static string LogPath = AppPath + @"Log\ZenroBex\";
        public static void WriteLine(string text)
        {
            return;
        }
        public static void WriteLine(string logFile, string text)
        {
            text = text + "\r\n";
            // Append mode creates the file if it is missing, but the folder must already exist or
            // the constructor throws. The writer is closed after each line.
            using (StreamWriter sw = new StreamWriter(logFile, true, Encoding.UTF8))
            {
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
            }
        }
    }
}
