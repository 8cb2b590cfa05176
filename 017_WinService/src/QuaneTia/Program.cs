/*
 * Runs a single-instance, administrator-only host process that first frees local port 51617 and
 * then starts a WebSocket service, an HTTP server on 51617 and the FaPiaoService HTTP service.
 * Main takes a named mutex and checks the Administrator role before calling closeall and then run.
 * closeall shells out to netstat through cmd, picks the PID of the process listening on 51617 and
 * passes it to kill, which ends that process tree through WMI. run also handles the "upgrade" and
 * "Install" arguments, then blocks the main thread on ServerManualResetEvent so the started
 * services keep running.
 */
using QuaneTia;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace QuaneTia
{
    class Program
    {
        private static WinService.SettingAdmin setadm = new WinService.SettingAdmin();

        /// <summary>
        /// Null until run creates it unsignalled just before waiting on it; the main thread stays
        /// blocked in run until it is set.
        /// </summary>
        public static ManualResetEvent ServerManualResetEvent;
        [STAThread]
        static void Main(string[] args)
        {
            WinService.LogHelper.WriteLine("open");

            bool createNew = false;
            string mutexName = "{A0F72757-903C-406a-90D2-31EFAE706410}";
            // initiallyOwned is true; createNew comes back false when the name already exists,
            // which Main treats as another instance already running.
            System.Threading.Mutex mutex = new System.Threading.Mutex(true, mutexName, out createNew);
            //检查当前用户是否为Administrator
            System.Security.Principal.WindowsIdentity id = System.Security.Principal.WindowsIdentity.GetCurrent();
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(id);
            // A non-administrator logs and calls Application.Exit; no message loop is running, so
            // Main simply reaches its end and the process exits.
            if (principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
            {
                if (!createNew)
                {
                    WinService.LogHelper.WriteLine("程序已经启动！");
                    System.Windows.Forms.Application.Exit();
                }
                else { //正常启动，关闭51617占用进程
                    closeall();
                    run();

                }
            }
            else
            {
                 WinService.LogHelper.WriteLine("需管理员权限启动");
                System.Windows.Forms.Application.Exit();
            }
            // Keeps the mutex referenced until here, so it cannot be collected (releasing the
            // name) while run is blocked; this line is reached only after run returns.
            GC.KeepAlive(mutex);


        }
        private static void closeall()
        {
            WinService.LogHelper.WriteLine("closeall");
            // findstr keeps only lines containing "51617", so remote-port matches and other
            // columns can appear too, hence the filtering below.
            string res = cmd("netstat -aon|findstr \"51617\"");
          
            // The first four captured lines are skipped below, so output with fewer than five
            // lines is treated as having no listener; cmd returning "" on failure also lands here.
            if (res.ToUpper().Split('\n').Length < 5)
                return;
            // The trailing space in ":51617 " keeps a local port such as :516170 from matching;
            // only the first LISTENING line is used.
            res = res.ToUpper().Split('\n').Skip(4).FirstOrDefault(r => r.Contains("LISTENING") && r.Contains(":51617 ")) ?? "";
            if (res.Contains("LISTENING") && res.Split('G').Length > 1)
            {
                string fatherp = res.Split('G')[1].Trim();
                WinService.LogHelper.WriteLine("fatherp：" + fatherp);
                kill(fatherp);
            }
        }
        private static void kill(string fatherp)
        {
            fatherp = fatherp.Trim();
            int a;
            // A PID that does not parse as an integer is ignored without logging.
            if (Int32.TryParse(fatherp, out a))
            {
                KillProcessAndChildren(a);
            }
        }
        private static void kill2(string[] ProcessId)
        {
            foreach (string pid in ProcessId)
            {
                kill(pid);
                WinService.LogHelper.WriteLine("kill：" + pid);
            }
        }
        /// <summary>
        /// Runs one command line through cmd.exe by writing it to redirected stdin with "
        /// &amp;exit" appended, so the shell ends after the command and ReadToEnd can finish. The
        /// returned text is everything cmd wrote to stdout; any exception is logged and "" is
        /// returned. Standard error is redirected but not read.
        /// </summary>
        private static string cmd(string str)
        {
            try
            {
                //1.建立cmd进程
                Process p = new Process();
                //2.设置该进程的开始信息
                //设置开始进程的可执行文件
                p.StartInfo.FileName = "C:\\Windows\\System32\\cmd.exe";
                //设置为不使用操作系统外壳程序来启动进程
                p.StartInfo.UseShellExecute = false;
                //设置为重定向基准流输入与输出。使用ProcessStartInfo指定一个输入文件与重定向流。
                p.StartInfo.RedirectStandardInput = true;
                //设置为重定向基准流
                p.StartInfo.RedirectStandardOutput = true;
                //设置为重定向错误消息。
                p.StartInfo.RedirectStandardError = true;
                //不创建dos命令控制台窗口
                p.StartInfo.CreateNoWindow = true;
                //3.启动进程
                p.Start();
                //4.修改dos命令控制信息
                p.StandardInput.WriteLine(str + " &exit");
                //5.刷新输入流
                p.StandardInput.AutoFlush = true;
                //6将结果输出给输出流
                //获取cmd窗口的输出信息。
                string output = p.StandardOutput.ReadToEnd();
                // Output is read to the end before waiting, so the child cannot stall on a full
                // output pipe while this thread waits for it to exit.
                p.WaitForExit();
                //7.关闭进程，否则卡进城  
                p.Close();
                return output;
            }
            catch (Exception e)
            {
                WinService.LogHelper.WriteLine(e.ToString());
                return "";
            }

        }

        /// <summary>
        /// Depth-first: asks WMI for processes whose ParentProcessID is pid, recurses into each,
        /// and only then kills pid, so descendants are ended before their parent.
        /// </summary>
        public static void KillProcessAndChildren(int pid)
        {

            try
            {
                using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + pid))
                using (System.Management.ManagementObjectCollection moc = searcher.Get())
                foreach (System.Management.ManagementObject mo in moc)
                {
                    KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));
                }
                try
                {
                    // GetProcessById throws ArgumentException when no process has that id, which
                    // is logged and skipped; other failures reach the outer catch and are logged.
                    using (Process proc = Process.GetProcessById(pid))
                    {
                        Console.WriteLine(pid);
                        proc.Kill();
                    }
                }
                catch (ArgumentException e)
                {
                    // Process already exited.
                    WinService.LogHelper.WriteLine(e.ToString());
                }
            }
            catch (Exception e)
            {
                WinService.LogHelper.WriteLine(e.ToString());
            }

        }

        private static Action bw;
        private static void run()
        {
            WinService.LogHelper.WriteLine("run");
            bool  upgrade = false;
            // GetCommandLineArgs includes the executable path at index 0, so index 1 is the first
            // real argument.
            List<string> newargs = new List<string>(Environment.GetCommandLineArgs());
            if (newargs.Count() > 1)
            {
                if (newargs[1] == "upgrade")
                {
                    upgrade = true;
                    // Removing "upgrade" shifts the next argument to index 1, e.g. "exe upgrade
                    // Install" becomes [exe, Install] and takes the install branch below.
                    newargs.Remove("upgrade");
                }

            }
            //service安装，初始化程序
            if (newargs.Count() > 1)
            {
                if (newargs[1] == "Install")
                {
                    int circletimes = 0;
                    // Up to six attempts, each loading the service from the base directory and
                    // sleeping 3 seconds, stopping early once "SoldeRioService" is found, so at
                    // most about 18 seconds.
                    while (!WinService.ProcHelper.AppExists2("SoldeRioService") && circletimes < 6)
                    {
                        AppUpgradeFrm.Utils.ServiceAdmin.Service_Load(AppDomain.CurrentDomain.BaseDirectory);
                        System.Threading.Thread.Sleep(3000);
                        circletimes++;
                    }

                    // Install mode returns without starting any server, so Main ends and the
                    // process exits.
                    return;
                }
            }

            // clearRunState receives the upgrade flag; any exception from it is swallowed without
            // logging.
            try
            {
                //清空标识
                WinService.Funs.clearRunState(upgrade);
            }
            catch
            {
            }
            WinService.LogHelper.WriteLine("clearRunState");
            // A WebSocket start failure is only logged; startup continues with the other services.
            try { WinService.WebSocketService.StartWebSocketService(); } catch (Exception ex) { WinService.LogHelper.WriteLine(ex.ToString()); }
            // The HTTP server on 51617, the port closeall cleared, is started on a Task so this
            // thread can go on; its instance is stored in PublicVar.httpServer and its exceptions
            // are logged inside the task.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    WinService.PublicVar.httpServer = new WinService.MyHttpServer(51617);
                    WinService.PublicVar.httpServer.listen();
                }
                catch (Exception ex)
                {
                    WinService.LogHelper.WriteLine(ex.ToString());
                }
            });
            try
            {
                WinService.LogHelper.WriteLine("准备打开FaPiaoService");
                FaPiaoService.Service.StartHttpService();
            }
            catch (Exception ex)
            {
                WinService.LogHelper.WriteLine("打开FaPiaoService失败");
                WinService.LogHelper.WriteLine(ex.ToString());
            }

            ServerManualResetEvent = new ManualResetEvent(false);
            // Blocks run, and so Main, until the event is set.
            ServerManualResetEvent.WaitOne();
        }
    }
}
