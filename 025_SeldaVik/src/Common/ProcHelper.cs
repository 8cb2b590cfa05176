/*
 * Static helpers for running external programs and managing processes. They can start a program
 * hidden, run one and wait for it to exit, or start one and get an exit callback; other helpers
 * run a batch file or command through WinExec, find or kill processes by name, and open a URL. The
 * only shared state is appMutex, set by AppRunMutex when this process is the first to create the
 * named mutex.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Common
{
    class ProcHelper
    {
        /// <summary>
        /// Keeps a reference to the owned single-instance mutex for the life of the process; it
        /// stays null in a second instance.
        /// </summary>
        private static Mutex appMutex;

        // 调用API函数
        [DllImport("kernel32.dll", EntryPoint = "WinExec")]
        public static extern int WinExec(string exeName, int operType);

        /// <summary>
        /// 执行程序,不显示窗口
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="Params"></param>
        /// <returns></returns>
        public static Process StartProcess(string procName, string Params)
        {
            ProcessStartInfo pi = new ProcessStartInfo(procName, Params);
            pi.CreateNoWindow = true;
            // CreateNoWindow only takes effect when UseShellExecute is false, which also means
            // procName must be an executable rather than a document opened by file association.
            pi.UseShellExecute = false;
            Process p = new Process();
            p.StartInfo = pi;
            p.Start();
            // The method does not wait, so the caller owns the returned Process and is responsible
            // for disposing it.
            return p;
        }

        /// <summary>
        /// 同步执行
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="argument"></param>
        /// <returns></returns>
        public static bool RunSync(string filename, string argument)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(filename, argument);
                psi.WindowStyle = ProcessWindowStyle.Normal;
                psi.UseShellExecute = false;
                using (Process p = new Process())
                {
                    p.StartInfo = psi;
                    p.Start();
                    // Blocks the calling thread until the child exits, so the UI freezes if this
                    // runs on it. The exit code is not read, so true only means the program
                    // started and ended.
                    p.WaitForExit();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any start failure, such as a missing file, is shown to the user and reported as
                // false instead of being thrown.
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 异步执行
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="argument"></param>
        /// <param name="ehandler"></param>
        /// <returns></returns>
        public static bool RunAsync(string filename, string argument, EventHandler ehandler)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(filename, argument);
                psi.WindowStyle = ProcessWindowStyle.Normal;
                psi.UseShellExecute = false;
                Process p = new Process();
                p.StartInfo = psi;
                p.Exited += ehandler;
                // Exited fires only when EnableRaisingEvents is true, and by default the handler
                // runs on a thread-pool thread, not the UI thread.
                p.EnableRaisingEvents = true;
                p.Start();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 判断程序是否运行
        /// </summary>
        /// <param name="procname"></param>
        /// <returns></returns>
        public static bool AppExists(string procname)
        {
            // GetProcessesByName expects the name without ".exe". No match gives an empty array
            // and returns false.
            Process[] arrProcess = Process.GetProcessesByName(procname);
            return arrProcess.Length > 0;
        }

        /// <summary>
        /// 停止程序
        /// </summary>
        /// <param name="procname"></param>
        public static void Kill(string procname)
        {
            Process[] arrProcess = Process.GetProcessesByName(procname);
            foreach (Process ps in arrProcess)
            {
                ps.Kill();
            }
        }

        /// <summary>
        /// 限制应用程序只运行一个实例
        /// </summary>
        /// <param name="GuidApp">表示使用这个系统环境的GUID</param>
        /// <returns>false如果程序已经运行</returns>
        public static bool AppRunMutex(string GuidApp)
        {
            bool firstRun = false;
            // When firstRun is true, this call created the mutex and the calling thread owns it.
            // When the name already exists, for example because an earlier instance is running,
            // firstRun is false, m is not kept and the method returns false.
            Mutex m = new Mutex(true, GuidApp, out firstRun);
            if (firstRun)
                appMutex = m;
            return firstRun;
        }

        ///    <summary>执行cmd的批处理命令文件    </summary>
        public static void RunBatchFile(string filename)
        {
            // The 0 passed to WinExec is SW_HIDE, so no window is shown. The return value is
            // ignored, and the call does not wait.
            WinExec(@filename, 0);
        }

        ///    <summary>执行cmd的Dos命令的字符串    </summary>
        public static void RunBatchCmd(string cmdstr)
        {
            // With "cmd.exe /c", the shell runs the given string and then exits.
            WinExec("cmd.exe /c " + cmdstr, 0);
        }

        /// <summary>
        /// 打开浏览器
        /// </summary>
        /// <param name="url"></param>
        public static void OpenBrowser(string url)
        {
            System.Diagnostics.Process.Start(url);
        }
    }
}
