/*
 * Queries a native invoice library for pages of incoming invoices and turns each JSON reply into
 * invoice models. Every native call follows the same steps: it returns a pointer, the pointer goes
 * through Utf8ToAnsiCharp, the result is read as an ANSI string, URL-decoded, and classified by
 * GetCommonErrCode. The low-level fetch methods retry failed calls and handle code 6 by renewing
 * the Token before calling again. The higher-level methods read the row total from key4, work out
 * the page count, fetch each zero-based page and map the positional rows of key3.aaData into
 * FPInfoQueryModel or FPXX. Two families share this flow: one reads and updates the static
 * QyxxInfo members, and the other works on a caller-owned QyxxInfos passed by ref, so a renewed
 * Token reaches the caller. The tax-bureau path walks month windows and eight type codes, and it
 * can fetch each invoice's detail when jxmx is "0".
 */
using JxPublicInterface.InterfaceModel;
using Jx_HB_Interface.Jx_HB.JxHBHttpFile;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Common;
using InterfaceModel;

namespace Jx_HB_Interface.Jx_HB
{
    /// <summary>
    /// Holds no fields of its own. All session data comes from the shared QyxxInfo members or from
    /// a QyxxInfos argument, so the methods can be called in any order once a login has set Dqbm,
    /// Token and Qysh.
    /// </summary>
    internal class HB_Invoice_Query
    {

        #region 发票勾选查询

        /// <summary>
        /// 发票勾选查询（请求）
        /// </summary>
        public static bool FetchInvoicePage(string rzzt, int page, int pageNums, string fpzt, out int code, out string msg, string fpdm = "", string fphm = "", string xfsbh = "", string fplx = "-1", string glzt = "-1", string rq_q = "", string rq_z = "", string sjly = "-1", string fply = "-1")
        {
            // Counts failed passes. Every failure except a permission refusal adds one, and the
            // loop runs again only while the count is below 3, so at most three native calls are
            // made. On success, msg holds the whole decoded JSON reply rather than a message, and
            // callers parse it for key3 and key4.
            int count = 0;
            while (true)
            {
                bool bResult = false;
                // code and msg are reset at the start of every pass, so a retry never reports the
                // code or message left by the pass before it.
                code = 0;
                msg = "";
                // A null or empty fpzt becomes "-1", the same default the signature gives fplx,
                // glzt, sjly and fply.
                fpzt = string.IsNullOrEmpty(fpzt) ? "-1" : fpzt;

                //日期处理
                if (string.IsNullOrEmpty(rq_q)) rq_q = QyxxInfo.GxFpStart.ToString("yyyy-MM-dd");
                // When rzzt is "0", the end date is clamped to QyxxInfo.GxFpEnd. An empty rq_z, or
                // one later than GxFpEnd, becomes GxFpEnd formatted yyyy-MM-dd, and an earlier
                // rq_z is kept. A rq_z that DateTime.Parse cannot read throws FormatException out
                // of the method.
                if (rzzt == "0")
                {
                    if (string.IsNullOrEmpty(rq_z) || DateTime.Parse(rq_z) > QyxxInfo.GxFpEnd) rq_z = QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd");
                }
                // When rzzt is "1", the end date defaults to today and is capped at today.
                // Comparing against today's yyyy-MM-dd string parsed back to a DateTime drops the
                // time of day, so a rq_z equal to today is kept. For any other rzzt, rq_z is
                // passed on exactly as given.
                if (rzzt == "1")
                {
                    if (string.IsNullOrEmpty(rq_z)) rq_z = DateTime.Now.ToString("yyyy-MM-dd");
                    if (DateTime.Parse(rq_z) > DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"))) rq_z = DateTime.Now.ToString("yyyy-MM-dd");
                }

                // Pages are zero-based: the page number goes to the native call as a string, while
                // pageNums goes as an int. The filters are passed in the native function's own
                // order, with rzzt placed between xfsbh and fplx.
                IntPtr iPointRet = PelteriaFpdkX86.fpdkgxcx(QyxxInfo.Dqbm, QyxxInfo.Token, QyxxInfo.Qysh, page.ToString(), pageNums, fpdm, fphm, rq_q, rq_z, xfsbh, rzzt, fplx, glzt, fpzt, sjly, fply);
                // The returned pointer is converted with Utf8ToAnsiCharp before
                // Marshal.PtrToStringAnsi reads it. The string can then be read with the system
                // ANSI code page, which is the Encoding.Default used by the URL decoding on the
                // next lines.
                IntPtr pDest = PelteriaFpdkX86.Utf8ToAnsiCharp(iPointRet);
                string str_result = Marshal.PtrToStringAnsi(pDest);
                string str_ansi = HttpUtility.UrlDecode(str_result, Encoding.Default);
                string message;
                // GetCommonErrCode returns true only for a JSON reply whose key1 is "200". code
                // stays 0 for JSON errors and is set for numeric replies or unparseable content,
                // and that value decides which branch below runs.
                if (!GetCommonErrCode(str_ansi, out code, out message))
                {

                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        // On code 6 the tokenadmin entry for Qysh is refreshed with the DZSWJ_TGC
                        // value, and then LogionCommon runs. If the login fails, the method
                        // returns false at once, with msg set to the login message.
                        tokenadmin.add(QyxxInfo.Qysh, ref msg, "", null, null, QyxxInfo.DZSWJ_TGC);
                        if (!HB_Login.LogionCommon(out message))
                        {
                            msg = message;
                            return false;
                        }
                        // After a successful re-login, the attempt is counted. If this was the
                        // third code-6 failure, the if does not continue, and control falls to the
                        // final return with bResult still false.
                        count++;
                        if (count < 3) { continue; }
                    }
                    else
                    {
                        msg = message;
                        // Other errors copy their message into msg. A message containing 无权限 stops
                        // at once with no retry, and every other error is retried until three
                        // attempts have failed.
                        if (message.Contains("无权限")) { return false; }
                        count++;
                        if (count < 3) { continue; }
                        else { return false; }
                    }
                }
                else
                {
                    // On success, the full decoded reply is passed back in msg for the caller to
                    // parse.
                    msg = str_ansi;
                    bResult = true;
                }
                return bResult;
            }
        }
        
        /// <summary>
        /// 发票勾选查询（请求）
        /// </summary>
        public static bool FetchInvoicePageForTaxpayer(ref QyxxInfos Qyxx, string rzzt, int page, int pageNums, string fpzt, out int code, out string msg, string fpdm = "", string fphm = "", string xfsbh = "", string fplx = "-1", string glzt = "-1", string rq_q = "", string rq_z = "", string sjly = "-1", string fply = "-1")
        {
            // Works like FetchInvoicePage but takes its session and date range from the caller's
            // QyxxInfos. Because Qyxx is passed by ref, a Token replaced below is visible to the
            // caller and to every later page request that uses the same object.
            int count = 0;
            while (true)
            {
                bool bResult = false;
                code = 0;
                msg = "";
                fpzt = string.IsNullOrEmpty(fpzt) ? "-1" : fpzt;

                //日期处理
                if (string.IsNullOrEmpty(rq_q)) rq_q = Qyxx.GxFpStart.ToString("yyyy-MM-dd");
                if (rzzt == "0")
                {
                    if (string.IsNullOrEmpty(rq_z) || DateTime.Parse(rq_z) > Qyxx.GxFpEnd) rq_z = Qyxx.GxFpEnd.ToString("yyyy-MM-dd");
                }
                if (rzzt == "1")
                {
                    if (string.IsNullOrEmpty(rq_z)) rq_z = DateTime.Now.ToString("yyyy-MM-dd");
                    if (DateTime.Parse(rq_z) > DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"))) rq_z = DateTime.Now.ToString("yyyy-MM-dd");
                }

                IntPtr iPointRet = IntPtr.Zero;
                iPointRet = PelteriaFpdkX86.fpdkgxcx(Qyxx.Dqbm, Qyxx.Token, Qyxx.Qysh, page.ToString(), pageNums, fpdm, fphm, rq_q, rq_z, xfsbh, rzzt, fplx, glzt, fpzt, sjly, fply);
                IntPtr pDest = PelteriaFpdkX86.Utf8ToAnsiCharp(iPointRet);
                string str_result = Marshal.PtrToStringAnsi(pDest);
                string str_ansi = HttpUtility.UrlDecode(str_result, Encoding.Default);
                string message;
                if (!GetCommonErrCode(str_ansi, out code, out message))
                {
                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        // On code 6, it first asks tokenadmin for the Token recorded for this
                        // Qysh. If that Token is non-empty and differs from the one just rejected,
                        // it is adopted without logging in again, and the next pass uses it.
                        qytoken qtk = tokenadmin.getqyxx(Qyxx.Qysh);
                        if (!string.IsNullOrEmpty(qtk.token) && qtk.token != Qyxx.Token)
                        {
                            Qyxx.Token = qtk.token;
                        }
                        else
                        {
                            // Otherwise the entry is re-added and the ref overload of LogionCommon
                            // runs, so the next pass uses whatever Qyxx holds after the login. If
                            // the login fails, the method returns false while msg is still empty,
                            // and the login text stays in the local message.
                            tokenadmin.add(Qyxx.Qysh, ref message, "", null, null, Qyxx.DZSWJ_TGC);
                            if (!HB_Login.LogionCommon(ref Qyxx, out message)) return false;
                        }

                        // Adopting a recorded Token and logging in again both count as an attempt.
                        // The third code-6 failure falls through to return false.
                        count++;
                        if (count < 3) { continue; }
                    }
                    else
                    {
                        msg = message;

                        // The permission check and retry limit for all other errors work as in
                        // FetchInvoicePage, with msg carrying the last error message.
                        if (message.Contains("无权限")) { return false; }
                        count++;
                        if (count < 3) { continue; }
                        else { return false; }
                    }
                }
                else
                {
                    msg = str_ansi;
                    bResult = true;
                }
                return bResult;
            }
        }

