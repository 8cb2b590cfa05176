/*
 * Starts, waits on, finds and ends external processes by name, and runs command lines through
 * cmd.exe or WinExec. StartProcess returns at once. RunSync blocks until the child exits, and
 * RunAsync attaches an exit callback. AppRunMutex keeps a named mutex in a static field and
 * reports whether this call created it. Kill ends by calling RunCmd, so it waits, like that
 * method, until the taskkill command's output is fully read.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace Common
{
    class ProcHelper
    {
        /// <summary>
        /// Holds the mutex from AppRunMutex so it stays referenced after the call returns; a later
        /// call overwrites it with a new one.
        /// </summary>
        private static Mutex appMutex;
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);
        [DllImport("Kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern int WinExec(string exeName, int operType);
        /// <summary>
        /// The started Process is returned neither awaited nor disposed, so the caller owns it;
        /// with UseShellExecute false, procName must name an executable.
        /// </summary>
        public static Process StartProcess(string procName, string Params)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(procName, Params);
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;

            Process proc = new Process();
            proc.StartInfo = startInfo;
            proc.Start();

            return proc;
        }
        /// <summary>
        /// 等待直到执行完毕
        /// </summary>
        /// <param name="filename">执行文件</param>
        /// <param name="argument">执行参数</param>
        /// <returns>true-成功;false-失败</returns>
        public static bool RunSync(string filename, string argument)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(filename, argument);
                startInfo.CreateNoWindow = true;//true不显示程序窗口;false显示程序窗口
                startInfo.UseShellExecute = true;
                startInfo.WindowStyle = ProcessWindowStyle.Minimized;
                using (Process exep = new Process())
                {
                    exep.StartInfo = startInfo;
                    exep.Start();
                    // Blocks the calling thread until the child exits; true only means the process
                    // started and ended, since its exit code is never read, and any start failure
                    // lands in the catch as false.
                    exep.WaitForExit();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 异步
        /// </summary>
        /// <param name="filename">执行文件</param>
        /// <param name="argument">执行参数</param>
        /// <param name="ehandler">EnsExited程序退出触发的函数</param>
        /// <returns>true-成功;false-失败</returns>
        public static bool RunAsync(string filename, string argument, EventHandler ehandler)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(filename, argument);
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                startInfo.UseShellExecute = false;
                Process exep = new Process();
                exep.StartInfo = startInfo;
                //程序退出后触发事件
                exep.Exited += ehandler;
                // Exited is raised only when EnableRaisingEvents is true, and the handler runs on
                // a thread-pool thread, not the caller's; the Process object is not disposed here.
                exep.EnableRaisingEvents = true;
                exep.Start();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 当前执行应用是否存在（不包dll）
        /// </summary>
        /// <param name="procname"></param>
        /// <returns></returns>
        public static bool AppExists(string procname)
        {
            // GetProcessesByName matches the name without an extension; an empty array means no
            // match and gives false.
            Process[] pros = Process.GetProcessesByName(procname);
            return pros.Length > 0;
        }
        public static void Kill(string procname)
        {

            //根据项目名称，获取到所有这些项目的列表，并且遍历杀死，直接调用kill方法

            Process[] pros = Process.GetProcessesByName(procname);
           
            foreach (Process p in pros)
            {

                // An exception from Kill, for example on a process that has already exited, is not
                // caught, so it leaves the method before the taskkill step runs.
                p.Kill();
            }

            // Quotes are stripped so the name stays inside one quoted /im argument, and null
            // becomes an empty string; taskkill then matches by image name and /f forces
            // termination.
            RunCmd("taskkill /im \"" + (procname ?? "").Replace("\"", "") + "\" /f");
        }
        /// <summary>
        /// 互斥运行执行程序
        /// </summary>
        /// <param name="GuidApp"></param>
        /// <returns></returns>
        public static bool AppRunMutex(string GuidApp)
        {
            bool bGuid = false;
            // With initiallyOwned true, the out flag is true only when this call created the
            // mutex; a second instance using the same name gets false.
            appMutex = new Mutex(true, GuidApp, out bGuid);
            return bGuid;
        }
        /// <summary>
        /// 执行bat文件
        /// </summary>
        /// <param name="filename"></param>
        public static void RunBatchFile(string filename)
        {


            // WinExec with show flag 0 starts the command and returns without waiting; its return
            // code is dropped.
            WinExec(filename, 0);
        }
        public static void RunBatchCmd(string cmdstr)
        {
            // Prefixing cmd.exe /c lets built-in commands and batch syntax run, again without
            // waiting for them to finish.
            WinExec("cmd.exe /c " + cmdstr, 0);
        }
        public static void OpenBrowser(string url)
        {
            Process.Start(url);
        }

        public static string RunCmd(string command)
        {
            Process pc = new Process();
            pc.StartInfo.FileName = "cmd.exe";
            pc.StartInfo.Arguments = "/c " + command;
            pc.StartInfo.UseShellExecute = false;
            pc.StartInfo.RedirectStandardInput = true;
            pc.StartInfo.RedirectStandardOutput = true;
            pc.StartInfo.RedirectStandardError = true;
            pc.StartInfo.CreateNoWindow = true;
            pc.StartInfo.Verb = "runas";
            pc.Start();
            pc.BeginErrorReadLine();
            // Only standard output is returned; stderr is drained asynchronously, and ReadToEnd
            // blocks until cmd closes its output when the command ends.
            return pc.StandardOutput.ReadToEnd();
        }
    }
}
