/*
 * Runs a background job that signs in to the deduction platform, pulls several invoice lists page
 * by page, and stores them in a per-taxpayer local database, reporting every step through nested
 * progress objects. The public get_JXGX parses the request, sizes the top-level progress, returns
 * its id at once and starts a task. The private get_JXGX gets a token and then runs steps 7, 8, 9,
 * 10 and 11 in a fixed order. Each step goes through the step runner, the list fetch (paged, or
 * per month for step 11) and the save. The request instance carries shared state between calls:
 * token, have_dq, have_wq and tjyf. A failing call returns false, which stops the chain and leaves
 * an error code on the innermost progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using FaPiaoService.PellaTix.ExternalInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using FaPiaoService.PellaTix.ExternalInterface.HuBei.DeductionQuery;
using FaPiaoService.PellaTix.InternalInterface;
using FaPiaoService.PellaTix.InternalInterface.FPDK;
using FaPiaoService.PellaTix.CommonBase.DataBase;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;

namespace FaPiaoService.PellaTix.StrategyFunction.FaPiao
{
    /// <summary>
    /// Serves both as the request, with JSON property names mapped onto fields, and as the home of
    /// the static job steps. Each run mutates its own deserialized instance, and that instance's
    /// private fields pass state from one step to the next.
    /// </summary>
    class DeductionQuery2
    {
        /// <summary>
        /// 获取已勾选发票方法
        /// </summary>
        /// <param name="reqStr">请求参数</param>
        /// <param name="respStr">进度编号返回数据</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回编码</returns>
        public static string get_JXGX(string reqStr, out string respStr, out string errMsg)
        {
            // The out values start empty so that a parse failure still hands the caller defined
            // strings.
            errMsg = "";
            respStr = "";
            string return_code;
            try
            {
                // If reqStr is not valid JSON or a date cannot be parsed, the exception drops to
                // the outer catch, which returns "49000" and starts no job.
                DeductionQuery2 req = JsonConvert.DeserializeObject<DeductionQuery2>(reqStr);

                // new_progress hands the id back through respStr, and the id is wrapped into the
                // JSON reply below.
                progress progress = progressAdmin.new_progress(out respStr);
                progress.proId = "1";
                // proSum must equal the number of proNow increments the job makes. This unit is
                // the sign-in step. For example, a period with both current and earlier months and
                // tsgx "1" gives 1 + 3 + 1 + 1 = 6.
                progress.proSum = progress.proSum + 1;

                // The TaxPeriodEnd setter moves ssqz to the last second of its month. So when ssq
                // and ssqz name the same month, ssq is still earlier, and the current-period steps
                // are sized and run.
                if (req.TaxPeriod < req.TaxPeriodEnd)
                {
                    req.have_dq = true;

                    // Three units are reserved for steps 7, 8 and 9. The job increments proNow
                    // three times there even when step 7 is skipped.
                    progress.proSum = progress.proSum + 3;
                    // An empty tsgx also reserves the step 10 unit, because eligibility is decided
                    // later from the enterprise file and step 10 counts its unit either way.
                    if (req.SpecialDeductionFlag == "1" || string.IsNullOrEmpty(req.SpecialDeductionFlag)) progress.proSum = progress.proSum + 1;
                }

                // Earlier months exist only when ssq is after ssqq. They are fetched month by
                // month in step 11.
                if (req.TaxPeriod > req.TaxPeriodStart)
                {
                    req.have_wq = true;
                    progress.proSum = progress.proSum + 1;
                }

                // The caller gets only the id and must poll progress for the outcome.
                respStr = "{\"progress_id\":\"" + respStr + "\"}";


                // The work runs on a thread-pool task, so this method returns before any network
                // call. The lambda captures the local progress, and the inner call receives it by
                // ref.
                Task.Factory.StartNew((Action)(() =>
                {
                    try
                    {
                        get_JXGX(req, ref progress);
                    }
                    catch (Exception e)
                    {
                        // Any exception escaping the step chain is recorded on the top-level
                        // progress with code "49000" and the full exception text, and is also
                        // logged.
                        progress.error = true;
                        progress.errorcode="49000";
                        progress.errormsg = e.ToString();
                        LogHelper.Log(DeductionQuery2.LogFileName, e.ToString());
                    }
                    // over runs after both the normal path and the exception path, so the
                    // top-level progress is always closed.
                    progress.over();
                }));
                // "10000" here only means the job was queued, not that any invoices were fetched.
                return_code = "10000";
            }
            catch
            {
                // Also reached if creating the progress fails. respStr may then already hold an id
                // even though no job was started.
                errMsg = "参数错误";
                return_code = "49000";
            }
            return return_code;
        }

        /// <summary>
        /// Gets a token, then runs the fetch steps in order. Each step's false return ends the job
        /// at once, and the failure stays on that step's progress.
        /// </summary>
        private static void get_JXGX(DeductionQuery2 req, ref progress progress)
        {
            string retCode = "";//返回值用于处理
            // The sign-in step is child "3" with a single unit.
            progress progress1 = new progress(progress.getSendid());
            progress1.proId = "3";
            progress1.proSum = 1;
            progress.Add(progress1);

            //有传入token优先，没有时采用登录
            if (string.IsNullOrEmpty(req.token))
            {
                // With no token in the request, a stored token for the taxpayer is looked up
                // first.
                req.token = QyxxManager.GetFpdkToken(req.TaxpayerId);
            }
            //有传入账号密码优先采用
            if (string.IsNullOrEmpty(req.token))
            {
                // An account login is tried only when both acnt and pwd are non-empty.
                if (!string.IsNullOrEmpty(req.acnt) && !string.IsNullOrEmpty(req.Password))
                {
                    string retStr;
                    // Values go through JSON serialization so they are quoted and escaped inside
                    // the hand-built request. The invoke error text lands directly on the sign-in
                    // progress.
                    string ret = HeBeiETaxExt.Invoke("{\"func\":\"login_fpdk\",\"params\":{\"nsrsbh\":" + JsonString(req.TaxpayerId) + ",\"username\":" + JsonString(req.acnt) + ",\"password\":" + JsonConvert.SerializeObject(req.Password) + "}}", out retStr, out progress1.errormsg);
                    if (ret == "10000")
                    {
                        JObject token_jo = JObject.Parse(retStr);
                        // retCode is kept outside this block so the failure branch below can pick
                        // a different error code for a "2" reply.
                        retCode = token_jo["code"].ToString();
                        // A token is accepted only with code "0" and a non-empty value. Otherwise
                        // the platform's msg becomes the step's error text.
                        if (retCode == "0" && !string.IsNullOrEmpty(token_jo["token"].ToString()))
                            req.token = token_jo["token"].ToString();
                        else
                            progress1.errormsg = token_jo["msg"].ToString();
                    }
                }
            }
            if (string.IsNullOrEmpty(req.token))
            {
                // Device login is the last resort and runs only when no token was found and
                // devicepwd is given. Unlike the account login, it also sends dqbm.
                if (!string.IsNullOrEmpty(req.devicepwd))
                {
                    string retStr;
                    string ret = FpdkExt.Invoke("{\"func\":\"login\",\"params\":{\"cert\":" + JsonString(req.TaxpayerId) + ",\"dqbm\":" + JsonString(req.RegionCode) + ",\"password\":" + JsonString(req.devicepwd) + "}}", out retStr, out progress1.errormsg);
                    if (ret == "10000")
                    {
                        JObject token_jo1 = JObject.Parse(retStr);
                        if (token_jo1["code"].ToString() == "0" && !string.IsNullOrEmpty(token_jo1["token"].ToString()))
                            req.token = token_jo1["token"].ToString();
                        else
                            progress1.errormsg = token_jo1["msg"].ToString();
                    }
                }
            }


            // All sign-in routes failed: the code is "40002", or "49001" when the account login
            // answered with code "2". No fetch step runs.
            if (string.IsNullOrEmpty(req.token))
            {
                progress1.error = true;
                progress1.errorcode = "40002";
                if (retCode == "2") progress1.errorcode = "49001";
            }
            else
            {
                // Clears messages left by earlier failed sign-in attempts once any route has
                // produced a token.
                progress1.errormsg = "";

                progress1.over();

                progress.proNow++;

                if (req.have_dq)
                {
                    // Step 7 runs only when getwgx is "1", the default. The increment after it
                    // happens either way, which keeps proNow in line with the three reserved
                    // units.
                    if (req.FetchUnconfirmed == "1")
                    {
                        if (!get_JXGX("7", req, ref progress))
                            return;
                    }
                    progress.proNow++;
                    if (!get_JXGX("8", req, ref progress))
                        return;
                    progress.proNow++;
                    if (!get_JXGX("9", req, ref progress))
                        return;
                    progress.proNow++;

                    // Step 10 runs when tsgx is "1", or when it is empty and the enterprise file
                    // check below sets it to "1".
                    if (req.SpecialDeductionFlag == "1" || string.IsNullOrEmpty(req.SpecialDeductionFlag))
                    {
                        progress progress10 = new progress(progress.getSendid());
                        progress10.proId = "10";
                        // Step 10 has one unit for list and save, one more for details, and one
                        // more for the enterprise check when tsgx is empty. For example, empty
                        // tsgx with fpmx true gives 3.
                        progress10.proSum = req.IncludeDetails ? 2 : 1;
                        if (string.IsNullOrEmpty(req.SpecialDeductionFlag)) progress10.proSum++;
                        progress.Add(progress10);
                        if (string.IsNullOrEmpty(req.SpecialDeductionFlag))//如果没有传特殊税收政策范围，检查下企业是否符合范围
                        {
                            string result = "";
                            // The enterprise file reply carries a status in key1 and text in key2.
                            if (qydaxx(req, ref result, ref progress10.errormsg))
                            {
                                JObject result_jo = JObject.Parse(result);//返回参数
                                if (result_jo["key1"].ToString() == "200")
                                {
                                    // The company qualifies when key2 contains any of these three
                                    // markers. Otherwise tsgx stays empty, and step 10 closes
                                    // without fetching anything.
                                    if (result_jo["key2"].ToString().Contains("=WM=") || result_jo["key2"].ToString().Contains("=WZF=") || result_jo["key2"].ToString().Contains("=ZF="))
                                        req.SpecialDeductionFlag = "1";
                                }
                                else
                                {
                                    progress10.errormsg = "获取企业档案信息失败";
                                    progress10.error = true;
                                    progress10.errorcode = "40102";
                                    // A non-200 status stops the whole job with code "40102". A
                                    // failed call stops it with "40101".
                                    return;
                                }
                            }
                            else
                            {
                                progress10.error = true;
                                progress10.errorcode = "40101";
                                return;
                            }
                            // This unit counts the enterprise check itself.
                            progress10.proNow++;
                        }

                        if (req.SpecialDeductionFlag == "1")
                        {
                            // progress10 is passed as progress_main, so the step runner reuses it
                            // instead of creating a second child for step 10.
                            if (!get_JXGX(progress10.proId, req, ref progress, progress10))
                                return;
                        }
                        progress10.over();
                        progress.proNow++;
                    }
                }

                // Step 11 handles the months before ssq. It runs last and only when ssqq is
                // earlier than ssq.
                if (req.have_wq)
                {
                    if (!get_JXGX("11", req, ref progress))
                        return;
                    progress.proNow++;
                }
            }
        }

        /// <summary>
        /// Runs one fetch step: list fetch and save, then optional details. progress_main is null
        /// for every step except 10, and in that case a child progress named after proId is created
        /// here.
        /// </summary>
        private static bool get_JXGX(string proId, DeductionQuery2 req, ref progress progress, progress progress_main = null)
        {
            // The temporary table name is the step's base table plus a 32-character GUID without
            // dashes, so each run gets its own table. It is filled only when fpdm details are
            // requested.
            string temp_table = func_name(proId) + Guid.NewGuid().ToString().Replace("-", ""); ;
            SQLAdmin tmpdb0 = new SQLAdmin(req.TaxpayerId);

            if (progress_main == null)
            {
                progress_main = new progress(progress.getSendid());
                progress_main.proId = proId;
                // One unit covers list and save, and a second covers the detail fetch.
                progress_main.proSum = req.IncludeDetails ? 2 : 1;
                progress.Add(progress_main);
            }

            // When the list step fails, the step progress is closed before returning false so it
            // does not stay open.
            if (!get_JXGX_list(proId, req, ref progress_main, ref temp_table))
            {
                progress_main.over();
                return false;
            }
            progress_main.proNow++;

            // The detail fetch reads from temp_table, which get_JXGX_save has just filled with
            // only this run's rows. It must therefore run after a successful save.
            if (req.IncludeDetails)
            {
                {
                    ///查询&列表
                    if (!getFPXX.get_FPXX_mx(proId, temp_table, true, ref progress_main, req.TaxpayerId, req.RegionCode, req.fply))
                    {
                        tmpdb0.query("DROP TABLE " + temp_table);
                        return false;
                    }
                    progress_main.proNow++;
                }
            }


            progress_main.over();

            return true;
        }

        private static bool get_JXGX_list(string proId, DeductionQuery2 req, ref progress progress, ref string temp_table)
        {
            DataTable dt_fp_all = new DataTable();
            // The table name picks the local table that get_JXGX_save deletes from and inserts
            // into.
            dt_fp_all.TableName = func_name(proId);

            progress progress_list = new progress(progress.getSendid());
            progress_list.proId = proId + ".1";
            // Two units: one for fetching all rows and one for saving them.
            progress_list.proSum = 2;
            progress.Add(progress_list);


            // Step 11 is queried once per statistics month. The other steps are a single paged
            // query.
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

            // The save runs before the rows are attached to progress. A failed save therefore
            // leaves no data on the list progress.
            if (!get_JXGX_save(ref dt_fp_all, req, proId, ref progress_list, ref temp_table))
                return false;
            else
            {
                progress_list.proNow++;

                // Attaches the fetched rows as JSON so a poller can read the list without opening
                // the local database.
                progress_list.data = JToken.Parse(DataTable_JSON.DTToString(dt_fp_all));

                progress_list.over();

                return true;
            }
        }

        /// <summary>
        /// Fetches every month from ssqq up to, but not including, the month of ssq, appending all
        /// rows to the same table.
        /// </summary>
        private static bool get_JXGX_list_month(ref DataTable dt_fp_all, DeductionQuery2 req, string proId, ref progress progress_list)
        {
            progress progress_month = new progress(progress_list.getSendid());
            progress_month.proId = proId + ".1.1";
            progress_month.proSum = 1;

            // The month count grows while the month starting proSum months after ssqq ends within
            // ssqz and starts before ssq.
            while (req.TaxPeriodStart.AddMonths(progress_month.proSum + 1).AddSeconds(-1) <= req.TaxPeriodEnd && req.TaxPeriodStart.AddMonths(progress_month.proSum) < req.TaxPeriod)
            {
                progress_month.proSum++;
            }
            progress_list.Add(progress_month);


            req.tjyf = req.TaxPeriodStart;
            // For example, with ssqq on the first day of month A and ssq on the first day of month
            // A+2, months A and A+1 are fetched. The ssq month is left to the current-period
            // steps. A month is also skipped unless it ends within ssqz.
            while (req.tjyf.AddMonths(1).AddSeconds(-1) <= req.TaxPeriodEnd && req.tjyf < req.TaxPeriod )
            {
                // get_JXGX_list_page reads req.tjyf, so tjyf has to be advanced here before each
                // call.
                if (get_JXGX_list_page(ref dt_fp_all, req, proId, ref progress_month))
                {
                    req.tjyf = req.tjyf.AddMonths(1);
                }
                else
                {
                    // One failed month ends the whole step. Rows of earlier months stay in memory
                    // only, because the save is never reached.
                    progress_month.over();
                    return false;
                }
                progress_month.proNow++;
            }

            progress_month.over();
            return true;
        }

        private static bool get_JXGX_list_page(ref DataTable dt_fp_all, DeductionQuery2 req, string proId,ref progress progress)
        {
            progress progress_list = new progress(progress.getSendid());
            // Monthly pages are labelled with the month being fetched instead of an id.
            if (proId == "11")
            {
                progress_list.proName = "正在分页获取" + req.tjyf.ToString("yyyy年-MM月") + "发票";

            }
            else
            {
                progress_list.proId = proId + ".1.1";
            }

            // When real is "0", a month already marked as fetched for this fply is read from the
            // local table instead of the platform. For the local query, fply "-1" means no type
            // filter, "0" excludes the listed type codes, "1" keeps 31, 32 and 83, and any other
            // value keeps 008 and 010.
            if (proId == "11"&& req.real == "0" &&getFPXX.read_local_table(ref dt_fp_all, req.TaxpayerId, "select * from dkgxtj_lssq_fpqd_cx_ls where tjyf='" + req.tjyf.ToString("yyyyMM") +"' and fply='" + (req.fply ?? "").Replace("'", "''") +"'", "dkgxtj_lssq_fpqd_cx", "SELECT * FROM dkgxtj_lssq_fpqd_cx where tjyf='" + req.tjyf.ToString("yyyyMM") + "' " + (req.fply == "-1" ? "" : (req.fply == "0" ? "and fplx_dm!='31' and fplx_dm!='32' and fplx_dm!='83' and fplx_dm!='008' and fplx_dm!='010'" : (req.fply == "1" ? "and fplx_dm in ('31','32','83')" : "and fplx_dm in ('008','010')")))))
            {
                // A month read from the local table counts as a single unit.
                progress_list.proSum = 1;
                progress.Add(progress_list);
            }
            else
            {
                string reqStr = "";
                string respStr = "";
                int countNumber = 0;
                // page_count starts at 1, so the first request always runs and reports the total.
                // The real page count is set after page 0.
                for (int page = 0, pagNums = 100, page_count = 1; page < page_count; page++)
                {
                    // seach picks the platform query by proId and leaves the built request in
                    // reqStr, which the table conversion below reuses.
                    if (seach(proId, req, page, pagNums, ref reqStr, ref respStr, ref progress_list.errormsg))
                    {
                        JObject jo1 = JObject.Parse(respStr);//返回参数
                        if (jo1["key1"].ToString() == "200")
                        {
                            if (page == 0)
                            {
                                // For example, 250 total records at 100 per page gives 2 + 1 = 3
                                // pages, numbered 0 to 2. Zero records gives 0 pages, so the loop
                                // stops after page 0 and proSum is set to 1.
                                countNumber = int.Parse(jo1["key3"]["iTotalRecords"].ToString());
                                page_count = countNumber / pagNums + (countNumber % pagNums > 0 ? 1 : 0);
                                progress_list.proSum = page_count == 0 ? 1 : page_count;
                                // The page progress is attached only once the total is known. The
                                // error branches below attach it themselves when page 0 fails, so
                                // the failure is still visible.
                                progress.Add(progress_list);
                            }

                            // With no records, no conversion is done and dt_fp_all stays empty.
                            if (countNumber > 0)
                            {
                                List<DataTable> dts = new List<DataTable>();
                                // The conversion uses the step's table name and the request, and
                                // only the first returned table is used.
                                if (pelteria_fpdk_x86.getDataTables(func_name(proId), reqStr, ref respStr, ref progress_list.errormsg, ref dts))
                                {
                                    // The first non-empty page replaces dt_fp_all with a copy.
                                    // Later pages, and later months in step 11, copy only columns
                                    // that exist in both tables by name, so columns missing from a
                                    // later page stay empty.
                                    if (dt_fp_all.Rows.Count == 0)
                                        dt_fp_all = dts[0].Copy();
                                    else
                                    {
                                        foreach (DataRow r in dts[0].Rows)
                                        {
                                            DataRow r1 = dt_fp_all.NewRow();
                                            for (int m = 0; m < dt_fp_all.Columns.Count; m++)
                                            {
                                                string coln = dt_fp_all.Columns[m].ColumnName;
                                                if (r.Table.Columns.Contains(coln)) r1[coln] = r[coln];
                                            }
                                            dt_fp_all.Rows.Add(r1);
                                        }
                                    }
                                }
                                else
                                {
                                    progress_list.error = true;
                                    // "41103" marks a failed table conversion, "41102" a non-200
                                    // platform status with the raw reply kept, and "41101" a
                                    // failed call.
                                    progress_list.errorcode = "41103";
                                    progress_list.over();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            if (page == 0)
                            {
                                progress.Add(progress_list);
                            }
                            progress_list.error = true;
                            progress_list.errorcode = "41102";
                            progress_list.errormsg = respStr;
                            progress_list.over();
                            return false;
                        }
                    }
                    else
                    {
                        if (page == 0)
                        {
                            progress.Add(progress_list);
                        }
                        progress_list.error = true;
                        progress_list.errorcode = "41101";
                        progress_list.over();
                        return false;
                    }
                    // Each page counts as one unit.
                    progress_list.proNow++;
                }
            }

            progress_list.over();

            return true;
        }
        private static bool get_JXGX_save(ref DataTable dt_fp_all, DeductionQuery2 req, string proId, ref progress progress, ref string temp_table)
        {
            progress progress_save = new progress(progress.getSendid());

            // Two units: the main insert, then the copy into the temporary detail table.
            progress_save.proId = proId + ".1.2";
            progress_save.proSum = 2;
            progress.Add(progress_save);


            ///导入数据库
            SQLAdmin tmpdb2 = new SQLAdmin(req.TaxpayerId);
            // Steps 7 to 10 replace the rows they own before inserting. Step 11 only appends,
            // because months already stored are read back locally instead of being fetched again.
            if (proId != "11")
            {
                // Steps 7 and 8 share one table. Step 7 deletes rows whose gxsj is shorter than 2
                // characters, and step 8 deletes rows where it is longer than 1, so each step
                // clears only its own half.
                if (dt_fp_all.TableName == "fpdkgxcx")
                    tmpdb2.query("DELETE from " + dt_fp_all.TableName + " where " + ((proId == "7") ? "length(gxsj)<2" : "length(gxsj)>1"));
                else
                    tmpdb2.query("DELETE from " + dt_fp_all.TableName);
            }

            if (!tmpdb2.insert(dt_fp_all, 500))
            {
                progress_save.error = true;
                progress_save.errorcode = "41201";
                progress_save.errormsg = "保存失败";
                progress_save.over();
                return false;
            }
            progress_save.proNow++;

            // Once the rows are stored, a marker row for each covered month and fply is stored.
            // With real "0", a later run then reads that month locally.
            if (proId == "11")
            {
                DataTable dt_list_flag = new DataTable("dkgxtj_lssq_fpqd_cx_ls");
                dt_list_flag.Columns.Add("tjyf");
                dt_list_flag.Columns.Add("fply");
                for (DateTime m = req.TaxPeriodStart; m.AddMonths(1).AddSeconds(-1) <= req.TaxPeriodEnd && m < req.TaxPeriod; m = m.AddMonths(1))
                {
                    DataRow insertrow = dt_list_flag.NewRow();
                    insertrow["tjyf"] = m.ToString("yyyyMM");
                    insertrow["fply"] = req.fply;
                    dt_list_flag.Rows.Add(insertrow);
                }
                tmpdb2.insert(dt_list_flag, 500);
            }

            if (req.IncludeDetails)
            {
                // "where 1=0" creates an empty table with the same columns, so only this run's
                // rows land in it for the detail fetch.
                string sql1 = "CREATE TABLE " + temp_table + " AS SELECT * FROM " + dt_fp_all.TableName + " where 1=0";
                tmpdb2.query(sql1);

                // Renaming changes the same DataTable object the caller holds, so any later use of
                // dt_fp_all's name sees the temporary table.
                dt_fp_all.TableName = temp_table;
                if (!tmpdb2.insert(dt_fp_all, 500))
                {
                    tmpdb2.query("DROP TABLE " + temp_table);
                    progress_save.error = true;
                    progress_save.errorcode = "41202";
                    progress_save.errormsg = "保存失败";
                    progress_save.over();
                    return false;
                }
            }
            // This unit is counted even when details are off, so the save step always completes
            // both units.
            progress_save.proNow++;

            progress_save.over();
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
                case "7":
                case "8":
                    return "fpdkgxcx";
                case "9":
                    return "fpbdkgxcx";
                case "10":
                    return "fptsgxcx";
                case "11":
                    return "dkgxtj_lssq_fpqd_cx";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Turns null into an empty string and returns a quoted, escaped JSON string literal that
        /// can be spliced into the hand-built requests.
        /// </summary>
        private static string JsonString(string value)
        {
            return JsonConvert.SerializeObject(value ?? "");
        }

        /// <summary>
        /// Routes a page request to the query for the step. Steps 7 and 8 both use the check query,
        /// with rzzt "0" and "1" respectively. An unknown id fails with a message and makes no
        /// call.
        /// </summary>
        private static bool seach(string proId, DeductionQuery2 req, int page, int pagNums, ref string reqStr, ref string respStr, ref string errormsg)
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
        /// 获取企业档案信息
        /// </summary>
        /// <param name="req">请求参数</param>
        /// <param name="respStr">返回数据</param>
        /// <param name="errormsg">错误信息</param>
        /// <returns>是否运行成功</returns>
        private static bool qydaxx(DeductionQuery2 req, ref string respStr, ref string errormsg)
        {
            // The enterprise file request needs only the taxpayer id and dqbm.
            string reqStr = "{\"Cert\":" + JsonString(req.TaxpayerId) + ",\"dqbm\":" + JsonString(req.RegionCode)
              + "}";

            // resetCount bounds the attempts. Only a "10000" return counts as success, and respStr
            // and errormsg keep the last attempt's values.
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
        /// 勾选发票查询
        /// </summary>
        /// <param name="page">页码</param>
        /// <param name="pagNums">每页条数</param>
        /// <param name="rzzt">发票勾选状态。0代表未勾选，1代表已勾选</param>
        /// <param name="reqStr">请求字符串</param>
        /// <param name="respStr">返回数据</param>
        /// <param name="errormsg">错误信息</param>
        /// <returns>是否运行成功</returns>
        private static bool fpdkgxcx(DeductionQuery2 req, int page, int pagNums, string rzzt, ref string reqStr, ref string respStr, ref string errormsg)
        {
            ///查询条件暂时定死
            string fpdm = "";//否    String  发票代码
            string fphm = "";//否    String  发票号码
            string xfsbh = "";//否    String  销方识别号
            string fplx = "-1"; //否    String  发票类型  -1为所有，
            string glzt = "-1"; //否    String  操作发票管理状态  -1为所有
            string fpzt = "-1"; //否    String  发票状态  -1为所有
            string sjly = "-1"; //否    String  数据来源  -1为所有
            string rq_q = "2017-01-01";//否    String  查询日期  开始日期格式yyyy-MM-dd，开始日期暂时没用
            string rq_z;
            // For unchecked invoices the end date is the last day of the ssq month, because ssq
            // plus one month minus one second lands on that day. For checked invoices it is today.
            if (rzzt == "0")
                rq_z = req.TaxPeriod.AddMonths(1).AddSeconds(-1).ToString("yyyy-MM-dd");//否    String  查询日期  结束日期格式yyyy-MM-dd，未勾选以所属期为值
            else
                rq_z = DateTime.Now.ToString("yyyy-MM-dd");//否    String  查询日期  结束日期格式yyyy-MM-dd，已勾选以当前日期为值

            // Only the taxpayer id, dqbm and fply are escaped. The other values are fixed literals
            // or numbers and are concatenated directly.
            reqStr = "{\"Cert\":" + JsonString(req.TaxpayerId) + ",\"dqbm\":" + JsonString(req.RegionCode)
                + ",\"fpdm\":\"" + fpdm
                + "\",\"fphm\":\"" + fphm
                + "\",\"xfsbh\":\"" + xfsbh
                + "\",\"fplx\":\"" + fplx
                + "\",\"glzt\":\"" + glzt
                + "\",\"fpzt\":\"" + fpzt
                + "\",\"sjly\":\"" + sjly
                + "\",\"fply\":" + JsonString(req.fply)
                + ",\"rq_q\":\"" + rq_q
                + "\",\"rq_z\":\"" + rq_z
                + "\",\"rzzt\":\"" + rzzt
                + "\",\"page\":\"" + page.ToString()
                + "\",\"pagNums\":\"" + pagNums.ToString()
                + "\"}";

            // One loop pass per allowed attempt, stopping at the first "10000" return.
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
        /// 不抵扣勾选发票查询
        /// </summary>
        /// <param name="page">页码</param>
        /// <param name="pagNums">每页条数</param>
        /// <param name="reqStr">请求字符串</param>
        /// <param name="respStr">返回数据</param>
        /// <param name="errormsg">错误信息</param>
        /// <returns>是否运行成功</returns>
        private static bool fpbdkgxcx(DeductionQuery2 req, int page, int pagNums, ref string reqStr, ref string respStr, ref string errormsg)
        {
            ///查询条件暂时定死
            string fpdm = "";//否    String  发票代码
            string fphm = "";//否    String  发票号码
            string xfsbh = "";//否    String  销方识别号
            string rzzt = "1"; //否    String  金税盘抵扣认证状态  0：未认证，1：已认证
            string fplx = "-1"; //否    String  发票类型  -1为所有，
            string glzt = "-1"; //否    String  操作发票管理状态  -1为所有
            string sjly = "-1"; //否    String  数据来源  -1为所有
            string rq_q = "2017-01-01";//否    String  查询日期  开始日期格式yyyy-MM-dd，开始日期暂时没用
            string rq_z = DateTime.Now.ToString("yyyy-MM-dd");//否    String  查询日期  结束日期格式yyyy-MM-dd

            // The non-deductible query always asks with rzzt "1" and dates up to today, whatever
            // the requested period.
            reqStr = "{\"Cert\":" + JsonString(req.TaxpayerId) + ",\"dqbm\":" + JsonString(req.RegionCode)
                + ",\"fpdm\":\"" + fpdm
                + "\",\"fphm\":\"" + fphm
                + "\",\"xfsbh\":\"" + xfsbh
                + "\",\"fplx\":\"" + fplx
                + "\",\"glzt\":\"" + glzt
                + "\",\"sjly\":\"" + sjly
                + "\",\"fply\":" + JsonString(req.fply)
                + ",\"rq_q\":\"" + rq_q
                + "\",\"rq_z\":\"" + rq_z
                + "\",\"rzzt\":\"" + rzzt
                + "\",\"page\":\"" + page.ToString()
                + "\",\"pagNums\":\"" + pagNums.ToString()
                + "\"}";

            for (int i = 0; i < resetCount; i++)
            {
                // Same attempt loop as the check query. A false return makes the page loop record
                // "41101".
                string ret = pelteria_fpdk.InvokeFun("{\"func\":\"fpbdkgxcx\",\"params\":" + reqStr + "}", out respStr, out errormsg);
                if (ret == "10000")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 特殊勾选状态查询
        /// </summary>
        /// <param name="page">页码</param>
        /// <param name="pagNums">每页条数</param>
        /// <param name="reqStr">请求字符串</param>
        /// <param name="respStr">返回数据</param>
        /// <param name="errormsg">错误信息</param>
        /// <returns>是否运行成功</returns>
        private static bool fptsgxcx(DeductionQuery2 req, int page, int pagNums, ref string reqStr, ref string respStr, ref string errormsg)
        {
            ///查询条件暂时定死
            string fpdm = "";//否    String  发票代码
            string fphm = "";//否    String  发票号码
            string xfsbh = "";//否    String  销方识别号
            string gxzt = "1"; //否    String  勾选状态  1：已 添加，2：已删 除  全部不传
            string fplx = "-1"; //否    String  发票类型  -1为所 有，其它参见之后的发票 类型
            string glzt = "-1"; //否    String  操作发票管 理状态  -1为所有
            string fpzt = "-1"; //否    String  发票状态   -1为 所有，其它参见之后的发票 状态
            string xxly = "-1"; //否    String  数据来源
            int isdb = 0;//否    Int  是否代办
            string rq_q = "2017-01-01";//否    String  查询日期  开始日期格式yyyy-MM-dd
            string rq_z = DateTime.Now.ToString("yyyy-MM-dd");//否    String  查询日期  结束日期格式yyyy-MM-dd

            // The special check query asks only for gxzt "1" rows up to today. isdb is sent as a
            // quoted string, like the page values.
            reqStr = "{\"Cert\":" + JsonString(req.TaxpayerId) + ",\"dqbm\":" + JsonString(req.RegionCode)
                + ",\"fpdm\":\"" + fpdm
                + "\",\"fphm\":\"" + fphm
                + "\",\"xfsbh\":\"" + xfsbh
                + "\",\"gxzt\":\"" + gxzt
                + "\",\"fplx\":\"" + fplx
                + "\",\"glzt\":\"" + glzt
                + "\",\"fpzt\":\"" + fpzt
                + "\",\"fply\":" + JsonString(req.fply)
                + ",\"xxly\":\"" + xxly
                + "\",\"isdb\":\"" + isdb.ToString()
                + "\",\"rq_q\":\"" + rq_q
                + "\",\"rq_z\":\"" + rq_z
                + "\",\"page\":\"" + page.ToString()
                + "\",\"pagNums\":\"" + pagNums.ToString()
                + "\"}";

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
        /// 按月统计进项发票清单查询
        /// </summary>
        /// <param name="page">页码</param>
        /// <param name="pagNums">每页条数</param>
        /// <param name="reqStr">请求字符串</param>
        /// <param name="respStr">返回数据</param>
        /// <param name="errormsg">错误信息</param>
        /// <returns>是否运行成功</returns>
        private static bool dkgxtj_lssq_fpqd_cx(DeductionQuery2 req, int page, int pagNums, ref string reqStr, ref string respStr, ref string errormsg)
        {
            ///查询条件暂时定死
            string tjyf = req.tjyf.ToString("yyyyMM");//统计月份
            string fpdm = "";//否    String  发票代码
            string fphm = "";//否    String  发票号码
            string qrrzrq_q = "";//是    String  确认开始日期
            string qrrzrq_z = "";//是    String  确认结束日期
            string xfsbh = "";//否    String  销方识别号
            string qt = "wq"; //是    String  未确认  没有取到返回
            string fplb = "01"; //是    String  票类别  没有取到返回
            string fly = "-1";

            // tjyf comes from req.tjyf, so this query is meaningful only after get_JXGX_list_month
            // has set the month.
            reqStr = "{\"Cert\":" + JsonString(req.TaxpayerId) + ",\"dqbm\":" + JsonString(req.RegionCode)
                + ",\"tjyf\":\"" + tjyf
                + "\",\"fpdm\":\"" + fpdm
                + "\",\"fphm\":\"" + fphm
                + "\",\"qrrzrq_q\":\"" + qrrzrq_q
                + "\",\"qrrzrq_z\":\"" + qrrzrq_z
                + "\",\"xfsbh\":\"" + xfsbh
                + "\",\"fply\":" + JsonString(req.fply)
                + ",\"qt\":\"" + qt
                + "\",\"fplb\":\"" + fplb
                + "\",\"fly\":\"" + fly
                + "\",\"page\":\"" + page.ToString()
                + "\",\"pagNums\":\"" + pagNums.ToString()
                + "\"}";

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

        [JsonProperty("qysh")]
        public string TaxpayerId = "";//是	String	纳税人识别号
        /// <summary>
        /// Used for the account login together with pwd.
        /// </summary>
        public string acnt = "";
        [JsonProperty("pwd")]
        public string Password = "";
        [JsonProperty("dqbm")]
        public string RegionCode = "";//是	String	地区码
        /// <summary>
        /// Used only for the device login fallback.
        /// </summary>
        public string devicepwd = "";//否	String	报税盘认证密码
        /// <summary>
        /// Defaults to the current moment without the end-of-month shift. Only values assigned
        /// through the setter are moved to the last second of their month.
        /// </summary>
        private DateTime ssqz_ = DateTime.Now;
        [JsonProperty("ssqz")]
        public DateTime TaxPeriodEnd { get { return ssqz_; } set { ssqz_ = value.AddMonths(1).AddSeconds(-1); } }
        [JsonProperty("ssqq")]
        public DateTime TaxPeriodStart = DateTime.Now;
        [JsonProperty("ssq")]
        public DateTime TaxPeriod = DateTime.Now;
        public string fply = "";//否	String	发票来源
        [JsonProperty("tsgx")]
        public string SpecialDeductionFlag = "";
        /// <summary>
        /// These private fields have no JsonProperty attribute, so Json.NET's default settings
        /// leave them at their initializers, and the job itself sets them.
        /// </summary>
        private string token = "";
        [JsonProperty("fpmx")]
        public bool IncludeDetails = false;
        private bool have_dq = false;
        private bool have_wq = false;
        private DateTime tjyf = DateTime.Now;
        /// <summary>
        /// "0" lets step 11 reuse months already stored locally. Any other value always queries the
        /// platform.
        /// </summary>
        public string real = "0";
        [JsonProperty("getwgx")]
        public string FetchUnconfirmed = "1";

        private static string LogFileName = "getJXGX";
        /// <summary>
        /// Number of attempts each platform query makes before giving up.
        /// </summary>
        private static int resetCount = 1;
    }
}
