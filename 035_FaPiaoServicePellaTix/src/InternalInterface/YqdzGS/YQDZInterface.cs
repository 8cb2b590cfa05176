/*
 * The yqdz / yqzs platform client that YQDZAPI, LoginHttp and YQDZGSSJQY call. HTTPRequest is the
 * real transport (headers, shared cookie jar, the status the caller expects); an address set in
 * config.ini [dqbm] for a platform host (yqdz_host for the yqdz site, yqzs_host for the yqzs site,
 * yqzs_uc_host for its login centre) takes that host's requests, their path kept. The yqzs login,
 * captcha, company list and customer login go to LoginHttp. The rest are requests on Host3w17dz
 * with LoginHttp's cookie jar: the yqdz login (forms, as the yqzs one) and the platform's queries
 * (JSON, paged by pageNo and pageSize), whose replies carry head.code and body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS
{
    static class YQDZInterface
    {
        /// <summary>
        /// The platform host the next calls go to; YQDZGSSJQY sets it per product.
        /// </summary>
        public static string Host3w17dz = "";

        /// <summary>
        /// The [dqbm] setting of each platform host
        /// </summary>
        static readonly Dictionary<string, string> HostSettings = new Dictionary<string, string>
        {
            { "www.17dz.com", "yqdz_host" }, { "yqcs.17win.com", "yqzs_host" }, { "yqcs.soldatec.com", "yqzs_host" }, { "uc.soldatec.com", "yqzs_uc_host" },
        };

        /// <summary>
        /// Sends data to url and returns true when the reply has the status expected; outData is
        /// the reply text, or the error. Cookies that the reply sets are added to cookies.
        /// </summary>
        public static bool HTTPRequest(string url, string data, Dictionary<string, string> headers, ref CookieCollection cookies, out string outData, string method, HttpStatusCode expected, bool allowRedirect = true)
        {
            outData = "";
            try
            {
                Uri uri = new Uri(url);
                string address = HostSettings.TryGetValue(uri.Host, out string key) ? upLoadInfo.dqbmConfig(key) : "";
                if (address != "")
                {
                    url = address.TrimEnd('/') + uri.PathAndQuery;
                    headers = headers?.Where(h => h.Key != "Host").ToDictionary(h => h.Key, h => h.Value);
                }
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

        /// <summary>
        /// The captcha id of the last image; checkVerCode and the next doLogin send it.
        /// </summary>
        static string id = "";
        const int PageSize = 100;

        private static string Url(string path)
        {
            return "https://" + Host3w17dz + path;
        }

        /// <summary>
        /// Posts data (a form, or JSON when contentType says so) to path on Host3w17dz with the
        /// login's cookie jar.
        /// </summary>
        private static bool Post(string path, string data, string contentType, out string outData)
        {
            var headers = new Dictionary<string, string>
            {
                { "Host", Host3w17dz },
                { "Accept", "application/json, text/plain, */*" },
                { "Content-Type", contentType },
                { "X-Requested-With", "XMLHttpRequest" },
            };
            return HTTPRequest(Url(path), data, headers, ref Login.LoginHttp.cookies, out outData, "POST", HttpStatusCode.OK);
        }

        private static bool Form(string path, Dictionary<string, string> form, out string outData)
        {
            return Post(path, string.Join("&", form.Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value ?? ""))), "application/x-www-form-urlencoded", out outData);
        }

        /// <summary>
        /// The platform's queries: a JSON post whose reply carries head.code and body.
        /// </summary>
        private static bool Query(string path, object body, out string outData)
        {
            return Post(path, JsonConvert.SerializeObject(body), "application/json;charset=UTF-8", out outData);
        }

        /// <summary>
        /// The password goes as its lowercase MD5 hex; after a captcha (isFirst false) the id of
        /// its image goes with it.
        /// </summary>
        public static bool doLogin(string username, string pwd, out string outData, bool isFirst)
        {
            return Form("/api/login/doLogin", new Dictionary<string, string> { { "username", username }, { "password", MD5Helper.ComputeUTF8HashHex(pwd).ToLower() }, { "id", isFirst ? "" : id } }, out outData);
        }

        /// <summary>
        /// Trades the login's code for the session cookie; the platform answers 302 Found.
        /// </summary>
        public static bool doLoginCallback(string code, out string outData)
        {
            var headers = new Dictionary<string, string> { { "Host", Host3w17dz }, { "Accept", "text/html,application/xhtml+xml,*/*" } };
            return HTTPRequest(Url("/api/login/callback?code=" + Uri.EscapeDataString(code)), "", headers, ref Login.LoginHttp.cookies, out outData, "GET", HttpStatusCode.Found, false);
        }

        /// <summary>
        /// A new captcha image (base64 text) under a new id.
        /// </summary>
        public static bool authImageServlet(out string outData)
        {
            id = Guid.NewGuid().ToString("N");
            var headers = new Dictionary<string, string> { { "Host", Host3w17dz }, { "Accept", "image/*,*/*" } };
            return HTTPRequest(Url("/api/authImageServlet?id=" + id), "", headers, ref Login.LoginHttp.cookies, out outData, "GET", HttpStatusCode.OK);
        }

        public static bool checkVerCode(string verCode, out string outData)
        {
            return Form("/api/checkVerCode", new Dictionary<string, string> { { "verCode", verCode }, { "id", id } }, out outData);
        }

        public static bool CustomerLogin(string companyId, string customerId, string period, out string outData) { return Query("/api/iit/customer/login", new { companyId, customerId, period }, out outData); }
        public static bool CustomerLoginYQZS(string companyId, string customerId, string period, out string outData) { return Login.LoginHttp.customer_login(companyId, customerId, period, out outData); }
        public static bool getGroup(out string outData) { return Query("/api/company/group", new { }, out outData); }
        public static bool queryList(string period, string areaCode, int page, out string outData) { return Query("/api/customer/queryList", new { period, areaCode, pageNo = page, pageSize = PageSize }, out outData); }
        public static bool queryCustomerDeclaration(string period, string companyId, int page, out string outData) { return Query("/api/customer/declaration/queryList", new { period, companyId, pageNo = page, pageSize = PageSize }, out outData); }
        public static bool pageEmployee(string period, string customerId, int page, out string outData) { return Query("/api/iit/employee/page", new { period, customerId, pageNo = page, pageSize = PageSize }, out outData); }
        public static bool ZhsdsQueryList(string period, string customerId, int page, out string outData, string incomeItemCode) { return Query("/api/iit/declaration/income/queryList", new { period, customerId, incomeItemCode, pageNo = page, pageSize = PageSize }, out outData); }
        public static bool queryDeclarationBody(string period, string customerId, int page, out string outData) { return Query("/api/iit/business/queryList", new { period, customerId, pageNo = page, pageSize = PageSize }, out outData); }
        public static bool queryDeclaration(string period, string customerId, out string outData) { return Query("/api/iit/declaration/query", new { period, customerId }, out outData); }
        public static bool queryDeclarationIncome(string period, string customerId, int page, out string outData) { return Query("/api/iit/declaration/income/page", new { period, customerId, pageNo = page, pageSize = PageSize }, out outData); }
        public static bool queryListForSingle(string period, string customerId, string periodStart, string periodEnd, out string outData) { return Query("/api/iit/declarationRecord/queryListForSingle", new { period, customerId, periodStart, periodEnd }, out outData); }
        public static bool queryByPeriodRange(string period, string customerId, string periodStart, string periodEnd, out string outData) { return Query("/api/iit/declaration/queryByPeriodRange", new { period, customerId, periodStart, periodEnd }, out outData); }
        public static bool queryDeclarationStatistic(string period, string customerId, string periodStart, string periodEnd, int page, out string outData) { return Query("/api/iit/declaration/statistic", new { period, customerId, periodStart, periodEnd, pageNo = page, pageSize = PageSize }, out outData); }
        public static bool DeclarationRecordDownload(string customerId, string periodStart, string periodEnd, out string outData) { return Query("/api/iit/business/declarationRecord", new { customerId, periodStart, periodEnd }, out outData); }
        public static bool YQZSGetCustomerInfo(string companyId, string customerId, string period, out string outData) { return Query("/api/iit/customer/info", new { companyId, customerId, period }, out outData); }
        public static bool v1_oauth2_doLogin(string username, string pwd, out string outData) { return Login.LoginHttp.oauth2_doLogin(username, pwd, out outData); }
        public static bool login_callback(string code, out string outData) { return Login.LoginHttp.doLoginCallback(code, out outData); }
        public static bool win_authImageServlet(out string outData) { return Login.LoginHttp.zs_authImageServlet(out outData); }
        public static bool win_checkVerCode(string verCode, out string outData) { return Login.LoginHttp.zs_checkVerCode(verCode, out outData); }
        public static bool relation_company_platform(out string outData, out string accountId) { bool ok = Login.LoginHttp.company_platform("", out outData); accountId = Login.LoginHttp.accountId; return ok; }
    }
}
