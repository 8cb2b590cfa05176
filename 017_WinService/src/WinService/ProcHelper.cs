/*
 * Launches external programs three ways: directly with no window, through the shell while blocking
 * until exit, or through the shell with an exit callback. Other helpers find running processes by
 * name and end them, either in-process or with taskkill run by cmd.exe, whose standard output
 * RunCmd returns as text. PowerShell scripts run in a new in-process runspace, one pipeline per
 * call. The remaining helpers read the OS caption through WMI and collect .NET Framework version
 * strings from the registry. No state is shared between calls but the single-instance mutex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Threading;
using System.Runtime.InteropServices;
using System.Web;

namespace WinService
{
    /// <summary>
    /// 方法类
    /// </summary>
    class ProcHelper
    {

        #region 进程处理

        /// <summary>
        /// The second argument is the window show mode; callers here pass 0, so the started program
        /// shows no window, and the call returns without waiting.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int WinExec(String exeName, int operType);


        /// <summary>
        /// Starts procName directly, not through the shell, and returns the running Process without
        /// waiting; the caller decides whether to wait for it or dispose it.
        /// </summary>
        public static Process StartProcess(string procName,string Params)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(procName, Params);
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;

            Process p = new Process();
            p.StartInfo = startInfo;
            p.Start();

            return p;

            
        }


        /// <summary>
        /// Runs the program through the shell with a hidden window style and blocks until it exits.
        /// Any exception while starting or waiting gives false; otherwise the result is true
        /// whatever the exit code is.
        /// </summary>
        public static bool RunSyncNoWin(string filename, string argument)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(filename, argument);
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.CreateNoWindow = false;//判断是否加载窗口s

                startInfo.UseShellExecute = true;//启动外部程序
               

                using (var process = new Process())
                {
                process.StartInfo = startInfo;

                process.Start();
               
                
                process.WaitForExit();
                }

                

            }
            catch (Exception e) {
               
                
                return false; 
            
            }

            return true;
            
        }
        


        ///<summary>
        ///方法1：阻塞执行 Process类，无界面输出
        ///</summary>
        public static bool RunSync(string filename, string argument)
        {
            // Same as RunSyncNoWin but with a normal, visible window; true only means the process
            // started and ended, not that it succeeded.
            try
            {
                var startInfo = new ProcessStartInfo(filename, argument);
                startInfo.WindowStyle = ProcessWindowStyle.Normal;

                startInfo.UseShellExecute = true;
                using (var process = new Process())
                {
                process.StartInfo = startInfo;

                process.Start();
                process.WaitForExit();
                }
            }
            catch (Exception ex) { 
            
                return false;
            
            }
            
            return true;
            
        }

        /// <summary>
        /// Starts the program through the shell and returns at once; ehandler is called on another
        /// thread when the process exits. The result is false only if setup or start throws.
        /// </summary>
        public static bool RunAsync(string filename, string argument,EventHandler ehandler)
        {
            try
            {
                var startInfo = new ProcessStartInfo(filename, argument);
                startInfo.WindowStyle = ProcessWindowStyle.Normal;

                startInfo.UseShellExecute = true;
                var process = new Process();
                process.StartInfo = startInfo;

                process.Exited += ehandler;
                // Without this flag the Exited event is never raised, so ehandler would not run.
                process.EnableRaisingEvents = true;

                process.Start();
            }
            catch (Exception )
            {

                return false;

            }

            return true;
        }

        #endregion

        #region 进程重复开启控制

        /// <summary>
        /// 判断某个进程是否正在运行
        /// </summary>
        /// <param name="procname"></param>
        /// <returns></returns>
        public static bool AppExists(string procname)
        {
            // procname is matched without the extension, e.g. "notepad" rather than "notepad.exe";
            // true when at least one instance is found.
            Process[] instance = Process.GetProcessesByName(procname);
            return instance.Length > 0;
        }

        public static bool AppExists2(string procname)
        {

            // Gives the same result as AppExists.
            List<Process> processes = Process.GetProcessesByName(procname).ToList();
            return processes.Count > 0;

        }

        #endregion

        #region  进程终止管理

        public static void Kill(string procname)
        {

            // An exception from Kill, such as access denied or a process that already exited, ends
            // the loop and reaches the caller, so later processes are left running.
            Process[] processes = Process.GetProcessesByName(procname);
            foreach (Process p in processes)
            {
                p.Kill();
            }

        }

        public static void KillCMD(string procname)
        {

            // Quotes are stripped so the name stays one quoted argument, and null becomes empty;
            // e.g. my"app.exe becomes "myapp.exe". /f forces the end and /t also ends child
            // processes.
            RunCmd("taskkill /f /t /im \"" + (procname ?? "").Replace("\"", "") + "\"");
        }


        public static string RunCmd(string command)
        {
            Process p = new Process();
            p.StartInfo.FileName = "cmd.exe";  

            // /c makes cmd run the command and then exit, which lets ReadToEnd below finish.
            p.StartInfo.Arguments = "/c " + command;  

            p.StartInfo.UseShellExecute = false;  

            p.StartInfo.RedirectStandardInput = true; // 若此项为false, StandardOutput会一直被挂起  
            p.StartInfo.RedirectStandardOutput = true;  //重定向标准输出流

            p.StartInfo.RedirectStandardError = true;  
            p.StartInfo.CreateNoWindow = true;  
            p.Start();  
            p.BeginErrorReadLine();
            // ReadToEnd blocks until cmd closes its output, that is until the command ends;
            // standard error is read and dropped.
            return p.StandardOutput.ReadToEnd();    
        }


        public static string RunCmdShellbak(string command)
        {


            Process p = new Process();

            p.StartInfo.FileName = "powershell.exe"; //window里的命令窗口为cmd.exe ,unix为shell.exe

            // The text goes to powershell.exe as its raw arguments, so it must be a valid command
            // line such as "-Command Get-Date".
            p.StartInfo.Arguments = command;

            p.StartInfo.UseShellExecute = false;  //不使用操作系统外壳来启动进程

            p.StartInfo.RedirectStandardInput = true; // 若此项为false, StandardOutput会一直被挂起,从输入流重定向，一般和writeline命令配合使用实现交互输入
            p.StartInfo.RedirectStandardOutput = true;  //重定向标准输出流

            p.StartInfo.RedirectStandardError = true;   //重定向标准错误流,只会显示报错信息，正常信息无 
            p.StartInfo.CreateNoWindow = true;  //不显示新窗口
            
              
            p.Start();
            p.BeginErrorReadLine();

            return p.StandardOutput.ReadToEnd();



        }

        /// <summary>
        /// Appending Out-String turns the pipeline's objects into formatted text, so the result
        /// usually holds one string, returned with a line break added. Exceptions reach the caller.
        /// </summary>
        private static string RunScript(string scriptText)
        {
            
            Runspace MyRunSpace = RunspaceFactory.CreateRunspace();
            MyRunSpace.Open();
            Pipeline MyPipeLine = MyRunSpace.CreatePipeline();
            //初始化脚本
            MyPipeLine.Commands.AddScript(scriptText);
            MyPipeLine.Commands.Add("Out-String");

            // Invoke blocks until the script finishes; the runspace is closed only after that.
            Collection<PSObject> results = MyPipeLine.Invoke();
            MyRunSpace.Close();
            StringBuilder returnResults = new StringBuilder();
            foreach (PSObject result in results)
            {
               returnResults.AppendLine(result.ToString() );
            }
           

            return returnResults.ToString();
        }

        /// <summary>
        /// 执行script命令
        /// </summary>
        /// <param name="scripts"></param>
        public static void RunScript(List<string> scripts)
        {
            // All scripts go into one pipeline in one runspace, so they run in list order; their
            // output is discarded and any failure is only logged.
            try
            {
                Runspace MyRunSpace = RunspaceFactory.CreateRunspace();
                MyRunSpace.Open();
                Pipeline MyPipeLine = MyRunSpace.CreatePipeline();
                foreach (var scriptText in scripts)
                {
                    //初始化脚本
                    MyPipeLine.Commands.AddScript(scriptText);
                }
                Collection<PSObject> results = MyPipeLine.Invoke();

                MyRunSpace.Close();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("日志记录:执行ps命令异常：" + ex.Message);
            }
        }

        private static System.Threading.Mutex appMutex;
        public static bool AppRunMutex(string GuidApp)
        {
          

            bool createdNew = false;
            // createdNew is true only when this call created the named mutex, so false means a mutex
            // with GuidApp already exists, for example one made by another running instance.
            appMutex = new System.Threading.Mutex(true, GuidApp, out createdNew);
            return createdNew;
        }

        public static void RunBatchFile(string filename)
        {
            // Show mode 0 hides the window; the call does not wait, and the WinExec result is
            // ignored.
            ProcHelper.WinExec(filename, 0);


        }


        public static void RunBatchCmd(string cmdstr)
        {
            // Runs cmdstr through cmd.exe /c with a hidden window and returns without waiting.
            ProcHelper.WinExec("cmd.exe /c "+cmdstr, 0);


        }

        //默认浏览器打开网上验票地址
        public static void OpenBrowser(string url)
        {

            // On .NET Framework this goes through the shell, so a URL opens in the default
            // browser.
            System.Diagnostics.Process.Start(url);


        }        

        public static void KillInvoiceTools()
        {

            string[] ProcNames = { "C51CloudInvoiceProtect", "C51InvoiceAssist", "C51CloudInvoiceAdapter","Assist" };

            // Names are handled in list order; as in Kill, an exception from one Kill stops the
            // rest.
            foreach (var ProcName in ProcNames)
            {
                Process[] processes = Process.GetProcessesByName(ProcName);
                foreach (Process p in processes)
                {
                    p.Kill();
                }

            }

        }



        public static string GetOSName()
        {
            try
            {
                // The first WMI result's Caption is returned, e.g. "Microsoft Windows 10 Pro"; if
                // the query fails or yields nothing, "XP" is returned.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT Caption FROM Win32_OperatingSystem");
                foreach (ManagementObject os in searcher.Get())
                {
                    return os["Caption"] as string;
                }
            }
            catch
            {
                return "XP";
            }
            return "XP";
        }

        /// <summary>
        ///  获取net版本信息
        /// </summary>
        /// <param name="list"></param>
        public static void GetDotNetVersion(out List<string> list)
        {
            list = new List<string>();
            string Version = "0";
            // An empty machine name opens the local HKLM; each child of NDP whose name starts with
            // "v" is one installed framework line.
            using (Microsoft.Win32.RegistryKey baseKey = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, ""))
            using (Microsoft.Win32.RegistryKey localKey = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\"))
            {
                foreach (string subKeyName in localKey.GetSubKeyNames())
                {
                    // A subkey that fails to open or holds a non-string Version is skipped, and
                    // the remaining ones are still read.
                    try
                    {
                        if (subKeyName.StartsWith("v"))
                        {
                            using (Microsoft.Win32.RegistryKey key = localKey.OpenSubKey(subKeyName))
                            {
                                Version = (string)key.GetValue("Version", "");
                                if (!string.IsNullOrEmpty(Version))
                                {
                                    list.Add(Version);
                                }
                                else
                                {
                                    // Keys such as v4 keep Version in subkeys like Client and Full, so
                                    // both are added and the same version can appear twice.
                                    foreach (string childKeyName in key.GetSubKeyNames())
                                    {
                                        using (Microsoft.Win32.RegistryKey childKey = key.OpenSubKey(childKeyName))
                                        {
                                            Version = (string)childKey.GetValue("Version", "");
                                            if (!string.IsNullOrEmpty(Version))
                                            {
                                                list.Add(Version);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
        }
        #endregion

    }
}
