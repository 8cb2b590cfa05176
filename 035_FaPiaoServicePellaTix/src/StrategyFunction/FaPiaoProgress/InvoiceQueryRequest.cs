/*
 * Accepts a JSON invoice query, returns a progress id at once, and does the work on a background
 * task that reports into a tree of progress nodes. The task first gets a token, trying the cached
 * token, then an account login, then a device-password login. For each requested direction (jx
 * true and/or false) it then walks every invoice type and every month in the range, paging 100
 * rows at a time through the swszzh_cx call, or reading a month from the local SQLite tables when
 * a swszzh_cx_ls marker exists. The collected list is saved to swszzh_cx and published as progress
 * data; with IncludeDetails it is also copied into a per-run temporary table that drives fpxz_fpcx
 * detail downloads for invoices not yet stored locally. Each step records error, errorcode and
 * errormsg on its own node and returns false, which stops every later step of the run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.StrategyFunction.FaPiaoProgress
{
    class InvoiceQueryRequest
    {
        /// <summary>
        /// Log file name used for the background task's exception text and for detail responses
        /// that do not parse as JSON.
        /// </summary>
        private static string LogFileName = "GetFPXXPro";
        /// <summary>
        /// Number of attempts swszzh_cx and fpxz_fpcx make per call; at 1 each remote call is tried
        /// once.
        /// </summary>
        private static int resetCount = 1;
        /// <summary>
        /// Taxpayer id; it also selects the local SQLite database through SQLAdmin and is sent as
        /// Cert or cert to the remote calls.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("qysh")]
        public string TaxpayerId = "";
        /// <summary>
        /// Account name for the login_fpdk route; used only when LoginPassword is also non-empty.
        /// </summary>
        public string acnt = "";//账号
        [Newtonsoft.Json.JsonProperty("pwd")]
        public string LoginPassword = "";//密码
        [Newtonsoft.Json.JsonProperty("dqbm")]
        public string RegionCode = "";//地区代码
        /// <summary>
        /// Device password for the second login route, which is tried only when the cached token
        /// and the account login both leave the token empty.
        /// </summary>
        public string devicepwd = "";//设备密码
        /// <summary>
        /// Backing field of EndDate; a value that never passes through the setter keeps the
        /// construction time without the month adjustment.
        /// </summary>
        private DateTime rq_z_ = DateTime.Now;
        [Newtonsoft.Json.JsonProperty("rq_q")]
        public DateTime StartDate = DateTime.Now;
        /// <summary>
        /// The setter moves the given value one month forward less one second, so midnight on the
        /// first of a month becomes the last second of that month and the month loops include that
        /// month in full. JSON deserialization also goes through this setter.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rq_z")]
        public DateTime EndDate
        {
            get { return rq_z_; }
            set { rq_z_ = value.AddMonths(1).AddSeconds(-1); }
        }
        /// <summary>
        /// Selects directions: "0" runs jx=true, "1" runs jx=false and "-1" runs both; any other
        /// value only logs in.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("zzhlx")]
        public string QueryMode = "";
        /// <summary>
        /// Invoice type codes queried one after another; "83" is skipped for the jx=false
        /// direction.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fplxs")]
        public List<string> InvoiceTypes = new List<string>();
        [Newtonsoft.Json.JsonProperty("fpzt")]
        public string InvoiceStatus = "";//发票状态
        /// <summary>
        /// Sent as fply in list queries and part of the month cache key; the detail step turns "-1"
        /// into "2", and some invoice types override it there.
        /// </summary>
        public string fply = "";//发票渠道
        /// <summary>
        /// When true, each direction also downloads details, which adds a second step to that
        /// direction's progress node.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fpmx")]
        public bool IncludeDetails = false;//true获取发票明细
        /// <summary>
        /// Any value other than "0" bypasses the local month cache, so every month is queried
        /// remotely.
        /// </summary>
        public string real = "0";
        /// <summary>
        /// Login token; it is private and has no JsonProperty, so JSON never fills it and each run
        /// starts empty and sets it in the login step.
        /// </summary>
        private string token = "";//认证信息
        /// <summary>
        /// Month markers for swszzh_cx_ls, written once the direction's list rows are saved.
        /// </summary>
        private List<DataTable> pendingMarks = new List<DataTable>();
        /// <summary>
        /// 获取发票信息
        /// </summary>
        public static string get_FPXX(string reqStr, out string respStr, out string errMsg)
        {
            // Returns "10000" once the task is started, or "500000" with errMsg set when
            // deserializing or creating the progress throws; the query result itself arrives only
            // through the progress id written into respStr.
            errMsg = "";
            respStr = "";
            string result;
            try
            {
                InvoiceQueryRequest req = Newtonsoft.Json.JsonConvert.DeserializeObject<InvoiceQueryRequest>(reqStr);
                // new_progress hands back the id in respStr, which is then wrapped as
                // {"progress_id":"..."} for the caller.
                InternalInterface.ProgressAdmin.progress progress
                    = InternalInterface.ProgressAdmin.progressAdmin.new_progress(out respStr);
                progress.proId = "1";
                // proSum counts top-level steps: one for login plus one per direction, so "-1"
                // gives 3, "0" or "1" gives 2 and any other mode 1; the worker raises proNow once
                // per finished step.
                progress.proSum += 1;
                switch (req.QueryMode)
                {
                    case "-1"://获取全部
                        progress.proSum += 2;
                        break;
                    case "1":
                        progress.proSum += 1;
                        break;
                    case "0":
                        progress.proSum += 1;
                        break;
                }
                respStr = "{\"progress_id\":\"" + respStr + "\"}";
                // From here the task owns req and progress; any exception marks the root with
                // 500000 and the full exception text, and over() runs in both cases, so the
                // progress always ends.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        get_FPXX(req, ref progress);
                    }
                    catch (Exception ex)
                    {
                        progress.error = true;
                        progress.errorcode = "500000";
                        progress.errormsg = ex.ToString();
                        LogHelper.Log(LogFileName, ex.ToString());
                    }
                    progress.over();
                });
                result = "10000";
            }
            catch
            {
                errMsg = "参数错误";
                result = "500000";
            }
            return result;
        }
        /// <summary>
        /// Logs in, then runs the requested directions in order, jx=true before jx=false; a failed
        /// direction returns at once, so a later direction is not run.
        /// </summary>
        private static void get_FPXX(InvoiceQueryRequest req, ref InternalInterface.ProgressAdmin.progress progress)
        {
            string loginCode = "";
            // Login node "3" shares the root's send id; its errormsg is passed as an out argument,
            // so each login call writes its message straight into the node.
            InternalInterface.ProgressAdmin.progress progress_pay = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
            progress_pay.proId = "3";
            progress_pay.proSum = 1;
            progress.Add(progress_pay);
            // The token sources are tried in a fixed order, and each later source is tried only
            // while the token is still empty.
            if (string.IsNullOrEmpty(req.token))
            {
                req.token = InternalInterface.QyxxManager.GetFpdkToken(req.TaxpayerId);
            }
            if (string.IsNullOrEmpty(req.token))
            {
                // Both account and password are needed for this route; the password goes through
                // SerializeObject, which gives the same quoted string as JsonText for a non-null
                // value.
                if (!string.IsNullOrEmpty(req.acnt) & !string.IsNullOrEmpty(req.LoginPassword))
                {
                    string s;
                    string code = InternalInterface.FPDK.HeBeiETaxExt.Invoke("{\"func\":\"login_fpdk\",\"params\":{\"nsrsbh\":" + JsonText(req.TaxpayerId) + ",\"username\":" + JsonText(req.acnt) + ",\"password\":" + Newtonsoft.Json.JsonConvert.SerializeObject(req.LoginPassword) + "}}", out s, out progress_pay.errormsg);
                    // A transport code of 10000 only means the call ran; the JSON body's code must
                    // also be "0" with a non-empty token, otherwise its msg and "51101" plus that
                    // code are kept on the login node.
                    if (code == "10000")
                    {
                        Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Parse(s);
                        loginCode = jo["code"].ToString();
                        if (loginCode == "0" && !string.IsNullOrEmpty(jo["token"].ToString())) req.token = jo["token"].ToString();
                        else
                        {
                            progress_pay.errormsg = jo["msg"].ToString();
                            progress_pay.errorcode = "51101" + loginCode;
                        }
                    }
                }
            }
            if (string.IsNullOrEmpty(req.token))
            {

                // Device login sends the taxpayer id as cert with the region code; a failure is
                // recorded the same way as for the account login.
                if (!string.IsNullOrEmpty(req.devicepwd))
                {
                    string s;
                    string code = InternalInterface.FPDK.FpdkExt.Invoke("{\"func\":\"login\",\"params\":{\"cert\":" + JsonText(req.TaxpayerId) + ",\"dqbm\":" + JsonText(req.RegionCode) + ",\"password\":" + JsonText(req.devicepwd) + "}}", out s, out progress_pay.errormsg);
                    if (code == "10000")
                    {
                        Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Parse(s);
                        if (jo["code"].ToString() == "0" && !string.IsNullOrEmpty(jo["token"].ToString())) req.token = jo["token"].ToString();
                        else
                        {
                            progress_pay.errormsg = jo["msg"].ToString();
                            progress_pay.errorcode = "51101" + jo["code"].ToString();
                        }
                    }
                }
            }
            // With no token from any route, the login node is marked failed and nothing is
            // queried; its errormsg holds whatever the last route tried left there.
            if (string.IsNullOrEmpty(req.token))
            {
                progress_pay.error = true;
            }
            else
            {
                // Messages left by a failed earlier route are cleared once a later route succeeds.
                progress_pay.errormsg = "";
                progress_pay.errorcode = "";
                progress_pay.over();
                progress.proNow++;
                if (req.QueryMode == "0" || req.QueryMode == "-1")
                {
                    if (!get_FPXX(req, ref progress,true)) return;
                    progress.proNow++;
                }
                if (req.QueryMode == "1" || req.QueryMode == "-1")
                {
                    if (!get_FPXX(req, ref progress, false)) return;
                    progress.proNow++;
                }
            }
        }        
        /// <summary>
        /// Builds the list for one direction under node "5" (jx true) or "6" (jx false): it gathers
        /// every invoice type's months into dt_PT, saves them to the local table, then optionally
        /// downloads details. Returns false after marking the failing child node.
        /// </summary>
        private static bool get_FPXX(InvoiceQueryRequest req, ref InternalInterface.ProgressAdmin.progress progress, bool jx)
        {
            // The name is unique per call, so concurrent runs for the same taxpayer get separate
            // temporary tables.
            string temp_table = "swszzh_cx" + Guid.NewGuid().ToString().Replace("-", "");
            string sql = "";
            ExternalInterface.HeBei.LocalDataBase.SQLAdmin sqlAdmin =
                new ExternalInterface.HeBei.LocalDataBase.SQLAdmin(req.TaxpayerId);
            string id_code = jx ? "5" : "6";
            InternalInterface.ProgressAdmin.progress progress_fptype = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
            progress_fptype.proId = id_code;
            // Node 5 or 6 has one step for the list plus one for details; its child .1 has two
            // steps, fetch and save.
            progress_fptype.proSum = req.IncludeDetails ? 2 : 1;
            progress.Add(progress_fptype);
            InternalInterface.ProgressAdmin.progress progress_get = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
            progress_get.proId = id_code + ".1";
            progress_get.proSum = 2;
            progress_fptype.Add(progress_get);
            InternalInterface.ProgressAdmin.progress progress_get_fp = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
            progress_get_fp.proId = id_code + ".1.1";
            // One step per requested type, counting a skipped "83" too, so proNow still reaches
            // proSum.
            progress_get_fp.proSum = req.InvoiceTypes.Count;
            progress_get.Add(progress_get_fp);
            // Shared accumulator: every type and month appends to this table, and its schema and
            // TableName come from the first month that fills it.
            DataTable dt_PT = new DataTable();        
            foreach (string item in req.InvoiceTypes)
            {
                if (item == "83" && !jx) { progress_get_fp.proNow++; continue; }
                if (!get_FPXX_fplx(ref dt_PT, req, item, ref progress_get_fp, jx))
                {
                    progress_get_fp.over();
                    return false;
                }
                progress_get_fp.proNow++;
            }
            progress_get_fp.over();
            // The whole list becomes the .1 node's data before saving, so the caller sees it even
            // if the save then fails.
            progress_get.data = Newtonsoft.Json.Linq.JToken.Parse(CommonBase.DataBase.DataTable_JSON.DTToString(dt_PT));
            progress_get.proNow++;
            //写数据库
            InternalInterface.ProgressAdmin.progress progress_save_db = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
            progress_save_db.proId = id_code + ".1.2";
            progress_save_db.proSum = 1;
            progress_get.Add(progress_save_db);
            // Rows go to the table named by dt_PT.TableName, which both the cache reader and the
            // remote path set from the local swszzh_cx table.
            if (!sqlAdmin.insert(dt_PT, 500))
            {
                progress_save_db.error = true;
                progress_save_db.errorcode = "513001";
                progress_save_db.errormsg = "保存失败";
                progress_save_db.over();
                return false;
            }
            foreach (DataTable mark in req.pendingMarks) sqlAdmin.insert(mark, 500);
            req.pendingMarks.Clear();
            if (req.IncludeDetails)
            {
                // CREATE TABLE AS SELECT with a false condition copies swszzh_cx's columns without
                // rows; the same list rows are then inserted under the per-run name, so the detail
                // step can join on exactly this run's invoices.
                sql = "CREATE TABLE " + temp_table + " AS SELECT * FROM swszzh_cx where 1=0";
                sqlAdmin.query(sql);
                dt_PT.TableName = temp_table;
                if (!sqlAdmin.insert(dt_PT, 500))
                {
                    sqlAdmin.query("DROP TABLE " + temp_table);
                    progress_save_db.error = true;
                    progress_save_db.errorcode = "513001";
                    progress_save_db.errormsg = "保存失败";
                    progress_save_db.over();
                    return false;
                }
            }
            progress_save_db.over();
            progress_get.proNow++;
            progress_get.over();
            progress_fptype.proNow++;
            //获取发票明细
            if (req.IncludeDetails)
            {
                // Details get node .2 under node 5 or 6; the request's fply is forwarded and may
                // be rewritten there.
                if (!get_FPXX_mx(id_code, temp_table, jx, ref progress_fptype, req.TaxpayerId, req.RegionCode, req.fply)) { sqlAdmin.query("DROP TABLE " + temp_table); return false; }
                progress_fptype.proNow++;
            }
            progress_fptype.over();
            return true;
        }
        /// <summary>
        /// 调用封装获取发票明细
        /// </summary>
        public static bool get_FPXX_mx(string idcode, string temp_table, bool jx, ref InternalInterface.ProgressAdmin.progress progress_main, string qysh, string dqbm,string fply)
        {
            // Downloads details for the invoices in temp_table that have no row yet in the
            // matching local detail table, saves them, then reads back the stored details of all
            // invoices in temp_table and drops it. Its .2 node has four steps: select the missing
            // invoices, download, save and read back.
            if (fply == "-1") fply = "2";
            InternalInterface.ProgressAdmin.progress progress_get_mx = new InternalInterface.ProgressAdmin.progress(progress_main.getSendid());
            progress_get_mx.proId = idcode + ".2";
            progress_get_mx.proSum = 4;
            progress_main.Add(progress_get_mx);
            ExternalInterface.HeBei.LocalDataBase.SQLAdmin sqlAdmin =
                new ExternalInterface.HeBei.LocalDataBase.SQLAdmin(qysh);
            //获取须调用封装的发票信息
            string sql = @"SELECT m.fpdm,m.fphm,m.fplx_dm,m.kprq from " + temp_table + @" m
LEFT JOIN fpxz_fpcx d on d.fpdm=m.fpdm and d.fphm=m.fphm
WHERE (d.fphm ISNULL or d.fpdm ISNULL) AND fplx_dm!='03' AND fplx_dm!='15' 
UNION ALL
SELECT m.fpdm,m.fphm,m.fplx_dm,m.kprq from " + temp_table + @" m
LEFT JOIN fpxz_fpcx_jdc d on d.fpdm=m.fpdm and d.fphm=m.fphm
WHERE (d.fphm ISNULL or d.fpdm ISNULL) AND fplx_dm='03'  
UNION ALL
SELECT m.fpdm,m.fphm,m.fplx_dm,m.kprq from " + temp_table + @" m
LEFT JOIN fpxz_fpcx_esc d on d.fpdm=m.fpdm and d.fphm=m.fphm
WHERE (d.fphm ISNULL or d.fpdm ISNULL) AND fplx_dm='15' ";
            // The union picks missing invoices per kind: type 03 is checked against fpxz_fpcx_jdc,
            // type 15 against fpxz_fpcx_esc and all others against fpxz_fpcx, so invoices stored
            // by an earlier run are not downloaded again.
            DataTable dt_fp_mx = sqlAdmin.query(sql);
            progress_get_mx.proNow++;
            InternalInterface.ProgressAdmin.progress progress_get_mx_tz = new InternalInterface.ProgressAdmin.progress(progress_main.getSendid());
            progress_get_mx_tz.proId = idcode + ".2.1";
            // One step per invoice to fetch; when there are none, the loop does nothing.
            progress_get_mx_tz.proSum = dt_fp_mx.Rows.Count;
            progress_get_mx.Add(progress_get_mx_tz);
            // Four accumulators, one per local detail table; each takes its schema and TableName
            // from the local database the first time a row of its kind arrives.
            DataTable dt_fpxz_fpcx = new DataTable();
            DataTable dt_fpxz_fpcx_jdc = new DataTable();
            DataTable dt_fpxz_fpcx_esc = new DataTable();
            DataTable dt_fpxz_fpcx_hwxxs = new DataTable();
            #region 调用循环
            foreach (DataRow row in dt_fp_mx.Rows)
            {
                string reqStr = "";
                string res_data = "";
                // Any failure ends the whole detail step with 511040: the call itself failing, a
                // key1 other than "200" (with key2 or the raw body as the message), or
                // getDataTables failing to turn the body into tables.
                if (!fpxz_fpcx(qysh, dqbm, fply,row["fplx_dm"].ToString(), jx, row["kprq"].ToString(), row["fpdm"].ToString(), row["fphm"].ToString(), ref reqStr, ref res_data, ref progress_get_mx_tz.errormsg))
                {
                    progress_get_mx_tz.error = true;
                    progress_get_mx_tz.errorcode = "511040";
                    progress_get_mx_tz.errormsg = "发票信息获取失败";
                    progress_get_mx_tz.over();
                    return false;
                }
                Newtonsoft.Json.Linq.JObject jo_item = Newtonsoft.Json.Linq.JObject.Parse(res_data);
                // A body without key1 is passed on to getDataTables.
                if (jo_item["key1"] != null && jo_item["key1"].ToString() != "200")
                {
                    progress_get_mx_tz.error = true;
                    progress_get_mx_tz.errorcode = "511040";
                    progress_get_mx_tz.errormsg = jo_item["key2"] != null ? jo_item["key2"].ToString() : res_data;
                    progress_get_mx_tz.over();
                    return false;
                }
                List<DataTable> list_dt_fpxz = new List<DataTable>();
                // The first returned table holds the invoice rows, routed below by type; a second
                // table, if present, goes to the hwxxs accumulator.
                if(ExternalInterface.HuBei.DeductionQuery.pelteria_fpdk_x86.getDataTables("fpxz_fpcx", reqStr, ref res_data, ref progress_get_mx_tz.errormsg, ref list_dt_fpxz))
                {        
                    // Routing follows the type in the local list row, not anything in the
                    // downloaded data.
                    switch (row["fplx_dm"].ToString())
                    {
                        case "03":
                            //机动车
                            if (dt_fpxz_fpcx_jdc.Rows.Count == 0)
                            {
                                // The schema comes from querying the returned table's name in the
                                // local database with a false condition, so that local table must
                                // exist; while the accumulator has no rows it is rebuilt for each
                                // invoice.
                                dt_fpxz_fpcx_jdc = sqlAdmin.query("select * from " + list_dt_fpxz[0].TableName + " where 1=0");
                                dt_fpxz_fpcx_jdc.TableName = list_dt_fpxz[0].TableName;
                            }
                            foreach (DataRow item_row in list_dt_fpxz[0].Rows)
                            {
                                DataRow new_row = dt_fpxz_fpcx_jdc.NewRow();
                                // Columns are copied by name, only where both tables have them, so
                                // extra downloaded columns are dropped and missing ones stay
                                // DBNull.
                                for (int c_index = 0; c_index < dt_fpxz_fpcx_jdc.Columns.Count; c_index++)
                                {
                                    string ColumnName = dt_fpxz_fpcx_jdc.Columns[c_index].ColumnName;
                                    if (item_row.Table.Columns.Contains(ColumnName)) new_row[ColumnName] = item_row[ColumnName];
                                }
                                dt_fpxz_fpcx_jdc.Rows.Add(new_row);
                            }
                            break;
                        case "15":
                            //二手车
                            if (dt_fpxz_fpcx_esc.Rows.Count == 0)
                            {
                                dt_fpxz_fpcx_esc = sqlAdmin.query("select * from " + list_dt_fpxz[0].TableName + " where 1=0");
                                dt_fpxz_fpcx_esc.TableName = list_dt_fpxz[0].TableName;
                            }
                            foreach (DataRow item_row in list_dt_fpxz[0].Rows)
                            {
                                DataRow new_row = dt_fpxz_fpcx_esc.NewRow();
                                for (int c_index = 0; c_index < dt_fpxz_fpcx_esc.Columns.Count; c_index++)
                                {
                                    string ColumnName = dt_fpxz_fpcx_esc.Columns[c_index].ColumnName;
                                    if (item_row.Table.Columns.Contains(ColumnName)) new_row[ColumnName] = item_row[ColumnName];
                                }
                                dt_fpxz_fpcx_esc.Rows.Add(new_row);
                            }
                            break;
                        default:
                            if (dt_fpxz_fpcx.Rows.Count == 0)
                            {
                                //常规
                                dt_fpxz_fpcx = sqlAdmin.query("select * from " + list_dt_fpxz[0].TableName + " where 1=0");
                                dt_fpxz_fpcx.TableName = list_dt_fpxz[0].TableName;
                            }
                            foreach (DataRow item_row in list_dt_fpxz[0].Rows)
                            {
                                DataRow new_row = dt_fpxz_fpcx.NewRow();
                                for (int c_index = 0; c_index < dt_fpxz_fpcx.Columns.Count; c_index++)
                                {
                                    string ColumnName = dt_fpxz_fpcx.Columns[c_index].ColumnName;
                                    if (item_row.Table.Columns.Contains(ColumnName)) new_row[ColumnName] = item_row[ColumnName];
                                }
                                dt_fpxz_fpcx.Rows.Add(new_row);
                            }
                            break;
                    }
                    // A second returned table is appended to the hwxxs accumulator with the same
                    // name-matched copy.
                    if (list_dt_fpxz.Count > 1)
                    {
                        if (dt_fpxz_fpcx_hwxxs.Rows.Count == 0)
                        {
                            dt_fpxz_fpcx_hwxxs = sqlAdmin.query("select * from " + list_dt_fpxz[1].TableName + " where 1=0");
                            dt_fpxz_fpcx_hwxxs.TableName = list_dt_fpxz[1].TableName;
                        }
                        foreach (DataRow item_row in list_dt_fpxz[1].Rows)
                        {
                            DataRow new_row = dt_fpxz_fpcx_hwxxs.NewRow();
                            for (int c_index = 0; c_index < dt_fpxz_fpcx_hwxxs.Columns.Count; c_index++)
                            {
                                string ColumnName = dt_fpxz_fpcx_hwxxs.Columns[c_index].ColumnName;
                                if (item_row.Table.Columns.Contains(ColumnName)) new_row[ColumnName] = item_row[ColumnName];
                            }
                            dt_fpxz_fpcx_hwxxs.Rows.Add(new_row);
                        }
                    }
                }
                else
                {
                    progress_get_mx_tz.error = true;
                    progress_get_mx_tz.errorcode = "511040";
                    progress_get_mx_tz.errormsg = "格式化数据失败";
                    progress_get_mx_tz.over();
                    return false;
                }
                progress_get_mx_tz.proNow++;
            }
            #endregion
            progress_get_mx_tz.over();
            progress_get_mx.proNow++;
            InternalInterface.ProgressAdmin.progress progress_save_db = new InternalInterface.ProgressAdmin.progress(progress_main.getSendid());
            progress_save_db.proId = idcode + ".2.2";
            // Four saves run in a fixed order (regular, 03, 15, then the second-table rows), one
            // step each; the first failure stops with 513001 and leaves the later tables unsaved.
            progress_save_db.proSum = 4;
            progress_get_mx.Add(progress_save_db);
            if (!sqlAdmin.insert(dt_fpxz_fpcx, 500))
            {
                progress_save_db.error = true;
                progress_save_db.errorcode = "513001";
                progress_save_db.errormsg = "保存失败";
                progress_save_db.over();
                return false;
            }
            progress_save_db.proNow++;
            if (!sqlAdmin.insert(dt_fpxz_fpcx_jdc, 500))
            {
                progress_save_db.error = true;
                progress_save_db.errorcode = "513001";
                progress_save_db.errormsg = "保存失败";
                progress_save_db.over();
                return false;
            }
            progress_save_db.proNow++;
            if (!sqlAdmin.insert(dt_fpxz_fpcx_esc, 500))
            {
                progress_save_db.error = true;
                progress_save_db.errorcode = "513001";
                progress_save_db.errormsg = "保存失败";
                progress_save_db.over();
                return false;
            }
            progress_save_db.proNow++;
            if (!sqlAdmin.insert(dt_fpxz_fpcx_hwxxs, 500))
            {
                progress_save_db.error = true;
                progress_save_db.errorcode = "513001";
                progress_save_db.errormsg = "保存失败";
                progress_save_db.over();
                return false;
            }
            progress_save_db.proNow++;
            progress_save_db.over();
            progress_get_mx.proNow++;
            // 获取明细
            sql = @"select  d.* from " + temp_table + @" m
INNER JOIN fpxz_fpcx d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            // The read-back inner-joins each detail table with the temp table, so it returns
            // details saved by earlier runs as well as this one, but only for this run's invoices.
            DataTable dt_fp_main_mx = sqlAdmin.query(sql);
            sql = @"select  d.* from " + temp_table + @" m
INNER JOIN fpxz_fpcx_jdc d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            DataTable dt_fp_jdc_mx = sqlAdmin.query(sql);
            sql = @"select  d.* from " + temp_table + @" m
INNER JOIN fpxz_fpcx_esc d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            DataTable dt_fp_esc_mx = sqlAdmin.query(sql);
            sql = @"select  d.* from " + temp_table + @" m
INNER JOIN fpxz_fpcx_hwxxs d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            DataTable dt_fp_mx_mx = sqlAdmin.query(sql);
            //删除临时表
            sql = "DROP TABLE " + temp_table;
            // On success the temporary table is dropped here, after the read-back that needs it.
            sqlAdmin.query(sql);
            // Data shape: fp.main and fp.mx come from the regular and second-table details, jdcfp
            // from the 03 table and escfp from the 15 table.
            progress_get_mx.data = Newtonsoft.Json.Linq.JObject.Parse("{\"fp\":{\"main\":" + CommonBase.DataBase.DataTable_JSON.DTToString(dt_fp_main_mx)
                                                    + ",\"mx\":" + CommonBase.DataBase.DataTable_JSON.DTToString(dt_fp_mx_mx) + "},\"jdcfp\":" + CommonBase.DataBase.DataTable_JSON.DTToString(dt_fp_jdc_mx)
                                                    +",\"escfp\":"+ CommonBase.DataBase.DataTable_JSON.DTToString(dt_fp_esc_mx) +"}");
            progress_get_mx.proNow++;
            progress_get_mx.over();
            return true;
        }
        /// <summary>
        /// Fetches one invoice type month by month under node (5|6).1.1.&lt;type&gt;, stopping when
        /// the next one-month window would end after EndDate. For example, a StartDate on the first
        /// of a month and an EndDate set through its setter for the month two later give three
        /// windows. The first failing month stops the loop and returns false.
        /// </summary>
        private static bool get_FPXX_fplx(ref DataTable dt_fp_all, InvoiceQueryRequest req,string fplx, ref InternalInterface.ProgressAdmin.progress progress, bool jx)
        {
            InternalInterface.ProgressAdmin.progress progress_per = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
            progress_per.proId = (jx ? "5" : "6") + ".1.1." + fplx;
            progress_per.proSum = 1;
            // proSum starts at 1 for the first window and grows by one for each further window
            // that the loop below will run.
            while (req.StartDate.AddMonths(progress_per.proSum + 1).AddSeconds(-1) <= req.EndDate)
            {
                progress_per.proSum += 1;
            }
            progress.Add(progress_per);
            DateTime begin = req.StartDate;
            // A StartDate that is not on the first of a month gives windows that straddle calendar
            // months, each one month long less a second.
            while (begin.AddMonths(1).AddSeconds(-1) <= req.EndDate)
            {
                if (get_FPXX_fplx_oneMonth(ref dt_fp_all, req, fplx, begin, ref progress_per, jx))
                {
                    begin = begin.AddMonths(1);
                }
                else
                {
                    progress_per.over();
                    return false;
                }
                progress_per.proNow++;
            }
            progress_per.over();
            return true;
        }
        /// <summary>
        /// Reads a cached month: if sql_have finds a marker row, it runs sql and adds the rows to
        /// dt_fp_all. It copies the whole table when dt_fp_all has no columns yet, or else appends
        /// by matching column names, and returns true even when no rows come back. With no marker
        /// it returns false and leaves dt_fp_all unchanged.
        /// </summary>
        public static bool read_local_table(ref DataTable dt_fp_all, string qysh, string sql_have, string TableName, string sql, params object[] args)
        {
            ExternalInterface.HeBei.LocalDataBase.SQLAdmin sqlAdmin =
            new ExternalInterface.HeBei.LocalDataBase.SQLAdmin(qysh);
            DataTable dt = sqlAdmin.query(sql_have);
            if (dt.Rows.Count > 0)
            {
                DataTable dt_new = sqlAdmin.query(sql, args);
                if
                    (dt_fp_all.Columns.Count == 0)
                {
                    dt_fp_all = dt_new.Copy();
                    dt_fp_all.TableName = TableName;
                }
                else
                {
                    foreach (DataRow item_row in dt_new.Rows)
                    {
                        DataRow new_row = dt_fp_all.NewRow();
                        for (int c_index = 0; c_index < dt_fp_all.Columns.Count; c_index++)
                        {
                            if (item_row.Table.Columns.Contains(dt_fp_all.Columns[c_index].ColumnName)) new_row[dt_fp_all.Columns[c_index].ColumnName] = item_row[dt_fp_all.Columns[c_index].ColumnName];
                        }
                        dt_fp_all.Rows.Add(new_row);
                    }
                }
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Escapes a value for a single-quoted SQLite literal by doubling each quote; null becomes
        /// empty.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// Produces a complete JSON string literal, with quotes and escaping; null is sent as an
        /// empty string.
        /// </summary>
        private static string JsonText(string value)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value ?? "");
        }
        /// <summary>
        /// Adds one month of one type to dt_fp_all, from the local cache when allowed or else from
        /// paged remote queries, and marks finished past months in swszzh_cx_ls so later runs can
        /// read them locally.
        /// </summary>
        private static bool get_FPXX_fplx_oneMonth(ref DataTable dt_fp_all, InvoiceQueryRequest req, string fplx, DateTime begin, ref InternalInterface.ProgressAdmin.progress progress, bool jx)
        { 
            InternalInterface.ProgressAdmin.progress progress_per = new InternalInterface.ProgressAdmin.progress(progress.getSendid());
            progress_per.proName = "正在分页获取" + begin.ToString("yyyy年-MM月") + "发票";
            // Start of the current month; only earlier months are read from or written to the
            // cache, so the current month is always fetched remotely and never marked.
            DateTime currentMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // The cache key is month, type, status, fply and direction; cached rows are then
            // filtered on kprq month, direction, type, status and source ("-1" takes all).
            // SQLite's substr(kprq,0,8) returns the first seven characters, the yyyy-MM prefix.
            if (req.real == "0" && begin < currentMonth
                && read_local_table(ref dt_fp_all, req.TaxpayerId, "select * from swszzh_cx_ls where rq_q='" + begin.ToString("yyyy-MM") + "' and fplx='" + SqlText(fplx) + "' and fpzt='" + SqlText(req.InvoiceStatus) + "' and fply='" + SqlText(req.fply) + "' and jxxbs ='" + (jx ? "1" : "2") + "'", "swszzh_cx", "SELECT * FROM swszzh_cx where substr(kprq,0,8)='" + begin.ToString("yyyy-MM") + "' and jxxbs ='" + (jx ? "1" : "2") + "' and fplx_dm='" + SqlText(fplx) + "'"
                    + (req.InvoiceStatus == "-1" ? "" : " and fpzt_dm=@p0")
                    + FaPiao.getFPXX.FplyFilter(req.fply), req.InvoiceStatus))
            {
                // A month read from cache counts as a single step.
                progress_per.proSum = 1;
                progress.Add(progress_per);
            }
            else
            {
                string req_str = "";
                string res_data = "";
                int TotalRecords = 0;
                // PageCount starts at 1, so page 0 is always requested; page 0's iTotalRecords
                // then sets the real count. For example, 250 records give 250/100 = 2 plus 1 for
                // the remainder = 3 pages, and 0 records give 0 pages, which ends the loop after
                // page 0.
                for (int page = 0, pagNums = 100, PageCount = 1; page < PageCount; page++)
                {
                    if (swszzh_cx(req, fplx, begin, jx, page, pagNums, ref req_str, ref res_data, ref progress_per.errormsg))
                    {
                        Newtonsoft.Json.Linq.JObject jo_item = Newtonsoft.Json.Linq.JObject.Parse(res_data);
                        if (jo_item["key1"].ToString() == "200")
                        {
                            if (page == 0)
                            {
                                TotalRecords = int.Parse(jo_item["key3"]["iTotalRecords"].ToString());
                                PageCount = TotalRecords / pagNums + (TotalRecords % pagNums > 0 ? 1 : 0);
                                // The node is added to its parent only once, here at page 0 or in
                                // the error branches below, after its proSum is known; with no
                                // records it still shows one step.
                                progress_per.proSum = (PageCount == 0 ? 1 : PageCount);
                                progress.Add(progress_per);
                            }
                            if (TotalRecords > 0)
                            {
                                List<DataTable> list_dt = new List<DataTable>();
                                if (ExternalInterface.HuBei.DeductionQuery.pelteria_fpdk_x86.getDataTables("swszzh_cx", req_str, ref res_data, ref progress_per.errormsg, ref list_dt))
                                {
                                    // An empty dt_fp_all, including one taken from a cached month
                                    // with no rows, is replaced by an empty table with the local
                                    // schema and name of the returned table.
                                    if (dt_fp_all.Rows.Count == 0)
                                    {
                                        ExternalInterface.HeBei.LocalDataBase.SQLAdmin sqlAdmin =
                                        new ExternalInterface.HeBei.LocalDataBase.SQLAdmin(req.TaxpayerId);
                                        dt_fp_all = sqlAdmin.query("select * from " + list_dt[0].TableName + " where 1=0");
                                        dt_fp_all.TableName = list_dt[0].TableName;
                                    }
                                    foreach (DataRow item_row in list_dt[0].Rows)
                                    {
                                        DataRow new_row = dt_fp_all.NewRow();
                                        for (int c_index = 0; c_index < dt_fp_all.Columns.Count; c_index++)
                                        {
                                            if (item_row.Table.Columns.Contains(dt_fp_all.Columns[c_index].ColumnName))new_row[dt_fp_all.Columns[c_index].ColumnName] = item_row[dt_fp_all.Columns[c_index].ColumnName];
                                        }
                                        dt_fp_all.Rows.Add(new_row);
                                    }
                                }
                                else
                                {
                                    progress_per.error = true;
                                    progress_per.errorcode = "511030";
                                    progress_per.errormsg = progress_per.proName + "获取失败";
                                    progress_per.over();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            if (page == 0)
                            {
                                progress.Add(progress_per);
                            }
                            progress_per.error = true;
                            progress_per.errorcode = "511030";
                            progress_per.errormsg = res_data;
                            progress_per.over();
                            return false;
                        }
                    }
                    else
                    {
                        if (page == 0)
                        {
                            progress.Add(progress_per);
                        }
                        progress_per.error = true;
                        progress_per.errorcode = "511030";
                        progress_per.over();
                        return false;
                    }
                    progress_per.proNow++;
                }
                // The marker for this month is queued only after every page succeeded; the caller
                // writes it after saving the list rows.
                if (begin < currentMonth)
                {
                    DataTable dt_item = new DataTable("swszzh_cx_ls");
                    dt_item.Columns.Add("rq_q");
                    dt_item.Columns.Add("fplx");
                    dt_item.Columns.Add("fpzt");
                    dt_item.Columns.Add("fply");
                    dt_item.Columns.Add("jxxbs");
                    DataRow new_row = dt_item.NewRow();
                    new_row["rq_q"] = begin.ToString("yyyy-MM");
                    new_row["fplx"] = fplx;
                    new_row["fpzt"] = req.InvoiceStatus;
                    new_row["fply"] = req.fply;
                    new_row["jxxbs"] = jx ? "1" : "2";
                    dt_item.Rows.Add(new_row);
                    req.pendingMarks.Add(dt_item);
                }
            }
            progress_per.over();
            return true;
        }
        /// <summary>
        /// 调用封装获取发票信息
        /// </summary>
        private static bool swszzh_cx(InvoiceQueryRequest req, string fplx, DateTime begin, bool jx, int page, int pagNums, ref string reqStr, ref string res_data, ref string errormsg)
        {
            // The request window runs from begin's date to the date one month later less a second,
            // and only the day part is sent. zzhlx is "0" for jx true and "1" for false, and
            // nsrsbhs, fpdm and fphm are sent empty alongside the page fields.
            string rq_q = begin.ToString("yyyy-MM-dd");
            DateTime end = begin.AddMonths(1);
            end = end.AddSeconds(-1);
            string rq_z = end.ToString("yyyy-MM-dd");
            string zzhlx = jx ? "0" : "1";
            string nsrsbhs = "";
            string fpdm = "";
            string fphm = "";
            reqStr = @"{""Cert"":" + JsonText(req.TaxpayerId) + @",""dqbm"":" + JsonText(req.RegionCode) + @",""page"":""" + page.ToString() + @""",""pagNums"":""" + pagNums.ToString() + @""",""fplxs"":" + JsonText(fplx)
                + @",""rq_q"":""" + rq_q + @""",""rq_z"":""" + rq_z + @""",""zzhlx"":""" + zzhlx + @""",""fpzt"":" + JsonText(req.InvoiceStatus) + @",""fply"":" + JsonText(req.fply) + @",""nsrsbhs"":" + JsonText(nsrsbhs)
                + @",""fpdm"":" + JsonText(fpdm) + @",""fphm"":" + JsonText(fphm) + @"}";
            // Tries up to resetCount times; res_data and errormsg hold the last attempt's output,
            // and only transport code 10000 counts as success.
            for (int i = 0; i < resetCount; i++)
            {
                string code = InternalInterface.FPDK.pelteria_fpdk.InvokeFun(@"{""func"":""swszzh_cx"",""params"":" + reqStr + "}", out res_data, out errormsg);
                if (code == "10000") return true;
            }
            return false;
        }
        /// <summary>
        /// 调用封装获取明细
        /// </summary>
        private static bool fpxz_fpcx(string qysh, string dqbm, string fply, string fplx, bool jx, string kprq, string fpdm, string fphm, ref string reqStr, ref string res_data, ref string errormsg)
        {
            // sjlx is "1" for jx true and "2" for false.
            string sjlx = jx ? "1" : "2";
            int fplx_num;
            // Non-numeric types are first converted with get_fplx_dm; numeric ones such as "008"
            // parse and stay as given.
            if (!int.TryParse(fplx,out fplx_num))fplx = ExternalInterface.HuBei.DeductionQuery.InvoiceQueryBase.get_fplx_dm(fplx);
            // Maps the list type code to the code this call expects and, for some types, forces
            // fply; for example, "31" becomes fplx "7" with fply "1". Codes not listed pass
            // through unchanged.
            switch (fplx)
            {
                case "01": fplx = "1";fply = "0"; break;
                case "03": fplx = "2"; break;
                case "04": fplx = "3";fply = "0"; break;
                case "008": fplx = "7";fply = "2"; break;
                case "31": fplx = "7";fply = "1"; break;
                case "08": fplx = "7";fply = "0"; break;
                case "010": fplx = "4";fply = "2"; break;
                case "32": fplx = "4";fply = "1"; break;
                case "10": fplx = "4";fply = "0"; break;
                case "11": fplx = "5"; break;
                case "15": fplx = "6"; break;
                case "14": fplx = "8"; break;
                case "83": fplx = "8"; break;                
            }
            // When fpdm holds one of the two marker texts, code and number are packed together in
            // fphm: its first 12 characters become fpdm and the rest fphm. An fphm shorter than 12
            // characters throws ArgumentOutOfRangeException, which ends the run through the task's
            // catch.
            if(fpdm.Contains("全电发票")|| fpdm.Contains("数电票"))
            {
                fpdm = fphm.Substring(0,12);
                fphm = fphm.Substring(12,fphm.Length-12);
            }
            reqStr = @"{""Cert"":" + JsonText(qysh) + @",""dqbm"":" + JsonText(dqbm) + @",""kprq"":" + JsonText(kprq) + @",""sjlx"":""" + sjlx + @""",""fplx"":" + JsonText(fplx) 
                + @",""fply"":" + JsonText(fply) + @",""fpdm"":" + JsonText(fpdm) + @",""fphm"":" + JsonText(fphm) + @"}";
            for (int i = 0; i < resetCount; i++)
            {
                string code = InternalInterface.FPDK.pelteria_fpdk.InvokeFun(@"{""func"":""fpxz_fpcx"",""params"":" + reqStr + "}", out res_data, out errormsg);
                // A 10000 reply must also parse as JSON to count; an unparsable body is logged and
                // the next attempt, if any, is made.
                if (code == "10000")
                {
                    try
                    {
                        Newtonsoft.Json.Linq.JObject.Parse(res_data);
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
    }
}
