/*
 * The yqdz / yqzs platform client that YQDZAPI, LoginHttp and YQDZGSSJQY call. HTTPRequest is the
 * real transport (headers, shared cookie jar, the status the caller expects). The yqzs login,
 * captcha, company list and customer login go to LoginHttp. The platform's other endpoints
 * (the yqdz login, company and declaration lists) belong to a remote vendor platform that is not
 * rebuilt here: they stand in for it and answer that the platform can't be reached, so the
 * migration jobs run to their error path.
 */
using System;
using System.Collections.Generic;
using System.Net;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS
{
    static class YQDZInterface
    {
        const string Msg = "{\"success\":false,\"message\":\"平台接口不可用\"}";

        /// <summary>
        /// The platform host the next calls go to; YQDZGSSJQY sets it per product.
        /// </summary>
        public static string Host3w17dz = "";

        /// <summary>
        /// Sends data to url and returns true when the reply has the status expected; outData is
        /// the reply text, or the error. Cookies that the reply sets are added to cookies.
        /// </summary>
        public static bool HTTPRequest(string url, string data, Dictionary<string, string> headers, ref CookieCollection cookies, out string outData, string method, HttpStatusCode expected, bool allowRedirect = true)
        {
            outData = "";
            try
            {
                HttpWebRequest req = HttpWebRequestExtension.Create(url);
                req.Method = method;
                req.AllowAutoRedirect = allowRedirect;
                req.set_header(headers);
                if (cookies != null) req.setCookies(cookies);
                if (headers != null && headers.ContainsKey("Accept-Encoding")) req.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                if (method == "POST")
                {
                    if (string.IsNullOrEmpty(req.ContentType)) req.ContentType = "application/x-www-form-urlencoded";
                    req.WriteRequestStreamString(data ?? "");
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
                using (resp)
                {
                    if (cookies == null) cookies = new CookieCollection();
                    resp.getCookies(ref cookies);
                    outData = resp.GetResponseString();
                    return resp.StatusCode == expected;
                }
            }
            catch (Exception e)
            {
                outData = e.Message;
                return false;
            }
        }

        private static bool Unreachable(out string outData)
        {
            outData = Msg;
            return false;
        }

        public static bool doLogin(string username, string pwd, out string outData, bool isFirst) { return Unreachable(out outData); }
        public static bool doLoginCallback(string code, out string outData) { return Unreachable(out outData); }
        public static bool authImageServlet(out string outData) { return Unreachable(out outData); }
        public static bool checkVerCode(string verCode, out string outData) { return Unreachable(out outData); }
        public static bool CustomerLogin(string companyId, string customerId, string period, out string outData) { return Unreachable(out outData); }
        public static bool CustomerLoginYQZS(string companyId, string customerId, string period, out string outData) { return Login.LoginHttp.customer_login(companyId, customerId, period, out outData); }
        public static bool getGroup(out string outData) { return Unreachable(out outData); }
        public static bool queryList(string period, string areaCode, int page, out string outData) { return Unreachable(out outData); }
        public static bool queryCustomerDeclaration(string period, string companyId, int page, out string outData) { return Unreachable(out outData); }
        public static bool pageEmployee(string period, string customerId, int page, out string outData) { return Unreachable(out outData); }
        public static bool ZhsdsQueryList(string period, string customerId, int page, out string outData, string incomeItemCode) { return Unreachable(out outData); }
        public static bool queryDeclarationBody(string period, string customerId, int page, out string outData) { return Unreachable(out outData); }
        public static bool queryDeclaration(string period, string customerId, out string outData) { return Unreachable(out outData); }
        public static bool queryDeclarationIncome(string period, string customerId, int page, out string outData) { return Unreachable(out outData); }
        public static bool queryListForSingle(string period, string customerId, string periodStart, string periodEnd, out string outData) { return Unreachable(out outData); }
        public static bool queryByPeriodRange(string period, string customerId, string periodStart, string periodEnd, out string outData) { return Unreachable(out outData); }
        public static bool queryDeclarationStatistic(string period, string customerId, string periodStart, string periodEnd, int page, out string outData) { return Unreachable(out outData); }
        public static bool DeclarationRecordDownload(string customerId, string periodStart, string periodEnd, out string outData) { return Unreachable(out outData); }
        public static bool YQZSGetCustomerInfo(string companyId, string customerId, string period, out string outData) { return Unreachable(out outData); }
        public static bool v1_oauth2_doLogin(string username, string pwd, out string outData) { return Login.LoginHttp.oauth2_doLogin(username, pwd, out outData); }
        public static bool login_callback(string code, out string outData) { return Login.LoginHttp.doLoginCallback(code, out outData); }
        public static bool win_authImageServlet(out string outData) { return Login.LoginHttp.zs_authImageServlet(out outData); }
        public static bool win_checkVerCode(string verCode, out string outData) { return Login.LoginHttp.zs_checkVerCode(verCode, out outData); }
        public static bool relation_company_platform(out string outData, out string accountId) { bool ok = Login.LoginHttp.company_platform("", out outData); accountId = Login.LoginHttp.accountId; return ok; }
    }
}
