/*
 * Builds the pieces of jQuery-style JSONP requests. These are a randomized callback query
 * parameter appended to a base URL and API path, a browser-like HttpWebRequest carrying the given
 * cookies, and the field sets of two login request bodies that share type, alg and ymbb through
 * LoginReq.
 */
using FaPiaoService.PellaTix.Common;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK
{
    class FPDK
    {
        private static string GetRandomCallback()
        {
            // The seed comes from a new Guid's hash rather than the clock, so Random instances
            // created in quick succession do not repeat the same sequence.
            Random ro = new Random(Guid.NewGuid().GetHashCode());

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < 4; i++)
            {
                // Next(10000, 100000) always yields five digits, so the four draws form a 20-digit
                // number ahead of the underscore and the millisecond timestamp.
                sb.Append(ro.Next(10000, 100000).ToString());
            }

            return string.Format("callback=jQuery{0}_{1}", sb.ToString(), DateTime.UtcNow.ToTimeStampMillisecond());
        }

        private static string GetUrl(string url, string api)
        {
            // This is plain concatenation: no slash is added between url and api. api must not
            // already carry a query string, since ? is appended.
            return url + api + "?" + GetRandomCallback();
        }

        private void Http(string rul, WebHeaderCollection header, CookieCollection cookie)
        {

        }
        private void Http(string url, Dictionary<string, string> headers, CookieCollection cookie)
        {
            HttpWebRequest wb = WebRequest.Create(url) as HttpWebRequest;

            wb.Accept = "text/javascript, application/javascript, application/ecmascript, application/x-ecmascript, */*; q=0.01";
            wb.Headers.Add("X-Requested-With", "XMLHttpRequest");
            wb.UserAgent = "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/86.0.4240.198 Safari/537.36";
            wb.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
            wb.Headers.Add("Origin", url);
            wb.Headers.Add("Sec-Fetch-Site", "same-origin");
            wb.Headers.Add("Sec-Fetch-Mode", "cors");
            wb.Headers.Add("Sec-Fetch-Dest", "empty");
            wb.Referer = url + "/sigin.272951a9.html?_" + DateTime.UtcNow.ToTimeStampMillisecond();
            wb.Headers.Add("Accept-Encoding", "gzip, deflate, br");
            wb.Headers.Add("Accept-Language", "zh-CN,zh;q=0.9");
            // A fresh container per request holds only the passed cookies, and a null collection
            // makes Add throw.
            wb.CookieContainer = new CookieContainer();
            wb.CookieContainer.Add(cookie);


        }

        public abstract class LoginReq
        {
            /// <summary>
            /// Fields default to empty strings, so serialization emits "" instead of null for unset
            /// values.
            /// </summary>
            public string type = "";
            public string alg = "";
            public string ymbb = "";
        }

        public class LoginHelloReq : LoginReq
        {
            public string clientHello = "";
        }

        public class LoginAuthReq : LoginReq
        {
            public string clientAuthCode = "";
            public string serverRandom = "";
            public string password = "";
            public string cert = "";
            public string sbh = "";
            public string currdate = "";
        }
    }
}
