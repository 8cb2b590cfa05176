/*
 * Acts as a string-in, string-out command dispatcher: main maps a function name to one handler,
 * and each handler takes a request string and returns JSON whose state object carries a numeric
 * code and a detail text, with funError's 900 reply for failures. Many handlers repair and
 * Base64-decode their payload with keymodel, pass the JSON to a jxgx, fpxx or sksb worker, and
 * copy that worker's code and msg back into state. Starting, installing and upgrading external
 * programs runs through openrun, RunEXENoSync and ProDownload.exe, steered by ProDownload.INI in
 * the base directory. Those paths report back through the static errorstr field and the shared
 * PublicVar.progress_list, which progress_listLock guards. PLFPGX_List chains UPssq,
 * WorkStateQuery, FPGXCX, PLQRGX and TJ into a per-taxpayer state loop, and getfpxx registers
 * progress ids that the background resoutidMsg loop watches until they complete.
 */
using InterfaceModel;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using FaPiaoService.PellaTix.InternalInterface;
using FaPiaoService.PellaTix.StrategyFunction.Function;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool;
using FaPiaoService.PellaTix.StrategyFunction.OldFunction.Common;
using System.Diagnostics;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction
{
    /// <summary>
    /// Handlers are instance methods, but the status fields they share are static, so separate Funs
    /// instances still see the same errorstr, updateing flag and locks. RunEXE, for example, starts
    /// openrun on a fresh Funs, and that call still writes the shared error slot.
    /// </summary>
    class Funs
    {
        /// <summary>
        /// Per-instance log writer used by every handler's catch block. download_C51 is static and
        /// cannot reach it, so it builds its own writer.
        /// </summary>
        LogHelper_old LogHelper = new LogHelper_old("WinService");
        private Thread mainThread;
        public static outdevicequery sbxxLisen = new outdevicequery();
        public static readonly object sbxxLock = new object();
        public static readonly object CylaTixLock = new object();
        /// <summary>
        /// Error slot filled by RunEXENoSync, RunEXE and RunDownLoad on their worker thread and
        /// polled by openrun. It holds either empty text or an already serialized funError reply,
        /// so openrun can return it unchanged.
        /// </summary>
        private static string errorstr = "";
        private static string deviceError = "";
        /// <summary>
        /// Upgrade flag read by upversion, upversionAll and upverProgress. 0 means no upgrade is
        /// flagged. Dic_updateing turns 1, 2 or 901 into a reply, and upversionAll sets it to 1
        /// when a server_main download starts.
        /// </summary>
        private static int updateing = 0;
        /// <summary>
        /// Guards every read and write of PublicVar.progress_list in GetProgressList and
        /// ResetProgress. Because the lock is static, it spans all Funs instances and the threads
        /// they start.
        /// </summary>
        public static readonly object progress_listLock = new object();
        private static readonly object lockStateCylaTix = new object();

        /// <summary>
        /// Builds the failure reply used across the file: a stateRtn with code 900 and the given
        /// text as detail. An empty argument gives the fixed unknown text instead, so callers never
        /// send a blank detail.
        /// </summary>
        public string funError(string ex = "")
        {
            stateRtn outdata = new stateRtn();
            outdata.state.code = 900;
            if (ex != "")
                outdata.state.detail = ex;
            else
                outdata.state.detail = "未知";
            return JsonConvert.SerializeObject(outdata);
        }
        /// <summary>
        /// Common signature of every handler, which lets main choose one by name and invoke it with
        /// the raw request string.
        /// </summary>
        public delegate string MyDelegate(string s);

        /// <summary>
        /// json功能入口
        /// </summary>
        /// <param name="func">功能</param>
        /// <param name="data">数据</param>
        /// <returns></returns>
        public string main(string func, string data = "")
        {
            // funError is only a placeholder. Every named case replaces it, and the default case
            // returns before a delegate is invoked, so the placeholder itself is never called with
            // the payload.
            MyDelegate a = new MyDelegate(funError);
            string outout = "";
            // Several names share a handler: QXGX goes to QRGX, PLQXGX to PLQRGX, and CXTJQM to
            // TJ. The chosen handler receives only the payload, so it cannot tell which name was
            // used.
            switch (func)
            {
                case "add":
                    a = new MyDelegate(add);
                    break;
                case "max":
                    a = new MyDelegate(max);
                    break;
                case "findDevice":
                    a = new MyDelegate(findDevice);
                    break;
                case "SBXXCX":
                    a = new MyDelegate(SBXXCX);
                    break;
                case "openrun":
                    a = new MyDelegate(openrun);
                    break;
                case "downloadstate":
                    a = new MyDelegate(downloadstate);
                    break;
                case "upversion":
                    a = new MyDelegate(upversion);
                    break;
                case "upversionAll":
                    a = new MyDelegate(upversionAll);
                    break;
                case "upverProgress":
                    a = new MyDelegate(upverProgress);
                    break;
                case "pwdcheck":
                    a = new MyDelegate(pwdcheck);
                    break;
                case "JXlogin":
                    a = new MyDelegate(JXlogin);
                    break;
                case "WorkStateQuery":
                    a = new MyDelegate(WorkStateQuery);
                    break;
                case "FPGXCX":
                    a = new MyDelegate(FPGXCX);
                    break;
                case "FPGXCXEXT":
                    a = new MyDelegate(FPGXCXEXT);
                    break;
                case "QRGX":
                    a = new MyDelegate(QRGX);
                    break;
                case "QXGX":
                    a = new MyDelegate(QRGX);
                    break;
                case "PLQRGX":
                    a = new MyDelegate(PLQRGX);
                    break;
                case "PLQXGX":
                    a = new MyDelegate(PLQRGX);
                    break;
                case "TJ":
                    a = new MyDelegate(TJ);
                    break;
                case "QRQM":
                    a = new MyDelegate(QRQM);
                    break;
                case "QRQMIsSet":
                    a = new MyDelegate(QRQMIsSet);
                    break;
                case "CXTJQM":
                    a = new MyDelegate(TJ);
                    break;
                case "PLFPTJCX":
                    a = new MyDelegate(PLFPTJCX);
                    break;
                case "PLFPGX":
                    a = new MyDelegate(PLFPGX);
                    break;
                case "UPssq":
                    a = new MyDelegate(UPssq);
                    break;
                case "getfpxx":
                    a = new MyDelegate(getfpxx);
                    break;
                case "openAlritecC51":
                    a = new MyDelegate(openAlritecC51);
                    break;
                case "getpzxx":
                    a = new MyDelegate(getpzxx);
                    break;
                case "putout":
                    a = new MyDelegate(putout);
                    break;
                case "GetQyxxList":
                    a = new MyDelegate(GetQyxxList);
                    break;
                case "GetQyxxMx":
                    a = new MyDelegate(GetQyxxMx);
                    break;
                case "GetSpxxList":
                    a = new MyDelegate(GetSpxxList);
                    break;
                case "changeKHXX":
                    a = new MyDelegate(changeKHXX);
                    break;
                case "changeSPXX":
                    a = new MyDelegate(changeSPXX);
                    break;
                case "delKHXX":
                    a = new MyDelegate(delKHXX);
                    break;
                case "delSPXX":
                    a = new MyDelegate(delSPXX);
                    break;              
                // Unknown names get a 900 reply saying the function is not installed, and no
                // handler runs.
                default:
                    outout = funError("未安装此功能");
                    return outout;
            }
            // The handlers catch their own exceptions and turn them into funError replies, so main
            // has no try block of its own.
            return a(data);

        }

        /// <summary>
        /// 返回结果转换为统一格式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="out_data">返回data</param>
        /// <returns></returns>
        public string outstring<T>(string out_data)
        {

            // Parses the worker reply twice: once as a loose JObject to read its code and msg
            // keys, and once into T so that only the fields T declares survive. For example, a
            // reply with code "200", msg "ok" and a data object becomes T's JSON with state.code
            // 200 and state.detail "ok".
            JObject outdata = JObject.Parse(out_data);    //逐条解析
            // Json.NET copies every reply key that matches a property of T, so the payload part,
            // such as data, carries over into the result while unknown keys are dropped.
            T outdata2 = JsonConvert.DeserializeObject<T>(out_data);
            // Round-trips the typed object back into a JObject so the state fields can be
            // overwritten by key. T must serialize with a non-null state object, or the indexing
            // below throws.
            JObject outdata3 = JObject.Parse(JsonConvert.SerializeObject(outdata2));    //逐条解析
            // code must be integer text. A missing code or msg key, or a non-numeric code, throws,
            // and the calling handler turns that into a 900 reply.
            outdata3["state"]["code"] = int.Parse(outdata["code"].ToString());
            outdata3["state"]["detail"] = outdata["msg"].ToString();

            return JsonConvert.SerializeObject(outdata3);
        }
        /// <summary>
        /// Test handler: reads FirstValue and SecondValue from an AddRequest and returns their
        /// integer sum as text in data.resout. For example, "2" and "3" give "5".
        /// </summary>
        public string add(string data)
        {
            try
            {
                AddRequest indata = JsonConvert.DeserializeObject<AddRequest>(data);
                addRtn outdata = new addRtn();
                // int.Parse throws on non-numeric or out-of-range text. The catch below logs it
                // and returns the generic 900 reply.
                outdata.data.resout = (int.Parse(indata.FirstValue) + int.Parse(indata.SecondValue)).ToString();
                //{"state":{"code":200,"detail":""},"data":{"resout":"1"}}
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Returns whichever input is larger as an integer, but keeps that input's original text.
        /// For example, "07" and "5" give "07", and equal values give SecondValue because the
        /// comparison is strictly greater-than.
        /// </summary>
        public string max(string data)
        {
            try
            {

                AddRequest indata = JsonConvert.DeserializeObject<AddRequest>(data);

                addRtn outdata = new addRtn();

                //判断最大
                outdata.data.resout = int.Parse(indata.FirstValue) > int.Parse(indata.SecondValue) ? indata.FirstValue : indata.SecondValue;
                //{"state":{"code":200,"detail":""},"data":{"resout":"1"}}
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Ignores its argument, asks an sksb for the attached tax device, and reshapes that reply
        /// with outstring into a findDeviceRtn. Several handlers below call it with an empty string
        /// and compare its data.qysh with the requested tax number before using the device fields.
        /// </summary>
        public string findDevice(string data)
        {
            try
            {
                sksb newsksb = new sksb();
                string outdata = newsksb.findDevice("");
                return (outstring<findDeviceRtn>(outdata));

            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        public string SBXXCX(string data)
        {
            try
            {
                // The payload is repaired by keymodel, then Base64-decoded to JSON. If keymodel
                // cannot repair it, the result is empty text, and that empty text is replaced by
                // an empty JSON object below.
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                sksb newsksb = new sksb();
                if (string.IsNullOrEmpty(data))
                    data = "{}";
                JObject outdata = JObject.Parse(data);
                // An sblx key that is present but empty is set to 1 before the query. An absent
                // key is not added, so the sksb worker receives the request without it.
                if (outdata["sblx"] != null)
                {
                    if (outdata["sblx"].ToString() == "")
                        outdata["sblx"] = 1;
                }
                string outout = newsksb.SBXXCX(outdata.ToString());
                // The device query reply is reshaped into an outdevicequery, with state taken from
                // the worker's code and msg.
                return outstring<outdevicequery>(outout);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Starts or installs a named program through RunEXENoSync on a worker thread and waits up
        /// to 15 seconds for that thread to finish. It returns 200 on a plain start, 201 when an
        /// update check finds an upgrade pending, the worker's errorstr reply on failure, or a
        /// timeout text.
        /// </summary>
        public string openrun(string data)
        {
            try
            {
                LogHelper.WriteLine("openrun:" + data);
                stateRtn outdata = new stateRtn();

                openrun indata = JsonConvert.DeserializeObject<openrun>(data);
                // Clears the shared error slot before the worker starts, so an error left by an
                // earlier launch is not read as this launch's result.
                errorstr = "";
                // Base directory of the running executable. ProDownload.INI, ProDownload.exe and
                // the FUNCTION folder are all looked up beneath it.
                string strPlan = AppDomain.CurrentDomain.BaseDirectory;
                // openkey is repaired and decoded to JSON text for inspection here. The worker
                // receives it in its repaired but still Base64 form.
                string openkey = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(indata.openkey)));
                string qysh = "";
                string fjh = "";
                string sbbm = "";
                // hide and open default to true, and only the exact text "0" turns them off. For
                // example, null gives true, "0" gives false, and "1" or "false" give true.
                bool hide = ((string.IsNullOrEmpty(indata.hide)) ? true : (indata.hide == "0") ? false : true);
                bool open = ((string.IsNullOrEmpty(indata.open)) ? true : (indata.open == "0") ? false : true);
                bool update = false;
                // The decoded key is inspected only for programs other than Browser. Tax number,
                // extension and device code are extracted only for programs other than
                // server_main, so those two programs pass empty values to the worker's openstate
                // check.
                if (!string.IsNullOrEmpty(openkey) && indata.proname != "Browser")
                {
                    JObject jobject = JObject.Parse(openkey);
                    if (indata.proname != "server_main")
                    {
                        // Each of qysh, fjh and sbbm is read from the top level when present,
                        // otherwise from a nested params JSON text. A key missing from both places
                        // throws and ends in the 900 reply.
                        qysh = jobject["qysh"] == null ? JObject.Parse(jobject["params"].ToString())["qysh"].ToString() : jobject["qysh"].ToString();
                        fjh = jobject["fjh"] == null ? JObject.Parse(jobject["params"].ToString())["fjh"].ToString() : jobject["fjh"].ToString();
                        sbbm = jobject["sbbm"] == null ? JObject.Parse(jobject["params"].ToString())["sbbm"].ToString() : jobject["sbbm"].ToString();
                    }
                    // Only update set to exactly "1" makes this call an update check. Any other
                    // value, or no key, is a plain start.
                    if (jobject["update"] != null && jobject["update"].ToString() == "1")
                        update = true;
                    else
                        update = false;

                    if (update)
                    {
                        // For an update check, the progress name is set to the program name. The
                        // name handed on to ProDownload.exe then matches the name that
                        // GetProgressList looks up in the wait loop below.
                        indata.progress = indata.proname;
                    }

                }
                //特殊处理server_main
                if (indata.proname == "server_main")
                {
                    // server_main is refused on XP with a 400 reply before the INI or any file is
                    // touched.
                    if (ConfigAdmin.systemisXP())
                    {
                        outdata.state.code = 400;
                        outdata.state.detail = "XP系统在不支持server_main";
                        return JsonConvert.SerializeObject(outdata);
                    }

                    // Unless the INI already marks server_main as downloading, its progress entry
                    // is reset to 0 with an empty state. The wait loop below then reads only a
                    // state written after this call, not one left from an earlier run.
                    string downloadstate = GetIniHelpPath(strPlan + "ProDownload.INI", indata.proname, "prostate");
                    if (downloadstate != "downloding")
                    {
                        ResetProgress("{\"name\":\"server_main\",\"progress\":\"0\",\"downloadstate\":\"\"}");
                    }
                    // A rasadhlp.dll left in the server_main folder is deleted before the start.
                    // If deletion throws, the call stops with a 900 reply warning of a possible
                    // infection.
                    try
                    {
                        //删除rasadhlp.dll 
                        if (File.Exists(strPlan + "FUNCTION\\server_main\\rasadhlp.dll"))
                            File.Delete(strPlan + "FUNCTION\\server_main\\rasadhlp.dll");
                    }
                    catch
                    {
                        return funError("rasadhlp.dll异常,电脑存在中毒风险,请杀毒后重试");
                    }

                    // With open on, the server_main flag is set. The upgrade checks in this file
                    // pass open as "0", so they leave it untouched.
                    if (open)
                        server_main.runWatchServer_Main = true;
                }

                // The thread runs the whole precondition check and hand-off to ProDownload.exe.
                // Its failures come back only through errorstr, which the loop below polls.
                Thread demoThread = new Thread(() => RunEXENoSync(strPlan, indata.proname, keymodel(indata.openkey), qysh, fjh, sbbm, hide, open, indata));
                demoThread.Start();
                // Polls every 100 ms for i * 10 rounds, so 15 * 10 = 150 rounds, or about 15
                // seconds, before giving up.
                int i = 15;
                for (int m = 0; m < i * 10; m++)
                {
                    Thread.Sleep(100);
                    //如果线程退出
                    if (!demoThread.IsAlive && string.IsNullOrEmpty(errorstr))
                    {
                        if (update)
                        {
                            //提取返回值
                            progress_list plist = GetProgressList(indata.proname);
                            // An update check waits up to ten more rounds of 500 ms, about 5
                            // seconds, for the program's downloadstate to become non-empty in the
                            // shared progress list.
                            for (int m1 = 0; m1 < 10; m1++)
                            {
                                Thread.Sleep(500);
                                plist = GetProgressList(indata.proname);
                                if (!string.IsNullOrEmpty(plist.downloadstate))
                                {
                                    break;
                                }
                            }
                            // Only downloadstate "1" turns the reply into 201 with the
                            // needs-upgrade text. Any other value, including one still empty after
                            // the wait, leaves the reply's state as constructed.
                            if (plist.downloadstate == "1")
                            {
                                outdata.state.code = 201;
                                outdata.state.detail = "需要升级";
                            }

                        }
                        else
                        {
                            outdata.state.code = 200;
                        }
                        return JsonConvert.SerializeObject(outdata);
                    }
                    // An error set by the worker is returned as it stands, because it is already a
                    // serialized funError reply.
                    if (!string.IsNullOrEmpty(errorstr))
                        return errorstr;
                }
                // After the 15 seconds the worker thread is aborted, and the reply's detail names
                // the 15-second limit. The code is left as constructed.
                demoThread.Abort();
                outdata.state.detail = "执行文件" + i.ToString() + "秒未结束";
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        public string pwdcheck(string data)
        {
            openresRtn outdata = new openresRtn();
            try
            {
                LogHelper.WriteLine("pwdcheck:" + data);

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Maps the progress entry for proname to a reply. A missing proname gives 400,
        /// downloadstate "" gives 400, and "0" gives 200. "1" gives 201 with the percentage in
        /// detail, or a finished value once the download reaches 100.
        /// </summary>
        public string downloadstate(string data)
        {
            try
            {
                //{proname}

                //返回结果状态根据ProDownload.INI判断
                stateRtn outdata = new stateRtn();
                JObject indata = JObject.Parse(data);
                string proname = indata["proname"] == null ? "" : indata["proname"].ToString();
                if (string.IsNullOrEmpty(proname))
                {
                    outdata.state.code = 400;
                    return JsonConvert.SerializeObject(outdata);
                }

                progress_list plist = GetProgressList(proname);

                // A downloadstate other than "", "0" or "1" matches none of these branches and
                // returns the stateRtn as constructed.
                if (plist.downloadstate == "")
                {
                    outdata.state.code = 400;
                }
                else if (plist.downloadstate == "0")
                {
                    outdata.state.code = 200;
                }
                else if (plist.downloadstate == "1")
                {
                    // At 100 percent the INI decides the result. While its prostate still reads
                    // downloding, the reply stays at 201 with "99.99", so completion is reported
                    // only after that INI entry changes.
                    if (plist.progress == 100)
                    {
                        string strPlan = AppDomain.CurrentDomain.BaseDirectory;
                        string downloadstate = GetIniHelpPath(strPlan + "ProDownload.INI", proname, "prostate");
                        if (downloadstate == "downloding")
                        {
                            outdata.state.code = 201;
                            outdata.state.detail = "99.99";
                        }
                        else
                        {
                            outdata.state.code = 200;
                            outdata.state.detail = "100.00";
                        }
                    }
                    else
                    {
                        outdata.state.code = 201;
                        // Progress is formatted with at least one integer digit and two decimals.
                        // For example, 42.5 gives "42.50", 7 gives "7.00", and 0.3 gives "0.30".
                        outdata.state.detail = plist.progress.ToString("#0.00");
                    }
                }

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Translates updateing into a reply: 1 and 2 give 201 with a download-in-progress text,
        /// and 901 gives 400 for a failed tool start. Any other value, including 0, returns the
        /// stateRtn as constructed.
        /// </summary>
        private static stateRtn Dic_updateing()
        {
            stateRtn outdata = new stateRtn();
            switch (updateing)
            {
                case 1:
                    outdata.state.code = 201;
                    outdata.state.detail = "server_main需要升级正在下载";
                    break;
                case 2:
                    outdata.state.code = 201;
                    outdata.state.detail = "本地服务需要升级正在下载";
                    break;
                case 901:
                    outdata.state.code = 400;
                    outdata.state.detail = "打开升级工具失败";
                    break;
            }
            return outdata;
        }
        public string upversion(string data)
        {
            try
            {
                stateRtn outdata = new stateRtn();
                // While an upgrade is flagged, the current upgrade status is reported. The
                // argument no_updateing skips that check, so such calls return a freshly
                // constructed stateRtn.
                if (updateing != 0 && data != "no_updateing")//更新中
                {
                    outdata = Dic_updateing();
                }
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception)
            {
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Checks whether server_main needs upgrading. If the check replies 200, it returns
        /// upversion's plain reply. Otherwise it flags the upgrade, starts background tracking of
        /// the download, and reports the in-progress state.
        /// </summary>
        public string upversionAll(string data)
        {
            try
            {
                stateRtn outdata = new stateRtn();
                LogHelper.WriteLine("upversionAll:" + data);
                while (true)
                {
                    // A flagged upgrade returns at once. The loop's second pass also lands here
                    // right after updateing is set to 1, so the caller gets the 201 download text.
                    if (updateing != 0)
                    {
                        outdata = Dic_updateing();
                        return JsonConvert.SerializeObject(outdata);
                    }
                    bool flag = false;
                    // Runs openrun as an update check on server_main with hide and open both "0".
                    // The fixed openkey passes through keymodel and decoding like any other key.
                    stateRtn tempdata = JsonConvert.DeserializeObject<stateRtn>(openrun("{\"proname\":\"server_main\",\"openkey\":\"eyJ1cGRhdGUiOiIxIn0=\",\"hide\":\"0\",\"open\":\""+(flag?"1":"0")+"\"}"));
                    // A 200 reply ends the loop without flagging an upgrade. Any other reply,
                    // including 201 or a timeout, flags one below.
                    if (tempdata.state.code == 200)
                    {
                        break;
                    }

                    // The task polls downloadstate for server_main every 10 seconds until it
                    // reports 200, then calls upversion with no_updateing. The outer loop
                    // meanwhile runs once more and returns the flagged state.
                    updateing = 1;
                    Task.Factory.StartNew(() =>
                    {
                        stateRtn tempdata2 = JsonConvert.DeserializeObject<stateRtn>(downloadstate("{\"proname\":\"server_main\"}"));

                        while (tempdata2.state.code != 200)
                        {
                            Thread.Sleep(10000);
                            tempdata2 = JsonConvert.DeserializeObject<stateRtn>(downloadstate("{\"proname\":\"server_main\"}"));
                        }
                        upversion("no_updateing");
                    });
                }

                outdata = JsonConvert.DeserializeObject<stateRtn>(upversion("no_updateing"));
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception)
            {
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Reports server_main upgrade progress as a percentage text in detail. When no upgrade is
        /// flagged, it first starts an update check through openrun so a progress entry exists.
        /// </summary>
        public string upverProgress(string data)
        {
            try
            {
                stateRtn outdata = new stateRtn();
                LogHelper.WriteLine("upverProgress:" + data);

                if(updateing==0)
                {
                    openrun("{\"proname\":\"server_main\",\"openkey\":\"eyJ1cGRhdGUiOiIxIn0=\",\"hide\":\"0\",\"open\":\"0\"}");
                }
                stateRtn tempdata = JsonConvert.DeserializeObject<stateRtn>(downloadstate("{\"proname\":\"server_main\"}"));
                // A finished download reads "100.00" with 200 only when no upgrade is flagged.
                // With updateing set, the reply holds at 201 "99.99".
                if (tempdata.state.code == 200)
                {
                    if (updateing == 0)
                    {
                        outdata.state.code = 200;
                        outdata.state.detail = "100.00";
                    }
                    else
                    {
                        outdata.state.code = 201;
                        outdata.state.detail = "99.99";
                    }
                }
                else if (tempdata.state.code == 201)
                {
                    // An in-progress download passes downloadstate's reply through, including its
                    // two-decimal percentage.
                    outdata = tempdata;
                }
                else
                {
                    // Any other reply, such as 400 when no state has been recorded, triggers
                    // another update check and reports 201 with "0.00".
                    openrun("{\"proname\":\"server_main\",\"openkey\":\"eyJ1cGRhdGUiOiIxIn0=\",\"hide\":\"0\",\"open\":\"0\"}");
                    outdata.state.code = 201;
                    outdata.state.detail = "0.00";
                }
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception)
            {
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        #region 常用功能方法区
        private static readonly object lock_JXlogin = new object();

        /// <summary>
        /// Prepares a login for one taxpayer by combining the attached device, the account fields
        /// from the payload, and, when the platform calls succeed, account and device password from
        /// getSetting. The result goes to jxgx.JXlogin, and only its code and msg come back.
        /// </summary>
        public string JXlogin(string data)
        {
            try
            {
                LogHelper.WriteLine("JXlogin:" + data);
                stateRtn outdata = new stateRtn();

                // While PublicVar.PLFPTJCXState holds any text, the login is refused with that
                // text as a 900 reply, before the payload is even decoded.
                if (!string.IsNullOrEmpty(PublicVar.PLFPTJCXState))
                {
                    outdata.state.code = 900;
                    outdata.state.detail = PublicVar.PLFPTJCXState;
                    return JsonConvert.SerializeObject(outdata);
                }

                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                JObject qyjson = JObject.Parse(data);
                #region etax配置
                // Missing etax fields become empty strings, so the etax object built below gets
                // all three keys.
                string EtaxCardId = qyjson["EtaxCardId"] == null ? "" : qyjson["EtaxCardId"].ToString();
                string EtaxPwd = qyjson["EtaxPwd"] == null ? "" : qyjson["EtaxPwd"].ToString();
                string DZSWJ_TGC = qyjson["DZSWJ_TGC"] == null ? "" : qyjson["DZSWJ_TGC"].ToString();
                #endregion
                #region 获取设备信息
                string Taxcontrol_Pwd = "";
                string User_Id = "";
                string Equip_Pwd = "";
                string Equip_Key = "";
                string outmsg = "";
                bool bflag = false;
                // The attached device is used only when its tax number equals the requested qysh.
                // Otherwise an empty findDeviceRtn replaces it, so the device number, extension
                // and type go out as empty text. A payload without qysh throws here.
                findDeviceRtn findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                if (findDeviceRtn.data.qysh != qyjson["qysh"].ToString())
                {
                    findDeviceRtn = new findDeviceRtn();
                }
                // The requested qysh is kept either way, so the login goes ahead under the
                // requested number even when no matching device is attached.
                findDeviceRtn.data.qysh = qyjson["qysh"].ToString();//设备税号默认请求税号
                string entId = qyjson["entId"] == null ? "" : qyjson["entId"].ToString();//开票主体Id
                string userId = qyjson["userId"] == null ? "" : qyjson["userId"].ToString();//开票人Id
                // Operation type 3 is the value passed by every getSetting call in this file.
                string operateType = "3";
                #endregion
                //转接平台报税准备
                JObject outData1 = JObject.Parse("{}");
                outData1["qysh"] = findDeviceRtn.data.qysh;

                // The etax and sksb objects are built by string concatenation into single-quoted
                // JSON, which Json.NET accepts. A null value concatenates as empty text, but a
                // value containing a single quote makes the parse throw and ends in the 900 reply.
                outData1["etax"] = JObject.Parse("{'acnt':'" + EtaxCardId+ "','pwd':'" + EtaxPwd + "','tgc':'" + DZSWJ_TGC + "'}");


                outData1["sksb"] = JObject.Parse("{'sbbh':'" + findDeviceRtn.data.sbbh+ "','fjh':'" + findDeviceRtn.data.fjh+ "','sblx':'" + findDeviceRtn.data.sblx + "','pwd':''}");
                //询问平台设备口令
                bflag = YcsSvrInft.getToken(ref Taxcontrol_Pwd);
                if (bflag)
                {


                    bflag = YcsSvrInft.getSetting(findDeviceRtn.data.sblx, findDeviceRtn.data.sbbh, entId, userId, findDeviceRtn.data.qysh, operateType, findDeviceRtn.data.fjh, findDeviceRtn.data.sbbh, ref Equip_Key, ref EtaxCardId, ref EtaxPwd, ref User_Id, ref Equip_Pwd, ref outmsg, ref Taxcontrol_Pwd);
                    LogHelper.WriteLine("Etax_Id" + EtaxCardId + ",outmsg" + outmsg);
                    if (bflag)
                    {
                        //写入平台返回的税局账号密码
                        if (!string.IsNullOrEmpty(EtaxCardId) && !string.IsNullOrEmpty(EtaxPwd))
                        {
                            outData1["etax"]["acnt"] = EtaxCardId;
                            outData1["etax"]["pwd"] = EtaxPwd;
                        }
                        outData1["sksb"]["pwd"] = Equip_Pwd;
                    }
                }
                jxgx jxgx = new jxgx();
                string outout = jxgx.JXlogin(outData1.ToString());

                JObject outdata1 = JObject.Parse(outout);
                // The worker reply must carry an integer code and a msg. They become the reply
                // state, and any other content of the worker reply is dropped.
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Decodes the payload, queries jxgx for the taxpayer's work state, and returns it as a
        /// WorkStateQuery with state taken from the worker's code and msg.
        /// </summary>
        public string WorkStateQuery(string data)
        {
            try
            {
                LogHelper.WriteLine("WorkStateQuery:" + data);
                //{"qysh": "string"}
                WorkStateQuery outdata = new WorkStateQuery();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                jxgx jxgx = new jxgx();
                string outout = jxgx.WorkStateQuery(data);

                JObject outdata1 = JObject.Parse(outout);
                // PLFPGX_List steers its loop on data.workstate from this reply.
                outdata = JsonConvert.DeserializeObject<WorkStateQuery>(outstring<WorkStateQuery>(outout));
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Queries jxgx for invoices matching the check status, type and account fields in the
        /// payload, and returns them as an InvoiceAuthQuery. PLFPGX_List reads data.fpxx from it.
        /// </summary>
        public string FPGXCX(string data)
        {
            try
            {
                LogHelper.WriteLine("FPGXCX:" + data);

                InvoiceAuthQuery outdata = new InvoiceAuthQuery();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                jxgx jxgx = new jxgx();
                string outout = jxgx.FPGXCX(data);

                JObject outdata1 = JObject.Parse(outout);
                outdata = JsonConvert.DeserializeObject<InvoiceAuthQuery>(outstring<InvoiceAuthQuery>(outout));
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Does the same work as FPGXCX: calls jxgx.FPGXCX with the decoded payload and returns an
        /// InvoiceAuthQuery.
        /// </summary>
        public string FPGXCXEXT(string data)
        {
            try
            {
                LogHelper.WriteLine("FPGXCXEXT:" + data);

                InvoiceAuthQuery outdata = new InvoiceAuthQuery();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                jxgx jxgx = new jxgx();
                string outout = jxgx.FPGXCX(data);

                JObject outdata1 = JObject.Parse(outout);
                outdata = JsonConvert.DeserializeObject<InvoiceAuthQuery>(outstring<InvoiceAuthQuery>(outout));
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Submits check or uncheck requests to jxgx.QRGX and returns only the worker's code and
        /// msg. Both QRGX and QXGX arrive here.
        /// </summary>
        public string QRGX(string data)
        {
            try
            {
                LogHelper.WriteLine("QRGX:" + data);
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                stateRtn outdata = new stateRtn();
                jxgx jxgx = new jxgx();
                JObject inputObject = JObject.Parse(data);
                // The worker reads fpse, so the top-level yxse is copied into it first. A payload
                // without yxse throws and ends in the 900 reply.
                inputObject["fpse"] = inputObject["yxse"].ToString();
                string outout = jxgx.QRGX(inputObject.ToString());
                JObject outdata1 = JObject.Parse(outout);
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Same path as QRGX for batch requests, arriving from PLQRGX and PLQXGX. PLFPGX_List also
        /// calls it with a serialized InvoiceAuthConfirm.
        /// </summary>
        public string PLQRGX(string data)
        {
            try
            {
                LogHelper.WriteLine("PLQRGX:" + data);
                string data1 = data;
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                stateRtn outdata = new stateRtn();
                jxgx jxgx = new jxgx();
                JObject inputObject = JObject.Parse(data);
                // fpse is filled from the top-level se instead of yxse. A payload without se
                // throws and ends in the 900 reply.
                inputObject["fpse"] = inputObject["se"].ToString();
                string outout = jxgx.QRGX(inputObject.ToString());
                JObject outdata1 = JObject.Parse(outout);
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Sends a statistics request to jxgx.TJ and returns a TaxStatisticsRequest. PLFPGX_List
        /// sends tjbz 1 after submitting checks, and tjbz 0 when it finds invoices still to be
        /// handled in an already counted period. CXTJQM arrives here too.
        /// </summary>
        public string TJ(string data)
        {
            try
            {
                LogHelper.WriteLine("TJ:" + data);

                TaxStatisticsRequest outdata = new TaxStatisticsRequest();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                jxgx jxgx = new jxgx();
                string outout = jxgx.TJ(data);

                JObject outdata1 = JObject.Parse(outout);
                outdata = JsonConvert.DeserializeObject<TaxStatisticsRequest>(outstring<TaxStatisticsRequest>(outout));
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Decodes the payload, forwards it unchanged to jxgx.QRQM, and returns only the worker's
        /// code and msg.
        /// </summary>
        public string QRQM(string data)
        {
            try
            {
                LogHelper.WriteLine("QRQM:" + data);
                stateRtn outdata = new stateRtn();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                jxgx jxgx = new jxgx();
                string outout = jxgx.QRQM(data);

                JObject outdata1 = JObject.Parse(outout);
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Rebuilds the payload into qysh plus an etax object with account, password and ticket
        /// before calling jxgx.QRQMIsSet, so keys outside these four are not forwarded.
        /// </summary>
        public string QRQMIsSet(string data)
        {
            try
            {
                LogHelper.WriteLine("QRQMIsSet:" + data);
                stateRtn outdata = new stateRtn();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                JObject inputObject = JObject.Parse(data);
                // qysh is required, and a payload without it throws into the 900 reply.
                string qysh = inputObject["qysh"].ToString();

                // Missing fields stay null here but become empty text once concatenated into the
                // etax JSON below.
                string Etax_Id = inputObject["EtaxCardId"] == null ? null : inputObject["EtaxCardId"].ToString();
                string Etax_Pwd = inputObject["EtaxPwd"] == null ? null : inputObject["EtaxPwd"].ToString();
                string DZSWJ_TGC = inputObject["DZSWJ_TGC"] == null ? null : inputObject["DZSWJ_TGC"].ToString();

                JObject inData = JObject.Parse("{}");
                inData["qysh"] = qysh;
                inData["etax"] = JObject.Parse("{'acnt':'" + Etax_Id + "','pwd':'" + Etax_Pwd + "','tgc':'" + DZSWJ_TGC + "'}");

                jxgx jxgx = new jxgx();
                string outout = jxgx.QRQMIsSet(inData.ToString());

                JObject outdata1 = JObject.Parse(outout);
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Looks up the taxpayer's current tax period through jxgx.UPssq. PLFPGX_List reads
        /// data.ssq from the reply as the month it works on.
        /// </summary>
        public string UPssq(string data)
        {
            try
            {
                LogHelper.WriteLine("UPssq:" + data);
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                TaxPeriodQuery outdata = new TaxPeriodQuery();
                jxgx jxgx = new jxgx();
                string outout = jxgx.UPssq(data);

                JObject outdata1 = JObject.Parse(outout);
                outdata = JsonConvert.DeserializeObject<TaxPeriodQuery>(outstring<TaxPeriodQuery>(outout));
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        #endregion

        #region 新增2019新版开票与进销项票联动接口
        /// <summary>
        /// Builds one fpxx request covering every taxpayer in the payload's qy array, with the jx
        /// section only, and runs fpxx.getfpxx once for the whole batch. The reply carries only the
        /// worker's code and msg.
        /// </summary>
        public string PLFPTJCX(string data)
        {
            try
            {
                LogHelper.WriteLine("PLFPTJCX:" + data);
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                PLFPTJCX outdata = new PLFPTJCX();
                fpxx fpxx = new fpxx();
                FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getfpxx_req reqmodel = new FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getfpxx_req();
                reqmodel.progress_need_upFPC = true;//默认开启进度更新查询
                JObject indata = JObject.Parse(data);
                // The attached device is read once for the batch. Its number, type and extension
                // are used only for the taxpayer whose qysh matches it, ignoring case.
                findDeviceRtn findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                foreach (JObject qy in indata["qy"])
                {
                    string qysh = qy["qysh"] == null ? "" : qy["qysh"].ToString();
                    string userId = qy["userId"] == null ? "" : qy["userId"].ToString();//开票人Id
                    string entId = qy["entId"] == null ? "" : qy["entId"].ToString();//开票主体Id
                    string EtaxCardId = qy["EtaxCardId"] == null ? "" : qy["EtaxCardId"].ToString();
                    string EtaxPwd = qy["EtaxPwd"] == null ? "" : qy["EtaxPwd"].ToString();
                    // Defaults are gxzt "0,1" and fpzt "-1". Both are comma lists parsed into
                    // integer arrays below.
                    string gxzt = qy["gxzt"] == null ? "0,1" : qy["gxzt"].ToString(); ;                         // 更新状态 0，1
                    string fpzt = qy["fpzt"] == null ? "-1" : qy["fpzt"].ToString(); ;                         // 正常再做区分
                    string DZSWJ_TGC = qy["DZSWJ_TGC"] == null ? "" : qy["DZSWJ_TGC"].ToString();
                    string progress = qy["progress"] == null ? "" : qy["progress"].ToString();
                    string getmodel = "4";

                    string User_Id = "";
                    string Etax_Id = "";
                    string Etax_Pwd = "";
                    string Equip_Pwd = "";
                    string Taxcontrol_Pwd = "";
                    string Equip_Key = "";
                    string outmsg = "";
                    string pannal_fjh = "";
                    string pannal_sblx = "";
                    string pannal_sbbh = "";

                    if (findDeviceRtn.data.qysh.ToUpper() == qysh.ToUpper())
                    {
                        pannal_sbbh = findDeviceRtn.data.sbbh;
                        pannal_sblx = findDeviceRtn.data.sblx;
                        pannal_fjh = findDeviceRtn.data.fjh;
                    }

                    bool bflag = YcsSvrInft.getToken(ref Taxcontrol_Pwd);
                    // getSetting is consulted only when getToken succeeds and entId or userId is
                    // given. Otherwise the account data comes from the payload alone, and the
                    // device password stays empty.
                    if (bflag && (!string.IsNullOrEmpty(entId) || !string.IsNullOrEmpty(userId)))
                        bflag = YcsSvrInft.getSetting(pannal_sblx, pannal_sbbh, entId, userId, qysh, "3", pannal_fjh, pannal_sbbh, ref Equip_Key, ref Etax_Id, ref Etax_Pwd, ref User_Id, ref Equip_Pwd, ref outmsg, ref Taxcontrol_Pwd);

                    FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getfpxx_qy qy2 = new FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getfpxx_qy();
                    qy2.qysh = qysh;
                    // Payload credentials take priority. Those from getSetting fill in only when
                    // the payload field is empty.
                    qy2.etax.acnt = string.IsNullOrEmpty(EtaxCardId) ? Etax_Id : EtaxCardId;
                    qy2.etax.pwd = string.IsNullOrEmpty(EtaxPwd) ? Etax_Pwd : EtaxPwd;
                    qy2.etax.tgc = DZSWJ_TGC;
                    qy2.sksb.fjh = pannal_fjh;
                    qy2.sksb.pwd = Equip_Pwd;
                    qy2.sksb.sbbh = pannal_sbbh;
                    // An empty device type defaults to 1, and a non-numeric type throws into the
                    // 900 reply.
                    qy2.sksb.sblx = string.IsNullOrEmpty(pannal_sblx) ? 1 : int.Parse(pannal_sblx);
                    qy2.progress = progress;
                    qy2.xx = null;//取消税务端未下载，节约时间，仍保持本地补充免费发票获取
                    // Array.ConvertAll with int.Parse turns "0,1" into [0, 1]. A blank item, as in
                    // "0,,1", or a space-padded one throws into the 900 reply.
                    qy2.jx.fpzt = Array.ConvertAll(fpzt.Split(','), int.Parse);
                    qy2.jx.getmodel = Array.ConvertAll(getmodel.Split(','), int.Parse);
                    qy2.jx.gxzt = Array.ConvertAll(gxzt.Split(','), int.Parse);
                    // Start and end times are left empty, and the detail-fetch and matching
                    // switches are set to 0 for the batch.
                    qy2.jx.jssj = "";
                    qy2.jx.kssj = "";
                    qy2.jx.jxmx = 0;
                    qy2.jx.jxpp = 0;
                    
                    reqmodel.qy.Add(qy2);
                }
                string outout = fpxx.getfpxx(JsonConvert.SerializeObject(reqmodel));

                JObject outdata1 = JObject.Parse(outout);
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Runs check-and-statistics for the taxpayers in qy through PLFPGX_List. With runmodel "1"
        /// it runs synchronously and returns that result. Otherwise it starts a new thread and
        /// immediately returns a freshly constructed stateRtn.
        /// </summary>
        public string PLFPGX(string data)
        {
            try
            {
                LogHelper.WriteLine("PLFPGX:" + data);
                stateRtn outdata = new stateRtn();

                findDeviceRtn findDeviceRtn = null;
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                JObject indata = JObject.Parse(data);
                string runmodel = indata["runmodel"] == null ? "0" : indata["runmodel"].ToString();

                // The device is looked up only when more than one taxpayer is given. With a single
                // taxpayer, PLFPGX_List receives null.
                if (indata["qy"].Count() > 1)
                    findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));

                foreach (JObject qy in indata["qy"])
                {
                    int qycount = 0;
                    string progress = qy["progress"] == null ? "" : qy["progress"].ToString();
                    if (!string.IsNullOrEmpty(progress))
                    {
                        qycount = qycount + 6;
                    }
                }
                if (runmodel == "1")
                {
                    // PLFPGX_List receives the decoded JSON text, not the Base64 input.
                    string tempData = PLFPGX_List(data, findDeviceRtn);
                    return tempData;
                }
                else
                {
                    // In background mode the per-taxpayer results are not returned. They reach
                    // callers only through progress entries, and only for taxpayers that were
                    // given a progress id.
                    Thread demoThread = new Thread(() =>
                    {
                        PLFPGX_List(data, findDeviceRtn);
                    });
                    demoThread.Start();
                    return JsonConvert.SerializeObject(outdata);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// For each taxpayer, runs a loop over tax period, work state, invoice query, check
        /// submission and statistics until the current period is checked and counted, or a step
        /// fails. It then collects each taxpayer's qysh and state into one PLFPTJCX reply.
        /// </summary>
        public string PLFPGX_List(string Maindata, findDeviceRtn findDeviceRtn)
        {
            try
            {

                PLFPTJCX outdata = new PLFPTJCX();


                JObject indata = JObject.Parse(Maindata);
                foreach (JObject qy in indata["qy"])
                {
                    stateRtn outdata_1 = new stateRtn();
                    string rpqy = qy.ToString();
                    string proData = "";
                    // Any gxcz other than "1" is treated as uncheck. It selects both which
                    // invoices are queried and which status text the progress entries show.
                    string gxcz = qy["gxcz"] == null ? "1" : qy["gxcz"].ToString();        // 1 勾选    2撤销勾选
                    // qysh is required. A missing key throws into the outer catch, which abandons
                    // the rest of the batch with a single 900 reply.
                    string qysh = qy["qysh"].ToString();
                    string fpzt = qy["fpzt"] == null ? "-1" : qy["fpzt"].ToString();
                    string EtaxCardId = qy["EtaxCardId"] == null ? "" : qy["EtaxCardId"].ToString();
                    string EtaxPwd = qy["EtaxPwd"] == null ? "" : qy["EtaxPwd"].ToString();
                    string DZSWJ_TGC = qy["DZSWJ_TGC"] == null ? "" : qy["DZSWJ_TGC"].ToString();
                    string progress = qy["progress"] == null ? "" : qy["progress"].ToString();
                    string password = qy["password"] == null ? "" : qy["password"].ToString();
                    string gxmonth = qy["gxmonth"] == null ? "" : qy["gxmonth"].ToString();

                    bool isflag = false;
                    string progressMsg = "";
                    int shul = 0;
                    // A taxpayer already in PublicVar.PLFPGX_qysh_List is being handled by another
                    // run, so it is skipped with a 900 reply. Otherwise an entry is added before
                    // the work and removed after the inner try, even when that work throws.
                    if (PublicVar.PLFPGX_qysh_List.Where(p => p.qysh == qysh).ToList().Count == 0)
                    {
                        PLFPGX_qysh plg = new PLFPGX_qysh();
                        plg.qysh = qysh;
                        plg.progress = progress;
                        PublicVar.PLFPGX_qysh_List.Add(plg);
                        try
                        {
                            #region 通过所属期查询


                            string month = "";
                            WorkStateQuery workState = new WorkStateQuery();
                            // Each pass rebuilds the request and re-reads the work state. continue
                            // starts another pass, and break leaves with outdata_1 holding the
                            // last reply's state.
                            while (true)
                            {
                                proData = "{\"qysh\":\"" + qysh + "\"}";        // 请求 2018-10-12
                                proData = Convert.ToBase64String(Encoding.UTF8.GetBytes(proData));
                                workState = new WorkStateQuery();
                                // The tax period is fetched only on the first pass. When no
                                // gxmonth was requested, it defaults to that period.
                                if (string.IsNullOrEmpty(month))
                                {
                                    TaxPeriodQuery ssqout = JsonConvert.DeserializeObject<TaxPeriodQuery>(UPssq(proData));
                                    outdata_1.state = ssqout.state;
                                    if (ssqout.state.code == 200)
                                    {
                                        month = ssqout.data.ssq;
                                        if (string.IsNullOrEmpty(gxmonth))
                                            gxmonth = month;
                                    }
                                    if (!string.IsNullOrEmpty(progress))
                                        Progress_Old.addProgress(progress, qysh, 1, 1, "已获取所属期", 1, "");

                                }
                                // Without a period nothing can be checked, so the loop ends with
                                // UPssq's state as the result.
                                if (string.IsNullOrEmpty(month))
                                {
                                    break;
                                }
                                // Only the current tax period is processed. A different gxmonth
                                // ends with a 900 reply saying the chosen period has no deductible
                                // invoices.
                                if (month == gxmonth)
                                {
                                    workState = JsonConvert.DeserializeObject<WorkStateQuery>(WorkStateQuery(proData));
                                    outdata_1.state = workState.state;
                                    // First pass on a fresh period: invoices are queried in the
                                    // opposite check state, gxzt 0 when checking and 1 when
                                    // unchecking. All of them are then submitted through PLQRGX
                                    // with each invoice's flag flipped.
                                    if (workState.data.workstate == "1")//未做任何操作
                                    {
                                        proData = "{\"gxzt\":\"" + (gxcz == "1" ? "0" : "1") + "\",\"qysh\":\"" + qysh + "\",\"sjlx\":\"1\",\"fpzt\":\"" + fpzt + "\",\"EtaxCardId\":\"" + EtaxCardId + "\",\"EtaxPwd\":\"" + EtaxPwd + "\",\"DZSWJ_TGC\":\"" + DZSWJ_TGC + "\"}";
                                        proData = Convert.ToBase64String(Encoding.UTF8.GetBytes(proData));
                                        InvoiceAuthQuery FPGXCXout = JsonConvert.DeserializeObject<InvoiceAuthQuery>(FPGXCX(proData));
                                        if (!string.IsNullOrEmpty(progress))
                                            Progress_Old.addProgress(progress, qysh, 1, 1, "已获取" + (gxcz == "1" ? "未" : "已") + "勾选发票", 1, "");
                                        if (FPGXCXout.state.code == 200)
                                        {
                                            InvoiceAuthConfirm QRGX_indata = new InvoiceAuthConfirm();
                                            QRGX_indata.qysh = qysh;
                                            foreach (JX_fpxx fp in FPGXCXout.data.fpxx)
                                            {

                                                FPGXReqModel c = new FPGXReqModel();
                                                c.fplx = fp.fplx;
                                                c.fpdm = fp.fpdm;
                                                c.fphm = fp.fphm;
                                                c.kprq = fp.kprq;
                                                c.yxse = fp.yxse;
                                                // se is filled with the same valid tax amount as
                                                // yxse, because PLQRGX reads the amount from se.
                                                c.se = fp.yxse;
                                                // Flips the invoice's flag: an invoice reported as
                                                // "1" is sent as "0", and any other value as "1".
                                                c.gxzt = fp.gxzt == "1" ? "0" : "1";
                                                QRGX_indata.GxFp.Add(c);
                                            }
                                            proData = JsonConvert.SerializeObject(QRGX_indata);
                                            proData = Convert.ToBase64String(Encoding.UTF8.GetBytes(proData));
                                            stateRtn isWork = JsonConvert.DeserializeObject<stateRtn>(PLQRGX(proData));
                                            if (isWork.state.code == 200)
                                            {
                                                workState.data.workstate = "kytj"; // kytj 跳过下步查询，直接进入统计状态
                                                // isflag records that this run has already submitted
                                                // checks. When the state later reads 2, the loop
                                                // ends instead of querying for more invoices.
                                                isflag = true;
                                                if (!string.IsNullOrEmpty(progress))
                                                    Progress_Old.addProgress(progress, qysh, 1, 1, "已勾选", 0, "");
                                            }
                                            else
                                                outdata_1.state = isWork.state;
                                        }
                                        else
                                        {
                                            outdata_1.state = FPGXCXout.state;
                                        }
                                    }
                                    // kytj, whether returned by the service or set just above,
                                    // requests statistics with tjbz 1. Success restarts the loop
                                    // to re-read the state. Failure keeps TJ's state and falls
                                    // through to the break at the end.
                                    if (workState.data.workstate == "kytj")
                                    {
                                        if (!string.IsNullOrEmpty(progress))
                                            Progress_Old.addProgress(progress, qysh, 1, 1, "已勾选,开始统计", 1, "");
                                        proData = "{\"tjbz\":\"1\",\"qysh\":\"" + qysh + "\"}";
                                        proData = Convert.ToBase64String(Encoding.UTF8.GetBytes(proData));
                                        TaxStatisticsRequest TJout = JsonConvert.DeserializeObject<TaxStatisticsRequest>(TJ(proData));
                                        if (TJout.state.code == 200)
                                        {
                                            if (!string.IsNullOrEmpty(progress))
                                                Progress_Old.addProgress(progress, qysh, 1, 1, "已统计", 0, "");

                                            continue;
                                        }
                                        else
                                        {
                                            outdata_1.state = TJout.state;
                                        }
                                    }
                                    // State 4 waits one second and polls again, and the loop
                                    // repeats until the service reports a different state.
                                    if (workState.data.workstate == "4")
                                    {
                                        if (!string.IsNullOrEmpty(progress))
                                            Progress_Old.addProgress(progress, qysh, 1, 1, "已勾选,等待生成统计信息", 1, "");
                                        Thread.Sleep(1000);
                                        continue;
                                    }
                                    // Counted period: if this run already submitted, the work is
                                    // done. Otherwise the code queries whether invoices in the
                                    // opposite state remain. If they do, it cancels statistics
                                    // with tjbz 0 and loops so state 1 handles them.
                                    if (workState.data.workstate == "2")//已统计
                                    {
                                        if (isflag)//未做任何操作2
                                        {
                                            break;
                                        }
                                        proData = "{\"gxzt\":\"" + (gxcz == "1" ? "0" : "1") + "\",\"qysh\":\"" + qysh + "\",\"sjlx\":\"1\",\"fpzt\":\"" + fpzt + "\",\"EtaxCardId\":\"" + EtaxCardId + "\",\"EtaxPwd\":\"" + EtaxPwd + "\",\"DZSWJ_TGC\":\"" + DZSWJ_TGC + "\"}";
                                        proData = Convert.ToBase64String(Encoding.UTF8.GetBytes(proData));
                                        InvoiceAuthQuery FPGXCXout = JsonConvert.DeserializeObject<InvoiceAuthQuery>(FPGXCX(proData));
                                        if (!string.IsNullOrEmpty(progress))
                                            Progress_Old.addProgress(progress, qysh, 1, 1, "已查询是否有" + (gxcz == "1" ? "未" : "已") + "勾选发票", 1, "");
                                        if (FPGXCXout.state.code == 200)
                                        {
                                            // An empty result means the period already has the
                                            // wanted check state, so it counts as done.
                                            if (FPGXCXout.data.fpxx.Count > 0)
                                            {
                                                proData = "{\"tjbz\":\"0\",\"qysh\":\"" + qysh + "\"}";        // 请求 2018-10-12
                                                proData = Convert.ToBase64String(Encoding.UTF8.GetBytes(proData));
                                                TaxStatisticsRequest TJout = JsonConvert.DeserializeObject<TaxStatisticsRequest>(TJ(proData));
                                                if (TJout.state.code == 200)
                                                {
                                                    if (!string.IsNullOrEmpty(progress))
                                                        Progress_Old.addProgress(progress, qysh, 1, 1, "有" + (gxcz == "1" ? "未" : "已") + "勾选发票，已撤销统计", 1, "");
                                                    continue;
                                                }
                                                else
                                                {
                                                    outdata_1.state = TJout.state;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                isflag = true;
                                                break;
                                            }


                                        }
                                        else
                                        {
                                            outdata_1.state = FPGXCXout.state;
                                            break;
                                        }
                                    }
                                    // Any other state, such as 3, ends the loop with the state as
                                    // last read.
                                    break;
                                }
                                else
                                {
                                    outdata_1.state.code = 900;
                                    outdata_1.state.detail = "选择的所属期内没有可勾选抵扣的进项票";
                                    break;
                                }
                            }
                            #endregion

                            // Adds up the invoice counts in the last work state's qrqmtjjg rows,
                            // skipping fpfs values that are not integers. For example, rows "12",
                            // "x" and "3" give 15.
                            foreach (qrqmtjjg mx in workState.data.qrqmtjjg)
                            {
                                int qsl = 0;
                                if (int.TryParse(mx.fpfs, out qsl))
                                    shul += qsl;
                            }
                            progressMsg = "已勾选签名" + shul.ToString() + "张发票";

                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLine(ex.ToString());
                            LogHelper.WriteLine(proData);
                            outdata_1.state.code = 900;
                            outdata_1.state.detail = "系统异常，请刷新重试或联系管理员";
                        }

                        PublicVar.PLFPGX_qysh_List.Remove(plg);
                    }
                    else
                    {
                        outdata_1.state.code = 900;
                        outdata_1.state.detail = "已有进程正在处理";
                        // A duplicate request reuses the running entry's progress id text as its
                        // message.
                        progressMsg = PublicVar.PLFPGX_qysh_List.Where(p => p.qysh == qysh).ToList()[0].progress;
                    }
                    // Success clears detail. A failure that arrived without text gets a generic
                    // try-again message, so every failed entry carries a reason.
                    if (outdata_1.state.code == 200)
                        outdata_1.state.detail = "";
                    else
                    {
                        if (string.IsNullOrEmpty(outdata_1.state.detail))
                            outdata_1.state.detail = "处理失败，请稍后再试";
                    }

                    // When a progress id was given, a final step and an end marker are written,
                    // both carrying the detail and the invoice count message.
                    if (!string.IsNullOrEmpty(progress))
                    {
                        Progress_Old.addProgress(progress, qysh, 1, 1, progressMsg, 0, outdata_1.state.detail);

                        Progress_Old.endProgress(progress, qysh, 1, outdata_1.state.detail, progressMsg);
                    }
                    // Each taxpayer gets its own entry with its qysh and state, so a failed
                    // taxpayer does not stop the ones after it.
                    qyjxtj qyjxtj = new qyjxtj();
                    qyjxtj.state = outdata_1.state;
                    qyjxtj.qysh = qysh;
                    outdata.data.qy.Add(qyjxtj);
                }
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(Maindata);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        private static string Dict_gxzt(string gxzt)
        {
            switch (gxzt)
            {
                case "1":
                    return "抵扣已勾选";
                case "0":
                    return "未勾选";
                case "2":
                    return "不抵扣已勾选";
                case "3":
                    return "当期已认证";
                default:
                    return "";
            }
        }
        /// <summary>
        /// 获取工作状态
        /// </summary>
        /// <param name="sqtjsj"></param>
        /// <param name="tjwcsj"></param>
        /// <param name="qrqmsj"></param>
        /// <returns></returns>
        public string workstate(string sqtjsj, string tjwcsj, string qrqmsj)
        {
            // Derives a work state from timestamps in priority order: a signing time gives "3",
            // otherwise a statistics-finished time gives "2", otherwise a statistics-requested
            // time gives "4", and otherwise "1". For example, only sqtjsj set gives "4", and
            // sqtjsj with tjwcsj gives "2".
            if (!string.IsNullOrEmpty(qrqmsj))//1、已签名提交
                return "3";
            else
            {
                if (!string.IsNullOrEmpty(tjwcsj))//2、已统计完成
                    return "2";
                else if (!string.IsNullOrEmpty(sqtjsj))//4、已勾选，但未统计完成
                    return "4";
                else
                    return "1";//1、未做任何操作
            }
        }

        /// <summary>
        /// Derives a work state from status codes: qmFlag "01" gives "3". Otherwise tjFlag "01",
        /// "04" or "06" gives "2", and anything else gives "1". This variant never returns "4".
        /// </summary>
        public string workstate(string tjFlag, string qmFlag)
        {
            if (qmFlag == "01")//1、已签名提交
                return "3";
            else
            {
                if (tjFlag == "04" || tjFlag == "06" || tjFlag == "01")//2、已统计完成
                    return "2";
                else
                    return "1";//1、未做任何操作
            }
        }
        /// <summary>
        /// Returns the day count of a month given as year-month text split on '-'. For example, a
        /// month of 30 days gives 30, which getfpxx appends to an end month. Text with fewer than
        /// two parts gives 1.
        /// </summary>
        private int days(string month_time)
        {
            string[] ss = month_time.Split('-');
            if (ss.Length < 2)
                return 1;
            int year = 2020;
            int month = 1;
            // TryParse writes 0 on failure and replaces the initial values. A non-numeric part
            // therefore reaches DaysInMonth as 0, which throws ArgumentOutOfRangeException.
            int.TryParse(ss[0], out year);
            int.TryParse(ss[1], out month);
            return DateTime.DaysInMonth(year, month);
        }
        #endregion

        #region 本地化接口
        /// <summary>
        /// 获取发票信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string getfpxx(string data)
        {
            try
            {
                // Starts the resoutidMsg background loop on first use. The flag is set inside
                // resoutidMsg before its task starts, so later calls skip this.
                if (!PublicVar.resoutidMsg_isRun)
                    resoutidMsg();
                LogHelper.WriteLine("getfpxx:" + data);
                // The request is read as an openrun object, and only its openkey is used: a Base64
                // JSON holding a qy array.
                openrun indata = JsonConvert.DeserializeObject<openrun>(data);
                getfpxx outdata = new getfpxx();
                fpxx fpxx = new fpxx();
                FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getfpxx_req reqmodel = new FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getfpxx_req();
                reqmodel.progress_need_upFPC = true;//默认开启进度更新查询
                //解析qy节点
                string openkey = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(indata.openkey)));
                JObject jqy = JObject.Parse(openkey);
                findDeviceRtn findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                // Each qy entry carries a params JSON text with taxpayer and period data. An entry
                // without a progress id is still added to the request, as an empty getfpxx_qy.
                foreach (JObject qy in jqy["qy"])
                {
                    FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getfpxx_qy qy2 = new FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getfpxx_qy();
                    string progress = JObject.Parse(qy["params"].ToString())["progress"] == null ? "" : JObject.Parse(qy["params"].ToString())["progress"].ToString();

                    string bookId = JObject.Parse(qy["params"].ToString())["bookId"] == null ? "" : JObject.Parse(qy["params"].ToString())["bookId"].ToString();
                    string l_resoutid = JObject.Parse(qy["params"].ToString())["resoutid"] == null ? "" : JObject.Parse(qy["params"].ToString())["resoutid"].ToString();


                    if (!string.IsNullOrEmpty(progress))
                    {
                        lock (PublicVar.lock_resoutid)
                        {
                            // Maps the progress id to its resoutid so resoutidMsg can report
                            // completion. Dictionary.Add throws when the id is already registered,
                            // and the call then ends with a 900 reply.
                            PublicVar.resoutids.Add(progress, l_resoutid);
                        }
                        
                        string OptID = qy["OptID"].ToString();
                        string qysh = JObject.Parse(qy["params"].ToString())["qysh"].ToString();
                        // Defaults for absent or empty fields: getmodel "1,2,3,4", datamodel "0",
                        // jxmx "0", gxzt "0,1", fpzt "0", jxpp "1", xxdk "1" and dayonly "1".
                        // OptID is required.
                        string getmodel = qy["getmodel"] == null || qy["getmodel"].ToString() == "" ? "1,2,3,4" : qy["getmodel"].ToString();// getmodel	抓取模式	抓取模式，1从新抓取,2增量抓取	Y
                        string datamodel = qy["datamodel"] == null || qy["datamodel"].ToString() == "" ? "0" : qy["datamodel"].ToString(); //数据格式 0,文件名，1，数据内容。
                        string entId = JObject.Parse(qy["params"].ToString())["entId"] == null ? "" : JObject.Parse(qy["params"].ToString())["entId"].ToString();//开票主体Id
                        string userId = JObject.Parse(qy["params"].ToString())["userId"] == null ? "" : JObject.Parse(qy["params"].ToString())["userId"].ToString();//开票人Id
                        // fjh, jssj, kssj and qysh are required inside params. A missing one
                        // throws into the 900 reply.
                        string fjh = JObject.Parse(qy["params"].ToString())["fjh"].ToString();
                        string jssj = JObject.Parse(qy["params"].ToString())["jssj"].ToString();
                        string kssj = JObject.Parse(qy["params"].ToString())["kssj"].ToString();
                        string jxmx = qy["jxmx"] == null || qy["jxmx"].ToString() == "" ? "0" : qy["jxmx"].ToString();    //进项抓取是否采集明细
                        string gxzt = qy["gxzt"] == null || qy["gxzt"].ToString() == "" ? "0,1" : qy["gxzt"].ToString();                            //获取工作状态 1、已抵扣 0、未抵扣 不支持2和3
                        string fpzt = qy["fpzt"] == null || qy["fpzt"].ToString() == "" ? "0" : qy["fpzt"].ToString();                            //转码 目前选择 0、正常
                        string EtaxCardId = qy["EtaxCardId"] == null || qy["EtaxCardId"].ToString() == "" ? "" : qy["EtaxCardId"].ToString();
                        string EtaxPwd = qy["EtaxPwd"] == null || qy["EtaxPwd"].ToString() == "" ? "" : qy["EtaxPwd"].ToString();
                        string DZSWJ_TGC = qy["DZSWJ_TGC"] == null || qy["DZSWJ_TGC"].ToString() == "" ? "" : qy["DZSWJ_TGC"].ToString();
                        string jxpp = qy["jxpp"] == null || qy["jxpp"].ToString() == "" ? "1" : qy["jxpp"].ToString();    //进项抓取是否匹配明细
                        string xxdk = qy["xxdk"] == null || qy["xxdk"].ToString() == "" ? "1" : qy["xxdk"].ToString();
                        string dayonly = qy["dayonly"] == null || qy["dayonly"].ToString() == "" ? "1" : qy["dayonly"].ToString();


                        string User_Id = "";
                        string Etax_Id = "";
                        string Etax_Pwd = "";
                        string Equip_Pwd = "";
                        string Taxcontrol_Pwd = "";
                        string Equip_Key = "";
                        string outmsg = "";
                        string pannal_sblx = "";
                        string pannal_sbbh = "";

                        if (findDeviceRtn.data.qysh.ToUpper() == qysh.ToUpper())
                        {
                            pannal_sbbh = findDeviceRtn.data.sbbh;
                            pannal_sblx = findDeviceRtn.data.sblx;
                        }


                        bool bflag = YcsSvrInft.getToken(ref Taxcontrol_Pwd);
                        if (bflag && (!string.IsNullOrEmpty(entId) || !string.IsNullOrEmpty(userId)))
                            bflag = YcsSvrInft.getSetting(pannal_sblx, pannal_sbbh, entId, userId, qysh, "3", fjh, pannal_sbbh, ref Equip_Key, ref Etax_Id, ref Etax_Pwd, ref User_Id, ref Equip_Pwd, ref outmsg, ref Taxcontrol_Pwd);
                        #region req设置
                        qy2.qysh = qysh;
                        qy2.etax.acnt = string.IsNullOrEmpty(EtaxCardId) ? Etax_Id : EtaxCardId;
                        qy2.etax.pwd = string.IsNullOrEmpty(EtaxPwd) ? Etax_Pwd : EtaxPwd;
                        qy2.etax.tgc = DZSWJ_TGC;
                        qy2.sksb.fjh = fjh;
                        qy2.sksb.pwd = Equip_Pwd;
                        qy2.sksb.sbbh = pannal_sbbh;
                        qy2.sksb.sblx = string.IsNullOrEmpty(pannal_sblx) ? 1 : int.Parse(pannal_sblx);
                        qy2.progress = progress;
                        // OptID selects the sections. Text containing xx fills the xx section, and
                        // text containing jx fills the jx section. A section not selected is set
                        // to null so it is left out of the request.
                        if(OptID.Contains("xx"))
                        {
                            qy2.xx.dayonly = int.Parse(dayonly);
                            qy2.xx.getmodel = Array.ConvertAll(getmodel.Split(','), int.Parse);
                            // Months become full dates for the xx section: kssj gets day 01, and
                            // jssj gets its last day from days. For example, an end month of 30
                            // days gets -30 appended. The jx section keeps the month texts as
                            // given.
                            qy2.xx.jssj = jssj + "-" + days(jssj).ToString();
                            qy2.xx.kssj = kssj + "-01";
                            // xxdk, jxmx and jxpp are inverted: "0" becomes 1, and any other value
                            // becomes 0.
                            qy2.xx.xxdk = xxdk == "0" ? 1 : 0;
                            qy2.xx.xxmx = 1;
                        }
                        else
                            qy2.xx = null;
                        if (OptID.Contains("jx"))
                        {
                            qy2.jx.fpzt = Array.ConvertAll(fpzt.Split(','), int.Parse);
                            qy2.jx.getmodel = Array.ConvertAll(getmodel.Split(','), int.Parse);
                            qy2.jx.gxzt = Array.ConvertAll(gxzt.Split(','), int.Parse);
                            qy2.jx.jssj = jssj;
                            qy2.jx.kssj = kssj;
                            qy2.jx.jxmx = jxmx == "0" ? 1 : 0;
                            qy2.jx.jxpp = jxpp == "0" ? 1 : 0;
                        }
                        else
                            qy2.jx = null;
                        #endregion


                    }
                    reqmodel.qy.Add(qy2);
                }
                // All taxpayers go to fpxx.getfpxx in one request, and only its code and msg come
                // back.
                string outout = fpxx.getfpxx(JsonConvert.SerializeObject(reqmodel));

                JObject outdata1 = JObject.Parse(outout);
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// 监视resoutid,转平台更新状态
        /// </summary>
        public void resoutidMsg()
        {
            // The flag is set before the task starts, so getfpxx does not start a second loop
            // while this one spins up.
            PublicVar.resoutidMsg_isRun = true;
            Task.Factory.StartNew(() =>
            {
                // Each second, the progress-to-resoutid map is copied under
                // PublicVar.lock_resoutid by a JSON round-trip. Each progress id is then polled
                // without holding the lock, so getfpxx can keep adding ids during the polling.
                while (true)
                {
                    Dictionary<string, string> resoutids = new Dictionary<string, string>();
                    lock (PublicVar.lock_resoutid)
                    {
                        resoutids = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(PublicVar.resoutids));
                    }
                    foreach (KeyValuePair<string, string> resoutid in resoutids)
                    {
                        //获取最新抓取状态并更新数据库
                        string progress_data = "{\"id\":\"" + resoutid.Key + "\"}";
                        getprogress outdata = JsonConvert.DeserializeObject<getprogress>(getprogress(progress_data));
                        if (outdata.state.code == 200)
                        {
                            // A percent that parses to exactly 1 counts as complete. Anything else
                            // leaves the id for the next round.
                            if (float.Parse(outdata.data.percent)==1)
                            {
                                YcsSvrInft.updSyncLog syncLog = new YcsSvrInft.updSyncLog();
                                syncLog.id = resoutid.Value;
                                // Any error entry marks the log as partly failed. The messages are
                                // joined with semicolons, and doubled semicolons collapse:
                                // messages "a" and "b" give "a;b;".
                                syncLog.status = outdata.data.errorcode.Count >0 ? "2": "1";//0未请求,1正常获取,2部分获取失败,3全部获取失败
                                foreach(errorcode e in outdata.data.errorcode)
                                {
                                    syncLog.remark += e.msg + ";";
                                }
                                syncLog.remark = syncLog.remark.Replace(";;",";");
                                YcsSvrInft.IXTADOR_updSyncLog(syncLog);
                                // A completed id is removed under the lock, so each progress id is
                                // reported once.
                                lock (PublicVar.lock_resoutid)
                                {
                                    PublicVar.resoutids.Remove(resoutid.Key);
                                }
                            }
                        }
                    }
                    Thread.Sleep(1 * 1000);
                }

            });
        }
        /// <summary>
        /// 打开C51
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string openAlritecC51(string data)
        {
            //设备连接检查
            stateRtn outdata = new stateRtn();
            // The reply starts at 900, so each early return below only needs to set detail.
            outdata.state.code = 900;
            try
            {
                LogHelper.WriteLine("openAlritecC51:" + data);
                string strPlan = AppDomain.CurrentDomain.BaseDirectory;
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                openAlritecC51 indata = JsonConvert.DeserializeObject<openAlritecC51>(data);
                findDeviceRtn findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));

                // Checks the attached device against the request. A device must be present and its
                // tax number must match. For device type 4, the request's fjh is compared with the
                // device number; for other types, with the extension number.
                if (string.IsNullOrEmpty(findDeviceRtn.data.qysh))
                {
                    outdata.state.detail = "请先插入税控设备";
                    return JsonConvert.SerializeObject(outdata);
                }
                if (findDeviceRtn.data.qysh != indata.qysh)
                {
                    outdata.state.detail = "请求的企业税号与插入的税控设备不相符";
                    return JsonConvert.SerializeObject(outdata);
                }
                if (findDeviceRtn.data.sblx == "4")
                {
                    if (findDeviceRtn.data.sbbh != indata.fjh)
                    {
                        outdata.state.detail = "请求的设备编号与插入的税控设备不相符";
                        return JsonConvert.SerializeObject(outdata);
                    }
                }
                else
                {
                    if (findDeviceRtn.data.fjh != indata.fjh)
                    {
                        outdata.state.detail = "请求的分机号与插入的税控设备不相符";
                        return JsonConvert.SerializeObject(outdata);
                    }
                }

                string Owner_District = "";
                string User_Id = "";
                string Etax_Id = "";
                string Etax_Pwd = "";
                string Equip_Key = "";
                string outmsg = "";

                string entId = indata.entId;//开票主体Id
                string userId = indata.userId;//开票人Id
                // Platform settings are fetched only when both entId and userId are given.
                // getSetting can then fill indata.Equip_Pwd by reference.
                if (!string.IsNullOrEmpty(entId) && !string.IsNullOrEmpty(userId))
                {
                    string operateType = "3";

                    // Owner_District is the ref string for both calls, and it becomes the error
                    // detail when either call fails.
                    bool bflaw = YcsSvrInft.getToken(ref Owner_District);
                    if (bflaw)
                    {
                        bflaw = YcsSvrInft.getSetting(findDeviceRtn.data.sblx, findDeviceRtn.data.sbbh, entId, userId, findDeviceRtn.data.qysh, operateType, findDeviceRtn.data.fjh, findDeviceRtn.data.sbbh, ref Equip_Key, ref Etax_Id, ref Etax_Pwd, ref User_Id, ref indata.Equip_Pwd, ref outmsg, ref Owner_District);

                        LogHelper.WriteLine("Etax_Id" + Etax_Id + ",outmsg" + outmsg);
                        if (!bflaw)
                        {
                            outdata.state.detail = Owner_District;
                            return JsonConvert.SerializeObject(outdata);
                        }

                    }
                    else
                    {
                        outdata.state.detail = Owner_District;
                        return JsonConvert.SerializeObject(outdata);
                    }
                }
                // Without a device password, from the request or from getSetting, the program is
                // not opened.
                if (string.IsNullOrEmpty(indata.Equip_Pwd))
                {
                    outdata.state.detail = "请先设置设备口令";
                    return JsonConvert.SerializeObject(outdata);
                }
                // An empty openkey is replaced by the Base64 of the device password.
                if (string.IsNullOrEmpty(indata.openkey))
                {
                    indata.openkey = Convert.ToBase64String(Encoding.UTF8.GetBytes(indata.Equip_Pwd));
                }
                // download_C51 starts a download when the program file is missing or the INI marks
                // it busy. While the shared state text reads downloading, the request is parked in
                // PublicVar, and the download task opens it when the file is present.
                download_C51(false);
                if (PublicVar.AlritecC51State == "正在下载")
                {
                    PublicVar.openAlritecC51 = indata;
                    outdata.state.code = 200;
                    outdata.state.detail = "此功能正在下载安装,稍后自动开启";
                    return JsonConvert.SerializeObject(outdata);
                }


                // Otherwise ProDownload.exe receives the open request as Base64 JSON on a
                // background task, and the shared state text is cleared after that call returns.
                // The reply is 200 without waiting.
                Task.Factory.StartNew(() =>
                {
                    ProDownloadExd exd = new ProDownloadExd();
                    exd.name = "AlritecC51";
                    exd.exeplan = "";
                    exd.sh = indata.qysh;
                    exd.fjh = indata.fjh;
                    exd.openkey = indata.openkey;
                    exd.open = true;
                    exd.hide = indata.hide == "1" ? true : false;
                    ProcessHelper.RunSync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(exd))), false);
                    PublicVar.AlritecC51State = "";
                });
                outdata.state.code = 200;
                
                return JsonConvert.SerializeObject(outdata);
            }

            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Builds one fpxx.getpzxx request. For each taxpayer it lists every device in the payload
        /// with a password from getSetting, plus the account fields from the payload, and returns
        /// only the worker's code and msg.
        /// </summary>
        public string getpzxx(string data)
        {
            try
            {
                LogHelper.WriteLine("getpzxx:" + data);
                getpzxx outdata = new getpzxx();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                getpzxx_data indata = JsonConvert.DeserializeObject<getpzxx_data>(data);
                findDeviceRtn findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                fpxx fpxx = new fpxx();
                FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getpzxx_req reqmodel = new FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getpzxx_req();
                reqmodel.progress_need_upFPC = true;//默认开启进度更新查询

                foreach (getpzxx_qy qy1 in indata.qy)
                {
                    FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getpzxx_qy qy2 = new FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getpzxx_qy();
                    qy2.qysh = qy1.qysh;

                    string User_Id = "";
                    string Etax_Id = "";
                    string Etax_Pwd = "";
                    string Equip_Pwd = "";
                    string Equip_Key = "";
                    string outmsg = "";
                    foreach (SkSb sksb in qy1.sksb)
                    {
                        //兼容多厂家
                        string entId = qy1.entId;//开票主体Id
                        string userId = qy1.userId;//开票人Id
                        string operateType = "3";
                        // getToken and getSetting write their message into outdata.state.detail by
                        // reference. The worker reply overwrites that field before the return.
                        bool bflag = YcsSvrInft.getToken(ref outdata.state.detail);
                        if (bflag)
                        {
                            // getSetting receives the attached device's qysh and device number
                            // alongside each listed device's type, number and extension.
                            bflag = YcsSvrInft.getSetting(sksb.sblx, sksb.sbbh, entId, userId, findDeviceRtn.data.qysh, operateType, sksb.fjh, findDeviceRtn.data.sbbh, ref Equip_Key, ref Etax_Id, ref Etax_Pwd, ref User_Id, ref Equip_Pwd, ref outmsg, ref outdata.state.detail);
                        }
                        FaPiaoService.PellaTix.StrategyFunction.Function.sksb_req sksb1 = new FaPiaoService.PellaTix.StrategyFunction.Function.sksb_req();
                        sksb1.sbbh = sksb.sbbh;
                        sksb1.fjh = sksb.fjh;
                        sksb1.sblx = string.IsNullOrEmpty(sksb.sblx) ? 1 : int.Parse(sksb.sblx);
                        sksb1.pwd = Equip_Pwd;
                        qy2.sksb.Add(sksb1);
                    }
                    // Etax account and password come from the last getSetting call in the device
                    // loop. With no devices listed they stay empty.
                    qy2.etax.acnt = Etax_Id;
                    qy2.etax.pwd = Etax_Pwd;

                    qy2.nuonuo.acnt = qy1.nnacount;
                    qy2.nuonuo.pwd = qy1.nnpwd;

                    qy2.alritec51.acnt = qy1.saasaccount;
                    qy2.alritec51.pwd = qy1.saaspwd;
                    qy2.progress = qy1.progress;
                    reqmodel.qy.Add(qy2);
                }
                string outout = fpxx.getpzxx(JsonConvert.SerializeObject(reqmodel));

                JObject outdata1 = JObject.Parse(outout);
                outdata.state.code = int.Parse(outdata1["code"].ToString());
                outdata.state.detail = outdata1["msg"].ToString();

                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        public void getpzxx_list(getpzxx_qy qy, findDeviceRtn findDeviceRtn)
        {
            getpzxx outdata = new getpzxx();
        }

        private string getProgress(string data, ref bool del, ref string qysh)
        {
            try
            {
                getprogress outdata = new getprogress();
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        #endregion

        #region 网页接口
        public string putout(string data)
        {
            try
            {
                return "200";
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }


        /// <summary>
        /// Returns the first entry with the given name from PublicVar.progress_list under
        /// progress_listLock. It returns a new progress_list when there is no match or the lookup
        /// throws. A found entry is the shared object itself, so its fields change when
        /// ResetProgress updates it.
        /// </summary>
        private progress_list GetProgressList(string data)
        {
            try
            {
                lock (progress_listLock)
                {
                    List<progress_list> plist = PublicVar.progress_list.Where(t => t.name == data).ToList();
                    if (plist.Count > 0)
                    {
                        return plist[0];

                    }
                    return new progress_list();
                }
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                return new progress_list();
            }
        }

        /// <summary>
        /// Creates or updates the named entry in PublicVar.progress_list from the JSON's name,
        /// progress and downloadstate. Missing fields become empty text or 0, and a non-numeric
        /// progress throws into the 900 reply.
        /// </summary>
        public string ResetProgress(string data)
        {
            try
            {
                lock (progress_listLock)
                {
                    //进度条描述
                    JObject jdata = JObject.Parse(data);
                    string name = jdata["name"] == null ? "" : jdata["name"].ToString();
                    float progress = jdata["progress"] == null ? 0 : float.Parse(jdata["progress"].ToString());
                    string downloadstate = jdata["downloadstate"] == null ? "" : jdata["downloadstate"].ToString();
                    List<progress_list> plist = PublicVar.progress_list.Where(t => t.name == name).ToList();
                    if (plist.Count > 0)
                    {
                        // Only the first matching entry is updated, which is the same one
                        // GetProgressList returns, so both stay in step.
                        plist[0].progress = progress;
                        plist[0].downloadstate = downloadstate;
                    }
                    else
                    {
                        progress_list pl = new progress_list();
                        pl.name = name;
                        pl.progress = progress;
                        pl.downloadstate = downloadstate;
                        PublicVar.progress_list.Add(pl);
                    }
                    return "200";

                }
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        #endregion

        #region 开票模块
        private void KPinit(int interfaceCode)
        {
        }

        #region 1.1微服务
        #endregion
        #region 1.2微服务

        #endregion
        #region 1.3协议微服务
        public string GetQyxxList(string data)
        {
            GetQyxxList outdata = new GetQyxxList();
            try
            {
            }

            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(outdata);
        }
        public string GetQyxxMx(string data)
        {

            GetQyxxMx outdata = new GetQyxxMx();
            try
            {
            }

            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(outdata);
        }
        public string GetSpxxList(string data)
        {

            GetSpxxList outdata = new GetSpxxList();
            try
            {
            }

            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(outdata);
        }
        /// <summary>
        /// 客户信息修改
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string changeKHXX(string data)
        {
            stateRtn outdata = new stateRtn();
            try
            {
            }

            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(outdata);
        }
        public string changeSPXX(string data)
        {
            stateRtn outdata = new stateRtn();
            try
            {
            }

            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(outdata);
        }
        /// <summary>
        /// 客户信息删除
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string delKHXX(string data)
        {
            stateRtn outdata = new stateRtn();
            try
            {
            }

            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(outdata);
        }
        public string delSPXX(string data)
        {
            stateRtn outdata = new stateRtn();
            try
            {
            }

            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(outdata);
        }
        #endregion

        #endregion
        /// <summary>
        /// 运行程序,未包含传参方式
        /// </summary>
        /// <param name="strPlan"></param>
        /// <param name="name">功能名称</param>
        /// <param name="data"></param>
        /// <returns>返回二次解析</returns>
        public string RunEXE(string strPlan, string name, string data = "", string qysh = "", string fjh = "", string sbbm = "")
        {
            string proID = "";
            try
            {
                // GetDeviceMsg does nothing. The browser case opens the browser through a new Funs
                // instance's openrun on a task. Any other name is checked against running
                // instances, the INI and openstate before its exe is started.
                switch (name)
                {
                    case "GetDeviceMsg":

                        break;
                    case "AlritecBrowser":
                        string exe_url = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\AlritecBrowser\\AlritecBrowserC.exe";
                        // When the browser exe is missing, openrun is called with open "0" and a
                        // progress name so that it is installed, and "Browser" is returned to tell
                        // the caller.
                        if (!File.Exists(exe_url))
                        {
                            proID = "Browser";
                            Task.Factory.StartNew(() =>
                            {
                                Funs fun = new Funs();
                                fun.openrun("{\"proname\":\"Browser\",\"openkey\":\"\",\"hide\":\"0\",\"open\":\"0\",\"progress\":\"Browser\"}");
                            });
                            return proID;
                        }
                        Task.Factory.StartNew(() =>
                        {
                            Funs fun = new Funs();
                            // data is Base64-encoded here because openrun passes openkey through
                            // keymodel and Base64 decoding.
                            fun.openrun("{\"proname\":\"Browser\",\"openkey\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(data)) + "\",\"hide\":\"0\",\"open\":\"1\"}");
                        });
                        break;
                    default:
                        string outoout1 = GetProRunState(name, data);
                        if (!string.IsNullOrEmpty(outoout1))
                        {
                            // Failures are reported through the shared errorstr together with an
                            // empty return value.
                            errorstr = funError(outoout1);
                            return "";
                        }
                        // The exe name is the program's INI Web_url with quotes and a .ZIP suffix
                        // removed. For example, a value tool.ZIP starts FUNCTION\name\tool.exe.
                        // The replace is case-sensitive, so a lowercase .zip stays in the name.
                        string alritec_url1 = GetIniHelpPath(AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI", name, "Web_url").Replace("\"", "").Replace(".ZIP", "");
                        if (string.IsNullOrEmpty(alritec_url1))
                        {
                            errorstr = funError("执行文件未找到");
                            return "";
                        }

                        string openstate = Tool.openstate.state(name, qysh, fjh, sbbm);
                        if (!string.IsNullOrEmpty(openstate))
                        {
                            errorstr = funError(openstate);
                            return "";
                        }
                        ProcessHelper.RunAsync(strPlan + "FUNCTION\\" + name + "\\" + alritec_url1 + ".exe", data, false);
                        break;
                }

                return proID;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                errorstr = funError("系统异常，请刷新重试或联系管理员");
                return proID;
            }
        }
        /// <summary>
        /// 只运行无窗口的
        /// </summary>
        /// <param name="strPlan"></param>
        /// <param name="name"></param>
        /// <param name="openkey"></param>
        /// <param name="hide">外部是否能通过进度条看到</param>
        /// <param name="open">是否解析路径运行(不保持和资源的执行目录一致时必须为true)</param>
        public void RunEXENoSync(string strPlan, string name, string openkey, string qysh, string fjh = "", string sbbm = "", bool hide = true, bool open = true, openrun openrun = null)
        {
            // Preconditions are checked in this order, and each failure is stored in errorstr for
            // openrun to return: the INI exists, the program is not marked downloding, it has a
            // Web_url, no blocking instance is running, and openstate returns empty text.
            if (!File.Exists(strPlan + "ProDownload.INI"))
            {
                errorstr = funError("配置文件不存在");
                return;
            }
            string state = GetIniHelpPath(strPlan + "ProDownload.INI", name, "prostate");

            if (state == "downloding")
            {
                errorstr = funError(getProState(state));
                return;
            }


            //插件判断
            try
            {
                string exe_url = GetIniHelpPath(strPlan + "ProDownload.INI", name, "Web_url");
                if (string.IsNullOrEmpty(exe_url))
                {
                    errorstr = funError("文件未路径未配置");
                    return;
                }
                string outoout1 = GetProRunState(name, openkey);
                if (!string.IsNullOrEmpty(outoout1))
                {
                    errorstr = funError(outoout1);
                    return;
                }

                string openstate = Tool.openstate.state(name, qysh, fjh, sbbm);
                if (!string.IsNullOrEmpty(openstate))
                {
                    errorstr = funError(openstate);
                    return;
                }
                // ProDownload.exe receives the whole request as Base64 JSON: program name,
                // Web_url, the Base64 openkey, and the open and hide flags.
                ProDownload pro = new ProDownload();
                pro.name = name;
                pro.exeplan = exe_url;
                pro.openkey = openkey;
                pro.open = open;
                pro.hide = hide;
                // The progress name and the alternate-source flag are copied from the openrun
                // request when one is passed.
                if (openrun != null)
                {
                    pro.progress = openrun.progress;
                    pro.usingenuoyun = openrun.usingenuoyun;
                }
                ProcessHelper.RunAsync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(pro))), false);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                errorstr = funError("系统异常，请刷新重试或联系管理员");
            }
        }
        public void RunDownLoad(string strPlan, string name)
        {
            // Same precondition shape as RunEXENoSync without the run checks. The INI is read with
            // an empty key name, and any non-empty result refuses the download. Only name and
            // Web_url then go to ProDownload.exe.
            if (!File.Exists(strPlan + "ProDownload.INI"))
            {
                errorstr = funError("配置文件不存在");
                return;
            }
            string state = GetIniHelpPath(strPlan + "ProDownload.INI", name, "");

            if (!string.IsNullOrEmpty(state))
            {
                errorstr = funError(getProState(state));
                return;
            }


            //插件判断
            try
            {
                string exe_url = GetIniHelpPath(strPlan + "ProDownload.INI", name, "Web_url");
                if (string.IsNullOrEmpty(exe_url))
                {
                    errorstr = funError("文件未路径未配置");
                    return;
                }
                ProDownload pro = new ProDownload();
                pro.name = name;
                pro.exeplan = exe_url;
                ProcessHelper.RunAsync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(pro))), false);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                errorstr = funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Turns an INI prostate value into a message: empty means not installed, downloding means
        /// downloading, and ok means installed. Anything else gives an unknown-state text with the
        /// raw value appended.
        /// </summary>
        public string getProState(string proInfo)
        {
            switch (proInfo)
            {
                case "":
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
        /// 运行状态判断
        /// </summary>
        /// <param name="name"></param>
        /// <param name="openkey"></param>
        /// <returns></returns>
        public static string GetProRunState(string name, string openkey)
        {
            // Returns a blocking message when a running instance should prevent another start, or
            // empty text otherwise. The check needs the program's openoneini and xmid entries in
            // ProDownload.INI and the openoneini file under the registry functionPath. If any of
            // these is missing, the check passes.
            string openoneini = GetIniHelpPath(AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI", name, "openoneini");
            if (string.IsNullOrEmpty(openoneini))
                return "";

            string functionPath = RegEditHelper.ReadValue(Registry.LocalMachine, "Software\\Alritec\\AlritecService", "functionPath");
            if (!File.Exists(functionPath + "FUNCTION\\" + name + "\\" + openoneini))
                return "";

            string xmid = GetIniHelpPath(AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI", name, "xmid");
            if (string.IsNullOrEmpty(xmid))
                return "";
            // openkey must be Base64 JSON here. Its xmid key lists INI section names separated by
            // commas, with spaces removed. A missing key throws into the caller's catch.
            string json = Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
            JObject jo = JObject.Parse(json);

            string[] resoutids = jo[xmid].ToString().Replace(" ", "").Split(',');
            foreach (string oneini in resoutids)
            {
                string runname = GetIniHelpPath(functionPath + "FUNCTION\\" + name + "\\" + openoneini, oneini, "runname");
                // A section counts as running when a process exists under its runname, or under
                // the section name itself when runname is empty.
                bool isrun = Process.GetProcessesByName(string.IsNullOrEmpty(runname) ? oneini : runname).ToList().Count > 0;
                // Blocking needs both a non-empty state in that section and a running process. The
                // non-short-circuit & evaluates both bool sides, and the first section that blocks
                // supplies the message.
                if (!string.IsNullOrEmpty(GetIniHelpPath(functionPath + "FUNCTION\\" + name + "\\" + openoneini, oneini, "state")) & isrun)
                {
                    string message = GetIniHelpPath(functionPath + "FUNCTION\\" + name + "\\" + openoneini, oneini, "message");
                    return message;
                }

            }
            return "";
        }

        private static string functionPath(string strPlan)
        {
            string subPath = RegEditHelper.ReadValue(Registry.LocalMachine, "Software\\Alritec\\AlritecService", "functionPath");
            if (string.IsNullOrEmpty(subPath))
            {
                //默认是serversetup.iss中定义就是这个路径
                string instpath = "Program Files (x86)\\YCSserver\\";
                //优先D盘
                string C = "C:\\";
                string D = "D:\\";
                string E = "E:\\";
                string F = "F:\\";

                if (Directory.Exists(D))
                    subPath = D;
                else if (Directory.Exists(E))
                    subPath = E;
                else if (Directory.Exists(F))
                    subPath = F;
                else if (Directory.Exists(C))
                    subPath = C;
                else
                    subPath = strPlan + "\\";
                subPath = subPath + instpath;
                RegEditHelper.WriteValue(Registry.LocalMachine, "Software\\Alritec\\AlritecService", "functionPath", subPath);
            }
            return subPath;
        }
        /// <summary>
        /// Reads key last from section first of the INI at FPath, with empty text as the default.
        /// Most checks in this file treat empty text as not configured.
        /// </summary>
        public static string GetIniHelpPath(string FPath, string first, string last)
        {
            IniFile ini = new IniFile(FPath);
            string iniText = ini.ReadString(first, last, "");
            return iniText;
        }
        public static void SetIniHelpPath(string FPath, string first, string firstset, string val)
        {
            IniFile ini = new IniFile(FPath);
            ini.WriteString(first, firstset, val);
        }
        /// <summary>
        /// Maps a trimmed, case-insensitive device type name to its numeric code: JSP 0, blank 1,
        /// SKP 2, UKEY 3, SWUKEY 4. Other text is returned exactly as given, untrimmed.
        /// </summary>
        public string getsblx(string t)
        {
            switch (t.Trim().ToUpper())
            {
                case "JSP":
                    return "0";
                case "":
                    return "1";
                case "SKP":
                    return "2";
                case "UKEY":
                    return "3";
                case "SWUKEY":
                    return "4";
                default:
                    return t;
            }
        }
        /// <summary>
        /// URL加密key模糊解码补全：兼容base64匹配和中间=转空格问题
        /// </summary>
        /// <param name="openkey"></param>
        /// <returns></returns>
        public string keymodel(string openkey)
        {
            // Turns the colon forms back into equals signs: ":=" becomes "==", and ": " or ":"
            // followed by a no-break space becomes "=".
            openkey = openkey.Replace(":=", "==").Replace(": ", "=").Replace(":\u00A0", "=");
            string outStr;
            // Accepts the text as it stands when it decodes as Base64. Otherwise it retries with
            // "==" appended to restore dropped padding, and returns empty text if that also fails.
            // For example, a 22-character key missing its padding passes on the second try, while
            // a key short by a single "=" does not.
            try
            {
                string testStr2 = Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
                outStr = openkey;
            }
            catch
            {
                openkey += "==";
                try
                {
                    string testStr2 = Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
                    outStr = openkey;
                }
                catch
                {
                    outStr = "";
                }
            }
            return outStr;
        }
        /// <summary>
        /// Makes sure the helper program file exists. If it is missing, it downloads it through
        /// ProDownload.exe up to twice. If it is present but the INI prostate is non-empty, it
        /// waits for that entry to clear. Meanwhile the shared state text reads downloading, and a
        /// parked open request is started once the file is there.
        /// </summary>
        private static void download_C51(bool usingenuoyun)
        {
            LogHelper_old LogHelper = new LogHelper_old("OldFunction");
            string strPlan = AppDomain.CurrentDomain.BaseDirectory;
            string ExistsFile = "C51InvoiceAssist.exe";

            // A download already marked in progress is not started a second time. Callers then see
            // the same state text and park their request.
            if (PublicVar.AlritecC51State == "正在下载")
                return;

            if (!File.Exists(strPlan + "\\FUNCTION\\AlritecC51\\" + ExistsFile))
            {
                //主动下载程序
                PublicVar.AlritecC51State = "正在下载";
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Two attempts at most. The first uses the caller's alternate-source flag,
                        // and the second, made only if the file is still missing, uses the
                        // opposite flag.
                        for (int i = 0; i < 2; i++)
                        {
                            ProDownload pro = new ProDownload();
                            pro.name = "AlritecC51";
                            pro.exeplan = "";
                            pro.openkey = "";
                            pro.open = false;
                            if (PublicVar.openAlritecC51 != null)
                                pro.hide = PublicVar.openAlritecC51.hide == "1" ? true : false;
                            else
                                pro.hide = false;
                            pro.usingenuoyun = usingenuoyun ? "1" : "";
                            ProcessHelper.RunSync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(pro))), false);
                            if (!File.Exists(strPlan + "\\FUNCTION\\AlritecC51\\" + ExistsFile))
                            {

                                //正常下载失败，使用诺亚云重新下载
                                usingenuoyun = !usingenuoyun;
                            }
                            else
                            {
                                break;
                            }
                        }
                        // The state text is cleared before deciding about opening, so later open
                        // calls launch directly instead of parking.
                        PublicVar.AlritecC51State = "";

                        if (File.Exists(strPlan + "\\FUNCTION\\AlritecC51\\" + ExistsFile))
                        {
                            //判断下载完成之后是否要打开服务
                            if (PublicVar.openAlritecC51 != null)
                            {
                                ProDownloadExd exd = new ProDownloadExd();
                                exd.name = "AlritecC51";
                                exd.exeplan = "";
                                exd.sh = PublicVar.openAlritecC51.qysh;
                                exd.fjh = PublicVar.openAlritecC51.fjh;
                                exd.openkey = PublicVar.openAlritecC51.openkey;
                                exd.open = true;
                                exd.hide = PublicVar.openAlritecC51.hide == "1" ? true : false;
                                ProcessHelper.RunSync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(exd))), false);
                            }
                            return;
                        }
                        else
                        {


                            LogHelper.WriteLine("download_C51=>下载失败");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLine(ex.ToString());
                        return;
                    }
                });
            }
            else
            {
                if (GetIniHelpPath(strPlan + "ProDownload.INI", "AlritecC51", "prostate") != "")
                {
                    //非后台下载无法判断程序是否正常，时不时这个补丁会不完整
                    //主动下载程序
                    PublicVar.AlritecC51State = "正在下载";
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            // Polls every second until the INI prostate for the program reads
                            // empty, then clears the state text and opens a parked request if the
                            // file exists.
                            while (GetIniHelpPath(strPlan + "ProDownload.INI", "AlritecC51", "prostate") != "")
                            {
                                Thread.Sleep(1000);
                            }
                            PublicVar.AlritecC51State = "";
                            if (File.Exists(strPlan + "\\FUNCTION\\AlritecC51\\" + ExistsFile))
                            {
                                //判断下载完成之后是否要打开服务
                                if (PublicVar.openAlritecC51 != null)
                                {
                                    ProDownloadExd exd = new ProDownloadExd();
                                    exd.name = "AlritecC51";
                                    exd.exeplan = "";
                                    exd.sh = PublicVar.openAlritecC51.qysh;
                                    exd.fjh = PublicVar.openAlritecC51.fjh;
                                    exd.openkey = PublicVar.openAlritecC51.openkey;
                                    exd.open = true;
                                    exd.hide = PublicVar.openAlritecC51.hide == "1" ? true : false;
                                    ProcessHelper.RunSync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(exd))), false);
                                }
                                return;
                            }

                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLine(ex.ToString());
                        }
                    });
                }
            }
        }
    }
}
