/*
 * Wraps System.Diagnostics.Process and the WinExec call from kernel32 to start, wait on, detect
 * and stop external programs. StartProcess hands the started Process back, so the caller handles
 * and disposes it. RunSync blocks until the child exits. RunAsync returns at once and reports the
 * exit through an event. RunSync and RunAsync turn any start failure into false. The other methods
 * let exceptions from the process API reach the caller. The WinExec-based methods pass 0 as the
 * show flag, which is SW_HIDE, so the started program gets no visible window.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Saas_H5_Interface.Comm
{
    class ProcHelper
    {
        [DllImport("kernel32.dll")]
        public static extern int WinExec(string exeName, int operType);
        #region 进程辅助类
        /// <summary>
        /// 启动进程
        /// </summary>
        /// <param name="procName">启动的进程名字,如cmd,Notepad等</param>
        /// <param name="Params">启动进程参数</param>
        /// <returns></returns>
        public static Process StartProcess(string procName, string Params)
        {

            ProcessStartInfo proinfo = new ProcessStartInfo(procName, Params);
            //------------------------设置启动参数		--------------------------

            proinfo.CreateNoWindow = true; //不启动新窗口
            // CreateNoWindow only takes effect when UseShellExecute is false, and this also means
            // procName must be an executable, not a document or url.
            proinfo.UseShellExecute = false; // 不使用系统外壳程序启动进程

            Process pro = new Process();
            pro.StartInfo = proinfo;
            pro.Start();
            return pro;
        }

        /// <summary>
        /// 同步运行
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="argument"></param>
        /// <returns>true成功，false失败</returns>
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
                    // Blocks the calling thread with no timeout; true is returned whatever exit
                    // code the child reports.
                    p.WaitForExit();
                }
                return true;
            }
            catch (Exception)
            {
                // Reached when the file cannot be found or started, for example a wrong path.
                return false;
            }
        }

        /// <summary>
        /// 异步运行
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="argument"></param>
        /// <param name="ehandler"></param>
        /// <returns>true成功，false失败</returns>
        public static bool RunAsync(string filename, string argument, EventHandler ehandler)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(filename, argument);
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                startInfo.UseShellExecute = false;

                Process p = new Process();
                p.StartInfo = startInfo;
                // Exited only fires because EnableRaisingEvents is set; the handler runs on a
                // thread-pool thread, and the Process object is never disposed here.
                p.Exited += ehandler;
                p.EnableRaisingEvents = true;
                p.Start();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 检查程序是否已经存在
        /// </summary>
        /// <param name="procname"></param>
        /// <returns>true存在，false不存在</returns>
        public static bool AppExists(string procname)
        {
            // Matches by process name without the .exe extension, so "notepad" finds notepad.exe;
            // an empty result means not running.
            Process[] procs = Process.GetProcessesByName(procname);

            return procs.Length > 0;
        }

        /// <summary>
        /// 结束程序
        /// </summary>
        /// <param name="procname"></param>
        public static void Kill(string procname)
        {
            Process[] procs = Process.GetProcessesByName(procname);
            foreach (Process p in procs)
            {
                // Kills every matching instance; an instance that has already exited or is denied
                // access throws out of the loop, leaving the rest untouched.
                p.Kill();
            }
        }

        /// <summary>
        /// 运行批处理
        /// </summary>
        /// <param name="filename"></param>
        public static void RunBatchFile(string filename)
        {
            // WinExec's return value is dropped, so a failed start goes unnoticed.
            WinExec(filename, 0);
        }

        public static void RunBatchCmd(string cmdstr)
        {
            // The /c switch makes cmd.exe run the command string and then exit.
            WinExec("cmd.exe /c " + cmdstr, 0);
        }
        /// <summary>
        /// 打开浏览器并跳转到特定的url
        /// </summary>
        /// <param name="url"></param>
        public static void OpenBrowser(string url)
        {
            // A single-string Process.Start hands the url to the shell, which opens it with the
            // program registered for it.
            System.Diagnostics.Process.Start(url);
        }
        #endregion
    }
}