        /// <summary>
        /// 发票勾选查询  获取全部
        /// </summary>
        public static bool FpWGxQuery(string rzzt, string fpzt, out List<FPInfoQueryModel> fpModel, out string error, string fpdm = "", string fphm = "", string xfsbh = "", string fplx = "-1", string glzt = "-1", string rq_q = "", string rq_z = "")
        {
            // The outer loop restarts the whole query after a code-6 failure on the first page, at
            // most three times; a failed login or a fourth code 6 returns false. fpModel and error
            // are recreated on every restart, so rows from an earlier pass are never kept.
            int relogins = 0;
            while (true)
            {
                fpModel = new List<FPInfoQueryModel>();
                error = "";

                // Rows per page. This also divides the key4 total into a page count.
                int pageNums = 100;
                int code;

                //获取总数量 返回最后一个
                bool bResult = FetchInvoicePage(rzzt, 0, pageNums, fpzt, out code, out error, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z, "-1", "-1");
                // A failed first request has already been through FetchInvoicePage's own three
                // attempts. Here code 6 leads to another re-login and a full restart, and any
                // other code ends the method with the message left in error.
                if (!bResult)
                {
                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut && relogins++ < 3)
                    {
                        tokenadmin.add(QyxxInfo.Qysh, ref error, "", null, null, QyxxInfo.DZSWJ_TGC);
                        if (!HB_Login.LogionCommon(out error)) return false;
                        continue;
                    }
                    else return false;
                }

                // At this point error holds the JSON reply of page 0, not an error text. Its key4
                // is read as the total number of matching rows.
                JObject jsonObject = JObject.Parse(error);

                int TotalNumber = Convert.ToInt32(jsonObject["key4"].ToString());

                // Ceiling division. For example, 250 rows at 100 per page gives 2 + 1 = 3 pages
                // (0, 1 and 2), 200 rows gives 2, and 0 rows gives 0. With no pages, the loop is
                // skipped and the method returns true with an empty list.
                int n = TotalNumber / pageNums + (TotalNumber % pageNums > 0 ? 1 : 0);
                // The loop starts again from page 0, so the page fetched for the count is
                // requested a second time and only this second copy is mapped.
                for (int i = 0; i < n; i++)
                {
                    // Per-page failure counter. A failed page is retried until counts reaches 4.
                    // Each attempt is itself up to three native calls inside FetchInvoicePage. A
                    // code-6 failure also logs in before retrying, and a failed login returns false.
                    int counts = 0;
                    while (true)
                    {
                        bResult = FetchInvoicePage(rzzt, i, pageNums, fpzt, out code, out error, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z, "-1", "-1");
                        if (bResult)
                        {
                            JObject jsonObject1 = JObject.Parse(error);
                            // Each row in key3.aaData is a JSON array read by position. Element 0
                            // is never used, and element 13 is always read, so every row needs at
                            // least 14 elements or the indexing throws
                            // ArgumentOutOfRangeException.
                            JArray KPXX = (JArray)jsonObject1["key3"]["aaData"];

                            if (KPXX.Count > 0)
                            {
                                foreach (var items1 in KPXX)
                                {
                                    var items = items1.ToList();

                                    FPInfoQueryModel model = new FPInfoQueryModel();
                                    model.fpdm = items[1].ToString();
                                    model.fphm = items[2].ToString();
                                    model.kprq = items[3].ToString();
                                    model.xfnsrmc = items[4].ToString();
                                    model.xfsbh = "";
                                    model.nsrsbh = QyxxInfo.Qysh;
                                    model.fpje = items[5].ToString();
                                    model.fpse = items[6].ToString();
                                    // yxse keeps the text after the first '='. For example, a cell
                                    // "x=12.50" gives "12.50". With no '=', IndexOf returns -1, so
                                    // Substring(0) keeps the whole cell.
                                    model.yxse = items[7].ToString().Substring(items[7].ToString().IndexOf("=") + 1);
                                    model.fpzt = items[8].ToString();//发票状态（正常/缺联/失控/红冲(0,1,2,3)）
                                    model.fplx = items[9].ToString();
                                    model.xxly = items[10].ToString();//信息来源（扫描/推送/交叉稽核(0,1,2)）
                                    model.gxzt = items[11].ToString();
                                    // Element 12 is copied into gxsj only when rzzt is "1". For
                                    // other values, gxsj keeps the model's default.
                                    if (rzzt == "1")
                                    {
                                        model.gxsj = items[12].ToString();
                                    }
                                    model.glzt = items[13].ToString(); //管理状态待确认/已确认(0-待确认 1-已确认)
                                    // Every row from this query gets rzzt "0". rzlx is "1" when
                                    // rzzt is "1" and empty otherwise, which tells these rows
                                    // apart from the deduction query's rzlx "2".
                                    model.rzzt = "0";
                                    model.rzlx = rzzt == "1" ? "1" : "";
                                    fpModel.Add(model);

                                }
                            }
                        }
                        else
                        {
                            counts++;
                            if (code == (int)ReturnFlag.LoginTimeOut)
                            {
                                tokenadmin.add(QyxxInfo.Qysh, ref error, "", null, null, "");
                                if (!HB_Login.LogionCommon(out error)) return false;
                                if (counts < 4) { continue; }
                                else { return false; }
                            }
                            if (counts < 4) { continue; }
                            else { return false; }
                        }
                        // Reached only after a page has been mapped. It leaves the retry loop so
                        // the for moves on to the next page.
                        break;
                    }
                }
                // Returns the result of the last call. A failed page either retries or returns
                // false, so reaching this line means either the last page succeeded or there were
                // no pages and the first call succeeded.
                return bResult;
            }
        }

