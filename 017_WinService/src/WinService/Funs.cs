/*
 * Serves a set of string-in, string-out request handlers on the partial Funs class. Each handler
 * takes JSON, or base64-wrapped JSON passed through keymodel, and returns a serialized reply
 * carrying a RetCode and a detail text. The handlers cover tool download status and launch,
 * upgrades of the service and companion programs, starting tools, account checks and logins, and
 * work-state queries. Several upgrade handlers run a worker thread and poll it in 100 ms steps,
 * with the shared errorstr field carrying any error the worker reports, while the static updateing
 * field records an upgrade in progress across calls. Download progress combines GetProgressList
 * with the prostate key in ProDownload.INI under the application base directory, and exceptions
 * are logged and answered with a generic funError reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using InterfaceModel;
using QuaneTia.Tips;
using System.IO;
using SelteNia;
using System.Security.Policy;
using JxPublicInterface;
using nuonuo;
using System.Web;
using InvIntf_H5;
using QuaneTia.Tool;
using nuonuo.Business;
using Upgrade;
using System.Diagnostics;
namespace WinService
{
    partial class Funs
    {
        #region "server/tools/*"
        /// <summary>
        /// Answers with the download progress of the tool named by proname, as a stateRtn whose
        /// detail is a percentage with two decimals; upverProgress and the upversionAll background
        /// task poll this method.
        /// </summary>
        public string downloadstate(string data)
        {
            try
            {
                stateRtn stateRtn = new stateRtn();
                JObject JO = JObject.Parse(data);
                // A missing proname becomes an empty string, which jumps to the reply with CodePar
                // and skips the progress lookup entirely.
                var proname = JO["proname"] == null ? "" : JO["proname"].ToString();
                if (string.IsNullOrEmpty(proname))
                {
                    stateRtn.state.code = (int)RetCode.CodePar;
                    goto r;
                }
                // On XP, server_main is reported as fully downloaded at once, without reading the
                // progress list or the INI.
                if (proname == "server_main") if (tokenadmin.systemisXP()) { stateRtn.state.code = (int)RetCode.Complete; stateRtn.state.detail = "100.00"; var rtn = JsonConvert.SerializeObject(stateRtn); return rtn; }
                var progress_list = GetProgressList(proname);
                var strPlan = AppDomain.CurrentDomain.BaseDirectory;
                // The prostate value "downloding" (spelled as stored) marks a download as still
                // running; every comparison below must match that exact text.
                var ProState = GetIniHelpPath(strPlan + "ProDownload.INI", proname, "prostate");
                // When the progress list knows the tool and the INI no longer marks it as
                // downloading, the reply is Complete at 100.00 whatever the progress number says.
                if (progress_list.downloadstate != "")
                {
                    if (ProState != "downloding")
                    {
                        stateRtn.state.code = (int)RetCode.Complete; stateRtn.state.detail = "100.00";
                        var rtn = JsonConvert.SerializeObject(stateRtn); return rtn;
                    }
                }
                // Only an empty state, or a state whose INI entry still says downloading, gets
                // this far; an unknown non-empty state leaves the reply at its default code.
                switch (progress_list.downloadstate)
                {
                    case "":
                        stateRtn.state.code = (int)RetCode.CodePar;
                        break;
                    case "0":
                        stateRtn.state.code = (int)RetCode.Complete;
                        break;
                    // Progress 42.5 is formatted as "42.50"; 100 is held at "99.99" while the INI
                    // still marks the download as running, so callers never see 100 before that
                    // flag clears.
                    case "1":
                        if (progress_list.progress == 100)
                        {
                            if (ProState == "downloding") { stateRtn.state.code = (int)RetCode.underway; stateRtn.state.detail = "99.99"; }
                            else { stateRtn.state.code = (int)RetCode.Complete; stateRtn.state.detail = "100.00"; }
                        }
                        else { stateRtn.state.code = (int)RetCode.underway; stateRtn.state.detail = progress_list.progress.ToString("#0.00"); }
                        break;
                }
                // Jump target for the missing-proname case, so the CodePar reply is serialized
                // with no detail.
                r:
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception e)
            {
                // Both the exception and the raw request are logged, and the caller gets only the
                // fixed message asking the user to refresh or contact the administrator.
                LogHelper.WriteLine(e.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// 工具是否已存在
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string proexist(string data)
        {
            try
            {
                stateRtn stateRtn = new stateRtn();
                // The request is read as an openrun object; only its proname is used here.
                openrun openrun = JsonConvert.DeserializeObject<openrun>(data);
                SettingAdmin admin = new SettingAdmin();
                var strPlan = AppDomain.CurrentDomain.BaseDirectory;
                // Reads the tool's ProDownload.INI section with an empty key and treats the result
                // as a file path. getProState's answer for that path is returned as detail, always
                // with Complete.
                var filePath = GetIniHelpPath(strPlan + "ProDownload.INI", openrun.proname, "");

                stateRtn.state.detail = getProState(filePath);
                stateRtn.state.code = (int)RetCode.Complete;

                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// 工具更新
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string prodown(string data)
        {
            try
            {
                var stateRtn = new stateRtn();
                // ErrOth is the default code and survives only into the timeout reply below.
                stateRtn.state.code = (int)RetCode.ErrOth;
                var openrun = JsonConvert.DeserializeObject<openrun>(data);
                // errorstr is cleared before the worker starts, so an error left over from an
                // earlier request cannot end this poll.
                errorstr = "";
                var strPlan = AppDomain.CurrentDomain.BaseDirectory;
                // RunDownLoad runs on its own thread so this request can return once the download
                // has been started, or on timeout.
                Thread th = new Thread(() =>
                {
                    RunDownLoad(strPlan, openrun.proname);
                });
                th.Start();
                int TimeOut = 15;
                // 15 × 10 checks at 100 ms each give about 15 seconds. A finished worker with no
                // error yields Complete with a "download started" message; any non-empty errorstr
                // is returned as-is, even while the worker is still alive.
                for (var i = 0; i < TimeOut * 10; i++)
                {
                    System.Threading.Thread.Sleep(100);
                    if (th.IsAlive == false && string.IsNullOrEmpty(errorstr))
                    {
                        stateRtn.state.code = (int)RetCode.Complete;
                        stateRtn.state.detail = "开始下载";
                        return JsonConvert.SerializeObject(stateRtn);
                    }
                    else if (!string.IsNullOrEmpty(errorstr))
                        return errorstr;
                }
                // On timeout the worker is aborted, and the reply keeps ErrOth with a message that
                // execution had not ended after 15 seconds.
                th.Abort();
                stateRtn.state.detail = "执行文件" + TimeOut + "秒未结束";
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        #endregion "tools/*"
        #region "server/*"
        #region "upversion/*"

        /// <summary>
        /// Turns the static updateing value into a reply. 1 means server_main is downloading and 2
        /// means the local service is downloading, both as underway; 901 means the upgrade tool
        /// failed to open (CodePar). Any other value returns a fresh stateRtn with its default
        /// code.
        /// </summary>
        private static stateRtn Dic_updateing()
        {
            stateRtn stateRtn = new stateRtn();
            switch (updateing)
            {
                case 1:
                    stateRtn.state.code = (int)RetCode.underway;
                    stateRtn.state.detail = "server_main需要升级正在下载";
                    break;
                case 2:
                    stateRtn.state.code = (int)RetCode.underway;
                    stateRtn.state.detail = "本地服务需要升级正在下载";
                    break;
                case 901:
                    stateRtn.state.code = (int)RetCode.CodePar;
                    stateRtn.state.detail = "打开升级工具失败";
                    break;
                default:
                    break;
            }
            return stateRtn;
        }

        /// <summary>
        /// Checks for and starts an upgrade of this service. It returns Complete and resets
        /// updateing to 0 when no upgrade is listed, and otherwise reports the in-progress state
        /// through Dic_updateing.
        /// </summary>
        public string upversion(string data)
        {
            try
            {
                var stateRtn = new stateRtn();
                while (true)
                {
                    // Passing "no_updateing" skips the busy check on the first pass only;
                    // upversionAll and upverProgress's callers use this to continue an upgrade
                    // that they themselves marked as running.
                    if (updateing != 0 && data != "no_updateing")
                    {
                        stateRtn = Dic_updateing();
                        return JsonConvert.SerializeObject(stateRtn);
                    }
                    // The saved version and the local version decide which upgrade entries
                    // selectUpGrade lists.
                    string SaveVersion = upVer.getSaveVersion();
                    var LocalVersion = upVer.getLocalVersion();
                    List<Verinfo> upver = upVer.selectUpGrade(LocalVersion, "", "");
                    if (upver.Count > 0)
                    {
                        // Setting updateing to 2 before the work starts means concurrent calls
                        // report "local service upgrading" instead of starting a second upgrade.
                        updateing = 2;
                        // Entries whose verctrl equals the saved version are dropped, because that
                        // version needs no download, only the replacement step in the else branch.
                        if (!string.IsNullOrEmpty(SaveVersion)) upver = upver.Where(x => x.verctrl != SaveVersion).ToList();
                        if (upver.Count > 0)
                        {
                            var strPlan = AppDomain.CurrentDomain.BaseDirectory;
                            // Remaining entries are applied in list order on a background task,
                            // stopping at the first one DoUpGrade reports as failed.
                            Task.Factory.StartNew(() =>
                            {
                                for (int i = 0; i < upver.Count; i++)
                                {
                                    if (!DoUpGrade(upver[i], "server_winsev")) break;
                                }
                            });
                        }
                        else
                        {
                            // When every entry was already saved, the replacement tool is opened
                            // after a 500 ms pause; if it fails to open, updateing becomes 901 so
                            // later calls report that failure.
                            Task.Factory.StartNew(() =>
                            {
                                Thread.Sleep(500);
                                if (!upVer.openIxmeLio("replaceHBWinSer")) updateing = 901;
                            });
                        }
                        // Clearing data makes the next pass take the busy branch and return
                        // Dic_updateing's underway reply, so the loop runs at most twice.
                        data = "";
                    }
                    else break;
                }
                stateRtn.state.code = (int)RetCode.Complete;
                // updateing is reset only on this path, reached when no upgrade entry is listed.
                updateing = 0;
                return JsonConvert.SerializeObject(stateRtn);

            }
            catch (Exception)
            {
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Upgrades server_main first when it needs it, then this service, and reports the combined
        /// state.
        /// </summary>
        public string upversionAll(string data)
        {
            try
            {
                var stateRtn = new stateRtn();
                LogHelper.WriteLine("upversionAll:" + data);
                while (true)
                {
                    // An upgrade already recorded in updateing ends the call with Dic_updateing's
                    // reply, with no new work started.
                    if (updateing != 0)
                    {
                        stateRtn = Dic_updateing();
                        break;
                    }
                    // server_main is opened through openrun with a fixed base64 openkey. The open
                    // flag is "1" only if it is already running, so an idle server_main is not
                    // launched just for this check.
                    var alive = tokenadmin.server_mainisAlive();
                    var rtnupgitem = JsonConvert.DeserializeObject<stateRtn>(openrun("{\"proname\":\"server_main\",\"openkey\":\"eyJ1cGRhdGUiOiIxIn0=\",\"hide\":\"0\",\"open\":\"" + (alive ? "1" : "0") + "\"}"));
                    // Complete from openrun, or an XP system, means server_main needs nothing
                    // more, so the reply comes straight from upversion.
                    if (rtnupgitem.state.code == (int)RetCode.Complete || tokenadmin.systemisXP())
                    {
                        stateRtn = JsonConvert.DeserializeObject<stateRtn>(upversion("no_updateing"));
                        break;
                    }
                    else
                    {
                        // Otherwise updateing becomes 1 and a task polls downloadstate every 10
                        // seconds until server_main reports Complete, then calls upversion. The
                        // loop's next pass sees updateing set and breaks with the "server_main
                        // upgrading" reply.
                        updateing = 1;
                        Task.Factory.StartNew(() =>
                        {
                            var serverrtn = JsonConvert.DeserializeObject<stateRtn>(downloadstate("{\"proname\":\"server_main\"}"));
                            while (serverrtn.state.code != (int)RetCode.Complete)
                            {
                                Thread.Sleep(10000);
                                serverrtn = JsonConvert.DeserializeObject<stateRtn>(downloadstate("{\"proname\":\"server_main\"}"));
                            }
                            upversion("no_updateing");
                        });
                    }

                }
                var proserver = JsonConvert.SerializeObject(stateRtn);
                return proserver;
            }
            catch (Exception)
            {
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Reports upgrade progress of server_main as a percentage, folding in whether an upgrade
        /// is still recorded in updateing.
        /// </summary>
        public string upverProgress(string data)
        {
            try
            {

                var stateRtn = new stateRtn();
                LogHelper.WriteLine("upverProgress:" + data);
                // With no upgrade recorded, server_main is asked through openrun to check itself;
                // the result is ignored and only the following downloadstate call decides the
                // reply.
                if (updateing == 0)
                {
                    openrun("{\"proname\":\"server_main\",\"openkey\":\"eyJ1cGRhdGUiOiIxIn0=\",\"hide\":\"0\",\"open\":\"0\"}");
                }
                var proserver = JsonConvert.DeserializeObject<stateRtn>(downloadstate("{\"proname\":\"server_main\"}"));
                // A finished download gives 100.00 only when updateing is 0; while an upgrade is
                // still recorded, the reply holds at underway with 99.99.
                if (proserver.state.code == (int)RetCode.Complete)
                {
                    if (updateing == 0)
                    {
                        stateRtn.state.code = (int)RetCode.Complete;
                        stateRtn.state.detail = "100.00";
                    }
                    else
                    {
                        stateRtn.state.code = (int)RetCode.underway;
                        stateRtn.state.detail = "99.99";
                    }
                }
                else
                {
                    if (proserver.state.code == (int)RetCode.underway)
                    {
                        // An underway state is passed through unchanged, keeping the percentage
                        // downloadstate produced.
                        stateRtn = proserver;
                    }
                    else
                    {
                        // Any other state (for example CodePar for an unknown download) triggers
                        // openrun again and reports underway at 0.00.
                        openrun("{\"proname\":\"server_main\",\"openkey\":\"eyJ1cGRhdGUiOiIxIn0=\",\"hide\":\"0\",\"open\":\"0\"}");
                        stateRtn.state.code = (int)RetCode.underway;
                        stateRtn.state.detail = "0.00";
                    }
                }
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception)
            {
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Runs upFunctionFarther for one named function on a worker thread, with
        /// PublicVar.FunctionUpdate acting as a single busy slot shared by all callers.
        /// </summary>
        public string ThreadFunction(string name)
        {
            try
            {
                var stateRtn = new stateRtn();
                // While another function upgrade holds the slot, the reply is underway with that
                // function's name and no thread is started.
                if (!string.IsNullOrEmpty(PublicVar.FunctionUpdate))
                {
                    stateRtn.state.code = (int)RetCode.underway;
                    stateRtn.state.detail = PublicVar.FunctionUpdate + "正在升级";
                    return JsonConvert.SerializeObject(stateRtn);
                }
                Thread th = new Thread(() => upFunctionFarther(name));
                if (name == "YCSserver") th = new Thread(() => upFunctionFarther("YCSserver"));
                // The thread is named "UP" plus the function name, for example "UPYCSserver".
                th.Name = "UP" + name;
                // The slot is taken before the thread starts, so a call arriving during the
                // upgrade sees it as busy.
                PublicVar.FunctionUpdate = name;
                th.Start();
                // 300 checks at 100 ms give about 30 seconds; a worker that ends in time frees the
                // slot and yields Complete.
                int TimeOut = 300;
                for (var i = 0; i < TimeOut; i++)
                {
                    System.Threading.Thread.Sleep(100);
                    if (th.IsAlive == false)
                    {
                        PublicVar.FunctionUpdate = "";
                        stateRtn.state.code = (int)RetCode.Complete;
                        return JsonConvert.SerializeObject(stateRtn);
                    }
                }
                // On timeout the slot is freed and the worker aborted, and the reply is still
                // Complete.
                PublicVar.FunctionUpdate = "";
                th.Abort();
                stateRtn.state.code = (int)RetCode.Complete;
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }


        /// <summary>
        /// Upgrades a function in place under the configured functionPath through
        /// updateTool.upgrade, with no main executable and uphide off. It does nothing when no
        /// address setting is stored.
        /// </summary>
        public void upFunctionFarther(string name)
        {
            var settingAdmin = new SettingAdmin();
            var inner = new innerjs();
            var functionPath = settingAdmin.ReadSetting("functionPath", "");
            var strPlan = AppDomain.CurrentDomain.BaseDirectory;
            var address = settingAdmin.ReadSetting("address", "");
            if (string.IsNullOrEmpty(address)) return;
            inner.path = functionPath;
            inner.mainexe = "";
            inner.uphide = false;
            updateTool.upgrade(name, "", address, "", strPlan, inner);
        }

        /// <summary>
        /// Upgrades one tool under functionPath\FUNCTION\&lt;name&gt;, naming its main executable
        /// from the tool's INI entry; it does nothing when the address setting is empty.
        /// </summary>
        public void upFunction(string name)
        {
            var settingAdmin = new SettingAdmin();
            var inner = new innerjs();
            var functionPath = settingAdmin.ReadSetting("functionPath", "");
            var strPlan = AppDomain.CurrentDomain.BaseDirectory;
            var address = settingAdmin.ReadSetting("address", "");
            if (string.IsNullOrEmpty(address)) return;
            // The executable name comes from the Web_url key with quotes and an upper-case ".ZIP"
            // removed, so "\"Tool.exe.ZIP\"" becomes "Tool.exe"; a lower-case ".zip" would stay.
            var mainexe = GetIniHelpPath(strPlan + "ProDownload.INI", name, "Web_url").Replace("\"", "").Replace(".ZIP", "");
            inner.path = functionPath + "FUNCTION\\" + name;
            inner.mainexe = inner.path + "\\" + mainexe;
            inner.uphide = false;
            // For CylaTix, the DeviceMonitor and DeviceMonitorKeep processes are killed first. The
            // loop gives up after six passes (i reaches 6), kill errors are swallowed, and the
            // upgrade proceeds even if they are still running.
            if (name == "CylaTix")
            {
                int i = 0;
                while (ProcHelper.AppExists2("DeviceMonitor") || ProcHelper.AppExists2("DeviceMonitorKeep"))
                {
                    try
                    {
                        if (ProcHelper.AppExists2("DeviceMonitor")) ProcHelper.Kill("DeviceMonitor");
                        if (ProcHelper.AppExists2("DeviceMonitorKeep")) ProcHelper.Kill("DeviceMonitorKeep");
                    }
                    catch { }
                    i++;
                    if (i > 5)
                    {
                        break;
                    }
                }
            }
            updateTool.upgrade(name, "", address, "", strPlan, inner);
        }


        /// <summary>
        /// Compares the installed version of one companion application with the version in a remote
        /// update description, and installs the new build in the background when they differ.
        /// </summary>
        public string upversionYSPGJ()
        {
            try
            {
                var stateRtn = new stateRtn();
                var strPlan = AppDomain.CurrentDomain.BaseDirectory;
                // The update URL is read from key urlYSPGJ in section url of ProDownload.INI, and
                // the HTTPS reply is parsed as UpdateInfo (LastestVersion, DownloadAddress, Md5).
                var upurl = GetIniHelpPath(strPlan + "ProDownload.INI", "url", "urlYSPGJ");
                var uprtn = JsonConvert.DeserializeObject<UpdateInfo>(HttpHelper.HttpsGet(upurl));

                var verYSPGJ = SettingAdmin.CheckSocialInvoiceVersion();
                // Any difference triggers an upgrade, not only a newer remote version, so a remote
                // rollback is also installed.
                if (verYSPGJ != uprtn.LastestVersion)
                {
                    new Thread(() =>
                    {
                        var temp = strPlan + "temp"; if (!Directory.Exists(temp)) Directory.CreateDirectory(temp);
                        var rar = temp + "\\updateYSPGJInstall.zip";
                        var code = HttpHelper.HttpDownload(out string downerr, uprtn.DownloadAddress, ref rar);
                        if (!code)
                        {
                            LogHelper.WriteLine("下载更新文件错误");
                            return;
                        }
                        // The downloaded file's MD5 must equal the published one, ignoring letter
                        // case, before anything is unpacked.
                        if (!string.Equals(LANVIREX.Common.MD5Helper.EncryptFileMD5(rar), uprtn.Md5, StringComparison.OrdinalIgnoreCase))
                        {
                            LogHelper.WriteLine("更新文件MD5校验失败");
                            return;
                        }
                        // un7zip returns the unpacked file name, empty on failure. That name is
                        // then run from functionPath\APP\ with the "/S" argument.
                        rar = zipHelper.un7zip(temp + "\\", rar);
                        if (string.IsNullOrEmpty(rar))
                        {
                            LogHelper.WriteLine("解压缩更新文件错误");
                            return;
                        }
                        var settingAdmin = new SettingAdmin();
                        ProcHelper.RunAsync(settingAdmin.ReadSetting(tools.Reg_functionPath, "") + "APP\\" + rar, "/S", null);
                    }).Start();
                    // The reply is underway as soon as the worker starts; this call never waits
                    // for the download or install.
                    stateRtn.state.code = (int)RetCode.underway;
                    stateRtn.state.detail = "云税票管家正在升级";
                }
                else
                {
                    stateRtn.state.code = (int)RetCode.Complete;
                }
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Compares a CRC32 of the local copy of one companion program with the value in a remote
        /// file list, and reinstalls the program in the background when they differ.
        /// </summary>
        public string upversionTeltavanDC()//TeltavanDC
        {
            try
            {
                var SettingAdmin = new SettingAdmin();
                var stateRtn = new stateRtn();
                var strPlan = AppDomain.CurrentDomain.BaseDirectory;
                var functionPath = SettingAdmin.ReadSetting("functionPath", "");
                var netTeltavanDCurl = GetIniHelpPath(strPlan + "ProDownload.INI", "TeltavanDC", "url1");
                // The remote version file is saved under temp\tempTeltavanDC, and the returned
                // path is then read as an INI file; an empty result ends the call with a "failed
                // to get latest version" error.
                var netver = HttpHelper.LoadFile(netTeltavanDCurl, strPlan + "temp\\tempTeltavanDC");
                if (string.IsNullOrEmpty(netver)) return funError("一诺365DC获取最新版本号失败");
                // Entry 00000001 of section FilesList is split on '|' and its second field is the
                // remote CRC. An entry with no '|' makes files[1] throw, which ends in the generic
                // error reply.
                var files = GetIniHelpPath(netver, "FilesList", "00000001").Split('|');
                var netcrc32 = files[1];
                string localcrc = "";
                var localpath = functionPath + "APP\\Teltavan365DC";
                if (File.Exists(localpath))
                {
                    var localtxt = File.ReadAllText(localpath);
                    // The local CRC is taken over the file's text and written with format X8; a
                    // missing file leaves it empty, which never matches and forces an upgrade.
                    localcrc = $"{CRC_32.GetCRC32Str(localtxt):X8}";
                }
                // Both CRC strings are upper-cased, so "00ab12cd" and "00AB12CD" count as equal.
                if (localcrc.ToUpper() != netcrc32.ToUpper())
                {
                    new Thread(() =>
                    {
                        // The archive named by tools.tarTeltavanDCzip is downloaded to the temp
                        // folder from the url key of the TeltavanDC section, then unpacked;
                        // download or unpack failures log and end the worker.
                        var rar = strPlan + "temp\\" + tools.tarTeltavanDCzip;
                        var url = GetIniHelpPath(strPlan + tools.ProDownload, tools.TeltavanDC, tools.url);
                        var code = HttpHelper.HttpDownload(out string downerr, url, ref rar);
                        if (!code)
                        {
                            LogHelper.WriteLine("下载更新文件错误");
                            return;
                        }
                        rar = zipHelper.un7zip(strPlan + "temp\\", rar);
                        if (string.IsNullOrEmpty(rar))
                        {
                            LogHelper.WriteLine("解压缩更新文件错误");
                            return;
                        }
                        // The installer is expected at functionPath\APP\ under the name un7zip
                        // returned.
                        var installPath = functionPath + "APP\\" + rar;
                        if (!File.Exists(installPath))
                        {
                            LogHelper.WriteLine(installPath + "安装文件不存在");
                            return;
                        }
                        var runpath = functionPath + "APP\\" + tools.tarTeltavanDCName;
                        if (!File.Exists(installPath))
                        {
                            LogHelper.WriteLine(runpath + "安装文件不存在");
                            return;
                        }
                        int i = 0; bool run = false;
                        // The program and DADK_DC are killed before installing. After 31 passes
                        // with either still running, the worker returns and the install is
                        // skipped.
                        while (ProcHelper.AppExists2(tools.tarTeltavanDCName) || ProcHelper.AppExists2("DADK_DC"))
                        {
                            try
                            {
                                if (ProcHelper.AppExists2(tools.tarTeltavanDCName)) ProcHelper.Kill(tools.tarTeltavanDCName);
                                if (ProcHelper.AppExists2("DADK_DC")) ProcHelper.Kill("DADK_DC");
                            }
                            catch { }
                            i++;
                            if (i > 30)
                            {
                                return;
                            }
                        }
                        // The 05t.crc marker is deleted before the installer starts, so its
                        // reappearance can be read as the installer having finished.
                        var crcpath = functionPath + "APP\\05t.crc";
                        if (File.Exists(crcpath)) File.Delete(crcpath);
                        if (!run) { run = true; ProcHelper.StartProcess(installPath, ""); }
                        // Polls continuously until the marker exists, then starts the installed
                        // program unless it is already running.
                        while (true)
                        {
                            if (File.Exists(crcpath))
                            {
                                if (!File.Exists(runpath)) LogHelper.WriteLine(runpath + "安装文件不存在");
                                else if (!ProcHelper.AppExists2(tools.tarTeltavanDCName)) ProcHelper.RunAsync(runpath, "", null);
                                break;
                            }
                        }

                    }).Start();
                    // Like upversionYSPGJ, the reply is underway at once and does not wait for the
                    // worker.
                    stateRtn.state.code = (int)RetCode.underway;
                    stateRtn.state.detail = "一诺365DC正在升级";
                }
                else
                {
                    stateRtn.state.code = (int)RetCode.Complete;
                }
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Upgrades the base service when the version in the request is newer than the version in
        /// Version.INI, storing the region address first.
        /// </summary>
        public string upversionServer(string data)
        {
            try
            {
                var stateRtn = new stateRtn();
                var strPlan = AppDomain.CurrentDomain.BaseDirectory;
                var UpdateService = JsonConvert.DeserializeObject<UpdateService>(data);
                var SettingAdmin = new SettingAdmin();
                strPlan = AppDomain.CurrentDomain.BaseDirectory;
                if (!File.Exists(strPlan + "Version.INI"))
                {
                    // A missing Version.INI is reported through errorstr as well as returned,
                    // replacing any earlier value there.
                    errorstr = funError("配置文件不存在");
                    return errorstr;
                }
                var AisSerVersion = GetIniHelpPath(strPlan + "Version.INI", "sys", "ver");

                // A null request or an empty AisSerVersion gives a parameter error before any
                // setting is written.
                if (UpdateService == null || string.IsNullOrEmpty(UpdateService.AisSerVersion))
                {
                    return funError("参数错误");
                }

                // With no stored address, the request's address is saved; when both are empty, the
                // reply is Complete with a "no region code, no upgrade" message and nothing is
                // upgraded.
                if (string.IsNullOrEmpty(SettingAdmin.ReadSetting("address", "")))
                    if (!string.IsNullOrEmpty(UpdateService.address)) SettingAdmin.WriteSetting("address", UpdateService.address);
                    else
                    {
                        stateRtn.state.code = (int)RetCode.Complete;
                        stateRtn.state.detail = "无地区编码，暂不升级";
                        return JsonConvert.SerializeObject(stateRtn);
                    }
                else UpdateService.address = SettingAdmin.ReadSetting("address", ""); //登录后直接覆盖

                // Versions are compared as numbers, so "2.10" parses to 2.1 and is older than
                // "2.9"; a value that does not parse throws into the generic error reply.
                if (Double.Parse(UpdateService.AisSerVersion) > Double.Parse(AisSerVersion))
                {
                    UpdateService.serviceFilePath = AppDomain.CurrentDomain.BaseDirectory;
                    errorstr = "";
                    Thread th = new Thread(() =>
                    {
                        // netdb carries the database package URL only when the two database
                        // versions differ; otherwise it stays empty and GetListResult gets no
                        // database package.
                        var netver = ConfVar.mainver();
                        var netdb = "";
                        if (ConfVar.dbver() != ConfVar.rdbver()) netdb = tools.dbjson_url;
                        var msg = UpviceInf.GetListResult(tools.server_Ser, netver, netdb, MyUpviceInf.UpviceCallback);
                        // The message "启动服务" (start service) from GetListResult means the files
                        // are ready. changeupsys applies them, and if _RefreshServerByAddress
                        // succeeds, the updater tools.server_Mini is started hidden with a
                        // /Date=yyyyMMddHHmmss argument such as /Date=20240101093000 and awaited.
                        if (msg == "启动服务")
                        {
                            changeupsys(UpdateService, strPlan, netver, netdb, tools.server_Ser);
                            var procwinser = InformMenu._RefreshServerByAddress(UpdateService);
                            if (procwinser) {
                                try
                                {
                                    var procUP = Process.Start(new
                                    ProcessStartInfo(
                                    strPlan + tools.server_Mini, "/Date=" + DateTime.Now.ToString("yyyyMMddHHmmss")
                                    )
                                    {
                                        WindowStyle = ProcessWindowStyle.Hidden,
                                        UseShellExecute = true,
                                        LoadUserProfile = true,
                                        CreateNoWindow = true
                                    });
                                    // Because the worker waits for the updater to exit, an updater
                                    // that runs longer than the 15-second poll below ends in the
                                    // timeout branch.
                                    procUP.WaitForExit();
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.WriteLine(ex.ToString());
                                    errorstr = funError("没有启动更新程序");
                                }
                            }
                            else errorstr = funError("没有启动更新程序");
                            return;
                        }
                        // Any other non-empty message from GetListResult becomes the returned
                        // error; an empty one ends the worker with no error.
                        if (!string.IsNullOrEmpty(msg)) errorstr = funError(msg);
                    });
                    th.Start();
                    int TimeOut = 15;
                    for (var i = 0; i < TimeOut * 10; i++)
                    {
                        System.Threading.Thread.Sleep(100);
                        // A worker that ends cleanly yields underway with a text that names the
                        // local version, since the upgrade itself continues in the updater.
                        if (th.IsAlive == false && string.IsNullOrEmpty(errorstr))
                        {
                            stateRtn.state.code = (int)RetCode.underway;
                            stateRtn.state.detail = "云财税基础服务不是最新版本,正在升级,本地版本为" + AisSerVersion;
                            return JsonConvert.SerializeObject(stateRtn);
                        }
                        else if (!string.IsNullOrEmpty(errorstr))
                            return errorstr;
                    }
                    // On timeout the worker is aborted and the reply keeps the default code, with
                    // a message that execution did not end within 15 seconds.
                    th.Abort();
                    stateRtn.state.detail = "执行文件" + TimeOut + "秒未结束";
                    return JsonConvert.SerializeObject(stateRtn);
                }
                // A request version equal to or older than the local one gives Complete with an
                // empty detail.
                stateRtn.state.code = (int)RetCode.Complete;
                stateRtn.state.detail = "";
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        #endregion "upversion/*"

        #endregion "server/*"
        #region "ctrl/*"
        /// <summary>
        /// Starts a tool through RunEXE with the company tax number and machine number taken from
        /// the request's encoded key, and returns the tool's message and result.
        /// </summary>
        public string openres(string data)
        {
            try
            {
                openresRtn NetClientOpen = new openresRtn();
                NetClientOpen.state.code = (int)RetCode.Complete;
                var openrun = JsonConvert.DeserializeObject<openrun>(data);
                // openkey is passed through keymodel, decoded from base64 and read as UTF-8 JSON;
                // its params field holds another JSON text containing qysh and fjh, and a missing
                // field throws into the generic error.
                var key = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(openrun.openkey)));
                var JO = JObject.Parse(key);
                var qysh = JObject.Parse(JO["params"].ToString())["qysh"].ToString();
                var fjh = JObject.Parse(JO["params"].ToString())["fjh"].ToString();
                SettingAdmin admin = new SettingAdmin();
                var functionPath = admin.ReadSetting("functionPath", "");
                // errorstr is cleared first, so any text present after RunEXE comes from this call
                // and is returned unchanged.
                errorstr = "";
                NetClientOpen.res = RunEXE(functionPath, openrun.proname, openrun.openkey, qysh, fjh); //返回信息
                if (!string.IsNullOrEmpty(errorstr))
                {
                    LogHelper.WriteLine("errorstr:" + errorstr);
                    return errorstr;
                }
                // RunEXE's result must be JSON with msg and res, which become detail and res of
                // the reply.
                var rtn = JObject.Parse(NetClientOpen.res);
                NetClientOpen.state.detail = rtn["msg"].ToString();
                NetClientOpen.res = rtn["res"].ToString();
                return JsonConvert.SerializeObject(NetClientOpen);
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        #endregion "ctrl/*"
        #region "qrqm/*"
        /// <summary>
        /// Checks account credentials either through tokenadmin.checkpwd or, for runmodel "nono",
        /// through Login.login, answering with an openresRtn.
        /// </summary>
        public string pwdcheck(string data)
        {
            openresRtn openresRtn = new openresRtn();
            try
            {
                LogHelper.WriteLine("pwdcheck:" + data);
                run_server_main();//涉及账号处理前保证基础服务正常

                string errorinfo = "";
                var openrun = JsonConvert.DeserializeObject<openrun>(data);
                pwdcheck pwdcheck = new pwdcheck();
                // The credentials come from openkey decoded the same way as in openres; dqbm
                // defaults to "1300" when absent, while a missing qysh, idcard or pwd throws into
                // the generic error.
                var key = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(openrun.openkey)));
                var JO = JObject.Parse(key);
                var dqbm = (JO["dqbm"] == null ? "1300" : JO["dqbm"].ToString());
                pwdcheck.qysh = JO["qysh"].ToString();
                pwdcheck.idcard = JO["idcard"].ToString();
                pwdcheck.pwd = JO["pwd"].ToString();
                if (string.IsNullOrEmpty(openrun.runmodel))
                {
                    // A check that passes but leaves errorinfo set is still reported as CodePar,
                    // with errorinfo as res.
                    if (tokenadmin.checkpwd(pwdcheck.qysh, pwdcheck.idcard, pwdcheck.pwd, ref errorinfo, dqbm))
                    {
                        if (string.IsNullOrEmpty(errorinfo)) openresRtn.state.code = (int)RetCode.Complete;
                        else
                        {
                            openresRtn.state.code = (int)RetCode.CodePar;
                            openresRtn.res = errorinfo;
                        }
                    }
                    else
                    {
                        openresRtn.state.code = (int)RetCode.CodePar;
                        openresRtn.res = errorinfo;
                    }
                    return JsonConvert.SerializeObject(openresRtn);
                }
                else if (openrun.runmodel == "nono")
                {
                    nuonuoUser user = null;
                    // On failure, Login.login writes its message straight into res. The plain
                    // login-failure text is replaced with an "unsupported system" message on XP,
                    // and on success the session id is returned as cookie.
                    if (!Login.login(pwdcheck.qysh, pwdcheck.idcard, pwdcheck.pwd, ref user, ref openresRtn.res))
                    {
                        openresRtn.state.code = (int)RetCode.CodePar;
                        if (openresRtn.res == "登录失败")
                        {
                            if (tokenadmin.systemisXP())
                                openresRtn.res = "暂不支持此系统";
                        }
                    }
                    else openresRtn.cookie = user.SCSESSIONID;

                    return JsonConvert.SerializeObject(openresRtn);
                }
                // Any other runmodel returns the reply untouched, with code Complete.
                return JsonConvert.SerializeObject(openresRtn);
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Logs in to the tax service either with credentials supplied in the request or with
        /// settings fetched for the locally found device, answering ErrOth with the error text on
        /// failure.
        /// </summary>
        public string JXlogin(string data)
        {
            try
            {
                LogHelper.WriteLine("JXlogin:" + data);
                run_server_main();//涉及账号处理前保证基础服务正常

                var stateRtn = new stateRtn();

                // A non-empty PublicVar.PLFPTJCXState blocks every login and is returned as the
                // detail.
                if (!string.IsNullOrEmpty(PublicVar.PLFPTJCXState))
                {
                    stateRtn.state.code = (int)RetCode.ErrOth;
                    stateRtn.state.detail = PublicVar.PLFPTJCXState;
                    return JsonConvert.SerializeObject(stateRtn);
                }
                // The whole request, not a field of it, is the encoded key; after this line data
                // holds the decoded JSON, which is also what the catch block logs.
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                JObject JO = JObject.Parse(data);
                var dqbm = (JO["dqbm"] == null ? "1300" : JO["dqbm"].ToString());
                var EtaxCardId = (JO["EtaxCardId"] == null ? "" : JO["EtaxCardId"].ToString());
                var EtaxPwd = (JO["EtaxPwd"] == null ? "" : JO["EtaxPwd"].ToString());
                var DZSWJ_TGC = (JO["DZSWJ_TGC"] == null ? "" : JO["DZSWJ_TGC"].ToString());
                var Equip_Pwd = (JO["Equip_Pwd"] == null ? "" : JO["Equip_Pwd"].ToString());
                string err = "";
                var SBLayerSeq = "";
                var EtaxUserType = "";
                var createTime = "";
                var jxret = false;
                // Either an ID/password pair or a DZSWJ_TGC value is enough to log in directly,
                // without looking up a device.
                if ((!string.IsNullOrEmpty(EtaxCardId) && !string.IsNullOrEmpty(EtaxPwd)) || !string.IsNullOrEmpty(DZSWJ_TGC))
                {
                    jxret = JXloginless(null, JO["qysh"].ToString().Trim(), EtaxCardId, EtaxPwd, "", ref err, DZSWJ_TGC, dqbm);
                }
                else
                {
                    // A device found locally is used only if its qysh matches the request's;
                    // otherwise an empty device carrying just the requested qysh takes its place.
                    var device = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                    if (device.data.qysh != JO["qysh"].ToString())
                        device = new findDeviceRtn();
                    device.data.qysh = JO["qysh"].ToString();
                    var entId = (JO["entId"] == null ? "" : JO["entId"].ToString());
                    var userId = (JO["userId"] == null ? "" : JO["userId"].ToString());
                    var otherUserType = "3"; var superSBBM = "";
                    // getToken must succeed before getSetting fills in the tax ID, password, layer
                    // sequence, equipment password and creation time for the device.
                    jxret = ObbezoSvrInft.getToken(ref err);
                    if (jxret)
                    {
                        var outMess = "";
                        var settingEquipPwd = "";
                        jxret = ObbezoSvrInft.getSetting(device.data.sblx, device.data.sbbh, entId, userId, device.data.qysh, otherUserType
                                    , device.data.fjh, device.data.sbbh, ref outMess, ref EtaxCardId, ref EtaxPwd, ref SBLayerSeq
                                    , ref settingEquipPwd, ref createTime, ref err);
                        LogHelper.WriteLine("Etax_Id" + EtaxCardId + ",outmsg" + createTime);
                        // An equipment password sent in the request takes priority over the one
                        // from the settings.
                        if (string.IsNullOrEmpty(Equip_Pwd)) Equip_Pwd = settingEquipPwd;
                    }
                    // The login is still attempted after a failed settings lookup when an
                    // equipment password is known, though err may then hold the lookup's error.
                    if (jxret || !string.IsNullOrEmpty(Equip_Pwd))
                    {
                        jxret = JXloginless(device, JO["qysh"].ToString().Trim(), EtaxCardId, EtaxPwd, Equip_Pwd, ref err, "", dqbm);
                    }
                }
                if (!jxret)
                {
                    stateRtn.state.code = (int)RetCode.ErrOth;
                    stateRtn.state.detail = err;
                }
                return JsonConvert.SerializeObject(stateRtn);
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// 更新企业工作状态
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string WorkStateQuery(string data)
        {
            try
            {
                LogHelper.WriteLine("WorkStateQuery:" + data);
                var WorkStateQuery = new WorkStateQuery();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                JObject JO = JObject.Parse(data);
                var qysh = JO["qysh"].ToString();
                JxPublicInterface.InterfaceModel.WorkStateQuery SelecVat = new JxPublicInterface.InterfaceModel.WorkStateQuery();
                // Fetches the company's work state and counts for the given qysh; when the lookup
                // fails, the reply is ErrOth with the detail the lookup wrote.
                if (JxInterfaceChoose.WorkStateQuery(qysh, out SelecVat, out WorkStateQuery.state.detail))
                {
                    WorkStateQuery.data.tjFlag = SelecVat.tjFlag;
                    WorkStateQuery.data.qmFlag = SelecVat.qmFlag;
                    WorkStateQuery.data.sqtjsj = SelecVat.sqtjsj;
                    WorkStateQuery.data.tjwcsj = SelecVat.tjwcsj;
                    WorkStateQuery.data.qrqmsj = SelecVat.qrqmsj;
                    WorkStateQuery.data.qxFlag = SelecVat.qxFlag;
                    // workstate is derived from the request, completion and confirmation times
                    // returned by the lookup.
                    WorkStateQuery.data.workstate = workstate(SelecVat.sqtjsj, SelecVat.tjwcsj, SelecVat.qrqmsj);
                    var qyxx = InterfaceModel.tokenadmin.getqyxx(qysh);
                    WorkStateQuery.data.ssq = qyxx.ssq;
                    WorkStateQuery.data.dqjzrq = qyxx.G_Czjzrq;
                    WorkStateQuery.data.kpqsrq = qyxx.G_Kpqsrq;
                    WorkStateQuery.data.kpjzrq = qyxx.G_Kpjzrq;
                    // When the company record has no period, it is fetched through UPssq with a
                    // base64 request built here; only a Complete reply fills it in.
                    if (string.IsNullOrEmpty(WorkStateQuery.data.ssq))
                    {
                        var jo = "{\"qysh\":\"" + qysh + "\"}";
                        jo = Convert.ToBase64String(Encoding.UTF8.GetBytes(jo));
                        var UPssq = JsonConvert.DeserializeObject<PeriodQueryResponse>(this.UPssq(jo));
                        if (UPssq.state.code == (int)RetCode.Complete) WorkStateQuery.data.ssq = UPssq.data.ssq;
                    }

                    // tjjg is a list of ';'-separated entries with seven '='-separated fields
                    // each. The loop stops before the last segment, so "a;b;" yields two entries,
                    // and an entry with any other field count is skipped silently.
                    if (!string.IsNullOrEmpty(SelecVat.tjjg))
                    {
                        var tmpArray = SelecVat.tjjg.Split(';');
                        for (var i = 0; i < tmpArray.Length - 1; i++)
                        {
                            var info = tmpArray[i];
                            var strtmps = info.Split('=');
                            if (strtmps.Length == 7)
                            {
                                var tib_yhfx_xtgg_dkfpflData = new tjjg();
                                tib_yhfx_xtgg_dkfpflData.fplx = strtmps[0];
                                tib_yhfx_xtgg_dkfpflData.dkfpfs = strtmps[1];
                                tib_yhfx_xtgg_dkfpflData.dkzje = strtmps[2];
                                tib_yhfx_xtgg_dkfpflData.dkzyxse = strtmps[3];
                                tib_yhfx_xtgg_dkfpflData.bdkfpfs = strtmps[4];
                                tib_yhfx_xtgg_dkfpflData.bdkzje = strtmps[5];
                                tib_yhfx_xtgg_dkfpflData.bdkzyxse = strtmps[6];
                                WorkStateQuery.data.tjjg.Add(tib_yhfx_xtgg_dkfpflData);
                            }
                        }
                    }
                    // qrqmtjjg uses the same layout with four fields per entry: invoice type,
                    // count, total amount and total tax.
                    if (!string.IsNullOrEmpty(SelecVat.qrqmtjjg))
                    {
                        var tmpArray = SelecVat.qrqmtjjg.Split(';');
                        for (var i = 0; i < tmpArray.Length - 1; i++)
                        {
                            var info = tmpArray[i];
                            var strtmps = info.Split('=');
                            if (strtmps.Length == 4)
                            {
                                var tib_yhfx_xtgg_dkfpflData = new SignatureStatistic();
                                tib_yhfx_xtgg_dkfpflData.fplx = strtmps[0];
                                tib_yhfx_xtgg_dkfpflData.fpfs = strtmps[1];
                                tib_yhfx_xtgg_dkfpflData.zje = strtmps[2];
                                tib_yhfx_xtgg_dkfpflData.zyxse = strtmps[3];
                                WorkStateQuery.data.qrqmtjjg.Add(tib_yhfx_xtgg_dkfpflData);
                            }
                        }
                    }

                    // The company, period and work state are saved through FPCService.addQyxx. Its
                    // out message overwrites detail even on success, and a failure sets NoUpdate
                    // while the data gathered above is still returned.
                    if (!FPCService.addQyxx(new InterfaceModel.FPCModel.FPCQyxx()
                    {
                        qysh = qysh,
                        ssyf = WorkStateQuery.data.ssq,
                        jxzt = WorkStateQuery.data.workstate
                    }, out WorkStateQuery.state.detail))
                    {
                        WorkStateQuery.state.code = (int)RetCode.NoUpdate;
                    }
                }
                else WorkStateQuery.state.code = (int)RetCode.ErrOth;

                return JsonConvert.SerializeObject(WorkStateQuery);
            }
            catch (Exception e)
            {
                LogHelper.WriteLine(e.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }



        #endregion
    }
}
