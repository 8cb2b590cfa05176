/*
 * Drives a browser-style login, first on the account host and then on the service host. All
 * session state lives in static fields, so the process holds one session at a time. Every request
 * goes through YQDZInterface.HTTPRequest with the same static cookie jar passed by ref, so cookies
 * set by one step are sent by the next. The calls need a fixed order: fetch the captcha image
 * (sets id), check the typed code, post the password login (records ucAccountId), then run the
 * callback with a callback code (records xsrf-token and traceId). After that the caller lists
 * companies and logs into one of them.
 */
using FaPiaoService.PellaTix.CommonBase.Crypto;
using FaPiaoService.PellaTix.ExternalInterface.HeBei;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS.Login
{
    class LoginHttp
    {
        /// <summary>
        /// Shared jar for every request in the class and YQDZInterface's own; after their requests,
        /// oauth2_doLogin and doLoginCallback scan it for the ucAccountId and xsrf-token cookies.
        /// </summary>
        internal static CookieCollection cookies = new CookieCollection();

        /// <summary>
        /// The account host serves the captcha, code check and password login; the service host
        /// below serves the callback and the company calls.
        /// </summary>
        static string Host_uc_soldatec = "uc.soldatec.com";
        static string Host_yqcs_soldatec = "yqcs.soldatec.com";
        /// <summary>
        /// Sent unchanged as the X-Irc-Data header, and only on the password login.
        /// </summary>
        static string X_Irc_Data = "eyJicm93c2VyTGFuZyI6InpoLUNOIiwic2NyZWVuUmVzb2x1dGlvbiI6IjE5MjAqMTA4MCIsImNvbG9yIjoiMjQiLCJ1YSI6Ik1v" +
            "emlsbGEvNS4wIChXaW5kb3dzIE5UIDEwLjA7IFdPVzY0KSBBcHBsZVdlYktpdC81MzcuMzYgKEtIVE1MLCBsaWtlIEdlY2tvKSBDaHJvbWUv" +
            "ODcuMC40MjgwLjE0MSBTYWZhcmkvNTM3LjM2IE0yLzIuMS4wMDAgWjEvVjQuMC4wNzEiLCJyZWZlcmVyIjoiaHR0cHM6Ly95cWNzLjE3d2lu" +
            "LmNvbS9sb2dpbiIsImRvbWFpbiI6Imh0dHBzOi8vdWMuMTd3aW4uY29tIiwidXJsIjoiaHR0cHM6Ly91Yy4xN3dpbi5jb20/YXBwSWQ9MDgx" +
            "MDAyODAwMTAwMDAifQ==";
        /// <summary>
        /// Browser identity sent as User-Agent; several methods repeat the same text inline instead
        /// of using this field, so editing it here does not change every request.
        /// </summary>
        static string User_Agent = "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/87.0.4280.141 Safari/537.36 M2/2.1.000 Z1/V4.0.071";

        /// <summary>
        /// 用户名登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        /// <param name="outData"></param>
        /// <returns></returns>
        public static bool oauth2_doLogin(string username, string pwd, out string outData)
        {
            // Posts the password login as a form. On success it copies the ucAccountId cookie into
            // accountId, which login_company and company_platform send as a header. The form
            // carries the static id, so zs_authImageServlet must run first or the literal text
            // "null" goes out as id.
            string url = $"https://{Host_uc_soldatec}/v1/oauth2.0/doLogin";
            // The Referer embeds appId and a fresh millisecond timestamp inside an already
            // percent-encoded callback address.
            var headers = new Dictionary<string, string>
            {
                { "Host", Host_uc_soldatec},
                { "Accept", "application/json, text/plain, */*"},
                { "Content-Type", "application/x-www-form-urlencoded"},
                { "DNT", "1"},
                { "User-Agent", User_Agent},
                { "X-Irc-Data", X_Irc_Data},
                { "Sec-Fetch-Site", "same-origin"},
                { "Sec-Fetch-Mode", "cors"},
                { "Sec-Fetch-Dest", "empty"},
                { "Accept-Language", "zh-CN,zh;q=0.9,en;q=0.8"},
                { "Accept-Encoding", "gzip, deflate"},
                { "Referer", $"https://uc.soldatec.com//html/index.html?redirectUri=https://yqcs.soldatec.com/stpweb/login/callback%3FloginParams%3D%7B%22appId%22%3A%22{appId}%22%2C%22customerCode%22%3A%22%22%2C%22timestamp%22%3A{DateTime.Now.ToTimeStampMillisecond()}%2C%22host%22%3A%22https%3A%2F%2Fyqcs.soldatec.com%22%7D%26redirectUri%3Dhttps%253A%252F%252Fyqcs.soldatec.com%252Fplatform&scope=top&showFreeRegister=true&showAgreement=true&appId={appId}&template=password_verification_code_login&registerTarget=_top&backUrl=https://yqcs.soldatec.com/login&noAutoLogin=true"},
            };

            // pcUid is the MD5 hex of the BIOS serial number. mac is the text before the first '、'
            // in GetMac's result, or the whole string if there is none. password is the lowercase
            // MD5 hex of pwd, so the plain password never goes in the body.
            var data = new Dictionary<string, string>
            {
                { "pcUid", MD5Helper.ComputeUTF8HashHex(ComputerInfoClass.GetBIOSSerialNumber())},
                { "mac", ComputerInfoClass.GetMac().Split('、')[0]},
                { "redirectUri", $"https%3A%2F%2Fyqcs.soldatec.com%2Fstpweb%2Flogin%2Fcallback%3FloginParams%3D%7B%22appId%22%3A%22{appId}%22%2C%22customerCode%22%3A%22%22%2C%22timestamp%22%3A{DateTime.Now.ToTimeStampMillisecond()}%2C%22host%22%3A%22https%3A%2F%2Fyqcs.soldatec.com%22%7D%26redirectUri%3Dhttps%253A%252F%252Fyqcs.soldatec.com%252Fplatform"},
                { "appId", appId},
                { "username", Uri.EscapeDataString(username)},
                { "password", MD5Helper.ComputeUTF8HashHex(pwd).ToLower()},
                { "platform", ""},
                { "autoLogin", "true"},
                { "id", id},
            };

            // Joins the pairs as key=value with & and encodes nothing here, which is why username is
            // escaped above and redirectUri is written already percent-encoded.
            var result = String.Join("&", data.Select(x => x.Key + "=" + x.Value));

            // Succeeds only on 200 OK; the response text comes back through outData.
            var isSuccess = YQDZInterface.HTTPRequest(url, result, headers, ref cookies, out outData, "POST", HttpStatusCode.OK);

            if(isSuccess)
            {
                // If the jar holds several ucAccountId cookies, the last one wins; if it holds
                // none, accountId keeps its earlier value.
                foreach (Cookie item in cookies)
                {
                    if (item.Name == "ucAccountId")
                    {
                        accountId = item.Value;
                    }
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// 智税平台 验证码（base64格式的图片字符串）
        /// </summary>
        /// <param name="outData"></param>
        /// <returns></returns>
        public static bool zs_authImageServlet(out string outData)
        {
            // Builds a fresh captcha id from the millisecond timestamp text followed by the
            // three-digit millisecond part: with timestamp text T and 045 ms, the id is T045.
            // zs_checkVerCode and oauth2_doLogin send this same id, so fetching a new image
            // replaces the id the earlier image was tied to.
            id = DateTime.Now.ToTimeStampMillisecond() + DateTime.Now.ToString("fff");

            // Requests a 120 by 40 image for the login scene; t carries the current timestamp and
            // id ties the image to this attempt.
            string url = $"https://{Host_uc_soldatec}/authImageServlet?h=40&w=120&t={DateTime.Now.ToTimeStampMillisecond()}&id={id}&scene=login&appId={appId}";

            var headers = new Dictionary<string, string>()
            {
                { "Host", Host_uc_soldatec},
                { "Accept", "image/avif,image/webp,image/apng,image/*,*/*;q=0.8"},
                { "DNT", "1"},
                { "User-Agent", User_Agent},
                { "Sec-Fetch-Site", "same-origin"},
                { "Sec-Fetch-Mode", "cors"},
                { "Sec-Fetch-Dest", "empty"},
                { "Accept-Language", "zh-CN,zh;q=0.9,en;q=0.8"},
                { "Accept-Encoding", "gzip, deflate"},
            };

            // GET with an empty body; the image comes back in outData in whatever form HTTPRequest
            // produces.
            return YQDZInterface.HTTPRequest(url, "", headers, ref cookies, out outData, "GET", HttpStatusCode.OK);
        }


        /// <summary>
        /// 校验验证码
        /// </summary>
        /// <param name="verCode"></param>
        /// <param name="outData"></param>
        /// <returns></returns>
        public static bool zs_checkVerCode(string verCode, out string outData)
        {
            outData = "";
            string url = $"https://{Host_uc_soldatec}/web/checkVerCode";

            var headers = new Dictionary<string, string>()
            {
                { "Host", Host_uc_soldatec},
                { "Accept", "application/json, text/plain, */*"},
                { "Content-Type", "application/x-www-form-urlencoded"},
                { "DNT", "1"},
                { "User-Agent", "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/87.0.4280.141 Safari/537.36 M2/2.1.000 Z1/V4.0.071"},
                { "Sec-Fetch-Site", "same-origin"},
                { "Sec-Fetch-Mode", "cors"},
                { "Sec-Fetch-Dest", "empty"},
                { "Accept-Language", "zh-CN,zh;q=0.9,en;q=0.8"},
                { "Accept-Encoding", "gzip, deflate"},
            };

            // The id must be the one the last image was fetched with, so a code typed for an older
            // image is sent under the newer id.
            var data = new Dictionary<string, string>
            {
                { "verCode", verCode},
                { "scene", "login"},
                { "id", id},
                { "redirectUri", $"https%3A%2F%2Fyqcs.soldatec.com%2Fstpweb%2Flogin%2Fcallback%3FloginParams%3D%7B%22appId%22%3A%22{appId}%22%2C%22customerCode%22%3A%22%22%2C%22timestamp%22%3A{DateTime.Now.ToTimeStampMillisecond()}%2C%22host%22%3A%22https%3A%2F%2Fyqcs.soldatec.com%22%7D%26redirectUri%3Dhttps%253A%252F%252Fyqcs.soldatec.com%252Fplatform"},
                { "appId", appId}
            };

            var result = String.Join("&", data.Select(x => x.Key + "=" + x.Value));

            // Posts the form and succeeds only on 200 OK; the caller reads the check result from
            // outData.
            return YQDZInterface.HTTPRequest(url, result, headers, ref cookies, out outData, "POST", HttpStatusCode.OK);

        }

        /// <summary>
        /// 登录回调
        /// </summary>
        /// <param name="code">回调的code</param>
        /// <param name="outData"></param>
        /// <returns></returns>
        public static bool doLoginCallback(string code, out string outData)
        {
            // Builds the callback address by hand. loginParams is a percent-encoded JSON object
            // holding appId, an empty customerCode, a millisecond timestamp and host. redirectUri
            // and the caller's code follow it, and the code is appended without encoding.
            var loginParams = $"https://{Host_yqcs_soldatec}/stpweb/login/callback?loginParams=" +
                $@"%7B%22appId%22%3A%22{appId}%22%2C%22customerCode%22%3A%22%22%2C%22timestamp%22%3A{DateTime.Now.ToTimeStampMillisecond()}%2C%22host%22%3A%22https%3A%2F%2Fyqcs.soldatec.com%22%7D&" +
                $"redirectUri=https%3A%2F%2Fyqcs.soldatec.com%2Fplatform&" +
                $"code={code}";

            string url = loginParams;

            // These headers imitate a top-level page navigation coming from the account host,
            // unlike the JSON-style headers of the other calls.
            var headers = new Dictionary<string, string>()
            {
                { "Host", Host_yqcs_soldatec},
                { "Accept", "text/html,application/xhtml+xml,application/xml;q=0.9,image/avif,image/webp,image/apng,*/*;q=0.8,application/signed-exchange;v=b3;q=0.9"},
                { "DNT", "1"},
                { "Upgrade-Insecure-Requests", "1"},
                { "User-Agent", "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/87.0.4280.141 Safari/537.36 M2/2.1.000 Z1/V4.0.071"},
                { "Sec-Fetch-Site", "same-site"},
                { "Sec-Fetch-Mode", "navigate"},
                { "Sec-Fetch-User", "?1"},
                { "Sec-Fetch-Dest", "document"},
                { "Referer",  $"https://uc.soldatec.com//html/index.html?redirectUri=https://yqcs.soldatec.com/stpweb/login/callback%3FloginParams%3D%7B%22appId%22%3A%22{appId}%22%2C%22customerCode%22%3A%22%22%2C%22timestamp%22%3A{DateTime.Now.ToTimeStampMillisecond()}%2C%22host%22%3A%22https%3A%2F%2Fyqcs.soldatec.com%22%7D%26redirectUri%3Dhttps%253A%252F%252Fyqcs.soldatec.com%252Fplatform&scope=top&showFreeRegister=true&showAgreement=true&appId={appId}&template=password_verification_code_login&registerTarget=_top&backUrl=https://yqcs.soldatec.com/login&noAutoLogin=true"},
                { "Accept-Language", "zh-CN,zh;q=0.9,en;q=0.8"},
                { "Accept-Encoding", "gzip, deflate"},
            };

            // Puts the appId and appKey cookies into the shared jar before the request.
            cookies.Add(new Cookie("appId", appId));
            cookies.Add(new Cookie("appKey", "CS"));

            // Succeeds only on 302 Found rather than 200; the final false is passed through to
            // HTTPRequest.
            var isSuccess = YQDZInterface.HTTPRequest(url, "", headers, ref cookies, out outData, "GET", HttpStatusCode.Found, false);

            if (isSuccess)
            {
                // Takes the xsrf-token cookie; login_company, company_platform and customer_login
                // send it as the xsrf-token header.
                foreach (Cookie item in cookies)
                {
                    if (item.Name == "xsrf-token")
                    {
                        xsrf_token = item.Value;
                    }
                }

                // Whatever HTTPRequest returned in outData is kept as traceId and sent as the
                // traceId header by the company calls.
                traceId = outData;
            }

            return isSuccess;
        }

        /// <summary>
        /// appId goes into URLs, forms, cookies and headers throughout. id stays the text "null"
        /// until zs_authImageServlet runs. mac stays empty until company_platform sets it.
        /// accountId, traceId and xsrf_token stay empty until their login steps succeed.
        /// </summary>
        static string appId = "YOUR_APP_ID";
        static string id = "null";
        internal static string accountId = "";
        static string mac = "";
        static string traceId = "";
        static string xsrf_token = "";
        

        #region 自定义方法
        /// <summary>
        /// 获取该UC账户已登录的企业列表（刷新缓存）
        /// </summary>
        /// <param name="outData"></param>
        /// <returns></returns>
        public static bool login_company(out string outData)
        {
            string url = $"https://{Host_yqcs_soldatec}/stpweb/tips/login/company";

            // Needs accountId, traceId and xsrf-token from the earlier login steps; mac is still
            // empty here unless company_platform has already run.
            var headers = new Dictionary<string, string>()
            {
                { "Host", Host_yqcs_soldatec},
                { "Accept", "application/json"},
                { "Content-Type", "application/x-www-form-urlencoded"},
                { "DNT", "1"},
                { "User-Agent", "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/87.0.4280.141 Safari/537.36 M2/2.1.000 Z1/V4.0.071"},
                { "X-Requested-With", "XMLHttpRequest"},
                { "accountId", accountId},
                { "appId", appId},
                { "mac", mac},
                { "traceId", traceId},
                { "xsrf-token", xsrf_token},
                { "Sec-Fetch-Site", "same-origin"},
                { "Sec-Fetch-Mode", "cors"},
                { "Sec-Fetch-Dest", "empty"},
                { "Referer", "https://yqcs.soldatec.com/platform"},
                { "Accept-Language", "zh-CN,zh;q=0.9,en;q=0.8"},
                { "Accept-Encoding", "gzip, deflate"},
            };

            string data = "{}";

            return YQDZInterface.HTTPRequest(url, data, headers, ref cookies, out outData, "POST", HttpStatusCode.OK);
        }

        /// <summary>
        /// 获取纳税人数据
        /// </summary>
        /// <param name="code"></param>
        /// <param name="outData"></param>
        /// <returns></returns>
        public static bool company_platform(string code, out string outData)
        {
            // Sets mac to the current millisecond timestamp text; the value stays in the static
            // field and is reused by later login_company calls.
            mac = DateTime.Now.ToTimeStampMillisecond();

            string url = $"https://{Host_yqcs_soldatec}/stpweb/bind/relation/company/platform";

            var headers = new Dictionary<string, string>()
            {
                { "Host", Host_yqcs_soldatec},
                { "Accept", "application/json"},
                { "Content-Type", "application/json; charset=UTF-8"},
                { "DNT", "1"},
                { "User-Agent", User_Agent},
                { "X-Requested-With", "XMLHttpRequest"},
                { "accountId", accountId},
                { "appId", appId},
                { "mac", mac},
                { "traceId", traceId},
                { "xsrf-token", xsrf_token},
                { "Sec-Fetch-Site", "same-origin"},
                { "Sec-Fetch-Mode", "cors"},
                { "Sec-Fetch-Dest", "empty"},
                { "Referer", "https://yqcs.soldatec.com/platform"},
                { "Accept-Language", "zh-CN,zh;q=0.9,en;q=0.8"},
                { "Accept-Encoding", "gzip, deflate"},
            };

            // A fixed JSON filter with all three flags false and relation 0; the caller parses the
            // taxpayer list from outData.
            string data = "{\"authFlag\":false,\"businessFlag\":false,\"adminFlag\":false,\"relation\":0}";

            return YQDZInterface.HTTPRequest(url, data, headers, ref cookies, out outData, "POST", HttpStatusCode.OK);

        }

        /// <summary>
        /// 根据选中的纳税人ID，进行登录
        /// </summary>
        /// <param name="customerId">纳税人ID</param>
        /// <param name="outData"></param>
        /// <returns></returns>
        public static bool customer_login(string companyId, string customerId, string period, out string outData)
        {
            // The query's customerId takes the companyId argument, while the customerId header
            // takes the customerId argument.
            string url = $"https://{Host_yqcs_soldatec}/iitweb/iit/v2/customer/login?customerId={companyId}&_=16{DateTime.Now.ToTimeStampMillisecond()}";

            var headers = new Dictionary<string, string>()
            {
                { "Host", Host_yqcs_soldatec},
                { "Accept", "application/json, text/plain, */*"},
                { "Content-Type", "application/json;charset=UTF-8"},
                { "DNT", "1"},
                { "User-Agent", User_Agent},
                { "X-Requested-With", "XMLHttpRequest"},
                { "customerId", customerId},
                { "xsrf-token", xsrf_token},
                { "Sec-Fetch-Site", "same-origin"},
                { "Sec-Fetch-Mode", "cors"},
                { "Sec-Fetch-Dest", "empty"},
                { "Referer", "https://yqcs.soldatec.com/psi-web-pc/"},
                { "Accept-Language", "zh-CN,zh;q=0.9,en;q=0.8"},
                { "Accept-Encoding", "gzip, deflate"},
            };


            // The body maps the arguments crosswise: accountId carries companyId and companyId
            // carries customerId. Beside them go the fixed ybfk N and deptId 0 and the caller's
            // period.
            JObject jsonText = new JObject();
            jsonText.Add("customerId", customerId);
            jsonText.Add("ybfk", "N");
            jsonText.Add("accountId", companyId);
            jsonText.Add("companyId", customerId);
            jsonText.Add("deptId", "0");
            jsonText.Add("period", period);

            string data = Newtonsoft.Json.JsonConvert.SerializeObject(jsonText);

            // Unlike the other service-host calls, this one sends no accountId, traceId or mac
            // header, only customerId and xsrf-token.
            return YQDZInterface.HTTPRequest(url, data, headers, ref cookies, out outData, "POST", HttpStatusCode.OK);
        }
        #endregion
    }
}
