/*
 * Accepts a JSON request for a taxpayer's incoming invoices, starts the work on a background task
 * and returns a progress id at once. The worker logs in, then runs numbered steps: 7, 8, 9 and
 * optionally 10 for the list queries, and 11 for the month-by-month statistics. Each step pages
 * through a remote query, merges the pages into one DataTable and writes it to the taxpayer's
 * local database. When details are requested, each step also copies its rows into a uniquely named
 * scratch table, fetches the missing per-invoice details and then drops that table. Every step
 * adds a child to a tree of progress objects; their proSum and proNow counters, data and error
 * fields are how results and failures reach the caller, while the request object carries the step
 * flags and the current month through the run.
 */
using System;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.DataBase;
using FaPiaoService.PellaTix.InternalInterface;
using FaPiaoService.PellaTix.InternalInterface.FPDK;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using FaPiaoService.PellaTix.ExternalInterface.HuBei.DeductionQuery;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase;
using FaPiaoService.PellaTix.StrategyFunction.FaPiao;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.StrategyFunction.FaPiaoProgress
{
    /// <summary>
    /// 请求
    /// </summary>
    class JxInvoiceRequest
    {
        /// <summary>
        /// 统计月份止
        /// </summary>
        [JsonProperty("ssqz")]
        public DateTime PeriodEnd
        {
            get { return ssqz_; }
            // On deserialization this stores the end of the month that starts at the given value,
            // which is one month later minus one second. A value at midnight on the first of a
            // month therefore becomes that month's last second. A value that is not at a month
            // start is shifted the same way, not snapped. The DateTime.Now default in ssqz_ never
            // passes through this setter.
            set { ssqz_ = value.AddMonths(1).AddSeconds(-1); }
        }

        [JsonProperty("qysh")]
        public string TaxpayerId = "";
        /// <summary>
        /// Has no JsonProperty attribute, so Json.NET fills it from a JSON member of the same name;
        /// together with Password it enables the password login attempt.
        /// </summary>
        public string acnt = "";
        [JsonProperty("pwd")]
        public string Password = "";
        [JsonProperty("dqbm")]
        public string RegionCode = "";
        /// <summary>
        /// Sent as the device login password, which is tried only when neither a stored token nor
        /// the password login produced one.
        /// </summary>
        public string devicepwd = "";
        private DateTime ssqz_ = DateTime.Now;
        /// <summary>
        /// Start of the range for the month-by-month statistics of step 11; the month loop starts
        /// its cursor here.
        /// </summary>
        [JsonProperty("ssqq")]
        public DateTime PeriodStart = DateTime.Now;
        /// <summary>
        /// Pivot date: a PeriodEnd after it turns on the list steps 7 to 10, and a PeriodStart
        /// before it turns on step 11. Step 7's query date range also ends at the last second of
        /// this month.
        /// </summary>
        [JsonProperty("ssq")]
        public DateTime Period = DateTime.Now;
        /// <summary>
        /// Invoice source filter, passed unchanged to every list query and used to choose the
        /// fplx_dm filter for cached statistics; get_FPXX_mx turns "-1" into "2" for detail
        /// requests.
        /// </summary>
        public string fply = "";
        /// <summary>
        /// Empty means the enterprise archive is checked first, "1" runs the refund step directly,
        /// and any other value skips it.
        /// </summary>
        [JsonProperty("tsgx")]
        public string SpecialRecognition = "";
        /// <summary>
        /// 企业登录令牌
        /// </summary>
        private string token = "";
        /// <summary>
        /// 明细获取
        /// </summary>
        [JsonProperty("fpmx")]
        public bool WithDetails = false;

        /// <summary>
        /// Set in get_JXGX from the dates. Both flags are private, so Json.NET leaves them false
        /// and the request JSON cannot set them.
        /// </summary>
        private bool have_dq = false;
        private bool have_wq = false;
        /// <summary>
        /// 统计月份——循环统计中的值
        /// </summary>
        private DateTime tjyf = DateTime.Now;
        /// <summary>
        /// 获取缓存基础信息
        /// </summary>
        public string real = "0";
        /// <summary>
        /// Cache rows for months fetched live in step 11, written once the step's rows are stored.
        /// </summary>
        private List<DataTable> weiqi_pending = new List<DataTable>();

        /// <summary>
        /// 进项获取
        /// </summary>
        /// <param name="reqStr">请求格式见接口定义</param>
        /// <param name="respStr">响应格式见接口定义</param>
        /// <param name="errMsg">错误提示</param>
        /// <returns>错误码</returns>
        public static string get_JXGX(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            string errCode;
            try
            {
                // A parse failure, or any exception before the task is started, lands in the catch
                // below and yields 510000; nothing runs in the background then.
                JxInvoiceRequest req = JsonConvert.DeserializeObject<JxInvoiceRequest>(reqStr);
                // new_progress hands back the new progress id through respStr; it is wrapped into
                // the response JSON further down.
                progress progress = progressAdmin.new_progress(out respStr);
                progress.proId = "1";
                // proSum counts top-level steps: one for login here, three for steps 7 to 9 and
                // one for step 10 when the list range is active, and one for step 11. With
                // everything enabled and SpecialRecognition empty, this adds six; the worker
                // raises proNow once per finished step.
                progress.proSum++;
                //判断是否需要单票统计或汇总统计
                if (req.Period < req.PeriodEnd)
                {
                    req.have_dq = true;
                    progress.proSum += 3;
                    // This test must match the one the worker uses before step 10, or the total
                    // and completed counts would disagree.
                    if (req.SpecialRecognition == "1" || string.IsNullOrEmpty(req.SpecialRecognition))
                        progress.proSum += 1;
                }
                if (req.Period > req.PeriodStart)
                {
                    req.have_wq = true;
                    progress.proSum += 1;
                }
                // The response carries only the id; results arrive later on the progress object
                // and its children.
                respStr = "{\"progress_id\":\"" + respStr + "\"}";
                //开启线程跑
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Runs on a thread-pool task. An early return inside, after a failed login
                        // or a failed step, still reaches over() below, with the failing child
                        // marking the error.
                        get_JXGX(req, ref progress);
                    }
                    catch (Exception e)
                    {
                        // Any unhandled exception marks the whole progress with 500000 and the
                        // full exception text, and the same text is written to the YGetJXFPXX log.
                        progress.error = true;
                        progress.errorcode = "500000";
                        progress.errormsg = e.ToString();
                        LogHelper.Log(LogFileName, e.ToString());
                    }
                    // Reached after success, after an early return and after a caught exception,
                    // so the top progress is always closed.
                    progress.over();
                });
               
                // Returned as soon as the task is queued, whatever the task later does.
                errCode = "10000";
            }
            catch (Exception ex)
            {
                errMsg = "获取进项发票服务下单异常:" + ex.Message;
                errCode = "510000";
            }
            return errCode;
        }
        /// <summary>
        /// Log name shared by the worker's exception handler and by fpxz_fpcx's logging of
        /// responses that fail to parse.
        /// </summary>
        private static string LogFileName = "YGetJXFPXX";

        /// <summary>
        /// 获取进项――执行
        /// </summary>
        private static void get_JXGX(JxInvoiceRequest req, ref FaPiaoService.PellaTix.InternalInterface.ProgressAdmin.progress progress)
        {
            // Holds only the password login's response code, which is used to build the child
            // error code.
            string errCode = "";
            #region 进度：1.用户登录
            // Child 3 tracks login and is closed only on success; on failure it is left open with
            // error set.
            progress progress1 = new progress(progress.getSendid());
            progress1.proId = "3";
            progress1.proSum = 1;
            progress.Add(progress1);
            //获取原令牌
            if (string.IsNullOrEmpty(req.token))
            {
                // token is private and never filled by Json.NET, so this stored-token lookup runs
                // on every request.
                req.token = QyxxManager.GetFpdkToken(req.TaxpayerId);
            }
            //密码登录
            if (string.IsNullOrEmpty(req.token))
            {
                if (!string.IsNullOrEmpty(req.acnt) && !string.IsNullOrEmpty(req.Password))
                {
                    string respStr;
                    // Only the password goes through JsonConvert.SerializeObject, which quotes and
                    // escapes it; the other values are placed inside quotes as they are. Error
                    // text from the call is written straight into the login child's errormsg.
                    string ret = HeBeiETaxExt.Invoke("{\"func\":\"login_fpdk\",\"params\":{\"nsrsbh\":\"" + req.TaxpayerId + "\",\"username\":\"" + req.acnt + "\",\"password\":" + JsonConvert.SerializeObject(req.Password) + "}}", out respStr, out progress1.errormsg);
                    if (ret == "10000")
                    {
                        JObject resp = JObject.Parse(respStr);
                        errCode = resp["code"].ToString();
                        // A token is taken only when code is "0" and the token is non-empty.
                        // Otherwise the remote message is kept and the error code is 51101
                        // followed by the remote code, so a remote code 3 gives 511013.
                        if (errCode == "0" && !string.IsNullOrEmpty(resp["token"].ToString()))
                            req.token = resp["token"].ToString();
                        else
                        {
                            progress1.errormsg = resp["msg"].ToString();
                            progress1.errorcode = "51101" + errCode;
                        }
                    }
                }
            }
            //设备登录
            if (string.IsNullOrEmpty(req.token))
            {
                // Device login is the last fallback and runs only when the earlier attempts left
                // no token.
                if (!string.IsNullOrEmpty(req.devicepwd))
                {
                    string respStr;
                    string ret = FpdkExt.Invoke("{\"func\":\"login\",\"params\":{\"cert\":" + JsonConvert.SerializeObject(req.TaxpayerId ?? "") + ",\"dqbm\":" + JsonConvert.SerializeObject(req.RegionCode ?? "") + ",\"password\":" + JsonConvert.SerializeObject(req.devicepwd) + "}}", out respStr, out progress1.errormsg);
                    if (ret == "10000")
                    {
                        JObject resp = JObject.Parse(respStr);
                        if (resp["code"].ToString() == "0" && !string.IsNullOrEmpty(resp["token"].ToString()))
                            req.token = resp["token"].ToString();
                        else
                        {
                            progress1.errormsg = resp["msg"].ToString();
                            progress1.errorcode = "51101" + resp["code"].ToString();
                        }
                    }
                }
            }
            //判断是否登录成功
            if (string.IsNullOrEmpty(req.token))
            {
                // The error text from the last attempt stays in place, and the background task's
                // closing over() then ends the whole progress.
                progress1.error = true;
                return;
            }
            else
            {
                // Error text from a failed earlier attempt is cleared once any of the three ways
                // succeeds.
                progress1.errormsg = "";
                progress1.errorcode = "";
                progress1.over();
            }
            progress.proNow++;
            #endregion

            #region 进度：2.查询抵扣勾选信息
            // Steps run in a fixed order and stop at the first failure, leaving later steps
            // unstarted and proNow short of proSum.
            if (req.have_dq)
            {
                #region 进度：2.1查询抵扣勾选信息
                // Steps 7 and 8 both fill fpdkgxcx with different rzzt values. get_JXGX_save
                // deletes a different part of that table for each, chosen by the length of gxsj,
                // before inserting.
                if (!get_JXGX("7", req, ref progress)) return;
                progress.proNow++;
                #endregion

                #region 进度：2.2查询作废发票,查询退票发票
                if (!get_JXGX("8", req, ref progress)) return;
                progress.proNow++;
                #endregion

                #region 进度：2.3查询不抵扣勾选信息
                if (!get_JXGX("9", req, ref progress)) return;
                progress.proNow++;
                #endregion
                #region 进度：2.4查询退税勾选信息
                if (req.SpecialRecognition == "1" || string.IsNullOrEmpty(req.SpecialRecognition))
                {
                    // Step 10 builds its own progress node here so the archive lookup can be
                    // counted on it. The node is then passed to get_JXGX as progress_main instead
                    // of letting that method create one.
                    FaPiaoService.PellaTix.InternalInterface.ProgressAdmin.progress progress2 = new progress(progress.getSendid());
                    progress2.proId = "10";
                    // One unit for the list, one for details when WithDetails is set, and one more
                    // for the archive lookup when SpecialRecognition is empty.
                    progress2.proSum = req.WithDetails ? 2 : 1;
                    if (string.IsNullOrEmpty(req.SpecialRecognition)) progress2.proSum++;
                    //将任务添加到进度集合
                    progress.Add(progress2);
                    if (string.IsNullOrEmpty(req.SpecialRecognition))
                    {
                        string respStr = "";
                        // qydaxx returns the raw archive response; only key1 equal to "200" counts
                        // as success here.
                        if (qydaxx(req, ref respStr, ref progress2.errormsg))
                        {
                            JObject resp = JObject.Parse(respStr);
                            if ((resp["key1"]).ToString() == "200")
                            {
                                // Any one of the three markers in key2 switches step 10 on. If
                                // none is found, SpecialRecognition stays empty, the refund list
                                // is not fetched, and the step is still counted as done.
                                if ((resp["key2"]).ToString().Contains("=WM="))
                                    req.SpecialRecognition = "1";
                                else if ((resp["key2"]).ToString().Contains("=WZF="))
                                    req.SpecialRecognition = "1";
                                else if ((resp["key2"]).ToString().Contains("=ZF="))
                                    req.SpecialRecognition = "1";
                            }
                            else
                            {
                                progress2.errormsg = "获取企业档案信息失败";
                                progress2.error = true;
                                progress2.errorcode = "511020";
                                return;
                            }
                        }
                        else
                        {
                            progress2.error = true;
                            progress2.errorcode = "511020";
                            progress2.errormsg = "获取企业档案信息失败";
                            return;
                        }
                        progress2.proNow++;
                    }
                    if (req.SpecialRecognition == "1")
                    {
                        // Passes progress2 so that the list and detail work are counted on this
                        // node rather than on a new child under progress.
                        if (!get_JXGX(progress2.proId, req, ref progress, progress2)) return;
                    }
                    progress2.over();
                    progress.proNow++;
                }
                #endregion
            }
            #endregion

            #region 进度：3.发票信息统计【选填】
            // Statistics step 11 runs after the list steps, and only when PeriodStart lies before
            // Period.
            if (req.have_wq)
            {
                #region 进度：3.1发票信息统计
                if (!get_JXGX("11", req, ref progress)) return;
                progress.proNow++;
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// 进项获取
        /// </summary>
        /// <param name="proId">分步骤进度</param>
        private static bool get_JXGX(string proId, JxInvoiceRequest req, ref FaPiaoService.PellaTix.InternalInterface.ProgressAdmin.progress progress, FaPiaoService.PellaTix.InternalInterface.ProgressAdmin.progress progress_main = null)
        {
            //临时表名
            string temp_table = func_name(proId) + Guid.NewGuid().ToString().Replace("-", "");
            string sql = "";
            //企业数据库
            SQLAdmin dbHelper = new SQLAdmin(req.TaxpayerId);
            //定义进度对象
            if (progress_main == null)
            {
                // A new child named by proId is created unless the caller supplied one, as step 10
                // does. Its proSum is 1 for the list, or 2 when details are wanted.
                progress_main = new progress(progress.getSendid());
                progress_main.proId = proId;
                progress_main.proSum = req.WithDetails ? 2 : 1;
                //将任务添加到进度集合
                progress.Add(progress_main);
            }
            #region 接口分步骤进度：1.获取后台数据
            //查询统计数据
            if (!get_JXGX_list(proId, req, ref progress_main, ref temp_table))
            {
                // On list failure this node is closed here, while the error itself sits on a
                // deeper child.
                progress_main.over();
                return false;
            }
            progress_main.proNow++;
            #endregion

            #region 接口分步骤进度：2.发票明细查询
            //发票明细查询
            if (req.WithDetails)
            {
                // Details are read from the scratch table that get_JXGX_save filled under
                // temp_table; fply is passed along so get_FPXX_mx can build the detail requests.
                if (!get_FPXX_mx(proId, temp_table, true, ref progress_main, req.TaxpayerId, req.RegionCode, req.fply))
                {
                    dbHelper.query("DROP TABLE " + temp_table);
                    return false;
                }
                progress_main.proNow++;
            }
            #endregion

            progress_main.over();
            return true;
        }

        /// <summary>
        /// Fetches and stores one step's list under a child named proId+".1" with two units:
        /// fetching (paged, or month by month for step 11) and saving. On success the merged rows
        /// are attached to that child as JSON data.
        /// </summary>
        private static bool get_JXGX_list(string proId, JxInvoiceRequest req, ref FaPiaoService.PellaTix.InternalInterface.ProgressAdmin.progress progress, ref string temp_table)
        {
            // Starts empty with the step's table name; the first page received replaces it with a
            // copy of that page's table.
            System.Data.DataTable dt_fp_all = new System.Data.DataTable();
            dt_fp_all.TableName = func_name(proId);

            //定义进度对象
            progress progress_list = new progress(progress.getSendid());
            progress_list.proId = proId + ".1";
            progress_list.proSum = 2;
            //将任务添加到进度集合
            progress.Add(progress_list);
            if (proId == "11")
            {
                if (!get_JXGX_list_month(ref dt_fp_all, req, proId, ref progress_list))
                    return false;
            }
            else
            {
                if (!get_JXGX_list_page(ref dt_fp_all, req, proId, ref progress_list))
                    return false;
            }
            progress_list.proNow++;
            if (!get_JXGX_save(ref dt_fp_all, req, proId, ref progress_list, ref temp_table)) return false;
            progress_list.proNow++;
            // Attaches every merged row, across all pages and months, as this child's data.
            progress_list.data = Newtonsoft.Json.Linq.JToken.Parse(FaPiaoService.PellaTix.CommonBase.DataBase.DataTable_JSON.DTToString(dt_fp_all));
            progress_list.over();
            return true;
        }

        /// <summary>
        /// Runs the paged fetch once per statistics month and appends all months into the same
        /// dt_fp_all.
        /// </summary>
        private static bool get_JXGX_list_month(ref DataTable dt_fp_all, JxInvoiceRequest req, string proId, ref progress progress_list)
        {
            //定义进度对象
            progress progress2 = new progress(progress_list.getSendid());
            progress2.proId = proId + ".1.1";
            progress2.proSum = 0;
            // proSum counts the months the loop below fetches: each ends within PeriodEnd and
            // starts before Period, giving the node its expected month count.
            while (req.PeriodStart.AddMonths(progress2.proSum + 1).AddSeconds(-1) <= req.PeriodEnd && req.PeriodStart.AddMonths(progress2.proSum) < req.Period)
            {
                progress2.proSum++;
            }
            //将任务添加到进度集合
            progress_list.Add(progress2);
            // tjyf is the shared cursor that get_JXGX_list_page and dkgxtj_lssq_fpqd_cx read for
            // the current month.
            req.tjyf = req.PeriodStart;
            // A month is fetched while it ends no later than PeriodEnd and starts before Period.
            // With PeriodStart at the first of a month and Period three months later, three months
            // are fetched and the month holding Period is not.
            while (req.tjyf.AddMonths(1).AddSeconds(-1) <= req.PeriodEnd && req.tjyf < req.Period)
            {
                if (get_JXGX_list_page(ref dt_fp_all, req, proId, ref progress2))
                {
                    req.tjyf = req.tjyf.AddMonths(1);
                }
                else
                {
                    // One failed month ends the loop. Months already merged stay in dt_fp_all, but
                    // nothing is saved, since the caller stops before get_JXGX_save.
                    progress2.over();
                    return false;
                }
                progress2.proNow++;
            }
            progress2.over();
            return true;
        }
        /// <summary>
        /// Fetches every page of one list query and merges the rows into dt_fp_all. For step 11 it
        /// first tries the local cache for the current tjyf and fply, and after a remote fetch it
        /// queues that month for the cache table.
        /// </summary>
        private static bool get_JXGX_list_page(ref DataTable dt_fp_all, JxInvoiceRequest req, string proId, ref progress progress)
        {
            //定义进度对象
            progress progress2 = new progress(progress.getSendid());
            if (proId == "11")
            {
                // Step 11 nodes are told apart by a month name rather than by proId, since one
                // node is made per month.
                progress2.proName = "正在分页获取" + req.tjyf.ToString("yyyy年-MM月") + "发票";
            }
            else
            {
                progress2.proId = proId + ".1.1";
            }

            //读取本地表
            if (proId == "11" && req.real == "0" &&
                getFPXX.read_local_table(ref dt_fp_all,
                    req.TaxpayerId,
                    "select * from dkgxtj_lssq_fpqd_cx_ls where tjyf='" + req.tjyf.ToString("yyyyMM") + "' and fply='" + (req.fply ?? "").Replace("'", "''") + "'",
                    func_name(proId),
                    "SELECT * FROM dkgxtj_lssq_fpqd_cx where tjyf='" + req.tjyf.ToString("yyyyMM") + "' " +
                        (req.fply == "-1" ? "" : (req.fply == "0" ? "and fplx_dm!='31' and fplx_dm!='32' and fplx_dm!='83' and fplx_dm!='008' and fplx_dm!='010'" : (req.fply == "1" ? "and fplx_dm in ('31','32','83')" : "and fplx_dm in ('008','010')")))
                        ))
            {
                // The cached path counts as a single finished page. It is taken only for step 11,
                // only when real is "0", and only if read_local_table reports success for this
                // month and source. The fplx_dm filter in the second query follows fply: none for
                // "-1", an exclusion list for "0", one inclusion list for "1" and another for
                // anything else.
                progress2.proSum = 1;
                //将任务添加到进度集合
                progress.Add(progress2);
            }
            else
            {
                string respStr = "";
                string reqStr = "";

                #region 第1次分页请求，得出进度条进度
                // Record total taken from the first response; it sizes the page loop.
                int numbs = 0;
                // page starts at 1 so that the first request always goes out; it is then replaced
                // by the real page count. The page index sent is i, counted from 0, with 100 rows
                // per page.
                for (int page = 1, pagNums = 100, i = 0; i < page; i++)
                {
                    if (seach(proId, req, i, pagNums, ref reqStr, ref respStr, ref progress2.errormsg))
                    {
                        JObject resp = JObject.Parse(respStr);
                        if ((resp["key1"]).ToString() == "200")
                        {
                            if (i == 0)
                            {
                                numbs = int.Parse(resp["key3"]["iTotalRecords"].ToString());
                                // Ceiling division: 250 records give 2 + 1 = 3 pages (i = 0, 1,
                                // 2). Zero records give 0 pages, so the loop ends after the first
                                // request and proSum is held at 1.
                                page = numbs / pagNums + (numbs % pagNums > 0 ? 1 : 0);
                                progress2.proSum = page == 0 ? 1 : page;
                                //将任务添加到进度集合
                                progress.Add(progress2);
                            }
                            // With no records, the response is not parsed into tables and
                            // dt_fp_all is left as it was.
                            if (numbs > 0)
                            {
                                System.Collections.Generic.List<System.Data.DataTable> dts = new System.Collections.Generic.List<System.Data.DataTable>();
                                // getDataTables parses the raw response using reqStr and the
                                // step's table name; dts[0] holds the page's rows.
                                if (pelteria_fpdk_x86.getDataTables(func_name(proId), reqStr, ref respStr, ref progress2.errormsg, ref dts))
                                {
                                    //拼接数据
                                    if (dt_fp_all.Rows.Count == 0)
                                        dt_fp_all = dts[0].Copy();
                                    else
                                    {
                                        // Later pages are copied by column name into the first
                                        // page's layout. Columns missing from a page stay DBNull,
                                        // and extra columns are dropped.
                                        foreach (System.Data.DataRow dr in dts[0].Rows)
                                        {
                                            System.Data.DataRow dt_row = dt_fp_all.NewRow();
                                            for (int idx = 0; idx < dt_fp_all.Columns.Count; idx++)
                                            {
                                                string c_n = dt_fp_all.Columns[idx].ColumnName;
                                                if (dr.Table.Columns.Contains(c_n))
                                                    dt_row[c_n] = dr[c_n];
                                            }
                                            dt_fp_all.Rows.Add(dt_row);
                                        }
                                    }
                                }
                                else
                                {
                                    progress2.error = true;
                                    progress2.errorcode = "511030";
                                    progress2.errormsg = progress.proName + "获取失败";
                                    progress2.over();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // The node is attached to its parent only on the first request, so a
                            // first-page failure still shows up in the tree; on later pages it is
                            // already attached.
                            if (i == 0)
                            {
                                //将任务添加到进度集合
                                progress.Add(progress2);
                            }
                            progress2.error = true;
                            progress2.errorcode = "511030";
                            progress2.errormsg = respStr;
                            progress2.over();
                            return false;
                        }
                    }
                    else
                    {
                        if (i == 0)
                        {
                            //将任务添加到进度集合
                            progress.Add(progress2);
                        }
                        progress2.error = true;
                        progress2.errorcode = "511030";
                        progress2.errormsg = progress.proName + "接口获取失败";
                        progress2.over();
                        return false;
                    }

                    progress2.proNow++;
                }
                #endregion

                //写入本地表
                if (proId == "11")
                {
                    // Queues a tjyf/fply row for dkgxtj_lssq_fpqd_cx_ls, the table the cache check
                    // above queries first. get_JXGX_save writes it once the step's rows are stored.
                    DataTable dt_weiqi = new DataTable("dkgxtj_lssq_fpqd_cx_ls");
                    dt_weiqi.Columns.Add("tjyf");
                    dt_weiqi.Columns.Add("fply");
                    DataRow dr = dt_weiqi.NewRow();
                    dr["tjyf"] = req.tjyf.ToString("yyyyMM");
                    dr["fply"] = req.fply;
                    dt_weiqi.Rows.Add(dr);
                    req.weiqi_pending.Add(dt_weiqi);
                }
            }

            progress2.over();
            return true;
        }
        /// <summary>
        /// Replaces the step's stored rows and, when details are wanted, copies them into a new
        /// scratch table; it uses two progress units, one for each part.
        /// </summary>
        private static bool get_JXGX_save(ref DataTable dt_fp_all, JxInvoiceRequest req, string proId, ref progress progress, ref string temp_table)
        {
            //定义进度对象
            progress progress2 = new progress(progress.getSendid());
            progress2.proId = proId + ".1.2";
            progress2.proSum = 2;
            //将任务添加到进度集合
            progress.Add(progress2);
            #region 进度：5.6数据入库
            SQLAdmin dbHelper = new SQLAdmin(req.TaxpayerId);
            // Step 11 only appends, since it covers chosen months, while the list steps clear old
            // rows first. Because fpdkgxcx is shared, step 7 removes rows whose gxsj is shorter
            // than 2 characters and step 8 removes those of length 2 or more.
            if (proId != "11")
            {
                if (dt_fp_all.TableName == "fpdkgxcx")
                    dbHelper.query("DELETE from " + dt_fp_all.TableName + " where " + (proId == "7" ? "length(gxsj)<2" : "length(gxsj)>1"));
                else
                    dbHelper.query("DELETE from " + dt_fp_all.TableName);
            }
            // Inserts into the table named by dt_fp_all.TableName; a false result fails the step
            // with 513001.
            if (!dbHelper.insert(dt_fp_all, 500))
            {
                progress2.error = true;
                progress2.errorcode = "513001";
                progress2.errormsg = "保存失败";
                progress2.over();
                return false;
            }
            foreach (DataTable dt_weiqi in req.weiqi_pending)
                dbHelper.insert(dt_weiqi, 500);
            #endregion
            progress2.proNow++;

            #region 进度：5.7动态创建发票明细表

            if (req.WithDetails)
            {
                // where 1=0 copies the columns of the step's table without any rows. The name is
                // func_name plus a hyphen-free Guid, for example fpdkgxcx followed by 32 hex
                // digits, so separate runs never share it; get_FPXX_mx drops it when done.
                string sql = "CREATE TABLE " + temp_table + " AS SELECT * FROM " + dt_fp_all.TableName + " where 1=0";
                dbHelper.query(sql);
                // Renaming the in-memory table sends the next insert to the scratch table, and the
                // new name stays on dt_fp_all for the caller.
                dt_fp_all.TableName = temp_table;
                if (!dbHelper.insert(dt_fp_all, 500))
                {
                    dbHelper.query("DROP TABLE " + temp_table);
                    progress2.error = true;
                    progress2.errorcode = "513001";
                    progress2.errormsg = "保存失败";
                    progress2.over();
                    return false;
                }
            }
            #endregion
            progress2.proNow++;
            progress2.over();
            return true;
        }

        /// <summary>
        /// Maps a step id to its local table. Steps 7 and 8 share one table, and an unknown id
        /// gives an empty name.
        /// </summary>
        private static string func_name(string proId)
        {
            switch (proId)
            {
                case ("7"):
                case ("8"):
                    return "fpdkgxcx";
                case ("9"):
                    return "fpbdkgxcx";
                case ("10"):
                    return "fptsgxcx";
                case ("11"):
                    return "dkgxtj_lssq_fpqd_cx";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Dispatches a step id to its remote query; steps 7 and 8 differ only in the rzzt value.
        /// Each query writes its request JSON into reqStr, which the caller later passes to
        /// getDataTables.
        /// </summary>
        private static bool seach(string proId, JxInvoiceRequest req, int page, int pagNums, ref string reqStr, ref string respStr, ref string errormsg)
        {
            switch (proId)
            {
                case "7":
                    return fpdkgxcx(req, page, pagNums, "0", ref reqStr, ref respStr, ref errormsg);
                case "8":
                    return fpdkgxcx(req, page, pagNums, "1", ref reqStr, ref respStr, ref errormsg);
                case "9":
                    return fpbdkgxcx(req, page, pagNums, ref reqStr, ref respStr, ref errormsg);
                case "10":
                    return fptsgxcx(req, page, pagNums, ref reqStr, ref respStr, ref errormsg);
                case "11":
                    return dkgxtj_lssq_fpqd_cx(req, page, pagNums, ref reqStr, ref respStr, ref errormsg);
                default:
                    errormsg = "不存在此进度方法";
                    return false;
            }
        }

        /// <summary>
        /// Attempt count for every remote call below. The loops return at the first "10000", so
        /// with a value of 1 each call is made once.
        /// </summary>
        private static int resetCount = 1;

        /// <summary>
        /// Fetches the enterprise archive for step 10's marker check. Success here means the call
        /// returned "10000", not that key1 was "200".
        /// </summary>
        private static bool qydaxx(JxInvoiceRequest req, ref string respStr, ref string errormsg)
        {
            //json字符串
            string reqStr = "{\"Cert\":\"" + req.TaxpayerId + "\",\"dqbm\":\"" + req.RegionCode + "\"}";
            for (int i = 0; i < resetCount; i++)
            {
                string ret = pelteria_fpdk.InvokeFun("{\"func\":\"qydaxx\",\"params\":" + reqStr + "}", out respStr, out errormsg);
                if (ret == "10000")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Page query for steps 7 and 8. With rzzt "0" (step 7) the date range ends on the last day
        /// of Period's month; with rzzt "1" (step 8) it ends today.
        /// </summary>
        private static bool fpdkgxcx(JxInvoiceRequest req, int page, int pagNums, string rzzt, ref string reqStr, ref string respStr, ref string errormsg)
        {
            string fpdm = "";
            string fphm = "";
            string xfsbh = "";
            string fplx = "-1";
            string glzt = "-1";
            string fpzt = "-1";
            string sjly = "-1";
            string lx = "-1";
            string rq_q = "2017-01-01";
            string rq_z = DateTime.Now.ToString("yyyy-MM-dd");
            if (rzzt == "0")
            {
                rq_z = req.Period.AddMonths(1).AddSeconds(-1).ToString("yyyy-MM-dd");
            }
            reqStr = "{\"Cert\":\"" + req.TaxpayerId + "\",\"dqbm\":\"" + req.RegionCode + "\",\"fpdm\":\"" + fpdm + "\",\"fphm\":\"" + fphm + "\",\"xfsbh\":\"" + xfsbh + "\",\"fplx\":\"" + fplx + "\",\"glzt\":\"" + glzt + "\",\"fpzt\":\"" + fpzt + "\",\"sjly\":\"" + sjly + "\",\"fply\":\"" + req.fply + "\",\"rq_q\":\"" + rq_q + "\",\"rq_z\":\"" + rq_z + "\",\"rzzt\":\"" + rzzt + "\",\"page\":\"" + page.ToString() + "\",\"pagNums\":\"" + pagNums.ToString() + "\"}";
            for (int i = 0; i < resetCount; i++)
            {
                string ret = pelteria_fpdk.InvokeFun("{\"func\":\"fpdkgxcx\",\"params\":" + reqStr + "}", out respStr, out errormsg);
                if (ret == "10000")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Page query for step 9, with rzzt fixed at "1" and the date range ending today.
        /// </summary>
        private static bool fpbdkgxcx(JxInvoiceRequest req, int page, int pagNums, ref string reqStr, ref string respStr, ref string errormsg)
        {
            string fpdm = "";
            string fphm = "";
            string xfsbh = "";
            string rzzt = "1";
            string fplx = "-1";
            string glzt = "-1";
            string sjly = "-1";
            string lx = "-1";
            string rq_q = "2017-01-01";
            string rq_z = DateTime.Now.ToString("yyyy-MM-dd");
            reqStr = "{\"Cert\":\"" + req.TaxpayerId + "\",\"dqbm\":\"" + req.RegionCode + "\",\"fpdm\":\"" + fpdm + "\",\"fphm\":\"" + fphm + "\",\"xfsbh\":\"" + xfsbh + "\",\"fplx\":\"" + fplx + "\",\"glzt\":\"" + glzt + "\",\"sjly\":\"" + sjly + "\",\"fply\":\"" + req.fply + "\",\"rq_q\":\"" + rq_q + "\",\"rq_z\":\"" + rq_z + "\",\"rzzt\":\"" + rzzt + "\",\"page\":\"" + page.ToString() + "\",\"pagNums\":\"" + pagNums.ToString() + "\"}";
            for (int i = 0; i < resetCount; i++)
            {
                string ret = pelteria_fpdk.InvokeFun("{\"func\":\"fpbdkgxcx\",\"params\":" + reqStr + "}", out respStr, out errormsg);
                if (ret == "10000")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Page query for step 10, with gxzt fixed at "1" and the date range ending today.
        /// </summary>
        private static bool fptsgxcx(JxInvoiceRequest req, int page, int pagNums, ref string reqStr, ref string respStr, ref string errormsg)
        {
            string fpdm = "";
            string fphm = "";
            string xfsbh = "";
            string gxzt = "1";
            string fplx = "-1";
            string glzt = "-1";
            string fpzt = "-1";
            string sjly = "-1";
            string lx = "-1";
            int isdb = 0;
            string rq_q = "2017-01-01";
            string rq_z = DateTime.Now.ToString("yyyy-MM-dd");
            reqStr = "{\"Cert\":\"" + req.TaxpayerId + "\",\"dqbm\":\"" + req.RegionCode + "\",\"fpdm\":\"" + fpdm + "\",\"fphm\":\"" + fphm + "\",\"xfsbh\":\"" + xfsbh + "\",\"gxzt\":\"" + gxzt + "\",\"fplx\":\"" + fplx + "\",\"glzt\":\"" + glzt + "\",\"fpzt\":\"" + fpzt + "\",\"fply\":\"" + req.fply + "\",\"xxly\":\"" + lx + "\",\"isdb\":\"" + isdb.ToString() + "\",\"rq_q\":\"" + rq_q + "\",\"rq_z\":\"" + rq_z + "\",\"page\":\"" + page.ToString() + "\",\"pagNums\":\"" + pagNums.ToString() + "\"}";
            for (int i = 0; i < resetCount; i++)
            {
                string ret = pelteria_fpdk.InvokeFun("{\"func\":\"fptsgxcx\",\"params\":" + reqStr + "}", out respStr, out errormsg);
                if (ret == "10000")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Page query for step 11. It reads the month from req.tjyf, so it depends on the cursor
        /// that get_JXGX_list_month sets.
        /// </summary>
        private static bool dkgxtj_lssq_fpqd_cx(JxInvoiceRequest req, int page, int pagNums, ref string reqStr, ref string respStr, ref string errormsg)
        {
            string tjyf = req.tjyf.ToString("yyyyMM");
            string fpdm = "";
            string fphm = "";
            string qrrzrq_q = "";
            string qrrzrq_z = "";
            string xfsbh = "";
            string xx = "0";
            string qt = "wq";
            string fplb = "01";
            string lx = "-1";
            reqStr = "{\"Cert\":\"" + req.TaxpayerId + "\",\"dqbm\":\"" + req.RegionCode + "\",\"tjyf\":\"" + tjyf + "\",\"fpdm\":\"" + fpdm + "\",\"fphm\":\"" + fphm + "\",\"qrrzrq_q\":\"" + qrrzrq_q + "\",\"qrrzrq_z\":\"" + qrrzrq_z + "\",\"xfsbh\":\"" + xfsbh + "\",\"fply\":\"" + req.fply + "\",\"qt\":\"" + qt + "\",\"fplb\":\"" + fplb + "\",\"fly\":\"" + lx + "\",\"page\":\"" + page.ToString() + "\",\"pagNums\":\"" + pagNums.ToString() + "\"}";
            for (int i = 0; i < resetCount; i++)
            {
                string ret = pelteria_fpdk.InvokeFun("{\"func\":\"dkgxtj_lssq_fpqd_cx\",\"params\":" + reqStr + "}", out respStr, out errormsg);
                if (ret == "10000")
                {
                    return true;
                }
            }
            return false;
        }

        #region 发票获取
        /// <summary>
        /// 进项明细获取――单个
        /// </summary>
        /// <param name="idcode"></param>
        /// <param name="temp_table"></param>
        /// <param name="fply">默认传入2</param>
        public static bool get_FPXX_mx(string idcode, string temp_table, bool jx, ref FaPiaoService.PellaTix.InternalInterface.ProgressAdmin.progress progress_main,string qysh,string dqbm,string fply)
        {
            // idcode names the progress nodes, temp_table holds the invoices to detail, and jx
            // picks sjlx in the request. An fply of "-1" becomes "2" before any request is built.
            if (fply == "-1") fply = "2";
            FaPiaoService.PellaTix.InternalInterface.ProgressAdmin.progress progress = new progress(progress_main.getSendid());
            progress.proId = idcode + ".2";
            // Four units: find the invoices, fetch their details, store them, and build the
            // result.
            progress.proSum = 4;
            //将任务添加到进度集合
            progress_main.Add(progress);
            #region 进度：1.获取发票信息
            //企业数据库
            SQLAdmin dbHelper = new SQLAdmin(qysh);
            //查询待获取明细的发票信息
            string sql = @"SELECT m.fpdm,m.fphm,m.fplx_dm,m.kprq from " + temp_table + " m" + @"
LEFT JOIN fpxz_fpcx d on d.fpdm=m.fpdm and d.fphm=m.fphm
WHERE (d.fphm ISNULL or d.fpdm ISNULL) AND fplx_dm!='03' AND fplx_dm!='15' 
UNION ALL
SELECT m.fpdm,m.fphm,m.fplx_dm,m.kprq from " + temp_table + " m" + @"
LEFT JOIN fpxz_fpcx_jdc d on d.fpdm=m.fpdm and d.fphm=m.fphm
WHERE (d.fphm ISNULL or d.fpdm ISNULL) AND fplx_dm='03'  
UNION ALL
SELECT m.fpdm,m.fphm,m.fplx_dm,m.kprq from " + temp_table + " m" + @"
LEFT JOIN fpxz_fpcx_esc d on d.fpdm=m.fpdm and d.fphm=m.fphm
WHERE (d.fphm ISNULL or d.fpdm ISNULL) AND fplx_dm='15' ";
            // Returns scratch-table invoices that have no row yet in the detail table for their
            // type: fpxz_fpcx for types other than '03' and '15', fpxz_fpcx_jdc for '03', and
            // fpxz_fpcx_esc for '15'. Invoices already stored are not requested again.
            DataTable dt = dbHelper.query(sql);
            progress.proNow++;
            #endregion

            #region 进度：2.进度条，真实明细
            //定义进度对象
            FaPiaoService.PellaTix.InternalInterface.ProgressAdmin.progress progress_fpxx = new progress(progress_main.getSendid());
            progress_fpxx.proId = idcode + ".2.1";
            // One unit per invoice; an empty result gives 0 and the loop is skipped.
            progress_fpxx.proSum = dt.Rows.Count;
            //将任务添加到进度集合
            progress.Add(progress_fpxx);
            // Buffers for the three main-record tables and the goods-line table; all four are
            // inserted after the loop.
            DataTable dt_operate = new DataTable();
            DataTable dt_operate_jdc = new DataTable();
            DataTable dt_operate_esc = new DataTable();
            DataTable dt_operate_hwxxs = new DataTable();
            foreach (DataRow row in dt.Rows)
            {
                string req_str = "";
                string res_str = "";
                //搜索
                if (!fpxz_fpcx(qysh, dqbm, fply, row["fplx_dm"].ToString(), jx, row["kprq"].ToString(), row["fpdm"].ToString(), row["fphm"].ToString(), ref req_str, ref res_str, ref progress_fpxx.errormsg))
                {
                    // The first failing invoice stops the whole detail step, and the records
                    // buffered so far are not inserted.
                    progress_fpxx.error = true;
                    progress_fpxx.errorcode = "511040";
                    progress_fpxx.errormsg = "明细获取失败";
                    progress_fpxx.over();
                    return false;
                }
                JObject res_obj = JObject.Parse(res_str);
                // A missing key1 is not treated as a failure; only a present value other than
                // "200" is. The message is key2, or the raw response when key2 is absent.
                if (res_obj["key1"] != null && res_obj["key1"].ToString() != "200")
                {
                    progress_fpxx.error = true;
                    progress_fpxx.errorcode = "511040";
                    progress_fpxx.errormsg = res_obj["key2"]?.ToString()??res_str;
                    progress_fpxx.over();
                    return false;
                }
                List<DataTable> dts = new List<DataTable>();
                // dts[0] holds the invoice's main record, and dts[1], when present, holds its
                // goods lines.
                if (pelteria_fpdk_x86.getDataTables("fpxz_fpcx", req_str, ref res_str, ref progress_fpxx.errormsg, ref dts))
                {
                    switch (row["fplx_dm"].ToString())
                    {
                        case "03":
                            // Each buffer takes its columns from the local table of the same name,
                            // queried with where 1=0, and takes that name so the insert targets
                            // it. This runs while the buffer has no rows, and rows are then copied
                            // in by matching column names.
                            if (dt_operate_jdc.Rows.Count == 0)
                            {
                                dt_operate_jdc = dbHelper.query("select * from " + dts[0].TableName + " where 1=0");
                                dt_operate_jdc.TableName = dts[0].TableName;
                            }

                            foreach (DataRow dr in dts[0].Rows)
                            {
                                DataRow dt_row = dt_operate_jdc.NewRow();
                                for (int i = 0; i < dt_operate_jdc.Columns.Count; i++)
                                {
                                    string c_n = dt_operate_jdc.Columns[i].ColumnName;
                                    if (dr.Table.Columns.Contains(c_n))
                                        dt_row[c_n] = dr[c_n];
                                }
                                dt_operate_jdc.Rows.Add(dt_row);
                            }
                            break;
                        case "15":
                            if (dt_operate_esc.Rows.Count == 0)
                            {
                                dt_operate_esc = dbHelper.query("select * from " + dts[0].TableName + " where 1=0");
                                dt_operate_esc.TableName = dts[0].TableName;
                            }

                            foreach (DataRow dr in dts[0].Rows)
                            {
                                DataRow dt_row = dt_operate_esc.NewRow();
                                for (int i = 0; i < dt_operate_esc.Columns.Count; i++)
                                {
                                    string c_n = dt_operate_esc.Columns[i].ColumnName;
                                    if (dr.Table.Columns.Contains(c_n))
                                        dt_row[c_n] = dr[c_n];
                                }
                                dt_operate_esc.Rows.Add(dt_row);
                            }
                            break;
                        default:
                            // Invoice types other than '03' and '15' go to the general buffer.
                            if (dt_operate.Rows.Count == 0)
                            {
                                dt_operate = dbHelper.query("select * from " + dts[0].TableName + " where 1=0");
                                dt_operate.TableName = dts[0].TableName;
                            }
                            foreach (DataRow dr in dts[0].Rows)
                            {
                                DataRow dt_row = dt_operate.NewRow();
                                for (int i = 0; i < dt_operate.Columns.Count; i++)
                                {
                                    string c_n = dt_operate.Columns[i].ColumnName;
                                    if (dr.Table.Columns.Contains(c_n))
                                        dt_row[c_n] = dr[c_n];
                                }
                                dt_operate.Rows.Add(dt_row);
                            }
                            break;
                    }
                    //发票货物
                    if (dts.Count > 1)
                    {
                        // Goods lines from every invoice type share this one buffer.
                        if (dt_operate_hwxxs.Rows.Count == 0)
                        {
                            dt_operate_hwxxs = dbHelper.query("select * from " + dts[1].TableName + " where 1=0");
                            dt_operate_hwxxs.TableName = dts[1].TableName;
                        }
                        foreach (DataRow dr in dts[1].Rows)
                        {
                            DataRow dt_row = dt_operate_hwxxs.NewRow();
                            for (int i = 0; i < dt_operate_hwxxs.Columns.Count; i++)
                            {
                                string c_n = dt_operate_hwxxs.Columns[i].ColumnName;
                                if (dr.Table.Columns.Contains(c_n))
                                    dt_row[c_n] = dr[c_n];
                            }
                            dt_operate_hwxxs.Rows.Add(dt_row);
                        }
                    }
                }
                else
                {
                    progress_fpxx.error = true;
                    progress_fpxx.errorcode = "511040";
                    progress_fpxx.errormsg = "明细解析失败";
                    progress_fpxx.over();
                    return false;
                }
                progress_fpxx.proNow++;
            }
            progress_fpxx.over();
            progress.proNow++;
            #endregion
            #region 进度：3.数据入库
            //定义进度对象
            FaPiaoService.PellaTix.InternalInterface.ProgressAdmin.progress progress_dbiner = new progress(progress_main.getSendid());
            progress_dbiner.proId = idcode + ".2.2";
            // One unit per buffer insert, in the order general, '03', '15', goods lines; a failure
            // leaves the earlier inserts in place.
            progress_dbiner.proSum = 4;
            //将任务添加到进度集合
            progress.Add(progress_dbiner);
            //发票主表
            if (!dbHelper.insert(dt_operate,500))
            {
                progress_dbiner.error = true;
                progress_dbiner.errorcode = "513001";
                progress_dbiner.errormsg = "保存失败";
                progress_dbiner.over();
                return false;
            }
            progress_dbiner.proNow++;
            //发票具体表
            if (!dbHelper.insert(dt_operate_jdc,500))
            {
                progress_dbiner.error = true;
                progress_dbiner.errorcode = "513001";
                progress_dbiner.errormsg = "保存失败";
                progress_dbiner.over();
                return false;
            }
            progress_dbiner.proNow++;
            if (!dbHelper.insert(dt_operate_esc,500))
            {
                progress_dbiner.error = true;
                progress_dbiner.errorcode = "513001";
                progress_dbiner.errormsg = "保存失败";
                progress_dbiner.over();
                return false;
            }
            progress_dbiner.proNow++;
            if (!dbHelper.insert(dt_operate_hwxxs,500))
            {
                progress_dbiner.error = true;
                progress_dbiner.errorcode = "513001";
                progress_dbiner.errormsg = "保存失败";
                progress_dbiner.over();
                return false;
            }
            progress_dbiner.proNow++;
            progress_dbiner.over();
            progress.proNow++;
            #endregion
            // The result joins the scratch table to each detail table, so it includes details
            // stored by earlier runs as well as those fetched now.
            sql = @"select  d.* from " + temp_table + @" m
INNER JOIN fpxz_fpcx d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            DataTable dt_fp = dbHelper.query(sql);
            sql = @"select  d.* from " + temp_table + @" m
INNER JOIN fpxz_fpcx_jdc d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            DataTable dt_jdcfp = dbHelper.query(sql);
            sql = @"select  d.* from " + temp_table + @" m
INNER JOIN fpxz_fpcx_esc d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            DataTable dt_escfp = dbHelper.query(sql);
            sql = @"select  d.* from " + temp_table + @" m
INNER JOIN fpxz_fpcx_hwxxs d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            DataTable dt_hwxxs = dbHelper.query(sql);
            // On success the scratch table is dropped here; on failure the caller drops it.
            sql = @"DROP TABLE " + temp_table;
            dbHelper.query(sql);
            // Result shape: fp.main and fp.mx hold general invoices and their goods lines, while
            // jdcfp and escfp hold the other two detail tables.
            progress.data = Newtonsoft.Json.Linq.JObject.Parse("{\"fp\":{\"main\":" + DataTable_JSON.DTToString(dt_fp) + ",\"mx\":" + DataTable_JSON.DTToString(dt_hwxxs) + "},\"jdcfp\":" + DataTable_JSON.DTToString(dt_jdcfp) + ",\"escfp\":" + DataTable_JSON.DTToString(dt_escfp) + "}");

            progress.proNow++;
            progress.over();
            return true;
        }

        /// <summary>
        /// Builds and sends one detail request; sjlx is "1" for incoming invoices and "2"
        /// otherwise. The local type code is mapped to the request's fplx, and for several types
        /// fply is overridden. Unmapped codes are sent unchanged.
        /// </summary>
        private static bool fpxz_fpcx(string qysh, string dqbm, string fply, string fplx, bool jx, string kprq, string fpdm, string fphm, ref string reqStr, ref string res_data, ref string errormsg)
        {
            string sjlx = jx ? "1" : "2";
            int result;
            // int.TryParse accepts codes such as "008" and "010", so only non-numeric names are
            // converted with InvoiceQueryBase.get_fplx_dm.
            if (!int.TryParse(fplx, out result))
                fplx = InvoiceQueryBase.get_fplx_dm(fplx);
            switch (fplx)
            {
                case "01":
                    fplx = "1";
                    fply = "0";
                    break;
                case "03":
                    fplx = "2";
                    break;
                case "04":
                    fplx = "3";
                    fply = "0";
                    break;
                case "008":
                    fplx = "7";
                    fply = "2";
                    break;
                case "31":
                    fplx = "7";
                    fply = "1";
                    break;
                case "08":
                    fplx = "7";
                    fply = "0";
                    break;
                case "010":
                    fplx = "4";
                    fply = "2";
                    break;
                case "32":
                    fplx = "4";
                    fply = "1";
                    break;
                case "10":
                    fplx = "4";
                    fply = "0";
                    break;
                case "11":
                    fplx = "5";
                    break;
                case "15":
                    fplx = "6";
                    break;
                case "14":
                case "83":
                    fplx = "8";
                    break;
            }
            // When fpdm holds one of these two labels instead of a code, the real number sits in
            // fphm. Its first 12 characters become fpdm and the rest become fphm, so a
            // 20-character value splits into 12 and 8. fphm must have at least 12 characters here.
            if (fpdm.Contains("全电发票") || fpdm.Contains("数电票"))
            {
                fpdm = fphm.Substring(0, 12);
                fphm = fphm.Substring(12, fphm.Length - 12);
            }
            reqStr = "{\"Cert\":\"" + qysh + "\",\"dqbm\":\"" + dqbm + "\",\"kprq\":\"" + kprq + "\",\"sjlx\":\"" + sjlx + "\",\"fplx\":\"" + fplx + "\",\"fply\":\"" + fply + "\",\"fpdm\":\"" + fpdm + "\",\"fphm\":\"" + fphm + "\"}";
            for (int i = 0; i < resetCount; i++)
            {
                string ret = pelteria_fpdk.InvokeFun("{\"func\":\"fpxz_fpcx\",\"params\":" + reqStr + "}", out res_data, out errormsg);
                if (ret == "10000")
                {
                    try
                    {
                        // A "10000" result counts only if res_data parses as JSON. Otherwise the
                        // text is logged and the next attempt, if any, is made.
                        JObject resp = JObject.Parse(res_data);
                        return true;
                    }
                    catch
                    {
                        LogHelper.Log(LogFileName, res_data);
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