        /// <summary>
        /// 发票勾选查询  获取全部
        /// </summary>
        public static bool FpWGxQuery(ref QyxxInfos Qyxx, string rzzt, string fpzt, out List<FPInfoQueryModel> fpModel, out string error, string fpdm = "", string fphm = "", string xfsbh = "", string fplx = "-1", string glzt = "-1", string rq_q = "", string rq_z = "")
        {
            // Same paging and mapping as the static overload, but the session comes from Qyxx.
            // Token renewal prefers a Token already recorded in tokenadmin and writes it back into
            // the caller's object. The first page is restarted after a code 6 at most three times.
            int relogins = 0;
            while (true)
            {
                fpModel = new List<FPInfoQueryModel>();
                error = "";

                int pageNums = 100;
                int code;

                //获取总数量 返回最后一个
                bool bResult = FetchInvoicePageForTaxpayer(ref Qyxx, rzzt, 0, pageNums, fpzt, out code, out error, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z, "-1", "-1");
                if (!bResult)
                {
                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut && relogins++ < 3)
                    {
                        // Before logging in again after a first-page code 6, a different non-empty
                        // Token recorded in tokenadmin is adopted. Either way the loop restarts
                        // the whole query.
                        qytoken qtk = tokenadmin.getqyxx(Qyxx.Qysh);
                        if (!string.IsNullOrEmpty(qtk.token) && qtk.token != Qyxx.Token)
                        {
                            Qyxx.Token = qtk.token;
                        }
                        else
                        {
                            tokenadmin.add(Qyxx.Qysh, ref error, "", null, null, Qyxx.DZSWJ_TGC);
                            // If the ref login fails, the method returns false with error set to
                            // the login message.
                            if (!HB_Login.LogionCommon(ref Qyxx, out error)) return false;
                        }
                        continue;
                    }
                    else return false;
                }

                JObject jsonObject = JObject.Parse(error);

                int TotalNumber = Convert.ToInt32(jsonObject["key4"].ToString());

                int n = TotalNumber / pageNums + (TotalNumber % pageNums > 0 ? 1 : 0);
                for (int i = 0; i < n; i++)
                {
                    int counts = 0;
                    while (true)
                    {
                        bResult = FetchInvoicePageForTaxpayer(ref Qyxx, rzzt, i, pageNums, fpzt, out code, out error, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z, "-1", "-1");
                        if (bResult)
                        {
                            JObject jsonObject1 = JObject.Parse(error);
                            JArray KPXX = (JArray)jsonObject1["key3"]["aaData"];

                            if (KPXX.Count > 0)
                            {
                                foreach (var items1 in KPXX)
                                {
                                    var items = items1.ToList();

                                    FPInfoQueryModel model = new FPInfoQueryModel();
                                    model.fpdm = items[1].ToString();
                                    model.fphm = items[2].ToString();
                                    model.kprq = items[3].ToString();
                                    model.xfnsrmc = items[4].ToString();
                                    model.xfsbh = "";
                                    // nsrsbh comes from the caller's Qyxx.Qysh rather than from
                                    // the static QyxxInfo, so each taxpayer's rows carry their own
                                    // Qysh.
                                    model.nsrsbh = Qyxx.Qysh;
                                    model.fpje = items[5].ToString();
                                    model.fpse = items[6].ToString();
                                    model.yxse = items[7].ToString().Substring(items[7].ToString().IndexOf("=") + 1);
                                    model.fpzt = items[8].ToString();//发票状态（正常/缺联/失控/红冲(0,1,2,3)）
                                    model.fplx = items[9].ToString();
                                    model.xxly = items[10].ToString();//信息来源（扫描/推送/交叉稽核(0,1,2)）
                                    model.gxzt = items[11].ToString();
                                    if (rzzt == "1")
                                    {
                                        model.gxsj = items[12].ToString();
                                    }
                                    model.glzt = items[13].ToString(); //管理状态待确认/已确认(0-待确认 1-已确认)
                                    model.rzzt = "0";
                                    model.rzlx = rzzt == "1" ? "1" : "";
                                    fpModel.Add(model);

                                }
                            }
                        }
                        else
                        {
                            counts++;
                            //如果token失效，重新登录
                            if (code == (int)ReturnFlag.LoginTimeOut)
                            {
                                // The mid-paging Token renewal follows the same rule as the first
                                // page. A login failure here returns false, and the rows collected
                                // so far stay in fpModel.
                                qytoken qtk = tokenadmin.getqyxx(Qyxx.Qysh);
                                if (!string.IsNullOrEmpty(qtk.token) && qtk.token != Qyxx.Token)
                                {
                                    Qyxx.Token = qtk.token;
                                }
                                else
                                {
                                    tokenadmin.add(Qyxx.Qysh, ref error, "", null, null, Qyxx.DZSWJ_TGC);
                                    if (!HB_Login.LogionCommon(ref Qyxx, out error)) return false;
                                }
                                if (counts < 4) { continue; }
                                else { return false; }
                            }
                            if (counts < 4) { continue; }
                            else { return false; }
                        }
                        break;
                    }
                }
                return bResult;
            }
        }

        /// <summary>
        /// 发票勾选查询  分页获取
        /// </summary>
        public static bool FpWGxQuery(string rzzt, int page, int pageNums, string fpzt, out List<FPInfoQueryModel> fpModel, out int TotalNumber, out string error, string fpdm = "", string fphm = "", string xfsbh = "", string fplx = "-1", string glzt = "-1", string rq_q = "", string rq_z = "")
        {
            // Callers pass a 1-based page number and the native call is zero-based. For example,
            // page 1 requests native page 0 and page 3 requests native page 2.
            page--;
            fpModel = new List<FPInfoQueryModel>();
            error = "";
            TotalNumber = 0;

            int code;

            // Only one request is made. Any retry or re-login happens inside FetchInvoicePage, and
            // a failure returns false with its message in error and TotalNumber 0.
            bool bResult = FetchInvoicePage(rzzt, page, pageNums, fpzt, out code, out error, fpdm, fphm, xfsbh, fplx, glzt, rq_q, rq_z, "-1", "-1");
            if (!bResult)
            {
                return false;
            }

            JObject jsonObject = JObject.Parse(error);

            // The total row count from key4 is returned alongside the single page, so the caller
            // can work out how many pages to ask for.
            TotalNumber = Convert.ToInt32(jsonObject["key4"].ToString());

            if (bResult)
            {
                JObject jsonObject1 = JObject.Parse(error);
                JArray KPXX = (JArray)jsonObject1["key3"]["aaData"];

                if (KPXX.Count > 0)
                {
                    foreach (var items1 in KPXX)
                    {
                        var items = items1.ToList();

                        FPInfoQueryModel model = new FPInfoQueryModel();
                        model.fpdm = items[1].ToString();
                        model.fphm = items[2].ToString();
                        model.kprq = items[3].ToString();
                        model.xfnsrmc = items[4].ToString();
                        model.xfsbh = "";
                        model.nsrsbh = QyxxInfo.Qysh;
                        model.fpje = items[5].ToString();
                        model.fpse = items[6].ToString();
                        model.yxse = items[7].ToString().Substring(items[7].ToString().IndexOf("=") + 1);
                        model.fpzt = items[8].ToString();//发票状态（正常/缺联/失控/红冲(0,1,2,3)）
                        model.fplx = items[9].ToString();
                        model.xxly = items[10].ToString();//信息来源（扫描/推送/交叉稽核(0,1,2)）
                        model.gxzt = items[11].ToString();
                        if (rzzt == "1")
                        {
                            model.gxsj = items[12].ToString();
                        }
                        model.glzt = items[13].ToString(); //管理状态待确认/已确认(0-待确认 1-已确认)
                        // rzzt is fixed to "0" as in the full fetch, but this paged version leaves
                        // rzlx at the model's default.
                        model.rzzt = "0";
                        fpModel.Add(model);
                    }
                }
            }
            return bResult;
        }
        #endregion

        #region 发票统计
        /// <summary>
        /// 抵扣统计 - 抵扣失败发票清单 请求
        /// </summary>
        public static bool FetchCertifiedInvoicePage(string rzyf, string qt, int page, int pageNums, out int code, out string msg)
        {
            // Fetches one page of the statistics list through dkgxtj_lssq_fpqd_cx. The date range
            // always comes from QyxxInfo.GxFpStart and GxFpEnd, and glzt, fplx and rzlx are fixed.
            // Only rzyf, qt and the paging vary between calls.
            int count = 0;
            while (true)
            {
                bool bResult = false;
                code = 0;
                msg = "";

                string fpdm = "";                  //发票代码
                string fphm = "";                  //发票号码
                string rq_q = QyxxInfo.GxFpStart.ToString("yyyy-MM-dd");                      //日期起
                string rq_z = QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd");                   //日期止
                string xfsbh = "";                 //销方税编号 
                string glzt = "0";                 //0-正常 1-非正常
                string fplx = "01";                //0-专票 1-普票
                string rzlx = "-1";
                // qt goes to the native call between glzt and fplx, and rzyf goes right after
                // pageNums.
                IntPtr iPointRet = PelteriaFpdkX86.dkgxtj_lssq_fpqd_cx(QyxxInfo.Dqbm, QyxxInfo.Token, QyxxInfo.Qysh, page.ToString(), pageNums, rzyf, fpdm, fphm, rq_q, rq_z, xfsbh, glzt, qt, fplx, rzlx);
                IntPtr pDest = PelteriaFpdkX86.Utf8ToAnsiCharp(iPointRet);
                string str_result = Marshal.PtrToStringAnsi(pDest);
                string str_ansi = HttpUtility.UrlDecode(str_result, Encoding.Default);
                string message;
                if (!GetCommonErrCode(str_ansi, out code, out message))
                {

                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        // On code 6, a re-login happens as in the other fetches, and a failed
                        // login returns false at once.
                        tokenadmin.add(QyxxInfo.Qysh, ref msg, "", null, null, "");
                        if (!HB_Login.LogionCommon(out message)) return false;
                        count++;
                        if (count < 3) { continue; }
                    }
                    else
                    {
                        // Other errors are counted before the message check. A message containing
                        // 确认后查看数据 returns false at once, and SsyrzFpQuery turns that case into an
                        // empty successful result.
                        count++;
                        msg = message;

                        if (message.Contains("确认后查看数据")) { return false; }

                        if (count < 3) { continue; }
                        return false;
                    }
                }
                else
                {
                    msg = str_ansi;
                    bResult = true;
                }
                return bResult;
            }
        }

        /// <summary>
        /// 抵扣统计 - 抵扣失败发票清单 获取全部
        /// </summary>
        public static bool SsyrzFpQuery(string rzyf, string qt, out List<FPInfoQueryModel> fpModel, out string error, Action<int, int> NumberAction = null)
        {
            fpModel = new List<FPInfoQueryModel>();
            error = "";

            // This list is paged 50 rows at a time, unlike the 100 used by the selection queries.
            int pageNums = 50;
            int code;

            //获取总数量 返回最后一个
            bool bResult = FetchCertifiedInvoicePage(rzyf, qt, 0, pageNums, out code, out error);
            // A first-page failure that reaches here has already used FetchCertifiedInvoicePage's
            // own retries.
            if (!bResult)
            {
                //如果token失效，重新登录
                if (code == (int)ReturnFlag.LoginTimeOut)
                {
                    // On code 6, it logs in and repeats the first-page request once. A failed
                    // repeat returns false; otherwise the reply the repeat leaves in error is parsed.
                    HB_Login.LogionCommon(out error);
                    bResult = FetchCertifiedInvoicePage(rzyf, qt, 0, pageNums, out code, out error);
                    if (!bResult) return false;
                }
                else
                {
                    // A 确认后查看数据 message returns true with an empty list and an empty error, so a
                    // period still awaiting confirmation reads as having no invoices. Every other
                    // error returns false.
                    if (error.Contains("确认后查看数据"))
                    {
                        error = "";
                        return true;
                    }
                    return false;
                }
            }

            JObject jsonObject = JObject.Parse(error);

            int TotalNumber = Convert.ToInt32(jsonObject["key4"].ToString());

            // Ceiling division by 50. For example, 120 rows gives 2 + 1 = 3 pages, and 0 rows
            // skips the loop so the method returns true with an empty list.
            int n = TotalNumber / pageNums + (TotalNumber % pageNums > 0 ? 1 : 0);
            int repeatedPage = -1;

            for (int i = 0; i < n; i++)
            {
                // Page 0 is requested again here and mapped; the first request was used only to
                // read key4.
                bResult = FetchCertifiedInvoicePage(rzyf, qt, i, pageNums, out code, out error);
                if (bResult)
                {
                    JObject jsonObject1 = JObject.Parse(error);
                    JArray KPXX = (JArray)jsonObject1["key3"]["aaData"];

                    if (KPXX.Count > 0)
                    {
                        foreach (var items1 in KPXX)
                        {
                            var items = items1.ToList();

                            FPInfoQueryModel model = new FPInfoQueryModel();
                            model.fpdm = items[1].ToString();
                            model.fphm = items[2].ToString();
                            model.kprq = items[3].ToString();
                            model.xfnsrmc = items[4].ToString();
                            model.xfsbh = "";
                            model.nsrsbh = QyxxInfo.Qysh;
                            model.fpje = items[5].ToString();
                            model.fpse = items[6].ToString();
                            // This list has its own column layout: yxse is taken whole with no '='
                            // split, element 8 is the time stored in gxsj, and element 9 is the
                            // type.
                            model.yxse = items[7].ToString();
                            model.gxsj = items[8].ToString();
                            model.fplx = items[9].ToString();
                            // The text in element 10 sets rzlx: 抵扣 gives "1", 不抵扣 gives "2", and
                            // any other text leaves rzlx at its default.
                            if (items[10].ToString() == "抵扣") { model.rzlx = "1"; }
                            else if (items[10].ToString() == "不抵扣") { model.rzlx = "2"; }


                            // The status text in element 11 is mapped to a code: 正常 becomes "0",
                            // 已失控 "1", 已作废 "2" and 已红冲 "3". Unknown text keeps the starting value
                            // "0".
                            string fpzt = "0";
                            switch (items[11].ToString())
                            {
                                case "正常":
                                    fpzt = "0";
                                    break;
                                case "已失控":
                                    fpzt = "1";
                                    break;
                                case "已作废":
                                    fpzt = "2";
                                    break;
                                case "已红冲":
                                    fpzt = "3";
                                    break;

                                default:
                                    break;
                            }
                            model.fpzt = fpzt;

                            // The text in element 12 sets glzt: 正常 gives "0", 非正常 gives "1", and
                            // other text leaves glzt unset.
                            if (items[12].ToString() == "正常")
                            {
                                model.glzt = "0";
                            }
                            else if (items[12].ToString() == "非正常")
                            {
                                model.glzt = "1";
                            }

                            // Every row in this list is marked with rzzt "1" and gxzt "1",
                            // whatever the row itself contains.
                            model.rzzt = "1";
                            model.gxzt = "1";
                            // The source text in element 13 is mapped to xxly: 扫描认证 becomes "0",
                            // 系统推送 "1" and 不予退税 "2". Unknown text defaults to "0".
                            string xxly = "0";
                            switch (items[13].ToString())
                            {
                                case "扫描认证":
                                    xxly = "0";
                                    break;
                                case "系统推送":
                                    xxly = "1";
                                    break;
                                case "不予退税":
                                    xxly = "2";
                                    break;
                                default:
                                    break;
                            }
                            model.xxly = xxly;

                            fpModel.Add(model);
                        }
                    }
                }
                else
                {
                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut && repeatedPage != i)
                    {
                        // On code 6 for a page, it logs in and steps back one so the same page is
                        // requested again and its reply mapped. A second failure returns false.
                        HB_Login.LogionCommon(out error);

                        repeatedPage = i;
                        i--;
                    }
                    else { return false; }
                }
            }
            // Returns the result of the last page call. A page that still fails after its repeat
            // returns false inside the loop.
            return bResult;
        }

        #endregion

        #region 发票勾选

        /// <summary>
        /// 发票勾选查询（请求）
        /// </summary>
        public static bool FetchDeductionPage(int page, int pageNums, string rzzt, out int code, out string msg)
        {
            // Fetches one page through fpbdkgxcx with every filter fixed to "-1" and no invoice
            // code, number or seller filter. Only the page, the page size and rzzt vary between
            // calls.
            int count = 0;
            while (true)
            {
                bool bResult = false;
                code = 0;
                msg = "";

                string rq_q = QyxxInfo.GxFpStart.ToString("yyyy-MM-dd");                      //日期起
                string rq_z = QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd");                   //日期止
                string fpdm = "";                  //发票代码
                string fphm = "";                  //发票号码
                string xfsbh = "";                 //销方税编号
                string fplx = "-1";                //发票类型
                string glzt = "-1";                //关联状态 
                string fpzt = "-1";                //发票状态
                string sjly = "-1";

                // When rzzt is "1", the end date moves from GxFpEnd to today, and the start date
                // stays at GxFpStart.
                if (rzzt == "1") rq_z = DateTime.Now.ToString("yyyy-MM-dd");

                IntPtr iPointRet = PelteriaFpdkX86.fpbdkgxcx(QyxxInfo.Dqbm, QyxxInfo.Token, QyxxInfo.Qysh, page.ToString(), pageNums, fpdm, fphm, rq_q, rq_z, xfsbh, rzzt, fplx, glzt, fpzt, sjly);
                IntPtr pDest = PelteriaFpdkX86.Utf8ToAnsiCharp(iPointRet);
                string str_result = Marshal.PtrToStringAnsi(pDest);
                string str_ansi = HttpUtility.UrlDecode(str_result, Encoding.Default);
                string message;
                if (!GetCommonErrCode(str_ansi, out code, out message))
                {

                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        // On code 6, the tokenadmin entry for the shared Qysh is re-added with
                        // DZSWJ_TGC before logging in again, and a failed login returns false.
                        tokenadmin.add(QyxxInfo.Qysh, ref msg, "", null, null, QyxxInfo.DZSWJ_TGC);
                        if (!HB_Login.LogionCommon(out message)) return false;
                        count++;
                        if (count < 3) { continue; }
                    }
                    else
                    {
                        // Other errors are retried up to three attempts without copying the
                        // message, so a failure here always returns with msg empty.
                        count++;
                        if (count < 3) { continue; }
                        return false;
                    }
                }
                else
                {
                    msg = str_ansi;
                    bResult = true;
                }
                return bResult;
            }
        }

        /// <summary>
        /// 发票勾选查询（请求）
        /// </summary>
        public static bool FetchDeductionPageForTaxpayer(ref QyxxInfos Qyxx, int page, int pageNums, string rzzt, out int code, out string msg)
        {
            // The ref counterpart of FetchDeductionPage. It takes its dates and session from Qyxx
            // and writes any renewed Token back into it.
            int count = 0;
            while (true)
            {
                bool bResult = false;
                code = 0;
                msg = "";

                string rq_q = Qyxx.GxFpStart.ToString("yyyy-MM-dd");                      //日期起
                string rq_z = Qyxx.GxFpEnd.ToString("yyyy-MM-dd");                   //日期止
                string fpdm = "";                  //发票代码
                string fphm = "";                  //发票号码
                string xfsbh = "";                 //销方税编号
                string fplx = "-1";                //发票类型
                string glzt = "-1";                //关联状态 
                string fpzt = "-1";                //发票状态
                string sjly = "-1";

                if (rzzt == "1") rq_z = DateTime.Now.ToString("yyyy-MM-dd");

                IntPtr iPointRet = IntPtr.Zero;
                iPointRet = PelteriaFpdkX86.fpbdkgxcx(Qyxx.Dqbm, Qyxx.Token, Qyxx.Qysh, page.ToString(), pageNums, fpdm, fphm, rq_q, rq_z, xfsbh, rzzt, fplx, glzt, fpzt, sjly);
                IntPtr pDest = PelteriaFpdkX86.Utf8ToAnsiCharp(iPointRet);
                string str_result = Marshal.PtrToStringAnsi(pDest);
                string str_ansi = HttpUtility.UrlDecode(str_result, Encoding.Default);
                string message;
                if (!GetCommonErrCode(str_ansi, out code, out message))
                {

                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        // Reuses a different non-empty Token recorded in tokenadmin before it
                        // tries a full re-login.
                        qytoken qtk = tokenadmin.getqyxx(Qyxx.Qysh);
                        if (!string.IsNullOrEmpty(qtk.token) && qtk.token != Qyxx.Token)
                        {
                            Qyxx.Token = qtk.token;
                        }
                        else
                        {
                            tokenadmin.add(Qyxx.Qysh, ref message, "", null, null, Qyxx.DZSWJ_TGC);
                            if (!HB_Login.LogionCommon(ref Qyxx, out message)) return false;
                        }

                        count++;
                        if (count < 3) { continue; }
                    }
                    else
                    {
                        count++;
                        if (count < 3) { continue; }
                        return false;
                    }
                }
                else
                {
                    msg = str_ansi;
                    bResult = true;
                }
                return bResult;
            }
        }

        /// <summary>
        /// 发票勾选
        /// </summary>
        public static bool QueryDeductionInvoices(string rzzt, out List<FPInfoQueryModel> fpModel, out string error)
        {
            // Starts from an empty list and an empty error. The first request is made with the
            // shared QyxxInfo session.
            fpModel = new List<FPInfoQueryModel>();
            error = "";

            int pageNums = 100;
            int code;

            //获取总数量 返回最后一个
            bool bResult = FetchDeductionPage(0, pageNums, rzzt, out code, out error);
            // On a first-page code 6, it re-adds the tokenadmin entry, logs in and repeats the
            // request once, returning false if the repeat fails. Any other failure returns false.
            if (!bResult)
            {
                //如果token失效，重新登录
                if (code == (int)ReturnFlag.LoginTimeOut)
                {
                    tokenadmin.add(QyxxInfo.Qysh, ref error, "", null, null, QyxxInfo.DZSWJ_TGC);
                    HB_Login.LogionCommon(out error);
                    bResult = FetchDeductionPage(0, pageNums, rzzt, out code, out error);
                    if (!bResult) return false;
                }
                else return false;
            }

            JObject jsonObject = JObject.Parse(error);

            int TotalNumber = Convert.ToInt32(jsonObject["key4"].ToString());

            int n = TotalNumber / pageNums + (TotalNumber % pageNums > 0 ? 1 : 0);
            int repeatedPage = -1;

            for (int i = 0; i < n; i++)
            {
                bResult = FetchDeductionPage(i, pageNums, rzzt, out code, out error);
                if (bResult)
                {
                    JObject jsonObject1 = JObject.Parse(error);
                    JArray KPXX = (JArray)jsonObject1["key3"]["aaData"];

                    if (KPXX.Count > 0)
                    {
                        foreach (var items1 in KPXX)
                        {
                            var items = items1.ToList();

                            FPInfoQueryModel model = new FPInfoQueryModel();
                            model.fpdm = items[1].ToString();
                            model.fphm = items[2].ToString();
                            model.kprq = items[3].ToString();
                            model.xfnsrmc = items[4].ToString();
                            model.xfsbh = "";
                            model.nsrsbh = QyxxInfo.Qysh;
                            model.fpje = items[5].ToString();
                            model.fpse = items[6].ToString();
                            // The deduction list has no column for yxse, so it is fixed to "0".
                            // Its columns after the tax amount are shifted down by one compared
                            // with the selection list: status is element 7, and the last field
                            // read is element 12.
                            model.yxse = "0";
                            model.fpzt = items[7].ToString();
                            model.fplx = items[8].ToString();
                            model.xxly = items[9].ToString();
                            model.gxzt = items[10].ToString();
                            model.gxsj = items[11].ToString();
                            model.glzt = items[12].ToString();
                            model.rzzt = "";
                            // rzzt is left empty on these rows. rzlx becomes "2" for rzzt "1",
                            // which sets them apart from the selection rows, where rzlx is "1".
                            model.rzlx = rzzt == "1" ? "2" : "";
                            fpModel.Add(model);

                        }
                    }
                }
                else
                {
                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut && repeatedPage != i)
                    {
                        // The same page is requested again after the login and its reply mapped;
                        // a second failure returns false.
                        tokenadmin.add(QyxxInfo.Qysh, ref error, "", null, null, QyxxInfo.DZSWJ_TGC);
                        HB_Login.LogionCommon(out error);

                        repeatedPage = i;
                        i--;
                    }
                    else { return false; }
                }
            }
            return bResult;
        }

        /// <summary>
        /// 发票勾选
        /// </summary>
        public static bool QueryDeductionInvoicesForTaxpayer(ref QyxxInfos Qyxx, string rzzt, out List<FPInfoQueryModel> fpModel, out string error)
        {
            // The outer loop restarts after a code-6 failure on the first page, at most three times,
            // until that page succeeds or fails with another code. The lists and the error are
            // recreated on each restart.
            int relogins = 0;
            while (true)
            {
                fpModel = new List<FPInfoQueryModel>();
                error = "";

                int pageNums = 100;
                int code;

                //获取总数量 返回最后一个
                bool bResult = FetchDeductionPageForTaxpayer(ref Qyxx, 0, pageNums, rzzt, out code, out error);
                if (!bResult)
                {
                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut && relogins++ < 3)
                    {
                        qytoken qtk = tokenadmin.getqyxx(Qyxx.Qysh);
                        if (!string.IsNullOrEmpty(qtk.token) && qtk.token != Qyxx.Token)
                        {
                            Qyxx.Token = qtk.token;
                        }
                        else
                        {
                            tokenadmin.add(Qyxx.Qysh, ref error, "", null, null, Qyxx.DZSWJ_TGC);
                            if (!HB_Login.LogionCommon(ref Qyxx, out error)) return false;
                        }
                        continue;
                    }
                    else return false;
                }

                JObject jsonObject = JObject.Parse(error);

                int TotalNumber = Convert.ToInt32(jsonObject["key4"].ToString());

                int n = TotalNumber / pageNums + (TotalNumber % pageNums > 0 ? 1 : 0);

                for (int i = 0; i < n; i++)
                {
                    // Each page allows up to four failures before the method returns false. A
                    // code-6 failure also renews the Token before the retry.
                    int counts = 0;
                    while (true)
                    {
                        bResult = FetchDeductionPageForTaxpayer(ref Qyxx, i, pageNums, rzzt, out code, out error);
                        if (bResult)
                        {
                            JObject jsonObject1 = JObject.Parse(error);
                            JArray KPXX = (JArray)jsonObject1["key3"]["aaData"];

                            if (KPXX.Count > 0)
                            {
                                foreach (var items1 in KPXX)
                                {
                                    var items = items1.ToList();

                                    FPInfoQueryModel model = new FPInfoQueryModel();
                                    model.fpdm = items[1].ToString();
                                    model.fphm = items[2].ToString();
                                    model.kprq = items[3].ToString();
                                    model.xfnsrmc = items[4].ToString();
                                    model.xfsbh = "";
                                    model.nsrsbh = Qyxx.Qysh;
                                    model.fpje = items[5].ToString();
                                    model.fpse = items[6].ToString();
                                    model.yxse = "0";
                                    model.fpzt = items[7].ToString();
                                    model.fplx = items[8].ToString();
                                    model.xxly = items[9].ToString();
                                    model.gxzt = items[10].ToString();
                                    model.gxsj = items[11].ToString();
                                    model.glzt = items[12].ToString();
                                    model.rzzt = "";
                                    model.rzlx = rzzt == "1" ? "2" : "";
                                    fpModel.Add(model);

                                }
                            }
                        }
                        else
                        {
                            counts++;
                            //如果token失效，重新登录
                            if (code == (int)ReturnFlag.LoginTimeOut)
                            {
                                qytoken qtk = tokenadmin.getqyxx(Qyxx.Qysh);
                                if (!string.IsNullOrEmpty(qtk.token) && qtk.token != Qyxx.Token)
                                {
                                    Qyxx.Token = qtk.token;
                                }
                                else
                                {
                                    tokenadmin.add(Qyxx.Qysh, ref error, "", null, null, Qyxx.DZSWJ_TGC);
                                    if (!HB_Login.LogionCommon(ref Qyxx, out error)) return false;
                                }
                                if (counts < 4) { continue; }
                                else { return false; }
                            }
                            if (counts < 4) { continue; }
                            else { return false; }
                        }
                        break;
                    }
                }
                return bResult;
            }
        }


        #endregion

        #region 代开发票
        /// <summary>
        /// Fetches one page of tax-bureau records through swszzh_cx for the given date range and
        /// fplxs type code. It uses the same three-attempt loop and Token renewal as the other ref
        /// fetches.
        /// </summary>
        private static bool swszzh_cx(ref QyxxInfos Qyxx, int page, int pageNums, out int code, out string msg, string zzhlx, DateTime rq_q_, DateTime rq_z_, string fplxs, string fpdm = "", string fphm = "", string gfsbh = "", string fpzt = "-1", string fply = "-1")
        {
            int count = 0;

            // The caller's flag is inverted once, before the loop: "1" becomes "0", and any other
            // value, including null, becomes "1". For example, jxxbs "1" from swszzh_one_month is
            // sent to the native call as "0".
            if (zzhlx == "1") zzhlx = "0"; else zzhlx = "1";


            while (true)
            {
                bool bResult = false;
                code = 0;
                msg = "";
                fpzt = string.IsNullOrEmpty(fpzt) ? "-1" : fpzt;

                //日期处理
                string rq_q = rq_q_.ToString("yyyy-MM-dd");
                string rq_z = rq_z_.ToString("yyyy-MM-dd");


                IntPtr iPointRet = IntPtr.Zero;
                iPointRet = PelteriaFpdkX86.swszzh_cx(Qyxx.Dqbm, Qyxx.Token, Qyxx.Qysh, page.ToString(), pageNums, fpdm, fphm, rq_q, rq_z, gfsbh, zzhlx, fplxs, fpzt, fply);
                IntPtr pDest = PelteriaFpdkX86.Utf8ToAnsiCharp(iPointRet);
                string str_result = Marshal.PtrToStringAnsi(pDest);
                string str_ansi = HttpUtility.UrlDecode(str_result, Encoding.Default);
                string message;
                if (!GetCommonErrCode(str_ansi, out code, out message))
                {
                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        qytoken qtk = tokenadmin.getqyxx(Qyxx.Qysh);
                        if (!string.IsNullOrEmpty(qtk.token) && qtk.token != Qyxx.Token)
                        {
                            Qyxx.Token = qtk.token;
                        }
                        else
                        {
                            tokenadmin.add(Qyxx.Qysh, ref message, "", null, null, Qyxx.DZSWJ_TGC);
                            if (!HB_Login.LogionCommon(ref Qyxx, out message)) return false;
                        }
                        count++;
                        if (count < 3) { continue; }
                    }
                    else
                    {
                        msg = message;
                        if (message.Contains("无权限")) { return false; }
                        count++;
                        if (count < 3) { continue; }
                        return false;
                    }
                }
                else
                {
                    msg = str_ansi;
                    bResult = true;
                }
                return bResult;
            }
        }

        public static bool QueryTaxBureauInvoices(ref QyxxInfos Qyxx, string jxxbs, DateTime rq_q, DateTime rq_z, string jxmx, out FPXX fpModel, out string error)
        {
            // Results from every window are merged into this single FPXX as the month loop
            // advances.
            error = "";
            fpModel = new FPXX();
            // Moves rq_q one month at a time while it lies in an earlier calendar month than rq_z,
            // and each pass queries rq_q to one month later. For example, from the 1st of one
            // month to the 20th two months later, it queries two whole-month windows, and the
            // final call below covers the 1st to the 20th of the last month.
            for (; rq_q.Year < rq_z.Year || (rq_q.Year == rq_z.Year && rq_q.Month < rq_z.Month); rq_q = rq_q.AddMonths(1))
            {
                // Each window is tried up to four times. A fourth failure returns false with error
                // from the last attempt, and fpModel keeps whatever was merged before that.
                for (var i = 0; i < 4; i++)
                {
                    if (swszzh_all_fplx(ref Qyxx, jxxbs, rq_q, rq_q.AddMonths(1), jxmx, ref fpModel, out error))
                    {
                        break;
                    }
                    if (i == 3) { return false; }
                }
                                
            }
            // The last window runs from the advanced rq_q to rq_z, so the part of the range in the
            // same month as rq_z is always queried, even when the loop above never ran.
            for (var i = 0; i < 4; i++)
            {
                if (swszzh_all_fplx(ref Qyxx, jxxbs, rq_q, rq_z, jxmx, ref fpModel, out error))
                {
                    break;
                }
                if (i == 3) { return false; }
            }

            return true;
        }

        private static bool swszzh_all_fplx(ref QyxxInfos Qyxx, string jxxbs, DateTime rq_q, DateTime rq_z, string jxmx, ref FPXX fpModel, out string error)
        {
            error = "";
            // The eight fplxs codes are queried one after another in this fixed order for each
            // window.
            List<string> typeList = new List<string>();
            typeList.Add("01");
            typeList.Add("08");
            typeList.Add("03");
            typeList.Add("04");
            typeList.Add("10");
            typeList.Add("15");
            typeList.Add("11");
            typeList.Add("14");


            foreach (var item in typeList)
            {
                // Each type code gets up to four attempts. If one type fails four times, the whole
                // window fails, so QueryTaxBureauInvoices retries every type for that window.
                for (var i = 0; i < 4; i++)
                {
                    if (swszzh_one_month(ref Qyxx, jxxbs, rq_q, rq_z, item.ToString(), jxmx, ref fpModel, out error))
                    {
                        break;
                    }
                    if (i == 3) { return false; }
                }
            }            

            return true;
        }

        private static bool swszzh_one_month(ref QyxxInfos Qyxx, string jxxbs, DateTime rq_q, DateTime rq_z, string fplxs, string jxmx, ref FPXX fpModel, out string error)
        {
            error = "";
            // Page size for the tax-bureau list.
            int pageNums = 100;
            int code;

            //获取总数量 返回最后一个
            bool bResult = swszzh_cx(ref Qyxx, 0, pageNums, out code, out error, jxxbs, rq_q, rq_z, fplxs);
            // On code 6, the tokenadmin entry for Qyxx is re-added and the ref overload of
            // LogionCommon runs. A failed login or a failed repeated request returns false.
            if (!bResult)
            {
                //如果token失效，重新登录
                if (code == (int)ReturnFlag.LoginTimeOut)
                {
                    tokenadmin.add(Qyxx.Qysh, ref error, "", null, null, Qyxx.DZSWJ_TGC);
                    if (!HB_Login.LogionCommon(ref Qyxx, out error)) return false;
                    bResult = swszzh_cx(ref Qyxx, 0, pageNums, out code, out error, jxxbs, rq_q, rq_z, fplxs);
                    if (!bResult) return false;
                }
                else return false;
            }

            FPXX fPXX = new FPXX();
            // The reply is parsed into a new FPXX, and ModelFunc.add combines it with the running
            // result. The value ModelFunc.add returns replaces fpModel, so the accumulated model
            // is only what that call gives back.
            swszzh_analys(ref Qyxx, error, jxxbs, jxmx, out fPXX);
            fpModel = ModelFunc.add(fpModel, fPXX);

            // This list gives its total in key3.iTotalRecords.
            JObject jsonObject = JObject.Parse(error);

            int TotalNumber = Convert.ToInt32(jsonObject["key3"]["iTotalRecords"].ToString());

            int n = TotalNumber / pageNums + (TotalNumber % pageNums > 0 ? 1 : 0);
            int repeatedPage = -1;

            //大于1页的，从第2页开始 第1页已取。
            for (int i = 1; i < n; i++)
            {
                bResult = swszzh_cx(ref Qyxx, i, pageNums, out code, out error, jxxbs, rq_q, rq_z, fplxs);
                if (bResult)
                {
                    fPXX = new FPXX();
                    swszzh_analys(ref Qyxx, error, jxxbs, jxmx, out fPXX);
                    fpModel = ModelFunc.add(fpModel, fPXX);
                }
                else
                {
                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut && repeatedPage != i)
                    {
                        // Qyxx logs in again and the same page is requested once more and mapped.
                        tokenadmin.add(Qyxx.Qysh, ref error, "", null, null, Qyxx.DZSWJ_TGC);
                        if (!HB_Login.LogionCommon(ref Qyxx, out error)) return false;
                        repeatedPage = i;
                        i--;
                    }
                    else { return false; }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Maps one reply's key3.aaData rows into FPXX, placed in one of three collections by type.
        /// The type comes from element 7 through ModelFunc.fpzlToFPXX with "JX", which selects the
        /// jdcfp, escfp or fpxx branch below. JObject.Parse sits outside every try, so a reply that
        /// is not JSON throws to the caller.
        /// </summary>
        private static void swszzh_analys(ref QyxxInfos Qyxx, string ret_fpdkgxcx, string jxxbs, string jxmx, out FPXX FPXX)
        {
            FPXX = new FPXX();

            JObject jsonObject1 = JObject.Parse(ret_fpdkgxcx);
            JArray KPXX = (JArray)jsonObject1["key3"]["aaData"];

            foreach (var items in KPXX)
            {
                string fplx = ModelFunc.fpzlToFPXX(items[7].ToString(), "", "JX");

                switch (fplx)
                {
                    // Each row is parsed inside its own try. A row that throws is logged and
                    // skipped, and later rows are still mapped.
                    case "3"://机动车
                        try
                        {
                            jdcfp jdc = new jdcfp();
                            jdc.fpdm = items[0].ToString();
                            jdc.fphm = items[1].ToString();
                            jdc.jxxbs = jxxbs;
                            jdc.kprq = ModelFunc.rqToFPXX(items[2].ToString(), "swszzh");
                            // kplx depends on whether element 6 contains 废 and on the amount in
                            // element 4. The same rule is used in all three branches.
                            jdc.kplx = ModelFunc.kplxToFPXX(items[6].ToString().Contains("废"), items[4].ToString());
                            jdc.scbz = "1";
                            // gfsh is filled with Qyxx.Qysh only when jxxbs is "1"; otherwise it
                            // is left empty.
                            jdc.gfsh = jxxbs == "1" ? Qyxx.Qysh : "";
                            // jshj is built from the amount and tax cells. bhsj is then derived
                            // from that jshj and the converted zzsse in "jehs" mode, so jshj must
                            // be set first.
                            jdc.jshj = ModelFunc.jshjToFPXX(items[4].ToString(), items[5].ToString(), "");
                            jdc.xhdwmc = items[3].ToString();
                            jdc.zzsse = ModelFunc.jeToFPXX(items[5].ToString());
                            jdc.bhsj = ModelFunc.jshjToFPXX(jdc.jshj, jdc.zzsse, "jehs");
                            jdc.fpzt = ModelFunc.fpztToFPXX(items[6].ToString(), "swszzh");

                            FPXX.JDCFPC.fpxx.Add(jdc);
                        }
                        catch (Exception ex)
                        {

                            Common.LogHelper.WriteLine("解析失败=>" + ex.ToString());
                        }
                        break;
                    case "15"://全电
                        try
                        {

                            escfp jdc = new escfp();
                            jdc.fpdm = items[0].ToString();
                            jdc.fphm = items[1].ToString();
                            jdc.jxxbs = jxxbs;
                            jdc.kplx = ModelFunc.kplxToFPXX(items[6].ToString().Contains("废"), items[4].ToString());
                            jdc.scbz = "1";
                            jdc.kprq = ModelFunc.rqToFPXX(items[2].ToString(), "swszzh");
                            // For the escfp branch, the Qysh goes into gfdm rather than gfsh,
                            // again only when jxxbs is "1".
                            jdc.gfdm = jxxbs == "1" ? Qyxx.Qysh : "";

                            jdc.xfmc = items[3].ToString();
                            jdc.cjhj = ModelFunc.jshjToFPXX(items[4].ToString(), items[5].ToString(), "");
                            jdc.hjse = ModelFunc.jeToFPXX(items[5].ToString());
                            jdc.fpzt = ModelFunc.fpztToFPXX(items[6].ToString(), "swszzh");
                            FPXX.ESCFPC.fpxx.Add(jdc);
                        }
                        catch (Exception ex)
                        {
                            Common.LogHelper.WriteLine("解析失败=>" + ex.ToString());
                        }

                        break;
                    default:
                        try
                        {
                            fpxx fpxx = new fpxx();
                            fpxx.fpdm = items[0].ToString();
                            fpxx.fphm = items[1].ToString();
                            fpxx.jxxbs = jxxbs;
                            fpxx.kprq = ModelFunc.rqToFPXX(items[2].ToString(), "swszzh");
                            fpxx.kplx = ModelFunc.kplxToFPXX(items[6].ToString().Contains("废"), items[4].ToString());
                            fpxx.scbz = "1";
                            // The list rows do not carry xfsh or xfdzdh, so they start empty and
                            // are filled only by the detail lookup when jxmx is "0".
                            fpxx.xfsh = "";
                            fpxx.xfmc = items[3].ToString();
                            fpxx.xfdzdh = "";
                            fpxx.gfmc = jxxbs == "1" ? Qyxx.Qymc : "";
                            // fpzl keeps the converted type so that swszzh_analys_one can turn it
                            // back into a request code with FPXXTofpzl.
                            fpxx.fpzl = fplx;
                            fpxx.gfsh = jxxbs == "1" ? Qyxx.Qysh : "";
                            fpxx.hjje = ModelFunc.jeToFPXX(items[4].ToString());
                            fpxx.hjse = ModelFunc.jeToFPXX(items[5].ToString());
                            // jshj is computed from hjje and hjse after both have been converted,
                            // so it uses the same formatted values.
                            fpxx.jshj = ModelFunc.jshjToFPXX(fpxx.hjje, fpxx.hjse, "");
                            fpxx.fpzt = ModelFunc.fpztToFPXX(items[6].ToString(), "swszzh");

                            FPXX.FPC.fpxx.Add(fpxx);
                        }
                        catch (Exception ex)
                        {
                            Common.LogHelper.WriteLine("解析失败=>" + ex.ToString());
                        }
                        break;
                }

            }

            // The per-invoice detail lookup runs only when jxmx is exactly "0". Any other value
            // keeps the list-level fields only.
            if (jxmx == "0")
            {
                swszzh_analys_one(ref Qyxx, jxxbs, ref FPXX);
            }

        }

        /// <summary>
        /// Requests the detail of every invoice already mapped, one native call per invoice, and
        /// overwrites the list fields with the detail fields. Invoices whose request fails keep
        /// their list data.
        /// </summary>
        private static void swszzh_analys_one(ref QyxxInfos Qyxx, string jxxbs, ref FPXX FPXX)
        {
            string ret_fpdkgxcx_one = "";
            foreach (var fpxx in FPXX.FPC.fpxx)
            {
                // kprq must start with eight digits in yyyyMMdd form, which are rebuilt as
                // yyyy-MM-dd for the request; for example "20xx0315" becomes "20xx-03-15". A kprq
                // shorter than eight characters throws ArgumentOutOfRangeException, and in these
                // loops nothing catches it.
                string rq = fpxx.kprq.Substring(0, 4) + "-" + fpxx.kprq.Substring(4, 2) + "-" + fpxx.kprq.Substring(6, 2);
                string fplx = ModelFunc.FPXXTofpzl(fpxx.fpzl, "swszzh");
                // Ordinary invoices whose fpzl has no request code are skipped and keep their list
                // data.
                if (string.IsNullOrEmpty(fplx)) continue;

                if (fpxz_fpcx_get(ref Qyxx, out ret_fpdkgxcx_one, rq, jxxbs, fplx, fpxx.fpdm, fpxx.fphm))
                {
                    // Only the ordinary-invoice detail parsing is wrapped in a try. A bad detail
                    // reply for these invoices is logged and the loop goes on, while the two loops
                    // below have no try.
                    try
                    {
                        JObject jsonObject2 = JObject.Parse(ret_fpdkgxcx_one);
                        // The fpxx member is parsed again from its string form into a JObject.
                        // Missing fields read through getval become empty strings instead of
                        // throwing.
                        JObject fp = JObject.Parse(jsonObject2["fpxx"].ToString());
                        fpxx.fhr = getval(fp, "fhr");
                        fpxx.bz = getval(fp, "bz");
                        fpxx.skm = getval(fp, "mmq");
                        fpxx.skr = getval(fp, "skr");
                        fpxx.fpzt = ModelFunc.fpztToFPXX(getval(fp, "fpzt"), "swszzh");
                        fpxx.glzt = ModelFunc.glztToFPXX(getval(fp, "glzt"), "swszzh");
                        fpxx.gfsh = getval(fp, "gfsh");
                        fpxx.gfdzdh = getval(fp, "gfdzdh");
                        fpxx.xfyhzh = getval(fp, "xfyhzh");
                        fpxx.jym = getval(fp, "jym");
                        fpxx.kpr = getval(fp, "kpr");
                        fpxx.xfsh = getval(fp, "xfsh");
                        fpxx.gfmc = getval(fp, "gfmc");
                        fpxx.xfdzdh = getval(fp, "xfdzdh");
                        fpxx.gfyhzh = getval(fp, "gfyhzh");
                        fpxx.jshj = ModelFunc.jeToFPXX(getval(fp, "jshj"));
                        fpxx.xfmc = getval(fp, "xfmc");
                        // Item lines come from hwxx.key3.aaData and are read by position. Element
                        // 2 is spbm, elements 6 and 7 are price and amount, and elements 8 and 9
                        // are rate and tax.
                        foreach (var items_1 in jsonObject2["hwxx"]["key3"]["aaData"])
                        {
                            mxs mxx = new mxs();
                            mxx.xh = items_1[0].ToString();
                            mxx.fphxz = "0";
                            mxx.xmmc = items_1[1].ToString();
                            mxx.xmsm = "";
                            mxx.xmdw = items_1[4].ToString();
                            mxx.ggxh = items_1[3].ToString();
                            mxx.xmsl = items_1[5].ToString();
                            // hsbz is always "0", so bhsdj and bhsje take elements 6 and 7
                            // directly, hsdj stays empty, and hsje is the amount plus the tax. For
                            // example, an amount of 100.00 with se 13.00 gives hsje 113.00,
                            // formatted #0.00.
                            mxx.hsbz = "0";
                            mxx.sl = ModelFunc.slToFPXX(items_1[8].ToString());
                            mxx.se = ModelFunc.seToFPXX(items_1[9].ToString());
                            mxx.bhsdj = mxx.hsbz == "0" ? ModelFunc.jeToFPXX(items_1[6].ToString()) : "";
                            mxx.bhsje = mxx.hsbz == "0" ? ModelFunc.jeToFPXX(items_1[7].ToString()) : (double.Parse(ModelFunc.jeToFPXX(items_1[7].ToString() == "" ? "0" : items_1[7].ToString())) - double.Parse((mxx.se == "" ? "0" : mxx.se))).ToString("#0.00");
                            mxx.hsdj = mxx.hsbz == "1" ? ModelFunc.jeToFPXX(items_1[6].ToString()) : "";
                            mxx.hsje = mxx.hsbz == "1" ? ModelFunc.jeToFPXX(items_1[7].ToString()) : (double.Parse(ModelFunc.jeToFPXX(items_1[7].ToString() == "" ? "0" : items_1[7].ToString())) + double.Parse((mxx.se == "" ? "0" : mxx.se))).ToString("#0.00");
                            mxx.spbm = items_1[2].ToString();
                            // Each line goes through ModelFunc.ge_shi_hua with the invoice's kplx
                            // before it is added, so kplx must already be set.
                            fpxx.mxs.Add(ModelFunc.ge_shi_hua(mxx, fpxx.kplx));
                        }
                    }
                    catch (Exception ex)
                    {
                        Common.LogHelper.WriteLine("解析失败=>" + ex.ToString());
                    }
                }
            }
            // For vehicle invoices, every field is replaced from the detail reply, including fpdm,
            // fphm and kprq. Any parse error here propagates out of swszzh_analys.
            foreach (var fpxx in FPXX.JDCFPC.fpxx)
            {
                string rq = fpxx.kprq.Substring(0, 4) + "-" + fpxx.kprq.Substring(4, 2) + "-" + fpxx.kprq.Substring(6, 2);
                string fplx = ModelFunc.FPXXTofpzl(fpxx.fpzl, "swszzh");

                if (fpxz_fpcx_get(ref Qyxx, out ret_fpdkgxcx_one, rq, jxxbs, fplx, fpxx.fpdm, fpxx.fphm))
                {
                    JObject jsonObject2 = JObject.Parse(ret_fpdkgxcx_one);
                    JObject fp = JObject.Parse(jsonObject2["fpxx"].ToString());
                    fpxx.cd = getval(fp, "cd");
                    fpxx.bhsj = ModelFunc.jeToFPXX(getval(fp, "cjfy"));
                    fpxx.clsbdh = getval(fp, "cjhm");
                    fpxx.cllx = getval(fp, "cllx");
                    fpxx.cpxh = getval(fp, "cpxh");
                    fpxx.dh = getval(fp, "dh");
                    fpxx.dz = getval(fp, "dz");
                    fpxx.fdjhm = getval(fp, "fdjhm");
                    fpxx.fpdm = getval(fp, "fpdm");
                    fpxx.fphm = getval(fp, "fphm");
                    fpxx.fpzt = ModelFunc.fpztToFPXX(getval(fp, "fpzt"), "swszzh");
                    fpxx.gfsh = getval(fp, "gfsbh");
                    fpxx.gfmc = getval(fp, "ghdw");
                    fpxx.glzt = ModelFunc.glztToFPXX(getval(fp, "glzt"), "swszzh");
                    fpxx.hgzh = getval(fp, "hgzs");
                    fpxx.jkzmsh = getval(fp, "jkzmsh");
                    fpxx.khyh = getval(fp, "khyhzh");
                    fpxx.kprq = ModelFunc.rqToFPXX(getval(fp, "kprq"), "swszzh");
                    fpxx.xhdwsbh = getval(fp, "nsrsbh");
                    fpxx.sjdh = getval(fp, "sjdh");
                    fpxx.zzssl = ModelFunc.slToFPXX(getval(fp, "slv"));
                    fpxx.swjgdm = getval(fp, "swjg_dm");
                    fpxx.swjgmc = getval(fp, "swjg_mc");
                    fpxx.xcrs = getval(fp, "xcrs");
                    fpxx.xhdwmc = getval(fp, "xhdwmc");
                    fpxx.zh = getval(fp, "zh");
                    fpxx.gfdm = getval(fp, "zzjgdm");
                    fpxx.zzsse = ModelFunc.jeToFPXX(getval(fp, "zzsse"));
                }
            }
            // For escfp entries, the detail fills the remaining fields. It also replaces fpdm,
            // fphm, kprq and the buyer and seller codes that were set from the list row.
            foreach (var fpxx in FPXX.ESCFPC.fpxx)
            {
                string rq = fpxx.kprq.Substring(0, 4) + "-" + fpxx.kprq.Substring(4, 2) + "-" + fpxx.kprq.Substring(6, 2);
                string fplx = ModelFunc.FPXXTofpzl(fpxx.fpzl, "swszzh");

                if (fpxz_fpcx_get(ref Qyxx, out ret_fpdkgxcx_one, rq, jxxbs, fplx, fpxx.fpdm, fpxx.fphm))
                {
                    JObject jsonObject2 = JObject.Parse(ret_fpdkgxcx_one);
                    JObject fp = JObject.Parse(jsonObject2["fpxx"].ToString());
                    fpxx.cjhj = ModelFunc.jeToFPXX(getval(fp, "cjhj"));
                    fpxx.cllx = getval(fp, "cllx");
                    fpxx.clsbdh = getval(fp, "clsbh");
                    fpxx.cpxh = getval(fp, "cpxh");
                    fpxx.cpzh = getval(fp, "cpzh");
                    fpxx.djzh = getval(fp, "djzh");
                    fpxx.escscmc = getval(fp, "escsc");
                    fpxx.escscdz = getval(fp, "escscdz");
                    fpxx.escscsbh = getval(fp, "escscsh");
                    fpxx.escscyhzh = getval(fp, "escscyhzh");
                    fpxx.escscdh = getval(fp, "escsdh");
                    fpxx.fpdm = getval(fp, "fpdm");
                    fpxx.fphm = getval(fp, "fphm");
                    fpxx.fpzt = ModelFunc.fpztToFPXX(getval(fp, "fpzt"), "swszzh");
                    fpxx.gfdh = getval(fp, "gfdh");
                    fpxx.gfdz = getval(fp, "gfdz");
                    fpxx.gfmc = getval(fp, "gfmc");
                    fpxx.gfdm = getval(fp, "gfsh");
                    fpxx.glzt = ModelFunc.glztToFPXX(getval(fp, "glzt"), "swszzh");
                    fpxx.kpr = getval(fp, "kpr");
                    fpxx.kprq = ModelFunc.rqToFPXX(getval(fp, "kprq"), "swszzh");

                    fpxx.xfdh = getval(fp, "xfdh");
                    fpxx.xfdz = getval(fp, "xfdz");
                    fpxx.xfmc = getval(fp, "xfmc");
                    fpxx.xfdm = getval(fp, "xfsh");
                    fpxx.zrdclglsmc = getval(fp, "zrdglsmc");
                }
            }
        }

        private static string getval(JObject fp, string name)
        {
            // A missing key gives an empty string, so callers never handle null for fields the
            // reply leaves out.
            return fp[name] == null ? "" : fp[name].ToString();
        }

        /// <summary>
        /// Runs a single detail request with fply fixed to "0" and drops the code. Callers see only
        /// whether it succeeded and the raw reply.
        /// </summary>
        private static bool fpxz_fpcx_get(ref QyxxInfos Qyxx, out string ret_fpdkgxcx, string kprq, string jxxbs, string fplx, string fpdm = "", string fphm = "")
        {

            ret_fpdkgxcx = "";
            int code;
            string fply = "0";

            bool bResult = fpxz_fpcx(ref Qyxx, out code, out ret_fpdkgxcx, kprq, jxxbs, fplx, fply, fpdm, fphm);
            return bResult;
        }

        /// <summary>
        /// 发票明细查询
        /// </summary>
        private static bool fpxz_fpcx(ref QyxxInfos Qyxx, out int code, out string msg, string kprq, string sjlx, string fplx, string fply = "0", string fpdm = "", string fphm = "")
        {
            // Detail request: it makes up to three attempts and renews the Token in Qyxx on code
            // 6, in the same way as swszzh_cx. On success, msg is the JSON reply with the fpxx and
            // hwxx members that swszzh_analys_one reads.
            int count = 0;

            while (true)
            {
                bool bResult = false;

                code = 0;
                msg = "";

                IntPtr iPointRet = IntPtr.Zero;
                iPointRet = PelteriaFpdkX86.fpxz_fpcx(Qyxx.Dqbm, Qyxx.Token, Qyxx.Qysh, fply, fpdm, fphm, kprq, sjlx, fplx);
                IntPtr pDest = PelteriaFpdkX86.Utf8ToAnsiCharp(iPointRet);
                string str_result = Marshal.PtrToStringAnsi(pDest);
                string str_ansi = HttpUtility.UrlDecode(str_result, Encoding.Default);
                string message;
                if (!GetCommonErrCode(str_ansi, out code, out message))
                {
                    //如果token失效，重新登录
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        qytoken qtk = tokenadmin.getqyxx(Qyxx.Qysh);
                        if (!string.IsNullOrEmpty(qtk.token) && qtk.token != Qyxx.Token)
                        {
                            Qyxx.Token = qtk.token;
                        }
                        else
                        {
                            tokenadmin.add(Qyxx.Qysh, ref message, "", null, null, Qyxx.DZSWJ_TGC);
                            if (!HB_Login.LogionCommon(ref Qyxx, out message)) return false;
                        }
                        count++;
                        if (count < 3) { continue; }
                    }
                    else
                    {
                        msg = message;
                        if (message.Contains("无权限")) { return false; }
                        count++;
                        if (count < 3) { continue; }
                        return false;
                    }
                }
                else
                {
                    msg = str_ansi;
                    bResult = true;
                }
                return bResult;
            }

        }
        #endregion

        /// <summary>
        /// Classifies a decoded reply. The bare strings "-2" to "7" listed below get fixed messages
        /// and a false result. Anything else is parsed as JSON and succeeds only when key1 is
        /// "200". code is set only for numeric replies and for content that cannot be handled.
        /// </summary>
        private static bool GetCommonErrCode(string content, out int code, out string errormsg)
        {
            code = 0;
            errormsg = "";
            bool bResult = false;
            switch (content)
            {
                case "-1":
                    errormsg = "密码格式错误";
                    break;
                case "-2":
                    errormsg = "无网络连接";
                    break;
                case "1":
                    errormsg = "综合服务平台127服务未开启，请检查服务";
                    break;
                case "2":
                    errormsg = "获取CA信息失败，请检查设备是否插入";
                    break;
                case "3":
                    errormsg = "访问综合服务平台失败，请检查网络或者重试";
                    break;
                case "4":
                    errormsg = "未能成功获取综合服务平台正确信息，请重试";
                    break;
                case "5":
                    errormsg = "Token获取失败，身份认证失败，身份解析不一致";
                    break;
                case "6":
                    errormsg = "登录超时，token失效";
                    break;
                case "7":
                    errormsg = "其它错误具体信息";
                    break;
                default:
                    try
                    {
                        JObject jsonObject = JObject.Parse(content);
                        string key1 = "";
                        // key1 is looked for at the top level first and then under fpxx, which is
                        // where detail replies put it. If neither is present, the lookup throws,
                        // and the catch below handles it.
                        if (jsonObject["key1"] != null) key1 = jsonObject["key1"].ToString();
                        else if (jsonObject["fpxx"]["key1"] != null) key1 = jsonObject["fpxx"]["key1"].ToString();

                        if (key1 == "200")
                        {
                            bResult = true;
                        }
                        else if (key1 == "w4000000")
                        {
                            errormsg = "当前没有可用的处理服务，请稍后再试！";
                        }
                        else
                        {
                            // Any other key1 takes its message from key2. A reply without key2
                            // throws here and ends up in the catch.
                            errormsg = jsonObject["key2"].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        Common.LogHelper.WriteLine(ex.ToString());
                        Common.LogHelper.WriteLine(content);
                        bResult = false;
                        errormsg = "其它错误具体信息";
                        // Content that is not a JSON object, or has neither key, is logged and
                        // reported as code 6. Callers then treat it like an expired Token and log
                        // in again before retrying.
                        code = 6;
                    }
                    break;
            }
            // Purely numeric content sets code last, overriding the catch. For example, "6" gives
            // 6 and "-2" gives -2, while "8" fails to parse as an object, is set to 6 in the
            // catch, and then becomes 8 here. Digits beyond the Int16 range, such as "99999",
            // throw OverflowException. JSON replies keep code 0.
            if (Regex.IsMatch(content, @"^(\-)?\d+$")) code = Convert.ToInt16(content);
            return bResult;
        }

    }
}
