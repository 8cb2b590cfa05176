/*
 * Starts, waits on, looks up and ends external processes, and runs batch files and shell commands.
 * StartProcess returns a running process without waiting, RunSync blocks until the child exits,
 * and RunAsync returns at once and reports the exit through a handler. Batch files and cmd strings
 * go through the Win32 WinExec call instead of Process. Every method is static and they share no
 * state.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Saas_H5_Interface.Comm
{
    /// <summary>   
    /// 进程辅助类   
    /// 包括程序运行/关闭   
    /// 批处理文件运行   
    /// </summary>   
    class ProcHelper
    {
        /// <param name="exeName">文件路径</param>
        /// <param name="operType">窗体状态</param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public extern static int WinExec(string exeName, int operType);
        /// <param name="procName">文件路径</param>
        /// <param name="Params">自定义参数</param>
        public static Process StartProcess(string procName, string Params)
        {   //新建进程对象   
            // With UseShellExecute false, procName is launched directly as an executable rather
            // than through file associations, and only then does CreateNoWindow take effect.
            var proc_psi = new ProcessStartInfo(procName, Params);
            proc_psi.CreateNoWindow = true;
            proc_psi.UseShellExecute = false;
            var proc = new Process();
            proc.StartInfo = proc_psi;
            // The returned Process is not disposed here, so the caller holds it and can read its
            // state or wait on it.
            proc.Start();
            return proc;
        }

        /// <summary>
        /// Returns true once the child has exited, whatever its exit code. Any exception while
        /// starting or waiting, such as a missing file, gives false.
        /// </summary>
        public static bool RunSync(string filename, string argument)
        {
            try
            {
                //同步，类调用
                using (var p = new Process())
                {
                    var info = new ProcessStartInfo(filename, argument);
                    info.WindowStyle = ProcessWindowStyle.Normal;
                    info.UseShellExecute = false;
                    p.StartInfo = info;
                    p.Start();
                    p.WaitForExit();
                    return true;
                }
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// The handler is attached and EnableRaisingEvents set before Start, so Exited fires even
        /// for a child that ends at once. True only means the start succeeded; the exit is reported
        /// later through ehandler.
        /// </summary>
        public static bool RunAsync(string filename, string argument, EventHandler ehandler)
        {
            try
            {
                //异步，类调用
                var info = new ProcessStartInfo(filename, argument);
                info.WindowStyle = ProcessWindowStyle.Normal;
                info.UseShellExecute = false;
                var p = new Process();
                p.StartInfo = info;
                p.Exited += ehandler; //等待主进程退出   
                p.EnableRaisingEvents = true;
                p.Start();
                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// 判断指定名称应用程序是否运行
        /// </summary>
        /// <param name="procname"></param>
        /// <returns></returns>
        public static bool AppExists(string procname)
        {
            // GetProcessesByName matches the process name without the ".exe" extension, so
            // procname must be given in that form.
            Process[] processes = Process.GetProcessesByName(procname);
            return processes.Length > 0;
        }

        /// <summary>
        /// 结束指定应用程序
        /// </summary>
        /// <param name="procname"></param>
        public static void Kill(string procname)
        {
            //根据名字获取运行中的进程   
            Process[] p = Process.GetProcessesByName(procname);
            // Ends every running process with that name, including ones this class did not start.
            foreach (var cp in p)
                cp.Kill();
        }

        /// <summary>   
        /// 运行批处理   
        /// </summary>   
        /// <param name="filename"></param>   
        public static void RunBatchFile(string filename)
        {   //隐藏执行   
            WinExec(filename, 0);
        }

        /// <summary>   
        /// 执行批处理命令   
        /// </summary>   
        public static void RunBatchCmd(string cmdstr)
        {   //隐藏执行   
            // "/c" makes cmd run the given command string and then close.
            WinExec("cmd.exe /c " + cmdstr, 0);
        }
        public static void OpenBrowser(string url)
        {   //调用默认浏览器   
            // The URL is passed to Process.Start as the file to open, leaving the shell to choose
            // the program that handles it.
            Process.Start(url);
        }
    }
}
