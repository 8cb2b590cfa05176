/*
 * Fetches input ("jx") and output ("xx") invoice data for one `qysh` over the `kssj`..`jssj` month
 * range and hands the merged result to `savefpxx_list`. `getfpxx_list` reads the request JSON and
 * picks the sources named by the comma-separated `getmodel` codes. It then passes through login
 * stages: settings lookup, the external tool run through `openres`, session login through
 * `loginTGC`/`JXloginless`, and session caching in `tokenadmin`. Boolean flags set by each stage
 * gate the later stages. The fetches then run as parallel tasks that each fill their own `FPXX`
 * holder; after `Task.WaitAll` the holders are merged into `FPXXs`, input invoices are optionally
 * enriched with detail lookups, and a status string is built. Saving runs inline when `runmodel`
 * is "1" and on a new thread otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using InterfaceModel;
using JX = InterfaceModel.JX;
using System.Threading;
using SelteNia;
using FPCY_Interface;
using QuaneTia;

namespace WinService
{
    partial class Funs
    {
        /// <summary>
        /// 调用公共方法获取发票信息列表
        /// </summary>
        /// <param name="data">进项信息提取的JSON信息（含公司ID、税号、密码等信息）</param>
        /// <returns>发票信息列表</returns>
        public string getfpxx_list(string data, findDeviceRtn findDeviceRtn,string runmodel)
        {
            // Returned to the caller. It is also reused as the `out` error of each detail lookup,
            // and is reset before the final status text is built.
            string error = "";
            JObject j = JObject.Parse(data);
            // `progress`, `resoutid` and `qysh` are read before the `try` so the `catch` block can
            // report against them. A missing `progress` or `resoutid` key gives "", but a missing
            // `qysh` or `params` throws here, outside the handler below.
            string progress = JObject.Parse(j["params"].ToString())["progress"] == null ? "" : JObject.Parse(j["params"].ToString())["progress"].ToString();
            string resoutid = JObject.Parse(j["params"].ToString())["resoutid"] == null ? "" : JObject.Parse(j["params"].ToString())["resoutid"].ToString();
            string qysh = JObject.Parse(j["params"].ToString())["qysh"].ToString();
            
            try
            {
                #region 参数

                // `OptID` is a comma-separated list that is checked for the items "jx" and "xx".
                // `kssj`, `jssj` and `fjh` below must be present as keys, because `ToString()` on
                // a missing key throws into the `catch`. Empty values are allowed, and empty dates
                // trigger the settlement-period fallback further down.
                string OptID = j["OptID"].ToString();
                string entId = JObject.Parse(j["params"].ToString())["entId"] == null ? "" : JObject.Parse(j["params"].ToString())["entId"].ToString();
                string userId = JObject.Parse(j["params"].ToString())["userId"] == null ? "" : JObject.Parse(j["params"].ToString())["userId"].ToString();
                string kssj = JObject.Parse(j["params"].ToString())["kssj"].ToString();
                string jssj = JObject.Parse(j["params"].ToString())["jssj"].ToString();
                string fjh = JObject.Parse(j["params"].ToString())["fjh"].ToString();
                // When the request has no `dqbm`, "1300" is used. The value only feeds the region
                // checks and is passed on to the login and cache calls.
                string dqbm = j["dqbm"] == null ? "1300" : j["dqbm"].ToString();

                // An empty or missing `getmodel` defaults by region: "1,2,3,4" when `isHeBei` is
                // true, otherwise "1,2,3,4,5". Each digit enables one source branch further down.
                string getmodel = j["getmodel"] != null && j["getmodel"].ToString() != "" ? j["getmodel"].ToString() : (JX.fpdkDomain.isHeBei(dqbm) ? "1,2,3,4" : "1,2,3,4,5");
                if (JX.fpdkDomain.isChongQing(dqbm))//重庆不支持2
                {
                    // Removes the code "2" from the list, for example "1,2,3,4,5" becomes
                    // "1,3,4,5". Every later `Contains("2")` test is therefore false for this
                    // region.
                    getmodel = string.Join(",", getmodel.Split(',').Where(p => p != "2").ToList());
                }

                // The default is written back into `j` and not only into a local, so the
                // serialized request sent to the tool and to `savefpxx_list` also carries
                // `datamodel` "0".
                if (j["datamodel"] == null || j["datamodel"].ToString() == "") j["datamodel"] = "0";
                string datamodel = j["datamodel"].ToString();

                string Etax_Id = j["EtaxCardId"] == null ? "" : j["EtaxCardId"].ToString();
                string Etax_Pwd = j["EtaxPwd"] == null ? "" : j["EtaxPwd"].ToString();
                string DZSWJ_TGC = j["DZSWJ_TGC"] == null ? "" : j["DZSWJ_TGC"].ToString();
                string Equip_Pwd = j["Equip_Pwd"] == null ? "" : j["Equip_Pwd"].ToString();

                // `gxzts` (default "0,1") is only forwarded to the tool inside `openkey`.
                string gxzts = j["gxzt"] != null && j["gxzt"].ToString() != "" ? j["gxzt"].ToString() : "0,1";

                // `fpzt` is the comma list of status values kept by the getmodel-5 matching
                // (default "0"). `jxmx` "0" enables the detail lookup pass. `jxpp` "0" enables the
                // getmodel-2 input tasks, so its default "1" leaves them off.
                string fpzt = j["fpzt"] != null && j["fpzt"].ToString() != "" ? j["fpzt"].ToString() : "0";
                string jxmx = j["jxmx"] != null && j["jxmx"].ToString() != "" ? j["jxmx"].ToString() : "0";
                string jxpp = j["jxpp"] != null && j["jxpp"].ToString() != "" ? j["jxpp"].ToString() : "1";
                // Like `datamodel`, the default is stored into `j`. Only `xxdk` "0" adds the extra
                // output task, so the default "1" leaves it off.
                if (j["xxdk"] == null || j["xxdk"].ToString() == "") j["xxdk"] = "1";
                string xxdk = j["xxdk"].ToString();
                string dayonly = j["dayonly"] != null && j["dayonly"].ToString() != "" ? j["dayonly"].ToString() : "1";

                #endregion

                bool stop = false;
                // Applies when `dayonly` is "1" and `fpRunModel.needwork` rejects this request. If
                // `OptID` is exactly "xx", both progress channels are ended, the sync log is
                // marked status "1", and the method returns "" without clearing
                // `PublicVar.JxXxState`. Any other `OptID`, including "jx,xx", is narrowed to
                // "jx". `stop` then also suppresses the getmodel-2 input tasks.
                if (dayonly == "1" && fpRunModel.needwork(j.ToString()) == false)
                {
                    stop = true;
                    if (OptID == "xx")
                    {
                        Progress.endProgress(progress, qysh, 2, "", "一天只取一次销项");
                        Progress.endProgress(progress, qysh, 1, "", "进项未下单");
                        if (!String.IsNullOrEmpty(resoutid))
                        {
                            IXTADOR.IXTADOR_updSyncLog(new updSyncLog()
                            {
                                id = resoutid,
                                status = "1"
                            });
                        }
                        return error;//等24小时再运行
                    }
                    OptID = "jx";
                    j["OptID"] = OptID;
                }
                // The request is recorded with the possibly narrowed `OptID`. The `catch` block
                // removes it again using the original `data`.
                fpRunModel.save(j.ToString());
               
                // `FPXXs` accumulates the final result. Each holder below is filled by at most one
                // stage or task and is merged after `Task.WaitAll`. Because the lambdas capture
                // these locals, an assignment made inside a task replaces the variable that the
                // merge later reads.
                FPXX FPXXs = new FPXX();
                FPXX FPXX_xx = new FPXX();//先保存个销项数据
                FPXX FPXX_dk_xx = new FPXX();//保存优先电子底帐数据
                FPXX FPXX_saas_xx = new FPXX();//保存优先saas数据
                FPXX FPXX_jxpp = new FPXX();//进项自动匹配
                FPXX FPXX_jxdzpp = new FPXX();//进项信息采集的电子底账
                FPXX FPXX_jxdy = new FPXX();
                FPXX FPXX_jxesc = new FPXX();//进项二手车
                FPXX FPXX_hb_xx = new FPXX();//湖北专票
                FPXX FPXX_hb_jx = new FPXX();//湖北专票
                FPXX FPXX_skytb_xx = new FPXX();//税邮通销项
                FPXX FPXX_kpfp_xx = new FPXX();//开票系统销项

                // These become true only on a "成功" entry from the tool or a clean getmodel-4
                // fetch. Together they decide `stateall` and the returned text.
                bool xxstate = false;
                bool jxstate = false;
               

                // Set when the tool reports the key-password message. It blocks the whole input
                // branch and the getmodel-2 output tasks.
                bool tgcnopwd = false;

                // True when the settings lookup failed and neither `Equip_Pwd` nor `DZSWJ_TGC` is
                // available, when `getmodel` is exactly "1", or when `loginTGC` fails. Input
                // fetching then continues only if an `Equip_Pwd` exists.
                bool qynotdzdd = false;
                // `ssqerr` blocks both fetch branches when no period could be derived.
                // `getssqsuccess` is an out flag of `loginTGC`. `jxerr` marks a failed input login
                // or cache step and blocks the getmodel 4 and 5 tasks.
                bool ssqerr = false;
                bool getssqsuccess = false;
                bool jxerr = false;

                // Each message is appended with a trailing ";". The failure prefixes are added
                // only after all fetching is done.
                string jxerror = "";
                string xxerror = "";
                string error_login = "";
                string error_sswjlogin = "";
                
                #region 登陆-获取信息

                // Missing credentials are fetched from the settings service: first a token, then
                // `getSetting`, which overwrites `Etax_Id` and `Etax_Pwd` through `ref`. `bret`
                // ends up as the result of the last call that ran, so a token failure skips
                // `getSetting` entirely.
                if (String.IsNullOrEmpty(Etax_Id) || String.IsNullOrEmpty(Etax_Pwd))
                {
                    string qymc = "";
                    string qyshzh = "";
                    string fjh0 = "";
                    string Equip_Pwd0 = "";
                    string idtype = "3";
                    bool bret = SelteNia.ObbezoSvrInft.getToken(ref error_sswjlogin);
                    if (bret)
                    {
                        // The device info is loaded lazily from `findDevice("")` when the caller
                        // passed null. The same guard is repeated before each later use of
                        // `findDeviceRtn.data`.
                        if (findDeviceRtn == null) findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));

                        bret = SelteNia.ObbezoSvrInft.getSetting(findDeviceRtn.data.sblx, findDeviceRtn.data.sbbh, entId, userId, qysh, idtype, String.IsNullOrEmpty(fjh) ? findDeviceRtn.data.fjh : fjh, findDeviceRtn.data.sbbh, ref qyshzh, ref Etax_Id, ref Etax_Pwd, ref qymc, ref Equip_Pwd0, ref fjh0, ref error_sswjlogin);
                        // A device password supplied in the request takes precedence over the
                        // stored one.
                        if (String.IsNullOrEmpty(Equip_Pwd)) Equip_Pwd = Equip_Pwd0;
                    }

                    // A settings failure is reported only when neither a device password nor
                    // `DZSWJ_TGC` is available. At this point `jxerror` holds just this message,
                    // so `xxerror` receives the same text.
                    if (String.IsNullOrEmpty(Equip_Pwd) && String.IsNullOrEmpty(DZSWJ_TGC))
                    {
                        if (!bret)
                        {
                            if (!String.IsNullOrEmpty(progress))
                            {
                                // As the paired messages show, progress channel 1 carries
                                // input-side text and channel 2 output-side text. Failures are
                                // therefore reported on both channels.
                                Progress.addProgress(progress, qysh, 1, 1, "获取企业信息失败", 1, error_sswjlogin, new errorcode() { code = "1", msg = "获取企业信息失败" });
                                Progress.addProgress(progress, qysh, 2, 1, "获取企业信息失败", 1, error_sswjlogin, new errorcode() { code = "1", msg = "获取企业信息失败" });
                            }
                            jxerror += "获取企业信息失败:" + error_sswjlogin + ";";
                            xxerror += jxerror;
                            qynotdzdd = true;
                        }
                    }
                }

                #endregion

                // Stores the region for `qysh`. A TGC supplied in the request is cached here, so
                // the login check below finds it and skips `loginTGC` for getmodel 2.
                tokenadmin.setdqbm(qysh,dqbm);
                //已存在就不登录了
                if (!string.IsNullOrEmpty(DZSWJ_TGC))
                {
                    tokenadmin.setDZSWJ_TGC(qysh, DZSWJ_TGC);
                }




                // The tool stage runs only when both dates were given. With empty dates the period
                // is derived later, after login.
                if (!String.IsNullOrEmpty(kssj) && !String.IsNullOrEmpty(jssj))
                {
                    #region 登陆

                    // With tool-only sourcing (1 without 2) on a device whose `sblx` is "3", the
                    // output side gets an unsupported message. The tool stage below still runs.
                    if (new List<string>(getmodel.Split(',')).Contains("1") && new List<string>(getmodel.Split(',')).Contains("2") == false)
                    {
                        if (findDeviceRtn == null) findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));

                        if (findDeviceRtn.data.sblx == "3")//设备类型 1本地月度提取设备，2税极提取设备，3勾选设备
                        {
                            xxerror += "不支持从勾选UKEY获取发票;";
                            if (!string.IsNullOrEmpty(progress))
                            {
                                Progress.addProgress(progress, qysh, 2, 1, "", 1, "", new errorcode() { code = "2", msg = "不支持从勾选UKEY获取发票" });
                            }
                        }
                    }

                    // The tool runs when `getmodel` contains 1, or when input is requested with
                    // getmodel 4 and the settings lookup did not fail.
                    if ((new List<string>(OptID.Split(',')).Contains("jx") && new List<string>(getmodel.Split(',')).Contains("4") && qynotdzdd == false) ||
                        new List<string>(getmodel.Split(',')).Contains("1"))
                    {
                        #region get,登陆提取工具

                        openrun iv = new openrun();
                        iv.proname = "CylaTix";
                        
                        // These rewrites change only `j["OptID"]`, which controls what the tool
                        // fetches; the local `OptID` keeps deciding the later branches. Without
                        // code 1 the tool is asked for input only. When `qynotdzdd` is set it is
                        // asked for output only.
                        if (new List<string>(getmodel.Split(',')).Contains("1") == false && new List<string>(OptID.Split(',')).Contains("jx")) j["OptID"] = "jx";
                        if (qynotdzdd) j["OptID"] = "xx";
                        if (new List<string>(getmodel.Split(',')).Contains("1"))//只提取工具进行判断
                        {
                            if (findDeviceRtn == null) findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));//设备类型 1本地月度提取设备，2税极提取设备，3勾选设备,4远程勾选
                            // With code 1, output is dropped for `sblx` "3" and for regions where
                            // `isHeBei` is false. For example, "jx,xx" becomes "jx" and "xx"
                            // becomes "", and an empty `OptID` skips the tool run.
                            if (findDeviceRtn.data.sblx == "3" || (!JX.fpdkDomain.isHeBei(dqbm) && j["OptID"].ToString().Contains("xx")))
                            {
                                //勾选设备不支持取销项;//河北有销项取数
                                if (j["OptID"].ToString().Contains("jx")) j["OptID"] = "jx";
                                else j["OptID"] = "";
                            }

                        }

                        if (!string.IsNullOrEmpty(j["OptID"].ToString()))//只提取工具进行判断
                        {
                            // `findDeviceRtn` may still be null here when `getmodel` lacks 1 and
                            // no earlier step loaded it, so an empty string is sent in that case.
                            string findDevicestr = findDeviceRtn == null ? "" : JsonConvert.SerializeObject(findDeviceRtn);
                            // Builds a JSON-like launch text with a quoted "data" object holding
                            // the base64 device info, the credentials and options, and `runmodel`
                            // CXFPXX. `TrimStart('{')` then splices every property of `j` after
                            // it, giving {"data":"{...}", "OptID":...}. The whole text is
                            // base64-encoded into `openkey`.
                            string openkey = "{\"data\":\"{'findDevice':'" + Convert.ToBase64String(Encoding.UTF8.GetBytes(findDevicestr)) + "',"
                               + "'Etax_Id':'" + Etax_Id + "',"
                               + "'Etax_Pwd':'" + Etax_Pwd + "',"
                               + "'DZSWJ_TGC':'" + DZSWJ_TGC + "',"
                               + "'Equip_Pwd':'" + Equip_Pwd + "',"
                               + "'jxmx':'" + jxmx + "',"
                               + "'gxzts':'" + gxzts + "',"
                               + "'datamodel':'" + datamodel + "',"
                               + "'runmodel':'CXFPXX'}\"," + j.ToString().TrimStart('{');
                            iv.openkey = Convert.ToBase64String(Encoding.UTF8.GetBytes(openkey));
                            string detail = "";

                            if (!string.IsNullOrEmpty(progress))
                            {
                                Progress.addProgress(progress, qysh, 1, 1, "开始工具获取数据", 1, "");
                                Progress.addProgress(progress, qysh, 2, 1, "开始工具获取数据", 1, "");
                            }

                            // The tool result is read in two parts. `res` holds an `FPXX` JSON
                            // that is merged as-is. `state.detail` is a JSON object whose "list"
                            // entries each carry an `item` and a `msg`.
                            openresRtn res = JsonConvert.DeserializeObject<openresRtn>(openres(JsonConvert.SerializeObject(iv)));
                            detail = res.state.detail;
                            if (!string.IsNullOrEmpty(res.res))
                            {
                                //工具已经识别过了
                                FPXXs = ModelFunc.add(FPXXs, JsonConvert.DeserializeObject<FPXX>(res.res));
                            }

                            if (!string.IsNullOrEmpty(detail))
                            {
                                JObject stated = JObject.Parse(detail);

                                detail = "";
                                foreach (var datalist in stated["list"])
                                {
                                    // An item of "进项" is treated as input; any other item counts
                                    // as output. Only the exact `msg` "成功" marks success, and
                                    // every other message is appended to that side's error text.
                                    if (datalist["item"].ToString() == "进项")
                                    {
                                        // Input failures are ignored when the settings lookup
                                        // already failed, because that failure has been reported.
                                        if (qynotdzdd == false)//不是一般纳税人则不提示该问题
                                        {
                                            if (datalist["msg"].ToString() == "成功")
                                                jxstate = true;
                                            else
                                            {
                                                jxerror += datalist["msg"].ToString() + ";";
                                                detail += "进项获取失败:" + datalist["msg"].ToString() + ";";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (datalist["msg"].ToString() == "成功")
                                            xxstate = true;
                                        else
                                        {
                                            xxerror += datalist["msg"].ToString() + ";";
                                            detail += "销项获取失败:" + datalist["msg"].ToString() + ";";
                                            // This exact message sets `tgcnopwd`, which later
                                            // stops both the input branch and the getmodel-2
                                            // output tasks.
                                            if (datalist["msg"].ToString() == "税务UKey口令错误")
                                            {
                                                tgcnopwd = true;
                                            }
                                        }
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(progress))
                            {
                                // The closing progress entries carry the accumulated error text of
                                // each side, which is empty when the tool reported only successes.
                                Progress.addProgress(progress, qysh, 1, 1, "已完成工具获取数据", 0, jxerror);
                                Progress.addProgress(progress, qysh, 2, 1, "已完成工具获取数据", 0, xxerror);
                            }


                        }
                        #endregion
                    }

                    #endregion
                }



                #region 电子税务局登录
                // The cached session may now hold a TGC set from the request or by the tool stage,
                // and that cached value replaces the local one.
                qytoken qyxx = tokenadmin.getqyxx(qysh);
                if (qyxx != null)
                {
                    DZSWJ_TGC = qyxx.DZSWJ_TGC;
                }

                // Tool-only sourcing marks the online login as unavailable. This skips the
                // settlement-period login below and leaves input fetching dependent on
                // `Equip_Pwd`.
                if (getmodel == "1")
                {
                    qynotdzdd = true;
                }
                else
                {
                    // A login is attempted when source 2 has no TGC, or when source 4 or 5 has no
                    // cached token. `loginTGC` returns true on success, hence the negation.
                    if ((new List<string>(getmodel.Split(',')).Contains("2") && string.IsNullOrEmpty(DZSWJ_TGC)) ||
                        ((new List<string>(getmodel.Split(',')).Contains("4") || new List<string>(getmodel.Split(',')).Contains("5")) &&
                        string.IsNullOrEmpty(qyxx.token)))
                    {
                        qynotdzdd = !loginTGC(findDeviceRtn, qysh, Etax_Id, Etax_Pwd, Equip_Pwd, ref error_login, ref DZSWJ_TGC, ref getssqsuccess, dqbm);
                        //线程获取的token覆盖了qyxx，所以后面需要重新更新一下
                        if (!qynotdzdd)
                        {
                            // A successful login that reports `getssqsuccess` still records an
                            // account/password error (code 3) on the output side when source 2 is
                            // in use.
                            if (getssqsuccess)
                            {
                                if (new List<string>(getmodel.Split(',')).Contains("2"))
                                {
                                    xxerror += "电子税务局账号密码错误;";
                                    if (!string.IsNullOrEmpty(progress))
                                    {
                                        Progress.addProgress(progress, qysh, 2, 1, "", 1, "", new errorcode() { code = "3", msg = "电子税务局账号密码错误" });
                                    }
                                }
                            }
                        }
                        else
                        {
                            //获取进项发票出错不显示电子税务局报错;如果设备密码或税务UKey口令有问题会有其他账号提示
                            if (string.IsNullOrEmpty(jxerror)) jxerror += error_login + ";";//如果工具返回了其他错误则不显示，包括密码错误则显示电子税务局错误
                            // The login error always reaches the output text. The input text
                            // receives it only if nothing else was recorded there.
                            xxerror += error_login + ";";
                            if (!string.IsNullOrEmpty(progress))
                            {
                                // The code is chosen by the exact message once its trailing ";" is
                                // removed. For example, "密码错误;" gives "3" and any unlisted message
                                // gives "4". The code is sent on both channels.
                                errorcode errorcode = new errorcode();
                                errorcode.msg = error_login.TrimEnd(';');
                                switch (errorcode.msg)
                                {
                                    case "未设置电子税务局账号密码": errorcode.code = "24"; break;
                                    case "未设置电子税务局账号密码且未设置设备密码": errorcode.code = "15"; break;
                                    case "未设置证书口令和电子税务局账号密码": errorcode.code = "15"; break;
                                    case "密码错误": errorcode.code = "3"; break;
                                    case "企业税号不存在": errorcode.code = "32"; break;
                                    case "法人身份号不存在": errorcode.code = "33"; break;
                                    default: errorcode.code = "4"; break;

                                }
                                Progress.addProgress(progress, qysh, 1, 1, "", 1, "", errorcode);
                                Progress.addProgress(progress, qysh, 2, 1, "", 1, "", errorcode);
                            }
                        }
                    }
                }

                #endregion



                // Missing dates are taken from the cached settlement period. If the cache is empty
                // and the online login is available, `JXloginless` is tried because it fills that
                // cache.
                if (String.IsNullOrEmpty(kssj) || String.IsNullOrEmpty(jssj))
                {
                    string ssq = tokenadmin.getssq(qysh);
                    if (String.IsNullOrEmpty(ssq))
                    {
                        if (qynotdzdd == false)
                        {
                            string error__ = "";
                            if (JXloginless(findDeviceRtn, qysh, Etax_Id, Etax_Pwd, Equip_Pwd, ref error__, DZSWJ_TGC, dqbm)) ssq = tokenadmin.getssq(qysh);//这一步会获取到所属期

                        }
                    }

                    if (String.IsNullOrEmpty(ssq))
                    {
                        // The message reaches both error strings but only progress channel 1.
                        // `ssqerr` now blocks both fetch branches.
                        ssqerr = true;
                        jxerror += "获取所属期失败";
                        xxerror += "获取所属期失败";
                        if (!string.IsNullOrEmpty(progress))
                        {
                            Progress.addProgress(progress, qysh, 1, 1, "", 1, "", new errorcode() { code = "5", msg = "获取所属期失败" });
                        }
                    }
                    else
                    {
                        // The period is cut as its first four characters, a dash, then the next
                        // two, so both bounds become the same month. A period shorter than six
                        // characters throws into the `catch`.
                        if (String.IsNullOrEmpty(kssj)) kssj = ssq.Substring(0, 4) + "-" + ssq.Substring(4, 2);
                        if (String.IsNullOrEmpty(jssj)) jssj = ssq.Substring(0, 4) + "-" + ssq.Substring(4, 2);
                    }
                }




                DateTime Jssj = new DateTime();
                // `jssj` as a month (yyyy-MM) parses to its first day, so adding a month and
                // subtracting a second gives 23:59:59 on that month's last day. With empty `jssj`
                // it stays `default(DateTime)`. Only the getmodel-4 task uses it.
                if (!String.IsNullOrEmpty(jssj)) Jssj = DateTime.Parse(jssj).AddMonths(1).AddSeconds(-1);

                if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "已验证账号密码", 1, "");

                #region 进项登陆
                // The cache is re-read because the login steps above may have replaced it. Sources
                // 4 and 5 need an input session: without a token, `JXloginless` logs in and the
                // cache is read again. With a token, the cached credentials are pushed to the
                // input interface, using `device_pwd` when `idcard` is empty and `pwd` otherwise.
                qyxx = tokenadmin.getqyxx(qysh);
                if (qyxx != null)
                {
                    if (new List<string>(getmodel.Split(',')).Contains("5") || new List<string>(getmodel.Split(',')).Contains("4"))
                    {
                        if (string.IsNullOrEmpty(qyxx.token))
                        {
                            if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "进项登陆", 1, error_login);
                            if (!JXloginless(findDeviceRtn, qysh, Etax_Id, Etax_Pwd, Equip_Pwd, ref error_login,DZSWJ_TGC,dqbm))
                            {
                                jxerr = true;
                                if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "进项登陆失败", 1, error_login);
                            }
                            else
                            {
                                qyxx = tokenadmin.getqyxx(qysh);
                                if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "进项已登陆", 1, error_login);
                            }
                        }
                        else
                        {
                            //抓发票的时候直接读内存，看情况要不要重新登陆
                            //提取发票的时候，要保证进项登陆信息时最新的，否则无法获取进项发票
                            if (!JxPublicInterface.JxInterfaceChoose.setUsers(qyxx.qysh, qyxx.idcard, string.IsNullOrEmpty(qyxx.idcard) ? qyxx.device_pwd : qyxx.pwd, out error_login, qyxx.DZSWJ_TGC, qyxx.token, qyxx.dqbm))
                            {
                                jxerr = true;
                                if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "进项缓存参数失败", 1, error_login);
                            }
                        }
                    }
                }
                #endregion

                // Every fetch below runs as a separate task added to this list. They run
                // concurrently and are awaited together before any merge.
                List<Task> tasklist = new List<Task>();
                #region 获取信息
                // The input branch needs "jx" in `OptID`, a known period, no key-password failure,
                // and either a working online login or a device password.
                if (new List<string>(OptID.Split(',')).Contains("jx") && ssqerr == false && tgcnopwd == false && (qynotdzdd == false || String.IsNullOrEmpty(Equip_Pwd) == false))
                {
                    #region 进项开始的地方

                    #region 获取进项的地方
                    // The getmodel-4 task fetches only for `qysh` values accepted by
                    // `HBPT.isZalverel`. A clean fetch sets `jxstate` and merges straight into
                    // `FPXXs`, while an error is appended to the input text.
                    if (new List<string>(getmodel.Split(',')).Contains("4") && jxerr == false)
                    {
                        tasklist.Add(Task.Factory.StartNew(() =>
                        {

                            #region 【2018-11-01】税邮通获取进项发票
                            if (HBPT.isZalverel(qysh))
                            {
                                //【2018-11-01】税邮通获取进项发票
                                string jx_skytb_error = "";
                                FPXX FPXX_tmp = skytb.getDkfp(qysh, kssj, jssj, dayonly, Jssj, "04;11;13;14", ref jx_skytb_error);

                                if (string.IsNullOrEmpty(jx_skytb_error))
                                {
                                    jxstate = true;
                                    FPXXs = ModelFunc.add(FPXXs, FPXX_tmp);
                                }
                                else
                                {
                                    jxerror += jx_skytb_error + ";";
                                }
                            }
                            #endregion
                        }));
                    }







                    // All three getmodel-2 input tasks need a TGC, `jxpp` "0", and a request not
                    // narrowed by the daily check. Each task resets its holder to an empty `FPXX`
                    // on error, so partial results are discarded.
                    if (new List<string>(getmodel.Split(',')).Contains("2") && 
                        !string.IsNullOrEmpty(DZSWJ_TGC) && 
                        jxpp == "0" &&//仅匹配提取到的进项
                        !stop)
                    {
                        tasklist.Add(Task.Factory.StartNew(() =>
                        {

                            #region 电子底账获取进项
                            string jx_dk_error = "";
                            // The result arrives through `ref` into `FPXX_dk_xx`, which is merged
                            // after the wait.
                            GetFPJXHelper.get_jxxx_jxpp(qysh, kssj, jssj, false, ref FPXX_dk_xx, ref jx_dk_error);
                            if (!string.IsNullOrEmpty(jx_dk_error))
                            {
                                FPXX_dk_xx = new FPXX();
                                //电子底账获取失败不用再提示，发票获取失败会提示给前台
                            }
                            #endregion

                        }));

                        tasklist.Add(Task.Factory.StartNew(() =>
                        {

                            #region 取全量底账

                            string jx_skytb_error = "";
                            FPXX_saas_xx = isv_saas.getAllSaasFPXX(qysh, kssj, jssj, "03,04,11,12,13,14", ref jx_skytb_error);//01 增值税专业发票抵扣联  03 机动车销售统一发票 04究竟统一发票  11 卷票  12 通行费发票  13 二手车销售统一发票  14 区块链发票  15 数电专票  16 数电普票
                            if (!string.IsNullOrEmpty(jx_skytb_error))
                            {
                                FPXX_saas_xx = new FPXX();
                                //电子底账获取失败不用再提示，发票获取失败会提示给前台
                            }
                            #endregion

                        }));

                        tasklist.Add(Task.Factory.StartNew(() =>
                        {

                            #region 电子底账pp获取进项

                            string jx_dzpp_error = "";
                            GetFPJXHelper.get_jxxx_pp(qysh, kssj, jssj, ref FPXX_jxdzpp, ref jx_dzpp_error);
                            if (!string.IsNullOrEmpty(jx_dzpp_error))
                            {
                                FPXX_jxdzpp = new FPXX();
                                //自动匹配失败不用再提示，发票获取失败会提示给前台
                            }

                            #endregion
                        }));
                    }
                    #endregion

                    // The getmodel-5 task loads `getPP` into `FPXX_jxpp` and matches it into
                    // `FPXXs`. It then checks each FPC invoice with `fpzl` "01" and `fptype` "1"
                    // through `BaiWan` and appends those whose YLZD2 is listed in `fpzt`. With the
                    // default `fpzt` "0", only YLZD2 "0" is kept.
                    if (new List<string>(getmodel.Split(',')).Contains("5") && jxerr == false)
                    {
                        tasklist.Add(Task.Factory.StartNew(() =>
                        {
                            FPXX_jxpp.fpxx = ModelFunc.getPP();
                            FPXXs = ModelFunc.match(FPXXs, FPXX_jxpp);
                            // One dictionary serves every loop pass, and each pass overwrites the
                            // same keys before the call.
                            Dictionary<string, string> param = new Dictionary<string, string>();
                            param["fpmodel"] = "DAT";
                            string[] retfpztArr = fpzt.Split(',');

                            if (FPXXs.FPC != null)
                            {
                                foreach (fpxx fpxx_A01 in FPXXs.FPC.fpxx.Where(p => p.fpzl == "01" && p.fptype == "1"))
                                {
                                    param["fpdm"] = fpxx_A01.fpdm;
                                    param["fphm"] = fpxx_A01.fphm;
                                    param["gfmc"] = fpxx_A01.gfmc;
                                    param["gfsbh"] = fpxx_A01.gfsbh;
                                    param["kprq"] = fpxx_A01.kprq;
                                    param["se"] = fpxx_A01.je;
                                    string json = Funs.BaiWan(param, "");

                                    if (new List<string>(retfpztArr).Contains(JObject.Parse(json)["YLZD2"].ToString()) == false) continue;

                                    // `djh` hashes the amounts, code, number and date together
                                    // with `DateTime.Now`, so the same invoice gets a different
                                    // `djh` on each run.
                                    FPXXs = ModelFunc.put(FPXXs, new FPXX
                                    {
                                        fpxx = new List<InterfaceModel.fpxx>()
                                             {
                                                 new InterfaceModel.fpxx()
                                                 {
                                                     cpybs = JObject.Parse(json)["cpybs"].ToString(),
                                                     djh = MD5.the32MD5(fpxx_A01.je + fpxx_A01.se + fpxx_A01.fpdm + fpxx_A01.fphm + fpxx_A01.kprq + DateTime.Now),
                                                     fpdm = fpxx_A01.fpdm,
                                                     fphm = fpxx_A01.fphm,
                                                     fpztdm = JObject.Parse(json)["YLZD2"].ToString(),//专票入账发票状态
                                                     fpzl = fpxx_A01.fpzl,
                                                     gfdzdh = "",
                                                     gfmc = fpxx_A01.gfmc,
                                                     gfsbh = fpxx_A01.gfsbh,
                                                     gfyhzh = ""
                                                 }
                                             }
                                    });
                                }
                            }

                        }));
                    }



                    #endregion
                }

                #region 销项结束的地方
                // The output branch needs "xx" in `OptID` and a known period. Unlike the input
                // branch, it does not check `tgcnopwd` as a whole.
                if (new List<string>(OptID.Split(',')).Contains("xx") && ssqerr == false)
                {
                    // The getmodel-2 output tasks run only when the tool did not already deliver
                    // output, a TGC exists, the key password is valid, and the online login is
                    // available.
                    if (new List<string>(getmodel.Split(',')).Contains("2") && !xxstate && !string.IsNullOrEmpty(DZSWJ_TGC) && 
                        tgcnopwd == false && qynotdzdd == false)
                    {
                        tasklist.Add(Task.Factory.StartNew(() =>
                        {

                            string xx_dzfp_error = "";
                            // One call fills two holders through `ref`, and both are cleared
                            // together on error.
                            GetFPXXHelper.get_xxxx_dzfp(qysh, kssj, jssj, 
                                ref FPXX_hb_xx, 
                                ref FPXX_xx, 
                                ref xx_dzfp_error);
                            if (!string.IsNullOrEmpty(xx_dzfp_error))
                            {
                                FPXX_hb_xx = new FPXX();
                                FPXX_xx = new FPXX();
                                //电子底账获取失败不用再提示，发票获取失败会提示给前台
                            }
                        }));

                        //税邮通
                        if (xxdk == "0")
                        {
                            // Runs only when the request sets `xxdk` "0". Its failures leave an
                            // empty holder and add no message.
                            tasklist.Add(Task.Factory.StartNew(() =>
                            {

                                string xx_skytb_error = "";
                                FPXX_skytb_xx = GetFPXXHelper.get_xxxx_skytb(qysh, kssj, jssj, ref xx_skytb_error);
                                if (!string.IsNullOrEmpty(xx_skytb_error))
                                {
                                    FPXX_skytb_xx = new FPXX();
                                    //税邮通获取失败不用再提示
                                }

                            }));
                        }
                    }

                    // Source 3 has no login or state gate beyond the period check.
                    if (new List<string>(getmodel.Split(',')).Contains("3"))
                    {
                        tasklist.Add(Task.Factory.StartNew(() =>
                        {

                            string xx_kpfp_error = "";
                            FPXX_kpfp_xx = GetFPXXHelper.get_xxxx_kpfp(qysh, kssj, jssj, ref xx_kpfp_error);
                            if (!string.IsNullOrEmpty(xx_kpfp_error))
                            {
                                FPXX_kpfp_xx = new FPXX();
                                //开票系统获取失败不用再提示，发票获取失败会提示给前台
                            }

                        }));
                    }

                    if (new List<string>(getmodel.Split(',')).Contains("5") && jxerr == false)
                    {
                        tasklist.Add(Task.Factory.StartNew(() =>
                        {
                            // Only the `fpxx` list of this holder is set. It is merged after the
                            // wait with the output holders.
                            FPXX_hb_jx.fpxx = ModelFunc.getPPXX();
                        }));
                    }
                }
                #endregion

                #endregion
                // Blocks until every task ends and returns at once for an empty list. An exception
                // thrown in any task surfaces here as an `AggregateException` and goes to the
                // `catch`.
                Task.WaitAll(tasklist.ToArray());

                #region 进项开始的地方

                //进项的地方
                FPXXs = ModelFunc.add(FPXXs, FPXX_jxdy);
                // Detail lookup runs when `datamodel` lists "0" and `jxmx` is "0". `find(FPXXs,
                // "1")` selects the subset to enrich, and the JSON round trip gives `searchMx` a
                // separate copy. If `searchMx` fails, `ret` falls back to the unchanged `FPXX_jx`.
                if (new List<string>(datamodel.Split(',')).Contains("0") && jxmx == "0")
                {
                    if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "开始获取进项明细", 0, "");

                    string getfpc_ret = "";
                    FPXX FPXX_jx = ModelFunc.find(FPXXs, "1");
                    FPXX ret = JsonConvert.DeserializeObject<FPXX>(JsonConvert.SerializeObject(FPXX_jx));
                    if (!FPCService.searchMx(ref ret, out getfpc_ret)) ret = FPXX_jx;

                    foreach (fpxx fp in ret.FPC.fpxx)
                    {
                        CheckModel cm = new CheckModel();
                        string fpzl = fp.fpzl;
                        string fphm = fp.fphm;
                        string jym = fp.jym;
                        // The lookup inputs are normalized first. A one-character `fpzl` gets a
                        // leading zero ("4" becomes "04"), `fphm` is left-padded to eight digits
                        // ("1234" becomes "00001234"), `jym` keeps only its last six characters,
                        // and the first eight characters of `kprq` are sent.
                        fpzl = string.IsNullOrEmpty(fpzl) ? fpzl : (fpzl.Length == 1 ? "0" + fpzl : fpzl);
                        fphm = fphm.Length < 8 ? fphm.PadLeft(8, '0') : fphm;
                        jym = jym.Length > 6 ? jym.Substring(jym.Length - 6) : jym;

                        // The empty `catch` drops only the failing invoice, including its progress
                        // entry, and the loop goes on with the next one.
                        try
                        {

                            // A found invoice list is converted with the "FPCY"/"1" arguments and
                            // merged into `FPXXs`. Any `error` written here is cleared when the
                            // status text is built.
                            if (CheckPublicInterfaceClass.FPCYInterface(fpzl, fp.fpdm, fphm, fp.kprq.Substring(0, 8), qysh, fp.hjje, jym, out cm, out error))
                            {
                                if (cm.invoiceList.Count > 0)
                                {
                                    FPXX FPXX_FPCY = JsonConvert.DeserializeObject<FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(cm), "FPCY", "1"));
                                    FPXXs = ModelFunc.add(FPXXs, FPXX_FPCY);
                                }
                            }

                            if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "获取进项明细中", 1, "");
                        }
                        catch
                        {
                        }
                    }

                    // The JDC records pass `bhsj` as the amount and no `jym`. The ESC loop passes
                    // `cjhj`, and the HY loop passes `hjje` with a trimmed `jym`.
                    foreach (jdcfp jdc in ret.JDCFPC.fpxx)
                    {
                        CheckModel cm = new CheckModel();
                        string fpzl = jdc.fpzl;
                        string fphm = jdc.fphm;
                        fpzl = string.IsNullOrEmpty(fpzl) ? fpzl : (fpzl.Length == 1 ? "0" + fpzl : fpzl);
                        fphm = fphm.Length < 8 ? fphm.PadLeft(8, '0') : fphm;

                        try
                        {
                            if (CheckPublicInterfaceClass.FPCYInterface(fpzl, jdc.fpdm, fphm, jdc.kprq.Substring(0, 8), qysh, jdc.bhsj, "", out cm, out error))
                            {
                                if (cm.invoiceList.Count > 0)
                                {
                                    FPXX FPXX_FPCY = JsonConvert.DeserializeObject<FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(cm), "FPCY", "1"));
                                    FPXXs = ModelFunc.add(FPXXs, FPXX_FPCY);
                                }
                            }
                            if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "获取进项明细中", 1, "");
                        }
                        catch
                        {

                        }
                    }

                    foreach (escfp esc in ret.ESCFPC.fpxx)
                    {
                        CheckModel cm = new CheckModel();
                        string fpzl = esc.fpzl;
                        string fphm = esc.fphm;
                        fpzl = string.IsNullOrEmpty(fpzl) ? fpzl : (fpzl.Length == 1 ? "0" + fpzl : fpzl);
                        fphm = fphm.Length < 8 ? fphm.PadLeft(8, '0') : fphm;
                        try
                        {
                            if (CheckPublicInterfaceClass.FPCYInterface(fpzl, esc.fpdm, fphm, esc.kprq.Substring(0, 8), qysh, esc.cjhj, "", out cm, out error))
                            {
                                if (cm.invoiceList.Count > 0)
                                {
                                    FPXX FPXX_FPCY = JsonConvert.DeserializeObject<FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(cm), "FPCY", "1"));
                                    FPXXs = ModelFunc.add(FPXXs, FPXX_FPCY);
                                }
                            }
                            if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "获取进项明细中", 1, "");
                        }
                        catch
                        {

                        }
                    }

                    foreach (hyfp esc in ret.HYFPC.fpxx)
                    {
                        CheckModel cm = new CheckModel();
                        string fpzl = esc.fpzl;
                        string fphm = esc.fphm;
                        string jym = esc.jym;
                        fpzl = string.IsNullOrEmpty(fpzl) ? fpzl : (fpzl.Length == 1 ? "0" + fpzl : fpzl);
                        fphm = fphm.Length < 8 ? fphm.PadLeft(8, '0') : fphm;
                        jym = jym.Length > 6 ? jym.Substring(jym.Length - 6) : jym;

                        try
                        {
                            if (CheckPublicInterfaceClass.FPCYInterface(fpzl, esc.fpdm, fphm, esc.kprq.Substring(0, 8), qysh, esc.hjje, jym, out cm, out error))
                            {
                                if (cm.invoiceList.Count > 0)
                                {
                                    FPXX FPXX_FPCY = JsonConvert.DeserializeObject<FPXX>(ModelFunc.changeToFPXX(JsonConvert.SerializeObject(cm), "FPCY", "1"));
                                    FPXXs = ModelFunc.add(FPXXs, FPXX_FPCY);
                                }
                            }
                            if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "获取进项明细中", 1, "");
                        }
                        catch
                        {

                        }
                    }

                    // The selected input set is added back after its detail results.
                    FPXXs = ModelFunc.add(FPXXs, FPXX_jx);
                    if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "已获取进项明细", 0, "");
                }

                #endregion
                 
                // Each task's holder is merged in this fixed order once all tasks have finished. A
                // holder that a task reset on error adds an empty `FPXX`.
                FPXXs = ModelFunc.add(FPXXs, FPXX_hb_xx);
                FPXXs = ModelFunc.add(FPXXs, FPXX_skytb_xx);
                FPXXs = ModelFunc.add(FPXXs, FPXX_hb_jx);
                FPXXs = ModelFunc.add(FPXXs, FPXX_xx);
                FPXXs = ModelFunc.add(FPXXs, FPXX_kpfp_xx);
                FPXXs = ModelFunc.add(FPXXs, FPXX_dk_xx);
                FPXXs = ModelFunc.add(FPXXs, FPXX_saas_xx);
                FPXXs = ModelFunc.add(FPXXs, FPXX_jxpp);
                FPXXs = ModelFunc.add(FPXXs, FPXX_jxdzpp);
                FPXXs = ModelFunc.add(FPXXs, FPXX_jxesc);
                ThreadStart childref = null;
                // The deep copy gives the save step a snapshot of `FPXXs` taken at this point,
                // which matters when the save runs on its own thread. `bookId` defaults to "".
                var TParam = new
                {
                    FPXXsbak = JsonConvert.DeserializeObject<FPXX>(JsonConvert.SerializeObject(FPXXs)),
                    progress_save = progress,
                    qysh_save = qysh,
                    bookId = JObject.Parse(j["params"].ToString())["bookId"] == null ? "" : JObject.Parse(j["params"].ToString())["bookId"].ToString(),
                    datamodel_save = datamodel
                };
                // A requested side counts as failed unless it reached success, and its error text
                // then gets its failure prefix.
                bool stateall = true;
                if (new List<string>(OptID.Split(',')).Contains("jx") && !jxstate)
                {
                    jxerror = "进项获取失败:" + jxerror;
                    stateall = false;
                }

                if (new List<string>(OptID.Split(',')).Contains("xx") && !xxstate)
                {
                    xxerror = "销项获取失败:" + xxerror;
                    stateall = false;
                }

                #region 整理状态信息返回给接口使用

                // The text stays "" when every requested side succeeded. Otherwise each requested
                // side adds its success note or its prefixed errors. For example, `OptID` "jx,xx"
                // with only input succeeding gives "进项获取成功;销项获取失败:…".
                error = "";

                if (!stateall)
                {
                    if (new List<string>(OptID.Split(',')).Contains("jx"))
                    {
                        if (jxstate)
                            error += "进项获取成功;";
                        else
                            error += jxerror;
                    }

                    if (new List<string>(OptID.Split(',')).Contains("xx"))
                    {
                        if (xxstate)
                            error += "销项获取成功;";
                        else
                            error += xxerror;
                    }
                }

                #endregion

                // With `runmodel` "1" the save finishes before this method returns. Otherwise a
                // new thread runs it and the method returns right after starting that thread.
                if (runmodel == "1")
                    savefpxx_list(resoutid, TParam.FPXXsbak, TParam.progress_save, TParam.qysh_save, kssj, jssj, OptID, TParam.bookId, TParam.datamodel_save, stateall, error, xxerror, j.ToString());
                else
                {
                    childref = () =>
                    {
                        savefpxx_list(resoutid, TParam.FPXXsbak, TParam.progress_save, TParam.qysh_save, kssj, jssj, OptID, TParam.bookId, TParam.datamodel_save, stateall, error, xxerror, j.ToString());
                    };
                    Thread childthread = new Thread(childref);
                    childthread.Start();
                }
            }
            catch (Exception ex)
            {
                // The request is logged with the top-level `EtaxPwd`, `Equip_Pwd` and `DZSWJ_TGC`
                // values replaced by "***".
                LogHelper.WriteLine(ex.ToString());
                JObject logdata = JObject.Parse(data);
                foreach (string key in new string[] { "EtaxPwd", "Equip_Pwd", "DZSWJ_TGC" })
                {
                    if (logdata[key] != null) logdata[key] = "***";
                }
                LogHelper.WriteLine(logdata.ToString());

                // The sync log is marked status "2" only when a `resoutid` was supplied. Both
                // progress channels then get error code 25 and are ended.
                SelteNia.updSyncLog updsynclog = new SelteNia.updSyncLog();
                updsynclog.id = resoutid;
                updsynclog.status = "2";
                updsynclog.remark = "系统异常，请刷新重试或联系管理员";
                if (!string.IsNullOrEmpty(updsynclog.id)) SelteNia.IXTADOR.IXTADOR_updSyncLog(updsynclog);

                if (!string.IsNullOrEmpty(progress))
                {
                    Progress.addProgress(progress, qysh, 1, 0, "系统异常，请刷新重试或联系管理员", 0, "系统异常，请刷新重试或联系管理员", new errorcode() { code = "25", msg = "系统异常" });
                    Progress.addProgress(progress, qysh, 2, 0, "系统异常，请刷新重试或联系管理员", 0, "系统异常，请刷新重试或联系管理员", new errorcode() { code = "25", msg = "系统异常" });
                    Progress.endProgress(progress, qysh, 1, "系统异常，请刷新重试或联系管理员", "结束");
                    Progress.endProgress(progress, qysh, 2, "系统异常，请刷新重试或联系管理员", "结束");
                }

                //异常后remove所有当前请求
                fpRunModel.remove(data, false);
            }
            // Cleared after both normal completion and a caught exception. The daily-limit early
            // return above leaves it unchanged.
            PublicVar.JxXxState = "";
            return error;
        }
    }
}
