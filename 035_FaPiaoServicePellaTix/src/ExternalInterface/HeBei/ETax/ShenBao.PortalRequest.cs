/*
 * The rest of ShenBao: the request's headers and cookies as dictionaries, the portal's default
 * headers, the post to the portal and the judging of its reply; relay is the same post for the
 * other regions' portals (tianjin_etax, hlj_etax_http, tianjin_dwsbf). A portal's address is its
 * website unless etax_portal.ini beside the program names another for its host
 * ([portal] etax.hebei.chinatax.gov.cn=http://127.0.0.1:8766).
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Config;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax
{
    internal partial class ShenBao
    {
        static string LogFileName = "ShenBao";

        /// <summary>
        /// The properties of the request's object name ("headers", "cookies"); empty when absent.
        /// </summary>
        internal static Dictionary<string, string> set_Dic(JObject jsoninfo, string name)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (jsoninfo[name] is JObject)
                foreach (JProperty p in ((JObject)jsoninfo[name]).Properties())
                    dic[p.Name] = p.Value.ToString();
            return dic;
        }

        /// <summary>
        /// first with second laid over it: a key in both takes second's value.
        /// </summary>
        internal static Dictionary<string, string> add(Dictionary<string, string> first, Dictionary<string, string> second)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>(first);
            foreach (KeyValuePair<string, string> p in second)
                dic[p.Key] = p.Value;
            return dic;
        }

        /// <summary>
        /// The headers a page of the portal sends.
        /// </summary>
        internal static Dictionary<string, string> header_init(bool is_Post, string website)
        {
            Dictionary<string, string> header = new Dictionary<string, string>
            {
                { "Method", is_Post ? "POST" : "GET" },
                { "Accept", "application/json, text/plain, */*" },
                { "Origin", website },
                { "Referer", website + "/" },
                { "User-Agent", "Mozilla/5.0 (Windows NT 10.0; Win64; x64)" }
            };
            if (is_Post) header.Add("Content-Type", "application/json;charset=UTF-8");
            return header;
        }

        internal static string set_cookies(Dictionary<string, string> cookies)
        {
            return string.Join("; ", cookies.Select(c => c.Key + "=" + c.Value));
        }

        /// <summary>
        /// The address to send a website's calls to (see the file's head).
        /// </summary>
        internal static string portal(string website)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "etax_portal.ini";
            if (!File.Exists(path)) return website;
            string url = new IniFile(path).ReadString("portal", new Uri(website).Host, "");
            return url == "" ? website : url.TrimEnd('/');
        }

        /// <summary>
        /// Sends Querydata to the portal's func with header (its Method entry picks GET or POST)
        /// and the cookie line; false with errMsg when no reply or an error status came.
        /// </summary>
        internal static bool HttpPost(out string out_data, out string errMsg, string func, Dictionary<string, string> header, string cookies, out HttpStatusCode statusCode, string Querydata, string website)
        {
            out_data = "";
            errMsg = "";
            statusCode = 0;
            try
            {
                HttpWebRequest request = HttpWebRequestExtension.Create(portal(website) + func).set_header(header);
                request.Headers["Cookie"] = cookies;
                request.Timeout = 60000;
                if (request.Method == "POST")
                    request.WriteRequestStreamString(Querydata, "UTF-8", true);
                using (HttpWebResponse resp = (HttpWebResponse)request.GetResponseSwitch())
                {
                    statusCode = resp.StatusCode;
                    out_data = resp.GetResponseString();
                }
                return true;
            }
            catch (WebException e)
            {
                if (e.Response is HttpWebResponse) statusCode = ((HttpWebResponse)e.Response).StatusCode;
                errMsg = e.Message;
                LogHelper.Log(LogFileName, func + "=>" + e.Message);
                return false;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                LogHelper.Log(LogFileName, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// The portal answered its login page instead of data: the login has expired.
        /// </summary>
        internal static bool valid_login_out(string out_data)
        {
            string text = (out_data ?? "").TrimStart();
            return !text.StartsWith("{") && !text.StartsWith("[") && text.Contains("login");
        }

        /// <summary>
        /// The portal's JSON reply says success; errMsg is its message.
        /// </summary>
        static bool valid_sb(string out_data, out string errMsg)
        {
            errMsg = "";
            try
            {
                JObject reply = JObject.Parse(out_data);
                errMsg = reply["message"] == null ? "" : reply["message"].ToString();
                return reply["success"] != null && reply["success"].ToString().ToLower() == "true";
            }
            catch (Exception)
            {
                errMsg = "返回数据格式错误";
                return false;
            }
        }

        /// <summary>
        /// The report codes (bbs) whose form data the declaration holds: the keys of
        /// body.sbformdata; false when it holds none.
        /// </summary>
        static bool set_sbformdata(ref JObject Querydata, out string msg, ref List<string> bbs)
        {
            msg = "";
            if (!(Querydata["body"]["sbformdata"] is JObject) || !((JObject)Querydata["body"]["sbformdata"]).HasValues)
            {
                msg = "申报表数据不能为空";
                return false;
            }
            bbs.AddRange(((JObject)Querydata["body"]["sbformdata"]).Properties().Select(p => p.Name));
            return true;
        }

        /// <summary>
        /// Sends the request's body to the portal at website as main does, with the request's own
        /// headers and cookies plus extra_cookies: "10000", "40001" when the portal asks for a
        /// login, "40002" when the call failed, "49000" for a request without func.
        /// </summary>
        internal static string relay(string data, string website, Dictionary<string, string> extra_cookies, out string out_data, out string errMsg)
        {
            out_data = "";
            errMsg = "";
            try
            {
                JObject jsoninfo = JObject.Parse(data);
                string func = jsoninfo["func"].ToString();
                string Querydata = jsoninfo["body"] == null ? "" : jsoninfo["body"].ToString(Newtonsoft.Json.Formatting.None);
                bool is_Post = jsoninfo["headers"] != null && jsoninfo["headers"]["Method"] != null && jsoninfo["headers"]["Method"].ToString().ToUpper() == "POST";
                Dictionary<string, string> header = add(header_init(is_Post, website), set_Dic(jsoninfo, "headers"));
                Dictionary<string, string> cookies = add(set_Dic(jsoninfo, "cookies"), extra_cookies);
                HttpStatusCode statusCode;
                if (!HttpPost(out out_data, out errMsg, func, header, set_cookies(cookies), out statusCode, Querydata, website))
                    return "40002";
                if (valid_login_out(out_data))
                {
                    errMsg = "登录失效";
                    return "40001";
                }
                return "10000";
            }
            catch (Exception e)
            {
                errMsg = e.ToString();
                LogHelper.Log(LogFileName, e.ToString());
                return "49000";
            }
        }
    }
}
