/*
 * Client of the nnydz accounting portal (PublicVar.NnydzUrl; the portal is not rebuilt here). One
 * session keeps its cookies across the calls. Each call posts its arguments as form fields (months
 * as yyyy-MM) to its path. A JSON reply whose code is 0 or 200 hands back its data as text, any
 * other code its msg; a reply that is no JSON (a jsonp answer) comes back as its text, and a file
 * (an image or an export) as Base64.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenleDex.CommonBase;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace RenleDex.QYProduct.NNYDZ
{
    class NNYDZHttp
    {
        private static CookieContainer cookies = new CookieContainer();

        public static bool allow_createVCode(out string captcha) { return Send("allow/createVCode", out captcha); }

        public static bool allow_login(string userName, string password, string captcha, out string outMsg) { return Send("allow/login", out outMsg, "userName", userName, "password", password, "captcha", captcha); }

        public static bool check_login_resfunc(string userName, string ticket, out string outMsg, string callback) { return Send("check/login_resfunc", out outMsg, "userName", userName, "ticket", ticket, "callback", callback); }

        public static bool sso_newLogin(string ticket, out string outMsg) { return Send("sso/newLogin", out outMsg, "ticket", ticket); }

        public static bool company_listTeam(out string outMsg, int type) { return Send("company/listTeam", out outMsg, "type", type); }

        public static bool company_changeDzCompany(string companyId, out string outMsg) { return Send("company/changeDzCompany", out outMsg, "companyId", companyId); }

        public static bool customer_list_do(int pageNum, int pageSize, out string outMsg) { return Send("customer/list.do", out outMsg, "pageNum", pageNum, "pageSize", pageSize); }

        public static bool customer_export_do(out string outMsg) { return Send("customer/export.do", out outMsg); }

        public static bool user_getToken(out string outMsg) { return Send("user/getToken", out outMsg); }

        public static bool swch_ssoYdzLogin(string token, out string outMsg) { return Send("swch/ssoYdzLogin", out outMsg, "token", token); }

        public static bool swch_staff_export(string customerId, out string outMsg) { return Send("swch/staff/export", out outMsg, "customerId", customerId); }

        /// <summary>customerName comes URL-encoded from the caller.</summary>
        public static bool sbb_queryAll(DateTime skssq, string customerName, out string outMsg) { return Send("sbb/queryAll", out outMsg, "skssq", skssq.ToString("yyyy-MM"), "customerName", HttpUtility.UrlDecode(customerName)); }

        public static bool getGxfwInfo(string sbbId, out string outMsg) { return Send("getGxfwInfo", out outMsg, "sbbId", sbbId); }

        public static bool getGsToken(string sbbId, out string outMsg) { return Send("getGsToken", out outMsg, "sbbId", sbbId); }

        /// <summary>urlDo is the full address getGxfwInfo handed back.</summary>
        public static bool get_do(string urlDo, out string outMsg) { return Send(urlDo, out outMsg); }

        public static bool check_login(out string outMsg) { return Send("check/login", out outMsg); }

        public static bool login_do(string token, string companyId, string userId, string customerId, out string outMsg) { return Send("login.do", out outMsg, "token", token, "companyId", companyId, "userId", userId, "customerId", customerId); }

        public static bool incometax_getGsNewSbbId(string sbbId, DateTime skssq, out string outMsg) { return Send("incometax/getGsNewSbbId", out outMsg, "sbbId", sbbId, "skssq", skssq.ToString("yyyy-MM")); }

        public static bool wage_getWageByMonth(int pageNum, int pageSize, string sbbId, DateTime skssq, string type, out string outMsg) { return Send("wage/getWageByMonth", out outMsg, "pageNum", pageNum, "pageSize", pageSize, "sbbId", sbbId, "skssq", skssq.ToString("yyyy-MM"), "type", type); }

        public static bool swch_incometax_getGsNewSbbId(string sbbId, DateTime skssq, out string outMsg) { return Send("swch/incometax/getGsNewSbbId", out outMsg, "sbbId", sbbId, "skssq", skssq.ToString("yyyy-MM")); }

        public static bool swch_incometax_gxsslist(string sbbId, DateTime skssq, out string outMsg) { return Send("swch/incometax/gxsslist", out outMsg, "sbbId", sbbId, "skssq", skssq.ToString("yyyy-MM")); }

        public static bool swch_incometax_exportZcgzxj(string sbbId, DateTime skssq, string type, out string outMsg) { return Send("swch/incometax/exportZcgzxj", out outMsg, "sbbId", sbbId, "skssq", skssq.ToString("yyyy-MM"), "type", type); }

        public static bool businessIncome_switchMonth(string sbbId, DateTime skssq, out string outMsg) { return Send("businessIncome/switchMonth", out outMsg, "sbbId", sbbId, "skssq", skssq.ToString("yyyy-MM")); }

        public static bool businessIncome_list(int pageNum, int pageSize, string sbbId, string type, string isnb, out string outMsg) { return Send("businessIncome/list", out outMsg, "pageNum", pageNum, "pageSize", pageSize, "sbbId", sbbId, "type", type, "isnb", isnb); }

        /// <summary>fields: name, value, name, value, ...</summary>
        private static bool Send(string path, out string outMsg, params object[] fields)
        {
            try
            {
                var body = new StringBuilder();
                for (int i = 0; i + 1 < fields.Length; i += 2)
                    body.Append(i == 0 ? "" : "&").Append(fields[i]).Append('=').Append(HttpUtility.UrlEncode(Convert.ToString(fields[i + 1])));
                var req = WebRequest.CreateHttp(path.StartsWith("http") ? path : PublicVar.NnydzUrl.TrimEnd('/') + "/" + path);
                req.CookieContainer = cookies;
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
                byte[] data = Encoding.UTF8.GetBytes(body.ToString());
                using (Stream s = req.GetRequestStream())
                    s.Write(data, 0, data.Length);
                byte[] reply;
                string type;
                using (var resp = (HttpWebResponse)req.GetResponse())
                using (var ms = new MemoryStream())
                {
                    resp.GetResponseStream().CopyTo(ms);
                    reply = ms.ToArray();
                    type = resp.ContentType ?? "";
                }
                if (!type.Contains("json") && !type.StartsWith("text"))
                {
                    outMsg = Convert.ToBase64String(reply);
                    return true;
                }
                outMsg = Encoding.UTF8.GetString(reply);
                JObject jo;
                try { jo = JObject.Parse(outMsg); }
                catch (JsonReaderException) { return true; }
                string code = (string)jo["code"];
                if (code == "0" || code == "200")
                {
                    JToken d = jo["data"];
                    outMsg = d == null ? "" : d.Type == JTokenType.String ? d.ToString() : d.ToString(Formatting.None);
                    return true;
                }
                outMsg = (string)(jo["msg"] ?? jo["message"]) ?? outMsg;
                return false;
            }
            catch (Exception ex)
            {
                outMsg = ex.Message;
                LogHelper.Log(path + ": " + outMsg);
                return false;
            }
        }
    }
}
