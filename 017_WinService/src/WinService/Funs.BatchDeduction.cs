/*
 * Runs batch invoice queries and deductions for one or more companies. Each entry method turns its
 * payload into JSON through keymodel, base64 and UTF-8, registers per-company progress, then
 * handles the companies inline or on background threads. For each company, PLFPTJCX_list logs in
 * through JXlogin, resolves the ssq, reads the work state, pulls invoices for each requested gxzt,
 * and saves the merged FPXX and company record through FPCService. Progress entries are keyed by
 * the progress token and qysh, so callers of an async run poll them for results. Request payloads
 * written to the log pass through HideSecrets first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using FaPiaoService;
using ICSharpCode.SharpZipLib.Zip;
using InterfaceModel;
using InterfaceModel.FPCModel;
using JxPublicInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelteNia;
using Upgrade;
using WebSocketSharp;
using XxPublicInterface;
using System.Data;
using NuoNuo_Http_Interface;


namespace WinService
{
    internal partial class Funs
    {
        /// <summary>
        /// Tries the account login first and falls back to a connected device. Returns true on
        /// success; on failure errormsg holds the reason. Any exception ends in the catch, which
        /// logs it and returns false with a generic login error.
        /// </summary>
        bool JXloginless(findDeviceRtn findDeviceRtn, string qysh, string Etax_Id, string Etax_Pwd, string Equip_Pwd, ref string errormsg, string DZSWJ_TGC = "", string dqbm = "1300")
        {
            // These three dates exist only as out targets for InitLogin; their values are
            // discarded.
            DateTime onlineTime = default(DateTime);
            DateTime BeginTime = default(DateTime);
            DateTime EndTime = default(DateTime);
            try
            {
                string Logstore = "3";
                string message = "";
                errormsg = "";
                bool logok = false;
                // The account login runs when Etax_Id and Etax_Pwd are both set, or when DZSWJ_TGC
                // alone is set. For example, Etax_Id set with an empty Etax_Pwd and no TGC skips
                // it and records the not-set message.
                if ((!string.IsNullOrEmpty(Etax_Id) && !string.IsNullOrEmpty(Etax_Pwd)) || !string.IsNullOrEmpty(DZSWJ_TGC))
                {
                    logok = JxInterfaceChoose.NoDeviceLogin(qysh, Etax_Id, Etax_Pwd, out errormsg, DZSWJ_TGC, dqbm);
                }
                else
                {
                    errormsg = "未设置电子税务局账号密码";
                    logok = false;
                }
                if (!logok)
                {
                    // The device is looked up only when the caller passed none, so a caller with
                    // several companies can share one lookup.
                    if (findDeviceRtn == null) findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                    // The device fallback runs only when the device reports the same qysh as
                    // requested and a device password is given. Otherwise logok stays false and
                    // errormsg keeps the account-login message.
                    if (!string.IsNullOrEmpty(qysh) && !string.IsNullOrEmpty(Equip_Pwd) && qysh == findDeviceRtn.data.qysh)
                    {
                        string fpgjpath = AppDomain.CurrentDomain.BaseDirectory;
                        // For device types "0" and "4", a bundled installer runs silently with /S
                        // when its component is not yet installed. The empty catch lets login
                        // proceed even if installation throws.
                        if (findDeviceRtn.data.sblx == "0")
                        {
                            try
                            {
                                if (!SettingAdmin.CheckJspInstalled()) ProcHelper.RunSync(fpgjpath + "temp\\AlritecCSP.exe", "/S");
                            }
                            catch
                            { }
                        }
                        if (findDeviceRtn.data.sblx == "4")
                        {
                            try
                            {
                                if (!SettingAdmin.CheckSWUKInstalled()) ProcHelper.RunSync(fpgjpath + "temp\\swukeyinstaller-V1.0.0.4.exe", "/S");
                            }
                            catch
                            { }
                        }
                        // InitLogin writes the company name into findDeviceRtn.data.qymc, so a
                        // shared device object carries it back to the caller. It also replaces
                        // errormsg, while message and the dates are ignored.
                        logok = JxInterfaceChoose.InitLogin(findDeviceRtn.data.qysh, "", Equip_Pwd, out findDeviceRtn.data.qymc, out message, out onlineTime, out BeginTime, out EndTime, out errormsg, "", dqbm);
                    }
                    // The message is extended only when no device password was given and the
                    // device reports a type. This yields the exact combined text that
                    // PLFPTJCX_list's error-code switch matches.
                    if (!logok && errormsg == "未设置电子税务局账号密码" && string.IsNullOrEmpty(Equip_Pwd) && !string.IsNullOrEmpty(findDeviceRtn.data.sblx)) errormsg = errormsg + "且未设置设备密码";
                }
                return logok;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                errormsg = "进项登陆异常";
                return false;
            }
        }

        /// <summary>
        /// Queries the ssq and date window for one qysh, then records the qysh and ssq through
        /// addQyxx. A failure in either step sets ErrOth, and the failing call supplies
        /// state.detail.
        /// </summary>
        public string UPssq(string data)
        {
            DateTime dqjzrq = default(DateTime);
            DateTime gxfwq = default(DateTime);
            DateTime gxfwz = default(DateTime);
            try
            {
                // If decoding throws, data still holds the raw input in the catch. HideSecrets
                // then returns an empty string for it rather than logging the raw input.
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                LogHelper.WriteLine("UPssq:" + HideSecrets(data));
                PeriodQueryResponse rtn = new PeriodQueryResponse();
                JObject jObj = JObject.Parse(data);
                string qysh = jObj["qysh"].ToString();
                // The three dates come back as DateTime values and are rendered below as
                // eight-digit year-month-day strings.
                if (JxInterfaceChoose.WorkTimeQuery(qysh, out rtn.data.ssq, out dqjzrq, out gxfwq, out gxfwz, out rtn.state.detail))
                {
                    rtn.data.dqjzrq = dqjzrq.ToString("yyyyMMdd");
                    rtn.data.gxfwq = gxfwq.ToString("yyyyMMdd"); ;
                    rtn.data.gxfwz = gxfwz.ToString("yyyyMMdd"); ;
                    // The company record is saved only after a successful query, so a failed query
                    // never overwrites the stored ssq.
                    if (!FPCService.addQyxx(new FPCQyxx() { qysh = qysh, ssyf = rtn.data.ssq }, out rtn.state.detail))
                    {
                        rtn.state.code = (int)RetCode.ErrOth;
                    }
                }
                else
                {
                    rtn.state.code = (int)RetCode.ErrOth;
                }
                return JsonConvert.SerializeObject(rtn);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(HideSecrets(data));
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Entry point for a batch query. The "qy" array lists one entry per company. With runmodel
        /// "1" it returns every company's result in one response. Otherwise it starts one thread
        /// per company and returns an empty result at once, leaving results to the progress
        /// entries.
        /// </summary>
        public string PLFPTJCX(string data)
        {
            try
            {

                run_server_main();

                PublicVar.PLFPTJCXState = "";
                DeductionBatchResponse rtn = new DeductionBatchResponse();
                InterfaceModel.FPXX FPXX = new InterfaceModel.FPXX();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                LogHelper.WriteLine("PLFPTJCX:" + HideSecrets(data));
                findDeviceRtn findDeviceRtn = null;
                JObject jObj = JObject.Parse(data);
                // A missing runmodel means "0", the asynchronous mode.
                string runmodel = jObj["runmodel"] == null ? "0" : jObj["runmodel"].ToString();
                // The device is looked up once and shared only when there are several companies.
                // With a single company, null is passed on.
                if (jObj["qy"].Count() > 1) findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));


                foreach (var item in jObj["qy"])
                {
                    // progress is optional per company; without it, that company's steps are not
                    // reported.
                    int progresscount = 0; string progress = item["progress"] == null ? "" : item["progress"].ToString();
                    string datamodel = item["datamodel"] == null ? "0" : item["datamodel"].ToString();
                    if (!string.IsNullOrEmpty(progress))
                    {
                        // The step total is 2, plus one per gxzt entry, plus 1. For gxzt "0,1,2"
                        // that gives 2 + 3 + 1 = 6, registered before any work starts.
                        progresscount = progresscount + 2;
                        progresscount = progresscount + item["gxzt"].ToString().Split(',').Count();

                        progresscount++;
                        Progress.addProgress(progress, item["qysh"].ToString(), 1, 0, "", progresscount);
                    }
                }

                if (runmodel == "1")
                {
                    PublicVar.PLFPTJCXState = "";
                    foreach (var item in jObj["qy"])
                    {
                        // Results are added in the same order as the "qy" entries. A company whose
                        // inner processing threw returns a funError payload, which is still
                        // deserialized here.
                        rtn.data.qy.Add(JsonConvert.DeserializeObject<CompanyDeductionResult>(PLFPTJCX_list(item.ToString(), findDeviceRtn)));
                    }
                    return JsonConvert.SerializeObject(rtn);
                }
                else
                {
                    foreach (var item in jObj["qy"])
                    {
                        // Each iteration's item is a fresh variable, so every thread gets its own
                        // company JSON. PLFPTJCX_list catches its own exceptions, so a failing
                        // thread does not escape.
                        Thread thread = new Thread(() => PLFPTJCX_list(item.ToString(), findDeviceRtn));
                        thread.Start();
                    }

                    PublicVar.PLFPTJCXState = "";
                    // The returned rtn carries an empty qy list here; callers must read each
                    // company's outcome from Progress.
                    return JsonConvert.SerializeObject(rtn);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(HideSecrets(data));
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Processes one company's JSON. The sequence is login, ssq, work state, invoice pulls per
        /// gxzt, then storing. Each failed step appends "reason;" to state.detail and posts an
        /// error code to progress. The run continues, so one result can list several failures.
        /// </summary>
        public string PLFPTJCX_list(string data, findDeviceRtn findDeviceRtn)
        {
            DateTime dqjzrq = default(DateTime); DateTime gxfwq = default(DateTime); DateTime gxfwz = default(DateTime);
            CompanyDeductionResult rtndata = new CompanyDeductionResult();
            try
            {
                // Missing "gxzt" or "qysh" throws here, before the inner try. The outer catch then
                // returns a funError payload instead of a CompanyDeductionResult.
                JObject jObj = JObject.Parse(data);
                InterfaceModel.FPXX FPXX = new InterfaceModel.FPXX();
                string errormsg = "";
                string gxzt = jObj["gxzt"].ToString();
                string qysh = jObj["qysh"].ToString();
                // Optional fields default as follows: fpzt to "-1", datamodel to "0" and dqbm to
                // "1300".
                string fpzt = jObj["fpzt"] == null ? "-1" : jObj["fpzt"].ToString();
                string progress = jObj["progress"] == null ? "" : jObj["progress"].ToString();
                string datamodel = jObj["datamodel"] == null ? "0" : jObj["datamodel"].ToString();
                string DZSWJ_TGC = jObj["DZSWJ_TGC"] == null ? "" : jObj["DZSWJ_TGC"].ToString();
                string dqbm = jObj["dqbm"] == null ? "1300" : jObj["dqbm"].ToString();

                rtndata.qysh = qysh;
                // This inner try lets an exception after qysh is known still close the company's
                // progress entry and mark ErrOth.
                try
                {
                    // A non-200 login state is copied into the result, and every later step is
                    // skipped.
                    var pdjxtj = JsonConvert.DeserializeObject<stateRtn>(JXlogin(findDeviceRtn, jObj.ToString()));
                    if (pdjxtj.state.code != 200)
                    {
                        rtndata.state = pdjxtj.state;
                        if (!string.IsNullOrEmpty(progress))
                        {
                            InterfaceModel.errorcode e = new InterfaceModel.errorcode();
                            // Trailing semicolons are trimmed so the text matches a case exactly.
                            // For example, "密码错误;" becomes "密码错误" and maps to code "3". Any
                            // unmatched text maps to "4".
                            e.msg = pdjxtj.state.detail.TrimEnd(';');

                            switch (e.msg)
                            {
                                case "未设置电子税务局账号密码":
                                    e.code = "24";
                                    break;
                                case "未设置电子税务局账号密码且未设置设备密码":
                                    e.code = "15";
                                    break;
                                case "密码错误":
                                    e.code = "3";
                                    break;
                                case "企业税号不存在":
                                    e.code = "32";
                                    break;
                                case "法人身份号不存在":
                                    e.code = "33";
                                    break;
                                default:
                                    e.code = "4";
                                    break;
                            }

                            Progress.addProgress(progress, qysh, 1, 1, "", 1, "", e);

                        }
                    }
                    else
                    {
                        // The ssq is looked up in two local stores first, and the remote
                        // WorkTimeQuery runs only when both return empty.
                        string ssq_1 = InterfaceModel.tokenadmin.getssqBYdate(qysh);
                        if (string.IsNullOrEmpty(ssq_1))
                        {
                            ssq_1 = InterfaceModel.tokenadmin.getssq(qysh);
                        }
                        if (!string.IsNullOrEmpty(ssq_1))
                        {
                            rtndata.ssq = ssq_1;
                            if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "已获取所属期");
                        }
                        else
                        {
                            //获取所属期
                            if (JxInterfaceChoose.WorkTimeQuery(qysh, out rtndata.ssq, out dqjzrq, out gxfwq, out gxfwz, out errormsg))
                            {
                                if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "已获取所属期");
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "获取所属期失败", 0, errormsg, new InterfaceModel.errorcode() { code = "5", msg = "获取所属期失败" });
                                rtndata.state.detail = rtndata.state.detail + "获取所属期失败:" + errormsg + ";";
                            }
                        }
                        //获取状态
                        JxPublicInterface.InterfaceModel.WorkStateQuery WorkStateQuery = new JxPublicInterface.InterfaceModel.WorkStateQuery();
                        // A failed state query leaves workstate unset, so the rzzt marking below
                        // is skipped.
                        if (JxInterfaceChoose.WorkStateQuery(qysh, out WorkStateQuery, out errormsg))
                        {
                            rtndata.tjFlag = WorkStateQuery.tjFlag;
                            rtndata.qmFlag = WorkStateQuery.qmFlag;
                            rtndata.sqtjsj = WorkStateQuery.sqtjsj;
                            rtndata.tjwcsj = WorkStateQuery.tjwcsj;
                            rtndata.qrqmsj = WorkStateQuery.qrqmsj;
                            rtndata.qxFlag = WorkStateQuery.qxFlag;
                            // workstate is derived from the three timestamps; the value "3"
                            // triggers the rzzt marking further down.
                            rtndata.workstate = workstate(WorkStateQuery.sqtjsj, WorkStateQuery.tjwcsj, WorkStateQuery.qrqmsj);
                            if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "已获取业务进度");

                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "获取业务进度失败", 0, errormsg, new InterfaceModel.errorcode() { code = "7", msg = "获取业务进度失败" });
                            rtndata.state.detail = rtndata.state.detail + "获取业务进度失败:" + errormsg + ";";
                        }

                        //查询发票
                        jxdq dq = new jxdq();
                        // dqbz starts as "1" and drops to "0" if any single gxzt pull fails.
                        dq.dqbz = "1";
                        // Any occurrence of "-1" clears the filter. For example, fpzt "0,-1" gives
                        // an empty dq.fpzt, while the pull calls still receive the raw fpzt.
                        dq.fpzt = fpzt.Contains("-1") ? "" : fpzt;
                        dq.qysh = qysh;
                        var fpResult = new List<JxPublicInterface.InterfaceModel.FPInfoQueryModel>();

                        {
                            //0表示未勾选
                            foreach (var item in gxzt.Split(','))
                            {

                                // rg, je and se reset for every gxzt entry, so an unknown entry
                                // leaves rg false and is reported as a failed pull.
                                bool rg = false;
                                double je = 0;
                                double se = 0;
                                switch (item)
                                {
                                    case "1":
                                        dq.rzlx = dq.rzlx + "1,";
                                        // Strip-then-append keeps a single "1," in dq.gxzt when
                                        // both "1" and "2" are requested. For gxzt "1,2", rzlx
                                        // gains "1,2," while gxzt gains "1," only once.
                                        dq.gxzt = dq.gxzt.Replace("1,", "") + "1,";
                                        rg = JxPublicInterface.JxInterfaceChoose.WrzYgxDkFP(qysh, out fpResult, out errormsg, fpzt);
                                        break;
                                    case "0":
                                        dq.gxzt = dq.gxzt.Replace("0,", "") + "0,";
                                        rg = JxPublicInterface.JxInterfaceChoose.WrzWgxFP(qysh, out fpResult, out errormsg, fpzt);
                                        break;
                                    case "2":
                                        dq.rzlx = dq.rzlx + "2,";
                                        dq.gxzt = dq.gxzt.Replace("1,", "") + "1,";
                                        rg = JxPublicInterface.JxInterfaceChoose.WrzYgxBdkFP(qysh, out fpResult, out errormsg, fpzt);
                                        break;
                                    default:
                                        break;
                                }

                                if (rg)
                                {
                                    // Each pull is converted to the FPXX model with the JX marker
                                    // and merged into the running FPXX, so all requested gxzt
                                    // lists end up in one FPXX.
                                    InterfaceModel.FPXX fpxx11 = JsonConvert.DeserializeObject<InterfaceModel.FPXX>(InterfaceModel.ModelFunc.changeToFPXX(JsonConvert.SerializeObject(fpResult), "JX", "1"));
                                    FPXX = InterfaceModel.ModelFunc.add(FPXX, fpxx11);
                                    // Amounts are summed as doubles and formatted to two places.
                                    // For example, fpje 100.5 and 20 with fpse 15.67 give je
                                    // "120.50", se "15.67" and jshj "136.17".
                                    je = fpResult.Sum(f => Convert.ToDouble(f.fpje));
                                    se = fpResult.Sum(f => Convert.ToDouble(f.fpse));
                                    switch (item)
                                    {
                                        case "1":
                                            // Each gxzt value fills its own totals bucket: "1"
                                            // fills dkygx, "0" fills wgx and "2" fills bdkygx.
                                            rtndata.dkygx.fs = fpResult.Count();
                                            rtndata.dkygx.je = je.ToString("0.00");
                                            rtndata.dkygx.se = se.ToString("0.00");
                                            rtndata.dkygx.jshj = (je + se).ToString("0.00");

                                            break;
                                        case "0":
                                            rtndata.wgx.fs = fpResult.Count();
                                            rtndata.wgx.je = je.ToString("0.00");
                                            rtndata.wgx.se = se.ToString("0.00");
                                            rtndata.wgx.jshj = (je + se).ToString("0.00");
                                            break;
                                        case "2":
                                            rtndata.bdkygx.fs = fpResult.Count();
                                            rtndata.bdkygx.je = je.ToString("0.00");
                                            rtndata.bdkygx.se = se.ToString("0.00");
                                            rtndata.bdkygx.jshj = (je + se).ToString("0.00");
                                            break;
                                        default:
                                            break;
                                    }
                                    if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "已获取" + Dict_gxzt(item) + "数据");
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "获取" + Dict_gxzt(item) + "数据失败", 0, errormsg, new InterfaceModel.errorcode() { code = "6", msg = "获取" + Dict_gxzt(item) + "数据失败" });
                                    rtndata.state.detail = rtndata.state.detail + "获取" + Dict_gxzt(item) + "数据失败:" + errormsg + ";";
                                    // A failure marks the whole query as incomplete via dqbz.
                                    // Earlier successful pulls stay merged in FPXX.
                                    dq.dqbz = "0";
                                }
                            }
                            // The query descriptor is attached after the loop, so it reflects
                            // every gxzt processed.
                            FPXX = InterfaceModel.ModelFunc.setDQ(FPXX, dq);
                        }

                        // In work state "3", each invoice with gxzt "1" across the four
                        // collections gets rzzt "1" before saving.
                        if (rtndata.workstate == "3")
                        {
                            foreach (var item in FPXX.FPC.fpxx)
                            {
                                if (item.gxzt == "1")
                                {
                                    item.rzzt = "1";
                                }
                            }
                            foreach (var item in FPXX.JDCFPC.fpxx)
                            {
                                if (item.gxzt == "1")
                                {
                                    item.rzzt = "1";
                                }
                            }
                            foreach (var item in FPXX.ESCFPC.fpxx)
                            {
                                if (item.gxzt == "1")
                                {
                                    item.rzzt = "1";
                                }
                            }
                            foreach (var item in FPXX.HYFPC.fpxx)
                            {
                                if (item.gxzt == "1")
                                {
                                    item.rzzt = "1";
                                }
                            }
                        }
                        string message = "";
                        // datamodel is a comma list. "0" saves the invoice details, and "1" saves
                        // the summary. For example, "0,1" does both.
                        if (datamodel.Split(',').Contains("0"))
                        {
                            if (!FPCService.addFpxx(FPXX, out message))
                            {
                                rtndata.state.detail += message;
                                if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "", 1, "", new InterfaceModel.errorcode() { code = "26", msg = message });
                            }
                        }
                        // The summary is saved only if no earlier step recorded a failure,
                        // including a failed detail save just above.
                        if (string.IsNullOrEmpty(rtndata.state.detail))
                        {
                            if (datamodel.Split(',').Contains("1"))
                            {
                                if (!FPCService.addFphz(FPXX, qysh, DateTime.MinValue, DateTime.MinValue, "jx", out message))
                                {
                                    rtndata.state.detail += message;
                                    if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "", 1, "", new InterfaceModel.errorcode() { code = "26", msg = message });
                                }
                            }
                        }
                        // The company record with ssq and workstate is saved even when earlier
                        // steps failed, so it can hold a partial result.
                        if (!FPCService.addQyxx(new FPCQyxx() { qysh = rtndata.qysh, ssyf = rtndata.ssq, jxzt = rtndata.workstate }, out message))
                        {
                            rtndata.state.detail += message;
                            if (!string.IsNullOrEmpty(progress)) Progress.addProgress(progress, qysh, 1, 1, "", 1, "", new InterfaceModel.errorcode() { code = "27", msg = message });

                        }
                    }
                    // Any recorded detail turns the result into ErrOth. Otherwise the code stays
                    // as initialised, and the progress calls below treat 200 as success.
                    if (!string.IsNullOrEmpty(rtndata.state.detail)) rtndata.state.code = (int)RetCode.ErrOth;
                    rtndata.updatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    if (!string.IsNullOrEmpty(progress))
                    {
                        // The final progress step carries the accumulated detail only on failure,
                        // then endProgress closes the entry with the same text.
                        Progress.addProgress(progress, qysh, 1, 1, "已完成", 0, rtndata.state.code == 200 ? "" : rtndata.state.detail);
                        Progress.endProgress(progress, qysh, 1, (rtndata.state.code == 200 ? "" : rtndata.state.detail), "结束");
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine(ex.ToString());
                    LogHelper.WriteLine(HideSecrets(data));
                    // Only the code is set here; state.detail stays as it was before the
                    // exception.
                    rtndata.state.code = (int)RetCode.ErrOth;
                    if (!string.IsNullOrEmpty(progress))
                    {
                        Progress.addProgress(progress, qysh, 1, 0, "系统异常，请刷新重试或联系管理员", 0, "系统异常，请刷新重试或联系管理员", new InterfaceModel.errorcode() { code = "25", msg = "系统异常" });
                        Progress.endProgress(progress, qysh, 1, "系统异常，请刷新重试或联系管理员", "结束");
                    }
                }
                PublicVar.PLFPTJCXState = "";
                return JsonConvert.SerializeObject(rtndata);
            }
            catch (Exception ex)
            {
                // This catch covers failures before the inner try, such as unparsable JSON or a
                // missing gxzt or qysh.
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(HideSecrets(data));
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Entry point for batch selection. Unlike PLFPTJCX, it hands the whole decoded payload to
        /// PLFPGX_List in one call, inline for runmodel "1" or on a single background thread
        /// otherwise.
        /// </summary>
        public string PLFPGX(string data)
        {
            try
            {
                stateRtn result = new stateRtn();
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                LogHelper.WriteLine("PLFPGX:" + HideSecrets(data));
                JObject jObj = JObject.Parse(data);
                findDeviceRtn findDeviceRtn = null;
                string runmodel = jObj["runmodel"] == null ? "0" : jObj["runmodel"].ToString();
                // As in PLFPTJCX, the device is looked up once only for multi-company requests,
                // and null is passed otherwise.
                if (jObj["qy"].Count() > 1) findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                foreach (var item in jObj["qy"])
                {
                    int progresscount = 0; string progress = item["progress"] == null ? "" : item["progress"].ToString();
                    if (!string.IsNullOrEmpty(progress))
                    {
                        // Each company with a progress token registers a fixed total of 6 steps.
                        progresscount += 6;
                        Progress.addProgress(progress, item["qysh"].ToString(), 1, 0, "", progresscount);
                    }
                }
                if (runmodel == "1")
                {
                    return PLFPGX_List(data, findDeviceRtn);
                }
                else
                {
                    // The async branch returns a default stateRtn immediately. The outcome is
                    // visible only through progress.
                    ThreadStart ts = () => PLFPGX_List(data, findDeviceRtn);
                    Thread thread = new Thread(ts);
                    thread.Start();
                    return JsonConvert.SerializeObject(result);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(HideSecrets(data));
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Masks the values of Etax_Pwd, Equip_Pwd and DZSWJ_TGC at any depth, replacing each with
        /// "***", and returns compact single-line JSON for logging.
        /// </summary>
        private static string HideSecrets(string text)
        {
            try
            {
                // The cast throws for a bare JSON scalar, and parsing throws for non-JSON text.
                // Both fall through to the empty return.
                JContainer token = (JContainer)JToken.Parse(text);
                // The properties are copied into a list first, because assigning a value while
                // walking Descendants would change the sequence being enumerated.
                foreach (JProperty property in token.Descendants().OfType<JProperty>().ToList())
                {
                    if (property.Name == "Etax_Pwd" || property.Name == "Equip_Pwd" || property.Name == "DZSWJ_TGC") property.Value = "***";
                }
                return token.ToString(Formatting.None);
            }
            catch
            {
                // Returning an empty string instead of the input keeps unparsable text, which may
                // still contain credentials, out of the log.
                return "";
            }
        }

    }
}
