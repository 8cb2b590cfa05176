/*
 * Fetches input and output invoice lists from the deduction platform for a span of months and
 * stores them in a per-taxpayer local database. On request it also fetches full invoice details.
 * The public get_FPXX parses the request, creates a progress tree and returns its id at once; a
 * background task then gets a token and walks each invoice type month by month. Past months
 * already fetched are read from the local database instead. Every step reports through nested
 * progress nodes whose ids encode their place in the tree, and a failing step marks its node and
 * stops the rest of the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FaPiaoService.PellaTix.CommonBase;
using Newtonsoft.Json;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase;
using FaPiaoService.PellaTix.ExternalInterface.HuBei.DeductionQuery;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;
using FaPiaoService.PellaTix.InternalInterface;
using FaPiaoService.PellaTix.InternalInterface.FPDK;
using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.CommonBase.DataBase;
using System.Data;

namespace FaPiaoService.PellaTix.StrategyFunction.FaPiao
{
    /// <summary>
    /// Holds both the request fields, filled from JSON by Newtonsoft, and the static pipeline that
    /// serves them.
    /// </summary>
    class getFPXX
    {
        /// <summary>
        /// Taxpayer id. It names the local database used by SQLAdmin and is sent as the certificate
        /// or tax id in every platform call.
        /// </summary>
        public string qysh = "";
        public string acnt = "";
        public string pwd = "";
        public string dqbm = "";
        public string devicepwd = "";
        /// <summary>
        /// The setter moves the given moment one month ahead, less one second, so a month's first
        /// day at midnight becomes 23:59:59 on that month's last day. JSON input therefore names
        /// the end month inclusively; the default backing value below is never adjusted.
        /// </summary>
        public DateTime rq_z
        {
            get { return rq_z_; }
            set { rq_z_ = value.AddMonths(1).AddSeconds(-1); }
        }
        private DateTime rq_z_ = DateTime.Now;
        public DateTime rq_q = DateTime.Now;
        /// <summary>
        /// "0" fetches input invoices, "1" output and "-1" both; any other value only gets a token.
        /// </summary>
        public string zzhlx = "";
        /// <summary>
        /// Invoice type codes, each fetched separately; "83" is skipped for the output side.
        /// </summary>
        public List<string> fplxs = new List<string>();
        public string fpzt = "";
        public string fply = "";
        /// <summary>
        /// When true, each side also fetches per-invoice details after saving the list.
        /// </summary>
        public bool fpmx = false;
        /// <summary>
        /// "0" lets past months be served from the local cache; any other value forces a live
        /// fetch, though the result is still cached.
        /// </summary>
        public string real = "0";
        /// <summary>
        /// Private, so Newtonsoft does not fill it from the request by default; it is set only by
        /// the login steps.
        /// </summary>
        private string token = "";
        /// <summary>
        /// Marker rows for past months fetched live, held until the side's invoice rows are saved.
        /// </summary>
        private DataTable ls_pending = null;
        private static string LogFileName = "getFPXX";
        /// <summary>
        /// Number of attempts per platform call; at 1, each call is tried once.
        /// </summary>
        private static int resetCount = 1;

        /// <summary>
        /// Returns "10000" as soon as the background task is queued, before any invoice is fetched.
        /// respStr carries the progress id the caller polls, and errMsg is set only when the
        /// request cannot be parsed.
        /// </summary>
        public static string get_FPXX(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            string retStaus = "";
            try
            {
                getFPXX req = JsonConvert.DeserializeObject<getFPXX>(reqStr);
                // new_progress hands back the progress id through respStr, which is wrapped into
                // JSON below.
                progress progress = progressAdmin.new_progress(out respStr);
                //创建主进度
                progress.proId = "1";
                progress.proSum++;//获取发票主进度

                // proSum counts the top-level steps that the worker advances with proNow: one for
                // the token plus one per side. For example, "-1" gives 3: token, input and output.
                switch (req.zzhlx)
                {
                    case "-1":
                        //同步期判断
                        progress.proSum += 2;
                        break;
                    case "1":
                        //进销项判断
                        progress.proSum++;
                        break;
                    case "0":
                        //进销项判断
                        progress.proSum++;
                        break;
                }

                respStr = "{\"progress_id\":\"" + respStr + "\"}";
                // Fire and forget: the task is not awaited, so any exception inside it lands on
                // the progress node as 49000 rather than in the return value. over() runs in every
                // case, so the root node always finishes.
                var task = Task.Factory.StartNew(() =>
                {
                    try
                    {

                        get_FPXX(req, ref progress);
                    }
                    catch (Exception err)
                    {
                        progress.error = true;
                        progress.errorcode = "49000";
                        progress.errormsg = err.ToString();
                        LogHelper.Log(LogFileName, err.ToString());

                    }
                    progress.over();
                });
                retStaus = "10000";
            }
            catch
            {
                // Reached when deserialization or progress creation throws; no task is started in
                // that case.
                errMsg = "参数错误";
                retStaus = "49000";

            }

            return retStaus;

        }


        /// <summary>
        /// Obtains a token, then runs the input and output sides in order, stopping at the first
        /// side that fails. It writes its results only to the progress tree.
        /// </summary>
        private static void get_FPXX(getFPXX req, ref progress progress)
        {
            string key1 = "";
            //获取token
            progress progress_token = new progress(progress.getSendid());
            progress_token.proId = "3";
            progress_token.proSum = 1;
            progress.Add(progress_token);

            // Tries three sources in turn, each used only if the one before left the token empty:
            // a stored token for the taxpayer, an account and password login, then a device
            // password login.
            if (string.IsNullOrEmpty(req.token))
            {
                req.token = QyxxManager.GetFpdkToken(req.qysh);
            }
            if (string.IsNullOrEmpty(req.token))
            {

                // key1 keeps the platform code from this login, so the error code below can tell a
                // "2" answer apart from other failures.
                if (!string.IsNullOrEmpty(req.acnt) && !string.IsNullOrEmpty(req.pwd))
                {
                    string res_data = "";
                    // Failure text from the call is written straight into the token node's
                    // errormsg, which is cleared again once a token is found.
                    string retStaus = HeBeiETaxExt.Invoke("{\"func\":\"login_fpdk\",\"params\":{\"nsrsbh\":" + JsonText(req.qysh) + ",\"username\":" + JsonText(req.acnt) + ",\"password\":" + JsonConvert.SerializeObject(req.pwd) + "}}", out res_data, out progress_token.errormsg);
                    if (retStaus == "10000")
                    {
                        JObject jo = JObject.Parse(res_data);
                        key1 = jo["code"].ToString();
                        if (key1 == "0" && !string.IsNullOrEmpty(jo["token"].ToString())) req.token = jo["token"].ToString();
                        else progress_token.errormsg = jo["msg"].ToString();
                    }

                }
            }
            if (string.IsNullOrEmpty(req.token))
            {
                if (!string.IsNullOrEmpty(req.devicepwd))
                {
                    string res_data = "";
                    string retStaus = FpdkExt.Invoke("{\"func\":\"login\",\"params\":{\"cert\":" + JsonText(req.qysh) + ",\"dqbm\":" + JsonText(req.dqbm) + ",\"password\":" + JsonText(req.devicepwd) + "}}", out res_data, out progress_token.errormsg);
                    if (retStaus == "10000")
                    {
                        JObject jo = JObject.Parse(res_data);
                        if (jo["code"].ToString() == "0" && !string.IsNullOrEmpty(jo["token"].ToString())) req.token = jo["token"].ToString();
                        else progress_token.errormsg = jo["msg"].ToString();

                    }

                }
            }

            // With no token the node is failed and the method returns; the root node is still
            // finished by the task wrapper.
            if (string.IsNullOrEmpty(req.token))
            {
                progress_token.error = true;
                progress_token.errorcode = "40002";
                // 49001 is used only when the account login answered code "2"; every other way of
                // ending without a token gives 40002.
                if (key1 == "2") progress_token.errorcode = "49001";
                return;
            }
            progress_token.errormsg = "";
            progress_token.over();


            progress.proNow++;

            // Input runs before output. When zzhlx is "-1" and input fails, output is never
            // attempted.
            if (req.zzhlx == "0" || req.zzhlx == "-1")
            {
                if (!get_FPXX(req, ref progress, true)) return;//进销项统一起来
                progress.proNow++;

            }
            if (req.zzhlx == "1" || req.zzhlx == "-1")
            {
                if (!get_FPXX(req, ref progress, false)) return;
                //同步期
                progress.proNow++;
            }
        }

        /// <summary>
        /// Runs one side. jx true means input, with progress id "5", jxxbs "1" and zzhlx "0"; false
        /// means output, with "6", "2" and "1". It collects all types and months into one table,
        /// saves it, publishes it, and then fetches details if fpmx is set.
        /// </summary>
        private static bool get_FPXX(getFPXX req, ref progress progress, bool jx)
        {

            // A GUID without hyphens gives a unique table name per call, so concurrent runs on the
            // same taxpayer database do not share detail work tables.
            string temp_table = "swszzh_cx" + System.Guid.NewGuid().ToString().Replace("-", "");
            string sql_get = "";
            SQLAdmin sqlAdmin = new SQLAdmin(req.qysh);
            string jxfx = jx ? "5" : "6";
            progress progress_jxfx = new progress(progress.getSendid());
            progress_jxfx.proId = jxfx;
            // Two steps when details are wanted (list, then details), otherwise one.
            progress_jxfx.proSum = req.fpmx ? 2 : 1;
            progress.Add(progress_jxfx);


            //分页获取数据
            progress progress_fpxx = new progress(progress.getSendid());
            progress_fpxx.proId = jxfx + ".1";
            progress_fpxx.proSum = 2;
            progress_jxfx.Add(progress_fpxx);

            progress progress_fpxx_page = new progress(progress.getSendid());
            progress_fpxx_page.proId = jxfx + ".1.1";
            progress_fpxx_page.proSum = req.fplxs.Count;
            progress_fpxx.Add(progress_fpxx_page);
            DataTable dt_fp_all = new DataTable();

            // dt_fp_all is shared by every type and month and is passed by ref, because the first
            // rows replace it with a table whose schema is read from the local database.
            foreach (string item in req.fplxs)
            {
                // Type "83" counts as done on the output side without any request.
                if (item == "83" && !jx)
                {
                    progress_fpxx_page.proNow++;
                    continue;
                }
                if (!get_FPXX_fplx(ref dt_fp_all, req, item, ref progress_fpxx_page, jx))
                {
                    progress_fpxx_page.over();
                    return false;
                }
                progress_fpxx_page.proNow++;

            }
            progress_fpxx_page.over();

            // The collected list is published on node ".1" before saving, so the caller sees it
            // even if saving fails.
            progress_fpxx.data = JToken.Parse(DataTable_JSON.DTToString(dt_fp_all));
            progress_fpxx.proNow++;


            //保存数据
            progress progress_savefpxx = new progress(progress.getSendid());
            progress_savefpxx.proId = jxfx + ".1.2";
            progress_savefpxx.proSum = 1;
            progress_fpxx.Add(progress_savefpxx);


            // The rows are written to the table named by dt_fp_all.TableName, which the loaders
            // set to the local list table's name.
            if (!sqlAdmin.insert(dt_fp_all, 500))
            {
                progress_savefpxx.error = true;
                progress_savefpxx.errorcode = "41201";
                progress_savefpxx.errormsg = "保存失败";
                progress_savefpxx.over();
                return false;
            }
            if (req.ls_pending != null)
            {
                sqlAdmin.insert(req.ls_pending, 500);
                req.ls_pending = null;
            }
            if (req.fpmx)
            {
                // "where 1=0" copies the list table's columns with no rows, giving an empty work
                // table that holds just this run's invoices.
                sql_get = "CREATE TABLE " + temp_table + " AS SELECT * FROM swszzh_cx where 1=0";
                sqlAdmin.query(sql_get);

                // Renaming sends the same rows into the work table; the detail step joins against
                // it to find which invoices are in this run.
                dt_fp_all.TableName = temp_table;
                if (!sqlAdmin.insert(dt_fp_all, 500))
                {
                    progress_savefpxx.error = true;
                    progress_savefpxx.errorcode = "41202";
                    progress_savefpxx.errormsg = "保存失败";
                    sqlAdmin.query("DROP TABLE " + temp_table);
                    progress_savefpxx.over();
                    return false;
                }

            }

            progress_savefpxx.over();

            progress_fpxx.proNow++;

            progress_fpxx.over();

            progress_jxfx.proNow++;


            // Details are fetched only after the list has been saved into the work table, because
            // the detail queries read from it.
            if (req.fpmx)
            {
                //分票详情
                if (!get_FPXX_mx(jxfx, temp_table, jx, ref progress_jxfx, req.qysh, req.dqbm, req.fply))
                {
                    sqlAdmin.query("DROP TABLE " + temp_table);
                    return false;
                }
                progress_jxfx.proNow++;

            }
            progress_jxfx.over();

            return true;
        }

        /// <summary>
        /// Fetches details for the invoices in temp_table that have no stored detail yet, saves
        /// them, then returns all details for those invoices, both new and previously stored, under
        /// node idcode + ".2". It also drops temp_table on success.
        /// </summary>
        public static bool get_FPXX_mx(
           string idcode,
           string temp_table,
           bool jx,
           ref progress progress_main,
           string qysh,
           string dqbm,
           string fply
           )
        {
            // "-1" is sent to the detail call as "2".
            if (fply == "-1") fply = "2";
            progress progress_mian_fpxx = new progress(progress_main.getSendid());
            progress_mian_fpxx.proId = idcode + ".2";
            // Four steps: find missing details, fetch them, save them, read back and publish.
            progress_mian_fpxx.proSum = 4;
            progress_main.Add(progress_mian_fpxx);

            SQLAdmin sqlAdmin = new SQLAdmin(qysh);
            string sql_get = "";
            // Each part of the union picks invoices with no matching fpdm and fphm row in the
            // detail table for their type: "03" uses the _jdc table, "15" the _esc table and every
            // other type the plain table. Re-runs therefore fetch only what is new.
            sql_get = "SELECT m.fpdm,m.fphm,m.fplx_dm,m.kprq from " + temp_table + " m\r\n" +
                      "LEFT JOIN fpxz_fpcx d on d.fpdm=m.fpdm and d.fphm=m.fphm\r\n" +
                      "WHERE (d.fphm ISNULL or d.fpdm ISNULL) AND fplx_dm!='03' AND fplx_dm!='15' \r\n" +
                      "UNION ALL\r\n" +
                      "SELECT m.fpdm,m.fphm,m.fplx_dm,m.kprq from " + temp_table + " m\r\n" +
                      "LEFT JOIN fpxz_fpcx_jdc d on d.fpdm=m.fpdm and d.fphm=m.fphm\r\n" +
                      "WHERE (d.fphm ISNULL or d.fpdm ISNULL) AND fplx_dm='03'  \r\n" +
                      "UNION ALL\r\n" +
                      "SELECT m.fpdm,m.fphm,m.fplx_dm,m.kprq from " + temp_table + " m\r\n" +
                      "LEFT JOIN fpxz_fpcx_esc d on d.fpdm=m.fpdm and d.fphm=m.fphm\r\n" +
                      "WHERE (d.fphm ISNULL or d.fpdm ISNULL) AND fplx_dm='15' ";

            DataTable dt_curr = sqlAdmin.query(sql_get);
            progress_mian_fpxx.proNow++;

            progress progress_mian_fpmx_all = new progress(progress_main.getSendid());
            progress_mian_fpmx_all.proId = idcode + ".2.1";
            // One progress unit per invoice to fetch; with zero rows the loop below is skipped and
            // the four inserts still run on empty tables.
            progress_mian_fpmx_all.proSum = dt_curr.Rows.Count;
            progress_mian_fpxx.Add(progress_mian_fpmx_all);

            DataTable dt_fpxx = new DataTable();
            DataTable dt_fpxx_jdc = new DataTable();
            DataTable dt_fpxx_esc = new DataTable();
            DataTable dt_fpxx_hwxxs = new DataTable();

            // Any failure on a single invoice fails the whole detail step and leaves already
            // fetched rows unsaved.
            foreach (DataRow dr in dt_curr.Rows)
            {
                string reqStr = "";
                string res_data = "";
                if (!fpxz_fpcx(qysh, dqbm, fply, dr["fplx_dm"].ToString(), jx, dr["kprq"].ToString(), dr["fpdm"].ToString(), dr["fphm"].ToString(), ref reqStr, ref res_data, ref progress_mian_fpmx_all.errormsg))
                {
                    progress_mian_fpmx_all.error = true;
                    progress_mian_fpmx_all.errorcode = "42101";
                    progress_mian_fpmx_all.over();
                    return false;
                }
                JObject jo = JObject.Parse(res_data);

                // A missing key1 is accepted; only a present value other than "200" fails, and the
                // message falls back to the raw response when key2 is absent.
                if (jo["key1"] != null && jo["key1"].ToString() != "200")
                {
                    progress_mian_fpmx_all.error = true;
                    progress_mian_fpmx_all.errorcode = "42102";
                    progress_mian_fpmx_all.errormsg = jo["key2"] != null ? jo["key2"].ToString() : res_data;
                    progress_mian_fpmx_all.over();

                    return false;
                }
                List<DataTable> dts = new List<DataTable>();
                // getDataTables turns the response into tables: the first holds the invoice
                // header, and an optional second one holds goods lines.
                if (pelteria_fpdk_x86.getDataTables("fpxz_fpcx", reqStr, ref res_data, ref progress_mian_fpmx_all.errormsg, ref dts))
                {
                    switch (dr["fplx_dm"].ToString())
                    {
                        case "03":
                            // While an accumulator has no rows, its schema is reloaded from the
                            // local table that shares the converted table's name. Rows are then
                            // copied column by column by name, so fields the local table lacks are
                            // dropped and missing ones stay null.
                            if (dt_fpxx_jdc.Rows.Count == 0)
                            {
                                dt_fpxx_jdc = sqlAdmin.query("select * from " + dts[0].TableName + " where 1=0");
                                dt_fpxx_jdc.TableName = dts[0].TableName;
                            }
                            foreach (DataRow drs in dts[0].Rows)
                            {
                                var r = dt_fpxx_jdc.NewRow();
                                for (int i = 0; i < dt_fpxx_jdc.Columns.Count; i++)
                                {
                                    var key = dt_fpxx_jdc.Columns[i].ColumnName;
                                    if (drs.Table.Columns.Contains(key)) r[key] = drs[key];
                                }
                                dt_fpxx_jdc.Rows.Add(r);
                            }

                            break;
                        case "15":
                            if (dt_fpxx_esc.Rows.Count == 0)
                            {
                                dt_fpxx_esc = sqlAdmin.query("select * from " + dts[0].TableName + " where 1=0");
                                dt_fpxx_esc.TableName = dts[0].TableName;
                            }
                            foreach (DataRow drs in dts[0].Rows)
                            {
                                var r = dt_fpxx_esc.NewRow();
                                for (int i = 0; i < dt_fpxx_esc.Columns.Count; i++)
                                {
                                    var key = dt_fpxx_esc.Columns[i].ColumnName;
                                    if (drs.Table.Columns.Contains(key)) r[key] = drs[key];
                                }
                                dt_fpxx_esc.Rows.Add(r);
                            }
                            break;
                        default:
                            if (dt_fpxx.Rows.Count == 0)
                            {
                                dt_fpxx = sqlAdmin.query("select * from " + dts[0].TableName + " where 1=0");
                                dt_fpxx.TableName = dts[0].TableName;
                            }
                            foreach (DataRow drs in dts[0].Rows)
                            {
                                var r = dt_fpxx.NewRow();
                                for (int i = 0; i < dt_fpxx.Columns.Count; i++)
                                {
                                    var key = dt_fpxx.Columns[i].ColumnName;
                                    if (drs.Table.Columns.Contains(key)) r[key] = drs[key];
                                }
                                dt_fpxx.Rows.Add(r);
                            }
                            break;
                    }

                    //处理第二张表 货物信息
                    if (dts.Count > 1)
                    {
                        // Goods lines from every invoice type go into one shared accumulator, set
                        // up the same way as the header tables.
                        if (dt_fpxx_hwxxs.Rows.Count == 0)
                        {
                            dt_fpxx_hwxxs = sqlAdmin.query("select * from " + dts[1].TableName + " where 1=0");
                            dt_fpxx_hwxxs.TableName = dts[1].TableName;
                        }
                        foreach (DataRow drs in dts[1].Rows)
                        {
                            var r = dt_fpxx_hwxxs.NewRow();
                            for (int i = 0; i < dt_fpxx_hwxxs.Columns.Count; i++)
                            {
                                var key = dt_fpxx_hwxxs.Columns[i].ColumnName;
                                if (drs.Table.Columns.Contains(key)) r[key] = drs[key];
                            }
                            dt_fpxx_hwxxs.Rows.Add(r);
                        }
                    }
                }
                else
                {
                    progress_mian_fpmx_all.error = true;
                    progress_mian_fpmx_all.errorcode = "42103";
                    progress_mian_fpmx_all.errormsg = "格式化数据失败";
                    progress_mian_fpmx_all.over();
                    return false;
                }
                progress_mian_fpmx_all.proNow++;
            }
            progress_mian_fpmx_all.over();
            progress_mian_fpxx.proNow++;
            progress progress_mian_fpxx_save = new progress(progress_main.getSendid());
            progress_mian_fpxx_save.proId = idcode + ".2.2";
            progress_mian_fpxx_save.proSum = 4;
            progress_mian_fpxx.Add(progress_mian_fpxx_save);

            if (!sqlAdmin.insert(dt_fpxx, 500))
            {
                progress_mian_fpxx_save.error = true;
                progress_mian_fpxx_save.errorcode = "42201";
                progress_mian_fpxx_save.errormsg = "保存失败";
                progress_mian_fpxx_save.over();
                return false;
            }
            progress_mian_fpxx_save.proNow++;
            if (!sqlAdmin.insert(dt_fpxx_jdc, 500))
            {
                progress_mian_fpxx_save.error = true;
                progress_mian_fpxx_save.errorcode = "42202";
                progress_mian_fpxx_save.errormsg = "保存失败";
                progress_mian_fpxx_save.over();
                return false;
            }
            progress_mian_fpxx_save.proNow++;
            if (!sqlAdmin.insert(dt_fpxx_esc, 500))
            {
                progress_mian_fpxx_save.error = true;
                progress_mian_fpxx_save.errorcode = "42203";
                progress_mian_fpxx_save.errormsg = "保存失败";
                progress_mian_fpxx_save.over();
                return false;
            }
            progress_mian_fpxx_save.proNow++;
            if (!sqlAdmin.insert(dt_fpxx_hwxxs, 500))
            {
                progress_mian_fpxx_save.error = true;
                progress_mian_fpxx_save.errorcode = "42204";
                progress_mian_fpxx_save.errormsg = "保存失败";
                progress_mian_fpxx_save.over();
                return false;
            }
            progress_mian_fpxx_save.proNow++;
            progress_mian_fpxx_save.over();
            progress_mian_fpxx.proNow++;

            // Inner joins with the work table return every detail row for this run's invoices,
            // including those stored by earlier runs that the union above skipped.
            sql_get = "select  d.* from " + temp_table + " m\r\n" +
                      "INNER JOIN fpxz_fpcx d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            DataTable data0 = sqlAdmin.query(sql_get);
            sql_get = "select  d.* from " + temp_table + " m\r\n" +
                      "INNER JOIN fpxz_fpcx_jdc d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            DataTable data1 = sqlAdmin.query(sql_get);
            sql_get = "select  d.* from " + temp_table + " m\r\n" +
                      "INNER JOIN fpxz_fpcx_esc d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            DataTable data2 = sqlAdmin.query(sql_get);
            sql_get = "select  d.* from " + temp_table + " m\r\n" +
                      "INNER JOIN fpxz_fpcx_hwxxs d on d.fpdm=m.fpdm and d.fphm=m.fphm";
            DataTable data3 = sqlAdmin.query(sql_get);
            // On success the work table is dropped here, after all four reads.
            sql_get = "DROP TABLE " + temp_table;
            sqlAdmin.query(sql_get);


            // Publishes {fp:{main,mx},jdcfp,escfp}, where main is the plain headers and mx the
            // goods lines.
            progress_mian_fpxx.data = JObject.Parse("{\"fp\":{\"main\":" + DataTable_JSON.DTToString(data0) + ",\"mx\":" + DataTable_JSON.DTToString(data3) + "},\"jdcfp\":" + DataTable_JSON.DTToString(data1) + ",\"escfp\":" + DataTable_JSON.DTToString(data2) + "}");
            progress_mian_fpxx.proNow++;
            progress_mian_fpxx.over();

            return true;

        }

        /// <summary>
        /// Fetches one invoice type across the request range, one month window at a time, appending
        /// to dt_fp_all. It stops at the first month that fails.
        /// </summary>
        private static bool get_FPXX_fplx(
          ref DataTable dt_fp_all,
          getFPXX req,
          string fplx,
          ref progress progress,
          bool jx)
        {


            //分页创建进度
            progress progress_fplx = new progress(progress.getSendid());

            progress_fplx.proId = (jx ? "5" : "6") + ".1.1." + fplx;
            progress_fplx.proSum = 1;

            // Counts month windows to size the progress node: a range of three whole months gives
            // proSum 3.
            while (req.rq_q.AddMonths(progress_fplx.proSum + 1).AddSeconds(-1) <= req.rq_z)
            {
                progress_fplx.proSum++;
            }

            progress.Add(progress_fplx);



            //定义拆分开始时间点
            DateTime begin = req.rq_q;

            //一个月一次拆分循环
            while (begin.AddMonths(1).AddSeconds(-1) <= req.rq_z)
            {
                // Each window starts at begin and ends one second before begin plus one month,
                // matching the loop test. When rq_q is the first of a month and rq_z has passed
                // through its setter, the windows are exactly the calendar months, and the last
                // one ends at rq_z.
                if (get_FPXX_fplx_oneMonth(ref dt_fp_all, req, fplx, begin, ref progress_fplx, jx))
                {
                    begin = begin.AddMonths(1);

                }
                else
                {
                    progress_fplx.over();
                    return false;
                }

                progress_fplx.proNow++;
            }
            progress_fplx.over();
            return true;
        }

        /// <summary>
        /// Serves one month from the local database. sql_have checks for the marker row that says
        /// the month was fetched before. It returns false without touching dt_fp_all when no marker
        /// exists, so the caller fetches remotely.
        /// </summary>
        public static bool read_local_table(ref DataTable dt_fp_all, string qysh, string sql_have, string TableName, string sql, params object[] args)
        {
            SQLAdmin sqlAdmin = new SQLAdmin(qysh);
            DataTable dt_have = sqlAdmin.query(sql_have);
            if (dt_have.Rows.Count > 0)
            {
                DataTable dt_one = sqlAdmin.query(sql, args);
                // A table with no columns yet is replaced by a copy of the cached rows and takes
                // the given name. Otherwise rows are appended column by column, keeping only
                // columns that both tables share.
                if (dt_fp_all.Columns.Count == 0)
                {
                    dt_fp_all = dt_one.Copy();
                    dt_fp_all.TableName = TableName;
                }
                else
                {
                    foreach (DataRow dr in dt_one.Rows)
                    {
                        var dr_new = dt_fp_all.NewRow();
                        for (int i = 0; i < dt_fp_all.Columns.Count; i++)
                        {
                            if (dr.Table.Columns.Contains(dt_fp_all.Columns[i].ColumnName))
                                dr_new[dt_fp_all.Columns[i].ColumnName] = dr[dt_fp_all.Columns[i].ColumnName];
                        }
                        dt_fp_all.Rows.Add(dr_new);
                    }
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; null becomes an
        /// empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// The condition on fplx_dm that keeps a cached list to the invoice source fply, as the
        /// other cached lists read it: 0 the ordinary types, 1 types 31, 32 and 83, any other value
        /// types 008 and 010; "-1" takes all.
        /// </summary>
        internal static string FplyFilter(string fply)
        {
            return fply == "-1" ? "" : (fply == "0" ? " and fplx_dm!='31' and fplx_dm!='32' and fplx_dm!='83' and fplx_dm!='008' and fplx_dm!='010'" : (fply == "1" ? " and fplx_dm in ('31','32','83')" : " and fplx_dm in ('008','010')"));
        }

        /// <summary>
        /// Serializes to a complete JSON string literal, quotes included, so values are escaped
        /// when concatenated into request bodies; null becomes "".
        /// </summary>
        private static string JsonText(string value)
        {
            return JsonConvert.SerializeObject(value ?? "");
        }

        /// <summary>
        /// Compares the first day of each month, so this is true only for months strictly before
        /// the current one. The current month is always fetched live and never marked as cached.
        /// </summary>
        private static bool IsPastMonth(DateTime begin)
        {
            return new DateTime(begin.Year, begin.Month, 1) < new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        }

        /// <summary>
        /// Loads one type for one month window into dt_fp_all, from the local cache when allowed or
        /// else page by page from the platform. A past month fetched live is recorded as cached.
        /// Failures are 41101 when the call fails, 41102 when key1 is not "200" and 41103 when
        /// conversion fails.
        /// </summary>
        private static bool get_FPXX_fplx_oneMonth(
           ref DataTable dt_fp_all,
           getFPXX req,
           string fplx,
           DateTime begin,
           ref progress progress,
           bool jx)
        {
            progress progress_month = new progress(progress.getSendid());
            progress_month.proName = "正在分页获取" + begin.ToString("yyyy年-MM月") + "发票";
            //判断查询的月份小于当前月份  并从本地取值
            if (req.real == "0" && IsPastMonth(begin))
            {
                // The cache key is the month, type, fpzt, fply and side, so changing any filter
                // forces a fresh fetch. In SQLite, substr(kprq,0,8) returns the first 7
                // characters, which is the "yyyy-MM" part of kprq. The rows read keep to the
                // status (fpzt_dm) and the source, which follows the type as in the other cached
                // lists; "-1" takes all.
                if (read_local_table(
                    ref dt_fp_all,
                    req.qysh,
                    "select * from swszzh_cx_ls where rq_q='" + begin.ToString("yyyy-MM") + "' and fplx='" + SqlText(fplx) + "' and fpzt='" + SqlText(req.fpzt) + "' and fply='" + SqlText(req.fply) + "' and jxxbs ='" + (jx ? "1" : "2") + "'",
                    "swszzh_cx",
                    "SELECT * FROM swszzh_cx where substr(kprq,0,8)='" + begin.ToString("yyyy-MM") + "' and jxxbs ='" + (jx ? "1" : "2") + "' and fplx_dm='" + SqlText(fplx) + "'"
                        + (req.fpzt == "-1" ? "" : " and fpzt_dm=@p0")
                        + FplyFilter(req.fply),
                    req.fpzt
                    ))
                {
                    progress_month.proSum = 1;
                    progress.Add(progress_month);
                    progress_month.over();
                    return true;
                }
            }

            //读缓存  如果读不到 继续往下执行
            string res_data = "";
            string resetStr = "";
            int pageSum = 0;

            // i starts at 1 so page 0 is always requested. The page count it carries is only known
            // after that first answer, and the loop ends once page reaches it.
            for (int i = 1, CurrentSize = 100, page = 0; page < i; page++)
            {
                if (swszzh_cx(req, fplx, begin, jx, page, CurrentSize, ref resetStr, ref res_data, ref progress_month.errormsg))
                {
                    JObject jo = JObject.Parse(res_data);
                    if (jo["key1"].ToString() == "200")
                    {
                        if (page == 0)
                        {
                            pageSum = int.Parse(jo["key3"]["iTotalRecords"].ToString());
                            // Ceiling of total records over 100 pages: 250 records give 2 + 1 = 3,
                            // so pages 0 to 2, while exactly 100 give 1. With zero records i
                            // becomes 0, the loop ends after page 0, and proSum is kept at 1.
                            i = pageSum / CurrentSize + (pageSum % CurrentSize > 0 ? 1 : 0);
                            progress_month.proSum = i == 0 ? 1 : i;
                            progress.Add(progress_month);
                        }

                        // With no records, page 0 is only used for its count and nothing is
                        // appended.
                        if (pageSum > 0)
                        {
                            List<DataTable> dts = new List<DataTable>();
                            if (pelteria_fpdk_x86.getDataTables("swszzh_cx", resetStr, ref res_data, ref progress_month.errormsg, ref dts))
                            {
                                // The first rows fetched into an empty table reset its schema from
                                // the local table with the converted table's name, so later
                                // inserts match that table.
                                if (dt_fp_all.Rows.Count == 0)
                                {
                                    SQLAdmin sqlAdmin = new SQLAdmin(req.qysh);
                                    dt_fp_all = sqlAdmin.query("select * from " + dts[0].TableName + " where 1=0");
                                    dt_fp_all.TableName = dts[0].TableName;
                                }
                                foreach (DataRow dr in dts[0].Rows)
                                {
                                    var dr_new = dt_fp_all.NewRow();
                                    for (int j = 0; j < dt_fp_all.Columns.Count; j++)
                                    {
                                        if (dr.Table.Columns.Contains(dt_fp_all.Columns[j].ColumnName))
                                            dr_new[dt_fp_all.Columns[j].ColumnName] = dr[dt_fp_all.Columns[j].ColumnName];
                                    }
                                    dt_fp_all.Rows.Add(dr_new);
                                }
                            }
                            else
                            {
                                progress_month.error = true;
                                progress_month.errorcode = "41103";
                                progress_month.over();
                                return false;
                            }

                        }

                    }
                    else
                    {
                        // The month node joins the tree only after the first answer. On an early
                        // failure it is added here, so the error stays visible.
                        if (page == 0)
                        {
                            progress.Add(progress_month);
                        }
                        progress_month.error = true;
                        progress_month.errorcode = "41102";
                        progress_month.errormsg = res_data;
                        progress_month.over();
                        return false;
                    }
                }
                else
                {
                    if (page == 0)
                    {
                        progress.Add(progress_month);
                    }
                    progress_month.error = true;
                    progress_month.errorcode = "41101";
                    progress_month.over();
                    return false;
                }
                // One progress unit per page fetched.
                progress_month.proNow++;


            }
            //已经获取 当前月份小于本月 保存到本地
            if (IsPastMonth(begin))
            {
                // Queues the marker row that read_local_table looks for. get_FPXX writes it only
                // after the invoice rows, collected across all types and months, are saved.
                DataTable dt = new DataTable("swszzh_cx_ls");
                dt.Columns.Add("rq_q");
                dt.Columns.Add("fplx");
                dt.Columns.Add("fpzt");
                dt.Columns.Add("fply");
                dt.Columns.Add("jxxbs");
                var dr = dt.NewRow();
                dr["rq_q"] = begin.ToString("yyyy-MM");
                dr["fplx"] = fplx;
                dr["fpzt"] = req.fpzt;
                dr["fply"] = req.fply;
                dr["jxxbs"] = jx ? "1" : "2";
                dt.Rows.Add(dr);
                if (req.ls_pending == null) req.ls_pending = dt;
                else req.ls_pending.ImportRow(dr);
            }


            progress_month.over();

            return true;

        }

        /// <summary>
        /// Sends one page request for a month window and returns the request body through reqStr,
        /// because the converter needs it together with the response.
        /// </summary>
        private static bool swszzh_cx(getFPXX req, string fplx, DateTime begin, bool jx, int page, int pagNums, ref string reqStr, ref string res_data, ref string errormsg)
        {
            string rq_q = begin.ToString("yyyy-MM-dd");
            // The end date is the window's last second, formatted as a date; a window starting on
            // the first ends on that month's last day.
            string rq_z = begin.AddMonths(1).AddSeconds(-1).ToString("yyyy-MM-dd");
            string zzhlx = jx ? "0" : "1";
            string nsrsbhs = "";
            string fpdm = "";
            string fphm = "";
            reqStr = "{\"Cert\":" + JsonText(req.qysh) + ",\"dqbm\":" + JsonText(req.dqbm) + ",\"page\":\"" + page.ToString() + "\",\"pagNums\":\"" + pagNums.ToString() + "\",\"fplxs\":" + JsonText(fplx) + ",\"rq_q\":\"" + rq_q + "\",\"rq_z\":\"" + rq_z + "\",\"zzhlx\":\"" + zzhlx + "\",\"fpzt\":" + JsonText(req.fpzt) + ",\"fply\":" + JsonText(req.fply) + ",\"nsrsbhs\":" + JsonText(nsrsbhs) + ",\"fpdm\":" + JsonText(fpdm) + ",\"fphm\":" + JsonText(fphm) + "}";
            // Returns on the first "10000" status; otherwise it returns false after resetCount
            // attempts, with errormsg from the last one.
            for (int i = 0; i < resetCount; i++)
            {
                string retStaus = pelteria_fpdk.InvokeFun("{\"func\":\"swszzh_cx\",\"params\":" + reqStr + "}", out res_data, out errormsg);
                if (retStaus == "10000")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Requests the detail of one invoice. The stored type code is converted to the request's
        /// type and, for some types, fply is overridden.
        /// </summary>
        private static bool fpxz_fpcx(
            string qysh,
            string dqbm,
            string fply,
            string fplx,
            bool jx,
            string kprq,
            string fpdm,
            string fphm,
            ref string reqStr, ref string res_data, ref string errormsg)
        {

            string jxxbs = jx ? "1" : "2";
            int iFplx = 0;
            // Non-numeric codes are first converted to a type code; numeric strings such as "008"
            // are kept as given.
            if (!int.TryParse(fplx, out iFplx)) fplx = InvoiceQueryBase.get_fplx_dm(fplx);
            // Codes not listed here are sent unchanged, and fply stays as passed in.
            switch (fplx)
            {
                case "01":
                    fplx = "1"; fply = "0";
                    break;
                case "03":
                    fplx = "2";
                    break;
                case "04":
                    fplx = "3"; fply = "0";
                    break;
                case "008":
                    fplx = "7"; fply = "2";
                    break;
                case "31":
                    fplx = "7"; fply = "1";
                    break;
                case "08":
                    fplx = "7"; fply = "0";
                    break;
                case "010":
                    fplx = "4"; fply = "2";
                    break;
                case "32":
                    fplx = "4"; fply = "1";
                    break;
                case "10":
                    fplx = "4"; fply = "0";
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
            // When fpdm holds one of these marker texts, the real code and number are packed in
            // fphm: its first 12 characters become fpdm and the rest fphm. A 20-character fphm,
            // for example, splits into 12 and 8, so fphm must hold at least 12 characters here.
            if (fpdm.Contains("全电发票") || fpdm.Contains("数电票"))
            {
                fpdm = fphm.Substring(0, 12);
                fphm = fphm.Substring(12, fphm.Length - 12);
            }

            reqStr = "{\"Cert\":" + JsonText(qysh) + ",\"dqbm\":" + JsonText(dqbm) + ",\"kprq\":" + JsonText(kprq) + ",\"sjlx\":\"" + jxxbs + "\",\"fplx\":" + JsonText(fplx) + ",\"fply\":" + JsonText(fply) + ",\"fpdm\":" + JsonText(fpdm) + ",\"fphm\":" + JsonText(fphm) + "}";

            for (int i = 0; i < resetCount; i++)
            {
                string retStaus = pelteria_fpdk.InvokeFun("{\"func\":\"fpxz_fpcx\",\"params\":" + reqStr + "}", out res_data, out errormsg);
                if (retStaus == "10000")
                {

                    try
                    {
                        // A "10000" status is accepted only when the body parses as JSON. An
                        // unparsable body is logged and the next attempt runs, and with one
                        // attempt the method returns false.
                        JObject tempJobj = JObject.Parse(res_data);
                        return true;
                    }
                    catch
                    {
                        LogHelper.Log(LogFileName, res_data);
                        continue;
                    }

                }
            }

            return false;
        }
    }

}
