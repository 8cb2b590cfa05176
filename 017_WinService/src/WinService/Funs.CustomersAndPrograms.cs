/*
 * Handles requests whose string argument is passed through keymodel, Base64-decoded and parsed as
 * UTF-8 JSON. The query methods hand the parsed fields to LANVIREX.BuyerInvoiceQueryService, the
 * update methods to CallTeltavanInterface.UpdateYDSJ_SPKH, and the delete methods to
 * CallTeltavanInterface.BatchDeleteSpKh; each of these methods returns the result object as JSON.
 * Any exception in the request methods is logged and answered with a funError message instead of
 * that JSON. RunEXE, RunEXENoSync and RunDownLoad launch helper programs: either by loading a DLL
 * and invoking its Main through reflection, or by starting an executable through
 * ProcHelper.RunAsync, often via ProDownload.exe configured from ProDownload.INI. The launch
 * methods report failures by setting the shared errorstr or deviceError fields rather than by
 * their return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Reflection;
using QuaneTia.Tool;
using PublicInterface;
using UuidHelper = FaPiaoService.PellaTix.CommonBase.UuidHelper;

namespace WinService
{
    partial class Funs
    {


        /// <summary>
        ///获取企业识别及存储秘码列表 
        /// </summary>
        public string GetQyxxList(string data)
        {
            // rtn is created before the try so the service's out parameters write straight into
            // its fields; a false return only sets state.code to 400, with state.detail holding
            // whatever text the service put out.
            GetQyxxList rtn = new GetQyxxList();
            try
            {
                LogHelper.WriteLine("GetQyxxList:" + data);
                // data is reassigned to the decoded JSON, so the catch logs the decoded text once
                // this line has succeeded, and the raw input if Base64 decoding throws.
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                JObject o = JObject.Parse(data);
                int interfaceCode = int.Parse(o["interfaceCode"].ToString());
                // Only model is optional and defaults to 0; a missing interfaceCode, qysh or cxtj
                // gives a null token whose ToString throws, which ends in the catch.
                int Model = int.Parse(o["model"] == null ? "0" : o["model"].ToString());
                string qysh = o["qysh"].ToString();
                string cxtj = o["cxtj"].ToString();
                LANVIREX.BuyerInvoiceQueryService _qymp = new LANVIREX.BuyerInvoiceQueryService();
                // On success the list lands in rtn.qyxxs; state.code is not touched and keeps the
                // value stateRtn's type gives it.
                if (!_qymp.GetQyxxList(qysh, cxtj, out rtn.qyxxs, out rtn.state.detail, interfaceCode, Model))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }


            // The object is serialized even when state.code is 400, so callers must read the code
            // rather than rely on an error string.
            return JsonConvert.SerializeObject(rtn);
        }


        /// <summary>
        ///获取企业识别及存储秘码 
        /// </summary>
        public string GetQyxxMx(string data)
        {
            GetQyxxMx rtn = new GetQyxxMx();
            try
            {
                LogHelper.WriteLine("GetQyxxMx:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                JObject o = JObject.Parse(data);
                int interfaceCode = int.Parse(o["interfaceCode"].ToString());
                string qysh = o["qysh"].ToString();
                PublicInterface.Qyxx q = new PublicInterface.Qyxx();
                // The nested qyxx object is required; local must read as a boolean, e.g. JSON true
                // becomes "True" through ToString and bool.Parse accepts it, while "1" would
                // throw.
                q.qymc = o["qyxx"]["qymc"].ToString();
                q.qysh = o["qyxx"]["qysh"].ToString();
                q.local = bool.Parse(o["qyxx"]["local"].ToString());

                LANVIREX.BuyerInvoiceQueryService _qymp = new LANVIREX.BuyerInvoiceQueryService();
                // Unlike the list query, no model value is read or passed here.
                if (!_qymp.GetQyxxMx(qysh, q, out rtn.QyxxMx, out rtn.state.detail, interfaceCode))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }


        /// <summary>
        ///查询商品信息列表
        /// </summary>
        public string GetSpxxList(string data)
        {
            GetSpxxList rtn = new GetSpxxList();
            try
            {
                LogHelper.WriteLine("GetSpxxList:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                JObject o = JObject.Parse(data);
                int interfaceCode = int.Parse(o["interfaceCode"].ToString());
                string qysh = o["qysh"].ToString();
                string cxtj = o["cxtj"].ToString();
                LANVIREX.BuyerInvoiceQueryService _qymp = new LANVIREX.BuyerInvoiceQueryService();
                // Results go to rtn.bmInfos; failure handling matches the other queries.
                if (!_qymp.GetSpxxList(qysh, cxtj, out rtn.bmInfos, out rtn.state.detail, interfaceCode))
                    rtn.state.code = 400;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }


        /// <summary>
        ///单个更新客户信息
        /// </summary>
        public string changeKHXX(string data)
        {
            stateRtn rtn = new stateRtn();
            try
            {
                LogHelper.WriteLine("changeKHXX:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                JObject o = JObject.Parse(data);
                #region 新增逻辑，没有bm  增加 bm

                // strkhxxs must be a JSON array; the tokens in the list are the ones inside o, so
                // the defaults set below change o itself and show up in the string built
                // afterwards.
                List<JToken> jts = o["strkhxxs"].ToList();
                foreach (JToken jt in jts)
                {
                    // A missing or empty bm takes the khsh value, e.g. {"khsh":"A1"} becomes
                    // {"khsh":"A1","bm":"A1"}, and only falls back to a new UUID when khsh is also
                    // missing or empty.
                    if (jt["bm"] == null || jt["bm"].ToString() == "")
                    {
                        if (jt["khsh"] != null && jt["khsh"].ToString() != "")
                            jt["bm"] = jt["khsh"].ToString();
                        else
                            jt["bm"] = UuidHelper.NewUuid().ToString();
                    }

                    if (jt["wj"] == null || jt["wj"].ToString() == "")
                    {
                        // wj defaults to the string "1" for any item without a usable value.
                        jt["wj"] = "1";
                    }

                }
                #endregion
                // Serializing after the loop is what carries the filled-in bm and wj values to the
                // remote update.
                string strkhxxs = o["strkhxxs"].ToString();

                // Customer updates use the "khxxs" target with the "updateKhxxList" method; a
                // false return sets code 400 with the callee's detail text.
                if (!LANVIREX.CallTeltavanInterface.UpdateYDSJ_SPKH("khxxs", "updateKhxxList", strkhxxs, ref rtn.state.detail))
                    rtn.state.code = 400;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }


        /// <summary>
        ///单个更新商品信息
        /// </summary>
        public string changeSPXX(string data)
        {
            stateRtn rtn = new stateRtn();
            try
            {
                LogHelper.WriteLine("changeSPXX:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                JObject o = JObject.Parse(data);
                #region 新增逻辑，没有bm  增加id bm
                // Product updates read the same "strkhxxs" key as customer updates.
                List<JToken> jts = o["strkhxxs"].ToList();
                foreach (JToken jt in jts)
                {
                    if (jt["id"] == null || jt["id"].ToString() == "")
                    {
                        // Only items lacking an id get a fresh UUID string; existing ids are kept.
                        jt["id"] = UuidHelper.NewUuid().ToString();
                    }
                    if (jt["bm"] == null || jt["bm"].ToString() == "")
                    {
                        // The default bm is the current UTC time in whole milliseconds since
                        // 1970-01-01, stored as a JSON number rather than a string, e.g. 1.5
                        // seconds after the epoch gives 1500.
                        jt["bm"] = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds;
                    }

                    if (jt["wj"] == null || jt["wj"].ToString() == "")
                    {
                        jt["wj"] = "1";
                    }
                }
                #endregion
                string strkhxxs = o["strkhxxs"].ToString();

                // Product updates go to the "spxxs" target with "updateSpxxList".
                if (!LANVIREX.CallTeltavanInterface.UpdateYDSJ_SPKH("spxxs", "updateSpxxList", strkhxxs, ref rtn.state.detail))
                    rtn.state.code = 400;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 批量删除客户信息
        /// </summary>
        public string delKHXX(string data)
        {
            stateRtn rtn = new stateRtn();
            try
            {
                LogHelper.WriteLine("delKHXX:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                JObject o = JObject.Parse(data);
                string qysh = o["qysh"].ToString();
                List<String> datas = new List<string>();
                // Each element of datas is turned into text with ToString, so string elements pass
                // their plain value and object elements pass their JSON text.
                List<JToken> jts = o["datas"].ToList();
                foreach (JToken jt in jts)
                    datas.Add(jt.ToString());
                LANVIREX.BuyerInvoiceQueryService _qymp = new LANVIREX.BuyerInvoiceQueryService();
                // Customer deletion is keyed by qysh and uses the "plDeleteKhxxByQysh" method
                // name.
                if (!LANVIREX.CallTeltavanInterface.BatchDeleteSpKh(qysh, "plDeleteKhxxByQysh", datas, "0", ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }

        /// <summary>
        /// 批量删除商品信息
        /// </summary>
        public string delSPXX(string data)
        {
            stateRtn rtn = new stateRtn();
            try
            {
                LogHelper.WriteLine("delSPXX:" + data);
                data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keymodel(data)));
                JObject o = JObject.Parse(data);
                string qysh = o["qysh"].ToString();
                List<String> datas = new List<string>();
                List<JToken> jts = o["datas"].ToList();
                foreach (JToken jt in jts)
                    datas.Add(jt.ToString());
                LANVIREX.BuyerInvoiceQueryService _qymp = new LANVIREX.BuyerInvoiceQueryService();
                // Product deletion uses the "plDeleteSpxxByIds" method name with the same argument
                // layout as customer deletion.
                if (!LANVIREX.CallTeltavanInterface.BatchDeleteSpKh(qysh, "plDeleteSpxxByIds", datas, "0", ref rtn.state.detail))
                    rtn.state.code = 400;

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

            return JsonConvert.SerializeObject(rtn);
        }







        /// <summary>
        /// 等待子程序运行完成
        /// </summary>
        public string RunEXE(string strPlan, string name, string data = "", string qysh = "", string fjh = "", string sbbm = "")
        {

            // The return value stays empty unless a branch sets it; failures are reported through
            // errorstr or deviceError while "" is returned.
            string result = "";

            try
            {
                #region exe运行
                switch (name)
                {
                    case "GetDeviceMsg":

                        // This path keeps backslashes as written, unlike the CylaTix branch which
                        // converts them to the platform separator.
                        string GetDeviceMsg = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\Device\\GetDeviceMsg.dll";
                        if (!File.Exists(GetDeviceMsg))
                        {
                            // This branch reports through deviceError, not errorstr, so callers of
                            // this name must read that field.
                            deviceError = funError("不支持此服务");
                            return "";
                        }
                        // Main is looked up by name on GetDeviceMsg.Program and invoked on a new
                        // instance with one string array holding data; its return value is cast to
                        // string, so a non-string result throws an InvalidCastException.
                        Assembly deviceMsgAssembly = Assembly.LoadFrom(GetDeviceMsg);
                        Type deviceMsgType = deviceMsgAssembly.GetType("GetDeviceMsg.Program");
                        object deviceMsgProgram = Activator.CreateInstance(deviceMsgType);
                        MethodInfo deviceMsgMain = deviceMsgType.GetMethod("Main");
                        String[] deviceMsgArgs = new String[1] { data };

                        // Exceptions thrown inside the invoked Main arrive wrapped in
                        // TargetInvocationException and are handled by the catch below.
                        result = (string)deviceMsgMain.Invoke(deviceMsgProgram, new object[] { deviceMsgArgs });

                        break;
                    case "UpdateService":
                        // The update program receives data Base64-encoded as its argument and is
                        // not awaited; result stays "".
                        ProcHelper.RunAsync(System.AppDomain.CurrentDomain.BaseDirectory + "UpdateService.exe",
                            System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(data))
                            , null);
                        break;
                    case "CylaTix":
                        // A non-empty message from GetProRunState stops the launch before the DLL
                        // is loaded.
                        String err = GetProRunState(name, data);
                        if (!String.IsNullOrEmpty(err))
                        {
                            errorstr = funError(err);
                            return "";
                        }

                        // CylaTix's Main gets two arguments: an empty first element and data
                        // second.
                        String[] args = new String[2] { "", data };
                        String m_CylaTix = (AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\CylaTix\\CylaTix.dll").Replace('\\', Path.DirectorySeparatorChar);
                        if (!File.Exists(m_CylaTix))
                        {
                            errorstr = funError("不支持此服务");
                            return "";
                        }

                        Type cylaTixType = Assembly.LoadFrom(m_CylaTix).GetType("CylaTix.Program");
                        object cylaTixProgram = Activator.CreateInstance(cylaTixType);
                        MethodInfo cylaTixMain = cylaTixType.GetMethod("Main");
                        result = (string)cylaTixMain.Invoke(cylaTixProgram, new object[] { args });
                        break;
                    case "AlritecBrowser":
                        string AlritecBrowser = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\AlritecBrowser\\AlritecBrowserC.exe";
                        if (!File.Exists(AlritecBrowser))
                        {
                            // When the browser executable is missing, the call returns "Browser"
                            // at once and a background task calls openrun for the Browser program
                            // with open "0".
                            result = "Browser";
                            Task.Factory.StartNew(() =>
                            {
                                Funs fs = new Funs();
                                fs.openrun("{\"proname\":\"Browser\",\"openkey\":\"\",\"hide\":\"0\",\"open\":\"0\",\"progress\":\"Browser\"}");
                            });
                            return result;
                        }
                        //启动税务盘sever_app,检查是否正常 
                        Task.Factory.StartNew(run_serverapp);
                        Task.Factory.StartNew(() =>
                        {
                            Funs fs = new Funs();
                            // data is Base64-encoded before being placed in openkey; Base64 text
                            // needs no JSON escaping, so building the JSON by concatenation stays
                            // well formed.
                            fs.openrun("{\"proname\":\"Browser\",\"openkey\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(data)) + "\",\"hide\":\"0\",\"open\":\"1\"}");
                        });
                        break;
                    default:


                        #region 客户端检查功能

                        // The default path runs three checks in order: GetProRunState, then the
                        // INI Web_url entry, then openstate.state; the first non-empty message
                        // goes into errorstr and "" is returned.
                        String str = GetProRunState(name, data);
                        if (!String.IsNullOrEmpty(str))
                        {
                            errorstr = funError(str);
                            return "";
                        }

                        // Quotes and a literal ".ZIP" are stripped from Web_url, e.g.
                        // "\"Tool.ZIP\"" becomes "Tool" and the program run is strPlan +
                        // FUNCTION\name\Tool.exe; Replace is case-sensitive, so ".zip" would
                        // remain.
                        string file_url = GetIniHelpPath(AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI", name, "Web_url").Replace("\"", "").Replace(".ZIP", "");

                        if (string.IsNullOrEmpty(file_url))
                        {
                            errorstr = funError("执行文件未找到");
                            return "";
                        }


                        string s = QuaneTia.Tool.openstate.state(name, qysh, fjh, sbbm);
                        if (!string.IsNullOrEmpty(s))
                        {
                            errorstr = funError(s);
                            return "";
                        }

                        #endregion

                        // Here data is passed raw, not Base64-encoded as in the UpdateService
                        // branch, and the path is rooted at strPlan instead of BaseDirectory.
                        ProcHelper.RunAsync(strPlan + "FUNCTION\\" + name + "\\" + file_url + ".exe", data, null);

                        break;
                }

                #endregion
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                // result is still returned after an exception, so it may hold a value set before
                // the failure.
                errorstr = funError("系统异常，请刷新重试或联系管理员");

            }
            return result;


        }


        /// <summary>
        /// 运行exe不等待返回结果 
        /// 使用下载平台打开exe
        /// </summary>
        public void RunEXENoSync(string strPlan, string name, string openkey, string qysh, string fjh = "", string sbbm = "", bool hide = true, bool open = true, openrun openrun = null)
        {
            SettingAdmin _setting = new SettingAdmin();

            // Every launch through ProDownload.exe depends on ProDownload.INI under strPlan;
            // without it the method stops with an error.
            if (!File.Exists(strPlan + "ProDownload.INI"))
            {
                errorstr = funError("配置文件不存在");
                return;
            }

            string state = GetIniHelpPath(strPlan + "ProDownload.INI", name, "prostate");
            try
            {

                // Web_url is used as read, without the quote and ".ZIP" stripping applied in
                // RunEXE.
                string url = GetIniHelpPath(strPlan + "ProDownload.INI", name, "Web_url");
                if (string.IsNullOrEmpty(url))
                {
                    errorstr = funError("文件未路径未配置");
                    return;
                }

                #region 客户端检查功能
                // The same run-state and openstate checks as RunEXE's default branch guard this
                // launch, with openkey in place of data.
                string s = GetProRunState(name, openkey);
                if (!string.IsNullOrEmpty(s))
                {
                    errorstr = funError(s);
                    return;
                }

                string stateerr = openstate.state(name, qysh, fjh, sbbm);
                if (!string.IsNullOrEmpty(stateerr))
                {
                    errorstr = funError(stateerr);
                    return;
                }

                #endregion

                // The ProDownload object tells ProDownload.exe what to run and how; progress and
                // usingenuoyun are copied only when an openrun object is supplied.
                ProDownload obj = new ProDownload();
                obj.name = name;
                obj.exeplan = url;
                obj.openkey = openkey;
                obj.open = open;
                obj.hide = hide;
                if (openrun != null)
                {
                    obj.progress = openrun.progress;
                    obj.usingenuoyun = openrun.usingenuoyun;
                }
                // The settings travel as Base64 of their JSON text in a single argument, and the
                // process is started without waiting.
                ProcHelper.RunAsync(strPlan + "ProDownload.exe",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj)))
                , null);



            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                errorstr = funError("系统异常，请刷新重试或联系管理员");
            }

        }
        /// <summary>
        /// 运行exe不等待返回结果 
        /// 使用下载平台下载exe
        /// </summary>
        public void RunDownLoad(string strPlan, string name)
        {
            SettingAdmin _setting = new SettingAdmin();

            if (!File.Exists(strPlan + "ProDownload.INI"))
            {
                errorstr = funError("配置文件不存在");
                return;
            }

            string state = GetIniHelpPath(strPlan + "ProDownload.INI", name, "prostate");
            // A program whose INI prostate is "downloding" is not downloaded again; the message
            // comes from getProState.
            if (state == "downloding")
            {
                errorstr = funError(getProState(state));
                return;
            }

            try
            {

                string url = GetIniHelpPath(strPlan + "ProDownload.INI", name, "Web_url");
                if (string.IsNullOrEmpty(url))
                {
                    errorstr = funError("文件未路径未配置");
                    return;
                }

                // Only name and exeplan are set, leaving openkey, open, hide and progress at their
                // defaults.
                ProDownload obj = new ProDownload();
                obj.name = name;
                obj.exeplan = url;
                ProcHelper.RunAsync(strPlan + "ProDownload.exe",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj)))
                , null);



            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                errorstr = funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// Maps a prostate value from ProDownload.INI to a message: "" means not installed,
        /// "downloding" downloading, "ok" installed, and any other value is echoed after an
        /// unknown-state prefix.
        /// </summary>
        public string getProState(String proInfo)
        {
            switch (proInfo)
            {
                case ""://请安装
                    return "应用程序未安装";
                case "downloding":
                    return "应用程序正在下载";
                case "ok":
                    return "应用程序已安装";
                default:
                    return "状态未知：" + proInfo;
            }
        }


        /// <summary>
        /// 启动server_main,并测试服务端是否正常工作
        /// </summary>
        public static void run_server_main()
        {
            //检查server_main是否在运行
            if (!InterfaceModel.tokenadmin.server_mainisAlive())
            {
                // When server_main is not alive it is started through openrun and then polled once
                // a second up to five times; the method returns after at most about five seconds
                // whether or not it came up.
                Funs _funs = new Funs();
                _funs.openrun("{\"proname\":\"server_main\",\"openkey\":\"\",\"hide\":\"0\"}");
                for (int i = 0; i < 5; i++)
                {
                    System.Threading.Thread.Sleep(1000);
                    if (InterfaceModel.tokenadmin.server_mainisAlive())
                    {
                        break;
                    }
                }
            }
        }


    }
}
