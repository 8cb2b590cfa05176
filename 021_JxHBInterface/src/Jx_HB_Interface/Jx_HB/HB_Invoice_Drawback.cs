/*******************************************************
 
 * 代码作用：湖北增值税发票系统退税代开发票操作流程、
 *
 ******************************************************/


using System;
using System.Collections.Generic;
using Jx_HB_Interface.Jx_HB.JxHBHttpFile;
using JxPublicInterface.InterfaceModel;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Linq;
using System.Runtime.InteropServices;


namespace Jx_HB_Interface.Jx_HB
{
    /// <summary>
    /// Wraps a native library's refund (退税) invoice calls for the Hubei invoice platform: three
    /// paged list queries, a submit of selected invoices, and a final confirm. Every native call
    /// follows the same chain: the returned pointer is converted by Utf8ToAnsiCharp, read as an
    /// ANSI string, URL-decoded with Encoding.Default, and classified by GetCommonErrCode. Shared
    /// state comes from static QyxxInfo fields (Dqbm, Token, Qysh and the GxFpStart/GxFpEnd date
    /// range), read fresh on each call. When a call fails with ReturnFlag.LoginTimeOut, the caller
    /// registers the tax number with InterfaceModel.tokenadmin, runs HB_Login.LogionCommon, then
    /// repeats the same request once.
    /// </summary>
    class HB_Invoice_Drawback
    {     
        /// <summary>
        /// 退税待勾选发票列表
        /// </summary>
        /// <returns></returns>
        public static bool QueryUnconfirmedDrawbackPageRequest(int page, int pageNums, out int code, out string msg)
        {
            code = 0;
            msg = "";

            string fpDm = "";
            string fpHm = "";
            string kprq = "";
            // Both dates are formatted as yyyy-MM-dd. The page index is passed as a string, while
            // the page size stays an int.
            string strat = QyxxInfo.GxFpStart.ToString("yyyy-MM-dd");
            string end = QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd");
            string fplx = "-1";
            string fpzt = "-1";
            string rzms = "-1";
            string zfyf = "-1";

            // Everything except the session fields, the page, the page size and the dates is
            // passed as a fixed literal, so this request cannot be filtered by invoice code,
            // number or issue date.
            IntPtr hxc = PelteriaFpdkX86.fptsgxcx(QyxxInfo.Dqbm,
                                              QyxxInfo.Token,
                                              QyxxInfo.Qysh,
                                              page.ToString(),
                                              pageNums,
                                              fpDm,
                                              fpHm,
                                              strat,
                                              end,
                                              kprq,
                                              fplx,
                                              fpzt,
                                              rzms,
                                              zfyf,
                                              "-1",
                                              "-1",
                                              0);
            // The native result must go through Utf8ToAnsiCharp before Marshal.PtrToStringAnsi
            // reads it. Reading the raw pointer as ANSI would garble any non-ASCII text.
            IntPtr pstr = PelteriaFpdkX86.Utf8ToAnsiCharp(hxc);
            string s = Marshal.PtrToStringAnsi(pstr);
            // The decoded text is either a bare numeric status such as "-2" or a JSON object with
            // key1..key4 fields. GetCommonErrCode tells the two apart.
            string result = HttpUtility.UrlDecode(s, System.Text.Encoding.Default);

            string errmsg;
            // On success msg carries the whole decoded JSON rather than a message, and the paging
            // caller parses it. On failure msg holds readable error text and code holds the
            // numeric status, or 0 when the reply was JSON.
            if (GetCommonErrCode(result, out code, out errmsg))
            {
                msg = result;
                return true;
            }
            else
            {
                msg = errmsg;
                return false;
            }

        }
        
