/*
 * Wraps starting, finding and ending processes. Some helpers start an executable directly with
 * shell execution off. Others go through the Win32 WinExec call with a hidden window. A named
 * mutex detects whether another instance is running. The synchronous and asynchronous runners show
 * launch failures in a message box instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Common
{
    class ProcHelper
    {
        [DllImport("kernel32.dll")]
        public static extern int WinExec(string exeName, int operType);

        /// <summary>  
        /// 启动一个进程 并且传入启动参数
        /// </summary>  
        /// <param name="procName">要启动进程名(含扩展名)</param>  
        /// <param name="Params">启动参数</param>  
        /// <returns>带Params参数的指定路径的(应用程序),返回Process对象</returns>  
        public static Process StartProcess(string procName,string Params)
        {
            // With UseShellExecute off, procName must name an executable file, not a document or
            // URL. The returned Process is left running and belongs to the caller.
            ProcessStartInfo StartInfo = new ProcessStartInfo(procName,Params);
            StartInfo.CreateNoWindow = true ;
            StartInfo.UseShellExecute = false ;
            Process proc = new Process() ;
            proc.StartInfo = StartInfo;
            proc.Start();
            return proc;
        }
        
        /// <summary> 
        /// 同步运行一个外部程序
        /// </summary> 
        /// <param name="filename">可执行文件路径</param> 
        /// <param name="argument">运行参数</param> 
        /// <returns>执行成功返回true，失败返回false</returns> 
        public static bool RunSync(string filename,string argument)
        {
              
           try
           {
              ProcessStartInfo info = new ProcessStartInfo(filename,argument);
              info.WindowStyle=ProcessWindowStyle.Normal;
              info.UseShellExecute=false;
              using (Process proc= new Process())
              {
              proc.StartInfo=info;
              proc.Start();
              // Blocks the calling thread until the child exits. True only means the child started
              // and finished, because the exit code is never read.
              proc.WaitForExit();    //等待进程结束
              }
            
              return true;
           }
           catch(Exception ex)
           {
               MessageBox.Show(ex.Message);
              return false;
           }
            
        
        }
        
               /// <summary> 
        /// 异程序
        /// </summary> 
        /// <param name="filename">可执行文件路径</param> 
        /// <param name="argument">运行参数</param> 
        /// <returns>执行成功返回true，失败返回false</returns> 
        public static bool RunAsync(string filename,string argument,EventHandler ehandler)
        {
              
           try
           {
              ProcessStartInfo info = new ProcessStartInfo(filename,argument);
              info.WindowStyle=ProcessWindowStyle.Normal;
			   info.UseShellExecute=false;
              Process proc= new Process();
              proc.StartInfo=info;
              proc.Exited+=ehandler;
              // Exited is raised only when EnableRaisingEvents is set. The method returns right
              // after Start, so ehandler runs later; a null handler just means no notification.
              proc.EnableRaisingEvents=true;
              proc.Start();
              return true;
           }
           catch(Exception ex)
           {
               MessageBox.Show(ex.Message);
              return false;
           }
            
        
        } 
        public static bool AppExists(string procname)
        {
            //获得当前正在运行的进程
            Process[] procList = Process.GetProcessesByName(procname);    
            // procname is the process name without the .exe extension, as GetProcessesByName
            // expects.
            return procList.Length>0;
        }
      
        public static void Kill(string procname)
        {
            Process[] procList = Process.GetProcessesByName(procname);
            foreach (Process proc in procList)
            {
                // Every process with that name is killed, including ones this client did not
                // start.
                proc.Kill();
            }
        }
        private static Mutex s_appMutex;

        public static bool AppRunMutex(string GuidApp)
        {
            bool newApp;
            // The mutex is requested as initially owned. newApp is false when another process
            // created a mutex with this name first, so callers can detect a second instance.
            Mutex MutexApp = new Mutex(true,GuidApp,out newApp);
            // Keeping the mutex in a static field keeps it referenced for the life of the process.
            s_appMutex = MutexApp;
            return newApp;
        }
        /// <summary>
        /// 运行批处理文件
        /// </summary>
        /// <param name="filename"></param>
        public  static void RunBatchFile(string filename)
        {

            // The second WinExec argument, 0, hides the window, and the call returns without
            // waiting.
            WinExec(filename,0);
 
        }
        /// <summary>
        /// 运行批处理命令
        /// </summary>
        /// <param name="cmdstr"></param>
        public static void RunBatchCmd(string cmdstr)
        {
            // cmd /c runs the command line and then closes the shell.
            WinExec("cmd.exe /c " + cmdstr,0);
        }
        /// <summary>
        /// 默认浏览器打开指定URL
        /// </summary>
        /// <param name="url"></param>
        public static void OpenBrowser(string url)
        {
            Process.Start(url);
        }
        

    }
}
