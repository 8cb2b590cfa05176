/*
 * Accepts a JSON request, creates a progress record and returns its id at once, then on a
 * background task does the real work. That work logs in to the e-tax portal if no token was given
 * and downloads deductible invoices in one-year windows. It saves them to the company's local
 * database and, when fpmx is set, fetches and saves details for invoices lacking them and
 * publishes the result as JSON. Each stage adds a child progress node under the top-level one, so
 * a caller polling the id sees nested proId, proNow and proSum counters. Any failure sets the
 * error fields on the innermost node and ends the run. The req object is shared by every step, and
 * its dzswj_token is replaced whenever a retry logs in again.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FaPiaoService.PellaTix.StrategyFunction.FaPiaoProgress
{
    /// <summary>
    /// 抵扣发票下载
    /// </summary>
    class YGetDKFPXX
    {
        /// <summary>
        /// 企业税号
        /// </summary>
        public string qysh = "";
        /// <summary>
        /// 电子税务局登录名
        /// </summary>
        public string acnt = "";
        /// <summary>
        /// 电子税务局登录密码
        /// </summary>
        public string pwd = "";
        /// <summary>
        /// 电子税务局token
        /// </summary>
        public string dzswj_token = "";
        /// <summary>
        /// 地区编码
        /// </summary>
        public string dqbm = "";

        /// <summary>
        /// 发票类别-抵扣类型
        /// 01:增值税发票、02:普通发票、03:通用机打发票、08:通行费发票、09:出口发票、10:机动车销售发票、11:二手车发票、12:旅客运输电子客票行程单、15:电子发票、16:电子专票
        /// </summary>
        public string dkfplbDm = "";

        /// <summary>
        /// 开具标志：1:正票 2:负票
        /// </summary>
        public string kjbz = "";

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime sqrqq = DateTime.Now;
        /// <summary>
        /// 终止日期
        /// </summary>
        public DateTime sqrqz
        {
            get
            {
                return sqrqz_;
            }
            set
            {
                // Moves the stored value to the last second of the given day, so a midnight end
                // date such as 2023-03-31 00:00:00 becomes 2023-03-31 23:59:59 and the whole last
                // day is inside the range.
                sqrqz_ = value.Date.AddDays(1).AddSeconds(-1);
            }
        }
        /// <summary>
        /// If the request JSON has no sqrqz, the setter never runs and the end stays at
        /// construction time without the end-of-day shift.
        /// </summary>
        private DateTime sqrqz_ = DateTime.Now;

        /// <summary>
        /// 是否获取发票明细，导出excel用
        /// </summary>
        public bool fpmx = false;

        /// <summary>
        /// Returns the success code as soon as the task is started, not when the download ends,
        /// with respStr holding the id to poll. Only failures before the task starts, such as bad
        /// JSON, reach the catch and return 500000.
        /// </summary>
        public static string get_DKFPXX(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            try
            {
                YGetDKFPXX req = JsonConvert.DeserializeObject<YGetDKFPXX>(reqStr);
                // new_progress writes the new id into respStr, which is then wrapped as
                // {"progress_id": ...} below.
                InternalInterface.ProgressAdmin.progress progress = InternalInterface.ProgressAdmin.progressAdmin.new_progress(out respStr);
                progress.proId = "1";
                // proSum counts the top-level stages: login, then download plus save, plus one
                // more for details when fpmx is set. The worker increments proNow once as each
                // stage finishes.
                progress.proSum++;
                progress.proSum++;
                if (req.fpmx)
                {
                    progress.proSum++;
                }

                respStr = "{\"progress_id\":\"" + respStr + "\"}";

                // Any exception escaping the worker is recorded on the top-level node, and over()
                // is called on both the normal and the exception path.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        get_DKFPXX(req, ref progress);
                    }
                    catch (Exception ex)
                    {
                        progress.error = true;
                        progress.errorcode = "500000";
                        progress.errormsg = ex.ToString();
                    }
                    progress.over();
                });

                return Base.Result.T10000;
            }
            catch
            {
                errMsg = "参数错误";
                return "500000";
            }
        }

        /// <summary>
        /// Runs the stages in order: login, download, save, then optional details. Each failing
        /// step returns early, leaving proNow below proSum, and the caller still closes the
        /// top-level node.
        /// </summary>
        private static void get_DKFPXX(YGetDKFPXX req, ref InternalInterface.ProgressAdmin.progress progress)
        {
            string count_str = "";
            InternalInterface.ProgressAdmin.progress progress_name = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
            progress_name.proId = "2";
            progress_name.proSum = 1;
            progress.Add(progress_name);
            //登录
            if (String.IsNullOrEmpty(req.dzswj_token))
            {
                string respStr;
                // Each value goes through JsonConvert.SerializeObject so it is inserted as a
                // quoted, escaped JSON string. The call's error text lands directly in
                // progress_name.errormsg.
                if (InternalInterface.FPDK.HeBeiETaxExt.Invoke("{\"func\":\"login_etax\",\"params\":{\"nsrsbh\":" + JsonConvert.SerializeObject(req.qysh) + ",\"username\":" + JsonConvert.SerializeObject(req.acnt) + ",\"password\":" + JsonConvert.SerializeObject(req.pwd) + "}}", out respStr, out progress_name.errormsg) == Base.Result.T10000)
                {
                    JObject obj_login1 = JObject.Parse(respStr);
                    // An empty dzswj_cookie means the portal refused the login. The portal's code
                    // is appended to 51201, so code 2 gives 512012.
                    if (!String.IsNullOrEmpty(obj_login1["dzswj_cookie"].ToString()))
                        req.dzswj_token = obj_login1["dzswj_cookie"].ToString();
                    else
                    {
                        progress_name.errormsg = obj_login1["msg"].ToString();
                        count_str = obj_login1["code"].ToString();
                        progress_name.error = true;
                        progress_name.errorcode = "51201" + count_str;
                        if (count_str == "2")
                            progress_name.errorcode = "512012";
                        progress_name.over();
                        return;
                    }
                }
                else
                {
                    progress_name.error = true;
                    progress_name.errorcode = "512010";
                    progress_name.errormsg = "电子税务局登录失败";
                    progress_name.over();
                    return;
                }
            }
            // Reached also when a token was supplied and login was skipped, so the login node
            // still completes and the top-level count advances.
            progress_name.over();
            progress.proNow++;

            // This node has two steps, download and save, each advancing its proNow by one.
            InternalInterface.ProgressAdmin.progress progress_dk = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
            progress_dk.proId = "4.1";
            progress_dk.proSum = 2;
            progress.Add(progress_dk);

            //下载抵扣发票
            InternalInterface.ProgressAdmin.progress progress_dkdl = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
            progress_dkdl.proId = "4.1.1";
            progress_dkdl.proSum = 1;
            // proSum becomes the number of one-year windows the loop below will query. For sqrqq
            // 2021-01-01 and sqrqz 2023-06-30 23:59:59: +1 year is 2022-01-01, which is before the
            // end, so 2; +2 years is 2023-01-01, still before, so 3; +3 years is 2024-01-01, not
            // before, so proSum stays 3.
            while (req.sqrqq.AddYears(progress_dkdl.proSum) < req.sqrqz)
            {
                progress_dkdl.proSum++;
            }
            progress_dk.Add(progress_dkdl);
            List<DeductibleInvoices.dkxx_value> dkfp_all = new List<DeductibleInvoices.dkxx_value>();

            DateTime begin = req.sqrqq;

            // Each full window ends one second before the next one starts, so windows never
            // overlap. In the example the loop queries 2021 and 2022, and the final call covers
            // 2023-01-01 to sqrqz. A range of one year or less skips the loop and makes only the
            // final call.
            for (; begin.AddYears(1) < req.sqrqz; begin = begin.AddYears(1))
            {
                if (!getDKFP(ref dkfp_all, req, begin, begin.AddYears(1).AddSeconds(-1), ref progress_dkdl))
                {
                    progress_dkdl.over();
                    return;
                }
            }
            if (!getDKFP(ref dkfp_all, req, begin, req.sqrqz, ref progress_dkdl))
            {
                progress_dkdl.over();
                return;
            }
            progress_dkdl.over();

            // The combined list is published as this node's data, so a poller receives the
            // invoices themselves.
            progress_dk.data = JToken.Parse(JsonConvert.SerializeObject(dkfp_all));
            progress_dk.proNow++;

            //保存抵扣发票
            string create_table_name = "";
            string create_table_str = "";
            SQLAdmin sql = new SQLAdmin(req.qysh);
            // Only for the detail path, an empty table with a GUID-based unique name is created.
            // Its name is passed to dkxx_list_save, and the detail queries later read this run's
            // invoices from it before it is dropped. Otherwise the table name stays empty.
            if (req.fpmx)
            {
                create_table_name = "dkxx_list" + Guid.NewGuid().ToString().Replace("-", "");
                // The always-false condition copies the dkxx_list columns without any rows.
                create_table_str = "CREATE TABLE " + create_table_name + " AS SELECT * FROM dkxx_list where 1=0";
                sql.query(create_table_str);
            }

            InternalInterface.ProgressAdmin.progress progress_save = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
            progress_save.proId = "4.1.2";
            progress_save.proSum = 1;
            progress_dk.Add(progress_save);
            if (!saveDKFP(dkfp_all, req, ref progress_save, create_table_name))
            {
                progress_save.over();
                if (req.fpmx)
                    sql.query("DROP TABLE " + create_table_name);
                return;
            }
            progress_save.over();
            progress_dk.proNow++;

            progress_dk.over();
            progress.proNow++;

            //下载抵扣发票明细
            if (req.fpmx)
            {
                InternalInterface.ProgressAdmin.progress progress_dkmx = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
                progress_dkmx.proId = "4.2";
                progress_dkmx.proSum = 4;
                progress.Add(progress_dkmx);

                // The left join keeps only invoices from the run's table that have no row in
                // dkxx_detail yet, so details stored by earlier runs are not fetched again.
                create_table_str = @"SELECT dl.fpdm,dl.fphm,dl.sqxh,dl.sqzt,dl.dksquuid,dl.dkfplbmc,dl.dkfplbdm from "+ create_table_name + @" dl
LEFT JOIN dkxx_detail on lzfpdm=dl.fpdm and lzfphm=dl.fphm
WHERE lzfphm ISNULL or lzfpdm ISNULL";
                DataTable listdataDT2 = sql.query(create_table_str);
                progress_dkmx.proNow++;

                InternalInterface.ProgressAdmin.progress progress_dkmx_get = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
                progress_dkmx_get.proId = "4.2.1";
                // The total is the number of rows found, but rows that getDKFPMX skips return
                // before proNow is incremented, so proNow can end below this total.
                progress_dkmx_get.proSum = listdataDT2.Rows.Count;
                progress_dkmx.Add(progress_dkmx_get);

                List<DeductibleInvoices.dkxx_detail> dkxx_details = new List<DeductibleInvoices.dkxx_detail>();
                foreach (DataRow r in listdataDT2.Rows)
                {
                    // Stops at the first failed fetch. Details collected so far in the list are
                    // not saved.
                    if (!getDKFPMX(ref dkxx_details, r, req, ref progress_dkmx_get))
                    {
                        progress_dkmx_get.over();
                        sql.query("DROP TABLE " + create_table_name);
                        return;
                    }

                }
                progress_dkmx_get.over();
                progress_dkmx.proNow++;

                //保存明细
                InternalInterface.ProgressAdmin.progress progress_dkmx_save = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
                progress_dkmx_save.proId = "4.2.2";
                progress_dkmx_save.proSum = 1;
                progress_dkmx.Add(progress_dkmx_save);
                if (!saveDKFPMX(dkxx_details, req, ref progress_dkmx_save))
                {
                    progress_dkmx_save.over();
                    sql.query("DROP TABLE " + create_table_name);
                    return;
                }
                progress_dkmx_save.over();
                progress_dkmx.proNow++;

                //生成json
                create_table_str = @"select  dd.* from dkxx_detail dd
INNER JOIN " + create_table_name + @" on dd.lzfpdm=fpdm and dd.lzfphm=fphm";
                DataTable info1 = sql.query(create_table_str);

                create_table_str = @"select  dd.* from dkxx_detail_mx dd
INNER JOIN " + create_table_name + @" dl on dd.fpdm=dl.fpdm and dd.fphm=dl.fphm";
                DataTable info2 = sql.query(create_table_str);

                create_table_str = @"DROP TABLE " + create_table_name;
                sql.query(create_table_str);

                // The data becomes an object whose main and mx keys hold the two result sets as
                // arrays.
                progress_dkmx.data = JObject.Parse("{\"main\":" + CommonBase.DataBase.DataTable_JSON.DTToString(info1) + ",\"mx\":" + CommonBase.DataBase.DataTable_JSON.DTToString(info2) + "}");
                progress_dkmx.proNow++;
                progress_dkmx.over();
                progress.proNow++;
            }
        }

        /// <summary>
        /// Queries one date window and appends the results to dkfp_all. On a 解析异常 result it logs in
        /// again, updates req.dzswj_token and retries exactly once. On failure it marks the given
        /// node with 512020 and returns false without advancing it.
        /// </summary>
        private static bool getDKFP(ref List<DeductibleInvoices.dkxx_value> dkfp_all, YGetDKFPXX req, DateTime begin, DateTime end, ref InternalInterface.ProgressAdmin.progress progress_dk)
        {
            string ret = "";
            DeductibleInvoices.DeductionList dkxx = new DeductibleInvoices.DeductionList();//抵扣发票

            bool flag = false;

            flag = DeductibleInvoices.dkxx_list(req.qysh, req.dzswj_token, begin, end, out ret, out dkxx, req.kjbz, req.dkfplbDm);
            if (!flag)
            {
                // Because the two ifs are nested without braces, the retry runs only when the
                // message matches and the new login succeeds; otherwise flag stays false.
                if(ret== "解析异常")
                if (Login(req.qysh, req.acnt, req.pwd, out req.dzswj_token, ref ret))
                    flag = DeductibleInvoices.dkxx_list(req.qysh, req.dzswj_token, begin, end, out ret, out dkxx, req.kjbz, req.dkfplbDm);
            }
            if (!flag)
            {
                progress_dk.error = true;
                progress_dk.errormsg = ret;
                progress_dk.errorcode = "512020";
                return flag;
            }
            else
            {
                // Concat builds a new list, and the ref parameter hands it back to the caller.
                dkfp_all = dkfp_all.Concat(dkxx.value).ToList();
            }
            progress_dk.proNow++;

            return flag;
        }
        /// <summary>
        /// Saves the whole list in one call; tablename defaults to empty when no detail table was
        /// created.
        /// </summary>
        private static bool saveDKFP(List<DeductibleInvoices.dkxx_value> dkfp_all, YGetDKFPXX req, ref InternalInterface.ProgressAdmin.progress progress, string tablename = "")
        {
            bool flag = false;//保存抵扣发票
            flag = DeductibleInvoices.dkxx_list_save(req.qysh, out progress.errormsg, dkfp_all, tablename);
            if (!flag)
            {
                progress.error = true;
                progress.errorcode = "513001";
            }
            return flag;
        }

        /// <summary>
        /// Fetches the detail of one listed invoice and adds it to dkxx_details, with the same
        /// once-only re-login retry as getDKFP.
        /// </summary>
        private static bool getDKFPMX(ref List<DeductibleInvoices.dkxx_detail> dkxx_details, DataRow r, YGetDKFPXX req, ref InternalInterface.ProgressAdmin.progress progress_dk)
        {
            string ret = "";
            DeductibleInvoices.dkxx_detail detail1;
            // A row with both code and number empty is treated as success without a fetch and
            // without advancing progress.
            if (String.IsNullOrEmpty(r["fpdm"].ToString()) && String.IsNullOrEmpty(r["fphm"].ToString()))
                return true;
            if (r["dkfplbdm"].ToString() == "09")//出口发票，没明细
            {
                return true;
            }
            bool flag = DeductibleInvoices.dkxx_Detail(req.qysh, req.dzswj_token, r["dksquuid"].ToString(), out ret, out detail1,
                    r["dkfplbmc"].ToString(), r["sqxh"].ToString(), r["sqzt"].ToString(), r["dkfplbdm"].ToString(), r["fpdm"].ToString(), r["fphm"].ToString());
            if (!flag)
            {
                if(ret== "解析异常")
                if (Login(req.qysh, req.acnt, req.pwd, out req.dzswj_token, ref ret))
                    flag=DeductibleInvoices.dkxx_Detail(req.qysh, req.dzswj_token, r["dksquuid"].ToString(), out ret, out detail1,
                    r["dkfplbmc"].ToString(), r["sqxh"].ToString(), r["sqzt"].ToString(), r["dkfplbdm"].ToString(), r["fpdm"].ToString(), r["fphm"].ToString());
            }
            if (!flag)
            {
                progress_dk.error = true;
                progress_dk.errormsg = ret;
                progress_dk.errorcode = "512020";

                return flag;
            }
            else
            {
                // The listing row's sqzt is copied onto the fetched detail before it is stored.
                detail1.value.sqzt = r["sqzt"].ToString();
                dkxx_details.Add(detail1);
            }
            progress_dk.proNow++;

            return flag;
        }

        private static bool saveDKFPMX(List<DeductibleInvoices.dkxx_detail> dkfp_all, YGetDKFPXX req, ref InternalInterface.ProgressAdmin.progress progress)
        {
            bool flag = false;//保存抵扣发票
            flag = DeductibleInvoices.dkxx_Detail_save(req.qysh, out progress.errormsg, dkfp_all);
            if (!flag)
            {
                progress.error = true;
                progress.errorcode = "513001";
            }
            return flag;
        }

        /// <summary>
        /// Unlike the first login it adds "real":"true" and does not check the cookie for
        /// emptiness. Its error text goes into the caller's variable, which the progress node then
        /// reports.
        /// </summary>
        private static bool Login(string qysh, string acnt, string pwd, out string dzswj_token, ref string errormsg)
        {
            dzswj_token = "";
            string respStr;
            if (InternalInterface.FPDK.HeBeiETaxExt.Invoke("{\"func\":\"login_etax\",\"params\":{\"nsrsbh\":" + JsonConvert.SerializeObject(qysh) + ",\"username\":" + JsonConvert.SerializeObject(acnt) + ",\"password\":" + JsonConvert.SerializeObject(pwd) + ",\"real\":\"true\"}}", out respStr, out errormsg) == Base.Result.T10000)
            {
                JObject obj_login = JObject.Parse(respStr);
                dzswj_token = obj_login["dzswj_cookie"].ToString();
                return true;
            }
            else
                return false;
        }
    }
}
