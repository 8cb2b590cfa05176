/*
 * Uninstalls a local background service and its helper processes. Main checks for administrator
 * rights and either calls run directly or relaunches the same executable with the runas verb so
 * UAC can elevate it. run works through a fixed order of steps: it asks the service over local
 * HTTP to close, kills whatever still listens on its port along with that process's descendants,
 * kills a list of related processes by name, removes the Windows service, two registry trees and
 * the startup entry, and finally deletes the start-menu uninstall shortcut. Most steps have their
 * own try/catch and write to LogHelper, so a failure in one step is recorded and the later steps
 * still run.
 */
using AppUpgradeFrm.Utils;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.ServiceProcess;
using System.Windows.Forms;

namespace UninstallSoldeRioServer
{
    class Program
    {
        static void Main(string[] args)
        {
            // The identity is used only for the role check below.
            var current = WindowsIdentity.GetCurrent();
            Application.EnableVisualStyles();
            //判断当前登录用户是否为管理员  
            WindowsPrincipal wp = new WindowsPrincipal(current);
            // The elevated copy started by the else branch passes this check and goes straight to
            // run.
            if (wp.IsInRole(WindowsBuiltInRole.Administrator))
            {
                //如果是管理员，则直接运行  
                run();
            }
            else
            {

                ProcessStartInfo processInfo = new ProcessStartInfo();

                //设定程序名  
                processInfo.FileName = Application.ExecutablePath;

                // The original arguments are joined with single spaces and handed to the
                // relaunched copy.
                processInfo.Arguments = string.Join(" ", args);
                //设置启动动作,确保以管理员身份运行  
                processInfo.Verb = "runas";
                //如果不是管理员，则启动UAC  
                try
                {
                    System.Diagnostics.Process.Start(processInfo);
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                }
                //退出  
                Application.Exit();
            }
            
        }


