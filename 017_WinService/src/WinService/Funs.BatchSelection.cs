/*
 * Runs batch invoice selection for every enterprise in a JSON request, driving a remote workflow
 * of period lookup, work-state query, invoice selection, statistics and signing through other Funs
 * methods, and returns one result state per enterprise. Each request payload is JSON encoded as
 * UTF-8 Base64 and each reply is deserialized into a model whose state.code 200 means success.
 * PublicVar.PLFPGX_qysh_List is shared state that stops two runs for the same qysh from
 * overlapping. The file also relays verification-code send and validate calls to a local HTTP
 * service, maps status codes to labels and work-state codes, and provides a login helper that
 * tries account credentials before a device password.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using WebSocketSharp;
using WebSocketSharp.Server;
using System.Collections.Generic;
using inv51intfTools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using InterfaceModel;
using JxPublicInterface.InterfaceModel;

namespace WinService
{
    partial class Funs
    {
        /// <summary>
        /// Maindata must be JSON with a "qy" array, and each element is processed in turn.
        /// findDeviceRtn is only passed on to JXlogin when a re-login is needed. The method returns
        /// a serialized DeductionBatchResponse with one CompanyDeductionResult per element. If an
        /// exception escapes the per-element handling, for example when "qy" is absent or Maindata
        /// is not JSON, the whole batch returns funError instead.
        /// </summary>
        public string PLFPGX_List(string Maindata,findDeviceRtn findDeviceRtn)
        {
            try
            {
                DeductionBatchResponse rtnObj = new DeductionBatchResponse();
                JObject jb = JObject.Parse(Maindata);

                // Elements are independent, and failures inside the inner try are stored in that
                // element's result. An exception thrown before the inner try, such as from a
                // missing "qysh", ends the whole batch through the outer catch.
                foreach (JToken inv0 in jb["qy"])
                {
                    stateRtn state = new stateRtn();
                    string inv = inv0.ToString();
                    string key = "";
                    // When a field is missing, gxcz defaults to "1" and fpzt to "-1", and the
                    // other fields default to empty strings. Every value is later escaped with
                    // JsonConvert.ToString before it goes into a JSON payload.
                    string gxcz = inv0["gxcz"] == null ? "1" : inv0["gxcz"].ToString();
                    string qysh = inv0["qysh"].ToString();
                    string fpzt = (inv0["fpzt"] == null) ? "-1" : inv0["fpzt"].ToString();
                    string EtaxCardId = (inv0["EtaxCardId"] == null) ? "" : inv0["EtaxCardId"].ToString();
                    string EtaxPwd = (inv0["EtaxPwd"] == null) ? "" : inv0["EtaxPwd"].ToString();
                    string DZSWJ_TGC = (inv0["DZSWJ_TGC"] == null) ? "" : inv0["DZSWJ_TGC"].ToString();
                    string progress = (inv0["progress"] == null) ? "" : inv0["progress"].ToString();
                    string password = (inv0["password"] == null) ? "" : inv0["password"].ToString();
                    string gxmonth = inv0["gxmonth"] == null ? "" : inv0["gxmonth"].ToString();//勾选月份
                    // qrqm becomes true once this run has selected invoices or has found none left
                    // to select. It persists across passes of the loop below, so a later "2" state
                    // can sign without checking again.
                    bool qrqm = false;
                    string fs = "";
                    // ex counts successful re-logins for this enterprise, and the retry check
                    // allows at most 4.
                    int ex = 0;
                    int fss = 0;
                    // Processing goes ahead only when no entry for this qysh exists in the shared
                    // list. The entry is added here and removed after the inner try/catch, so an
                    // exception inside still releases it. A second request for the same qysh gets
                    // the busy result instead.
                    if (PublicVar.PLFPGX_qysh_List.Where(jy => jy.qysh == qysh).ToList().Count == 0)
                    {
                        EnterpriseProgress PLFPGX_qysh_list = new EnterpriseProgress();
                        PLFPGX_qysh_list.qysh = qysh;
                        PLFPGX_qysh_list.progress = progress;
                        PublicVar.PLFPGX_qysh_List.Add(PLFPGX_qysh_list);
                        try
                        {
                            string ssq = "";
                            WorkStateQuery queryssb = null;
                            // Each pass rebuilds the key and re-reads the work state. continue is
                            // used after steps whose effect must be read back from the server.
                            // Every other outcome falls through to the re-login check, which
                            // either starts another pass or breaks.
                            while (true)
                            {
                                // The called methods take a Base64 string of UTF-8 JSON.
                                // JsonConvert.ToString adds the quotes and escaping for qysh.
                                key = "{\"qysh\":" + JsonConvert.ToString(qysh) + "}";
                                key = Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
                                queryssb = new WorkStateQuery();
                                // The period is fetched only until one is obtained, and later
                                // passes skip this. If UPssq fails, ssq stays empty and state
                                // carries the error into the re-login check.
                                if (string.IsNullOrEmpty(ssq))
                                {
                                    //获取所属期
                                    PeriodQueryResponse upssq = JsonConvert.DeserializeObject<PeriodQueryResponse>(this.UPssq(key));
                                    state.state = upssq.state;
                                    if (upssq.state.code == 200)
                                    {
                                        ssq = upssq.data.ssq;
                                        if (string.IsNullOrEmpty(gxmonth))
                                        {
                                            gxmonth = ssq;
                                        }
                                    }
                                    if(!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "已获取所属期", 1, "", null);
                                }
                                if (!string.IsNullOrEmpty(ssq))
                                {
                                    // The workflow runs only when the requested month equals the
                                    // current period. Because an empty gxmonth was set to ssq
                                    // above, the workflow then always runs for the current period.
                                    if (ssq == gxmonth)
                                    {
                                        queryssb = JsonConvert.DeserializeObject<WorkStateQuery>(this.WorkStateQuery(key));
                                        state.state = queryssb.state;
                                        if (!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "已获取业务进度", 1, "", null);
                                        // These branches use the same work-state codes that the
                                        // workstate helpers below produce, plus the local marker
                                        // "kytj". Several branches can run in one pass because
                                        // each one tests the value the previous branch may have
                                        // just set.
                                        if (queryssb.data.workstate == "1")
                                        {
                                            //勾选
                                            key = "{\"gxzt\":\"" + (gxcz == "1" ? "0" : "1") + "\",\"qysh\":" + JsonConvert.ToString(qysh) + ",\"sjlx\":\"1\",\"fpzt\":" + JsonConvert.ToString(fpzt) + ",\"EtaxCardId\":" + JsonConvert.ToString(EtaxCardId) + ",\"EtaxPwd\":" + JsonConvert.ToString(EtaxPwd) + ",\"DZSWJ_TGC\":" + JsonConvert.ToString(DZSWJ_TGC) + "}";
                                            key = Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
                                            InvoiceQueryResponse fpgxcx = JsonConvert.DeserializeObject<InvoiceQueryResponse>(this.QueryInvoiceUpdates(key));
                                            if (!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "已获取" + (gxcz == "1" ? "未" : "已") + "勾选发票", 1, "", null);
                                            if (fpgxcx.state.code == 200)
                                            {
                                                //调接口
                                                ConfirmDeductionRequest qrgx = new ConfirmDeductionRequest();
                                                qrgx.qysh = qysh;
                                                // Each listed invoice is copied into the request
                                                // with its gxzt flipped. A value of "1" becomes "0"
                                                // and anything else becomes "1", so the confirm call
                                                // toggles every listed invoice.
                                                foreach (InvoiceRecord data in fpgxcx.data.fpxx)
                                                {
                                                    FPGXReqModel fpgx = new FPGXReqModel();
                                                    fpgx.fplx = data.fplx;
                                                    fpgx.fpdm = data.fpdm;
                                                    fpgx.fphm = data.fphm;
                                                    fpgx.kprq = data.kprq;
                                                    fpgx.yxse = data.yxse;
                                                    fpgx.se = data.yxse;
                                                    fpgx.gxzt = data.gxzt == "1" ? "0" : "1";
                                                    qrgx.GxFp.Add(fpgx);
                                                }
                                                key = JsonConvert.SerializeObject(qrgx);
                                                key = Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
                                                stateRtn rtn = JsonConvert.DeserializeObject<stateRtn>(BatchConfirmInvoiceSelection(key));
                                                // On success the work state is set locally to
                                                // "kytj", so the statistics block below runs in this
                                                // same pass without another query.
                                                if (rtn.state.code == 200)
                                                {
                                                    queryssb.data.workstate = "kytj";
                                                    qrqm = true;
                                                    if(!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "已勾选", 0, "", null);
                                                }
                                                else
                                                {
                                                    state.state = rtn.state;
                                                }
                                            }
                                            else
                                            {
                                                state.state = fpgxcx.state;
                                            }
                                        }
                                        if (queryssb.data.workstate == "kytj")
                                        {
                                            if (!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "已勾选,开始统计", 1, "", null);
                                            //统计
                                            key = "{\"tjbz\":\"1\",\"qysh\":" + JsonConvert.ToString(qysh) + "}";
                                            key = Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
                                            StatisticsResponse tj = JsonConvert.DeserializeObject<StatisticsResponse>(this.SummarizeInvoiceTotals(key));
                                            if (tj.state.code == 200)
                                            {
                                                if (!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "已统计", 0, "", null);
                                                continue;
                                            }
                                            else
                                            {
                                                state.state = tj.state;
                                            }
                                        }
                                        // State "4" means statistics are being generated. The loop
                                        // sleeps 1000 ms and queries again until the state
                                        // changes.
                                        if (queryssb.data.workstate == "4")
                                        {
                                            if (!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "已勾选,等待生成统计信息", 1, "", null);
                                            System.Threading.Thread.Sleep(1000);
                                            continue;
                                        }
                                        if (queryssb.data.workstate == "2")
                                        {
                                            //签名
                                            if (!qrqm)
                                            {
                                                //查询是否可签名
                                                key = "{\"gxzt\":\"" + (gxcz == "1" ? "0" : "1") + "\",\"qysh\":" + JsonConvert.ToString(qysh) + ",\"sjlx\":\"1\",\"fpzt\":" + JsonConvert.ToString(fpzt) + ",\"EtaxCardId\":" + JsonConvert.ToString(EtaxCardId) + ",\"EtaxPwd\":" + JsonConvert.ToString(EtaxPwd) + ",\"DZSWJ_TGC\":" + JsonConvert.ToString(DZSWJ_TGC) + "}";
                                                key = Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
                                                InvoiceQueryResponse fpgxcx = JsonConvert.DeserializeObject<InvoiceQueryResponse>(this.QueryInvoiceUpdates(key));
                                                if (!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "已查询是否有" + (gxcz == "1" ? "未" : "已") + "勾选发票", 1, "", null);
                                                if (fpgxcx.state.code == 200)
                                                {
                                                    if (fpgxcx.data.fpxx.Count > 0)
                                                    {
                                                        //撤销统计
                                                        key = "{\"tjbz\":\"0\",\"qysh\":" + JsonConvert.ToString(qysh) + "}";
                                                        key = Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
                                                        StatisticsResponse tj = JsonConvert.DeserializeObject<StatisticsResponse>(this.SummarizeInvoiceTotals(key));
                                                        if (tj.state.code == 200)
                                                        {
                                                            if (!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "有" + (gxcz == "1" ? "未" : "已") + "勾选发票，已撤销统计", 1, "", null);
                                                            continue;
                                                        }
                                                        else
                                                        {
                                                            state.state = tj.state;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        //可以签名
                                                        qrqm = true;
                                                    }
                                                }
                                                else
                                                {
                                                    state.state = fpgxcx.state;
                                                }
                                            }
                                            if (qrqm)
                                            {
                                                // The out argument writes straight into
                                                // state.state.detail, so any message from the lookup
                                                // ends up in the result. If the record is null or
                                                // has no Ssq, nothing more happens in this branch.
                                                QyxxInfos qyxx = Accounts.getUsersRead(qysh,out state.state.detail);
                                                if(qyxx!=null && !string.IsNullOrEmpty(qyxx.Ssq))
                                                {
                                                    // Both values are six-digit yyyyMM strings, so
                                                    // ordinal comparison follows calendar order. Signing
                                                    // proceeds only when the current month is later than
                                                    // the stored Ssq. Otherwise the result reports that
                                                    // the filing period has not started.
                                                    string ssq1 = DateTime.Now.ToString("yyyyMM");
                                                    if (string.Compare(ssq1, qyxx.Ssq) > 0)
                                                    {
                                                        if (!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "已勾选,已统计,开始签名", 1, "", null);
                                                        key = Newtonsoft.Json.JsonConvert.SerializeObject(queryssb.data.qrqmtjjg);
                                                        //签名
                                                        key = "{\"password\":" + JsonConvert.ToString(password) + ",\"qysh\":" + JsonConvert.ToString(qysh) + ",\"qrqmtjjg\":" + Newtonsoft.Json.JsonConvert.SerializeObject(queryssb.data.qrqmtjjg) + "}";
                                                        key = Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
                                                        stateRtn qrqm_ = JsonConvert.DeserializeObject<stateRtn>(this.ConfirmSignature(key));
                                                        if (qrqm_.state.code == 200)
                                                        {
                                                            // After the state is marked "3" locally, the pass
                                                            // reaches the re-login check, which breaks unless
                                                            // detail asks for a login.
                                                            queryssb.data.workstate = "3";
                                                            if (!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "已签名", 0, "", null);
                                                        }
                                                        else
                                                        {
                                                            state.state = qrqm_.state;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        state.state.code = (int)RetCode.ErrOth;
                                                        state.state.detail = "已勾选统计，未到征期，不能签名";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        state.state.code = (int)RetCode.ErrOth;
                                        state.state.detail = "选择的所属期内没有可勾选抵扣的进项票";
                                    }
                                }
                                // A re-login happens only when detail is exactly one of the two
                                // login messages, fewer than 4 re-logins have been done, and
                                // either the card id and password or DZSWJ_TGC is present. JXlogin
                                // receives this element's original JSON. For example, if every
                                // pass returns a login message, re-logins happen at ex 0, 1, 2 and
                                // 3, and the fifth time ex is 4 so the loop breaks.
                                if (ex < 4 && (state.state.detail == "请先登录" || state.state.detail == "重新登录") && ((!string.IsNullOrEmpty(EtaxCardId) && !string.IsNullOrEmpty(EtaxPwd)) || !string.IsNullOrEmpty(DZSWJ_TGC)))
                                {
                                    InterfaceModel.tokenadmin.add(qysh, ref state.state.detail, "", "", "", "");
                                    InvoiceQueryResponse rtnObj2 = JsonConvert.DeserializeObject<InvoiceQueryResponse>(JXlogin(findDeviceRtn, inv));
                                    if (rtnObj2.state.code == 200)
                                    {
                                        if (!string.IsNullOrEmpty(progress)) InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, "已重新登录", 1, "", null);
                                        ex++;
                                    }
                                    else
                                    {
                                        state.state = rtnObj2.state;
                                        // A failed re-login keeps that failure as the result and
                                        // stops this enterprise.
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // The invoice counts from the last queried qrqmtjjg are summed, and
                            // any fpfs value that does not parse as an integer is skipped. For
                            // example, "3" and "5" give fss 8, and that number goes into the fs
                            // summary.
                            foreach (SignatureStatistic qq in queryssb.data.qrqmtjjg)
                            {
                                int invoiceCount = 0;
                                if (int.TryParse(qq.fpfs,out invoiceCount)) fss += invoiceCount;
                            }
                            fs = "已勾选签名" + fss + "张发票";
                        }
                        catch (Exception exception)
                        {
                            LogHelper.WriteLine(exception.ToString());
                            LogHelper.WriteLine(qysh);
                            // Any exception in the workflow becomes a generic error for this
                            // enterprise only, and the other elements continue.
                            state.state.code = (int)RetCode.ErrOth;
                            state.state.detail = "系统异常，请刷新重试或联系管理员";
                        }
                        PublicVar.PLFPGX_qysh_List.Remove(PLFPGX_qysh_list);
                    }
                    else
                    {
                        state.state.code = (int)RetCode.ErrOth;
                        state.state.detail = "已有进程正在处理";
                        // In the busy path, fs becomes the progress value stored by the request
                        // already running for this qysh, taken from the first matching entry.
                        fs = PublicVar.PLFPGX_qysh_List.Where(jy => jy.qysh == qysh).ToList()[0].progress;
                    }
                    // Success clears detail. A failure with no detail gets a generic retry
                    // message.
                    if (state.state.code == 200) state.state.detail = "";
                    else
                    {
                        if (string.IsNullOrEmpty(state.state.detail)) state.state.detail = "处理失败，请稍后再试";
                    }
                    // The final progress record and the end marker are written only when the
                    // caller supplied a progress id.
                    if (!string.IsNullOrEmpty(progress))
                    {
                        InterfaceModel.Progress.addProgress(progress, qysh, 1, 1, fs, 0, state.state.detail, null);
                        InterfaceModel.Progress.endProgress(progress, qysh, 1, state.state.detail, fs);
                    }
                    CompanyDeductionResult rtnObj1 = new CompanyDeductionResult();
                    rtnObj1.state = state.state;
                    rtnObj1.qysh = qysh;
                    rtnObj.data.qy.Add(rtnObj1);
                }
                return JsonConvert.SerializeObject(rtnObj);
            }
            catch (Exception exception)
            {
                LogHelper.WriteLine(exception.ToString());
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// The input passes through keymodel and is then Base64-decoded as UTF-8 JSON, which must
        /// contain qysh. The method returns a serialized state object in which code 200 means the
        /// send was accepted.
        /// </summary>
        public string sendYzm(string data)
        {
            try
            {
                LogHelper.WriteLine("sendYzm:" + data);

                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));

                // rtnObj is built by serializing an empty stateRtn, so the "state" node already
                // exists when it is indexed below.
                JObject rtnObj = JObject.Parse(JsonConvert.SerializeObject(new stateRtn()));
                JObject jb = JObject.Parse(data);
                string qysh = jb["qysh"].ToString();
                InterfaceModel.qytoken qy = InterfaceModel.tokenadmin.getqyxx(qysh);
                // A non-empty dzswj_cookie in the request takes priority. Otherwise the cookie
                // stored for qysh by tokenadmin is used.
                string DZSWJ_TGC = (jb["dzswj_cookie"] != null && jb["dzswj_cookie"].ToString() != "") ? jb["dzswj_cookie"].ToString() : qy.DZSWJ_TGC;
                if (string.IsNullOrEmpty(DZSWJ_TGC))
                {
                    rtnObj["state"]["detail"] = "dzswj_cookie未查找到";
                    rtnObj["state"]["code"] = 400;
                }
                else
                {
                    // The request body is a JSON object naming func "sendYzm" with the cookie as
                    // its only parameter. The reply is JSON with code, msg and data fields.
                    string rtn = Common.cntaxHttp.postTo2_0("http://127.0.0.1:61617/cq_etax_ex", "123", "{\"func\":\"sendYzm\",\"params\":{\"dzswj_cookie\":" + JsonConvert.ToString(DZSWJ_TGC) + "}}");
                    JObject jb1 = JObject.Parse(rtn);
                    // inner_code always carries the service's raw code, whether or not the call
                    // succeeded.
                    rtnObj["state"]["inner_code"] = jb1["code"].ToString();
                    // Code "10000" means the call went through. Its data is Base64 JSON, and that
                    // JSON's "data" array is copied out. The result is 200 only when the first
                    // element's value is "0", and 400 otherwise. Any other code copies msg into
                    // detail and returns 400.
                    if (jb1["code"].ToString() == "10000")
                    {
                        rtnObj["state"]["data"] = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(jb1["data"].ToString())))["data"];
                        if (rtnObj["state"]["data"][0]["value"].ToString() == "0") rtnObj["state"]["code"] = 200;
                        else rtnObj["state"]["code"] = 400;
                    }
                    else
                    {
                        rtnObj["state"]["detail"] = jb1["msg"].ToString();
                        rtnObj["state"]["code"] = 400;
                    }
                }
                return JsonConvert.SerializeObject(rtnObj);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                // data is reassigned only after decoding succeeds, so this logs either the decoded
                // JSON or the raw input, depending on where the failure occurred.
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Follows the same decode, cookie fallback and reply mapping as sendYzm. The input JSON
        /// must also contain yzm, which is sent to the service together with the cookie.
        /// </summary>
        public string validateYzm(string data)
        {
            try
            {
                LogHelper.WriteLine("validateYzm:" + data);

                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));

                JObject rtnObj = JObject.Parse(JsonConvert.SerializeObject(new stateRtn()));
                JObject jb = JObject.Parse(data);
                string qysh = jb["qysh"].ToString();
                // yzm is required, and if it is missing the ToString call throws and the catch
                // returns the generic error.
                string yzm = jb["yzm"].ToString();
                InterfaceModel.qytoken qy = InterfaceModel.tokenadmin.getqyxx(qysh);
                string DZSWJ_TGC = (jb["dzswj_cookie"] != null && jb["dzswj_cookie"].ToString() != "") ? jb["dzswj_cookie"].ToString() : qy.DZSWJ_TGC;
                if (string.IsNullOrEmpty(DZSWJ_TGC))
                {
                    rtnObj["state"]["detail"] = "dzswj_cookie未查找到";
                    rtnObj["state"]["code"] = 400;
                }
                else
                {
                    string rtn = Common.cntaxHttp.postTo2_0("http://127.0.0.1:61617/cq_etax_ex", "123", "{\"func\":\"validateYzm\",\"params\":{\"dzswj_cookie\":" + JsonConvert.ToString(DZSWJ_TGC) + ",\"yzm\":" + JsonConvert.ToString(yzm) + "}}");
                    JObject jb1 = JObject.Parse(rtn);
                    rtnObj["state"]["inner_code"] = jb1["code"].ToString();
                    if (jb1["code"].ToString() == "10000")
                    {
                        rtnObj["state"]["data"] = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(jb1["data"].ToString())))["data"];
                        if (rtnObj["state"]["data"][0]["value"].ToString() == "0") rtnObj["state"]["code"] = 200;
                        else rtnObj["state"]["code"] = 400;
                    }
                    else
                    {
                        rtnObj["state"]["detail"] = jb1["msg"].ToString();
                        rtnObj["state"]["code"] = 400;
                    }
                }
                return JsonConvert.SerializeObject(rtnObj);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// Maps gxzt codes "0" to "3" to display labels. Any other value, including null, maps to
        /// an empty string.
        /// </summary>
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
            }
            return "";
        }
        /// <summary>
        /// Derives a work-state code from three timestamps, checked in order of precedence. A
        /// signing time gives "3", otherwise a statistics completion time gives "2", otherwise a
        /// statistics request time gives "4", and otherwise the result is "1". For example, when
        /// only sqtjsj is set the result is "4". These are the codes PLFPGX_List branches on.
        /// </summary>
        public string workstate(string sqtjsj, string tjwcsj, string qrqmsj)
        {
            if (!string.IsNullOrEmpty(qrqmsj)) return "3";
            else
            {
                if (!string.IsNullOrEmpty(tjwcsj)) return "2";
                else if (!string.IsNullOrEmpty(sqtjsj)) return "4";
                else return "1";
            }
        }
        /// <summary>
        /// Derives the same codes from two flags. qmFlag "01" gives "3", and tjFlag "04", "06" or
        /// "01" gives "2". Everything else gives "1", so this overload never returns "4".
        /// </summary>
        public string workstate(string tjFlag, string qmFlag)
        {
            if (qmFlag == "01") return "3";
            else
            {
                if (tjFlag == "04" || tjFlag == "06" || tjFlag == "01") return "2";
                else return "1";
            }
        }

        /// <summary>
        /// Tries account login first and falls back to device login. It returns true if either one
        /// succeeds. errormsg, DZSWJ_TGC and isdevice are set through ref parameters, and dqbm is
        /// passed unchanged to both login calls.
        /// </summary>
        private bool loginTGC(findDeviceRtn findDeviceRtn, string qysh, string Etax_Id, string Etax_Pwd, string Equip_Pwd, ref string errormsg, ref string DZSWJ_TGC, ref bool isdevice , string dqbm = "1300")
        {
            string key = "";
            errormsg = "";
            DateTime date1 = default(DateTime), date2 = default(DateTime), date3 = default(DateTime);
            bool success = false;
            // The account path needs both Etax_Id and Etax_Pwd. If either is empty, the message
            // for unset credentials is kept and the device path is tried.
            if (!string.IsNullOrEmpty(Etax_Id) && !string.IsNullOrEmpty(Etax_Pwd))
            {
                success = InterfaceModel.tokenadmin.checkpwd(qysh, Etax_Id, Etax_Pwd, ref errormsg, dqbm);
                if (success)
                {
                    // After a successful check, the cookie is read from the token store entry for
                    // qysh, and isdevice is false.
                    InterfaceModel.qytoken qy = InterfaceModel.tokenadmin.getqyxx(qysh);
                    DZSWJ_TGC = qy.DZSWJ_TGC;
                    isdevice = false;
                }
            }
            else errormsg = "未设置电子税务局账号密码";

            if (!success)
            {
                // When the caller passes no device info, it is fetched with findDevice("").
                if(findDeviceRtn==null) findDeviceRtn = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(""));
                // Device login is attempted only when qysh matches the device's qysh and Equip_Pwd
                // is set. InitLogin writes the company name into findDeviceRtn.data.qymc, and the
                // key and dates it returns are discarded. DZSWJ_TGC is not changed on this path.
                if (!string.IsNullOrEmpty(qysh) && !string.IsNullOrEmpty(Equip_Pwd) && qysh == findDeviceRtn.data.qysh)
                {
                    string loginMsg = "";
                    success = JxPublicInterface.JxInterfaceChoose.InitLogin(findDeviceRtn.data.qysh, "", Equip_Pwd, out findDeviceRtn.data.qymc, out key, out date1, out date2, out date3, out loginMsg, "", dqbm);
                    if (success)
                    {
                        isdevice = true;
                        errormsg = "";
                    }
                    else
                    {
                        // The device login message is appended to the earlier account-path
                        // message, so both reasons are reported.
                        errormsg = errormsg + "," + loginMsg;
                    }
                }
                else
                {
                    // When the device matches but no device password was given, a note saying so
                    // is appended to the account-path message.
                    if (!string.IsNullOrEmpty(qysh) && string.IsNullOrEmpty(Equip_Pwd) && qysh == findDeviceRtn.data.qysh) errormsg = errormsg + "且未设置设备密码";
                }
            }
            return success;
        }
    }
}