        /// <summary>
        /// Collects every row across all pages into fpModel. It returns false as soon as a page
        /// fails, or when a failing page also fails after one re-login. The rows gathered so far
        /// stay in fpModel in that case.
        /// </summary>
        public static bool QueryUnconfirmedDrawbackInvoices(out List<FPInfoQueryModel> fpModel,
                                                        out string error)
        {
            fpModel = new List<FPInfoQueryModel>();
            error = "";
            //查询待勾选发票
            //查询第一页数据
            var pageNums = 50;
            string errmsg;
            int code;
            // This first request is used only to read the total row count. Its rows are not kept.
            bool result = QueryUnconfirmedDrawbackPageRequest(0, pageNums, out code, out errmsg);
            if (!result)
            {
                error = errmsg;
                // A login timeout is retried once after re-login. Any other failure code returns
                // immediately, with error holding the mapped message.
                if (code == (int)ReturnFlag.LoginTimeOut)
                {
                    InterfaceModel.tokenadmin.add(QyxxInfo.Qysh, ref error);
                    // LogionCommon overwrites error, and its return value is not checked here. A
                    // failed login surfaces as a failure of the retried request, which reads
                    // QyxxInfo.Token again.
                    HB_Login.LogionCommon(out error);
                    result = QueryUnconfirmedDrawbackPageRequest(0, pageNums, out code, out errmsg);
                    if (!result)
                    {
                        error = errmsg;
                        return false;
                    }
                }
                else
                    return false;
            }
            // On success errmsg holds the JSON reply. key4 must be an integer string, otherwise
            // Convert.ToInt32 throws.
            var jsonobj = JObject.Parse(errmsg);
            var totcount = Convert.ToInt32(jsonobj["key4"].ToString());
            // Ceiling division, for example a total of 120 gives 120/50 = 2 plus 1 for the
            // remainder of 20, so 3 pages (0, 1, 2). A total of 0 gives 0 pages, so the loop is
            // skipped and true is returned with an empty list.
            var pagenos = totcount / pageNums + (totcount % pageNums > 0 ? 1 : 0);

            // The loop starts at page 0, so the first page is requested again here and its rows
            // are parsed this time.
            for (int i = 0; i < pagenos; i++)
            {

                result = QueryUnconfirmedDrawbackPageRequest(i, pageNums, out code, out errmsg);
                if (result)
                {
                    JObject obj = JObject.Parse(errmsg);
                    // Rows are read from key3.aaData. A missing key3 or aaData makes this line
                    // throw rather than return false.
                    JArray arr = (JArray)obj["key3"]["aaData"];
                    foreach (var item in arr)
                    {
                        // Each row's children are read by position. Index 0 is never read, indexes
                        // 1 to 13 map to the model fields, and a row with fewer than 14 children
                        // throws ArgumentOutOfRangeException.
                        var Judgelist = item.ToList();
                        //增普所有票
                        var fptemp = new FPInfoQueryModel();
                        fptemp.fpdm = Judgelist[1].ToString();
                        fptemp.fphm = Judgelist[2].ToString();
                        fptemp.kprq = Judgelist[3].ToString();
                        fptemp.xfnsrmc = Judgelist[4].ToString();
                        fptemp.xfsbh = "";
                        fptemp.nsrsbh = QyxxInfo.Qysh;
                        fptemp.fpje = Judgelist[5].ToString();
                        fptemp.fpse = Judgelist[6].ToString();
                        // Keeps only the text after the first "=". For example "a=12.00" gives
                        // "12.00". With no "=", IndexOf returns -1, so Substring(0) keeps the
                        // whole string.
                        fptemp.yxse = Judgelist[7].ToString().Substring(Judgelist[7].ToString().IndexOf("=") + 1);
                        fptemp.fpzt = Judgelist[8].ToString();
                        fptemp.fplx = Judgelist[9].ToString();
                        fptemp.xxly = Judgelist[10].ToString();
                        fptemp.gxzt = Judgelist[11].ToString();
                        fptemp.gxsj = Judgelist[12].ToString();
                        fptemp.glzt = Judgelist[13].ToString();
                        // These three fields are not taken from the row. The buyer number is the
                        // current company's Qysh, the seller id is left empty, and rzzt is always
                        // "0".
                        fptemp.rzzt = "0";
                        fpModel.Add(fptemp);
                    }
                }
                else
                {
                    error = errmsg;
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        InterfaceModel.tokenadmin.add(QyxxInfo.Qysh, ref error);
                        HB_Login.LogionCommon(out error);
                        // The retried response is not parsed here. The i-- below makes the next
                        // iteration request page i again and parse it, so a successful retry costs
                        // one extra request.
                        result = QueryUnconfirmedDrawbackPageRequest(i, pageNums, out code, out errmsg);
                        if (!result)
                        {
                            error = errmsg;
                            return false;
                        }
                        i--;
                    }
                    else
                        return false;
                }
            }

            // Every failing path has already returned, so this is true whenever the method gets
            // here.
            return result;
        }