        private static void run()
        {
            // The folder holding this executable, passed to ServiceAdmin.UninstallService below.
            string appPath = AppDomain.CurrentDomain.BaseDirectory;
            string[] argv = Environment.GetCommandLineArgs();

            try
            {
                LogHelper.WriteLine("开始卸载");
                #region 杀进程
                #region 调用接口关闭HBAServer
                try
                {
                    // Asks the running service to shut itself down through its local HTTP
                    // endpoint. If nothing answers, the exception is logged and the uninstall
                    // continues.
                    HttpHelper.HttpGet("http://127.0.0.1:51617/?func=close");
                    // The two-second pause gives the service time to exit before the port-based
                    // and name-based kills that follow.
                    System.Threading.Thread.Sleep(2000);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                }
                #endregion
                LogHelper.WriteLine("func=close执行完成");
                try
                {
                    // Kills the process still listening on the service's port, together with its
                    // children. Exceptions here are logged.
                    closeall();
                }
                catch(Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                }
                LogHelper.WriteLine("closeall()执行完成");
                try
                {
                    #region 关闭HBA进程
                    LogHelper.WriteLine("QuaneTia执行开始");
                    // Each name is checked first, so ProcHelper.Kill is called only when at least
                    // one process with that name exists. All the checks share one try block, so an
                    // exception stops the remaining kills.
                    if (Process.GetProcessesByName("QuaneTia").ToList().Count > 0)
                        ProcHelper.Kill("QuaneTia");
                    LogHelper.WriteLine("QuaneTia执行完成");

                    if (Process.GetProcessesByName("SoldeRioServer").ToList().Count > 0)
                        ProcHelper.Kill("SoldeRioServer");
                    LogHelper.WriteLine("SoldeRioServer执行完成");

                    if (Process.GetProcessesByName("IxmeLio").ToList().Count > 0)
                        ProcHelper.Kill("IxmeLio");
                    LogHelper.WriteLine("IxmeLio执行完成");

                    if (Process.GetProcessesByName("DeviceMonitor").ToList().Count > 0)
                        ProcHelper.Kill("DeviceMonitor");
                    LogHelper.WriteLine("DeviceMonitor执行完成");

                    if (Process.GetProcessesByName("DeviceMonitorKeep").ToList().Count > 0)
                        ProcHelper.Kill("DeviceMonitorKeep");
                    LogHelper.WriteLine("DeviceMonitorKeep执行完成");

                    if (Process.GetProcessesByName("ProDownload").ToList().Count > 0)
                        ProcHelper.Kill("ProDownload");
                    LogHelper.WriteLine("ProDownload执行完成");

                    if (Process.GetProcessesByName("C51InvoiceAssist").ToList().Count > 0)
                        ProcHelper.Kill("C51InvoiceAssist");
                    LogHelper.WriteLine("C51InvoiceAssist执行完成");

                    if (Process.GetProcessesByName("Assist").ToList().Count > 0)
                        ProcHelper.Kill("Assist");
                    LogHelper.WriteLine("Assist执行完成");

                    if (Process.GetProcessesByName("server_main").ToList().Count > 0)
                        ProcHelper.Kill("server_main");
                    LogHelper.WriteLine("server_main执行完成");

                    if (Process.GetProcessesByName("JSPTool").ToList().Count > 0)
                        ProcHelper.Kill("JSPTool");
                    LogHelper.WriteLine("JSPTool执行完成");
                    #endregion
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                }
                LogHelper.WriteLine("taskkill执行完成");
                #endregion


                #region 卸载服务
                try
                {
                    // Removes the Windows service, passing this program's folder.
                    ServiceAdmin.UninstallService(appPath);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                }
                LogHelper.WriteLine("删除服务执行完成");
                #endregion


                #region 删除安装配置表
                string subKeyName = @"Software\Alritec\AlritecService";
                try
                {
                    using (Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKeyName, true)) { }
                    // With the second argument true, DeleteSubKeyTree throws when the key is
                    // absent. On a repeat uninstall that exception is logged here.
                    Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(subKeyName, true);//删除键对应的子项
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                }
                LogHelper.WriteLine("删除安装配置表,执行完成");
                #endregion



                #region 删除网页重启调用
                try
                {
                    using (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("QuaneTia", true)) { }

                    // Removes the HKEY_CLASSES_ROOT key of that name with all of its subkeys.
                    Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("QuaneTia", true);//删除键对应的子项
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                }
                LogHelper.WriteLine("删除网页重启调用,执行完成");
                #endregion



                #region 删除开机启动项
                try
                {
                    SettingAdmin admin = new SettingAdmin();
                    // Passes the startup entry name with an empty value and true to
                    // SettingAdmin.WriteSettingRun to clear the startup entry.
                    admin.WriteSettingRun("QuaneTia", "", true);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                }
                LogHelper.WriteLine("删除开机启动项,执行完成");
                #endregion




            }
            catch (Exception ex)
            {
                // Catches anything the inner steps let through, so the shortcut removal below
                // still runs.
                LogHelper.WriteLine(ex.ToString());
            }



            #region 删除卸载文件
            try
            {

                // The folder ends in a backslash and the file name below starts with one, so the
                // joined path has a doubled separator.
                string mypath = @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs\365基础服务\";

                // The file is deleted only when the shortcut exists, so a missing shortcut is not
                // an error.
                if (File.Exists(mypath + "\\卸载365基础服务.lnk"))
                {
                    File.Delete(mypath + "\\卸载365基础服务.lnk");
                }
                LogHelper.WriteLine("删除卸载文件,执行完成");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
            }
            #endregion

        }

