/*
 * Routes a JSON request of the form {func, params} to a handler and returns a status code string,
 * with "10000" for success and "99" or a 4xxxx code for failure, while the response text and error
 * text come back through out parameters. The handlers look up progress records, read cookie files,
 * start an external executable, open a browser, and run two batch screenshot workflows. Those
 * workflows log in, open one browser window per script entry, and report task status to a remote
 * task center. Other handlers save, crop and zip files, or write log lines. Temporary files share
 * filetempPath: savefile writes into it, zipfile reads from it, and clear prunes it, with every
 * caller-supplied name checked by IsUnderFolder before use.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.InternalInterface.FPDK;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;
using FaPiaoService.PellaTix.InternalInterface.QDPT;
using FaPiaoService.PellaTix.InternalInterface.YCSManger;
using FaPiaoService.PellaTix.StrategyFunction.FaPiaoProgress;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace FaPiaoService.PellaTix.StrategyFunction.FaPiao
{
    /// <summary>
    /// Stateless apart from the static temp path and the cached script texts. Every public handler
    /// takes a JSON string and returns a code string.
    /// </summary>
    class getFP
    {
        /// <summary>
        /// 临时文件存储路径
        /// </summary>
        private static string filetempPath = AppDomain.CurrentDomain.BaseDirectory + "filetemp\\";
        /// <summary>
        /// Invoke has no try block, so reqStr that is not valid JSON throws from JObject.Parse
        /// here. Each handler catches its own errors. Every case serializes params back to a
        /// string, so each handler parses its own input.
        /// </summary>
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            JObject vobj = JObject.Parse(reqStr);

            //方法名校验
            if (vobj["func"] == null || string.IsNullOrWhiteSpace(vobj["func"].ToString()))
            {
                respStr = "";
                errMsg = "方法名不能为空!";
                return "99";
            }
            //参数校验
            if (vobj["params"] == null)
            {
                respStr = "";
                errMsg = "参数不能为空!";
                return "99";
            }

            string func = vobj["func"].ToString();

            switch (func)
            {
                // The params are handed over through a file: they are written to a file named by a
                // new GUID in FUNCTION\admin\, and only that GUID is passed as the argument of the
                // launched executable. When RunAsync reports false, errMsg comes from RunAsync and
                // the code is 40000.
                case "runexe":
                    respStr = "";
                    Guid guid = Guid.NewGuid();
                    string path = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\admin\\";
                    File.WriteAllText(path + guid.ToString(), JsonConvert.SerializeObject(vobj["params"]));
                    if (InternalInterface.openrun_new.RunAsync(path + "365yuncaishui.exe", guid.ToString(), out errMsg, true) == false)
                        return "40000";
                    else
                        return "10000";
                // These cases pass the serialized params to the named class unchanged and return
                // whatever code and texts it produces.
                case "getJXGX":
                    return DeductionQuery2.get_JXGX(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                case "getFPXX":
                    return getFPXX.get_FPXX(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                case "getFPXX2":
                    return getFPXX2.get_FPXX2(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                case "getDKFPXX":
                    return YGetDKFPXX.get_DKFPXX(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                case "getProgress":
                    return getProgress(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                case "getCookies":
                    return getCookies(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                // params is deserialized into Browser only to read exe. The value "QT" selects
                // BrowserQT and any other value selects Browser, and both receive the original
                // params string.
                case "openurl":
                    Browser browser = JsonConvert.DeserializeObject<Browser>(JsonConvert.SerializeObject(vobj["params"]));
                    if (browser.exe == "QT")
                        return BrowserQT.main(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                    else
                        return Browser.main(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                case "opensbjt":
                    return opensbjt(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                case "open_gsxt_jt":
                    return open_gsxt_jt(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                case "savefile":
                    return savefile(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                case "zipfile":
                    return zipfile(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                case "log":
                    return log(JsonConvert.SerializeObject(vobj["params"]), out respStr, out errMsg);
                // An unrecognised func returns "99", with the name added to errMsg.
                default:
                    {
                        respStr = "";
                        errMsg = "不存在的方法名：" + func;
                        return "99";
                    }
            }
        }
        /// <summary>
        /// Returns the progress record for progress_id, serialized as JSON. The codes are 40001 for
        /// an empty id, 40002 when progressAdmin has no such record, and 40000 for any exception
        /// such as invalid JSON.
        /// </summary>
        public static string getProgress(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            try
            {
                JObject vobj = JObject.Parse(reqStr);
                // A missing key and an empty value both become "", so both give 40001.
                string progress_id = vobj["progress_id"] == null ? "" : vobj["progress_id"].ToString();
                if (string.IsNullOrEmpty(progress_id))
                {
                    errMsg = "progress_id不能为空";
                    return "40001";
                }
                progress p = progressAdmin.FindProgress(progress_id);
                if (p == null)
                {
                    errMsg = "进度" + progress_id + "不存在";
                    return "40002";
                }
                respStr = JsonConvert.SerializeObject(p);
                return "10000";
            }
            catch
            {
                errMsg = "参数错误";
                return "40000";
            }
        }
        /// <summary>
        /// Returns the text of a named file in the tempgetcookie folder under the plugin directory.
        /// 40002 means the name is valid but the file does not exist yet, so a caller can poll
        /// until it appears.
        /// </summary>
        public static string getCookies(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            try
            {
                JObject vobj = JObject.Parse(reqStr);
                string filename = vobj["filename"] == null ? "" : vobj["filename"].ToString();
                if (string.IsNullOrEmpty(filename))
                {
                    errMsg = "filename不能为空";
                    return "40001";
                }
                string pluginName = "plug";
                string directtory = "365WebBrowser";
                string library_path = AppDomain.CurrentDomain.BaseDirectory + pluginName + "\\" + directtory;
                // A name such as "..\\x.txt" resolves outside tempgetcookie and is rejected with
                // the same 40000 code as a parse error.
                if (!IsUnderFolder(library_path + "\\tempgetcookie\\", library_path + "\\tempgetcookie\\" + filename))
                {
                    errMsg = "参数错误";
                    return "40000";
                }
                if (!File.Exists(library_path + "\\tempgetcookie\\" + filename))
                {
                    errMsg = "还未获取到cookie";
                    return "40002";
                }
                // The file content is returned as it is, without any parsing.
                respStr = File.ReadAllText(library_path + "\\tempgetcookie\\" + filename);

                return "10000";
            }
            catch
            {
                errMsg = "参数错误";
                return "40000";
            }
        }
        /// <summary>
        /// Resolves both paths with GetFullPath and tests a case-insensitive prefix. Adding the
        /// separator to root stops a sibling folder from matching: with root "C:\\a\\filetemp", a
        /// path "C:\\a\\filetemp2\\x" would otherwise pass. Example: "C:\\a\\filetemp\\..\\b"
        /// resolves to "C:\\a\\b" and fails.
        /// </summary>
        private static bool IsUnderFolder(string folder, string path)
        {
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Deletes every file under filetempPath, including subfolders, whose creation time is more
        /// than one day old. Directories are kept, and an exception from Delete is passed to the
        /// caller.
        /// </summary>
        public static void clear()
        {
            if (Directory.Exists(filetempPath))
            {
                DirectoryInfo di = new DirectoryInfo(filetempPath);
                FileInfo[] fis = di.GetFiles("*", SearchOption.AllDirectories);
                foreach (FileInfo fi in fis)
                {
                    // Example: a file created at 09:00 yesterday gives 09:00 today, which is
                    // earlier than 09:01 now, so the file is deleted.
                    if (fi.CreationTime.AddDays(1) < DateTime.Now)
                        fi.Delete();
                }
            }
        }

        /// <summary>
        /// Cache for the screenshot script list. An empty string means not loaded yet.
        /// </summary>
        private static string sbjt_js_ = "";
        /// <summary>
        /// Loads the script list once: a JSON array of objects with url and js fields. The remote
        /// config copy is fetched first, and a local file in the base directory replaces it when
        /// that file exists. If both give an empty string the cache stays empty, and the next
        /// access tries again.
        /// </summary>
        public static string ShenbaoScreenshotScript
        {
            get
            {
                if (sbjt_js_ == "")
                {
                    sbjt_js_ = Https.http_cul_htxx_config(upLoadInfo.dqbmConfig("urlbase_config") + "/sbjt_js_cs.txt");
                    // The local file wins, although the remote request has already been made.
                    if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\sbjt_js_cs.txt"))
                        sbjt_js_ = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "\\sbjt_js_cs.txt");
                }
                return sbjt_js_;
            }
        }
        /// <summary>
        /// Parses reqStr as an array of company entries, handles them on a background task, and
        /// returns 10000 at once. For each entry it reports status "1", runs three logins to
        /// collect cookies, then opens one browser per script and waits for it to close. It reports
        /// "2" when done or "3" with a reason on failure. Entry fields are read before the inner
        /// try, so only failures after that point are reported through updateTask.
        /// </summary>
        public static string opensbjt(string reqStr, out string respStr, out string errMsg)
        {
            LogHelper.Log("sbjt", "版本1");
            errMsg = "";
            respStr = "";

            try
            {
                // A body that is not a JSON array throws here, and the outer catch returns 49004.
                JArray qyList = JArray.Parse(reqStr);
                if (qyList != null)
                {
                    // Fire-and-forget: nothing waits for this task, and its progress is visible
                    // only through updateTask calls and log lines.
                    Task.Factory.StartNew(() =>
                    {
                        foreach (var item in qyList)
                        {
                            string retCode = "",
                                   status = "",
                                   remark = "";
                            var info = JObject.Parse(item.ToString());
                            var ycsinfo = JObject.Parse(info["ycsInfo"].ToString());
                            string agencyId = ycsinfo["agencyId"].ToString();
                            string userId = ycsinfo["userId"].ToString();
                            // The first SerializeObject turns ycsinfo into JSON text, and the
                            // second turns that text into a quoted JavaScript string literal.
                            // Example: {"a":1} becomes "{\"a\":1}", so the statement stores the
                            // JSON text under the localStorage key "ycsInfo".
                            string ycsInfo = "window.localStorage.setItem(\"ycsInfo\"," + JsonConvert.SerializeObject(JsonConvert.SerializeObject(ycsinfo)) + ");";
                            string taskId = ycsinfo["taskId"].ToString();
                            string recordsId = ycsinfo["recordsId"].ToString();
                            string loginInfo = info["loginInfo"].ToString();
                            LoginCache tmpCache = new LoginCache();
                            tmpCache = JsonConvert.DeserializeObject<LoginCache>(info["loginInfo"]["params"].ToString());
                            // type stays "97" only when it is already "97". Any other value,
                            // including null, becomes "98". The result is also part of the cache
                            // key below.
                            tmpCache.type = tmpCache.type == "97" ? tmpCache.type : "98";
                            try
                            {
                                //发送ycs开始
                                updateTask(taskId, recordsId, "1", tmpCache.qysh + "开始处理");
                                //处理js文件
                                var jsonArray = JArray.Parse(ShenbaoScreenshotScript);
                                // With an empty script list the entry is marked failed. continue
                                // moves on to the next entry and skips the status "2" update.
                                if (jsonArray.Count == 0)
                                {
                                    updateTask(taskId, recordsId, "3", "获取sbjt_js_cs.txt失败");
                                    continue;
                                }
                                List<string> jss = new List<string>();
                                List<string> urls = new List<string>();
                                //获取 JSON 数组中的每个对象
                                foreach (var jsonObject in jsonArray)
                                {
                                    var obj = JObject.Parse(jsonObject.ToString());
                                    jss.Add(obj["js"].ToString());
                                    urls.Add(obj["url"].ToString());
                                }

                                // This first login must return 10000. Any other code reports
                                // status "3" with the returned status and remark texts.
                                retCode = QDPTAPI.InvokeLogin(loginInfo, out status, out remark);//必要操作（每次点击ycs操作都会找代理商比对企业，由于批量问题，可能会并发操作）
                                if (retCode == "10000")
                                {
                                    status = "";
                                    remark = "";
                                    // The cached login is found by qysh, account and type joined
                                    // with no separator, and on a hit it fills tmpCache with
                                    // etax_host and the credentials.
                                    if (!QDPTIterface.GetQyxx_local_first(tmpCache.qysh + tmpCache.account + tmpCache.type, ref tmpCache))
                                    {
                                        remark = "企业未登录";
                                        updateTask(taskId, recordsId, "3", remark);
                                        continue;
                                    }
                                    // The same parameters are sent to both logins below. Only host
                                    // changes, from "etax_name" to "szzh".
                                    JObject param = new JObject();
                                    param.Add("nsrsbh", tmpCache.qysh);
                                    param.Add("username", tmpCache.account);
                                    param.Add("password", tmpCache.pwd);
                                    param.Add("type", tmpCache.type);
                                    param.Add("host", "etax_name");
                                    param.Add("real", false);
                                    retCode = HeBeiETaxExt.login_etax(JsonConvert.SerializeObject(param), out status, out remark);
                                    if (retCode == "10000")
                                    {
                                        JObject reqobj = JObject.Parse(status);
                                        // dzswj_cookie is a JSON object. The loop keeps only its
                                        // last property, so {"a":"1","b":"2"} yields name b and
                                        // value 2.
                                        var etaxCookie = JObject.Parse(reqobj["dzswj_cookie"].ToString());
                                        string dzswj_cookie_name = "";
                                        string dzswj_cookie_value = "";
                                        foreach (JProperty token in etaxCookie.Properties())
                                        {
                                            dzswj_cookie_name = token.Name.ToString();
                                            dzswj_cookie_value = token.Value.ToString();
                                        }
                                        status = "";
                                        remark = "";
                                        param.Remove("host");
                                        param.Add("host", "szzh");
                                        retCode = HeBeiETaxExt.login_etax(JsonConvert.SerializeObject(param), out status, out remark);
                                        if (retCode == "10000")
                                        {
                                            JObject reqobj1 = JObject.Parse(status);
                                            var szzhCookie = JObject.Parse(reqobj1["dzswj_cookie"].ToString());
                                            string szzh_cookie_name = "";
                                            string szzh_cookie_value = "";
                                            foreach (JProperty token in szzhCookie.Properties())
                                            {
                                                szzh_cookie_name = token.Name.ToString();
                                                szzh_cookie_value = token.Value.ToString();
                                            }
                                            //执行360浏览器操作
                                            for (int i = 0; i < jss.Count; i++)
                                            {
                                                int fail_count = 0;
                                                //检测失败数量
                                                selectTask(agencyId, userId, out fail_count);

                                                //记录类名及创建时间
                                                string tag = DateTime.Now.ToString();
                                                int th = 0;
                                                // th counts browser processes whose title is the tag
                                                // or empty, taken before launch. It is the baseline
                                                // for seeing the new window appear and later
                                                // disappear.
                                                foreach (Process p in Process.GetProcesses())
                                                {
                                                    //365shenbao、365WebBrowser为主进程名，子进程进程名相同，主窗口标题不同。
                                                    if (p.ProcessName == "365WebBrowserQT" && (p.MainWindowTitle == tag || p.MainWindowTitle == ""))
                                                        th++;
                                                }
                                                string varr = jss[i];
                                                string js = ycsInfo + varr;
                                                //设置cookie
                                                string link = "https://" + tmpCache.etax_host + urls[i];
                                                // When the URL contains "ruuid=", the current UTC
                                                // time is appended as milliseconds since the Unix
                                                // epoch, giving a different value on each launch.
                                                if (link.Contains("ruuid="))
                                                {
                                                    DateTime nowdateUTC = DateTime.UtcNow;
                                                    DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); // 将 Unix 起始时间与 UTC 时间相结合
                                                    TimeSpan timeDifference = nowdateUTC - startTime; // UTC 时间与 Unix 起始时间的时间差
                                                    long milliseconds = (long)timeDifference.TotalMilliseconds; // 将时间差转换为毫秒
                                                    string uuid = milliseconds.ToString(); // 将毫秒转换为字符串
                                                    link += uuid;
                                                }
                                                JObject topform = new JObject();
                                                topform.Add("titletext", "申报截图");
                                                topform.Add("offset_y", "0");
                                                topform.Add("formtext", tag);
                                                JArray carr = new JArray();
                                                JObject config = new JObject();
                                                // URLs containing "wszm" get the cookie from the
                                                // first e-tax login. All other URLs get the cookie
                                                // from the "szzh" login. Both are set on the same
                                                // parent domain.
                                                if (link.Contains("wszm"))//无税证明
                                                {
                                                    config.Add("domain", ".chinatax.gov.cn");
                                                    config.Add("name", dzswj_cookie_name);
                                                    config.Add("value", dzswj_cookie_value);
                                                }
                                                else
                                                {
                                                    config.Add("domain", ".chinatax.gov.cn");
                                                    config.Add("name", szzh_cookie_name);
                                                    config.Add("value", szzh_cookie_value);
                                                }
                                                carr.Add(config);
                                                JObject reqJson = new JObject();
                                                reqJson.Add("id", "1");
                                                reqJson.Add("exe", "QT");
                                                reqJson.Add("url", link);
                                                // The localStorage statement comes first, so it runs
                                                // before the page script, and the combined text goes
                                                // through YCSInterface.timing before it is sent.
                                                reqJson.Add("js", YCSInterface.timing(js, 7));
                                                reqJson.Add("open", true);
                                                reqJson.Add("setting", topform);
                                                reqJson.Add("cookie", carr);
                                                //启动浏览器
                                                LogHelper.Log("sbjt", tmpCache.qysh + "启动进程");
                                                status = "";
                                                remark = "";
                                                // The request goes through JSON into BrowserQT so
                                                // that not_admin can be set. It is then serialized
                                                // again for BrowserQT.main.
                                                var browser = JsonConvert.DeserializeObject<BrowserQT>(JsonConvert.SerializeObject(reqJson));
                                                browser.not_admin = "1";
                                                retCode = BrowserQT.main(JsonConvert.SerializeObject(browser), out status, out remark);
                                                //检测浏览器是否窗口加载完毕
                                                int times = 0;
                                                // Polls at most 60 times, one second apart. It stops
                                                // as soon as the count of matching processes differs
                                                // from th, meaning a matching window has appeared or
                                                // gone. With no change it falls through after about
                                                // a minute.
                                                for (int q = 0; q < 60; q++)
                                                {
                                                    times = 0;
                                                    foreach (Process p in Process.GetProcesses())
                                                    {
                                                        if (p.ProcessName == "365WebBrowserQT" && (p.MainWindowTitle == tag || p.MainWindowTitle == ""))
                                                            times++;
                                                    }
                                                    if (times != th)
                                                    {
                                                        //一旦出现反而就跳出去
                                                        break;
                                                    }

                                                    Thread.Sleep(1000);
                                                }
                                                //检测是否退出浏览器
                                                LogHelper.Log("sbjt", tmpCache.qysh + "检测是否退出" + link);
                                                bool isQuit = false;
                                                // Waits up to 300 seconds for the count to go back
                                                // to th or to 0. Example: th 1 before launch, 2
                                                // while the window is open, and back to 1 after it
                                                // closes sets isQuit.
                                                for (int j = 0; j < 300; j++)
                                                {
                                                    times = 0;
                                                    foreach (Process p in Process.GetProcesses())
                                                    {
                                                        //365shenbao、365WebBrowser为主进程名，子进程进程名相同，主窗口标题不同。
                                                        if (p.ProcessName == "365WebBrowserQT" && (p.MainWindowTitle == tag || p.MainWindowTitle == ""))
                                                            times++;
                                                    }
                                                    LogHelper.Log("sbjt", "循环次数：" + j.ToString());
                                                    if (times == 0 || times == th)
                                                    {
                                                        isQuit = true;
                                                        break;
                                                    }
                                                    Thread.Sleep(1000);
                                                }
                                                LogHelper.Log("sbjt", tmpCache.qysh + "已退出" + link);
                                                // After a timeout isQuit stays false, and the next
                                                // script starts without the failure check.
                                                if (isQuit)
                                                {
                                                    int fail_count_now = 0;
                                                    //检测失败数量
                                                    selectTask(agencyId, userId, out fail_count_now);
                                                    // Any rise over the baseline skips the remaining
                                                    // scripts. The entry still goes on to the status "2"
                                                    // update below.
                                                    if (fail_count_now > fail_count)
                                                    {
                                                        //出现失败截图，立即退出循环，停止后续截图
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A failed "szzh" login reports status "3" with its
                                            // status and remark, then moves on to the next entry.
                                            updateTask(taskId, recordsId, "3", "登录数字账户失败 " + status + " " + remark);
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // A failed first e-tax login is reported the same way.
                                        updateTask(taskId, recordsId, "3", "登录电局失败 " + status + " " + remark);
                                        continue;
                                    }
                                }
                                else
                                {
                                    updateTask(taskId, recordsId, "3", "登录可信失败 " + status + " " + remark);
                                    continue;
                                }
                                //发送ycs处理完成
                                updateTask(taskId, recordsId, "2", tmpCache.qysh + "处理完成");
                            }
                            catch (Exception ex)
                            {
                                // Any exception inside the try is reported as status "3" with the
                                // full exception text as the remark.
                                updateTask(taskId, recordsId, "3", ex.ToString());
                            }

                        }
                    });
                }
                else
                {
                    errMsg = "无法解析为 JSON 数组，或数组为空";
                    return "49004";
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes back to the caller with 49004.
                errMsg = ex.ToString();
                return "49004";
            }
            // Success here only means the background task was queued. Each entry's outcome arrives
            // later through updateTask.
            errMsg = "请求成功,开始执行申报截图";

            return "10000";
        }


        /// <summary>
        /// Cache for the screenshot script list used when type is "jt". An empty string means not
        /// loaded yet.
        /// </summary>
        private static string gsxtjt_js_ = "";
        /// <summary>
        /// Same load rule as ShenbaoScreenshotScript, with a different file name.
        /// </summary>
        public static string GsxtScreenshotScript
        {
            get
            {
                if (gsxtjt_js_ == "")
                {
                    gsxtjt_js_ = Https.http_cul_htxx_config(upLoadInfo.dqbmConfig("urlbase_config") + "/gsxtjt_js.txt");
                    if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\gsxtjt_js.txt"))
                        gsxtjt_js_ = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "\\gsxtjt_js.txt");
                }
                return gsxtjt_js_;
            }
        }

        /// <summary>
        /// Cache for the script list used when type is anything other than "jt".
        /// </summary>
        private static string gsxt_pdf_js_ = "";
        /// <summary>
        /// Same load rule again, for the PDF script file.
        /// </summary>
        public static string gsxt_pdf_js
        {
            get
            {
                if (gsxt_pdf_js_ == "")
                {
                    gsxt_pdf_js_ = Https.http_cul_htxx_config(upLoadInfo.dqbmConfig("urlbase_config") + "/gsxt_pdf_js.txt");
                    if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\gsxt_pdf_js.txt"))
                        gsxt_pdf_js_ = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "\\gsxt_pdf_js.txt");
                }
                return gsxt_pdf_js_;
            }
        }
        /// <summary>
        /// Same background pattern as opensbjt, but with a single gsxt login whose returned cookies
        /// are all passed to the browser. Every script pass opens the entry's openurl. This method
        /// never calls updateTask: failed logins and exceptions just skip the entry, so results
        /// show only in the "gsxtjt" log and the task center's failure count.
        /// </summary>
        public static string open_gsxt_jt(string reqStr, out string respStr, out string errMsg)
        {
            LogHelper.Log("gsxtjt", "版本1");
            errMsg = "";
            respStr = "";

            try
            {
                JArray qyList = JArray.Parse(reqStr);
                if (qyList != null)
                {
                    Task.Factory.StartNew(() =>
                    {
                        foreach (var item in qyList)
                        {

                            string retCode = "",
                                   remark = "",
                                   status = "";
                            var info = JObject.Parse(item.ToString());
                            var ycsinfo = JObject.Parse(info["ycsInfo"].ToString());
                            string agencyId = ycsinfo["agencyId"].ToString();
                            string userId = ycsinfo["userId"].ToString();
                            string ycsInfo = "window.localStorage.setItem(\"ycsInfo\"," + JsonConvert.SerializeObject(JsonConvert.SerializeObject(ycsinfo)) + ");";
                            string loginInfo = info["loginInfo"].ToString();
                            // qysh is only used in log lines.
                            string qysh = info["loginInfo"]["qysh"].ToString();
                            string openurl = info["openurl"].ToString();
                            string type = info["type"].ToString();
                            try
                            {
                                //处理js文件
                                var jsonArray = JArray.Parse(type == "jt" ? GsxtScreenshotScript : gsxt_pdf_js);
                                if (jsonArray.Count < 0)
                                {
                                    continue;
                                }
                                List<string> jss = new List<string>();
                                List<string> urls = new List<string>();
                                //获取 JSON 数组中的每个对象
                                foreach (var jsonObject in jsonArray)
                                {
                                    var obj = JObject.Parse(jsonObject.ToString());
                                    jss.Add(obj["js"].ToString());
                                    urls.Add(obj["url"].ToString());
                                }
                                //获取登录参数
                                retCode = InternalInterface.gsxt.Login(loginInfo, ref status, ref remark);//必要操作（每次点击ycs操作都会找代理商比对企业，由于批量问题，可能会并发操作）
                                string loginStatus = status;
                                if (retCode == "10000")
                                {
                                    //执行360浏览器操作
                                    for (int i = 0; i < jss.Count; i++)
                                    {
                                        int fail_count = 0;
                                        //检测失败数量
                                        selectTask(agencyId, userId, out fail_count);

                                        //记录类名及创建时间
                                        string tag = DateTime.Now.ToString();
                                        int th = 0;
                                        foreach (Process p in Process.GetProcesses())
                                        {
                                            //365shenbao、365WebBrowser为主进程名，子进程进程名相同，主窗口标题不同。
                                            if (p.ProcessName == "365WebBrowserQT" && (p.MainWindowTitle == tag || p.MainWindowTitle == ""))
                                                th++;
                                        }
                                        string varr = jss[i];
                                        string js = ycsInfo + varr;
                                        //设置cookie
                                        string link = openurl;
                                        JObject topform = new JObject();
                                        topform.Add("titletext", "截图");
                                        topform.Add("offset_y", "0");
                                        topform.Add("formtext", tag);
                                        JArray carr = new JArray();
                                        // loginStatus must be JSON with a cookies array of Domain,
                                        // Name and Value fields. Each cookie is forwarded with its
                                        // own domain.
                                        JObject resobj = JObject.Parse(loginStatus);
                                        foreach (JToken a in resobj["cookies"])
                                        {
                                            JObject config = new JObject();
                                            config.Add("domain", a["Domain"].ToString());
                                            config.Add("name", a["Name"].ToString());
                                            config.Add("value", a["Value"].ToString());
                                            carr.Add(config);
                                        }

                                        // For links containing this report home path, the loginId
                                        // from the login data is added as a query string.
                                        if (link.Contains("www.hebscztxyxx.gov.cn/notice/report/home"))//工商
                                            link = link + "?loginId=" + resobj["data"]["loginId"].ToString();
                                        JObject reqJson = new JObject();
                                        reqJson.Add("id", "1");
                                        reqJson.Add("exe", "QT");
                                        reqJson.Add("url", link);
                                        reqJson.Add("js", YCSInterface.timing(js, 7));
                                        reqJson.Add("open", true);
                                        reqJson.Add("setting", topform);
                                        reqJson.Add("cookie", carr);
                                        //启动浏览器
                                        LogHelper.Log("gsxtjt", qysh + "启动进程");
                                        status = "";
                                        remark = "";
                                        var browser = JsonConvert.DeserializeObject<BrowserQT>(JsonConvert.SerializeObject(reqJson));
                                        browser.not_admin = "1";
                                        // The launch, wait and failure-count checks that follow
                                        // match those in opensbjt.
                                        retCode = BrowserQT.main(JsonConvert.SerializeObject(browser), out status, out remark);
                                        //检测浏览器是否窗口加载完毕
                                        int times = 0;
                                        for (int q = 0; q < 60; q++)
                                        {
                                            times = 0;
                                            foreach (Process p in Process.GetProcesses())
                                            {
                                                if (p.ProcessName == "365WebBrowserQT" && (p.MainWindowTitle == tag || p.MainWindowTitle == ""))
                                                    times++;
                                            }
                                            if (times != th)
                                            {
                                                //一旦出现反而就跳出去
                                                break;
                                            }

                                            Thread.Sleep(1000);
                                        }
                                        //检测是否退出浏览器
                                        LogHelper.Log("gsxtjt", qysh + "检测是否退出" + link);
                                        bool isQuit = false;
                                        for (int j = 0; j < 300; j++)
                                        {
                                            times = 0;
                                            foreach (Process p in Process.GetProcesses())
                                            {
                                                //365shenbao、365WebBrowser为主进程名，子进程进程名相同，主窗口标题不同。
                                                if (p.ProcessName == "365WebBrowserQT" && (p.MainWindowTitle == tag || p.MainWindowTitle == ""))
                                                    times++;
                                            }
                                            LogHelper.Log("gsxtjt", "循环次数：" + j.ToString());
                                            if (times == 0 || times == th)
                                            {
                                                isQuit = true;
                                                break;
                                            }
                                            Thread.Sleep(1000);
                                        }
                                        LogHelper.Log("gsxtjt", qysh + "已退出" + link);
                                        if (isQuit)
                                        {
                                            int fail_count_now = 0;
                                            //检测失败数量
                                            selectTask(agencyId, userId, out fail_count_now);
                                            if (fail_count_now > fail_count)
                                            {
                                                //出现失败截图，立即退出循环，停止后续截图
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A failed login skips the entry without any report.
                                    continue;
                                }


                            }
                            catch (Exception ex)
                            {
                                // Exceptions are dropped and the next entry is processed.
                                continue;
                            }

                        }
                    });
                }
                else
                {
                    errMsg = "无法解析为 JSON 数组，或数组为空";
                    return "49004";
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.ToString();
                return "49004";
            }
            // As in opensbjt, this only confirms that the background task was queued.
            errMsg = "请求成功,开始执行工商年报截图";

            return "10000";
        }
        /// <summary>
        /// 更新任务表
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="recordsId"></param>
        /// <param name="status"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public static bool updateTask(string taskId, string recordsId, string status, string remark)
        {
            // Always logs under "sbjt", the log that opensbjt uses.
            LogHelper.Log("sbjt", "检测状态：" + status + "  " + remark);
            string respStr0 = "", errmsg = "";
            bool bo = false;
            for (int i = 0; i < 3; i++)
            {
                // An anonymous object is serialized, so quotes and backslashes in remark, such as
                // exception text, are escaped.
                string reqStr = JsonConvert.SerializeObject(new { taskId = taskId, recordsId = recordsId, status = status, remark = remark });
                bo = upLoadInfo.httpToken(out errmsg, "/user/taskcenter/updateTask", "POST", reqStr, out respStr0, true, "https://api.taskcenter.example/gateway");
                if (bo)
                {
                    // Request and response are logged only for a successful post.
                    LogHelper.Log("sbjt", "postMsg：" + reqStr);
                    LogHelper.Log("sbjt", "recvMsg：" + respStr0);
                    return bo;
                }
            }
            return bo;
        }
        /// <summary>
        /// 检测失败数量
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static bool selectTask(string agencyId, string userId, out int fail_count)
        {
            string respStr0 = "", errmsg = "";
            fail_count = 0;
            bool bo = false;
            for (int i = 0; i < 3; i++)
            {
                // The ids are inserted without JSON escaping, so they must not contain quotes or
                // backslashes.
                string reqStr = "{\"agencyId\":\"" + agencyId + "\",\"userId\":\"" + userId + "\"}";
                bo = upLoadInfo.httpToken(out errmsg, "/user/taskcenter/selectCountByRecordsId", "POST", reqStr, out respStr0, true, "https://api.taskcenter.example/gateway");
                if (bo)
                {
                    // Parse errors or a missing code field throw to the caller. In both screenshot
                    // workflows that is inside their try.
                    JObject tmpJObject = JObject.Parse(respStr0);
                    int code = tmpJObject["code"].Value<int>();
                    // The Contains checks look at the raw text before data.fail_count is read, so
                    // a response without those words keeps the count at 0.
                    if (code == 200 && respStr0.Contains("data") && respStr0.Contains("fail_count"))
                    {
                        fail_count = tmpJObject["data"]["fail_count"].Value<int>();
                        LogHelper.Log("sbjt", bo.ToString() + "失败数量：" + fail_count.ToString());
                    }
                    return bo;
                }
            }
            return bo;
        }

        /// <summary>
        /// Crops the image at path+"_bak" and writes the result to path. It finds the first
        /// non-white pixel in row 0 (startX), then the next pure white pixel in row 0 from startX+5
        /// (endX), then the first white pixel going down column startX+5 from row 100 (endY).
        /// Example: a row 0 that is white below x=50, coloured from 50 to 749 and white again from
        /// 750 gives a crop 700 pixels wide starting at x=50.
        /// </summary>
        private static void clear_bai(string path)
        {
            try
            {
                using (System.Drawing.Image sourceImage = Image.FromFile(path + "_bak"))
                {
                    Bitmap bmp = (Bitmap)sourceImage;
                    int width = bmp.Width;//图片宽度
                    int height = bmp.Height;//图片高度
                    // endX and endY keep the full width and height when no white pixel is found.
                    int startX = 0; int endX = width;int endY=height;
                    for (int i = 0; i < width; i++)
                    {
                        Color point = bmp.GetPixel(i, 0);
                        if (!(point.R == 255 && point.G == 255 && point.B == 255))
                        {
                            startX = i;
                            break;
                        }
                    }
                    // The search starts 5 pixels past startX, so the crop is at least 5 pixels
                    // wide. With an all-white row 0, startX stays 0.
                    for (int i = startX+5; i < width; i++)
                    {
                        Color point = bmp.GetPixel(i, 0);
                        if (point.R == 255 && point.G == 255 && point.B == 255)
                        {
                            endX = i;
                            break;
                        }
                    }
                    // Rows above 100 are not tested, so an image taller than 100 pixels is cropped
                    // to at least 100 rows.
                    for (int i = 100; i < height; i++)
                    {
                        Color point = bmp.GetPixel(startX + 5, i);
                        if (point.R == 255 && point.G == 255 && point.B == 255)
                        {
                            endY = i;
                            break;
                        }
                    }
                    if (endX != startX)
                    {
                        // The crop always starts at the top row.
                        Rectangle cro = new Rectangle(startX, 0, endX - startX, endY);
                        Bitmap newb = bmp.Clone(cro, bmp.PixelFormat);
                        // Any existing file at path is replaced.
                        if (File.Exists(path))
                            File.Delete(path);
                        newb.Save(path);
                        newb.Dispose();
                    }
                    else
                    {
                        File.Copy(path+"_bak",path,true);
                    }


                    bmp.Dispose();
                }
                try
                {
                    // Errors from deleting the backup are ignored. savefile tries the delete
                    // again.
                    File.Delete(path + "_bak");
                }
                catch
                {

                }
            }
            catch (Exception ex)
            {
                // Rethrows so that savefile turns the failure into 40000.
                throw;
            }
        }

        /// <summary>
        /// Decodes the base64 file into filename_bak under filetempPath and writes a cropped copy
        /// to filename. It returns filename as the id that zipfile expects in files[].id. The codes
        /// are 40001 for no filename, 40002 for no file, and 40000 for a path outside filetempPath,
        /// bad base64 or an image error.
        /// </summary>
        public static string savefile(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            try
            {
                JObject vobj = JObject.Parse(reqStr);
                string filename = vobj["filename"] == null ? "" : vobj["filename"].ToString();
                string file = vobj["file"] == null ? "" : vobj["file"].ToString();
                if (string.IsNullOrEmpty(filename))
                {
                    errMsg = "filename不能为空";
                    return "40001";
                }
                if (string.IsNullOrEmpty(file))
                {
                    errMsg = "file不能为空";
                    return "40002";
                }
                string fileid = filename;
                // Rejects names that resolve outside filetempPath, such as "..\\x".
                if (!IsUnderFolder(filetempPath, filetempPath + fileid))
                {
                    errMsg = "参数错误";
                    return "40000";
                }
                if (!Directory.Exists(filetempPath))
                    Directory.CreateDirectory(filetempPath);
                // Convert.FromBase64String throws on invalid input, and the catch below returns
                // 40000.
                File.WriteAllBytes(filetempPath + fileid+"_bak", Convert.FromBase64String(file));
                // clear_bai already deletes the backup. The delete below is a second attempt, with
                // errors ignored.
                clear_bai(filetempPath + fileid);
                try
                {
                    File.Delete(filetempPath + fileid + "_bak");
                }
                catch
                {

                }
                respStr = fileid;
                return "10000";
            }
            catch
            {
                errMsg = "参数错误";
                return "40000";
            }

        }
        /// <summary>
        /// Copies the listed files from filetempPath into a folder named after the current time,
        /// zips that folder into a file next to it with a .zip extension, and returns the zip as
        /// base64. With del "1" the source files and the zip are deleted. The copy folder is always
        /// removed in finally.
        /// </summary>
        public static string zipfile(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            // The folder name comes from the current time in milliseconds, so two calls in the
            // same millisecond would share a folder.
            string tmppath = filetempPath + DateTime.Now.ToTimeStampMillisecond();
            try
            {
                JObject vobj = JObject.Parse(reqStr);
                // del is required. A missing key throws, and the catch returns 40000.
                bool isdel = vobj["del"].ToString() == "1";
                if (!Directory.Exists(tmppath))
                    Directory.CreateDirectory(tmppath);
                JArray jss = (JArray)vobj["files"];
                foreach (JToken j in jss)
                {
                    string id = j["id"].ToString();
                    // The id must stay inside both filetempPath and the copy folder.
                    if (!IsUnderFolder(filetempPath, filetempPath + id) || !IsUnderFolder(tmppath, tmppath + "\\" + id))
                    {
                        errMsg = "参数错误";
                        return "40000";
                    }
                    // Files are checked while copying goes on. A missing file partway through the
                    // list returns 40001 after earlier files have been copied and, with del,
                    // already deleted from filetempPath.
                    if (!File.Exists(filetempPath + id))
                    {
                        errMsg = id + "文件不存在";
                        return "40001";
                    }
                    // File.Copy does not overwrite, so a duplicate id in the list throws and the
                    // result is 40000.
                    File.Copy(filetempPath + id, tmppath + "\\" + id);
                    if (isdel)
                        File.Delete(filetempPath + id);
                }
                string zippath = tmppath + ".zip";
                // On failure, errMsg comes from ZipHelper and the code is 40000.
                if (CommonBase.Compress.ZipHelper.ZipFile(tmppath, zippath, out errMsg, true))
                {
                    respStr = Convert.ToBase64String(File.ReadAllBytes(zippath));
                    if (isdel)
                        File.Delete(zippath);
                    return "10000";
                }
                else
                {
                    return "40000";
                }
            }
            catch
            {
                errMsg = "参数错误";
                return "40000";
            }
            finally
            {
                try
                {
                    // Runs on every return path, including the early 40000 and 40001 returns. It
                    // removes the copied files but not the zip.
                    if (Directory.Exists(tmppath))
                        Directory.Delete(tmppath, true);
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// Writes msg to the log named by name. A missing name or msg key throws and returns 40000,
        /// and so does an empty name.
        /// </summary>
        public static string log(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            try
            {
                JObject vobj = JObject.Parse(reqStr);
                string name = vobj["name"].ToString();
                string msg = vobj["msg"].ToString();
                if (string.IsNullOrEmpty(name))
                {
                    errMsg = "name不能为空";
                    return "40000";
                }

                // The name is passed to LogHelper as it is.
                LogHelper.Log(name, msg);
                return "10000";
            }
            catch
            {
                errMsg = "参数错误";
                return "40000";
            }

        }
    }
}