        /// <summary>
        /// 退税待确认发票列表
        /// </summary>
        /// <returns></returns>
        public static bool QueryConfirmedDrawbackPageRequest(int page, int pageNums, out int code, out string msg)
        {
            code = 0;
            msg = "";

            // This query uses fixed flag and tjyf values and, unlike the other two list queries,
            // sends no date range.
            string flag = "2";
            string tjyf = "-1";

            // The call takes only the session fields, paging and the two fixed filters. The
            // trailing 0 matches the last argument passed to every other native call in this
            // class.
            IntPtr hxc = PelteriaFpdkX86.tsqrgxcx(QyxxInfo.Dqbm,
                                              QyxxInfo.Token,
                                              QyxxInfo.Qysh,
                                              page.ToString(),
                                              pageNums,
                                              flag,
                                              tjyf,
                                              0);
            IntPtr pstr = PelteriaFpdkX86.Utf8ToAnsiCharp(hxc);
            string s = Marshal.PtrToStringAnsi(pstr);
            string result = HttpUtility.UrlDecode(s, System.Text.Encoding.Default);

            string errmsg;
            if (GetCommonErrCode(result, out code, out errmsg))
            {
                msg = result;
                return true;
            }
            else
            {
                msg = errmsg;
                return false;
            }

        }
        
        /// <summary>
        /// Uses the same paging, retry and row mapping as QueryUnconfirmedDrawbackInvoices, but
        /// each request goes through QueryConfirmedDrawbackPageRequest. A change to the row layout
        /// has to be made in all three list methods.
        /// </summary>
        public static bool QueryConfirmedDrawbackInvoices(out List<FPInfoQueryModel> fpModel,
                                                        out string error)
        {
            fpModel = new List<FPInfoQueryModel>();
            error = "";
            //查询待确认发票
            //查询第一页数据
            var pageNums = 50;
            string errmsg;
            int code;
            bool result = QueryConfirmedDrawbackPageRequest(0, pageNums, out code, out errmsg);
            if (!result)
            {
                error = errmsg;
                if (code == (int)ReturnFlag.LoginTimeOut)
                {
                    InterfaceModel.tokenadmin.add(QyxxInfo.Qysh, ref error);
                    HB_Login.LogionCommon(out error);
                    result = QueryConfirmedDrawbackPageRequest(0, pageNums, out code, out errmsg);
                    if (!result)
                    {
                        error = errmsg;
                        return false;
                    }
                }
                else
                    return false;
            }
            var jsonobj = JObject.Parse(errmsg);
            // Like the other list methods, this relies on key4 holding the total row count as an
            // integer string.
            var totcount = Convert.ToInt32(jsonobj["key4"].ToString());
            var pagenos = totcount / pageNums + (totcount % pageNums > 0 ? 1 : 0);

            for (int i = 0; i < pagenos; i++)
            {

                result = QueryConfirmedDrawbackPageRequest(i, pageNums, out code, out errmsg);
                if (result)
                {
                    JObject obj = JObject.Parse(errmsg);
                    JArray arr = (JArray)obj["key3"]["aaData"];
                    foreach (var item in arr)
                    {
                        var Judgelist = item.ToList();
                        //增普所有票
                        var fptemp = new FPInfoQueryModel();
                        fptemp.fpdm = Judgelist[1].ToString();
                        fptemp.fphm = Judgelist[2].ToString();
                        fptemp.kprq = Judgelist[3].ToString();
                        fptemp.xfnsrmc = Judgelist[4].ToString();
                        fptemp.xfsbh = "";
                        fptemp.nsrsbh = QyxxInfo.Qysh;
                        fptemp.fpje = Judgelist[5].ToString();
                        fptemp.fpse = Judgelist[6].ToString();
                        // Text after the first "=" is kept, and the whole value is kept when there
                        // is none.
                        fptemp.yxse = Judgelist[7].ToString().Substring(Judgelist[7].ToString().IndexOf("=") + 1);
                        fptemp.fpzt = Judgelist[8].ToString();
                        fptemp.fplx = Judgelist[9].ToString();
                        fptemp.xxly = Judgelist[10].ToString();
                        fptemp.gxzt = Judgelist[11].ToString();
                        fptemp.gxsj = Judgelist[12].ToString();
                        fptemp.glzt = Judgelist[13].ToString();
                        fptemp.rzzt = "0";
                        fpModel.Add(fptemp);
                    }
                }
                else
                {
                    error = errmsg;
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        InterfaceModel.tokenadmin.add(QyxxInfo.Qysh, ref error);
                        HB_Login.LogionCommon(out error);
                        result = QueryConfirmedDrawbackPageRequest(i, pageNums, out code, out errmsg);
                        if (!result)
                        {
                            error = errmsg;
                            return false;
                        }
                        // After a successful retry the same page index is fetched again on the
                        // next pass, as in the other list methods.
                        i--;
                    }
                    else
                        return false;
                }
            }

