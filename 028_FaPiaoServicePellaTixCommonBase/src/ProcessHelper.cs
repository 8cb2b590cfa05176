/*
 * Process helpers shared by the service parts: whether a program runs and how many times, ending
 * it by name, starting programs with or without waiting, as administrator, and running a shell
 * command for its output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;

namespace FaPiaoService.PellaTix.CommonBase
{
    public static class ProcessHelper
    {
        /// <summary>
        /// procname is the process name, with or without ".exe" or a folder before it.
        /// </summary>
        public static bool AppExists(string procname)
        {
            return AppCount(procname) > 0;
        }

        public static int AppCount(string procname)
        {
            return Process.GetProcessesByName(ProcName(procname)).Length;
        }

        /// <summary>
        /// Ends every process of that name; one that cannot be ended is passed over.
        /// </summary>
        public static void Kill(string procname)
        {
            foreach (Process p in Process.GetProcessesByName(ProcName(procname)))
            {
                try
                {
                    p.Kill();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Starts the program and returns at once; false when it could not be started.
        /// </summary>
        public static bool RunAsync(string filename, string argument = "", bool hide = false)
        {
            try
            {
                Process.Start(StartInfo(filename, argument, hide));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts the program and waits for its end; false when it could not be started.
        /// </summary>
        public static bool RunSync(string filename, string argument = "", bool hide = false)
        {
            try
            {
                using (Process p = Process.Start(StartInfo(filename, argument, hide)))
                {
                    p.WaitForExit();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool RunWithAdministrator(string filename, string argument)
        {
            try
            {
                ProcessStartInfo info = StartInfo(filename, argument, false);
                info.UseShellExecute = true;
                info.Verb = "runas";
                Process.Start(info);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsAdministrator()
        {
            try
            {
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs command through cmd.exe and hands back what it printed.
        /// </summary>
        public static bool RunCmd(string command, out string result)
        {
            result = "";
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("cmd.exe", "/c " + command);
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;
                using (Process p = Process.Start(info))
                {
                    result = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    return p.ExitCode == 0;
                }
            }
            catch (Exception e)
            {
                result = e.Message;
                return false;
            }
        }

        private static ProcessStartInfo StartInfo(string filename, string argument, bool hide)
        {
            ProcessStartInfo info = new ProcessStartInfo(filename, argument ?? "");
            info.UseShellExecute = false;
            info.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(filename));
            info.CreateNoWindow = hide;
            info.WindowStyle = hide ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal;
            return info;
        }

        private static string ProcName(string procname)
        {
            string name = Path.GetFileName((procname ?? "").Replace('\\', '/'));
            return name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 4) : name;
        }
    }
}
