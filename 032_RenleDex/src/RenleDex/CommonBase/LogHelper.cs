/*
 * One log file a day under Log beside the program.
 */
using System;
using System.IO;

namespace RenleDex.CommonBase
{
    class LogHelper
    {
        private static readonly object Sync = new object();

        public static void Log(string text)
        {
            try
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory + "Log\\";
                Directory.CreateDirectory(dir);
                lock (Sync)
                    File.AppendAllText(dir + "RenleDex" + DateTime.Now.ToString("yyyyMMdd") + ".log", DateTime.Now.ToString("HH:mm:ss ") + text + "\r\n");
            }
            catch (Exception)
            {
            }
        }
    }
}
