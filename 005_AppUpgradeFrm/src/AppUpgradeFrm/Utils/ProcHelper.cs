using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace AppUpgradeFrm.Utils
{
    public class ProcHelper
    {
        /// <summary>
        /// 经 shell 启动，不等待；ehandler 在进程退出时调用
        /// </summary>
        public static bool RunAsync(string filename, string argument, EventHandler ehandler)
        {
            try
            {
                var process = new Process();
                process.StartInfo = new ProcessStartInfo(filename, argument) { UseShellExecute = true };
                process.Exited += ehandler;
                process.EnableRaisingEvents = true;
                process.Start();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断某个进程是否正在运行（名字不带扩展名）
        /// </summary>
        public static bool AppExists(string procname)
        {
            return Find(procname).Length > 0;
        }

        public static bool AppExists2(string procname)
        {
            return AppExists(Path.GetFileNameWithoutExtension(procname));
        }

        public static void Kill(string procname)
        {
            foreach (Process p in Find(procname))
            {
                p.Kill();
            }
        }

        /// <summary>
        /// 按文件名（可带 .exe）结束进程，出错不抛出
        /// </summary>
        public static void Kill2(string procname)
        {
            foreach (Process p in Find(Path.GetFileNameWithoutExtension(procname)))
            {
                try { p.Kill(); p.WaitForExit(3000); }
                catch { }
            }
        }

        /// <summary>
        /// 按进程名查找；Mono 下运行的程序进程名是 mono，按其命令行里的 exe 名查找
        /// </summary>
        private static Process[] Find(string procname)
        {
            List<Process> list = Process.GetProcessesByName(procname).ToList();
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                foreach (Process p in Process.GetProcesses())
                {
                    try
                    {
                        if (p.ProcessName.StartsWith("mono") && File.ReadAllText("/proc/" + p.Id + "/cmdline").Split('\0').Skip(1)
                            .Any(a => a.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) && Path.GetFileNameWithoutExtension(a) == procname))
                            list.Add(p);
                    }
                    catch { }
                }
            }
            return list.ToArray();
        }
    }
}
