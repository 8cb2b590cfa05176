/*
 * Detects which USB device types are attached, checks whether each type's driver is installed, and
 * installs missing drivers from a local installer or a download, reporting a per-type status as
 * JSON. main merges the requested types with the ones EquipExist_exe finds, then runs one task per
 * type; each task goes through config and CheckEquipmentDriver, then either instll or
 * download_instll. Downloads keep running in the background after main returns. Their progress is
 * held in the static sb_state list, so a later call reports "40001" with the progress instead of
 * starting a second download. re_chinaTax is a separate entry point that restarts a Windows
 * service once per process.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Compress;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace FaPiaoService.PellaTix.ExternalUse
{
    class ZSInit
    {
        static string LogFileName = "ZSInit";


        /// <summary>
        /// Root for the installer paths built in config, which appends "temp\..." straight onto it.
        /// </summary>
        static string App_Path = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Hardware-ID prefixes that EquipExist_exe matches by substring against devcon output; the
        /// two F_HardSWUKey IDs are narrowed further into type "0" or "4" by USBSTOR status
        /// strings.
        /// </summary>
        const string F_HardSkp = @"USB\VID_1432&PID_07DC";
        const string F_HardUkey = @"USB\VID_1EA8&PID_C00D";
        const string F_HardUkey2 = @"USB\VID_1EA8&PID_D007";
        const string F_HardUkey_HengBao = @"USB\VID_14D6&PID_3002";//恒宝
        const string F_HardUkey_HaiTai = @"USB\VID_5448&PID_0004";//海泰
        const string F_HardSWUKey = @"USB\VID_101D&PID_0003";
        const string F_HardSWUKey1 = @"USB\VID_101D&PID_0005";
        /// <summary>
        /// Shared progress per type, from 0 to 1. Only these four types are tracked, so getPro
        /// returns 0 and setPro does nothing for any other sblx. Download threads write it and
        /// main's tasks read it without a lock.
        /// </summary>
        static List<state> sb_state = new List<state>() {
                            new state(){sblx="0"},
                            new state(){sblx="2"},
                            new state(){sblx="3"},
                            new state(){sblx="4"}
                        };
        /// <summary>
        /// Progress is not reset after a download finishes, so a later main call sees 1 and runs
        /// the driver check again.
        /// </summary>
        class state
        {
            public string sblx = "";
            public double progress = 0;
        }
        /// <summary>
        /// One entry of main's JSON output. code is "10000" when the driver is installed or the
        /// download finished, "40001" while a download is still running, and "40002" for a failed
        /// download. It stays empty when a local installer was run directly.
        /// </summary>
        class outdata
        {
            public string sblx = "";
            public string code = "";
            public string msg = "";
            public string download_progress = "0";
        }
        /// <summary>
        /// Returns the stored progress for sblx, or 0 when the type is not in sb_state.
        /// </summary>
        static double getPro(string sblx)
        {
            var lis = sb_state.Where(p => p.sblx == sblx).ToList();
            if (lis.Count > 0)
            {
                return lis[0].progress;
            }
            return 0;
        }
        /// <summary>
        /// Updates the first matching entry; unknown types are ignored.
        /// </summary>
        static void setPro(string sblx, double pro)
        {
            var lis = sb_state.Where(p => p.sblx == sblx).ToList();
            if (lis.Count > 0)
            {
                lis[0].progress = pro;
            }
        }
        /// <summary>
        /// data must be JSON with a "sblist" array of type strings; a missing key throws. When
        /// nothing throws the method returns "10000", with the per-type results in out_data.
        /// </summary>
        public static string main(string data, out string out_data, out string msg)
        {
            JObject jObject = JObject.Parse(data);
            List<string> sblist = JsonConvert.DeserializeObject<List<string>>(jObject["sblist"].ToString());
            List<string> sblist2 = new List<string>();
            // Detected types are appended only when they are not already present, so a type the
            // detector reports twice still gets one task; a type repeated in the request itself is
            // not removed.
            EquipExist_exe(ref sblist2);
            foreach (var item in sblist2)
            {
                if (!sblist.Contains(item))
                    sblist.Add(item);
            }
            List<outdata> outdatas = new List<outdata>();
            List<Task> tasks = new List<Task>();
            foreach (var sblx in sblist)
            {
                tasks.Add(Task.Factory.StartNew(() =>
                {
                    double pro = getPro(sblx);
                    var m_outdata = new outdata();
                    m_outdata.sblx = sblx;
                    // A progress strictly between 0 and 1 means a download started by an earlier
                    // call is still running, so the task only reports it. Both 0 (never started)
                    // and 1 (finished) fall through to a fresh check. Example: 0.4213 is reported
                    // as download_progress "0.4213".
                    if (pro > 0 && pro < 1)
                    {
                        m_outdata.code = "40001";
                        m_outdata.msg = "正在下载";
                        m_outdata.download_progress = pro.ToString("#0.0000");
                    }
                    else
                    {
                        string path = "", url = "";
                        // Unknown types leave path and url empty, but CheckEquipmentDriver returns
                        // true for them, so they end as "10000" without touching the disk.
                        config(sblx, App_Path, ref path, ref url);
                        if (!CheckEquipmentDriver(sblx))
                        {
                            // An installer already downloaded to temp is run synchronously and
                            // code stays empty; otherwise the download path waits about 3 seconds
                            // before reporting.
                            if (File.Exists(path))
                                instll(path, sblx);
                            else
                            {
                                download_instll(path, url, sblx, ref m_outdata);
                            }
                        }
                        else
                        {
                            m_outdata.code = "10000";
                        }
                    }
                    // outdatas is a plain List filled from several tasks, hence the lock.
                    lock (outdatas)
                    {
                        outdatas.Add(m_outdata);
                    }
                }));
            }
            // Waits only for the per-type tasks; background downloads started by download_instll
            // may still be running afterwards.
            Task.WaitAll(tasks.ToArray());
            out_data = JsonConvert.SerializeObject(outdatas);
            msg = "";
            return "10000";
        }
        /// <summary>
        /// Fills sblxs from devcon output. Each line of "find usb *VID_*" is matched against the
        /// hardware-ID constants: lines matching the skp ID add "2", lines matching any ukey ID add
        /// "3", and the F_HardSWUKey IDs add "0" or "4" from USBSTOR status. Any exception makes it
        /// return false while keeping whatever was already collected; main ignores the return
        /// value.
        /// </summary>
        static bool EquipExist_exe(ref List<string> sblxs)
        {
            try
            {
                string result;
                ProcessHelper.RunCmd("devcon.exe find usb *VID_*", out result);
                string[] splis = result.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var vid_pid in splis)
                {
                    if (vid_pid.Contains(F_HardSWUKey) || vid_pid.Contains(F_HardSWUKey1))
                    {
                        // Once a "0" or "4" is in the list, later matching lines do not repeat the
                        // USBSTOR query; a single query can add both types.
                        if (sblxs.Contains("0") || sblxs.Contains("4")) continue;
                        ProcessHelper.RunCmd("devcon.exe status USBSTOR\\*", out result);
                        string[] splis2 = result.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var info in splis2)
                        {
                            if (info.Contains("ALRITEC JSP")) sblxs.Add("0");
                            if (info.Contains("ChinaTax SWUKey")) sblxs.Add("4");
                        }
                    }
                    else if (vid_pid.Contains(F_HardSkp))
                    {
                        sblxs.Add("2");
                    }
                    else if (vid_pid.Contains(F_HardUkey)
                        || vid_pid.Contains(F_HardUkey2)
                        || vid_pid.Contains(F_HardUkey_HengBao)
                        || vid_pid.Contains(F_HardUkey_HaiTai))
                    {
                        sblxs.Add("3");
                    }
                }
                // Fallback when no hardware ID matched: USBSTOR status lines are checked for
                // vendor and product strings, and each line adds at most one of "0" or "4".
                if (sblxs.Count == 0)
                {
                    ProcessHelper.RunCmd("devcon.exe status USBSTOR\\*", out result);
                    string[] splis2 = result.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var info in splis2)
                    {
                        if (info.Contains("VEN_ALRITEC&PROD_JSP_SHUIKONG")) { sblxs.Add("0"); }
                        else if (info.Contains("VEN_CHINATAX&PROD_SWUKEY")) { sblxs.Add("4"); }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Maps a type to its download url and to the local installer path under AppPath's temp
        /// folder; any other type leaves both refs unchanged. download_instll fetches types "0",
        /// "2" and "4" through download_ZF, which unpacks the archive into the exe at path, and
        /// fetches "3" directly through download.
        /// </summary>
        static void config(string sblx, string AppPath, ref string path, ref string url)
        {
            switch (sblx)
            {
                case "0"://jsp
                    try
                    {
                        url = "https://inv-veri.chinatax.gov.cn/download/zhfwpt/%E9%87%91%E6%8A%A5%E7%A8%8E%E7%9B%98%E7%A8%8E%E5%8A%A1%E6%95%B0%E5%AD%97%E8%AF%81%E4%B9%A6%E9%A9%B1%E5%8A%A82.3.0.13.zip";
                        path = AppPath + @"temp\AlritecCSP.exe";
                    }
                    catch { }
                    break;
                case "2"://skp
                    try
                    {
                        url = "https://inv-veri.chinatax.gov.cn/download/zhfwpt/%E7%A8%8E%E6%8E%A7%E7%9B%98%E7%A8%8E%E5%8A%A1%E6%95%B0%E5%AD%97%E8%AF%81%E4%B9%A6%E9%A9%B1%E5%8A%A8V1.0.8.7.1.zip";
                        path = AppPath + @"temp\03.SkpQd.exe";
                    }
                    catch { }
                    break;
                case "3"://ukey
                    try
                    {
                        url = "http://download.enuoyun.com/ynybf/yn365/teltavan365software/software/GSSZZSUKEYQD.exe";
                        path = AppPath + @"temp\GSSZZSUKEYQD.exe";

                    }
                    catch { }
                    break;
                case "4"://swukey 
                    try
                    {
                        url = "https://inv-veri.chinatax.gov.cn/download/zhfwpt/swukeyinstaller-V1.0.0.4.zip";
                        path = AppPath + @"temp\swukeyinstaller-V1.0.0.4.exe";
                    }
                    catch { }
                    break;
            }
        }
        /// <summary>
        /// Returns true, meaning installed, for any type outside the four cases and when a check
        /// throws, so a failing check never triggers an install.
        /// </summary>
        static bool CheckEquipmentDriver(string sblx)
        {
            switch (sblx)
            {
                case "0"://jsp
                    try
                    {
                        return CheckJspInstalled();
                    }
                    catch { }
                    break;
                case "2"://skp
                    try
                    {
                        return CheckSkpInstalled();
                    }
                    catch { }
                    break;
                case "3"://ukey
                    try
                    {
                        return CheckUKey_WdcInstalled();
                    }
                    catch { }
                    break;
                case "4"://swukey 
                    try
                    {
                        return CheckSWUKInstalled();
                    }
                    catch { }
                    break;
            }
            return true;
        }
        /// <summary>
        /// Starts the download and install on a background task, then polls sb_state 6 times at 500
        /// ms, about 3 s in all. If progress reaches 1 inside that window, the poller or the task
        /// installs, whichever wins the Interlocked flag. Otherwise the method returns "40001"
        /// while the task carries on, installing when done.
        /// </summary>
        static bool download_instll(string path, string url, string sblx, ref outdata outdata)
        {
            int isinstall = 0;
            Task.Factory.StartNew(() =>
            {
                switch (sblx)
                {
                    case "0":
                    case "2":
                    case "4":
                        download_ZF(url, path, sblx);
                        break;
                    default:
                        download(url, path, sblx);
                        break;
                }
                // Interlocked.Exchange sets isinstall to 1 and returns the old value, so only the
                // first of the task and the poller to get here sees 0 and runs the installer.
                if (File.Exists(path) && Interlocked.Exchange(ref isinstall, 1) == 0)
                {
                    instll(path, sblx);
                }
            });
            for (int i = 0; i < 6; i++)
            {
                Thread.Sleep(500);
                // For zip downloads, progress becomes 1 only after download_ZF has extracted and
                // copied the exe, so 1 here means path should already exist.
                if (getPro(sblx) == 1)
                {
                    if (File.Exists(path))
                    {
                        if (Interlocked.Exchange(ref isinstall, 1) == 0)
                        {
                            instll(path, sblx);
                        }
                        outdata.code = "10000";
                        return true;
                    }
                    else
                    {
                        outdata.code = "40002";
                        outdata.msg = "下载失败";
                        return false;
                    }
                }
            }
            // Still downloading after about 3 s: the current progress is reported, e.g. 0.25
            // becomes "0.2500" under the "#0.0000" format.
            outdata.code = "40001";
            outdata.msg = "正在下载";
            outdata.download_progress = getPro(sblx).ToString("#0.0000");
            return false;
        }
        /// <summary>
        /// Sends a browser-style GET and saves the body to DownloadPath through the download
        /// extension. It then polls getprogress every 500 ms, copying the value into sb_state, and
        /// returns only once progress reaches 1.
        /// </summary>
        static string download(string url, string DownloadPath, string sblx)
        {

            var webrequest = (HttpWebRequest)WebRequest.Create(url);
            webrequest.Method = "GET";
            webrequest.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,image/avif,image/webp,image/apng,*/*;q=0.8,application/signed-exchange;v=b3;q=0.9";
            webrequest.Headers.Add("sec-ch-ua", "\"Not A;Brand\";v=\"99\", \"Chromium\";v=\"101\", \"Google Chrome\";v=\"101\"");
            webrequest.Headers.Add("sec-ch-ua-mobile", "?0");
            webrequest.Headers.Add("sec-ch-ua-platform", "\"Windows\"");
            webrequest.Headers.Add("Upgrade-Insecure-Requests", "1");
            webrequest.Headers.Add("Sec-Fetch-Site", "none");
            webrequest.Headers.Add("Sec-Fetch-Mode", "navigate");
            webrequest.Headers.Add("Sec-Fetch-User", "?1");
            webrequest.Headers.Add("Sec-Fetch-Dest", "document");
            webrequest.Headers.Add("Accept-Encoding", "gzip, deflate, br");
            webrequest.Headers.Add("Accept-Language", "zh-CN,zh;q=0.9,en;q=0.8");
            var webresponse = (HttpWebResponse)webrequest.GetResponseSwitch();
            var result = webresponse.download(DownloadPath);
            var pro = webresponse.getprogress();
            setPro(sblx, pro);
            while (pro < 1)
            {
                Thread.Sleep(500);
                pro = webresponse.getprogress();
                setPro(sblx, pro);
            }
            return result;
        }
        /// <summary>
        /// Like download, but the response is a zip. It is saved next to the target as name +
        /// ".zip", unpacked into a temp folder, and the first .exe listed anywhere inside is copied
        /// to filePath. Example: filePath "X\temp\AlritecCSP.exe" gives the zip
        /// "X\temp\AlritecCSP.exe.zip", the folder "X\temp\tempAlritecCSP.exe" and the copy target
        /// "X\temp\AlritecCSP.exe".
        /// </summary>
        static string download_ZF(string url, string filePath, string sblx)
        {
            // ServicePointManager.SecurityProtocol is process-wide, so this setting also applies
            // to every later request in the process, including those made by download.
            initializeSslAndTls();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,image/avif,image/webp,image/apng,*/*;q=0.8,application/signed-exchange;v=b3;q=0.9";
            request.Headers.Add("sec-ch-ua", "\"Not A;Brand\";v=\"99\", \"Chromium\";v=\"101\", \"Google Chrome\";v=\"101\"");
            request.Headers.Add("sec-ch-ua-mobile", "?0");
            request.Headers.Add("sec-ch-ua-platform", "\"Windows\"");
            request.Headers.Add("Upgrade-Insecure-Requests", "1");
            request.Headers.Add("Sec-Fetch-Site", "none");
            request.Headers.Add("Sec-Fetch-Mode", "navigate");
            request.Headers.Add("Sec-Fetch-User", "?1");
            request.Headers.Add("Sec-Fetch-Dest", "document");
            request.Headers.Add("Accept-Encoding", "gzip, deflate, br");
            request.Headers.Add("Accept-Language", "zh-CN,zh;q=0.9,en;q=0.8");
            // Two cookies whose values are the current tick count in hex are sent for the request
            // host.
            request.CookieContainer = new CookieContainer();
            request.CookieContainer.Add(new Cookie("_Jo0OQK", DateTime.Now.Ticks.ToString("X"), "/", request.Host));
            request.CookieContainer.Add(new Cookie("HMF_CI", DateTime.Now.Ticks.ToString("X"), "/", request.Host));

            var webresponse = (HttpWebResponse)request.GetResponseSwitch();
            var filename = Path.GetFileName(filePath);
            // Removing the file name leaves the directory part with its trailing separator.
            filePath = filePath.Replace(filename, "");

            var zipPath = filePath + filename + ".zip";
            var result = webresponse.download(zipPath);
            var pro = webresponse.getprogress();
            setPro(sblx, pro);
            while (pro < 1)
            {
                Thread.Sleep(500);
                pro = webresponse.getprogress();
                // While the transfer runs, sb_state is kept below 1. It is set to 1 only at the
                // end, after extraction and copy, and that final value is what download_instll
                // waits for.
                if (pro < 1)
                    setPro(sblx, pro);
            }
            if (File.Exists(zipPath))
            {
                ZipHelper.UnZip(zipPath, filePath + "temp" + filename, "", true);
            }
            // The zip is removed whether or not it was found or unpacked; File.Delete does nothing
            // when the file is absent.
            File.Delete(zipPath);
            var files = Directory.Exists(filePath + "temp" + filename) ? Directory.GetFiles(filePath + "temp" + filename, "*.exe", SearchOption.AllDirectories) : new string[0];//查找文件夹下文件
            foreach (var file in files)
            {
                FileInfo fileInfo = new FileInfo(file);//获取文件路径
                // With overwrite false, CopyTo throws if a file already sits at the target; the
                // break limits the copy to the first match.
                fileInfo.CopyTo(filePath + filename, false);
                break;
            }
            // The extraction folder is removed afterwards, leaving only the copied exe.
            if (Directory.Exists(filePath + "temp" + filename))
                Directory.Delete(filePath + "temp" + filename, true);
            setPro(sblx, 1);
            return filePath + filename;
        }
        static void initializeSslAndTls()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls |
             SecurityProtocolType.Tls11 |
             SecurityProtocolType.Tls12;
        }
        /// <summary>
        /// Runs the installer at Path with switches chosen by type: "/S" for "0", "2" and "4", and
        /// "/VerySilent /NoRestart /SuppressMsgBoxes" for "3". Exceptions are logged under
        /// LogFileName and not rethrown, and any other type does nothing.
        /// </summary>
        static void instll(string Path, string sblx)
        {
            switch (sblx)
            {
                case "0"://jsp
                    try
                    {
                        ProcessHelper.RunSync(Path, "/S", false);
                    }
                    catch (Exception ex){
                        LogHelper.Log(LogFileName, ex.ToString());
                    }
                    break;
                case "2"://skp
                    try
                    {
                        ProcessHelper.RunSync(Path, "/S", false);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Log(LogFileName, ex.ToString());
                    }
                    break;
                case "3"://ukey
                    try
                    {
                        ProcessHelper.RunSync(Path, "/VerySilent /NoRestart /SuppressMsgBoxes", false);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Log(LogFileName, ex.ToString());
                    }
                    break;
                case "4"://swukey 
                    try
                    {
                        ProcessHelper.RunSync(Path, "/S", false);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Log(LogFileName, ex.ToString());
                    }
                    break;
            }
        }
        /// <summary>
        /// Type "0" counts as installed if any of five signals holds: an App Paths key, one of
        /// three names reported by ProcessHelper.AppExists, or a service key.
        /// </summary>
        static bool CheckJspInstalled()
        {
            var keyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\szzskey.exe";
            var isExist = RegEditHelper.KeyExist(Registry.LocalMachine, keyName);
            var isExist1 = ProcessHelper.AppExists("ServiceIoApi");
            var isExist2 = ProcessHelper.AppExists("wtautoreg");
            var isExist3 = ProcessHelper.AppExists("usautoreg");
            keyName = @"SYSTEM\CurrentControlSet\Services\Alritec jsp shuikong";
            var isExist4 = RegEditHelper.KeyExist(Registry.LocalMachine, keyName);
            // The service key alone is not enough; its ImagePath value must point to a file that
            // exists.
            if (isExist4)
            {
                var path = RegEditHelper.ReadValue(Registry.LocalMachine, keyName, "ImagePath");
                isExist4 = File.Exists(path);
            }
            return (isExist || isExist1 || isExist2 || isExist3) || isExist4;
        }
        /// <summary>
        /// Types "2", "3" and "4" each count as installed when a single HKLM key exists; the keys
        /// for "3" and "4" are looked up under WOW6432Node.
        /// </summary>
        static bool CheckSkpInstalled()
        {
            var keyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\NISEC_Tool.exe";
            var isExist = RegEditHelper.KeyExist(Registry.LocalMachine, keyName);
            return isExist;
        }
        static bool CheckUKey_WdcInstalled()
        {
            var keyName = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\ExcelSecu_ctax";
            var isExist = RegEditHelper.KeyExist(Registry.LocalMachine, keyName);
            return isExist;
        }
        static bool CheckSWUKInstalled()
        {
            var keyName = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SWUKey_SafeToolkit";
            var isExist = RegEditHelper.KeyExist(Registry.LocalMachine, keyName);
            return isExist;
        }
        /// <summary>
        /// Set after the first re_chinaTax attempt whether it succeeded or threw, so later calls
        /// return at once.
        /// </summary>
        static bool isRe = false;
        public static void re_chinaTax()//启动金税服务
        {
            if (isRe) return;
            try
            {
                // CHINATAX_CRYPT is stopped and restarted only when a service with this display
                // name exists.
                if (CheckService("CHINATAX USBKEY SEC_CLIENT"))
                {
                    using (ServiceController sc = new ServiceController("CHINATAX_CRYPT"))
                    {
                        if (sc.Status != ServiceControllerStatus.Stopped)//未停止
                        {
                            sc.Stop();
                        }
                        // The restart runs in the background. It checks every 2 s, up to 10 times
                        // (about 20 s), and starts the service the first time it is seen stopped;
                        // if the service never stops, it is left as it is. Exceptions inside this
                        // task are not caught by the surrounding try.
                        Task.Factory.StartNew(() =>
                        {
                            for (int i = 0; i < 10; i++)
                            {
                                Thread.Sleep(2000);
                                using (ServiceController sc2 = new ServiceController("CHINATAX_CRYPT"))
                                {
                                    if (sc2.Status == ServiceControllerStatus.Stopped)
                                    {
                                        sc2.Start();
                                        return;
                                    }
                                }
                            }
                        });
                    }
                }
                // Runs on every call that gets past isRe, whether or not the service was found.
                ProcessHelper.Kill("CHINATAX");
            }
            catch (Exception)
            {
                LogHelper.Log(LogFileName, "启动税务证书服务失败");
            }
            isRe = true;
        }

        /// <summary>
        /// 使用ServiceController类遍历进程服务列表:
        /// </summary>
        static bool CheckService(string serviceName)
        {
            // The match is an exact, case-sensitive comparison on DisplayName, not on the service
            // name; every controller returned by GetServices is disposed before the result is
            // returned.
            bool existsService = false;
            ServiceController[] services = ServiceController.GetServices();
            for (int i = 0; i < services.Length; i++)
            {
                if (services[i].DisplayName.ToString() == serviceName)
                {
                    existsService = true;
                    break;
                }
            }
            foreach (var service in services)
                service.Dispose();
            return existsService;
        }
    }
}
