using AppUpgradeFrm.Model;
using AppUpgradeFrm.Tips;
using AppUpgradeFrm.Utils;
using FaPiaoService.PellaTix.CommonBase.Config;
using IxmeLio;
using QuaneTia.Tips;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using System.Configuration.Install;
using System.Web;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;

namespace AppUpgradeFrm
{
    static class Program
    {
        /// <summary>
        /// Expected value of args[1] in every argument set passed to run (param2 is checked against
        /// args[2]); a mismatch on either shows the illegal-start tip and skips that set.
        /// </summary>
        private static string param1 = "749228EF34D9222D";
        private static string param2 = "0A24DED0F9DE94B2";
        /// <summary>
        /// Set to true only in run, after the services were closed for product YCSFW, and never
        /// reset here; once true, Main calls addUserUpInfo after that set and after every later
        /// one.
        /// </summary>
        private static bool YCSFWisUp = false;//出口云升级
        /// <summary>
        /// Folder of the running executable, which AppDomain reports with a trailing separator.
        /// </summary>
        public static string basePath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Because basePath ends with a separator, the first GetParent only drops that separator,
        /// so the result is two levels up: C:\A\B\C\D\ gives C:\A\B\. openHBWinSer, closeHBWinSer,
        /// KillC51 and replaceHBWinSer recompute the same root locally.
        /// </summary>
        public static string proPath = Directory.GetParent(Directory.GetParent(Directory.GetParent(basePath).FullName).FullName).FullName + @"\";
        /// <summary>
        /// Cache behind urlrepleas; it stays empty until the property is first read.
        /// </summary>
        public static string Urlrepleas = "";//下载地址
        /// <summary>
        /// Lazily reads the urlupdate key of section url in ProDownload.INI under proPath and
        /// caches it, so the file is read once per process as long as it yields a value.
        /// </summary>
        static public string urlrepleas//读ini的下载地址
        {
            get
            {
                if (string.IsNullOrEmpty(Urlrepleas))
                {
                    IniFile ini = new IniFile(proPath + "ProDownload.INI");
                    Urlrepleas = ini.ReadString("url", "urlupdate", "download.enuoyun.example");
                }
                // Falls back to the built-in host when the INI read still produced an empty value,
                // so callers never receive an empty host.
                if (string.IsNullOrEmpty(Urlrepleas))
                    Urlrepleas = "download.enuoyun.example";
                return Urlrepleas;
            }
        }
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            bool createdNew = false;
            string mutexName = "{0E2688EA-9226-42d0-9923-08E67D1CAB41}";  //系统唯一标识
            // The first instance creates and owns the named mutex; a second launch sees createdNew
            // false, logs and exits without touching any files or processes.
            Mutex mutex = new Mutex(true, mutexName, out createdNew);
            if (!createdNew)
            {
                LogHelper.WriteLine("程序已经启动！");
            }
            else
            {
                try
                {
                    //清理日志
                    LogHelper.deleteLogFile("*.txt");
                    // Clears old logs before this run; the .req and .resp files are the ones
                    // whetherUpgrade writes into the Log folder.
                    LogHelper.deleteLogFile("*.req");
                    LogHelper.deleteLogFile("*.resp");
                    // args[0] is the executable path, so a real argument starts at index 1.
                    string[] args = Environment.GetCommandLineArgs();
                    LogHelper.WriteLine(string.Join(" ", args));
                    string args1 = "";
                    string outmsg = "";
                    if (args.Count() > 1)
                    {                        
                        if (args[1].ToLower().Contains("quanetia"))
                        {
                            try
                            {
                                args[1] = args[1].ToLower().Replace("quanetia://", "").TrimEnd('/');
                                args[1] = System.Web.HttpUtility.UrlDecode(args[1]);
                                LogHelper.WriteLine(args[1]);
                                JObject js = JObject.Parse(args[1]);
                                // A missing upload key, or the value 0, selects the service-only
                                // path below. Any other value leaves outmsg empty, and args1 stays
                                // empty for rundll. A parse failure is logged and also leaves both
                                // empty.
                                outmsg = js["upload"] == null || js["upload"].ToString() == "0" ? "replaceHBWinSer" : "";
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLine(ex.ToString());
                            }
                        }
                        else
                        {
                            // Plain launch: args[1] goes to rundll, and an optional args[2] can
                            // request the service-only path.
                            args1 = args[1];
                            if (args.Count() > 2)
                                outmsg = args[2];
                        }
                    }
                    // Runs before either branch, so a staged service copy in the temp folder is
                    // applied even when no upgrade check follows.
                    replaceHBWinSer();//检测temp文件夹是否存在QuaneTia等内容，如果存在则替换
                    //OUTMSG替换BS服务
                    if (outmsg == "replaceHBWinSer")
                    {
                        // Service-only path: restart the background process and stop; no version
                        // check or download runs.
                        openHBWinSer();//开启QuaneTia
                        LogHelper.WriteLine("replaceHBWinSer");
                        return;
                    }

                    // rundll turns the first argument into a list of argument vectors; run reads
                    // indexes 1 to 4 of each, runProDown reads index 4.
                    List<string[]> listarg = UpdateService.Program.rundll(args1, proPath);

                    foreach (var ars in listarg)
                    {
                        // Sets are processed in order, and each may show a modal dialog, so a
                        // later set waits for the earlier one to finish.
                        run(ars);
                        if (YCSFWisUp)
                        {
                            addUserUpInfo();
                        }
                    }
                    // Restarts the background process that run may have closed for YCSFW;
                    // openHBWinSer starts nothing if QuaneTia is already running.
                    openHBWinSer();//开启QuaneTia
                    // Second pass starts the sets that run returned early on, now that the
                    // background process is back.
                    foreach (var ars in listarg)
                    {
                        runProDown(ars);//下载ProDownload
                    }
                }
                catch (Exception ex)
                {
                    // A failure anywhere above still ends with an attempt to restart the
                    // background process, so an aborted upgrade does not leave it stopped.
                    LogHelper.WriteLine(ex.ToString());
                    openHBWinSer();//开启QuaneTia
                }

            }
        }

