/*
 * Starts, checks and stops external processes. It uses Process, with or without waiting for exit,
 * and uses WinExec for command lines and batch files. Methods that return bool report only whether
 * the process could be started, not its exit code.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Saas_H5_Interface.Comm
{
    class ProcHelper
    {
        /// <summary>
        /// The second argument of WinExec is a window-show flag; 0 is SW_HIDE, so the commands
        /// below run hidden.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int WinExec(string exeName, int operType);

        //启动程序执行操作，导入命名空间System.Diagnostics
        public static Process StartProcess(string procName, string Params)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(procName, Params);
            //不在新窗口中启动进程
            startInfo.CreateNoWindow = true;
            //是否使用操作系统shell启动
            startInfo.UseShellExecute = false;
            //启动由包含进程模块数据的FileName属性指定的进程资源
            //并将该资源与新的Process组件相关联
            Process p = new Process();
            p.StartInfo = startInfo;
            p.Start();
            // The caller owns the returned Process and must dispose of it.
            return p;
        }

        //同步执行
        public static bool RunSync(string filename, string argument)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(filename, argument);

                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                startInfo.UseShellExecute = false;

                using (Process p = new Process())
                {
                    p.StartInfo = startInfo;
                    p.Start();
                    // Blocks the calling thread until the child exits; the exit code is not
                    // checked.
                    p.WaitForExit();
                }
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        //异步执行
        public static bool RunAsync(string filename, string argument, EventHandler ehandler)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(filename, argument);
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                startInfo.UseShellExecute = false;

                Process p = new Process();
                p.StartInfo = startInfo;
                p.Exited += ehandler;
                // Must be true before Start for Exited to fire. The handler runs on a thread-pool
                // thread, not on the caller's thread.
                p.EnableRaisingEvents = true;
                p.Start();
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        //应用程序是否已经启动
        public static bool AppExists(string procname)
        {
            // GetProcessesByName expects the name without ".exe".
            Process[] ps = Process.GetProcessesByName(procname);
            return ps.Length > 0;
        }

        //关闭程序
        public static void Kill(string procname)
        {
            Process[] ps = Process.GetProcessesByName(procname);
            foreach (Process p in ps)
            {
                // Kill can throw for a process that has already exited or is protected; that stops
                // the loop and the exception propagates.
                p.Kill();
            }
        }

        //运行批处理文件
        public static void RunBatchFile(string filename)
        {
            WinExec(filename, 0);
        }

        //运行批处理指令
        public static void RunBatchCmd(string cmdstr)
        {
            // cmd /c runs the string and exits. The string is passed as is, so quoting it is the
            // caller's job.
            WinExec("cmd.exe /c " + cmdstr, 0);
        }

        //打开网页
        public static void OpenBrowser(string url)
        {
            // Relies on shell execution to open the URL with the system's default handler.
            System.Diagnostics.Process.Start(url);
        }
    }
}