        private static void deleteDir(string path)
        {
            try
            {
                //如果存在路径为path的文件夹
                if (Directory.Exists(path))
                {
                    // The recursive delete removes the folder and all its contents. Any failure is
                    // silently ignored.
                    Directory.Delete(path, true);
                    //清空文件夹
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Runs a command through cmd /c and returns its standard output. Returns null if starting
        /// the process fails.
        /// </summary>
        public static string RunCmd(string command)
        {
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = "cmd.exe";                 // 以Cmd 开始
                p.StartInfo.Arguments = "/c " + command;          // "/c"  参数：表示执行完命令后马上退出
                p.StartInfo.UseShellExecute = false;              // 不使用系统外壳程序启动
                p.StartInfo.RedirectStandardInput = true;         // 重定向输入
                p.StartInfo.RedirectStandardOutput = true;        // 重定向输出
                p.StartInfo.RedirectStandardError = true;         // 重定向错误输出
                p.StartInfo.CreateNoWindow = true;                // 设置不显示窗口
                p.Start();                                        // 启动程序
                LogHelper.WriteLine(command + "执行完成");
                // ReadToEnd returns once cmd closes its output. The log line above is written
                // before that point.
                return p.StandardOutput.ReadToEnd();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the process listening on the service's port by parsing netstat output, then kills
        /// it with its descendants.
        /// </summary>
        private static void closeall()
        {
            string puid = cmd("netstat -aon|findstr \"51617\"");//得到当前进程
            LogHelper.WriteLine("puid：" + puid);
            // An empty string from cmd on failure splits into one element and returns here. Fewer
            // than five lines counts as no match; otherwise the netstat rows from element 4 on
            // are searched for the one listening on the port.
            if (puid.ToUpper().Split('\n').Length < 5)
                return;
            puid = puid.ToUpper().Split('\n').Skip(4).FirstOrDefault(r => r.Contains("LISTENING") && r.Contains(":51617 ")) ?? "";
            string fatherp;//父进程
            if (puid.Contains("LISTENING") && puid.Split('G').Length > 1)
            {
                fatherp = puid.Split('G')[1].Trim();
                LogHelper.WriteLine("fatherp：" + fatherp);
                kill(fatherp);
            }
        }
        private static void kill(string fatherp)
        {
            // Text that is not a whole integer is ignored, so nothing is killed.
            fatherp = fatherp.Trim();
            int pid;
            if (int.TryParse(fatherp,out pid))
            {
                KillProcessAndChildren(pid);
            }
        }

        /// <summary>
        /// Kills each PID string in turn with its descendants. Every entry is logged, whether or
        /// not it parsed.
        /// </summary>
        private static void kill2(string[] ProcessId)
        {
            foreach (var item in ProcessId)
            {
                kill(item);
                LogHelper.WriteLine("kill：" + item); 
            }
        }
        /// <summary>
        /// Starts an interactive cmd and writes the command followed by "&amp;exit" so the shell
        /// quits afterwards. Returns everything cmd printed, including its echoed prompt and
        /// command; a failure is logged and returns an empty string.
        /// </summary>
        private static string cmd(string str)
        {
            try
            {
                //新建进程，cmd.exe里面执行内容
                Process p = new Process();
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;    //是否使用操作系统shell启动
                p.StartInfo.RedirectStandardInput = true;//接受来自调用程序的输入信息
                p.StartInfo.RedirectStandardOutput = true;//由调用程序获取输出信息
                p.StartInfo.RedirectStandardError = true;//重定向标准错误输出
                p.StartInfo.CreateNoWindow = true;//不显示程序窗口
                p.Start();//启动程序

                //向cmd窗口写入命令
                p.StandardInput.WriteLine(str + " &exit");


                p.StandardInput.AutoFlush = true;
                //获取cmd窗口的输出信息
                string output = p.StandardOutput.ReadToEnd();

                // ReadToEnd above already waited for cmd to close its output, so this only
                // collects the exit.
                p.WaitForExit();//等待程序执行完退出进程
                p.Close();
                return output;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Kills depth-first using WMI: every process whose parent is pid is handled recursively
        /// before pid itself is killed.
        /// </summary>
        public static void KillProcessAndChildren(int pid)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + pid))
            using (ManagementObjectCollection moc = searcher.Get())
            {
                foreach (ManagementObject mo in moc)
                {
                    // Each child's ProcessID is converted to int and becomes the pid of a nested call,
                    // so the whole process tree under the original pid is walked.
                    KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));
                }
            }
            try
            {
                // If the process has already gone, GetProcessById throws ArgumentException, which
                // is only logged. Other exceptions from Kill, such as access being denied, are
                // logged too, so the rest of the tree is still handled.
                Process proc = Process.GetProcessById(pid);
                Console.WriteLine(pid);
                proc.Kill();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                // Process already exited.
            }
        }
    }
}
