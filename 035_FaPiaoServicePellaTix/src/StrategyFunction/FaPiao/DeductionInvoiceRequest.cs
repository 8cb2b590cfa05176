/*
 * Accepts a JSON request, creates a progress record, returns its id at once, and then works on a
 * background task. The task logs in to the e-tax service if no token was supplied, pulls the
 * deductible invoice list in one-year windows and saves it. When asked, it also fetches and saves
 * each invoice's detail. Work is reported through a tree of progress objects: the top-level one
 * from the public entry point, with child steps added under ids such as 2, 4.1 and 4.2. Each step
 * helper sets error, errorcode and errormsg on its own progress and returns false; the caller then
 * closes that step and returns. The one request object is shared by every step, and its
 * dzswj_token is rewritten whenever a retry logs in again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;
using System.Threading.Tasks;
using FaPiaoService.PellaTix.InternalInterface.FPDK;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax;
using static FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax.DeductibleInvoices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.StrategyFunction.FaPiao
{
    /// <summary>
    /// Built from the caller's JSON by Newtonsoft: attributed members bind to the short JSON keys,
    /// while acnt and dzswj_token have no attribute and bind under their own names.
    /// </summary>
    class DeductionInvoiceRequest
    {
        [JsonProperty("qysh")]
        public string TaxpayerId = "";
        public string acnt = "";
        [JsonProperty("pwd")]
        public string Password = "";
        /// <summary>
        /// When supplied, the login step is skipped and this token is used directly; Login writes
        /// straight into this field on every retry, so later windows and detail calls reuse the
        /// newest token.
        /// </summary>
        public string dzswj_token = "";
        [JsonProperty("dqbm")]
        public string RegionCode = "";
        [JsonProperty("dkfplbDm")]
        public string DeductionInvoiceTypeCode = "";
        [JsonProperty("kjbz")]
        public string AccountingFlag = "";
        [JsonProperty("sqrqq")]
        public DateTime ApplyDateStart = DateTime.Now;

        /// <summary>
        /// The initializer bypasses the setter, so an end date missing from the JSON stays at the
        /// exact creation time rather than the end of that day.
        /// </summary>
        private DateTime sqrqz_ = DateTime.Now;
        [JsonProperty("sqrqz")]
        public DateTime ApplyDateEnd
        {
            get
            {
                return sqrqz_;
            }
            // Stretches a date to the last second of the same day, so a midnight value becomes
            // 23:59:59 and the whole final day falls inside the range; deserialization also goes
            // through this setter.
            set
            {
                sqrqz_ = value.Date.AddDays(1).AddSeconds(-1);
            }
        }
        /// <summary>
        /// Adds one step to the top-level total and turns on the temporary table and the whole
        /// detail phase.
        /// </summary>
        [JsonProperty("fpmx")]
        public bool IncludeDetail = false;

        /// <summary>
        /// Returns "10000" as soon as the task is started, not when the work ends; callers poll the
        /// progress id placed in respStr. Only a bad request or a failure to create the progress
        /// yields "49000" here; later failures appear on the progress objects.
        /// </summary>
        public static string get_DKFPXX(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            string ret = "10000";
            
            
            try
            {
                DeductionInvoiceRequest req = JsonConvert.DeserializeObject<DeductionInvoiceRequest>(reqStr);
                progress progress = progressAdmin.new_progress(out respStr);
                progress.proId = "1";
                // The total is two steps, plus one for details; the worker advances proNow once
                // after login and once after the list is saved.
                progress.proSum = progress.proSum + 1;
                progress.proSum = progress.proSum + 1;//申请时间
                if (req.IncludeDetail)
                {
                    progress.proSum = progress.proSum + 1;//详单
                }
                respStr = "{\"progress_id\":\"" + respStr + "\"}";


                // Any exception in the worker marks the top-level progress with "49000" and the
                // full exception text, and over() runs on both paths, so the record is always
                // closed even after an early return.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        get_DKFPXX(req, ref progress);
                    }
                    catch (Exception ex)
                    {
                        progress.error = true;
                        progress.errorcode = "49000";
                        progress.errormsg = ex.ToString();
                    }
                    progress.over();
                });
            }
            catch
            {
                errMsg = "参数错误";
                ret = "49000";
            }

            return ret;
        }

        /// <summary>
        /// Runs login, then the list download and save, then the optional detail phase, strictly in
        /// that order, because the detail phase reads invoice rows back from the table the save
        /// step fills. Any failed step closes only its own child progress and returns; the
        /// top-level progress is closed by the task.
        /// </summary>
        private static void get_DKFPXX(DeductionInvoiceRequest req, ref progress progress)
        {

            //登录
            string errorcode = "";
            progress _progress = new progress(progress.getSendid());
            {
                _progress.proId = "2";
                _progress.proSum = 1;
                progress.Add(_progress);
                if (string.IsNullOrEmpty(req.dzswj_token))
                {
                    string respStr;
                    string ret = HeBeiETaxExt.Invoke("{\"func\":\"login_etax\",\"params\":{\"nsrsbh\":" + JsonConvert.SerializeObject(req.TaxpayerId ?? "") + ",\"username\":" + JsonConvert.SerializeObject(req.acnt ?? "") + ",\"password\":" + JsonConvert.SerializeObject(req.Password) + "}}", out respStr, out _progress.errormsg);
                    if (ret == "10000")
                    {
                        JObject login_res = JObject.Parse(respStr);
                        // A "10000" result can still carry an empty cookie; then the service's msg
                        // and code are copied onto the step, and code "2" picks "49001" instead of
                        // "40001".
                        if (!string.IsNullOrEmpty(login_res["dzswj_cookie"].ToString()))
                            req.dzswj_token = login_res["dzswj_cookie"].ToString();
                        else
                        {
                            _progress.errormsg = login_res["msg"].ToString();
                            errorcode = login_res["code"].ToString();
                            _progress.error = true;
                            _progress.errorcode = "40001";
                            if (errorcode == "2")
                                _progress.errorcode = "49001";
                            _progress.over();
                            return;
                        }
                    }
                    else
                    {
                        _progress.error = true;
                        _progress.errorcode = "40001";
                        _progress.over();
                        return;
                    }
                }
                _progress.over();
            }

            //主表
            progress.proNow = progress.proNow + 1;
            {
                progress _progress_all = new progress(progress.getSendid());
                _progress_all.proId = "4.1";
                // Two units: one for downloading all windows and one for saving them.
                _progress_all.proSum = 2;
                progress.Add(_progress_all);
                {
                    progress _progress_nesestep = new progress(progress.getSendid());
                    _progress_nesestep.proId = "4.1.1";
                    _progress_nesestep.proSum = 1;
                    // Counts the same windows the loop below will fetch. With an end two years and
                    // five months after the start: 1, then 2 and 3 as start+1y and start+2y are
                    // before the end, then start+3y is not, giving 3. That matches two full-year
                    // calls plus the final partial call. An end before the start still gives 1.
                    while (req.ApplyDateStart.AddYears(_progress_nesestep.proSum) < req.ApplyDateEnd)
                    {
                        _progress_nesestep.proSum = _progress_nesestep.proSum + 1;
                    }
                    _progress_all.Add(_progress_nesestep);
                    List<dkxx_value> dkfp_all = new List<dkxx_value>();
                    var MinTime = req.ApplyDateStart;
                    // Each full window ends one second before the next begins, so no moment is
                    // fetched twice; the partial remainder is always fetched after the loop, up to
                    // the adjusted end.
                    for (; MinTime.AddYears(1) < req.ApplyDateEnd; MinTime = MinTime.AddYears(1))
                    {
                        if (!(getDKFP(ref dkfp_all, req, MinTime, MinTime.AddYears(1).AddSeconds(-1), ref _progress_nesestep)))
                        {
                            _progress_nesestep.over();
                            return;
                        }
                    }
                    if (!(getDKFP(ref dkfp_all, req, MinTime, req.ApplyDateEnd, ref _progress_nesestep)))
                    {
                        _progress_nesestep.over();
                        return;
                    }
                    _progress_nesestep.over();
                    // Keeps the downloaded list on the progress before it is saved, so it can be
                    // read even if the save then fails.
                    _progress_all.data = JToken.Parse(JsonConvert.SerializeObject(dkfp_all));//保存为正在下载前的缓存JSON
                    _progress_all.proNow = _progress_all.proNow + 1;
                    //保存到临时数据库
                    string tablename = "";
                    string sql = "";
                    SQLAdmin sQLAdmin = new SQLAdmin(req.TaxpayerId);
                    // WHERE 1=0 copies only the columns of dkxx_list into an empty table; the GUID
                    // without dashes makes the name unique for each run, so runs at the same time
                    // do not share it.
                    if (req.IncludeDetail)
                    {
                        tablename = "dkxx_list" + Guid.NewGuid().ToString().Replace("-", "");
                        sql = "CREATE TABLE " + tablename + " AS SELECT * FROM dkxx_list where 1=0";
                        sQLAdmin.query(sql);
                       
                    }
                    try
                    {
                    progress _progress_nesestep2 = new progress(progress.getSendid());
                    _progress_nesestep2.proId = "4.1.2";
                    _progress_nesestep2.proSum = 1;
                    _progress_all.Add(_progress_nesestep2);
                    if (!(saveDKFP(dkfp_all, req, ref _progress_nesestep2, tablename)))
                    {
                        _progress_nesestep2.over();
                        return;
                    }
                    _progress_nesestep2.over();
                    _progress_all.proNow = _progress_all.proNow + 1;
                    _progress_all.over();
                    progress.proNow = progress.proNow + 1;

                    //详单
                    {
                        if (req.IncludeDetail)
                        {
                            progress _progress_dk_mx = new progress(progress.getSendid());
                            _progress_dk_mx.proId = "4.2";
                            _progress_dk_mx.proSum = 4;
                            progress.Add(_progress_dk_mx);
                            // The left join keeps only invoices of this run that have no row in
                            // dkxx_detail yet, so details stored by an earlier run are not fetched
                            // again.
                            sql = @"SELECT dl.fpdm,dl.fphm,dl.sqxh,dl.sqzt,dl.dksquuid,dl.dkfplbmc,dl.dkfplbdm from " + tablename + @" dl
LEFT JOIN dkxx_detail on lzfpdm=dl.fpdm and lzfphm=dl.fphm
WHERE lzfphm ISNULL or lzfpdm ISNULL";
                            var dt = sQLAdmin.query(sql);
                            _progress_dk_mx.proNow = _progress_dk_mx.proNow + 1;
                            progress _progress_dk__nesestep1 = new progress(progress.getSendid());
                            _progress_dk__nesestep1.proId = "4.2.1";
                            // Rows that getDKFPMX skips return before advancing proNow, so this
                            // step can close with proNow below this count.
                            _progress_dk__nesestep1.proSum = dt.Rows.Count;
                            _progress_dk_mx.Add(_progress_dk__nesestep1);
                            List<dkxx_detail> dkxx_details = new List<dkxx_detail>();
                            foreach (DataRow r in dt.Rows)
                            {
                                if (!getDKFPMX(ref dkxx_details, r, req, ref _progress_dk__nesestep1))
                                {
                                    _progress_dk__nesestep1.over();
                                    return;
                                }
                            }
                            _progress_dk__nesestep1.over();
                            _progress_dk_mx.proNow = _progress_dk_mx.proNow + 1;

                            progress _progress_dk__nesestep2 = new progress(progress.getSendid());
                            _progress_dk__nesestep2.proId = "4.2.2";
                            _progress_dk__nesestep2.proSum = 1;
                            _progress_dk_mx.Add(_progress_dk__nesestep2);
                            if (!saveDKFPMX(dkxx_details, req, ref _progress_dk__nesestep2))
                            {
                                _progress_dk__nesestep2.over();
                                return;
                            }
                            _progress_dk__nesestep2.over();
                            _progress_dk_mx.proNow = _progress_dk_mx.proNow + 1;



                            // Reads back every stored detail for this run's invoices, those just
                            // fetched and those found from earlier runs, so the result covers the
                            // whole list.
                            sql = @"select  dd.* from dkxx_detail dd
INNER JOIN " + tablename + " on dd.lzfpdm=fpdm and dd.lzfphm=fphm";
                            var dt_main = sQLAdmin.query(sql);
                            sql = @"select  dd.* from dkxx_detail_mx dd
INNER JOIN " + tablename + " dl on dd.fpdm=dl.fpdm and dd.fphm=dl.fphm";
                            var dt_mx = sQLAdmin.query(sql);

                            // The temporary table is dropped only after both reads, which depend
                            // on it.
                            sql = "DROP TABLE " + tablename;
                            sQLAdmin.query(sql);
                            tablename = "";


                            _progress_dk_mx.data = JObject.Parse("{\"main\":" + CommonBase.DataBase.DataTable_JSON.DTToString(dt_main) + ",\"mx\":" + CommonBase.DataBase.DataTable_JSON.DTToString(dt_mx) + "}");
                            _progress_dk_mx.proNow = _progress_dk_mx.proNow + 1;

                            _progress_dk_mx.over();
                            progress.proNow = progress.proNow + 1;
                        }
                    }
                    }
                    finally
                    {
                        if (!string.IsNullOrEmpty(tablename))
                            sQLAdmin.query("DROP TABLE " + tablename);
                    }
                }
            }
        }
        /// <summary>
        /// Fetches one date window and appends it to the running list; the list is passed by ref
        /// because Concat builds a new list that replaces the caller's. When the first call fails
        /// with the particular error code tested below, it logs in again and retries once. proNow
        /// advances whether the window succeeds or fails.
        /// </summary>
        private static bool getDKFP(ref List<dkxx_value> dkfp_all, DeductionInvoiceRequest req, DateTime begin, DateTime end, ref progress progress_dk)
        {
            string errCode = "";
            DeductionList dkxx_main = new DeductionList();
            bool success = false;
            string errmsg = "";

            success = DeductibleInvoices.dkxx_list(req.TaxpayerId, req.dzswj_token, begin, end, out errCode, out dkxx_main, req.AccountingFlag, req.DeductionInvoiceTypeCode);
            if (!success)
            {
                if (errCode == "解析异常")
                {
                    // Login writes straight into req.dzswj_token and clears it first, so a failed
                    // re-login leaves the token empty; errCode then holds the login error message.
                    if (Login(req.TaxpayerId, req.acnt, req.Password, out req.dzswj_token, ref errCode))
                        success = DeductibleInvoices.dkxx_list(req.TaxpayerId, req.dzswj_token, begin, end, out errCode, out dkxx_main, req.AccountingFlag, req.DeductionInvoiceTypeCode);
                }
            }
            if (!success)
            {
                progress_dk.error = true;
                progress_dk.errormsg = errCode;
                progress_dk.errorcode = "41101";
            }
            else
            {
                dkfp_all = dkfp_all.Concat(dkxx_main.value).ToList();
            }
            progress_dk.proNow = progress_dk.proNow + 1;
            return success;
        }
        /// <summary>
        /// The save routine writes its error text directly into the step's errormsg through the out
        /// argument.
        /// </summary>
        private static bool saveDKFP(List<dkxx_value> dkfp_all, DeductionInvoiceRequest req, ref progress progress, string tablename = "")
        {
            bool success = false;
            success = DeductibleInvoices.dkxx_list_save(req.TaxpayerId,out progress.errormsg, dkfp_all, tablename);
            if (!success)
            {
                progress.error = true;
                progress.errorcode = "41201";
            }
            return success;

        }
        /// <summary>
        /// Returns true without calling the service for rows with neither code nor number and for
        /// type "09", so the caller's loop goes on to the next row.
        /// </summary>
        private static bool getDKFPMX(ref List<dkxx_detail> dkxx_details, DataRow r, DeductionInvoiceRequest req, ref progress progress_dk)
        {
            string errCode = "";
            string errmsg = "";
            if (string.IsNullOrEmpty(r["fpdm"].ToString()) && string.IsNullOrEmpty(r["fphm"].ToString()))
            {
                return true;
            }
            if (r["dkfplbdm"].ToString() == "09")//其他发票详情无法获取
            {
                return true;
            }
            dkxx_detail dkxx_detail;
            bool success = DeductibleInvoices.dkxx_Detail(req.TaxpayerId, req.dzswj_token,
                r["dksquuid"].ToString(),
                out errmsg,
                out dkxx_detail,
                r["dkfplbmc"].ToString(),
                r["sqxh"].ToString(),
                r["sqzt"].ToString(),
                r["dkfplbdm"].ToString(),
                r["fpdm"].ToString(),
                r["fphm"].ToString());
            if (!success)
            {
                if (errmsg == "解析异常")
                {
                    // The retry follows the same rule as getDKFP: one fresh login through Login,
                    // then a single repeat of the same call.
                    if (Login(req.TaxpayerId, req.acnt, req.Password, out req.dzswj_token, ref errmsg))
                        success = DeductibleInvoices.dkxx_Detail(req.TaxpayerId, req.dzswj_token,
                            r["dksquuid"].ToString(),
                            out errmsg,
                            out dkxx_detail,
                            r["dkfplbmc"].ToString(),
                            r["sqxh"].ToString(),
                            r["sqzt"].ToString(),
                            r["dkfplbdm"].ToString(),
                            r["fpdm"].ToString(),
                            r["fphm"].ToString());
                }
            }
            if (!success)
            {
                progress_dk.error = true;
                progress_dk.errormsg = errmsg;
                progress_dk.errorcode = "42101";
            }
            else
            {
                // The status from the list row replaces the one in the fetched detail before it is
                // stored.
                dkxx_detail.value.sqzt = r["sqzt"].ToString();
                dkxx_details.Add(dkxx_detail);
            }
            progress_dk.proNow = progress_dk.proNow + 1;
            return success;

        }
        private static bool saveDKFPMX(List<dkxx_detail> dkfp_all, DeductionInvoiceRequest req, ref progress progress)
        {
            bool success = false;
            success = DeductibleInvoices.dkxx_Detail_save(req.TaxpayerId, out progress.errormsg,dkfp_all);
            if (!success)
            {
                progress.error = true;
                progress.errorcode = "42201";
            }
            return success;

        }
        /// <summary>
        /// Unlike the first login step, this request adds "real":"true". On any result other than
        /// "10000" it returns false with the token left empty and errormsg set by Invoke.
        /// </summary>
        private static bool Login(string qysh,string acnt,string pwd, out string dzswj_token, ref string errormsg)
        {
            dzswj_token = "";
            string respStr;
            string ret = HeBeiETaxExt.Invoke("{\"func\":\"login_etax\",\"params\":{\"nsrsbh\":" + JsonConvert.SerializeObject(qysh ?? "") + ",\"username\":" + JsonConvert.SerializeObject(acnt ?? "") + ",\"password\":" + JsonConvert.SerializeObject(pwd) + ",\"real\":\"true\"}}", out respStr, out errormsg);
            if (ret == "10000")
            {
                JObject login_res = JObject.Parse(respStr);
                dzswj_token = login_res["dzswj_cookie"].ToString();
                return true;
            }
            return false;
        }
    }
}
