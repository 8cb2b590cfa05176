/*
 * Writes a time-stamped line to a day log file named after the caller's topic (a topic such as
 * "ent/platformItem" makes a sub-folder), under log\ in the program
 * folder. A failed write is dropped so that logging never stops a request.
 */
using System;
using System.IO;
using System.Text;

namespace PublicInterface.Common
{
    public class LogHelper
    {
        public static void WriteLine(string logFile, string text)
        {
            try
            {
                string file = AppDomain.CurrentDomain.BaseDirectory + "log\\" + DateTime.Now.ToString("yyyyMMdd") + "\\" + logFile + ".log";
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (StreamWriter streamWriter = new StreamWriter(file, true, Encoding.UTF8))
                {
                    streamWriter.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
                }
            }
            catch
            {

            }
        }
    }
}
