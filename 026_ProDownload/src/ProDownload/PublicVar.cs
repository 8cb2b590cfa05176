/*
 * Holds shared folder paths built from the executable's base directory, a few static flags, and a
 * routine that clears stale log list files.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ProDownload
{
    class PublicVar
    {
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// With AppPath "C:\a\b\c\", the first call only drops the trailing separator, giving
        /// "C:\a\b\c", then "C:\a\b", then "C:\a", so the result is two levels up.
        /// </summary>
        public static string YbdkPath = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(AppPath)));
        public static string ResPath = AppPath + @"Res\";
        public static string main2 = AppPath + @"Res\main2\";
        public static string LogPath = AppPath + @"Log\";
        public static string DataPath = AppPath + @"Data\";
        public static string ToolsPath = AppPath + @"Tools\";
        public static string functionPath = "";
        public static string filePlan = "";
        public static bool hide = true;
        public static void LogPathCread()
        {
            if (!Directory.Exists(AppPath + "Log"))
            {
                Directory.CreateDirectory(AppPath + "Log");
            }
            // The Log folder and all its subfolders are searched, and the folder is created just
            // above if missing.
            string[] listFile = Directory.GetFiles(AppPath + "Log", "*.list", SearchOption.AllDirectories);
            foreach (string file in listFile)
            {
                FileInfo f = new FileInfo(file);
                // Calendar days are compared as strings, so any .list file created before today is
                // deleted, whatever its time.
                if (f.CreationTime.ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))
                {
                    // A file that cannot be deleted is skipped silently and the loop goes on.
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
