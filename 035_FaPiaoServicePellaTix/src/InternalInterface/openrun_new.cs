/*
 * Dispatches local launch requests that arrive as JSON: the "func" field picks a handler that
 * starts a configured tool through ProDownload.exe, opens a URL in the browser, or starts the
 * social insurance fee tool found in the uninstall registry. Tool launches first pass the gates in
 * openstate (device match on a local service, a run-once rule and the currently pinned tax number)
 * before a Base64 JSON package is handed to ProDownload.exe. Every process start goes through
 * RunAsync, which first asks a running proSerMain over a named pipe and otherwise starts the
 * program directly. Handlers return string status codes and put details in out_data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using RenleDex;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;

namespace FaPiaoService.PellaTix.InternalInterface
{
    public static class openrun_new
    {
        private static string LogFileName = "openrun_new";
        /// <summary>
        /// Set by RunAsync once proSerMain accepts an elevated start; nothing in this class clears
        /// it.
        /// </summary>
        public static bool have_admin = false;
        public static string main(string data, out string out_data, out string msg)
        {
            msg = "";
            out_data = "";
            try
            {
                JObject need = JObject.Parse(data);
                // A missing "func" makes this ToString throw, which is caught below and reported
                // as "49000".
                string func = need["func"].ToString();
                openrun_Delegate _openrun;//定义方法对象

                string error = "";
                switch (func)
                {
                    case "openrun":
                        _openrun = openrun_old;
                        break;
                    case "openurl":
                        _openrun = openurl;
                        break;
                    case "opensbf":
                        _openrun = opensbf;
                        break;
                    // Unrecognised names fall through to open, which does nothing and returns an
                    // empty status.
                    default:
                        _openrun = open;
                        break;
                }

                // Each handler parses the whole request again; out_data and msg are passed by ref
                // so the handler fills the caller's out values.
                return _openrun(data, ref out_data, ref msg);
            }
            catch (Exception ex)
            {
                // Any exception from parsing or from a handler becomes "49000", with the full
                // exception text both returned in msg and logged.
                msg = ex.ToString();
                LogHelper.Log(LogFileName, ex.ToString());
                return "49000";
            }
        }
        #region 内部方法
        #region 委托
        private delegate string openrun_Delegate(string data, ref string out_data, ref string msg);
        #endregion
        /// <summary>
        /// Always returns "10000"; the outcome is carried in out_data, either a state JSON with
        /// code 200 or the non-empty error text left by RunEXENoSync.
        /// </summary>
        private static string openrun_old(string data, ref string out_data, ref string errorstr)
        {
            JObject need = JObject.Parse(data);
            stateRtn stateRtn = new stateRtn();
            openrun openrun = JsonConvert.DeserializeObject<openrun>(need["data"].ToString());
            errorstr = "";
            string strPlan = AppDomain.CurrentDomain.BaseDirectory;

            // When keymodel cannot repair the key it returns an empty string, which decodes to an
            // empty decstr and skips the block below.
            string decstr = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(openrun.openkey)));

            string qysh = "";
            string fjh = "";
            string sbbm = "";
            // hide and open default to true and are false only for "0", while progress is true
            // only for "1"; e.g. hide "" gives true, hide "1" gives true, progress "" gives false.
            bool hide = string.IsNullOrEmpty(openrun.hide) ? true : openrun.hide == "0" ? false : true;
            bool progress = (string.IsNullOrEmpty(openrun.progress) ? false : openrun.progress == "1" ? true : false);
            bool open = string.IsNullOrEmpty(openrun.open) ? true : openrun.open == "0" ? false : true;
            bool isupdate = false;
            // The decoded key is JSON; for "Browser" it is not read at all, and for "server_main"
            // only the update flag is read.
            if (!string.IsNullOrEmpty(decstr) && openrun.proname != "Browser")
            {
                JObject openrun_data = JObject.Parse(decstr);
                if (openrun.proname != "server_main")
                {
                    // Each field comes from the top level when present, otherwise from "params",
                    // which may hold a nested object or a JSON string.
                    qysh = openrun_data["qysh"] == null ? JObject.Parse(openrun_data["params"].ToString())["qysh"].ToString() : openrun_data["qysh"].ToString();
                    fjh = openrun_data["fjh"] == null ? JObject.Parse(openrun_data["params"].ToString())["fjh"].ToString() : openrun_data["fjh"].ToString();
                    sbbm = openrun_data["sbbm"] == null ? JObject.Parse(openrun_data["params"].ToString())["sbbm"].ToString() : openrun_data["sbbm"].ToString();
                }
                //是否更新
                isupdate = openrun_data["update"] != null && openrun_data["update"].ToString() == "1";

                // An update request, like progress "1", makes the program name the progress value
                // passed on to ProDownload.
                if (isupdate)
                {
                    openrun.progress = openrun.proname;
                }
            }
            if (progress)
            {
                openrun.progress = openrun.proname;
            }

            // keymodel runs again so that ProDownload and the state checks get the repaired key,
            // not the raw one.
            RunEXENoSync(strPlan, openrun.proname, keymodel(openrun.openkey), qysh, out errorstr, fjh, sbbm, hide, open, openrun);

            if (string.IsNullOrEmpty(errorstr))
            {
                stateRtn.state.code = 200;
                out_data = JsonConvert.SerializeObject(stateRtn);
            }
            else
            {
                out_data = errorstr;
            }
            return "10000";
        }

        private static string keymodel(string openkey)
        {
            // Turns ':' back into '=' where padding arrived altered: "abc:=" becomes "abc==", and
            // ':' followed by a space or a no-break space becomes "=".
            openkey = openkey.Replace(":=", "==").Replace(": ", "=").Replace(":\u00A0", "=");
            ///控制台软件部分传来的字符串末尾没有“==”，在控制台调用时就会报错这个错误“Invalid length for a Base-64 char array or string.”。原因是控制台传来的字符串末尾少了'='
            try
            {
                // The decode only tests validity; its result is discarded and the key string
                // itself is returned.
                Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
                return openkey;
            }
            catch
            {
            }
            // Appending "==" helps only when the length is two more than a multiple of four, e.g.
            // 6 characters become 8; other lengths still fail and an empty string is returned.
            openkey += "==";
            try
            {
                Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
                return openkey;
            }
            catch
            {
                return "";
            }
        }
        #region openrun
        private class state
        {
            public int code = 200;
            public string detail = "";
        }
        /// <summary>
        /// Serialised as {"state":{"code":...,"detail":...}}; code 200 marks success and 900 an
        /// error built by funError.
        /// </summary>
        private class stateRtn
        {
            public state state = new state();
        }
        /// <summary>
        /// Deserialised from the request's "data" member; every field is a string, and openrun_old
        /// decides what the flags mean.
        /// </summary>
        private class openrun
        {
            public string openkey = "";
            public string proname = "";
            public string runmodel = "";
            public string hide = "";
            public string open = "";
            public string progress = "";
            public string usingenuoyun = "";
        }

        /// <summary>
        /// Serialised to JSON, Base64-encoded and passed as the only command-line argument to
        /// ProDownload.exe.
        /// </summary>
        private class ProDownload
        {
            public string exeplan = "";
            public string name = "";
            public string openkey = "";
            public bool open = false;
            public bool hide = true;
            public string progress = "";
            public string usingenuoyun = "";
        }
        #region 错误
        /// <summary>
        /// An empty ex gives a fixed fallback detail text.
        /// </summary>
        private static string funError(string ex = "")
        {
            stateRtn stateRtn = new stateRtn();
            stateRtn.state.code = 900;
            if (ex != "") stateRtn.state.detail = ex; else stateRtn.state.detail = "未知";
            return JsonConvert.SerializeObject(stateRtn);
        }
        #endregion
        private static string GetIniHelpPath(string FPath, string first, string last)
        {
            // Reads with an empty default, so callers treat "" as not configured.
            IniFile ini1 = new IniFile(FPath);
            string logfile = ini1.ReadString(first, last, "");
            return logfile;
        }
        /// <summary>
        /// Returns the string value from the service's LocalMachine registry key; a missing key or
        /// value gives Default, a non-string value gives "-1", and a null Default is first turned
        /// into "-1".
        /// </summary>
        private static string ReadSetting(String Key, String Default)
        {
            if (Default == null)
            {
                Default = "-1";
            }
            RegistryKey rsg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Alritec\AlritecService");

            if (rsg != null)
            {
                object data = rsg.GetValue(Key, Default);
                rsg.Close();
                if (data != null)
                {
                    if ((data is string) == true)
                    {
                        string res = data.ToString();

                        return res;
                    }
                    else
                    {
                        return "-1";
                    }
                }
                else
                    return "-1";
            }
            else
                return Default;
        }
        private static string GetProRunState(string name, string openkey)
        {
            // Names the status ini for this program under functionPath\FUNCTION\<name>\; any
            // missing link (no ini name, no file, no xmid) means nothing blocks and "" is
            // returned.
            string qymc = GetIniHelpPath(AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI", name, "openoneini");
            if (string.IsNullOrEmpty(qymc))
                return "";
            string functionPath = ReadSetting("functionPath", "");
            if (!File.Exists(functionPath + "FUNCTION\\" + name + "\\" + qymc)) return "";
            //配置文件
            string inisb = GetIniHelpPath(AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI", name, "xmid");
            if (string.IsNullOrEmpty(inisb)) return "";
            // An empty openkey makes this parse throw; RunEXENoSync catches that and reports its
            // generic system error.
            string decstr = Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
            JObject openrun_data = JObject.Parse(decstr);
            // xmid names a field of the decoded key whose value is a comma list with spaces
            // removed, e.g. "a, b" gives a and b.
            string[] esscsb = openrun_data[inisb].ToString().Replace(" ", "").Split(',');
            foreach (var nameb in esscsb)
            {
                string runname = GetIniHelpPath(functionPath + "FUNCTION\\" + name + "\\" + qymc, nameb, "runname");
                // A runname in the status ini overrides the process name; without one, the list
                // entry itself is used as the process name.
                bool pdauoken = Process.GetProcessesByName(string.IsNullOrEmpty(runname) ? nameb : runname).ToList().Count > 0;
                // Blocks only when the entry has a non-empty state and its process is running;
                // that entry's message becomes the error text, and the first such entry wins.
                if (!string.IsNullOrEmpty(GetIniHelpPath(functionPath + "FUNCTION\\" + name + "\\" + qymc, nameb, "state")) & pdauoken)
                {
                    return GetIniHelpPath(functionPath + "FUNCTION\\" + name + "\\" + qymc, nameb, "message");
                }
            }
            return "";
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: ini present, Web_url
        /// configured, program status from GetProRunState, then openstate's device, run-once and
        /// current-taxpayer rules. ProDownload.exe is started only if all of them pass, and
        /// errorstr ends up empty on success.
        /// </summary>
        static void RunEXENoSync(string strPlan, string name, string openkey, string qysh, out string errorstr, string fjh = "", string sbbm = "", bool hide = true, bool open = true, openrun openrun = null)
        {
            if (!File.Exists(strPlan + "ProDownload.INI"))
            {
                errorstr = funError("配置文件不存在");
                return;
            }
            string prostate = GetIniHelpPath(strPlan + "ProDownload.INI", name, "prostate");

            try
            {
                string exeplan = GetIniHelpPath(strPlan + "ProDownload.INI", name, "Web_url");
                if (string.IsNullOrEmpty(exeplan))
                {
                    errorstr = funError("文件未路径未配置");
                    return;
                }

                string ProRunState = GetProRunState(name, openkey);
                if (!string.IsNullOrEmpty(ProRunState))
                {
                    errorstr = funError(ProRunState);
                    return;
                }

                // Runs last among the checks because currpro may write the requested tax number
                // into the ini as the current one.
                string stateMsg = openstate.state(name, qysh, fjh, sbbm);
                if (!string.IsNullOrEmpty(stateMsg))
                {
                    errorstr = funError(stateMsg);
                    return;
                }

                ProDownload ProDownload = new ProDownload();
                ProDownload.name = name;
                ProDownload.exeplan = exeplan;
                ProDownload.openkey = openkey;
                ProDownload.open = open;
                ProDownload.hide = hide;
                // Without an openrun object, progress and usingenuoyun stay empty.
                if (openrun != null)
                {
                    ProDownload.progress = openrun.progress;
                    ProDownload.usingenuoyun = openrun.usingenuoyun;
                }
                // RunAsync clears errorstr on success; on failure it holds whatever proSerMain
                // replied, which may be empty.
                RunAsync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ProDownload))), out errorstr);
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                // Exceptions, including a bad key or ini value, are logged and reported with a
                // generic message instead of the exception text.
                errorstr = funError("系统异常，请刷新重试或联系管理员");
            }
        }

        #endregion

        #region openurl
        /// <summary>
        /// 打开网页
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static string openurl(string data, ref string out_data, ref string errorstr)
        {
            JObject json = JObject.Parse(data);
            // Here "data" is the URL itself, a plain string rather than an object.
            string url = json["data"].ToString();
            RegistryKey rk = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command\");
            string cmd = "";
            if (rk != null)
            {
                cmd = Convert.ToString(rk.GetValue(""));
                rk.Close();
            }
            // Cuts the first character and the last nine from the registry command; a value of
            // nine characters or fewer is kept as read.
            if (cmd.Length > 9) cmd = cmd.Substring(1, cmd.Length - 10);
            LogHelper.Log(LogFileName, "浏览器可执行文件路径=》" + cmd);
            // When no browser executable is found, the URL goes to the shell, but only if it is an
            // absolute http or https URL; anything else returns "40000" without starting a
            // process.
            if (!File.Exists(cmd))
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                    return "40000";
                Process.Start(url);
                return "10000";
            }
            else
            {
                // A found browser is started with the URL as its argument and admin false, so
                // proSerMain is asked for a normal start.
                bool runres = RunAsync(cmd, url, out out_data, false);
                return runres ? "10000" : "40000";
            }
        }
        #endregion

        /// <summary>
        /// Handles every unknown func; the empty string it returns is passed back as main's status
        /// code.
        /// </summary>
        private static string open(string data, ref string out_data, ref string error)
        {
            return "";
        }



        /// <summary>
        /// Shape of the findDevice reply from the local device service: the state plus the detected
        /// device's tax number, extension, type and device number.
        /// </summary>
        private class findDeviceRtn : stateRtn
        {
            public findDeviceData data = new findDeviceData();
        }

        private class findDeviceData
        {
            public string qymc = "";
            public string qysh = "";
            public string fjh = "";
            public string sblx = "";
            public string dqbm = "";
            public string sbbh = "";
            public string swjg = "";
            public string swjgdm = "";
            public string ydsb = "";
        }

        #region opensbf
        /// <summary>
        /// 打开社保费工具
        /// </summary>
        private static string opensbf(string data, ref string out_data, ref string error)
        {
            JObject json = JObject.Parse(data);
            // arg is passed unchanged as the tool's command line; path is optional.
            string urlstr = json["data"]["arg"].ToString();
            string sbfPath = "";
            string askPath = json["data"]["path"] == null ? "" : json["data"]["path"].ToString();
            // Scans the 32-bit uninstall entries under WOW6432Node for subkeys containing "_is1";
            // the first whose DisplayName contains the fixed client name supplies InstallLocation.
            string bj64 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
            if (RegEditHelper.KeyExist(Registry.LocalMachine, bj64))
            {
                string[] names = RegEditHelper.SearchFileContains(Registry.LocalMachine, bj64);
                foreach (var name in names)
                {
                    if (name.Contains("_is1"))
                    {
                        LogHelper.Log(LogFileName, "subkey=》" + bj64 + @"\" + name);
                        if (RegEditHelper.ValueExist(Registry.LocalMachine, bj64 + @"\" + name, "DisplayName"))
                        {
                            string subDisplayName = RegEditHelper.ReadValue(Registry.LocalMachine, bj64 + @"\" + name, "DisplayName");
                            LogHelper.Log(LogFileName, "DisplayName=》" + subDisplayName);
                            if (subDisplayName.Contains("社保费管理客户端"))
                            {
                                sbfPath = RegEditHelper.ReadValue(Registry.LocalMachine, bj64 + @"\" + name, "InstallLocation");
                                // The executable name is appended directly, so this relies on
                                // InstallLocation ending with a directory separator.
                                sbfPath += @"EPEvenue_SB.exe";
                                break;
                            }
                        }
                        else
                        {
                            LogHelper.Log(LogFileName, "DisplayName=》不存在");
                        }
                    }
                }
            }
            // a path the request names is started only inside the tool's own install folder
            if (askPath != "")
                sbfPath = sbfPath != "" && Path.GetFullPath(askPath).StartsWith(Path.GetDirectoryName(Path.GetFullPath(sbfPath)) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) ? askPath : "";
            // No registry match, or a requested path outside the install folder, gives "40001"; a
            // failed start gives "40000".
            if (sbfPath == "")
                return "40001";
            else
                return RunAsync(sbfPath, urlstr, out out_data) ? "10000" : "40000";

        }
        #endregion


        /// <summary>
        /// Prefers proSerMain when a process of that name or its .vshost is running: the request is
        /// JSON with func "open", the path as Base64 of its UTF-8 bytes, arg JSON-escaped, and
        /// admin "1" or "0". Only a pipe call that succeeds and is answered with "200" counts;
        /// otherwise the program is started through ProcessHelper. On success out_data is cleared,
        /// so callers read an empty out_data as success.
        /// </summary>
        public static bool RunAsync(string path, string arg, out string out_data, bool admin = true)
        {
            bool res = false;
            out_data = "";
            LogHelper.Log(LogFileName, "RunAsync=》" + path);
            if (ProcessHelper.AppExists("proSerMain") || ProcessHelper.AppExists("proSerMain.vshost"))
            {
                res = send(@"{""func"":""open"",""path"":""" + Convert.ToBase64String(Encoding.UTF8.GetBytes(path)) + @""",""arg"":" + JsonConvert.ToString(arg) + @",""admin"":""" + (admin ? "1" : "0") + @"""}", out out_data);
                LogHelper.Log(LogFileName, "proSerMain返回=》" + out_data);
            }
            if (!res || out_data != "200")
                res = ProcessHelper.RunAsync(path, arg, false);
            else
            {
                // Records that an elevated start went through proSerMain.
                if (admin) have_admin = true;
            }
            if (res) out_data = "";
            return res;
        }
        private static bool send(string msg, out string out_data)
        {
            // Uses the named pipe "pro_main" on the local machine (".").
            return HTTPHelper.NamedPipeRequest(msg, out out_data, ".", "pro_main");
        }
        #endregion

        #region 启动执行外网任务
        /// <summary>
        /// Launch gates driven by ProDownload.INI. The static fields load once, when the class is
        /// first used, so later edits to softlist are not seen until the process restarts, and port
        /// keeps the first device service port it finds.
        /// </summary>
        private class openstate
        {
            public static string appPath = AppDomain.CurrentDomain.BaseDirectory;
            public static IniFile ini = new IniFile(appPath + "ProDownload.INI");
            /// <summary>
            /// 判断没有运行软件
            /// </summary>
            public static bool softlistrun = false;
            /// <summary>
            /// Comma-separated names of the programs that pin the current taxpayer.
            /// </summary>
            public static string softlist = ini.ReadString("RunState", "softlist", "");
            /// <summary>
            /// Stays "" after a failed probe, so the next call probes again.
            /// </summary>
            public static string port = "";

            /// <summary>
            /// Recomputes softlistrun first because runkprj and currpro both read it; the device
            /// check, the run-once check and the current-taxpayer check then run in that order, and
            /// the first non-empty message is returned.
            /// </summary>
            public static string state(string name, string qysh, string fjh, string sbbm)
            {
                #region 集成接口---->打开软件状态
                softlistrun = softliststate();
                string prostate = runkprj(name, qysh, fjh, sbbm);
                if (string.IsNullOrEmpty(prostate))
                {
                    string prorun = runonly(name);
                    if (string.IsNullOrEmpty(prorun))
                    {
                        string currProRun = currpro(name, qysh, fjh, sbbm);
                        return currProRun;
                    }
                    else
                    {
                        return prorun;
                    }
                }
                else
                {
                    return prostate;
                }
                #endregion
            }

            /// <summary>
            /// 软件锁
            /// 1、常规必开
            /// 2、下载专票服务 插卡金税盘 税控key有岁控服务软件  其他情况都会提示已经有软件在运行。
            /// 3、互斥体
            /// </summary>
            /// <returns></returns>

            public static string runkprj(string name, string qysh, string fjh, string sbbm)
            {
                // Only the four invoicing program names are checked; every other name passes.
                switch (name)
                {
                    case "KP_JSP":
                    case "KPV3_JSP":
                    case "KP_SKP":
                    case "KP_UKEY":
                        {
                            // When a program from softlist is already running, the device check is
                            // skipped and currpro decides.
                            if (softlistrun)
                            {
                                return "";
                            }
                            //端口查看
                            if (port == "") port = get_port();
                            // A device service that cannot be reached is no objection, so the
                            // launch goes ahead.
                            if (port == "") return "";
                            LogHelper.Log(LogFileName, "port=>" + port);
                            string url = "http://127.0.0.1:" + port + "/?func=findDevice";
                            string _out_data = "", _out_msg = "";
                            // Waits up to 600000 ms (ten minutes); a failed request also lets the
                            // launch go ahead.
                            if (!get_jcfw(url, ref _out_data, ref _out_msg, 600000)) return "";
                            findDeviceRtn rtn = JsonConvert.DeserializeObject<findDeviceRtn>(_out_data);

                            // A reply with an empty qysh is treated as no device present.
                            if (string.IsNullOrEmpty(rtn.data.qysh))
                            {
                                return "未检测到设备";
                            }
                            // Type "4" devices are matched on device number and all others on
                            // extension; both sides are trimmed, e.g. qysh " 123" equals "123".
                            if (rtn.data.sblx == "4")
                            {
                                if (rtn.data.qysh.Trim() != qysh.Trim() || rtn.data.sbbh.Trim() != sbbm.Trim())
                                    return "检测到税号" + rtn.data.qysh.Trim() + ",设备编号" + rtn.data.sbbh.Trim() + "的设备，请打开此税号的相关工具";
                            }
                            else
                            {
                                if (rtn.data.qysh.Trim() != qysh.Trim() || rtn.data.fjh.Trim() != fjh.Trim())
                                    return "检测到税号" + rtn.data.qysh.Trim() + "." + rtn.data.fjh.Trim() + "的设备，请打开此税号的相关工具";
                            }
                            return "";
                        }
                    default:
                        return "";
                }
            }

            /// <summary>
            /// 软件运行 强制软件只能运行一次
            /// </summary>
            /// <returns></returns>
            public static string runonly(string name)
            {
                #region 集成接口
                // runonly must be exactly "true"; the display name is decoded from NameB as Base64
                // UTF-8 even when it is not needed.
                string openstate = ini.ReadString(name, "runonly", "");
                string runname = ini.ReadString(name, "runname", "");
                string Name = Encoding.UTF8.GetString(Convert.FromBase64String(ini.ReadString(name, "NameB", "")));
                if (openstate == "true")
                {
                    if (Process.GetProcessesByName(runname).ToList().Count > 0)
                    {
                        return "已经有软件\"" + Name + "\"在运行，不允许重复启动";
                    }
                    return "";
                }
                else
                    return "";
                #endregion
            }

            /// <summary>
            /// 1.查看配置文件 currQysh currShbm
            /// 2.允许软件: 如果小软件运行阻止其他操作 主软件进程小软件为空打开的时候心啊是打开的小软件的
            /// </summary>
            /// <returns></returns>
            public static string currpro(string name, string qysh, string fjh, string sbbm)
            {
                // Programs outside softlist are not restricted here.
                if (new List<string>(softlist.Split(',')).Contains(name))
                {
                    string currQysh = ini.ReadString("RunState", "currQysh", "");
                    string currFjh = ini.ReadString("RunState", "currFjh", "");
                    string currSbbm = ini.ReadString("RunState", "currSbbm", "");
                    bool qyshpd = qysh.Trim() == currQysh.Trim(), wljhpd = fjh.Trim() == currFjh.Trim(), sbbmpd = sbbm.Trim() == currSbbm.Trim();
                    // True only when tax number, extension and device number all match the stored
                    // ones after trimming.
                    if ((qyshpd && wljhpd) != false && sbbmpd)
                    {
                        return "";
                    }
                    else
                    {
                        // While a softlist program is running, a different identity is refused;
                        // the message names the device number when one is stored, otherwise the
                        // tax number and extension.
                        if (softlistrun)
                        {
                            if (!string.IsNullOrEmpty(currSbbm))
                                return "已打开税号" + currQysh + "，设备编号" + currSbbm + "相关工具，只能打开此税号的相关工具";
                            else
                                return "已打开税号" + currQysh + "." + currFjh + "相关工具，只能打开此税号的相关工具";
                        }
                        else
                        {
                            // No softlist program is running, so the requested identity becomes
                            // the current one in the ini and later launches are compared with it.
                            ini.WriteString("RunState", "currQysh", qysh);
                            ini.WriteString("RunState", "currFjh", fjh);
                            ini.WriteString("RunState", "currSbbm", sbbm);
                            return "";
                        }
                    }
                }
                return "";
            }

            public static bool softliststate()
            {
                // Returns true at the first softlist entry whose runname process is running and
                // records that name as currRunName; when none runs, the ini is left unchanged.
                string[] softlistN = softlist.Split(',');
                foreach (var sna in softlistN)
                {
                    var runnameC = ini.ReadString(sna, "runname", "");
                    //检测启动项进程
                    if (Process.GetProcessesByName(runnameC).ToList().Count > 0)
                    {
                        ini.WriteString("RunState", "currRunName", runnameC);
                        return true;
                    }
                }
                return false;
            }





            private static string get_port()
            {
                string _out_data = "", _out_msg = "";
                // Probes 51617, 61617 and 9432, then 2201 through 2250, each with a one-second
                // timeout, which is 53 attempts when nothing answers; the first port whose GET
                // succeeds is returned.
                if (get_jcfw("http://127.0.0.1:" + "51617", ref _out_data, ref _out_msg, 1000)) return "51617";
                if (get_jcfw("http://127.0.0.1:" + "61617", ref _out_data, ref _out_msg, 1000)) return "61617";
                if (get_jcfw("http://127.0.0.1:" + "9432", ref _out_data, ref _out_msg, 1000)) return "9432";
                for (int i = 2201; i < 2251; i++)
                {
                    if (get_jcfw("http://127.0.0.1:" + i.ToString(), ref _out_data, ref _out_msg, 1000)) return i.ToString("0");
                }
                return "";
            }

            /// <summary>
            /// True only when a response body was read without an exception; on failure msg holds
            /// the exception text and out_data is left unchanged. The finally block aborts the
            /// request and closes any response.
            /// </summary>
            private static bool get_jcfw(string url, ref string out_data, ref string msg, int Timeout = 600000)
            {
                HttpWebRequest http = null;
                HttpWebResponse HttpWResp = null;
                try
                {
                    msg = "";
                    http = HttpWebRequestExtension.Create(url);
                    http.Accept = "*/*";
                    http.Method = "GET";
                    http.Timeout = Timeout;
                    HttpWResp = (HttpWebResponse)http.GetResponseSwitch();
                    out_data = HttpWResp.GetResponseString();
                    return true;
                }
                catch (Exception ex)
                {
                    msg = ex.ToString();
                    return false;
                }
                finally
                {
                    if (http != null)
                        http.Abort();
                    if (HttpWResp != null)
                        HttpWResp.Close();
                }
            }
        }
        #endregion
    }
}
