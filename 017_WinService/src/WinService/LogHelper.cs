/*
 * Appends timestamped lines to per-day or named log files under the application's Log\WinService
 * folder and deletes log files not created today. Every method swallows all exceptions, so a
 * logging or cleanup failure never reaches the caller and leaves no trace.
 */
using System;
using System.IO;
using LANVIREX;
using SelteNia;
using InterfaceModel;
using System.ServiceProcess;
using WinService;
using System.Timers;
using PublicInterface;
using QuaneTia.Tool;
using System.Management;

namespace WinService
{
    class LogHelper
    {
        private static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The trailing backslash matters because the named-file overload appends logFile directly
        /// to this path.
        /// </summary>
        private static string LogPath = AppPath + "Log\\WinService\\";
        public static void WriteLine(string text)
        {
            try
            {
                if (!Directory.Exists(LogPath))
                    Directory.CreateDirectory(LogPath);
                // The file name is the local date in yyyyMMdd form plus .log, giving one file per
                // day; append mode creates the file when it is missing. Each line gets a
                // "[yyyy-MM-dd HH:mm:ss] " prefix and a CRLF ending.
                using (StreamWriter sr = new StreamWriter(LogPath + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".log", true))
                {
                    sr.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Unlike the daily overload, this one does not create LogPath, so when the folder is
        /// missing the write fails silently.
        /// </summary>
        public static void WriteLine(string logFile, string text)
        {
            try
            {
                using (StreamWriter sr = new StreamWriter(LogPath + logFile, true))
                {
                    sr.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text + "\r\n");
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// 删除日志
        /// </summary>
        /// <param name="fileType">日志类型 *.txt</param>
        public static void deleteLogFile(string fileType)
        {
            try
            {
                // GetDirectories throws when Log is missing, and because everything shares the
                // outer try, the CylaTix cleanup below is then skipped as well.
                DirectoryInfo root = new DirectoryInfo(AppPath + "Log");
                DirectoryInfo[] dirs = root.GetDirectories();
                foreach (DirectoryInfo feil in dirs)
                {
                    // With AllDirectories, nested files are visited here and again by the
                    // recursive root scan below; files already deleted are simply not found the
                    // second time.
                    string[] files = Directory.GetFiles(feil.FullName, fileType, SearchOption.AllDirectories);
                    foreach (string item in files)
                    {
                        FileInfo file = new FileInfo(item);
                        // The age test compares creation-day strings rather than elapsed time: a
                        // file created at 23:59 the previous day is deleted, while one created at
                        // 00:01 today is kept.
                        if (file.CreationTime.ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))
                        {
                            // The per-file catch lets a locked file be skipped while the others
                            // are still deleted.
                            try { File.Delete(item); }
                            catch { }
                        }
                    }
                }
                string[] cfiles = Directory.GetFiles(AppPath + "Log", fileType, SearchOption.AllDirectories);
                foreach (string item in cfiles)
                {
                    FileInfo file = new FileInfo(item);
                    if (file.CreationTime.ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))
                    {
                        try { File.Delete(item); }
                        catch { }
                    }
                }

                // Runs the same two-pass cleanup on the FUNCTION\CylaTix\Log tree; it throws into
                // the outer catch if that folder does not exist.
                DirectoryInfo fpcyRoot = new DirectoryInfo(AppPath + @"FUNCTION\" + "CylaTix" + @"\" + "Log");
                DirectoryInfo[] fpcyDirs = fpcyRoot.GetDirectories();
                foreach (DirectoryInfo feil in fpcyDirs)
                {
                    string[] files = Directory.GetFiles(feil.FullName, fileType, SearchOption.AllDirectories);
                    foreach (string item in files)
                    {
                        FileInfo file = new FileInfo(item);
                        if (file.CreationTime.ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))
                        {
                            try { File.Delete(item); }
                            catch { }
                        }
                    }
                }
                string[] fpcyFiles = Directory.GetFiles(AppPath + @"FUNCTION\" + "CylaTix" + @"\" + "Log", fileType, SearchOption.AllDirectories);
                foreach (string item in fpcyFiles)
                {
                    FileInfo file = new FileInfo(item);
                    if (file.CreationTime.ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))
                    {
                        try { File.Delete(item); }
                        catch { }
                    }
                }
            }
            catch
            {

            }
        }
    }
}
