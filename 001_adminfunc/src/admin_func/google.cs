/*
 * Locates the folder of a Google Chrome install. It first reads the machine-wide App Paths
 * registry entry (native view, then Wow6432Node) and then probes for chrome.exe under Program
 * Files, Program Files (x86) and the per-user local application data folder. On success the ref
 * parameter receives the folder that holds chrome.exe, not the executable path. On failure it
 * keeps whatever the caller passed in, and false is returned.
 */
using Microsoft.Win32;
using System;
using System.IO;

namespace admin_func
{
    internal class google
    {
        public static bool CheckChromeInstallation(ref string InstallPath)
        {
            // 方法1：通过注册表查找
            bool found = CheckRegistry(ref InstallPath);
            if (found) return found;

            // 方法2：检查常见安装路径
            return CheckCommonPaths(ref InstallPath);
        }

        private static bool CheckRegistry(ref string InstallPath)
        {
            string[] regPaths = {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe",
            @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe"
        };

            foreach (string path in regPaths)
            {
                // Each key is read inside its own try, so an unreadable key does not stop the next
                // view from being checked.
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                    {
                        if (key != null)
                        {
                            // The App Paths default value holds the full exe path, which must
                            // exist before it is accepted.
                            string chromePath = key.GetValue("") as string;
                            if (!string.IsNullOrEmpty(chromePath) && File.Exists(chromePath))
                            {
                                // Example: C:\Program Files\Google\Chrome\Application\chrome.exe
                                // becomes C:\Program Files\Google\Chrome\Application.
                                InstallPath = Path.GetDirectoryName(chromePath);
                                return true;
                            }
                        }
                    }
                }
                catch { }
            }

            return false;
        }

        private static bool CheckCommonPaths(ref string InstallPath)
        {
            // The last entry covers per-user installs that never touch Program Files.
            string[] commonPaths = {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                        @"Google\Chrome\Application"),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                        @"Google\Chrome\Application"),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        @"Google\Chrome\Application")
        };

            foreach (string path in commonPaths)
            {
                string chromeExe = Path.Combine(path, "chrome.exe");
                if (File.Exists(chromeExe))
                {
                    InstallPath = path;
                    return true;
                }
            }

            return false;
        }
    }
}