        /// <summary>
        /// Handles only sets whose mainexe is YSPGJ or TeltavanDC, exactly the ones run returns
        /// early on; args[4] is decoded the same way in both methods.
        /// </summary>
        private static void runProDown(string[] args)
        {
            innerjs inner_js = JsonConvert.DeserializeObject<innerjs>(Base64Helper.Base64Decode(args[4]));
            if (string.IsNullOrEmpty(inner_js.path))
                return;
            if (inner_js.mainexe == "YSPGJ" || inner_js.mainexe == "TeltavanDC")
            {
                // Started on its own thread so Main is not blocked; the three empty strings are
                // passed unchanged to RunEXENoSync.
                Thread newTh = new Thread(() => UpdateService.Program.RunEXENoSync(inner_js.path, inner_js.mainexe, "", "", ""));
                newTh.Start();
            }
        }
        private static void run(string[] args)
        {
            // Fewer than four entries cannot carry the product data in args[3], so a tip is shown
            // and the set is skipped.
            if (args.Length < 4)
            {
                SingleLineTip.ShwoMessage("提示", "非法启动程序，系统将退出！", 1);
            }
            else
            {
                if (args[1] != param1 || args[2] != param2)
                {
                    SingleLineTip.ShwoMessage("提示", "非法启动程序，系统将退出！", 1);
                }
                else
                {
                    // args[3] has the form name,tax,area;base64. For P,T,A;B64, productName is P,
                    // taxNumber is T, areaNumber is A, and productArg is B64 decoded from Base64.
                    string[] tmparg = args[3].Split(';');
                    PublicVar.productName = tmparg[0].Split(',')[0];
                    LogHelper.WriteLine("1、" + PublicVar.productName);
                    PublicVar.taxNumber = tmparg[0].Split(',')[1];
                    LogHelper.WriteLine("2、" + PublicVar.taxNumber);
                    PublicVar.areaNumber = tmparg[0].Split(',')[2];
                    LogHelper.WriteLine("3、" + PublicVar.areaNumber);
                    PublicVar.productArg = Base64Helper.Base64Decode(tmparg[1]);
                    LogHelper.WriteLine("4、" + PublicVar.productArg);
                    LogHelper.WriteLine("1.02");
                    LogHelper.WriteLine("命令行：" + string.Join(" ", args));
                    string version = "";
                    bool readVersionInfo = false;
                    bool readUpgradeAddressInfo = false;                    
                    bool whetherUp = false;
                    // args[4] is Base64 text of an innerjs JSON object; keys it lacks keep the
                    // field defaults.
                    innerjs inner_js = Newtonsoft.Json.JsonConvert.DeserializeObject<innerjs>(Base64Helper.Base64Decode(args[4]));
                    if (string.IsNullOrEmpty(inner_js.path))
                        return;
                    // These two are started by runProDown after the background process is back,
                    // not upgraded here.
                    if (inner_js.mainexe == "YSPGJ" || inner_js.mainexe == "TeltavanDC")
                        return;
                    // PublicVar is filled from inner_js before the version and address files are
                    // read below.
                    PublicVar.inner_js = inner_js;
                    PublicVar.InitCPRootPath(inner_js);
                    // Each read failure ends this set without a dialog; the log holds the reason.
                    readVersionInfo = GetVersionIniInfo(out version);
                    if (!readVersionInfo)
                    {
                        return;
                    }
                    readUpgradeAddressInfo = GetUpgradeAddressIniInfo();
                    if (!readUpgradeAddressInfo)
                    {
                        return;
                    }
                    verinfoResp targetsoft = new verinfoResp();
                    // targetsoft receives the server's full entry list even when no entry
                    // qualifies, and the dialog later gets all of it.
                    whetherUp = whetherUpgrade(version,out targetsoft);
                    LogHelper.WriteLine("升级标志：" + whetherUp);
                    if (whetherUp)
                    {
                        try
                        {
                            // Checked before anything is stopped, so a busy server leaves every
                            // process running.
                            if (!getNetStatus())
                            {
                                LogHelper.WriteLine("服务器繁忙,升级中止");
                                return;
                            }

                            // For YCSFW the background process, service and helpers must be gone
                            // before upgrading; if closeHBWinSer cannot confirm that, the set ends
                            // before the main executable is killed.
                            if (PublicVar.productName == "YCSFW")
                            {
                                if (!closeHBWinSer())
                                {
                                    return;
                                }
                                YCSFWisUp = true;
                            }

                            //关闭主程序
                            if (!string.IsNullOrEmpty(inner_js.mainexe) && Path.GetFileName(inner_js.mainexe) != "" && !inner_js.upwait)
                            {
                                LogHelper.WriteLine("Kill：MainExeName" + inner_js.mainexe + "==" + Path.GetFileNameWithoutExtension(inner_js.mainexe));
                                ProcHelper.Kill2(Path.GetFileName(inner_js.mainexe));
                                LogHelper.WriteLine("Kill：MainExeName" + inner_js.mainexe + " ok");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLine(ex.ToString());
                        }
                        PublicVar.Version = version;
                        LogHelper.WriteLine("升级前本地版本号：" + PublicVar.Version);
                        // Reset before the dialog, so the wait below blocks until PublicVar.upOver
                        // is set to true again.
                        PublicVar.upOver = false;
                        foreach (Verinfo v in targetsoft.verinfo)
                        {
                            // Points each package URL at the host from ProDownload.INI; when the
                            // INI gives no value, the default host replaces itself and the URLs
                            // stay the same.
                            v.zip_url = v.zip_url.Replace("download.enuoyun.example", urlrepleas);
                        }
                        updatePackageTip updatePackage = updatePackageTip.GetInstance(targetsoft);
                        // The dialog starts minimized when uphide is false; with uphide true it
                        // keeps whatever window state the form sets.
                        if(!inner_js.uphide)                        
                            updatePackage.WindowState = FormWindowState.Minimized;
                        // Modal, so run does not continue until the dialog closes.
                        updatePackage.ShowDialog();
                        // Spins after the dialog returns until PublicVar.upOver is true.
                        while (!PublicVar.upOver) { }
                        // For CylaTix, sends runWatch open to the local HTTP endpoint, the
                        // counterpart of the close request in closeHBWinSer; any failure is
                        // ignored.
                        if (PublicVar.productName == "CylaTix")
                        {
                            try
                            {
                                HttpHelper.HttpGet($"http://127.0.0.1:51617/?func=close&data={{\"runWatch\":\"open\"}}");
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Posts the product id to the upgrade server. Returns true at the first entry that is
        /// newer than version, active, and released either for everyone, for this area or for this
        /// tax number.
        /// </summary>
        private static bool whetherUpgrade(string version, out verinfoResp outMsg)
        {
            string url, reqParam, resParam;
            bool ret = false;
            try
            {
                url = PublicVar.Upgrade_urlPath + "produce/UpGrade/selectUpGrade";
                verinfoReq req = new verinfoReq();
                req.cpId = PublicVar.productName;
                reqParam = JsonConvert.SerializeObject(req);
                resParam = HttpHelper.HttpPost(url, reqParam);

                // Request and response overwrite Log\version.req and Log\version.resp under
                // AppPath on each call; Main deletes them at the next start.
                System.IO.File.WriteAllText($"{PublicVar.AppPath}Log\\version.req", reqParam, Encoding.UTF8);
                System.IO.File.WriteAllText($"{PublicVar.AppPath}Log\\version.resp", resParam, Encoding.UTF8);


                outMsg = JsonConvert.DeserializeObject<verinfoResp>(resParam);

                LogHelper.WriteLine("1、" + outMsg.code + " 2、" + outMsg.cpmc + " 3、" + PublicVar.productName);
                // A reply naming another product counts as a server error and is shown to the user
                // below.
                if (outMsg.code == "200" && outMsg.cpmc == PublicVar.productName)
                {
                    ret = false;
                    for (int i = 0; i < outMsg.verinfo.Count; i++)
                    {
                        // Versions compare as decimal numbers, so verctrl 2.1 against a local 2.0
                        // is newer, and 2.0 is not. A value Double.Parse rejects throws, ending in
                        // the catch with false.
                        if (Double.Parse(outMsg.verinfo[i].verctrl) <= Double.Parse(version))
                        {
                            continue;
                        }
                        else
                        {
                            if (outMsg.verinfo[i].active == "0")
                            {
                                continue;
                            }
                            else
                            {
                                // allkey 1 releases the entry everywhere, with no area or tax
                                // check.
                                if (outMsg.verinfo[i].allkey == "1")
                                {//全国可用
                                    ret = true;
                                    break;
                                }
                                else if (outMsg.verinfo[i].dskey == "1" || outMsg.verinfo[i].shkey == "1")
                                {//市可用或税号可用
                                    // dskey takes precedence: when it is 1, the comma list dsvalue
                                    // is searched for areaNumber and shkey is ignored; otherwise
                                    // shvalue is searched for taxNumber. Example: dsvalue
                                    // 3201,3202 with areaNumber 3202 gives index 1, so the upgrade
                                    // applies.
                                    string[] containarg = (outMsg.verinfo[i].dskey == "1" ? outMsg.verinfo[i].dsvalue : outMsg.verinfo[i].shvalue).Split(',');
                                    string contain = Array.IndexOf(containarg, outMsg.verinfo[i].dskey == "1" ? PublicVar.areaNumber : PublicVar.taxNumber).ToString();
                                    // IndexOf returns -1 when no item matches exactly, so a
                                    // space-padded item such as " 3202" does not match.
                                    if (contain != "-1")
                                    {
                                        ret = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // false here means no entry qualified; outMsg still holds the parsed reply.
                    return ret;
                }
                else
                {
                    LogHelper.WriteLine("Program_whetherUpgrade:" + outMsg.msg);
                    // The server's own message is shown to the user as a tip.
                    SingleLineTip.ShwoMessage("提示", outMsg.msg, 1);
                    return false;
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("Program_whetherUpgrade:" + ex.ToString());
                // On any exception outMsg is null; run only reads targetsoft when the result is
                // true.
                outMsg = null;
                return false;
            }
        }

        /// <summary>
        /// 读取Version文件中的版本号
        /// </summary>
        /// <param name="version">返回的版本号</param>
        /// <returns></returns>
        private static bool GetVersionIniInfo(out string version)
        {
            // Cleared first, so the out value is empty on every failure path.
            version = "";
            try
            {
                version = PublicVar.ReadVersion();
                // An empty version counts as unreadable and stops the set.
                if (string.IsNullOrEmpty(version))
                {
                    LogHelper.WriteLine("Program_GetVersionIniInfo函数：Version配置信息不正确");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("Program_GetVersionIniInfo函数执行失败" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 读取配置文件URL
        /// </summary>
        /// <returns></returns>
        private static bool GetUpgradeAddressIniInfo()
        {
            // Reads four URLs from UpgradeAddress.INI in MainExePath into PublicVar fields; all
            // four must be non-empty for the set to continue.
            try
            {
                IniFileOpt iniFileOpt = new IniFileOpt();
                string path = PublicVar.MainExePath + @"\UpgradeAddress.INI";
                // Only a missing file shows a tip; empty values below are only logged.
                if (!System.IO.File.Exists(path))
                {
                    LogHelper.WriteLine("Program_GetUpgradeAddressIniInfo函数：没有找到UpgradeAddress配置文件");
                    SingleLineTip.ShwoMessage("提示", "没有找到UpgradeAddress配置文件！", 1);
                    return false;
                }
                iniFileOpt.GetIniConfig(path, "downLoad", "downLoadPath", out PublicVar.MIROVEL365Pro_urlPath);
                iniFileOpt.GetIniConfig(path, "downLoad", "downLoadPath2", out PublicVar.MIROVEL365Pro_urlPath2);
                iniFileOpt.GetIniConfig(path, "Upgrade", "urlPath", out PublicVar.Upgrade_urlPath);
                iniFileOpt.GetIniConfig(path, "UpgradeTool", "urlPath", out PublicVar.UpgradeTool_urlPath);
                if (string.IsNullOrEmpty(PublicVar.Upgrade_urlPath) || string.IsNullOrEmpty(PublicVar.UpgradeTool_urlPath) || string.IsNullOrEmpty(PublicVar.MIROVEL365Pro_urlPath) || string.IsNullOrEmpty(PublicVar.MIROVEL365Pro_urlPath2))
                {
                    LogHelper.WriteLine("Program_GetUpgradeAddressIniInfo函数：UpgradeAddress配置信息不正确");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("Program_GetUpgradeAddressIniInfo函数执行失败：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Starts QuaneTia.exe from the install root with the argument upgrade when no QuaneTia
        /// process is running. Returns true even when the file is absent, and false only when
        /// something throws.
        /// </summary>
        private static bool openHBWinSer()
        {
            try
            {
                string BasePath = AppDomain.CurrentDomain.BaseDirectory;
                string tmpPath = Directory.GetParent(Directory.GetParent(Directory.GetParent(BasePath).FullName).FullName).FullName + @"\";
                string winserpaht = tmpPath + "QuaneTia.exe";
                LogHelper.WriteLine(winserpaht);
                // These two checks only log; the service state does not affect whether QuaneTia is
                // started.
                if (ProcHelper.AppExists2("QuaneTia"))
                    LogHelper.WriteLine("have QuaneTia");
                if (ServiceAdmin.ServiceIsRunning())
                    LogHelper.WriteLine("have SoldeRioService");

                if (!ProcHelper.AppExists2("QuaneTia"))
                {
                    LogHelper.WriteLine("no_Service_run");
                    if (File.Exists(winserpaht))
                    {
                        LogHelper.WriteLine("open");
                        // Called with the argument upgrade; this method does not wait for or check
                        // the started process.
                        ProcHelper.RunAsync(winserpaht, "upgrade", null);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 关闭服务及相关后台进程，最多尝试6次
        /// </summary>
        /// <returns></returns>
        private static bool closeHBWinSer()
        {
            // Runs at most six passes while QuaneTia, ProDownload, AlritecBrowserC or the service
            // is still present, sleeping 500 ms after each, so about 3 s of waiting at most. Each
            // step has its own try, so one failure does not skip the rest.
            try
            {
                int trytimes = 0;
                while (trytimes < 6 && (ProcHelper.AppExists2("QuaneTia") || ProcHelper.AppExists2("ProDownload") || ServiceAdmin.ServiceIsRunning() || ProcHelper.AppExists2("AlritecBrowserC")))
                {
                    try
                    {                        
                        LogHelper.WriteLine("func=close&data={\"runWatch\":\"close\"}");
                        // First asks the background program over local HTTP to close its watch;
                        // errors are logged and the pass continues.
                        HttpHelper.HttpGet("http://127.0.0.1:51617/?func=close&data={\"runWatch\":\"close\"}");
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLine(ex.ToString());
                    }
                    try
                    {
                        LogHelper.WriteLine("Kill=>SoldeRioService");
                        // A running service is stopped and then unregistered with InstallUtil /u
                        // from the .NET 4 folder, using SoldeRioService.exe in the install root.
                        if (ServiceAdmin.ServiceIsRunning())
                        {
                            string BasePath = AppDomain.CurrentDomain.BaseDirectory;
                            string tmpPath = Directory.GetParent(Directory.GetParent(Directory.GetParent(BasePath).FullName).FullName).FullName + @"\";
                            ServiceAdmin.ServiceStop();
                            UpdateService.Program.RunCmd("%SystemRoot%\\Microsoft.NET\\Framework\\v4.0.30319\\InstallUtil.exe \"" + tmpPath + "SoldeRioService.exe\" /u");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLine(ex.ToString());
                    }
                    try
                    {
                        //QuaneTia进程kill                        
                        if (ProcHelper.AppExists2("QuaneTia"))
                        {
                            // Each process is killed directly, then taskkill /f is run for the
                            // same image name as a second attempt.
                            Process[] ps = Process.GetProcessesByName("QuaneTia");
                            foreach (var p in ps)
                            {
                                p.Kill();
                            }
                            UpdateService.Program.RunCmd("taskkill /im QuaneTia.exe /f");
                            LogHelper.WriteLine("taskkill /im QuaneTia.exe /f");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLine(ex.ToString());
                    }
                    try
                    {
                        //ProDownload进程kill  
                        if (ProcHelper.AppExists2("ProDownload"))
                        {
                            Process[] ps = Process.GetProcessesByName("ProDownload");
                            foreach (var p in ps)
                            {
                                p.Kill();
                            }
                            UpdateService.Program.RunCmd("taskkill /im ProDownload.exe /f");
                            LogHelper.WriteLine("taskkill /im ProDownload.exe /f");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLine(ex.ToString());
                    }
                    try
                    {
                        //AlritecBrowserC进程kill  
                        if (ProcHelper.AppExists2("AlritecBrowserC"))
                        {
                            Process[] ps = Process.GetProcessesByName("AlritecBrowserC");
                            foreach (var p in ps)
                            {
                                p.Kill();
                            }
                            UpdateService.Program.RunCmd("taskkill /im AlritecBrowserC.exe /f");
                            LogHelper.WriteLine("taskkill /im AlritecBrowserC.exe /f");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLine(ex.ToString());
                    }
					try
                    {
                        //JSPTool进程kill  
                        if (ProcHelper.AppExists2("JSPTool"))
                        {
                            Process[] ps = Process.GetProcessesByName("JSPTool");
                            foreach (var p in ps)
                            {
                                p.Kill();
                            }
                            UpdateService.Program.RunCmd("taskkill /im JSPTool.dll /f");
                            LogHelper.WriteLine("taskkill /im JSPTool.dll /f");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLine(ex.ToString());
                    }
                    // KillC51 runs on every pass, whatever the steps above did.
                    KillC51();
                    trytimes++;
                    System.Threading.Thread.Sleep(500);
                }
                // Only QuaneTia and the service decide success; ProDownload or AlritecBrowserC
                // still running after six passes do not fail the close.
                if (ProcHelper.AppExists2("QuaneTia") || ServiceAdmin.ServiceIsRunning())
                {
                    LogHelper.WriteLine("SoldeRioService和QuaneTia关闭失败");
                    return false;
                }
                return (!ProcHelper.AppExists2("QuaneTia") && !ServiceAdmin.ServiceIsRunning());
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                // After an unexpected error, success depends on QuaneTia alone.
                return !ProcHelper.AppExists2("QuaneTia");
            }
        }

        /// <summary>
        /// Kills processes with the four listed names only when their executable path contains the
        /// install root, so copies run from other folders are left alone.
        /// </summary>
        private static void KillC51()
        {
            try
            {
                string BasePath = AppDomain.CurrentDomain.BaseDirectory;
                string tmpPath =Directory.GetParent(Directory.GetParent(Directory.GetParent(BasePath).FullName).FullName).FullName;
                var names = new string[] {"C51CloudInvoiceProtect","C51InvoiceAssist","C51CloudInvoiceAdapter","Assist" };
                foreach (var name in names)
                {
                    try
                    {
                        Process[] ps = Process.GetProcessesByName(name);
                        foreach (var p in ps)
                        {
                            // Reading MainModule can throw for a process that exited or cannot be
                            // inspected; the catch below then skips the remaining processes of
                            // that name and moves to the next name.
                            if (p.MainModule.FileName.Contains(tmpPath))
                                p.Kill();
                        }
                    }
                    catch { }
                }
                LogHelper.WriteLine("KillC51=>over");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Applies a staged folder temp\365基础服务 under the install root: it closes the processes,
        /// copies the folder over the root, deletes it and reports the upgrade through
        /// addUserUpInfo.
        /// </summary>
        private static void replaceHBWinSer()
        {
            int i = 0;
            while (true)
            {
                try
                {
                    string BasePath = AppDomain.CurrentDomain.BaseDirectory;
                    string tmpPath = Directory.GetParent(Directory.GetParent(Directory.GetParent(BasePath).FullName).FullName).FullName;

                    //按下载包方式下的temp路径
                    string newWinSerPath = tmpPath + "\\temp" + "\\" + "365基础服务";
                    // If closeHBWinSer fails, nothing is copied and the loop ends, leaving the
                    // staged folder for the next start.
                    if (Directory.Exists(newWinSerPath))
                    {
                        //QuaneTia进程kill     
                        if (closeHBWinSer())
                        {
                            // A failed copy is retried after 1 s, with closeHBWinSer run again.
                            // Because i starts at 0, there are at most seven attempts before
                            // giving up with the staged folder kept.
                            if (!copyDirectory(newWinSerPath, tmpPath))
                            {
                                if (i < 6)
                                {
                                    i++;
                                    System.Threading.Thread.Sleep(1000);
                                    continue;
                                }
                                else
                                    break;
                            }
                            // Deleted only after a complete copy, so a partial copy is attempted
                            // again on a later start.
                            Directory.Delete(newWinSerPath, true);
                            LogHelper.WriteLine("替换完成");
                            addUserUpInfo();
                        }
                    }//遍历temp路径查找QuaneTia的新版本，并将新版本覆盖到目标路径                   
                }
                catch (Exception ex)
                {
                    // Exceptions, including those from Delete, share the same retry budget as copy
                    // failures.
                    LogHelper.WriteLine(ex.ToString());
                    if (i < 6)
                    {
                        i++;
                        System.Threading.Thread.Sleep(1000);
                        continue;
                    }
                }
                // Reached after success, when no staged folder exists, or when the retries are
                // used up.
                break;
            }
        }

        /// <summary>
        /// Copies one file, overwriting, after creating the target's folder; that folder is target
        /// with the source file name text removed.
        /// </summary>
        private static void CopyFileOnly(string souce, string target)
        {
            FileInfo fileInfo = new FileInfo(souce);
            string path = target.Replace(fileInfo.Name, "");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            fileInfo.CopyTo(target, true);
        }

        /// <summary>
        /// Copies the files of sPath into dPath, then maps each subdirectory by replacing the sPath
        /// text with dPath and recurses. Example: R\temp\X\lib copied to root R maps to R\lib. The
        /// first failed copy returns false and leaves what was already copied.
        /// </summary>
        private static bool copyDirectory(string sPath, string dPath)
        {
            string[] files = Directory.GetDirectories(sPath);
            if (!Directory.Exists(dPath))
            {
                Directory.CreateDirectory(dPath);
            }
            DirectoryInfo sDir = new DirectoryInfo(sPath);
            DirectoryInfo[] dirArr = sDir.GetDirectories();
            if (!CopyFile(sDir, dPath))
                return false;
            if (dirArr.Length > 0)
            {
                foreach (DirectoryInfo item in dirArr)
                {
                    string destName = item.FullName;
                    string desPath = destName.Replace(sPath, dPath);

                    if (!Directory.Exists(desPath))
                    {
                        Directory.CreateDirectory(desPath);
                    }
                    if (CopyFile(item, desPath))
                    {
                        if (!copyDirectory(destName, desPath))
                            return false;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Copies only the files directly inside path, overwriting. The first file that fails ends
        /// with false, and the earlier files stay copied.
        /// </summary>
        private static bool CopyFile(DirectoryInfo path, string desPath)
        {
            string curPath = path.FullName;
            FileInfo[] files = path.GetFiles();
            foreach (FileInfo item in files)
            {
                string destName = item.FullName;
                string destPath = destName.Replace(curPath, desPath);
                try
                {
                    item.CopyTo(destPath, true);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 获取操作系统名称
        /// </summary>
        /// <returns></returns>
        public static string GetOSName()
        {
            try
            {
                // Returns the Caption of the first Win32_OperatingSystem row from WMI; any error
                // or an empty result falls through to XP.
                using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("root\\CIMV2", "SELECT Caption FROM Win32_OperatingSystem"))
                using (System.Management.ManagementObjectCollection results = searcher.Get())
                foreach (var os in results)
                {
                    return os["Caption"] as string;
                }
            }
            catch
            {

            }
            return "XP";
        }

        /// <summary>
        /// 读取已安装的.NetVersion 版本
        /// </summary>
        /// <returns></returns>
        public static string GetDotNetVersion()
        {
            List<string> ret = new List<string>();
            string t = "0";
            // Opens HKLM of the local machine (empty machine name) and collects Version values
            // from NDP subkeys starting with v; a key without its own Version contributes those of
            // its subkeys, such as Client and Full.
            using (RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ""))
            using (RegistryKey ndpKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
            {
                foreach (String versionKeyName in ndpKey.GetSubKeyNames())
                {
                    try
                    {
                        if (versionKeyName.StartsWith("v"))
                        {
                            using (RegistryKey versionKey = ndpKey.OpenSubKey(versionKeyName))
                            {
                                //版本号
                                string name = (string)versionKey.GetValue("Version", "");
                                if (!string.IsNullOrEmpty(name))
                                {
                                    ret.Add(name);
                                    // A version key with its own Version value skips its subkeys.
                                    continue;
                                }

                                foreach (String subKeyName in versionKey.GetSubKeyNames())
                                {
                                    using (RegistryKey subKey = versionKey.OpenSubKey(subKeyName))
                                    {
                                        name = (string)subKey.GetValue("Version", "");
                                        if (!string.IsNullOrEmpty(name))
                                        {
                                            ret.Add(name);
                                        }
                                    }

                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
            // Joined with semicolons: keys giving a, then b and c, yield a;b;c. addUserUpInfo cuts
            // the result to 100 characters.
            return string.Join(";", ret.ToArray());
        }

        /// <summary>
        /// 查询网络状态
        /// </summary>
        /// <returns></returns>
        public static bool getNetStatus()
        {
            try
            {
                // An empty reply from the first host switches once to the alternate host, and a
                // second empty reply returns false. Any non-empty reply ends the loop, so it runs
                // at most twice.
                string url = $"http://jsyy.enuoyun.example/networkMonitorProject/netMonitor/getNetStatus";
                while (true)
                {
                    string res = "";
                    string message = "";
                    res = HttpHelper.HttpPost(url, "");
                    if (!string.IsNullOrEmpty(res))
                    {
                        IxmeLio.Model.getNetStatusRes cr = JsonConvert.DeserializeObject<IxmeLio.Model.getNetStatusRes>(res);
                        // Code 200 returns the server's data flag; any other code logs message and
                        // returns false.
                        if (cr.code == "200")
                        {
                            return cr.data;
                        }
                        message = cr.message;
                        LogHelper.WriteLine("getNetStatus=>" + message);
                        return false;
                    }
                    //连接异常
                    if (url.Contains("jsyy.enuoyun.example"))
                    {
                        url = url.Replace("jsyy.enuoyun.example", "www.enuoyun.example");
                    }
                    else
                    {
                        message = "网络异常;";
                        LogHelper.WriteLine("getNetStatus=>" + message);
                        return false;
                    }
                }
            }
            catch
            {
                // Exceptions, including a reply that is not valid JSON, give false.
                return false;
            }
        }

        public static bool addUserUpInfo()
        {
            // Reports this machine's OS name, its .NET versions, a persisted UUID and the ver
            // value from Version.INI to the upgrade server.
            try
            {
                string uuid=IxmeLio.SettingAdmin.ReadSetting("UUID", "");
                // A UUID is created once and stored in settings, then read back, so the value sent
                // is the stored one.
                if(string.IsNullOrEmpty(uuid))
                {
                    uuid = IxmeLio.UuidHelper.NewUuid().ToString();
                    IxmeLio.SettingAdmin.WriteSetting("UUID", uuid);
                    uuid = IxmeLio.SettingAdmin.ReadSetting("UUID", "");
                }
                IniFileOpt iniFileOpt = new IniFileOpt();
                // Upgrade_urlPath is read here when empty, so this also works when called from
                // replaceHBWinSer before run has loaded the address file.
                if (string.IsNullOrEmpty(PublicVar.Upgrade_urlPath))
                {
                    string path = PublicVar.MainExePath + @"\UpgradeAddress.INI";
                    iniFileOpt.GetIniConfig(path, "Upgrade", "urlPath", out PublicVar.Upgrade_urlPath);
                }
                string url = PublicVar.Upgrade_urlPath + "productUp/user/addUserUpInfo";
                string res = "";
                string message = "";
                IxmeLio.Model.upUserMsg upUserMsg = new IxmeLio.Model.upUserMsg();
                // The OS and .NET strings are cut to 100 characters each.
                upUserMsg.comsystem=Sub(GetOSName(),100);
                upUserMsg.netversion = Sub(GetDotNetVersion(),100);
                upUserMsg.userid = uuid;

                string versionIniPath = PublicVar.MainExePath + @"\Version.INI";
                iniFileOpt.GetIniConfig(versionIniPath, "sys", "ver", out upUserMsg.upversion);
                res = HttpHelper.HttpPost(url, JsonConvert.SerializeObject(upUserMsg));
                if (!string.IsNullOrEmpty(res))
                {
                    // Same reply shape as getNetStatus, but the error text comes from msg instead
                    // of message.
                    IxmeLio.Model.getNetStatusRes cr = JsonConvert.DeserializeObject<IxmeLio.Model.getNetStatusRes>(res);
                    if (cr.code == "200")
                    {
                        return cr.data;
                    }
                    message = cr.msg;
                    LogHelper.WriteLine("addUserUpInfo=>" + message);
                    return false;
                }
                message = "网络异常;";
                LogHelper.WriteLine("addUserUpInfo=>" + message);
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns at most the first i characters: Sub("abcdef", 3) gives abc, and shorter strings
        /// are returned as they are.
        /// </summary>
        private static string Sub(string t, int i)
        {
            return t.Length > i ? t.Substring(0, i) : t;
        }
    }

    /// <summary>
    /// Options deserialized from the Base64 JSON in args[4]; fields absent from the JSON keep these
    /// defaults.
    /// </summary>
    public class innerjs
    {
        /// <summary>
        /// An empty path makes both run and runProDown skip the set.
        /// </summary>
        public string path = "";
        public bool uphide = false;
        public bool runonupcomplete = false;
        /// <summary>
        /// Main executable file; YSPGJ or TeltavanDC route the set to runProDown instead of run,
        /// and any other value is killed by run before upgrading unless upwait is set.
        /// </summary>
        public string mainexe = "";
        /// <summary>
        /// Read by run: when true, the main executable keeps running while the upgrade dialog
        /// works.
        /// </summary>
        public bool upwait = false;  
    }    
}
