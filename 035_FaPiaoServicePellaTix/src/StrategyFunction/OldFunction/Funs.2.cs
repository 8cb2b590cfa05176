/*
 * Routes named text commands to handlers that each take one string and return a JSON string. The
 * handlers cover device queries, input-invoice checking and statistics, invoice data fetches,
 * helper-program launches with their download progress, and a price and tax calculator. Most
 * handlers repair and base64-decode their payload with keymodel, pass JSON to a service object,
 * and copy that service's code and msg into a result whose state holds code and detail; an
 * exception is logged and becomes a code-900 reply from funError. Programs start through
 * ProDownload.exe, which is configured by sections of ProDownload.INI, and a launch thread reports
 * failure only through the static errorstr that openrun polls. Download progress lives in
 * PublicVar.progress_list under progress_listLock, while the static updateing value,
 * per-enterprise job markers and the progress-to-result-id map carry state between calls and
 * background tasks.
 */
using InterfaceModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using FaPiaoService.PellaTix.CommonBase;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using FaPiaoService.PellaTix.InternalInterface;
using FaPiaoService.PellaTix.StrategyFunction;
using FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool;
using System.Data;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Threading;
using FaPiaoService.PellaTix.StrategyFunction.Function;
using FaPiaoService.PellaTix.StrategyFunction.OldFunction.Common;
using static FaPiaoService.PellaTix.StrategyFunction.Function.fpxx;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction
{
    /// <summary>
    /// Every public handler takes one payload string and returns a reply string, so main can hold
    /// any of them in a MyDelegate. An instance holds only its logger. Everything shared between
    /// calls, threads and tasks sits in static fields here or in PublicVar, so the new Funs
    /// instances created inside tasks see the same state as the caller.
    /// </summary>
    internal class Funs
    {
        /// <summary>
        /// Per-instance log writer. Static members such as download_C51 cannot reach it and create
        /// their own logger.
        /// </summary>
        private LogHelper_old LogHelper = new LogHelper_old("WinService");
        /// <summary>
        /// Builds the common failure reply: code 900 with the given text as detail, or "未知" when
        /// the argument is empty. A null argument passes the empty check and leaves the detail
        /// null. Only the state of the fresh stateRtn carries information.
        /// </summary>
        public string funError(string ex = "")
        {
            stateRtn str = new stateRtn();
            str.state.code = 900;
            if (ex != "")
                str.state.detail = ex;
            else
                str.state.detail = "未知";
            return JsonConvert.SerializeObject(str);
        }

        /// <summary>
        /// Signature shared by every command handler, so main can select one and call it with the
        /// payload.
        /// </summary>
        public delegate string MyDelegate(string s);
        /// <summary>
        /// Chooses a handler by exact, case-sensitive command name and calls it once with the
        /// payload, which defaults to empty text. Some names share a handler: QXGX goes to QRGX,
        /// PLQXGX goes to PLQRGX and CXTJQM goes to TJ.
        /// </summary>
        public string main(string func, string data = "")
        {
            // Starts as funError so the delegate is set from the outset. Each listed case
            // overwrites it, and the default branch returns before the call.
            MyDelegate myD = funError;
            string flag = "";

            switch (func)
            {
                case "add":
                    {
                        myD = add;
                        break;
                    }
                case "max":
                    {
                        myD = max;
                        break;
                    }

                case "findDevice":
                    {
                        myD = findDevice;
                        break;
                    }
                case "devicecheck":
                    {
                        myD = devicecheck;
                        break;
                    }
                case "SBXXCX":
                    {
                        myD = SBXXCX;
                        break;
                    }
                case "jsbykp":
                    {
                        myD = jsbykp;
                        break;
                    }
                case "openrun":
                    {
                        myD = openrun;
                        break;
                    }
                case "downloadstate":
                    {
                        myD = downloadstate;
                        break;
                    }
                case "upversion":
                    {
                        myD = upversion;
                        break;
                    }
                case "upversionAll":
                    {
                        myD = upversionAll;
                        break;
                    }
                case "upverProgress":
                    {
                        myD = upverProgress;
                        break;
                    }
                case "pwdcheck":
                    {
                        myD = pwdcheck;
                        break;
                    }
                case "JXlogin":
                    {
                        myD = JXlogin;
                        break;
                    }
                case "WorkStateQuery":
                    {
                        myD = WorkStateQuery;
                        break;
                    }
                case "FPGXCX":
                    {
                        myD = FPGXCX;
                        break;
                    }
                case "FPGXCXEXT":
                    {
                        myD = FPGXCXEXT;
                        break;
                    }
                case "QRGX":
                    {
                        myD = QRGX;
                        break;
                    }
                case "QXGX":
                    {
                        myD = QRGX;
                        break;
                    }
                case "PLQRGX":
                    {
                        myD = PLQRGX;
                        break;
                    }
                case "PLQXGX":
                    {
                        myD = PLQRGX;
                        break;
                    }
                case "TJ":
                    {
                        myD = TJ;
                        break;
                    }
                case "QRQM":
                    {
                        myD = QRQM;
                        break;
                    }
                case "QRQMIsSet":
                    {
                        myD = QRQMIsSet;
                        break;
                    }
                case "CXTJQM":
                    {
                        myD = TJ;
                        break;
                    }
                case "PLFPTJCX":
                    {
                        myD = PLFPTJCX;
                        break;
                    }
                case "PLFPGX":
                    {
                        myD = PLFPGX;
                        break;
                    }
                case "UPssq":
                    {
                        myD = UPssq;
                        break;
                    }
                case "getfpxx":
                    {
                        myD = getfpxx;
                        break;
                    }
                case "openAlritecC51":
                    {
                        myD = openAlritecC51;
                        break;
                    }
                case "getpzxx":
                    {
                        myD = getpzxx;
                        break;
                    }
                case "getprogress":
                    {
                        myD = getprogress;
                        break;
                    }
                case "fpcy":
                    {
                        myD = fpcy;
                        break;
                    }
                case "putout":
                    {
                        myD = putout;
                        break;
                    }
                case "openurl":
                    {
                        myD = openurl;
                        break;
                    }
                case "AddProgress":
                    {
                        myD = AddProgress;
                        break;
                    }
                case "IsRegister":
                    {
                        myD = IsRegister;
                        break;
                    }
                case "SBConnectStatic":
                    {
                        myD = SBConnectStatic;
                        break;
                    }
                case "Tax_ControlInfo":
                    {
                        myD = Tax_ControlInfo;
                        break;
                    }
                case "SurplusStockQuery":
                    {
                        myD = SurplusStockQuery;
                        break;
                    }
                case "FPKJ":
                    {
                        myD = FPKJ;
                        break;
                    }
                case "OrderStatus_Query":
                    {
                        myD = OrderStatus_Query;
                        break;
                    }
                case "Compute":
                    {
                        myD = Compute;
                        break;
                    }
                case "PrintInvoice":
                    {
                        myD = PrintInvoice;
                        break;
                    }
                case "PrintExsis":
                    {
                        myD = PrintExsis;
                        break;
                    }
                case "downloadPrint":
                    {
                        myD = downloadPrint;
                        break;
                    }
                case "GetQyxxList":
                    {
                        myD = GetQyxxList;
                        break;
                    }
                case "GetQyxxMx":
                    {
                        myD = GetQyxxMx;
                        break;
                    }
                case "GetSpxxList":
                    {
                        myD = GetSpxxList;
                        break;
                    }
                case "changeKHXX":
                    {
                        myD = changeKHXX;
                        break;
                    }
                case "changeSPXX":
                    {
                        myD = changeSPXX;
                        break;
                    }
                case "delKHXX":
                    {
                        myD = delKHXX;
                        break;
                    }
                case "delSPXX":
                    {
                        myD = delSPXX;
                        break;
                    }

                // An unmatched name ends here with the not-installed message as a 900 reply, and
                // no handler runs.
                default:
                    {
                        flag = funError("未安装此功能");
                        return flag;
                    }
            }
            // The handler's reply is returned as it is. main adds no wrapping or error handling of
            // its own.
            return myD(data);
        }
        /// <summary>
        /// Reshapes a service reply into type T and keeps the service's status. The reply is
        /// deserialized into T and serialized again, and then its state.code and state.detail are
        /// overwritten with the reply's top-level code (parsed as int) and msg. T must serialize
        /// with a state object and the reply must carry code and msg, or the exception goes to the
        /// caller's catch. Example: {"code":"200","msg":"ok",...} yields a T whose state is 200 and
        /// "ok".
        /// </summary>
        public string outstring<T>(string out_data)
        {
            JObject jo = JObject.Parse(out_data);
            var find = JsonConvert.DeserializeObject<T>(out_data);
            JObject jo2 = JObject.Parse(JsonConvert.SerializeObject(find));
            jo2["state"]["code"] = int.Parse(jo["code"].ToString());
            jo2["state"]["detail"] = jo["msg"].ToString();

            return JsonConvert.SerializeObject(jo2);
        }
        /// <summary>
        /// Copies the reply's code and msg as text into the caller's variables. Because the
        /// parameters are ref string, the targets must be string fields, unlike the int code that
        /// outstring writes.
        /// </summary>
        public void getbase(string out_data, ref string code, ref string detail)
        {
            JObject jo = JObject.Parse(out_data);
            code = jo["code"].ToString();
            detail = jo["msg"].ToString();
        }
        /// <summary>
        /// 加法测试
        /// </summary>
        public string add(string data)
        {
            try
            {
                // a and b are parsed with int.Parse, so non-numeric or out-of-range text throws
                // and the catch returns the 900 reply. The addition itself is unchecked.
                var find = JsonConvert.DeserializeObject<add>(data);

                // Example: a "2" and b "3" give resout "5".
                var addrtn = new addRtn()
                {
                    data = { resout = (int.Parse(find.a) + int.Parse(find.b)).ToString() }
                };

                return JsonConvert.SerializeObject(addrtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public string max(string data)
        {
            try
            {
                // Uses the same two-field request as add.
                var find = JsonConvert.DeserializeObject<add>(data);

                // The values are compared as integers, but the winning original text is returned.
                // So a "07" and b "5" give "07", and on a tie b is returned.
                var addrtn = new addRtn()
                {
                    data = { resout = int.Parse(find.a) > int.Parse(find.b) ? find.a : find.b }
                };

                return JsonConvert.SerializeObject(addrtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// 查找插入设备的信息
        /// </summary>
        public string findDevice(string data)
        {
            try
            {
                // Asks the device service for the inserted device and reshapes the reply into
                // findDeviceRtn. The payload is ignored. Several handlers below call
                // findDevice("") to read the inserted device's qysh, sbbh, fjh and sblx.
                var sksb = new Function.sksb();
                string or = sksb.findDevice("");
                return outstring<findDeviceRtn>(or);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// 判断设备是否在线
        /// </summary>
        public string devicecheck(string data)
        {
            try
            {
                LogHelper.WriteLine("devicecheck:" + data);
                // keymodel repairs the base64 text before decoding. Text it cannot repair comes
                // back empty, and the decode then yields empty text.
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                var find = JsonConvert.DeserializeObject<devicecheck>(data);

                var sksb = new Function.sksb();
                // The decoded JSON goes to the device service unchanged.
                string or = sksb.devicecheck(data);

                outcardcheck outCardCheck = new outcardcheck();
                // Only the service's code and msg are kept, both as text inside data.
                getbase(or, ref outCardCheck.data.code, ref outCardCheck.data.detail);

                return JsonConvert.SerializeObject(outCardCheck);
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
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                
                var sksb = new Function.sksb();
                // An empty decoded payload becomes {} so the parse below has an object to work on.
                if (string.IsNullOrEmpty(data)) data = "{}";
                JObject p = JObject.Parse(data);
                // An sblx that is present but empty is set to 1. An absent sblx stays absent and
                // is left to the service.
                if (p["sblx"] != null)
                {
                    if (p["sblx"].ToString() == "") p["sblx"] = 1;
                }
                string or = sksb.SBXXCX(p.ToString());

                return outstring<outdevicequery>(or);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }


        public string jsbykp(string data)
        {
            try
            {
                outcardcheck outCardCheck = new outcardcheck();
                var sksb = new Function.sksb();
                // Unlike its neighbours, this handler passes the payload to the device service
                // without base64 decoding. It returns only code and msg, as text.
                string or = sksb.jsbykp(data);
                JObject o = JObject.Parse(or);
                outCardCheck.data.code = o["code"].ToString();
                outCardCheck.data.detail = o["msg"].ToString();
                return JsonConvert.SerializeObject(outCardCheck);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Starts a helper program by name on a worker thread and waits up to 15 seconds for it.
        /// The payload is plain JSON with proname, a base64 openkey and optional hide, open and
        /// progress fields. The worker, RunEXENoSync, reports failure only by writing the static
        /// errorstr, which this method clears first and then polls every 100 ms. A non-empty
        /// errorstr is returned verbatim as the reply.
        /// </summary>
        public string openrun(string data)
        {
            try
            {
                LogHelper.WriteLine("openrun:" + data);
                
                stateRtn str = new stateRtn();
                openrun openRun = JsonConvert.DeserializeObject<openrun>(data);
                // Cleared before the worker starts so that a message left by an earlier launch is
                // not read as this launch's failure. Because errorstr is static, concurrent
                // launches read and write the same slot.
                errorstr = "";
                string strPlan = System.AppDomain.CurrentDomain.BaseDirectory;

                string openkey = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(openRun.openkey)));
                string qysh = "";
                string fjh = "";
                string sbbm = "";
                // hide and open default to true. Only the exact text "0" turns them off, so a
                // missing, empty or "1" value all mean true.
                bool hide = (string.IsNullOrEmpty(openRun.hide) ? 1 : (openRun.hide == "0" ? 0 : 1)) == 1 ? true : false;
                bool open = (string.IsNullOrEmpty(openRun.open) ? 1 : (openRun.open == "0" ? 0 : 1)) == 1 ? true : false;
                bool isup = false;
                // The Browser program and an empty key skip key parsing. For other programs except
                // server_main, qysh, fjh and sbbm are read from the key's top level or, when
                // absent there, from a nested params JSON string.
                if (!string.IsNullOrEmpty(openkey) && openRun.proname != "Browser")
                {
                    JObject jo = JObject.Parse(openkey);
                    if (openRun.proname != "server_main")
                    {
                        // If a value is missing at the top level and params is missing too, the
                        // lookup throws and the catch answers with the 900 reply.
                        qysh = (jo["qysh"] == null ? JObject.Parse(jo["params"].ToString())["qysh"].ToString() : jo["qysh"].ToString());
                        fjh = (jo["fjh"] == null ? JObject.Parse(jo["params"].ToString())["fjh"].ToString() : jo["fjh"].ToString());
                        sbbm = (jo["sbbm"] == null ? JObject.Parse(jo["params"].ToString())["sbbm"].ToString() : jo["sbbm"].ToString());
                    }
                    // update must be the text "1". Setting progress to proname makes the launcher
                    // report under the program's own name, which GetProgressList reads in the wait
                    // loop.
                    isup = jo["update"] != null && jo["update"].ToString() == "1";
                    if (isup)
                    {
                        openRun.progress = openRun.proname;
                    }
                }
                // On XP systems server_main is refused with 400. Otherwise its progress entry is
                // reset unless the INI already marks it as downloading, and a file in its folder
                // is removed before the launch.
                if (openRun.proname == "server_main")
                {
                    if (ConfigAdmin.systemisXP())
                    {
                        str.state.code = 400;
                        str.state.detail = "XP系统在不支持server_main";
                        return JsonConvert.SerializeObject(str);
                    }
                    var state = GetIniHelpPath(strPlan + "ProDownload.INI", openRun.proname, "prostate");
                    if (state != "downloding")
                    {
                        // The reset clears both the percentage and the state, so the wait loop
                        // cannot read a finished state left by an earlier download.
                        ResetProgress("{\"name\":\"server_main\",\"progress\":\"0\",\"downloadstate\":\"\"}");
                    }
                    // 先删除此文件再启动
                    try 
                    {
                        if (File.Exists(strPlan + "FUNCTION" + "\\" + "server_main" + "\\" + "rasadhlp.dll"))
	                        File.Delete(strPlan + "FUNCTION" + "\\" + "server_main" + "\\" + "rasadhlp.dll");
                    }
                    catch
                    {
                        // Any failure to delete ends the call with a 900 reply naming the file.
                        return funError("rasadhlp.dll异常,电脑存在中毒风险,请杀毒后重试");
                    }
                    // The server_main watch flag is raised only when the program is to be opened.
                    if (open)
                        server_main.runWatchServer_Main = true;
                }
                // The worker receives the repaired but still base64 openkey, not the decoded text,
                // and passes it on to the launcher.
                Thread thread = new Thread(() => RunEXENoSync(strPlan, openRun.proname, keymodel(openRun.openkey), qysh, fjh, sbbm, hide, open, openRun));
                thread.Start();
                // bs is the timeout in seconds. 15 × 10 polls of 100 ms make 150 iterations, about
                // 15 seconds, and the same number appears in the timeout message.
                int bs = 15;
                for (int i = 0; i < bs * 10; i++)
                {
                    Thread.Sleep(100);
                    // Success means the worker has ended without writing errorstr. For an update
                    // run the method then rereads the progress entry up to 10 times at 500 ms,
                    // about 5 more seconds, and stops as soon as downloadstate is non-empty.
                    if (!thread.IsAlive && string.IsNullOrEmpty(errorstr))
                    {
                        if (isup)
                        {
                            var progress = GetProgressList(openRun.proname);
                            for (int i2 = 0; i2 < 10; i2++)
                            {
                                Thread.Sleep(500);
                                progress = GetProgressList(openRun.proname);
                                if (!string.IsNullOrEmpty(progress.downloadstate))
                                {
                                    break;
                                }
                            }
                            // State "1" yields 201 "需要升级". Any other update result leaves the
                            // state as constructed, while a plain launch answers 200.
                            if (progress.downloadstate == "1")
                            {
                                str.state.code = 201;
                                str.state.detail = "需要升级";
                            }
                        }
                        else
                        {
                            str.state.code = 200;
                        }
                        return JsonConvert.SerializeObject(str);
                    }
                    else
                    {
                        // A written errorstr is returned at once, even while the worker thread is
                        // still alive.
                        if (!string.IsNullOrEmpty(errorstr))
                        {
                            return errorstr;
                        }
                    }
                }

                // After 150 polls the worker is aborted and the reply carries the timeout text,
                // with the code as constructed.
                thread.Abort();
                str.state.detail = "执行文件" + bs + "秒未结束";
                return JsonConvert.SerializeObject(str);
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
            openresRtn openRtn = new openresRtn();
            try
            {
                LogHelper.WriteLine("pwdcheck:" + data);
                return JsonConvert.SerializeObject(openRtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// Turns a program's download progress into a status reply. The payload is plain JSON with
        /// proname, and an empty or missing name answers 400.
        /// </summary>
        public string downloadstate(string data)
        {
            try
            {
                stateRtn openRtn = new stateRtn();
                JObject jo = JObject.Parse(data);
                string proname = jo["proname"] == null ? "" : jo["proname"].ToString();
                if (string.IsNullOrEmpty(proname))
                {
                    openRtn.state.code = 400;
                }
                else
                {
                    var progress = GetProgressList(proname);
                    // downloadstate "" answers 400, "0" answers 200 and "1" answers 201 with the
                    // percentage. Any other state, including null, matches no case and leaves the
                    // code as constructed.
                    switch (progress.downloadstate)
                    {
                        case "":
                            {
                                openRtn.state.code = 400;
                                break;
                            }
                        case "0":
                            {
                                openRtn.state.code = 200;
                                break;
                            }
                        case "1":
                            {
                                // At 100 percent the INI decides: while prostate still reads
                                // downloding, the reply is 201 "99.99" so callers keep polling;
                                // otherwise it is 200 "100.00".
                                if (progress.progress == 100)
                                {
                                    string strPlan = System.AppDomain.CurrentDomain.BaseDirectory;
                                    var state = GetIniHelpPath(strPlan + "ProDownload.INI", proname, "prostate");
                                    if (state == "downloding")
                                    {
                                        openRtn.state.code = 201;
                                        openRtn.state.detail = "99.99";
                                    }
                                    else
                                    {
                                        openRtn.state.code = 200;
                                        openRtn.state.detail = "100.00";
                                    }
                                }
                                else
                                {
                                    openRtn.state.code = 201;
                                    // The percentage has two decimals, so 42.5 becomes "42.50".
                                    openRtn.state.detail = progress.progress.ToString("#0.00");
                                }
                                break;
                            }
                    }
                }
                return JsonConvert.SerializeObject(openRtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// Maps the static updateing value to an update-status reply. 1 and 2 give 201 with the
        /// part being downloaded, and 901 gives 400. Any other value returns a default stateRtn.
        /// </summary>
        private static stateRtn Dic_updateing()
        {
            stateRtn str = new stateRtn();
            switch (updateing)
            {
                case 1:
                    {
                        str.state.code = 201;
                        str.state.detail = "server_main需要升级正在下载";
                        break;
                    }
                case 2:
                    {
                        str.state.code = 201;
                        str.state.detail = "本地服务需要升级正在下载";
                        break;
                    }
                case 901:
                    {
                        str.state.code = 400;
                        str.state.detail = "打开升级工具失败";
                        break;
                    }
            }
            return str;
        }
        /// <summary>
        /// Reports the ongoing update while updateing is non-zero.
        /// </summary>
        public string upversion(string data)
        {
            try
            {
                stateRtn str = new stateRtn();
                // The marker text "no_updateing" skips that report and yields a default stateRtn.
                // upversionAll and its watcher use the marker to get a plain reply.
                if (updateing != 0 && data != "no_updateing")
                {
                    str = Dic_updateing();
                }
                return JsonConvert.SerializeObject(str);
            }
            catch (Exception ex)
            {
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// Shared update phase read by upversion, upversionAll and upverProgress. 0 means no update
        /// has been started, and upversionAll sets it to 1 when server_main needs one.
        /// </summary>
        private static int updateing = 0;
        /// <summary>
        /// Checks server_main for an update and, if one is needed, starts watching its download. If
        /// updateing is non-zero on entry, the current phase is returned at once. Otherwise the
        /// first pass runs the check, and either breaks on 200 or sets updateing and loops; the
        /// second pass then returns the phase. So a single caller makes at most two passes.
        /// </summary>
        public string upversionAll(string data)
        {
            try
            {
                stateRtn str = new stateRtn();
                LogHelper.WriteLine("upversionAll:" + data);
                while (true)
                {
                    if (updateing != 0)
                    {
                        str = Dic_updateing();
                        return JsonConvert.SerializeObject(str);
                    }
                    bool isup = false;
                    // Starts server_main through openrun with the fixed base64 openkey and open
                    // derived from isup, which is false here, so open is "0". Only code 200 counts
                    // as no update needed.
                    var run = JsonConvert.DeserializeObject<stateRtn>(openrun("{\"proname\":\"server_main\",\"openkey\":\"eyJ1cGRhdGUiOiIxIn0=\",\"hide\":\"0\",\"open\":\""+(isup ? 1 : 0)+"\"}"));
                    if (run.state.code == 200)
                    {
                        break;
                    }
                    // Set before the watcher starts, so the next pass and concurrent calls to
                    // upversion report the download instead of running another check.
                    updateing = 1;
                    Task.Factory.StartNew(() =>
                    {
                        // The watcher polls downloadstate for server_main every 10 seconds until
                        // it reports 200. That happens for state "0", or for a complete download
                        // that the INI no longer marks as downloding. The first poll happens
                        // immediately.
                        for (var down = JsonConvert.DeserializeObject<stateRtn>(downloadstate("{\"proname\":\"server_main\"}")); down.state.code != 200;
                            down = JsonConvert.DeserializeObject<stateRtn>(downloadstate("{\"proname\":\"server_main\"}")))
                        {
                            Thread.Sleep(10000);
                        }
                        upversion("no_updateing");
                    });
                }
                // Reached only after a 200 check, so the reply is the default stateRtn obtained
                // through the bypass marker.
                str = JsonConvert.DeserializeObject<stateRtn>(upversion("no_updateing"));
                return JsonConvert.SerializeObject(str);
            }
            catch (Exception ex)
            {
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }
        /// <summary>
        /// Returns server_main update progress in the downloadstate format, for callers polling a
        /// percentage.
        /// </summary>
        public string upverProgress(string data)
        {
            try
            {
                stateRtn str = new stateRtn();
                LogHelper.WriteLine("upverProgress:" + data);
                // With no update marked, the check is started first so that a progress entry
                // exists to read.
                if (updateing == 0)
                {
                    openrun("{\"proname\":\"server_main\",\"openkey\":\"eyJ1cGRhdGUiOiIxIn0=\",\"hide\":\"0\",\"open\":\"0\"}");
                }
                // A download state of 200 becomes 200 "100.00" when updateing is 0. While an
                // update is marked it becomes 201 "99.99", so the caller keeps polling.
                stateRtn down = JsonConvert.DeserializeObject<stateRtn>(downloadstate("{\"proname\":\"server_main\"}"));
                if (down.state.code == 200)
                {
                    if (updateing == 0)
                    {
                        str.state.code = 200;
                        str.state.detail = "100.00";
                    }
                    else
                    {
                        str.state.code = 201;
                        str.state.detail = "99.99";
                    }
                }
                else
                {
                    // A 201 state is passed through with its percentage. Any other code starts the
                    // check again and reports 201 "0.00".
                    if (down.state.code == 201)
                    {
                        str = down;
                    }
                    else
                    {
                        openrun("{\"proname\":\"server_main\",\"openkey\":\"eyJ1cGRhdGUiOiIxIn0=\",\"hide\":\"0\",\"open\":\"0\"}");
                        str.state.code = 201;
                        str.state.detail = "0.00";
                    }
                }
                return JsonConvert.SerializeObject(str);
            }
            catch (Exception ex)
            {
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        private static readonly object lock_JXlogin = new object();
        /// <summary>
        /// Logs into the input-invoice service for one enterprise. Credentials are merged from the
        /// request, the inserted device and the remote settings service.
        /// </summary>
        public string JXlogin(string data)
        {
            try
            {
                LogHelper.WriteLine("JXlogin:" + data);
                stateRtn str = new stateRtn();
                // 用于控制正在执行导入的检测支持打开其他功能不会登录登出
                if (!string.IsNullOrEmpty(PublicVar.PLFPTJCXState))
                {
                    // The PLFPTJCXState text itself becomes the detail of the 900 reply.
                    str.state.code = 900;
                    str.state.detail = PublicVar.PLFPTJCXState;
                    return JsonConvert.SerializeObject(str);
                }
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                JObject jo = JObject.Parse(data);

                string EtaxCardId = jo["EtaxCardId"] == null ? "" : jo["EtaxCardId"].ToString();
                string EtaxPwd = jo["EtaxPwd"] == null ? "" : jo["EtaxPwd"].ToString();
                string DZSWJ_TGC = jo["DZSWJ_TGC"] == null ? "" : jo["DZSWJ_TGC"].ToString();
                string oldtoken = "";
                string qyswjgzh = "";
                string Equip_Pwd = "";
                string Tax_Code = "";
                string outmsg = "";
                bool FpcxUpCheck = false;
                // The inserted device is read first, so that its sbbh, fjh and sblx can fill the
                // sksb object.
                var findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                // Device details are kept only when the inserted device belongs to the requested
                // qysh; otherwise a fresh findDeviceRtn replaces them. A request without qysh
                // throws here and ends in the catch.
                if (findDeviceRtn.data.qysh != jo["qysh"].ToString())
                {
                    findDeviceRtn = new findDeviceRtn();
                }
                findDeviceRtn.data.qysh = jo["qysh"].ToString();
                string entId = jo["entId"] == null ? "" : jo["entId"].ToString();
                string userId = jo["userId"] == null ? "" : jo["userId"].ToString();
                // quanxian "3" is the access level passed to getSetting.
                string quanxian = "3";
                JObject js = JObject.Parse("{}");
                js["qysh"] = findDeviceRtn.data.qysh;
                // The etax and sksb objects are built by concatenating values into single-quoted
                // JSON text. A value containing a single quote breaks the parse and ends in the
                // catch. The device password starts empty.
                js["etax"] = JObject.Parse("{'acnt':'" + EtaxCardId + "','pwd':'" + EtaxPwd + "','tgc':'" + DZSWJ_TGC + "'}");
                js["sksb"] = JObject.Parse("{'sbbh':'" + findDeviceRtn.data.sbbh + "','fjh':'" + findDeviceRtn.data.fjh + "','sblx':'" + findDeviceRtn.data.sblx + "','pwd':''}");

                // getToken fills oldtoken. Only on success is getSetting asked for stored
                // credentials, which overwrite EtaxCardId, EtaxPwd and Equip_Pwd through ref.
                FpcxUpCheck = ObbezoSvrInft.getToken(ref oldtoken);
                if (FpcxUpCheck)
                {
                    FpcxUpCheck = ObbezoSvrInft.getSetting(findDeviceRtn.data.sblx, findDeviceRtn.data.sbbh,
                        entId, userId, findDeviceRtn.data.qysh, quanxian,
                        findDeviceRtn.data.fjh, findDeviceRtn.data.sbbh,
                        ref Tax_Code, ref EtaxCardId, ref EtaxPwd, ref qyswjgzh,
                        ref Equip_Pwd, ref outmsg, ref oldtoken);

                    LogHelper.WriteLine("Etax_Id" + EtaxCardId + ",outmsg" + outmsg);
                    if (FpcxUpCheck)
                    {
                        // Stored e-tax credentials replace the request's own only when both
                        // account and password came back non-empty.
                        if (!string.IsNullOrEmpty(EtaxCardId) && !string.IsNullOrEmpty(EtaxPwd))
                        {
                            js["etax"]["acnt"] = EtaxCardId;
                            js["etax"]["pwd"] = EtaxPwd;
                        }
                        // The device password is taken from the settings even when it is empty.
                        js["sksb"]["pwd"] = Equip_Pwd;
                    }
                }

                Function.InputInvoiceService jxgx = new Function.InputInvoiceService();
                // The service's code and msg become the reply's state. A non-numeric code throws
                // into the catch.
                var ss = jxgx.JXlogin(js.ToString());
                JObject o = JObject.Parse(ss);
                str.state.code = int.Parse(o["code"].ToString());
                str.state.detail = o["msg"].ToString();
                return JsonConvert.SerializeObject(str);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        public string WorkStateQuery(string data)
        {
            try
            {
                LogHelper.WriteLine("WorkStateQuery:" + data);
                // The reply's data.workstate is the value that drives the loop in PLFPGX_List.
                WorkStateQuery es = new WorkStateQuery();
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                var jxgx = new Function.InputInvoiceService();

                string or = jxgx.WorkStateQuery(data);

                JObject o = JObject.Parse(or);
                // outstring reshapes the service reply into WorkStateQuery. The two lines after it
                // set the state again from the same code and msg.
                es = JsonConvert.DeserializeObject<WorkStateQuery>(outstring<WorkStateQuery>(or));
                es.state.code = int.Parse(o["code"].ToString());
                es.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(es);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// Queries the invoices available for checking. The decoded payload goes to the service
        /// unchanged, and the reply is reshaped into FPGXCX, whose data.fpxx list PLFPGX_List
        /// walks.
        /// </summary>
        public string FPGXCX(string data)
        {
            try
            {
                LogHelper.WriteLine("FPGXCX:" + data);
                FPGXCX f = new FPGXCX();
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                var jxgx = new Function.InputInvoiceService();

                string or = jxgx.FPGXCX(data);

                JObject o = JObject.Parse(or);
                f = JsonConvert.DeserializeObject<FPGXCX>(outstring<FPGXCX>(or));
                f.state.code = int.Parse(o["code"].ToString());
                f.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(f);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// Follows the same path as FPGXCX, with the same service query and the same result type.
        /// </summary>
        public string FPGXCXEXT(string data)
        {
            try
            {
                LogHelper.WriteLine("FPGXCXEXT:" + data);
                FPGXCX f = new FPGXCX();
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                var jxgx = new Function.InputInvoiceService();

                string or = jxgx.FPGXCX(data);

                JObject o = JObject.Parse(or);
                f = JsonConvert.DeserializeObject<FPGXCX>(outstring<FPGXCX>(or));
                f.state.code = int.Parse(o["code"].ToString());
                f.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(f);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        public string QRGX(string data)
        {
            try
            {
                LogHelper.WriteLine("QRGX:" + data);
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                stateRtn rtn = new stateRtn();

                var jxgx = new Function.InputInvoiceService();

                var jo = JObject.Parse(data);
                // The service call receives the request with fpse set to the text of yxse. A
                // request without yxse throws and ends in the catch.
                jo["fpse"] = jo["yxse"].ToString();
                string or = jxgx.QRGX(jo.ToString());

                JObject o = JObject.Parse(or);
                rtn.state.code = int.Parse(o["code"].ToString());
                rtn.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(rtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }
        public string PLQRGX(string data)
        {
            try
            {
                LogHelper.WriteLine("PLQRGX:" + data);
                string OldData = data;
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                stateRtn rtn = new stateRtn();

                var jxgx = new Function.InputInvoiceService();

                var jo = JObject.Parse(data);
                // Differs from QRGX only in the source field: se is copied into fpse as text, and
                // a missing se throws into the catch.
                jo["fpse"] = jo["se"].ToString();
                string or = jxgx.QRGX(jo.ToString());

                JObject o = JObject.Parse(or);
                rtn.state.code = int.Parse(o["code"].ToString());
                rtn.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(rtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// Sends a statistics request. PLFPGX_List calls it with tjbz "1" after checking and with
        /// tjbz "0" when invoices remain after statistics. The reply is reshaped into TJ.
        /// </summary>
        public string TJ(string data)
        {
            try
            {
                LogHelper.WriteLine("TJ:" + data);
                TJ tj = new TJ();
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));

                var jxgx = new Function.InputInvoiceService();

                string or = jxgx.TJ(data);

                JObject o = JObject.Parse(or);
                tj = JsonConvert.DeserializeObject<TJ>(outstring<TJ>(or));
                tj.state.code = int.Parse(o["code"].ToString());
                tj.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(tj);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// Passes the decoded payload to the service and keeps only its code and msg.
        /// </summary>
        public string QRQM(string data)
        {
            try
            {
                LogHelper.WriteLine("QRQM:" + data);
                stateRtn rtn = new stateRtn();
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                var jxgx = new Function.InputInvoiceService();

                string or = jxgx.QRQM(data);

                JObject o = JObject.Parse(or);
                rtn.state.code = int.Parse(o["code"].ToString());
                rtn.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(rtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }
        public string QRQMIsSet(string data)
        {
            try
            {
                LogHelper.WriteLine("QRQMIsSet:" + data);
                stateRtn rtn = new stateRtn();
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                // qysh is required, and a missing one throws. Absent credential fields become
                // null.
                JObject u = JObject.Parse(data);
                string qysh = u["qysh"].ToString();
                string acnt = u["EtaxCardId"] == null ? null : u["EtaxCardId"].ToString();
                string pwd = u["EtaxPwd"] == null ? null : u["EtaxPwd"].ToString();
                string tgc = u["DZSWJ_TGC"] == null ? null : u["DZSWJ_TGC"].ToString();
                JObject jo = JObject.Parse("{}");
                jo["qysh"] = qysh;
                // String concatenation turns a null value into empty text, so a request without
                // EtaxPwd sends 'pwd':''.
                jo["etax"] = JObject.Parse("{'acnt':'" + acnt + "','pwd':'" + pwd + "','tgc':'" + tgc + "'}");
                var jxgx = new Function.InputInvoiceService();

                string or = jxgx.QRQMIsSet(jo.ToString());

                JObject o = JObject.Parse(or);
                rtn.state.code = int.Parse(o["code"].ToString());
                rtn.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(rtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        public string UPssq(string data)
        {
            try
            {
                LogHelper.WriteLine("UPssq:" + data);
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));

                // The result's data.ssq holds the current period. PLFPGX_List reads it with
                // {"qysh":...} before it starts checking.
                UPssq upssq = new UPssq();
                var jxgx = new Function.InputInvoiceService();

                string or = jxgx.UPssq(data);

                JObject o = JObject.Parse(or);
                upssq = JsonConvert.DeserializeObject<UPssq>(outstring<UPssq>(or));
                upssq.state.code = int.Parse(o["code"].ToString());
                upssq.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(upssq);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// Builds one invoice-fetch request for every enterprise in qy and sends it to fpxx.getfpxx
        /// in a single call. The reply carries only the overall code and msg.
        /// </summary>
        public string PLFPTJCX(string data)
        {
            try
            {
                LogHelper.WriteLine("PLFPTJCX:" + data);
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                PLFPTJCX rst = new PLFPTJCX();

                var fpxx = new Function.fpxx();
                getfpxx_req req = new getfpxx_req();
                // progress_need_upFPC is set on the request as a whole, as in getfpxx.
                req.progress_need_upFPC = true;
                var jo = JObject.Parse(data);
                // The device is read once for all enterprises. Its fields are used only for the
                // entry whose qysh matches it, ignoring case.
                var findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                foreach (var item in jo["qy"])
                {
                    string qysh = item["qysh"] == null ? "" : item["qysh"].ToString();
                    string userId = item["userId"] == null ? "" : item["userId"].ToString();
                    string entId = item["entId"] == null ? "" : item["entId"].ToString();
                    string EtaxCardId = item["EtaxCardId"] == null ? "" : item["EtaxCardId"].ToString();
                    string EtaxPwd = item["EtaxPwd"] == null ? "" : item["EtaxPwd"].ToString();
                    // gxzt defaults to "0,1" and fpzt to "-1". Each comma list later becomes an
                    // int array, so "0,1" gives [0, 1], and a non-numeric item throws into the
                    // catch.
                    string gxzt = item["gxzt"] == null ? "0,1" : item["gxzt"].ToString();
                    string fpzt = item["fpzt"] == null ? "-1" : item["fpzt"].ToString();
                    string DZSWJ_TGC = item["DZSWJ_TGC"] == null ? "" : item["DZSWJ_TGC"].ToString();
                    string progress = item["progress"] == null ? "" : item["progress"].ToString();

                    // quanxian "4" becomes jx.getmodel [4], while the settings lookup below passes
                    // "3".
                    string quanxian = "4";
                    string oldtoken = "";
                    string Etax_Id = "";
                    string qyswjgzh = "";
                    string Etax_Pwd = "";
                    string Equip_Pwd = "";
                    string Tax_Code = "";
                    string outmsg = "";
                    string sbbh = "";
                    string sblx = "";
                    string fjh = "";
                    if (findDeviceRtn.data.qysh.ToUpper() == qysh.ToUpper())
                    {
                        sbbh = findDeviceRtn.data.sbbh;
                        sblx = findDeviceRtn.data.sblx;
                        fjh = findDeviceRtn.data.fjh;
                    }
                    // A token is fetched for each enterprise. Settings are requested only when
                    // entId or userId is given, and the outcome is not checked, so ref outputs
                    // left empty simply stay empty.
                    if (FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool.ObbezoSvrInft.getToken(ref oldtoken))
                    {
                        if (!string.IsNullOrEmpty(entId) || !string.IsNullOrEmpty(userId))
                        {        
                            // 这里只需要取配置即可
                            bool Fpcxcheck = FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool.ObbezoSvrInft.getSetting(sblx, sbbh,
                                entId, userId, qysh, "3", fjh, sbbh,
                                ref Tax_Code, ref Etax_Id, ref Etax_Pwd, ref qyswjgzh,
                                ref Equip_Pwd, ref outmsg, ref oldtoken);
                        }
                    }
                    var qy = new getfpxx_qy();
                    qy.qysh = qysh;
                    // Credentials from the request win. Stored ones are used only where the
                    // request left a value empty.
                    qy.etax.acnt = string.IsNullOrEmpty(EtaxCardId) ? Etax_Id : EtaxCardId;
                    qy.etax.pwd = string.IsNullOrEmpty(EtaxPwd) ? Etax_Pwd : EtaxPwd;
                    qy.etax.tgc = DZSWJ_TGC;
                    qy.sksb.fjh = fjh;
                    qy.sksb.pwd = Equip_Pwd;
                    qy.sksb.sbbh = sbbh;
                    // An empty sblx defaults to type 1, and a non-numeric one throws.
                    qy.sksb.sblx = string.IsNullOrEmpty(sblx) ? 1 : int.Parse(sblx);
                    qy.progress = progress;
                    // Only the jx block is filled: xx is null, the time range is empty and the two
                    // switches are 0.
                    qy.xx = null;
                    qy.jx.fpzt = Array.ConvertAll(fpzt.Split(','), int.Parse);
                    qy.jx.getmodel = Array.ConvertAll(quanxian.Split(','), int.Parse);
                    qy.jx.gxzt = Array.ConvertAll(gxzt.Split(','), int.Parse);
                    qy.jx.jssj = "";
                    qy.jx.kssj = "";
                    qy.jx.jxmx = 0;
                    qy.jx.jxpp = 0;
                    req.qy.Add(qy);
                }
                // All enterprises go out in one call, so one reply covers the whole batch.
                var or = fpxx.getfpxx(JsonConvert.SerializeObject(req));

                JObject o = JObject.Parse(or);
                rst.state.code = int.Parse(o["code"].ToString());
                rst.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(rst);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// Entry point for the batch check.
        /// </summary>
        public string PLFPGX(string data)
        {
            try
            {
                LogHelper.WriteLine("PLFPGX:" + data);
                stateRtn rtn = new stateRtn();
                findDeviceRtn findDeviceRtn = null;
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                var jo = JObject.Parse(data);
                // runmodel "1" runs PLFPGX_List on the calling thread and returns its
                // per-enterprise results. Any other value, including a missing one, starts it on a
                // new thread and returns a default stateRtn at once.
                var runmodel = jo["runmodel"] == null ? "0" : jo["runmodel"].ToString();
                // The device is read only when qy holds more than one enterprise; otherwise null
                // is passed on.
                if (jo["qy"].Count() > 1) findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                if (runmodel == "1")
                {
                    return PLFPGX_List(data, findDeviceRtn);
                }
                else
                {
                    Thread thread = new Thread(() => PLFPGX_List(data, findDeviceRtn));
                    thread.Start();
                    return JsonConvert.SerializeObject(rtn);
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
        /// Runs the check, statistics and signature workflow for each enterprise in qy in turn and
        /// collects one state per qysh. Each enterprise is claimed by adding a PLFPGX_qysh marker
        /// to PublicVar.PLFPGX_qysh_List and released after the workflow. Progress_Old receives
        /// step messages only when the item carries a progress key.
        /// </summary>
        public string PLFPGX_List(string Maindata, findDeviceRtn findDeviceRtn)
        {
            // 批量勾选发票信息
            try
            {
                PLFPTJCX rst = new PLFPTJCX();
                var jo = JObject.Parse(Maindata);
                foreach (var item in jo["qy"])
                {
                    stateRtn rtn = new stateRtn();
                    var a = ((object)item).ToString();
                    string se = "";
                    // gxcz "1", the default, checks invoices, and any other value unchecks them.
                    // fpzt defaults to "-1".
                    var gxcz = item["gxcz"] == null ? "1" : item["gxcz"].ToString();
                    var qysh = item["qysh"].ToString();
                    var fpzt = item["fpzt"] == null ? "-1" : item["fpzt"].ToString();
                    string EtaxCardId = item["EtaxCardId"] == null ? "" : item["EtaxCardId"].ToString();
                    string EtaxPwd = item["EtaxPwd"] == null ? "" : item["EtaxPwd"].ToString();
                    string DZSWJ_TGC = item["DZSWJ_TGC"] == null ? "" : item["DZSWJ_TGC"].ToString();
                    string progress = item["progress"] == null ? "" : item["progress"].ToString();
                    string password = item["password"] == null ? "" : item["password"].ToString();
                    // gxmonth is the requested period. When it is empty it is filled from the
                    // current ssq, so the comparison below passes.
                    string newssq = item["gxmonth"] == null ? "" : item["gxmonth"].ToString();
                    bool qmflag = false;
                    string QRQMListinfo = "";
                    int q = 0;
                    // A qysh already in the list, compared by exact text, gets 900 "已有进程正在处理" and
                    // the running job's progress key.
                    if (PublicVar.PLFPGX_qysh_List.Where(p => p.qysh == qysh).ToList().Count == 0)
                    {
                        // 用于保证多任务互不干扰
                        PLFPGX_qysh qyModel = new PLFPGX_qysh();
                        qyModel.qysh = qysh;
                        qyModel.progress = progress;
                        PublicVar.PLFPGX_qysh_List.Add(qyModel);
                        try
                        {
                            string ssq = "";
                            WorkStateQuery workState = new WorkStateQuery();
                            // The loop is a state machine on workstate. Each pass reads workstate,
                            // acts on it, and then either continues to read it again or breaks.
                            // rtn.state holds the state of the last step that set it, and that
                            // state becomes the enterprise's result.
                            while (true)
                            {
                                // Each step calls the public handler with base64 JSON, the same
                                // form an outside caller uses, so every step goes through the full
                                // decode and error handling.
                                a = "{\"qysh\":\"" + qysh + "\"}";
                                a = Convert.ToBase64String(Encoding.UTF8.GetBytes(a));
                                workState = new WorkStateQuery();

                                // ssq is fetched only on the first pass, and later passes reuse
                                // it.
                                if (string.IsNullOrEmpty(ssq))
                                {
                                    var modelssq = JsonConvert.DeserializeObject<UPssq>(UPssq(a));
                                    rtn.state = modelssq.state;// 获取的纳税所属期
                                    if (modelssq.state.code == 200)
                                    {
                                        ssq = modelssq.data.ssq;
                                        if (string.IsNullOrEmpty(newssq)) newssq = ssq;
                                    }
                                    if (!string.IsNullOrEmpty(progress))
                                        Progress_Old.addProgress(progress, qysh, 1, 1, "已获取所属期", 1, "");

                                }
                                // Without a period nothing can be checked, and the UPssq state
                                // stays as the result.
                                if (string.IsNullOrEmpty(ssq))
                                {
                                    break;
                                }
                                // A requested period that differs from the current one ends the
                                // workflow with 900.
                                if (ssq != newssq)
                                {
                                    rtn.state.code = 900;
                                    rtn.state.detail = "选择的所属期内没有可勾选抵扣的进项票";
                                    break;
                                }
                                // The state of the work-state query becomes the result unless a
                                // later step replaces it.
                                workState = JsonConvert.DeserializeObject<WorkStateQuery>(WorkStateQuery(a));
                                rtn.state = workState.state;
                                // workstate "1": the loop fetches the invoices whose check state
                                // is opposite to the operation; for example, gxcz "1" asks for
                                // gxzt "0". It flips each invoice's gxzt and submits them all
                                // through PLQRGX.
                                if (workState.data.workstate == "1")
                                {
                                    // sjlx is fixed at "1", and the e-tax credentials are passed
                                    // through for the service.
                                    a = "{\"gxzt\":\"" + (gxcz == "1" ? "0" : "1") + "\",\"qysh\":\"" + qysh + "\",\"sjlx\":\"1\",\"fpzt\":\"" + fpzt + "\",\"EtaxCardId\":\"" + EtaxCardId + "\",\"EtaxPwd\":\"" + EtaxPwd + "\",\"DZSWJ_TGC\":\"" + DZSWJ_TGC + "\"}";
                                    a = Convert.ToBase64String(Encoding.UTF8.GetBytes(a));
                                    var fpgxRtn = JsonConvert.DeserializeObject<FPGXCX>(FPGXCX(a));
                                    if (!string.IsNullOrEmpty(progress))
                                        Progress_Old.addProgress(progress, qysh, 1, 1, "已获取" + (gxcz == "1" ? "未" : "已") + "勾选发票", 1, "");
                                    if (fpgxRtn.state.code == 200)
                                    {
                                        var QRGXmodel = new QRGX();
                                        QRGXmodel.qysh = qysh;
                                        foreach (var v in fpgxRtn.data.fpxx)
                                        {
                                            FPGXReqModel fpgx = new FPGXReqModel();
                                            fpgx.fplx = v.fplx;
                                            fpgx.fpdm = v.fpdm;
                                            fpgx.fphm = v.fphm;
                                            fpgx.kprq = v.kprq;
                                            // Both yxse and se carry the invoice's yxse.
                                            fpgx.yxse = v.yxse;
                                            fpgx.se = v.yxse;
                                            // 这里取反  查询当前勾选状态
                                            fpgx.gxzt = v.gxzt == "1" ? "0" : "1";
                                            QRGXmodel.GxFp.Add(fpgx);
                                        }
                                        a = JsonConvert.SerializeObject(QRGXmodel);
                                        a = Convert.ToBase64String(Encoding.UTF8.GetBytes(a));
                                        var qrjgRtn = JsonConvert.DeserializeObject<stateRtn>(PLQRGX(a));
                                        if (qrjgRtn.state.code == 200)
                                        {
                                            // After a successful submit the state is forced to
                                            // "kytj" and qmflag is set. The statistics branch
                                            // below then runs in the same pass, and the later "2"
                                            // branch is skipped.
                                            workState.data.workstate = "kytj";
                                            qmflag = true;
                                            if (!string.IsNullOrEmpty(progress))
                                                Progress_Old.addProgress(progress, qysh, 1, 1, "已勾选", 0, "");
                                        }
                                        else
                                            rtn.state = qrjgRtn.state;

                                    }
                                    else
                                    {
                                        rtn.state = fpgxRtn.state;
                                    }
                                }
                                // kytj: statistics are requested with tjbz "1". On success the
                                // loop continues, so the next pass reads workstate again.
                                if (workState.data.workstate == "kytj")
                                {
                                    if (!string.IsNullOrEmpty(progress))
                                        Progress_Old.addProgress(progress, qysh, 1, 1, "已勾选,开始统计", 1, "");
                                    a = "{\"tjbz\":\"1\",\"qysh\":\"" + qysh + "\"}";
                                    a = Convert.ToBase64String(Encoding.UTF8.GetBytes(a));

                                    var tjRtn = JsonConvert.DeserializeObject<TJ>(TJ(a));
                                    if (tjRtn.state.code == 200)
                                    {
                                        if (!string.IsNullOrEmpty(progress))
                                            Progress_Old.addProgress(progress, qysh, 1, 1, "已统计", 0, "");
                                        continue;
                                    }
                                    else
                                        rtn.state = tjRtn.state;
                                }
                                // workstate "4": the loop keeps polling at one-second intervals
                                // for as long as workstate stays "4".
                                if (workState.data.workstate == "4")
                                {
                                    if (!string.IsNullOrEmpty(progress))
                                        Progress_Old.addProgress(progress, qysh, 1, 1, "已勾选,等待生成统计信息", 1, "");
                                    Thread.Sleep(1000);
                                    continue;
                                }
                                // workstate "2" without qmflag: statistics exist but this run
                                // submitted nothing. The invoices in the operation's source state
                                // are queried again.
                                if (workState.data.workstate == "2" && !qmflag)
                                {
                                    a = "{\"gxzt\":\"" + (gxcz == "1" ? "0" : "1") + "\",\"qysh\":\"" + qysh + "\",\"sjlx\":\"1\",\"fpzt\":\"" + fpzt + "\",\"EtaxCardId\":\"" + EtaxCardId + "\",\"EtaxPwd\":\"" + EtaxPwd + "\",\"DZSWJ_TGC\":\"" + DZSWJ_TGC + "\"}";
                                    a = Convert.ToBase64String(Encoding.UTF8.GetBytes(a));
                                    var fpgxRtn = JsonConvert.DeserializeObject<FPGXCX>(FPGXCX(a));
                                    if (!string.IsNullOrEmpty(progress))
                                        Progress_Old.addProgress(progress, qysh, 1, 1, "已查询是否有" + (gxcz == "1" ? "未" : "已") + "勾选发票", 1, "");
                                    if (fpgxRtn.state.code == 200)
                                    {
                                        // If invoices remain, statistics are requested with tjbz
                                        // "0" and the loop continues to read workstate. If none
                                        // remain, qmflag is set and the workflow ends.
                                        if (fpgxRtn.data.fpxx.Count > 0)
                                        {
                                            // 有发票则再次统计
                                            a = "{\"tjbz\":\"0\",\"qysh\":\"" + qysh + "\"}";
                                            a = Convert.ToBase64String(Encoding.UTF8.GetBytes(a));
                                            var tjRtn = JsonConvert.DeserializeObject<TJ>(TJ(a));
                                            if (tjRtn.state.code == 200)
                                            {
                                                if (!string.IsNullOrEmpty(progress))
                                                    Progress_Old.addProgress(progress, qysh, 1, 1, "有" + (gxcz == "1" ? "未" : "已") + "勾选发票，已撤销统计", 1, "");
                                                continue;
                                            }
                                            else
                                                rtn.state = tjRtn.state;
                                        }
                                        else
                                        {
                                            qmflag = true;
                                        }
                                    }
                                    else
                                        rtn.state = fpgxRtn.state;
                                }
                                // Reached by states without a branch above, such as "3", by a
                                // failure inside a branch, or by "2" once qmflag is set. Example
                                // with gxcz "1": "1" submits three invoices, then kytj succeeds,
                                // then "4" waits, then "2" with qmflag ends here.
                                break;
                            }

                            // Counts signed invoices by summing fpfs over qrqmtjjg and skipping
                            // non-numeric entries. For example, "3" and "5" give 8 and the text
                            // 已勾选签名8张发票.
                            foreach (var v in workState.data.qrqmtjjg)
                            {
                                int i = 0;
                                if (int.TryParse(v.fpfs, out i))
                                    q += i;
                            }
                            QRQMListinfo = "已勾选签名" + q + "张发票";
                        }
                        catch (Exception ex)
                        {

                            // An exception inside the workflow still reaches the marker removal
                            // below, so the qysh is released.
                            LogHelper.WriteLine(ex.ToString());
                            LogHelper.WriteLine(a);
                            rtn.state.code = 900;
                            rtn.state.detail = "系统异常，请刷新重试或联系管理员";
                        }
                        // Removing the marker lets later requests for this qysh run.
                        PublicVar.PLFPGX_qysh_List.Remove(qyModel);

                    }
                    else
                    {
                        rtn.state.code = 900;
                        rtn.state.detail = "已有进程正在处理";
                        // The busy reply reports the progress key of the job that holds the qysh.
                        QRQMListinfo = PublicVar.PLFPGX_qysh_List.Where(p => p.qysh == qysh).ToList()[0].progress;
                    }
                    // Success clears the detail. A failure without detail gets a generic retry
                    // message.
                    if (rtn.state.code == 200)
                        rtn.state.detail = "";
                    else
                    {
                        if (string.IsNullOrEmpty(rtn.state.detail))
                            rtn.state.detail = "处理失败，请稍后再试";
                    }
                    // Closes the progress entry with the final summary and detail.
                    if (!string.IsNullOrEmpty(progress))
                    {
                        Progress_Old.addProgress(progress, qysh, 1, 1, QRQMListinfo, 0, rtn.state.detail);
                        Progress_Old.endProgress(progress, qysh, 1, rtn.state.detail, QRQMListinfo);
                    }

                    // One entry per enterprise, in request order, carries qysh and its final
                    // state.
                    qyjxtj qytj = new qyjxtj();
                    qytj.state = rtn.state;
                    qytj.qysh = qysh;
                    rst.data.qy.Add(qytj);
                }
                return JsonConvert.SerializeObject(rst);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(Maindata);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }
        /// <summary>
        /// Text label for a gxzt code. "1", "0", "2" and "3" are mapped, and anything else gives
        /// empty text.
        /// </summary>
        private static string Dict_gxzt(string gxzt)
        {
            switch (gxzt)
            {
                case "1": return "抵扣已勾选";
                case "0": return "未勾选";
                case "2": return "不抵扣已勾选";
                case "3": return "当期已认证";
            }
            return "";
        }
        /// <summary>
        /// Derives a workstate code from three timestamps, checking the latest milestone first. A
        /// qrqmsj gives "3", a tjwcsj gives "2", only an sqtjsj gives "4", and none gives "1".
        /// These are the codes PLFPGX_List branches on.
        /// </summary>
        public string workstate(string sqtjsj, string tjwcsj, string qrqmsj)
        {
            if (!string.IsNullOrEmpty(qrqmsj)) return "3";
            else
            {
                if (!string.IsNullOrEmpty(tjwcsj)) return "2";
                else if (!string.IsNullOrEmpty(sqtjsj)) return "4";
                else return "1";  //允许勾选
            }
        }
        /// <summary>
        /// Same mapping from flag codes: qmFlag "01" gives "3", and tjFlag "04", "06" or "01" gives
        /// "2". Everything else gives "1", so this overload has no route to "4".
        /// </summary>
        public string workstate(string tjFlag, string qmFlag)
        {
            if (qmFlag == "01") return "3";//已经签名
            else
            {
                if (tjFlag == "04" || tjFlag == "06" || tjFlag == "01") return "2";//统计完成
                else return "1";  //允许勾选
            }
        }
        /// <summary>
        /// Number of days in the month of a year-month text. For example, "2021-02" gives 28 and
        /// "2024-02" gives 29.
        /// </summary>
        private int days(string month_time)
        {
            var dd = month_time.Split('-');
            // Text without a dash returns 1.
            if (dd.Length < 2) return 1;
            int year = 2020;
            int month = 1;
            // int.TryParse writes 0 when it fails and replaces the starting values 2020 and 1. A
            // non-numeric year or month therefore makes DaysInMonth throw.
            int.TryParse(dd[0], out year);
            int.TryParse(dd[1], out month);
            return DateTime.DaysInMonth(year, month);
        }
        /// <summary>
        /// Builds an invoice-fetch request from an openrun-shaped payload whose base64 openkey
        /// holds a qy array. The request goes to fpxx.getfpxx in one call, and only the overall
        /// code and msg come back.
        /// </summary>
        public string getfpxx(string data)
        {
            try
            {
                // The result-id watcher is started when PublicVar.resoutidMsg_isRun is false, and
                // resoutidMsg sets that flag.
                if (!PublicVar.resoutidMsg_isRun)
                    resoutidMsg();
                LogHelper.WriteLine("getfpxx:" + data);
                openrun openRun = JsonConvert.DeserializeObject<openrun>(data);
                getfpxx str = new getfpxx();
                var fpxx = new FaPiaoService.PellaTix.StrategyFunction.Function.fpxx();
                getfpxx_req req = new getfpxx_req();
                req.progress_need_upFPC = true;
                // Only openkey is decoded. The outer payload is plain JSON.
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(openRun.openkey)));
                var jo = JObject.Parse(data);
                // The inserted device is read once. Its sbbh and sblx are used only for the entry
                // whose qysh matches it, ignoring case.
                findDeviceRtn findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                foreach (var item in jo["qy"])
                {
                    var qy = new getfpxx_qy();

                    // params is JSON text inside each item and is parsed again for every value
                    // read. A missing params throws.
                    var progress = JObject.Parse(item["params"].ToString())["progress"] == null ? "" : JObject.Parse(item["params"].ToString())["progress"].ToString();
                    var bookId = JObject.Parse(item["params"].ToString())["bookId"] == null ? "" : JObject.Parse(item["params"].ToString())["bookId"].ToString();
                    var resoutid = JObject.Parse(item["params"].ToString())["resoutid"] == null ? "" : JObject.Parse(item["params"].ToString())["resoutid"].ToString();// 记录流水号
                    // Only entries with a progress key are filled in; others are added as a
                    // default getfpxx_qy.
                    if (!string.IsNullOrEmpty(progress))
                    {
                        lock (PublicVar.lock_resoutid)
                        {
                            // Maps the progress key to its resoutid under lock_resoutid, so that
                            // resoutidMsg can report completion for it later.
                            PublicVar.resoutids.Add(progress, resoutid);
                        }

                        var modelname = item["OptID"].ToString();
                        var qysh = JObject.Parse(item["params"].ToString())["qysh"].ToString();
                        // Defaults for empty or missing options are: getmodel "1,2,3,4", datamodel
                        // "0", jxmx "0", gxzt "0,1", fpzt "0", and "1" for jxpp, xxdk and dayonly.
                        var getmodel = item["getmodel"] == null || item["getmodel"].ToString() == "" ? "1,2,3,4" : item["getmodel"].ToString();
                        var datamodel = item["datamodel"] == null || item["datamodel"].ToString() == "" ? "0" : item["datamodel"].ToString();
                        var entId = JObject.Parse(item["params"].ToString())["entId"] == null ? "" : JObject.Parse(item["params"].ToString())["entId"].ToString();
                        var userId = JObject.Parse(item["params"].ToString())["userId"] == null ? "" : JObject.Parse(item["params"].ToString())["userId"].ToString();
                        // fjh, jssj and kssj are required in params and throw when absent.
                        var fjh = JObject.Parse(item["params"].ToString())["fjh"].ToString();
                        var jssj = JObject.Parse(item["params"].ToString())["jssj"].ToString();
                        var kssj = JObject.Parse(item["params"].ToString())["kssj"].ToString();
                        var jxmx = item["jxmx"] == null || item["jxmx"].ToString() == "" ? "0" : item["jxmx"].ToString();
                        var gxzt = item["gxzt"] == null || item["gxzt"].ToString() == "" ? "0,1" : item["gxzt"].ToString();
                        var fpzt = item["fpzt"] == null || item["fpzt"].ToString() == "" ? "0" : item["fpzt"].ToString();
                        var EtaxCardId = item["EtaxCardId"] == null || item["EtaxCardId"].ToString() == "" ? "" : item["EtaxCardId"].ToString();
                        var EtaxPwd = item["EtaxPwd"] == null || item["EtaxPwd"].ToString() == "" ? "" : item["EtaxPwd"].ToString();
                        var DZSWJ_TGC = item["DZSWJ_TGC"] == null || item["DZSWJ_TGC"].ToString() == "" ? "" : item["DZSWJ_TGC"].ToString();
                        var jxpp = item["jxpp"] == null || item["jxpp"].ToString() == "" ? "1" : item["jxpp"].ToString();
                        var xxdk = item["xxdk"] == null || item["xxdk"].ToString() == "" ? "1" : item["xxdk"].ToString();
                        var dayonly = item["dayonly"] == null || item["dayonly"].ToString() == "" ? "1" : item["dayonly"].ToString();
                        bool result = false;
                        string quanxian = "3";
                        string oldtoken = "";
                        string Etax_Id = "";
                        string qyswjgzh = "";
                        string Etax_Pwd = "";
                        string Equip_Pwd = "";
                        string Tax_Code = "";
                        string outmsg = "";
                        string sbbh = "";
                        string sblx = "";
                        if (findDeviceRtn.data.qysh.ToUpper() == qysh.ToUpper())
                        {
                            sbbh = findDeviceRtn.data.sbbh;
                            sblx = findDeviceRtn.data.sblx;
                        }
                        // Same settings lookup as in PLFPTJCX. Request credentials win over stored
                        // ones below.
                        if (FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool.ObbezoSvrInft.getToken(ref oldtoken))
                        {
                            if (!string.IsNullOrEmpty(entId) || !string.IsNullOrEmpty(userId))
                            {
                                result = FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool.ObbezoSvrInft.getSetting(sblx, sbbh,
                                    entId, userId, qysh, quanxian, fjh, sbbh,
                                    ref Tax_Code, ref Etax_Id, ref Etax_Pwd, ref qyswjgzh,
                                    ref Equip_Pwd, ref outmsg, ref oldtoken);
                            }
                        }

                        qy.qysh = qysh;
                        qy.etax.acnt = string.IsNullOrEmpty(EtaxCardId) ? Etax_Id : EtaxCardId;
                        qy.etax.pwd = string.IsNullOrEmpty(EtaxPwd) ? Etax_Pwd : EtaxPwd;
                        qy.etax.tgc = DZSWJ_TGC;
                        qy.sksb.fjh = fjh;
                        qy.sksb.pwd = Equip_Pwd;
                        qy.sksb.sbbh = sbbh;
                        qy.sksb.sblx = string.IsNullOrEmpty(sblx) ? 1 : int.Parse(sblx);
                        qy.progress = progress;
                        // OptID decides which blocks are sent. An OptID containing "xx" fills the
                        // xx block, and one containing "jx" fills the jx block. An OptID with both
                        // fills both, and one with neither sends both as null.
                        if (modelname.Contains("xx"))
                        {
                            qy.xx.dayonly = int.Parse(dayonly);
                            qy.xx.getmodel = Array.ConvertAll(getmodel.Split(','), int.Parse);
                            // The range is widened to whole days: kssj "2021-01" and jssj
                            // "2021-02" become "2021-01-01" and "2021-02-28".
                            qy.xx.jssj = jssj + "-" + days(jssj).ToString();
                            qy.xx.kssj = kssj + "-01";
                            // Inverted switch: xxdk "0" sends 1 and anything else sends 0, so the
                            // default "1" sends 0. jxmx and jxpp below follow the same rule.
                            qy.xx.xxdk = xxdk == "0" ? 1 : 0;
                            qy.xx.xxmx = 1;
                        }
                        else
                            qy.xx = null;
                        if (modelname.Contains("jx"))
                        {
                            qy.jx.fpzt = Array.ConvertAll(fpzt.Split(','), int.Parse);
                            qy.jx.getmodel = Array.ConvertAll(getmodel.Split(','), int.Parse);
                            qy.jx.gxzt = Array.ConvertAll(gxzt.Split(','), int.Parse);
                            qy.jx.jssj = jssj;
                            qy.jx.kssj = kssj;
                            qy.jx.jxmx = jxmx == "0" ? 1 : 0;
                            qy.jx.jxpp = jxpp == "0" ? 1 : 0;
                        }
                        else
                            qy.jx = null;
                    }
                    req.qy.Add(qy);
                }

                // All entries go out in one call, and only the overall code and msg are kept.
                var or = fpxx.getfpxx(JsonConvert.SerializeObject(req));

                JObject o = JObject.Parse(or);
                str.state.code = int.Parse(o["code"].ToString());
                str.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(str);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }
        /// <summary>
        /// Starts a background task that loops with no exit condition and checks every recorded
        /// progress key once a second. When a key reports percent 1.0, a sync log is posted for its
        /// resoutid. The status is "2" if error codes came back and "1" otherwise, and the error
        /// messages are joined with ";". The entry is then removed so it is reported once.
        /// </summary>
        public void resoutidMsg()
        {
            PublicVar.resoutidMsg_isRun = true;
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    Dictionary<string, string> jd = new Dictionary<string, string>();
                    lock (PublicVar.lock_resoutid)
                    {
                        // The map is copied through a JSON round trip under the lock. The loop can
                        // then call getprogress and remove entries without holding the lock or
                        // changing the collection it iterates.
                        jd = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(PublicVar.resoutids));
                    }

                    foreach (var item in jd)
                    {
                        var data = "{\"id\":\"" + item.Key + "\"}";
                        getprogress progmodel = JsonConvert.DeserializeObject<getprogress>(getprogress(data));
                        if (progmodel.state.code == 200)
                        {
                            // The exact float comparison means that only a percent of exactly 1.0
                            // completes an entry. Other values are checked again on the next
                            // round.
                            if (float.Parse(progmodel.data.percent) == 1.0f)
                            {
                                ObbezoSvrInft.updSyncLog log = new ObbezoSvrInft.updSyncLog();
                                log.id = item.Value;
                                log.status = progmodel.data.errorcode.Count > 0 ? "2" : "1";
                                foreach (var v in progmodel.data.errorcode)
                                {
                                    log.remark += (v.msg + ";");
                                }
                                // Doubled separators from empty messages collapse. For example,
                                // messages "a", "" and "b" join as "a;;b;" and become "a;b;".
                                log.remark = log.remark.Replace(";;", ";");
                                ObbezoSvrInft.IXTADOR_updSyncLog(log);
                                lock (PublicVar.lock_resoutid)
                                {
                                    PublicVar.resoutids.Remove(item.Key);
                                }
                            }
                        }
                    }
                    Thread.Sleep(1000);
                }
            });
        }
        /// <summary>
        /// Checks the request against the inserted device, gathers the device password and launches
        /// the program that download_C51 installs, through ProDownload.exe.
        /// </summary>
        public string openAlritecC51(string data)
        {
            try
            {
                LogHelper.WriteLine("openAlritecC51:" + data);

                stateRtn str = new stateRtn();
                // The code starts at 900, so every early return below is a failure with its
                // detail.
                str.state.code = 900;
                string strPlan = System.AppDomain.CurrentDomain.BaseDirectory;
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                openAlritecC51 openAlritecC51 = JsonConvert.DeserializeObject<openAlritecC51>(data);


                var findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                // No inserted device means no launch.
                if (string.IsNullOrEmpty(findDeviceRtn.data.qysh))
                {
                    str.state.detail = "请先插入税控设备";
                    return JsonConvert.SerializeObject(str);
                }

                // 判断税控是否已经插入
                if (findDeviceRtn.data.qysh != openAlritecC51.qysh)
                {
                    str.state.detail = "请求的企业税号与插入的税控设备不相符";
                    return JsonConvert.SerializeObject(str);
                }
                // 判断税控是否已经插入
                if (findDeviceRtn.data.sblx == "4")
                {
                    // For device type "4" the request's fjh is compared with the device's sbbh;
                    // for other types it is compared with the device's fjh.
                    if (findDeviceRtn.data.sbbh != openAlritecC51.fjh)
                    {
                        str.state.detail = "请求的设备编号与插入的税控设备不相符";
                        return JsonConvert.SerializeObject(str);
                    }
                }
                else
                {
                    if (findDeviceRtn.data.fjh != openAlritecC51.fjh)
                    {
                        str.state.detail = "请求的分机号与插入的税控设备不相符";
                        return JsonConvert.SerializeObject(str);
                    }
                }

                string oldtoken = "";
                string Etax_Id = "";
                string Etax_Pwd = "";
                string outmsg = "";
                string Tax_Code = "";
                string qyswjgzh = "";
                string entId = openAlritecC51.entId;
                string userId = openAlritecC51.userId;
                // Settings are fetched only when both entId and userId are given, and they write
                // the device password straight into the request object. On failure the detail is
                // whatever text the token argument holds after the call.
                if (!string.IsNullOrEmpty(entId) && !string.IsNullOrEmpty(userId))
                {
                    string quanxian = "3";
                    bool result = FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool.ObbezoSvrInft.getToken(ref oldtoken);
                    if (result)
                    {
                        result = FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool.ObbezoSvrInft.getSetting(findDeviceRtn.data.sblx, findDeviceRtn.data.sbbh,
                                entId, userId, findDeviceRtn.data.qysh, quanxian,
                                findDeviceRtn.data.fjh, findDeviceRtn.data.sbbh,
                                ref Tax_Code, ref Etax_Id, ref Etax_Pwd, ref qyswjgzh,
                                ref openAlritecC51.Equip_Pwd, ref outmsg, ref oldtoken);
                        LogHelper.WriteLine("Etax_Id" + Etax_Id + ",outmsg" + outmsg);

                        if (!result)
                        {
                            str.state.detail = oldtoken;
                            return JsonConvert.SerializeObject(str);
                        }
                    }
                    else
                    {
                        str.state.detail = oldtoken;
                        return JsonConvert.SerializeObject(str);
                    }
                }


                // A device password is required, whether it came from the request or from the
                // settings.
                if (string.IsNullOrEmpty(openAlritecC51.Equip_Pwd))
                {
                    str.state.detail = "请先设置设备口令";
                    return JsonConvert.SerializeObject(str);
                }
                // An empty openkey defaults to the base64 form of the device password.
                if (string.IsNullOrEmpty(openAlritecC51.openkey))
                {
                    openAlritecC51.openkey = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(openAlritecC51.Equip_Pwd));
                }

                // download_C51 either starts a download or leaves the executable as it is. It
                // returns before any download ends.
                download_C51(false);
                // While the state reads 正在下载, the request is parked in PublicVar.openAlritecC51,
                // and the download task opens it when done. The caller gets 200 with a wait
                // message.
                if (PublicVar.AlritecC51State == "正在下载")
                {
                    PublicVar.openAlritecC51 = openAlritecC51;
                    str.state.code = 200;
                    str.state.detail = "此功能正在下载安装,稍后自动开启";
                    return JsonConvert.SerializeObject(str);
                }
                // The launch runs in a task that waits for ProDownload.exe to exit before clearing
                // the state text. The reply returns 200 without waiting.
                Task.Factory.StartNew(() =>
                {
                    ProDownloadExd proDown = new ProDownloadExd();
                    proDown.name = "AlritecC51";
                    proDown.exeplan = "";
                    proDown.sh = openAlritecC51.qysh;
                    proDown.fjh = openAlritecC51.fjh;
                    proDown.openkey = openAlritecC51.openkey;
                    proDown.open = true;
                    proDown.hide = openAlritecC51.hide == "1";
                    ProcessHelper.RunSync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(proDown))), false);
                    PublicVar.AlritecC51State = "";
                });

                str.state.code = 200;
                return JsonConvert.SerializeObject(str);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }
        /// <summary>
        /// Makes sure the program's executable exists. When a download finishes, it opens any
        /// request parked in PublicVar.openAlritecC51. PublicVar.AlritecC51State reads 正在下载 while
        /// work is pending, and the method returns at once because all waiting happens in
        /// background tasks.
        /// </summary>
        private static void download_C51(bool usingenuoyun)
        {
            LogHelper_old LogHelper = new LogHelper_old("OldFunction");
            string strPlan = System.AppDomain.CurrentDomain.BaseDirectory;
            string ExistsFile = "C51InvoiceAssist.exe";
            // A download already marked as running starts nothing new.
            if (PublicVar.AlritecC51State == "正在下载")
                return;
            else if (!File.Exists(strPlan + "\\FUNCTION\\AlritecC51\\" + ExistsFile))
            {
                PublicVar.AlritecC51State = "正在下载";
                Task.Factory.StartNew(() =>
               {
                   try
                   {
                       // Up to two download runs. After a run that leaves no executable,
                       // usingenuoyun is flipped, so the second run uses the other setting; for
                       // example, a call with false tries "" and then "1".
                       for (int i = 0; i < 2; i++)
                       {
                           ProDownload proDown = new ProDownload();
                           proDown.name = "AlritecC51";
                           proDown.exeplan = "";
                           proDown.openkey = "";
                           proDown.open = false;
                           if (PublicVar.openAlritecC51 != null)
                               proDown.hide = PublicVar.openAlritecC51.hide == "1";
                           proDown.usingenuoyun = usingenuoyun?"1":"";
                           ProcessHelper.RunSync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(proDown))), false);
                           // 下载失败则切换是否使用诺云
                           if (!File.Exists(strPlan + "\\FUNCTION\\AlritecC51\\" + ExistsFile))
                           {
                               usingenuoyun = !usingenuoyun;
                           }else{
                               break;
                           }
                       }
                       // The state is cleared whether or not the download succeeded, so a later
                       // call can try again.
                       PublicVar.AlritecC51State = "";
                       if (File.Exists(strPlan + "\\FUNCTION\\AlritecC51\\" + ExistsFile))// 判断是否存在文件
                       {
                           // Only a parked request is opened. Without one the download just
                           // installs the program.
                           if (PublicVar.openAlritecC51 != null)
                           {
                               ProDownloadExd proDown2 = new ProDownloadExd();
                               proDown2.name = "AlritecC51";
                               proDown2.exeplan = "";
                               proDown2.sh = PublicVar.openAlritecC51.qysh;
                               proDown2.fjh = PublicVar.openAlritecC51.fjh;
                               proDown2.openkey = PublicVar.openAlritecC51.openkey;
                               proDown2.open = true;
                               proDown2.hide = PublicVar.openAlritecC51.hide == "1";
                               ProcessHelper.RunSync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(proDown2))), false);
                           }
                       }
                       else
                       {
                           LogHelper.WriteLine("download_C51=>下载失败");
                       }
                   }
                   catch (Exception ex)
                   {
                       LogHelper.WriteLine(ex.ToString());
                   }
               });
            }
            else
            {
                // With the executable present, a non-empty prostate in the INI means
                // ProDownload.exe is still working. A task then polls every second until prostate
                // is empty and opens any parked request. An empty prostate leaves the state
                // untouched and starts nothing.
                String state = GetIniHelpPath(strPlan + "ProDownload.INI", "AlritecC51", "prostate");
                if (state != "")
                {
                    PublicVar.AlritecC51State = "正在下载";
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            while (GetIniHelpPath(strPlan + "ProDownload.INI", "AlritecC51", "prostate") != "")
                            {
                                Thread.Sleep(1000);
                            }
                            PublicVar.AlritecC51State = "";
                            if (File.Exists(strPlan + "\\FUNCTION\\AlritecC51\\" + ExistsFile))// 判断是否存在文件
                            {
                                if (PublicVar.openAlritecC51 != null)
                                {
                                    ProDownloadExd proDown2 = new ProDownloadExd();
                                    proDown2.name = "AlritecC51";
                                    proDown2.exeplan = "";
                                    proDown2.sh = PublicVar.openAlritecC51.qysh;
                                    proDown2.fjh = PublicVar.openAlritecC51.fjh;
                                    proDown2.openkey = PublicVar.openAlritecC51.openkey;
                                    proDown2.open = true;
                                    proDown2.hide = PublicVar.openAlritecC51.hide == "1";
                                    ProcessHelper.RunSync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(proDown2))), false);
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

        /// <summary>
        /// Builds a configuration request for each enterprise with one entry per listed device,
        /// fills credentials from the settings service, and sends everything in one fpxx.getpzxx
        /// call.
        /// </summary>
        public string getpzxx(string data)
        {
            try
            {
                LogHelper.WriteLine("getpzxx:" + data);
                getpzxx str = new getpzxx();
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                getpzxx_data getpzxxData = JsonConvert.DeserializeObject<getpzxx_data>(data);
                // The inserted device supplies qysh and sbbh to every settings lookup, whichever
                // device is listed.
                findDeviceRtn findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                var fpxx = new FaPiaoService.PellaTix.StrategyFunction.Function.fpxx();
                Function.fpxx.getpzxx_req req = new Function.fpxx.getpzxx_req();
                req.progress_need_upFPC = true;

                foreach (var q in getpzxxData.qy)
                {
                    var qy = new Function.fpxx.getpzxx_qy();
                    qy.qysh = q.qysh;
                    string Etax_Id = "";
                    string Etax_Pwd = "";
                    string outmsg = "";
                    string Tax_Code = "";
                    string qyswjgzh = "";
                    string Equip_Pwd = "";
                    // Etax_Id, Etax_Pwd and Equip_Pwd are declared once per enterprise and reused
                    // across its devices. The e-tax credentials sent are those left by the last
                    // device's lookup.
                    foreach (var sk in q.sksb)
                    {
                        string entId = q.entId;
                        string userId = q.userId;
                        string quanxian = "3";
                        // Token and settings messages are written into the reply's detail through
                        // ref, and the final msg from the service overwrites them.
                        if (FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool.ObbezoSvrInft.getToken(ref str.state.detail))
                        {
                            FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool.ObbezoSvrInft.getSetting(sk.sblx, sk.sbbh,
                                entId, userId, findDeviceRtn.data.qysh, quanxian,
                                sk.fjh, findDeviceRtn.data.sbbh,
                                ref Tax_Code, ref Etax_Id, ref Etax_Pwd, ref qyswjgzh,
                                ref Equip_Pwd, ref outmsg, ref str.state.detail);
                        }
                        var sjk = new sksb_req();
                        sjk.sbbh = sk.sbbh;
                        sjk.fjh = sk.fjh;
                        // An empty sblx defaults to 1, and a non-numeric one throws into the
                        // catch.
                        sjk.sblx = string.IsNullOrEmpty(sk.sblx) ? 1 : int.Parse(sk.sblx);
                        sjk.pwd = Equip_Pwd;
                        qy.sksb.Add(sjk);
                    }

                    qy.etax.acnt = Etax_Id;
                    qy.etax.pwd = Etax_Pwd;
                    // Two further account pairs are copied straight from the request.
                    qy.nuonuo.acnt = q.nnacount;
                    qy.nuonuo.pwd = q.nnpwd;
                    qy.alritec51.acnt = q.saasaccount;
                    qy.alritec51.pwd = q.saaspwd;
                    qy.progress = q.progress;
                    req.qy.Add(qy);
                }
                var or = fpxx.getpzxx(JsonConvert.SerializeObject(req));

                JObject o = JObject.Parse(or);
                str.state.code = int.Parse(o["code"].ToString());
                str.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(str);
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
            getpzxx str = new getpzxx();
        }
        public static readonly object sbxxLock = new object();
        public static readonly object CylaTixLock = new object();
        public static outdevicequery sbxxLisen = new outdevicequery();

        public string getprogress(string data)
        {
            try
            {
                getprogress str = new getprogress();
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                // A payload without id throws into the catch.
                var id = JObject.Parse(data)["id"].ToString();


                var other = new FaPiaoService.PellaTix.StrategyFunction.Function.other();
                Function.other.getprogress_req req = new Function.other.getprogress_req();

                // The reply's code and msg become the state.
                var or = other.getprogress(JsonConvert.SerializeObject(req));

                JObject o = JObject.Parse(or);
                str.state.code = int.Parse(o["code"].ToString());
                str.state.detail = o["msg"].ToString();

                return JsonConvert.SerializeObject(str);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        private string getProgress(string data, ref bool del, ref string qysh)
        {
            try
            {
                getprogress str = new getprogress();

                return JsonConvert.SerializeObject(str);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }
        public string fpcy(string data)
        {
            try
            {
                LogHelper.WriteLine("fpcy:" + data);
                fpcyRtn fpcyrtn = new fpcyRtn();

                return JsonConvert.SerializeObject(fpcyrtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }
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
        /// Opens the bundled browser program with the decoded payload, and downloads it first when
        /// a runtime file is missing. A 201 reply tells the caller to poll and carries the download
        /// percentage as detail; otherwise the code stays as constructed.
        /// </summary>
        public string openurl(string data)
        {
            try
            {
                LogHelper.WriteLine("openurl:" + data);

                stateRtn str = new stateRtn();
                errorstr = "";
                string strPlan = System.AppDomain.CurrentDomain.BaseDirectory;
                string filepath = strPlan + "FUNCTION" + "\\" + "AlritecBrowser" + "\\" + "AlritecBrowserC.exe";
                string filepath2 = strPlan + "FUNCTION" + "\\" + "AlritecBrowser" + "\\" + "msvcr120.dll";
                // A missing runtime DLL starts a background download through openrun with the
                // progress key Browser, and the reply is 201 with the current percentage.
                if (!File.Exists(filepath2))
                {
                    Task.Factory.StartNew(() =>
                    {
                        Funs fs = new Funs();
                        fs.openrun("{\"proname\":\"Browser\",\"openkey\":\"\",\"hide\":\"0\",\"open\":\"0\",\"progress\":\"Browser\"}");
                    });
                    str.state.code = 201;
                    str.state.detail = GetProgress("Browser");
                }
                else
                {
                    string progress = GetProgress("Browser");
                    // The launch goes ahead only when the Browser entry reads "0" (no entry) or
                    // "100.00". An entry at zero formats as "0.00" and is treated as a download in
                    // progress.
                    if (progress == "0" || progress == "100.00")
                    {
                        // A finished percentage that the INI still marks as downloding sets 201,
                        // but the launch below still runs.
                        if (progress == "100.00")
                        {
                            // 正在下载windows组件
                            var state = GetIniHelpPath(strPlan + "ProDownload.INI", "Browser", "prostate");
                            if (state == "downloding")
                            {
                                str.state.code = 201;
                                str.state.detail = progress;
                            }
                        }
                        data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                        // RunEXE returns non-empty text only when the browser executable itself is
                        // missing and a download was queued.
                        string rst = RunEXE(strPlan, "AlritecBrowser", data);
                        if (!string.IsNullOrEmpty(rst))
                        {
                            str.state.code = 201;
                            str.state.detail = GetProgress("Browser");
                        }
                    }
                    else
                    {
                        str.state.code = 201;
                        str.state.detail = progress;
                    }
                }
                return JsonConvert.SerializeObject(str);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }

        }

        /// <summary>
        /// Creates or updates the progress entry named in the payload.
        /// </summary>
        public string AddProgress(string data)
        {
            try
            {
                // All progress-list access in this class goes through progress_listLock, so
                // readers and writers on different threads do not overlap.
                lock (progress_listLock)
                {
                    var val = JObject.Parse(data);
                    string name = val["name"] == null ? "" : val["name"].ToString();
                    // A missing progress counts as 0, and a non-numeric one throws into the catch.
                    float progress = val["progress"] == null ? 0 : float.Parse(val["progress"].ToString());
                    string downloadstate = val["downloadstate"] == null ? "" : val["downloadstate"].ToString();
                    var gx = PublicVar.progress_list.Where(t => t.name == name).ToList();
                    // An empty downloadstate keeps the stored one, so a percentage update does not
                    // erase the state.
                    if (gx.Count > 0)
                    {
                        gx[0].progress = progress;
                        if (!string.IsNullOrEmpty(downloadstate))
                            gx[0].downloadstate = downloadstate;
                    }
                    else
                    {
                        var model = new progress_list();
                        model.name = name;
                        model.progress = progress;
                        model.downloadstate = downloadstate;
                        PublicVar.progress_list.Add(model);
                    }
                    // The reply is the bare text "200", not JSON.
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
        /// <summary>
        /// Returns the current percentage of a named entry with two decimals; for example, 37.5
        /// gives "37.50".
        /// </summary>
        public string GetProgress(string data)
        {
            try
            {
                lock (progress_listLock)
                {
                    var fpxt = PublicVar.progress_list.Where(t => t.name == data).ToList();
                    if (fpxt.Count > 0)
                    {
                        return fpxt[0].progress.ToString("#0.00");
                    }
                    else
                    {
                        // A missing entry gives "0", which differs from the "0.00" of an entry at
                        // zero.
                        return "0";
                    }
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
        /// Returns the shared entry itself, not a copy, so callers see later updates but read its
        /// fields outside the lock.
        /// </summary>
        private progress_list GetProgressList(string data)
        {
            try
            {
                lock (progress_listLock)
                {
                    var fpxt = PublicVar.progress_list.Where(t => t.name == data).ToList();
                    if (fpxt.Count > 0)
                    {
                        return fpxt[0];
                    }
                    else
                    {
                        // A missing name yields a new, detached entry whose fields hold their
                        // defaults.
                        return new progress_list();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return new progress_list();
            }
        }
        /// <summary>
        /// Works like AddProgress, except that downloadstate is always overwritten, so an empty
        /// value clears it. openrun uses this to zero server_main before an update check.
        /// </summary>
        public string ResetProgress(string data)
        {
            try
            {
                lock (progress_listLock)
                {
                    var val = JObject.Parse(data);
                    string name = val["name"] == null ? "" : val["name"].ToString();
                    float progress = val["progress"] == null ? 0 : float.Parse(val["progress"].ToString());
                    string downloadstate = val["downloadstate"] == null ? "" : val["downloadstate"].ToString();
                    var fpxt = PublicVar.progress_list.Where(t => t.name == name).ToList();
                    if (fpxt.Count > 0)
                    {
                        fpxt[0].progress = progress;
                        fpxt[0].downloadstate = downloadstate;
                    }
                    else
                    {
                        var model = new progress_list();
                        model.name = name;
                        model.progress = progress;
                        model.downloadstate = downloadstate;
                        PublicVar.progress_list.Add(model);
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

        /// <summary>
        /// 价税计算之前的初始化操作
        /// </summary>
        /// <param name="interfaceCode">所使用的接口号</param>
        private void KPinit(int interfaceCode)
        {
        }

        /// <summary>
        /// 发票开具，计算功能，根据PriceTax里的change进行修改类型判断
        /// </summary>
        /// <param name="pt">价格税额数据类</param>
        /// <param name="errMsg">价税计算错误的原因</param>
        /// <returns>价税计算是否成功</returns>
        private static bool Compute_KP(ref PriceTax pt, out string errMsg)
        {
            // Rejects a negative tax rate. It then picks the direction by TaxIncludedFlag: "0"
            // derives tax-included figures from excluding-tax ones, and "1" does the reverse.
            // pt.change selects which field is recomputed first, and BUT and KCE recompute nothing
            // at that step. On success the amounts are rounded to cents and TaxAmount is their
            // difference.
            errMsg = "";

            if (pt.TaxRate < 0)
            {
                errMsg = "税率不能小于零";
                return false;
            }

            switch (pt.TaxIncludedFlag)
            {
                case "0":
                    {
                        //由不含税单价进行计算
                        if (pt.PriceExcludingTax < 0)
                        {
                            errMsg = "不含税单价不能小于零";
                            return false;
                        }

                        // Unknown change values fail with their name in the message.
                        switch (pt.change)
                        {
                            case TaxRate.PriceChangeType.NO_CHANGE:
                                {
                                    // NO_CHANGE: a non-zero price fixes the amount as price ×
                                    // quantity. Otherwise a given amount and quantity fix the
                                    // price; for example, amount 100 and quantity 8 give price
                                    // 12.5.
                                    if (pt.PriceExcludingTax != 0)
                                    {
                                        pt.AmountExcludingTax = pt.PriceExcludingTax * pt.Quantity;
                                    }
                                    else if (pt.AmountExcludingTax != 0 && pt.Quantity != 0)
                                    {
                                        pt.PriceExcludingTax = Math.Round(pt.AmountExcludingTax / pt.Quantity, 8);
                                    }
                                }
                                break;
                            case TaxRate.PriceChangeType.SL:
                                {
                                    // SL: a non-zero quantity recomputes the amount from the
                                    // price. A zero quantity is solved as amount ÷ price instead,
                                    // rounded to 8 places.
                                    if (pt.Quantity != 0)
                                    {
                                        pt.AmountExcludingTax = pt.PriceExcludingTax * pt.Quantity;
                                    }
                                    else if (pt.AmountExcludingTax != 0 && pt.PriceExcludingTax != 0)
                                    {
                                        pt.Quantity = Math.Round(pt.AmountExcludingTax / pt.PriceExcludingTax, 8);
                                    }
                                }
                                break;
                            case TaxRate.PriceChangeType.DJ:
                                {
                                    // DJ: with quantity and price both set, a non-negative amount
                                    // recomputes the price as amount ÷ quantity, while a negative
                                    // amount keeps the price and solves the quantity to 15 places.
                                    // With only one of the two set, the other is solved from the
                                    // amount.
                                    if (pt.Quantity != 0 && pt.PriceExcludingTax != 0)
                                    {
                                        if (pt.AmountExcludingTax >= 0)
                                        {
                                            pt.PriceExcludingTax = Math.Round(pt.AmountExcludingTax / pt.Quantity, 8);
                                        }
                                        else
                                        {
                                            //负数发票单价存在问题
                                            pt.Quantity = Math.Round(pt.AmountExcludingTax / pt.PriceExcludingTax, 15);
                                        }
                                    }
                                    else if (pt.Quantity != 0)
                                    {
                                        pt.PriceExcludingTax = Math.Round(pt.AmountExcludingTax / pt.Quantity, 8);
                                    }
                                    else if (pt.PriceExcludingTax != 0)
                                    {
                                        pt.Quantity = Math.Round(pt.AmountExcludingTax / pt.PriceExcludingTax, 15);
                                    }
                                }
                                break;

                            case TaxRate.PriceChangeType.BUT:
                                break;
                            case TaxRate.PriceChangeType.KCE:
                                break;

                            default:
                                {
                                    errMsg = "未定义的修改类型：" + pt.change;
                                    return false;
                                }
                        }

                        // A rate of exactly 0.015 uses a fixed ratio and forbids a deductible
                        // amount. For example, 103.50 excluding tax gives 103.50 × 1.05 ÷ 1.035 =
                        // 105.00 including tax.
                        if (pt.TaxRate == 0.015)       //1.5%的比例
                        {
                            if (pt.DeductibleAmount != 0)
                            {
                                errMsg = "1.5%税率不允许进行差额征收";
                                return false;
                            }

                            pt.AmountIncludingTax = Math.Round(pt.AmountExcludingTax * 1.05 / 1.035, 2);
                        }
                        else
                        {
                            //检查扣除额的符号问题
                            if (pt.AmountExcludingTax * pt.DeductibleAmount < 0)
                            {
                                errMsg = "扣除额的符号跟不含税金额的符号不一致";
                                return false;
                            }

                            // Other rates tax only the part above DeductibleAmount, which must
                            // have the same sign as the amount. A deductible larger in size than
                            // the amount gives 0.
                            if (Math.Abs(pt.AmountExcludingTax) < Math.Abs(pt.DeductibleAmount))
                            {
                                pt.AmountIncludingTax = 0;
                            }
                            else
                            {
                                // Example: excluding 100, deductible 20 and rate 0.13 give 100 +
                                // (100 − 20) × 0.13 = 110.40.
                                pt.AmountIncludingTax = Math.Round(pt.AmountExcludingTax + (pt.AmountExcludingTax - pt.DeductibleAmount) * pt.TaxRate, 2);
                            }
                        }

                        // The excluding-tax amount is rounded to cents only after it has been
                        // used, so the including-tax figure comes from the unrounded value.
                        pt.AmountExcludingTax = Math.Round(pt.AmountExcludingTax, 2);

                        pt.PriceIncludingTax = Math.Round(pt.AmountIncludingTax / pt.Quantity, 8);
                        // Each branch below assigns PriceIncludingTax, so this is the value that
                        // remains. With quantity and amount both non-zero it is amount ÷ quantity
                        // (113.00 over 10 gives 11.3). Otherwise it comes from the excluding-tax
                        // price by the same rate rule, or is 0.
                        if (pt.Quantity != 0 && pt.AmountIncludingTax != 0)
                        {
                            pt.PriceIncludingTax = Math.Round(pt.AmountIncludingTax / pt.Quantity, 8);
                        }
                        else if (pt.PriceExcludingTax != 0)
                        {
                            //1.5%的税率
                            if (pt.TaxRate == 0.015)
                            {
                                pt.PriceIncludingTax = Math.Round(pt.PriceExcludingTax * 1.05 / 1.035, 8);
                            }
                            else
                            {
                                pt.PriceIncludingTax = Math.Round(pt.PriceExcludingTax * (1 + pt.TaxRate), 8);
                            }
                        }
                        else
                        {
                            pt.PriceIncludingTax = 0;
                        }

                        break;
                    }
                case "1":
                    {
                        // The flag "1" path mirrors the one above, with the including-tax values
                        // as inputs.
                        if (pt.PriceIncludingTax < 0)
                        {
                            errMsg = "含税单价不能小于零";
                            return false;
                        }

                        switch (pt.change)
                        {
                            case TaxRate.PriceChangeType.NO_CHANGE:
                                {
                                    if (pt.PriceIncludingTax != 0)
                                    {
                                        pt.AmountIncludingTax = pt.PriceIncludingTax * pt.Quantity;
                                    }
                                    else if (pt.AmountIncludingTax != 0 && pt.Quantity != 0)
                                    {
                                        pt.PriceIncludingTax = Math.Round(pt.AmountIncludingTax / pt.Quantity, 8);
                                    }

                                    break;
                                }
                            case TaxRate.PriceChangeType.SL:
                                {
                                    if (pt.Quantity != 0)
                                    {
                                        pt.AmountIncludingTax = pt.PriceIncludingTax * pt.Quantity;
                                    }
                                    else if (pt.AmountIncludingTax != 0 && pt.PriceIncludingTax != 0)
                                    {
                                        pt.Quantity = Math.Round(pt.AmountIncludingTax / pt.PriceIncludingTax, 15);
                                    }

                                    break;
                                }
                            case TaxRate.PriceChangeType.DJ:
                                {
                                    if (pt.Quantity != 0 && pt.PriceIncludingTax != 0)
                                    {
                                        if (pt.AmountIncludingTax >= 0)
                                        {
                                            pt.PriceIncludingTax = Math.Round(pt.AmountIncludingTax / pt.Quantity, 8);
                                        }
                                        else
                                        {
                                            //负数发票单价存在问题
                                            pt.Quantity = Math.Round(pt.AmountIncludingTax / pt.PriceIncludingTax, 15);
                                        }
                                    }
                                    else if (pt.Quantity != 0)
                                    {
                                        pt.PriceIncludingTax = Math.Round(pt.AmountIncludingTax / pt.Quantity, 8);
                                    }
                                    else if (pt.PriceIncludingTax != 0)
                                    {
                                        pt.Quantity = Math.Round(pt.AmountIncludingTax / pt.PriceIncludingTax, 15);
                                    }

                                    break;
                                }
                            case TaxRate.PriceChangeType.BUT:
                                {
                                    break;
                                }
                            case TaxRate.PriceChangeType.KCE:
                                break;
                            default:
                                {
                                    errMsg = "未定义的修改类型：" + pt.change;
                                    return false;
                                }
                        }

                        if (pt.TaxRate == 0.015)       //1.5%的比例
                        {
                            if (pt.DeductibleAmount != 0)
                            {
                                errMsg = "1.5%税率不允许进行差额征收";
                                return false;
                            }

                            // Reverse of the 0.015 ratio: 105.00 including tax gives 105.00 ×
                            // 1.035 ÷ 1.05 = 103.50.
                            pt.AmountExcludingTax = Math.Round(pt.AmountIncludingTax * 1.035 / 1.05, 2);
                        }
                        else
                        {
                            //检查扣除额的符号问题
                            if (pt.AmountIncludingTax * pt.DeductibleAmount < 0)
                            {
                                errMsg = "扣除额的符号跟含税金额的符号不一致";
                                return false;
                            }

                            if (Math.Abs(pt.AmountIncludingTax) < Math.Abs(pt.DeductibleAmount))
                            {
                                pt.AmountExcludingTax = 0;
                            }
                            else
                            {
                                // Reverse of the deductible formula: including 110.40, deductible
                                // 20 and rate 0.13 give (110.40 + 20 × 0.13) ÷ 1.13 = 113 ÷ 1.13 =
                                // 100.00, matching the forward example.
                                pt.AmountExcludingTax = Math.Round((pt.AmountIncludingTax + pt.DeductibleAmount * pt.TaxRate) / (1 + pt.TaxRate), 2);
                            }
                        }

                        pt.AmountIncludingTax = Math.Round(pt.AmountIncludingTax, 2);

                        // The excluding-tax unit price is taken from amount ÷ quantity when
                        // possible. Otherwise it is derived from the including-tax price, or set
                        // to 0.
                        if (pt.Quantity != 0 && pt.AmountExcludingTax != 0)
                        {
                            pt.PriceExcludingTax = Math.Round(pt.AmountExcludingTax / pt.Quantity, 8);
                        }
                        else if (pt.PriceIncludingTax != 0)
                        {
                            //1.5%的税率
                            if (pt.TaxRate == 0.015)
                            {
                                pt.PriceExcludingTax = Math.Round(pt.PriceIncludingTax * 1.035 / 1.05, 8);
                            }
                            else
                            {
                                pt.PriceExcludingTax = Math.Round(pt.PriceIncludingTax / (1 + pt.TaxRate), 8);
                            }
                        }
                        else
                        {
                            pt.PriceExcludingTax = 0;
                        }

                        break;
                    }
                default:
                    {
                        // Flag values other than "0" and "1" are rejected.
                        errMsg = "含税价标志只能为0或1";
                        return false;
                    }
            }

            // Tax is the rounded difference of the two rounded amounts; for example, 110.40 −
            // 100.00 = 10.40. The three figures therefore agree at two decimals.
            pt.TaxAmount = Math.Round(pt.AmountIncludingTax - pt.AmountExcludingTax, 2);
            return true;
        }

        /// <summary>
        /// Static lock taken by IsRegister, SBConnectStatic, Tax_ControlInfo, SurplusStockQuery,
        /// FPKJ, OrderStatus_Query and PrintInvoice. Those handlers run one at a time across all
        /// instances, and Compute does not take the lock.
        /// </summary>
        private static readonly object lock_KP = new object();

        public string IsRegister(string data)
        {
            lock (lock_KP)
            {
                try
                {
                    LogHelper.WriteLine("IsRegister:" + data);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                stateRtn rr = new stateRtn();
                return JsonConvert.SerializeObject(rr);
            }
        }

        /// <summary>
        /// 读取剩余金额信息
        /// </summary>
        public string SBConnectStatic(string data)
        {
            lock (lock_KP)
            {
                try
                {
                    LogHelper.WriteLine("SBConnectStatic:" + data);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                stateRtn rr = new stateRtn();
                return JsonConvert.SerializeObject(rr);
            }
        }

        /// <summary>
        /// 读取税控信息配置
        /// </summary>
        public string Tax_ControlInfo(string data)
        {
            lock (lock_KP)
            {
                Tax_ControlInfo rt = new Tax_ControlInfo();

                try
                {
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(rt);
            }
        }

        /// <summary>
        /// 剩余库存查询
        /// </summary>
        public string SurplusStockQuery(string data)
        {
            lock (lock_KP)
            {
                SurplusStockQuery rt = new SurplusStockQuery();

                try
                {
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(rt);
            }
        }

        /// <summary>
        /// 开具发票
        /// </summary>
        public string FPKJ(string data)
        {
            lock (lock_KP)
            {
                FPKJ rt = new FPKJ();

                try
                {
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(rt);
            }
        }

        /// <summary>
        /// 查询退票申请单状态
        /// </summary>
        public string OrderStatus_Query(string data)
        {
            lock (lock_KP)
            {
                OrderStatus_Query rt = new OrderStatus_Query();

                try
                {
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(rt);
            }
        }

        /// <summary>
        /// 计算接口
        /// </summary>
        public string Compute(string data)
        {
            // Runs the price and tax calculation on the decoded request. The PriceTax inside the
            // request is updated in place, so the reply is the request echoed back with the
            // computed fields.
            Compute rt = new Compute();
            try
            {
                LogHelper.WriteLine("Compute:" + data);
                data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                rt = JsonConvert.DeserializeObject<Compute>(data);
                // errMsg lands directly in state.detail, which is empty on success. A rejected
                // calculation sets code 400.
                if (!Compute_KP(ref rt.PriceTax, out rt.state.detail))
                {
                    rt.state.code = 400;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(rt);
        }

        /// <summary>
        /// 打印发票
        /// </summary>
        public string PrintInvoice(string data)
        {
            lock (lock_KP)
            {
                stateRtn rt = new stateRtn();

                try
                {
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(data);
                    return funError("系统异常，请刷新重试或联系管理员");
                }
                return JsonConvert.SerializeObject(rt);
            }
        }

        /// <summary>
        /// 写票样注册类
        /// </summary>
        public string PrintExsis(string data)
        {
            stateRtn rt = new stateRtn();

            try
            {
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(rt);
        }

        /// <summary>
        /// 转储开票软件模板
        /// </summary>
        public string downloadPrint(string data)
        {
            stateRtn rt = new stateRtn();

            try
            {
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(rt);
        }

        public string GetQyxxList(string data)
        {
            GetQyxxList rt = new GetQyxxList();

            try
            {
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(rt);
        }

        public string GetQyxxMx(string data)
        {
            GetQyxxMx rt = new GetQyxxMx();

            try
            {
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(rt);
        }

        public string GetSpxxList(string data)
        {
            GetSpxxList rt = new GetSpxxList();

            try
            {
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(rt);
        }

        public string changeKHXX(string data)
        {
            stateRtn rt = new stateRtn();

            try
            {
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(rt);
        }

        public string changeSPXX(string data)
        {
            stateRtn rt = new stateRtn();

            try
            {
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(rt);
        }

        public string delKHXX(string data)
        {
            stateRtn rt = new stateRtn();

            try
            {
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(rt);
        }

        public string delSPXX(string data)
        {
            stateRtn rt = new stateRtn();

            try
            {
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
            return JsonConvert.SerializeObject(rt);
        }

        /// <summary>
        /// Starts a program directly rather than through the download launcher. Failures are
        /// reported through the static errorstr and return "". The return text is "Browser" when
        /// the browser executable is missing and a download has been queued.
        /// </summary>
        public string RunEXE(string strPlan, string name, string data = "", string qysh = "", string fjh = "", string sbbm = "")
        {
            string tstring = "";
            try
            {
                switch (name)
                {
                    case "GetDeviceMsg":
                        break;

                    // The browser is opened through openrun in a task that is not awaited. A
                    // missing executable queues a download with the progress key Browser instead.
                    case "AlritecBrowser":
                        string filepath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION" + "\\" + "AlritecBrowser" + "\\" + "AlritecBrowserC.exe";
                        if (!File.Exists(filepath))
                        {
                            tstring = "Browser";
                            Task.Factory.StartNew(() =>
                            {
                                Funs fs = new Funs();
                                fs.openrun("{\"proname\":\"Browser\",\"openkey\":\"\",\"hide\":\"0\",\"open\":\"0\",\"progress\":\"Browser\"}");
                            });
                            return tstring;
                        }
                        Task.Factory.StartNew(delegate
                        {
                            Funs fs = new Funs();
                            // The payload is encoded to base64 again because openrun expects its
                            // openkey in that form.
                            fs.openrun("{\"proname\":\"Browser\",\"openkey\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(data)) + "\",\"hide\":\"0\",\"open\":\"1\"}");
                        });
                        break;

                    default:
                        // Other names first check for a conflicting running process.
                        var ppt = GetProRunState(name, data);
                        if(!string.IsNullOrEmpty(ppt))
                        {
                            errorstr = funError(ppt);
                            return "";
                        }
                        // The executable name comes from Web_url in the INI with quotes and an
                        // uppercase ".ZIP" removed. For example, "Tool.ZIP" in quotes becomes
                        // Tool, and FUNCTION\name\Tool.exe is started with the payload.
                        var strExe = GetIniHelpPath(System.AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI", name, "Web_url").Replace("\"", "").Replace(".ZIP", "");
                        if (string.IsNullOrEmpty(strExe))
                        {
                            errorstr = funError("执行文件未找到");
                            return "";
                        }
                        // openstate.state must also return empty text for the launch to go ahead,
                        // and any text it returns becomes the 900 detail.
                        var pp = FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool.openstate.state(name,qysh,fjh,sbbm);
                        if (!string.IsNullOrEmpty(pp))
                        {
                            errorstr = funError(pp);
                            return "";
                        }
                        ProcessHelper.RunAsync(strPlan + "FUNCTION" + "\\" + name + "\\" + strExe + ".exe", data, false);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                errorstr = funError("系统异常，请刷新重试或联系管理员");
            }

            return tstring;
        }

        /// <summary>
        /// Worker body for openrun. It checks the INI entry for name and hands the launch to
        /// ProDownload.exe, which receives a base64 JSON ProDownload describing what to open. Every
        /// failure is written to the static errorstr, which is how openrun tells failure from
        /// success once the thread ends.
        /// </summary>
        public void RunEXENoSync(string strPlan, string name, string openkey, string qysh, string fjh = "", string sbbm = "", bool hide = true, bool open = true, openrun openrun=null)
        {
            // 程序配置文件存在才继续
            if (!File.Exists(strPlan + "ProDownload.INI"))
            {
                // Without the INI nothing can be located, and the error is recorded for openrun.
                errorstr = funError("配置文件不存在");
            }
            else
            {
                var state = GetIniHelpPath(strPlan + "ProDownload.INI", name, "prostate");
                // A program still marked downloding is refused with the getProState message.
                if (state == "downloding")
                {
                    errorstr = funError(getProState(state));
                }
                else
                {
                    try
                    {
                        // The raw Web_url value is passed to the launcher as exeplan, unlike
                        // RunEXE, which strips it.
                        var strExe = GetIniHelpPath(strPlan + "ProDownload.INI", name, "Web_url");
                        if (string.IsNullOrEmpty(strExe))
                        {
                            errorstr = funError("文件未路径未配置");
                            return;
                        }
                        // Both the running-process check and openstate.state must return empty
                        // text for the launch to go ahead. Any text they return becomes the 900
                        // detail.
                        var ppt = GetProRunState(name, openkey);
                        if (!string.IsNullOrEmpty(ppt))
                        {
                            errorstr = funError(ppt);
                            return;
                        }

                        var pp = FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool.openstate.state(name, qysh, fjh, sbbm);
                        if (!string.IsNullOrEmpty(pp))
                        {
                            errorstr = funError(pp);
                            return;
                        }
                        ProDownload proDown = new ProDownload();
                        proDown.name = name;
                        proDown.exeplan = strExe;
                        proDown.openkey = openkey;
                        proDown.open = open;
                        proDown.hide = hide;
                        // progress and usingenuoyun are forwarded only when openrun passed its
                        // request, so the launcher can report progress under that key.
                        if (openrun != null)
                        {
                            proDown.progress = openrun.progress;
                            proDown.usingenuoyun = openrun.usingenuoyun;
                        }
                        // The thread ends once RunAsync returns, and openrun then treats the
                        // launch as handed off.
                        ProcessHelper.RunAsync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(proDown))), false);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLine(ex.ToString());
                        errorstr = funError("系统异常，请刷新重试或联系管理员");
                    }
                }
            }
        }
        /// <summary>
        /// Starts a download of name through ProDownload.exe when the INI lookup under the name
        /// section returns empty text. Any other value is reported through errorstr with
        /// getProState. Only name and exeplan are set, so the other launcher options keep their
        /// defaults.
        /// </summary>
        public void RunDownLoad(string strPlan, string name)
        {
            if (!File.Exists(strPlan + "ProDownload.INI"))
            {
                errorstr = funError("配置文件不存在");
            }
            else
            {
                var state = GetIniHelpPath(strPlan + "ProDownload.INI", name, "");
                if (!string.IsNullOrEmpty(state))
                {
                    errorstr = funError(getProState(state));
                }
                else
                {
                    try
                    {
                        var strExe = GetIniHelpPath(strPlan + "ProDownload.INI", name, "Web_url");
                        if (string.IsNullOrEmpty(strExe))
                        {
                            errorstr = funError("文件未路径未配置");
                            return;
                        }
                        ProDownload proDown = new ProDownload();
                        proDown.name = name;
                        proDown.exeplan = strExe;
                        ProcessHelper.RunAsync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(proDown))), false);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLine(ex.ToString());
                        errorstr = funError("系统异常，请刷新重试或联系管理员");
                    }

                }
            }
        }

        /// <summary>
        /// Guards PublicVar.progress_list for AddProgress, GetProgress, GetProgressList and
        /// ResetProgress.
        /// </summary>
        public static readonly object progress_listLock = new object();

        /// <summary>
        /// Maps an INI prostate to a message: empty means not installed, downloding means
        /// downloading, and ok means installed. Other values are echoed after a prefix.
        /// </summary>
        public string getProState(string proInfo)
        {
            switch (proInfo)
            {
                case "": return "应用程序未安装";
                case "downloding": return "应用程序正在下载";
                case "ok": return "应用程序已安装";
            }

            return "状态未知：" + proInfo;
        }

        /// <summary>
        /// 获取启动进程打印错误信息
        /// </summary>
        public static string GetProRunState(string name, string openkey)
        {
            // Returns a configured message when a process listed for this program is already
            // running, or empty text otherwise. The INI names a per-program settings file
            // (openoneini) and a key (xmid), and the decoded openkey holds a comma list of process
            // names under that key.
            string strPlan = System.AppDomain.CurrentDomain.BaseDirectory;
            var fileName = GetIniHelpPath(strPlan + "ProDownload.INI", name, "openoneini");
            if (string.IsNullOrEmpty(fileName)) return "";

            // The settings file is located under the registry functionPath rather than the
            // application folder.
            var path = FaPiaoService.PellaTix.CommonBase.RegEditHelper.ReadValue(Registry.LocalMachine, "Software\\Alritec\\AlritecService", "functionPath");
            if (!File.Exists(path + "FUNCTION" + "\\" + name + "\\" + fileName))
            {
                return "";
            }
            var xmid = GetIniHelpPath(strPlan + "ProDownload.INI", name, "xmid");
            // A missing setting or file means no check. A missing openkey key or invalid base64
            // throws to the caller's catch.
            if (string.IsNullOrEmpty(xmid)) return "";
            var openJo = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
            var ssss = JObject.Parse(openJo);
            // Spaces are removed before the split, so "a, b" gives a and b.
            string[] pid = ((object)ssss[xmid]).ToString().Replace(" ", "").Split(new char[]{','});//得到进程名列表
            foreach (string s in pid)
            {
                var runname = GetIniHelpPath(path + "FUNCTION" + "\\" + name + "\\" + fileName, s, "runname");
                // Each name is a section in the settings file, and its runname, or the name itself
                // when runname is empty, is the process name searched for.
                var pp = Process.GetProcessesByName(string.IsNullOrEmpty(runname) ? s : runname).ToList();
                // A process is reported only when its section has a non-empty state and at least
                // one process with that name is running. The first match's message is returned.
                if (!string.IsNullOrEmpty(GetIniHelpPath(path + "FUNCTION" + "\\" + name + "\\" + fileName, s, "state")) &&
                        pp.Count>0)
                {
                   return GetIniHelpPath(path + "FUNCTION" + "\\" + name + "\\" + fileName, s, "message");
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the registry functionPath and creates it on first use. The first existing drive
        /// among D, E, F and C, in that order, or else the application folder, gets a fixed Program
        /// Files (x86) subfolder appended.
        /// </summary>
        private static string functionPath(string strPlan)
        {
            var path = FaPiaoService.PellaTix.CommonBase.RegEditHelper.ReadValue(Registry.LocalMachine, "Software\\Alritec\\AlritecService", "functionPath");
            if (string.IsNullOrEmpty(path))
            {
                string strPlan2 = "Program Files (x86)\\YCSserver\\";

                string zchar = "C:\\";
                string dchar = "D:\\";
                string echar = "E:\\";
                string fchar = "F:\\";
                if (Directory.Exists(dchar))
                    path = dchar;
                else if (Directory.Exists(echar))
                    path = echar;
                else if (Directory.Exists(fchar))
                    path = fchar;
                else if (Directory.Exists(zchar))
                    path = zchar;
                else
                    path = strPlan + "\\";
                path = path + strPlan2;
                // The chosen path is written back, so later calls read it from the registry.
                FaPiaoService.PellaTix.CommonBase.RegEditHelper.WriteValue(Registry.LocalMachine, "Software\\Alritec\\AlritecService", "functionPath", path);
            }
            return path;
        }

        /// <summary>
        /// Reads key last from section first of the INI file, with empty text as the default value.
        /// </summary>
        public static string GetIniHelpPath(string FPath, string first, string last)
        {
            FaPiaoService.PellaTix.CommonBase.Config.IniFile file = new FaPiaoService.PellaTix.CommonBase.Config.IniFile(FPath);
            string message = file.ReadString(first, last, "");
            return message;
        }

        /// <summary>
        /// Writes val under key firstset in section first of the INI file.
        /// </summary>
        public static void SetIniHelpPath(string FPath, string first, string firstset, string val)
        {
            FaPiaoService.PellaTix.CommonBase.Config.IniFile file = new FaPiaoService.PellaTix.CommonBase.Config.IniFile(FPath);
            file.WriteString(first, firstset, val);
        }

        /// <summary>
        /// Maps a device type name to its number text, ignoring case and surrounding spaces. For
        /// example, " ukey " gives "3" and empty text gives "1".
        /// </summary>
        public string getsblx(string t)
        {
            switch (t.Trim().ToUpper())
            {
                case "JSP": return "0";
                case "": return "1";
                case "SKP": return "2";
                case "UKEY": return "3";
                case "SWUKEY": return "4";
            }
            // Unknown names are returned as given, untrimmed.
            return t;
        }

        /// <summary>
        /// Last launch error, stored as a complete funError JSON reply. RunEXE, RunEXENoSync and
        /// RunDownLoad write it and openrun reads it. It is static, so every instance shares one
        /// value.
        /// </summary>
        private static string errorstr = "";

        private static string deviceError = "";

        /// <summary>
        /// Repairs text that should be base64 before decoding: ":=" becomes "==", and ":" followed
        /// by a space or a no-break space becomes "=". A null key throws at the first Replace.
        /// </summary>
        public string keymodel(string openkey)
        {
            openkey = openkey.Replace(":=", "==").Replace(": ", "=").Replace(":\u00A0", "=");

            try
            {
                // Decoding here only tests validity, and the caller decodes again.
                System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
                return openkey;
            }
            catch
            {
            }

            // Text that failed is retried once with "==" appended, so a payload that lost its
            // padding, such as 6 characters becoming 8, is accepted.
            openkey = openkey + "==";
            try
            {
                System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
                return openkey;
            }
            catch
            {
            }
            // Text still invalid after both tries comes back empty.
            return "";
        }
    }
}