            return result;
        }

        /// <summary>
        /// The caller-supplied tjyf is passed through as a filter. Everything else mirrors
        /// QueryUnconfirmedDrawbackPageRequest, with the same date range and empty code, number and
        /// issue-date filters.
        /// </summary>
        public static bool TSWQFPQueryReq(string tjyf,int page, int pageNums, out int code, out string msg)
        {
            code = 0;
            msg = "";

            string fpDm = "";
            string fpHm = "";
            string kprq = "";
            string strat = QyxxInfo.GxFpStart.ToString("yyyy-MM-dd");
            string end = QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd");

            // The position after tjyf is a fixed "-1" literal, followed by the same trailing 0 as
            // the other calls.
            IntPtr hxc = PelteriaFpdkX86.tsgxtj_fpqd_cx(QyxxInfo.Dqbm,
                                              QyxxInfo.Token,
                                              QyxxInfo.Qysh,
                                              page.ToString(),
                                              pageNums,
                                              fpDm,
                                              fpHm,
                                              strat,
                                              end,
                                              kprq,
                                              tjyf,
                                              "-1",
                                              0);
            IntPtr pstr = PelteriaFpdkX86.Utf8ToAnsiCharp(hxc);
            string s = Marshal.PtrToStringAnsi(pstr);
            string result = HttpUtility.UrlDecode(s, System.Text.Encoding.Default);

            string errmsg;
            if (GetCommonErrCode(result, out code, out errmsg))
            {
                msg = result;
                return true;
            }
            else
            {
                msg = errmsg;
                return false;
            }

        }

        /// <summary>
        /// The same tjyf is forwarded to the first-page request, every page request and every
        /// retry, so all pages are filtered alike.
        /// </summary>
        public static bool TSWQFPQuery(string tjyf, out List<FPInfoQueryModel> fpModel,
                                                        out string error)
        {
            fpModel = new List<FPInfoQueryModel>();
            error = "";
            //查询退税提交抵扣所用发票清单
            //查询第一页数据
            var pageNums = 50;
            string errmsg;
            int code;
            bool result = TSWQFPQueryReq(tjyf, 0, pageNums, out code, out errmsg);
            if (!result)
            {
                error = errmsg;
                if (code == (int)ReturnFlag.LoginTimeOut)
                {
                    InterfaceModel.tokenadmin.add(QyxxInfo.Qysh, ref error);
                    HB_Login.LogionCommon(out error);
                    result = TSWQFPQueryReq(tjyf, 0, pageNums, out code, out errmsg);
                    if (!result)
                    {
                        error = errmsg;
                        return false;
                    }
                }
                else
                    return false;
            }
            var jsonobj = JObject.Parse(errmsg);
            // key4 is read as the total row count, and the page count uses the same ceiling rule
            // as above.
            var totcount = Convert.ToInt32(jsonobj["key4"].ToString());
            var pagenos = totcount / pageNums + (totcount % pageNums > 0 ? 1 : 0);

            for (int i = 0; i < pagenos; i++)
            {

                result = TSWQFPQueryReq(tjyf,i, pageNums, out code, out errmsg);
                if (result)
                {
                    JObject obj = JObject.Parse(errmsg);
                    JArray arr = (JArray)obj["key3"]["aaData"];
                    foreach (var item in arr)
                    {
                        var Judgelist = item.ToList();
                        //增普所有票
                        var fptemp = new FPInfoQueryModel();
                        fptemp.fpdm = Judgelist[1].ToString();
                        fptemp.fphm = Judgelist[2].ToString();
                        fptemp.kprq = Judgelist[3].ToString();
                        fptemp.xfnsrmc = Judgelist[4].ToString();
                        fptemp.xfsbh = "";
                        fptemp.nsrsbh = QyxxInfo.Qysh;
                        fptemp.fpje = Judgelist[5].ToString();
                        fptemp.fpse = Judgelist[6].ToString();
                        // Rows here use the same 14-column positional layout as the other two
                        // lists.
                        fptemp.yxse = Judgelist[7].ToString().Substring(Judgelist[7].ToString().IndexOf("=") + 1);
                        fptemp.fpzt = Judgelist[8].ToString();
                        fptemp.fplx = Judgelist[9].ToString();
                        fptemp.xxly = Judgelist[10].ToString();
                        fptemp.gxzt = Judgelist[11].ToString();
                        fptemp.gxsj = Judgelist[12].ToString();
                        fptemp.glzt = Judgelist[13].ToString();
                        fptemp.rzzt = "0";
                        fpModel.Add(fptemp);
                    }
                }
                else
                {
                    error = errmsg;
                    if (code == (int)ReturnFlag.LoginTimeOut)
                    {
                        InterfaceModel.tokenadmin.add(QyxxInfo.Qysh, ref error);
                        HB_Login.LogionCommon(out error);
                        result = TSWQFPQueryReq(tjyf,i, pageNums, out code, out errmsg);
                        if (!result)
                        {
                            error = errmsg;
                            return false;
                        }
                        // Repeats page i after a re-login, like the other list loops.
                        i--;
                    }
                    else
                        return false;
                }
            }

            return result;
        }

        /// <summary>
        /// 退税发票勾选
        /// </summary>
        /// <param name="GxFp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool SubmitInvoiceCertification(List<TSFPGXReqModel> GxFp, out string error)
        {
            string fpDm = "";
            string fpHm = "";
            string kprq = "";
            string gxzt = "";
            
            // Four parallel arrays keep the invoices in list order, so position k in each joined
            // string belongs to the same invoice.
            string[] tempFpdm = new string[GxFp.Count];
            string[] tempFphm = new string[GxFp.Count];
            string[] tempkprq = new string[GxFp.Count];
            string[] tempgxzt = new string[GxFp.Count];
            for(int i = 0; i < GxFp.Count; i++)
            {
                tempFpdm[i] = GxFp[i].fpdm;
                tempFphm[i] = GxFp[i].fphm;
                tempkprq[i] = GxFp[i].kprq;
                tempgxzt[i] = GxFp[i].gxzt;
            }
            // Each field is joined with "=", so two invoices with codes A and B give "A=B". An
            // empty list sends four empty strings.
            fpDm = string.Join("=", tempFpdm);
            fpHm = string.Join("=", tempFphm);
            kprq = string.Join("=", tempkprq);
            gxzt = string.Join("=", tempgxzt);

            // All selected invoices go to the native library in one call, each field as its own
            // "="-joined string. The reply is then classified by GetCommonErrCode.
            IntPtr hxc = PelteriaFpdkX86.fptsgxtj(QyxxInfo.Dqbm, 
                                                QyxxInfo.Token,
                                                QyxxInfo.Qysh,
                                              fpDm,
                                              fpHm,
                                              kprq,
                                              gxzt,
                                              0);
            IntPtr pstr = PelteriaFpdkX86.Utf8ToAnsiCharp(hxc);
            string s = Marshal.PtrToStringAnsi(pstr);
            string result = HttpUtility.UrlDecode(s, System.Text.Encoding.Default);

            int code;
            // GetCommonErrCode fills error with the mapped message, or with an empty string on
            // success.
            if (!GetCommonErrCode(result, out code, out error))
            {
                if (code == (int)ReturnFlag.LoginTimeOut)
                {
                    InterfaceModel.tokenadmin.add(QyxxInfo.Qysh, ref error);
                    HB_Login.LogionCommon(out error);
                    // The same joined strings are resent once, with a Token value read again after
                    // re-login.
                    hxc = PelteriaFpdkX86.fptsgxtj(QyxxInfo.Dqbm,
                                                QyxxInfo.Token,
                                                QyxxInfo.Qysh,
                                              fpDm,
                                              fpHm,
                                              kprq,
                                              gxzt,
                                              0);
                    pstr = PelteriaFpdkX86.Utf8ToAnsiCharp(hxc);
                    result = HttpUtility.UrlDecode(Marshal.PtrToStringAnsi(pstr), System.Text.Encoding.Default);
                    // The second reply decides the result. There is no further retry, even if it
                    // times out again.
                    return GetCommonErrCode(result, out code, out error);
                }
                else
                    return false;

            }
            return true;
        }
        
        public static bool ConfirmInvoices(string rzyf, out string error)
        {
            rzyf = "";
            error = "";
            


            // The confirm call sends only the session fields. The success rule is checked on the
            // JSON reply further down.
            IntPtr hxc = PelteriaFpdkX86.tsqrgxqr(QyxxInfo.Dqbm,
                                                QyxxInfo.Token,
                                                QyxxInfo.Qysh,
                                              0);
            IntPtr pstr = PelteriaFpdkX86.Utf8ToAnsiCharp(hxc);
            string s = Marshal.PtrToStringAnsi(pstr);
            string result = HttpUtility.UrlDecode(s, System.Text.Encoding.Default);

            int code;
            if (!GetCommonErrCode(result, out code, out error))
            {
                if (code == (int)ReturnFlag.LoginTimeOut)
                {
                    InterfaceModel.tokenadmin.add(QyxxInfo.Qysh, ref error);
                    // Unlike the other retries, a failed re-login stops here and returns false
                    // with the login's error text.
                    if (!HB_Login.LogionCommon(out error))
                        return false;
                    hxc = PelteriaFpdkX86.tsqrgxqr(QyxxInfo.Dqbm, QyxxInfo.Token, QyxxInfo.Qysh, 0);
                    pstr = PelteriaFpdkX86.Utf8ToAnsiCharp(hxc);
                    result = HttpUtility.UrlDecode(Marshal.PtrToStringAnsi(pstr), System.Text.Encoding.Default);
                    if (!GetCommonErrCode(result, out code, out error))
                        return false;
                }
                else
                    return false;

            }


            // A reply that passed GetCommonErrCode counts as confirmed only when key4 is "1" and
            // key3 is not "0". Otherwise false is returned with error left empty.
            JObject obj = JObject.Parse(result);
            if (obj["key4"].ToString() == "1" && obj["key3"].ToString() != "0")
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取错误代码
        /// </summary>
        /// <param name="content"></param>
        /// <param name="code"></param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        private static bool GetCommonErrCode(string content, out int code, out string errormsg)
        {
            // code stays 0 unless the whole content is an integer string, so JSON replies always
            // report 0.
            code = 0;
            errormsg = "";
            bool issuc = false;
            // Only the exact strings "-1", "-2" and "1" to "7" get fixed messages, and all of them
            // return false.
            switch (content)
            {
                case "-1": errormsg = "密码格式错误";
                    break;
                case "-2": errormsg = "无网络连接";
                    break;
                case "1": errormsg = "综合服务平台127服务未开启，请检查服务";
                    break;
                case "2": errormsg = "获取CA信息失败，请检查设备是否插入";
                    break;
                case "3": errormsg = "访问综合服务平台失败，请检查网络或者重试";
                    break;
                case "4": errormsg = "未能成功获取综合服务平台正确信息，请重试";
                    break;
                case "5": errormsg = "Token获取失败，身份认证失败，身份解析不一致";
                    break;
                case "6": errormsg = "登录超时，token失效";
                    break;
                case "7": errormsg = "其它错误具体信息";
                    break;
                default:
                    // Any other content must be a JSON object with key1. Non-JSON text, or another
                    // bare number such as "8", makes JObject.Parse throw.
                    var obj = JObject.Parse(content);
                    // Only key1 equal to "200" counts as success. issuc starts false, so every
                    // other path returns false.
                    if (obj["key1"].ToString() == "200")
                    {
                        issuc = true;
                    }
                    else
                        if (obj["key1"].ToString() == "w4000000")
                    {
                        errormsg = "当前没有可用的处理服务，请稍后再试！";
                    }
                    else
                    {
                        // For any other key1, key2 is shown as the message. A reply without key2
                        // throws here.
                        errormsg = obj["key2"].ToString();
                    }
                    break;
            }
            // The optional minus sign lets "-1" and "-2" map to negative codes. For example "-2"
            // gives code -2, while "6" gives 6, which callers compare with
            // ReturnFlag.LoginTimeOut.
            if (Regex.IsMatch(content, @"^(\-)?\d+$")) code = Convert.ToInt16(content);
            // true only for key1 "200". The caller tells failures apart by code and errormsg.
            return issuc;
        }
    }
}
