/*
 * The login to the enterprise credit-publicity site that getFP's open_gsxt_jt makes for each
 * company: Login posts loginInfo to the login address (config.ini [dqbm] gsxt_login), which checks
 * the company and answers the site's cookies and data.loginId. On success status holds
 * {"cookies":[{Domain,Name,Value...}],"data":{"loginId"}}; else remark says why.
 */
using FaPiaoService.PellaTix.CommonBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace FaPiaoService.PellaTix.InternalInterface
{
    class gsxt
    {
        public static string Login(string loginInfo, ref string status, ref string remark)
        {
            try
            {
                string url = upLoadInfo.dqbmConfig("gsxt_login");
                if (string.IsNullOrEmpty(url))
                {
                    remark = "未配置登录地址";
                    return "40000";
                }
                HttpWebRequest req = HttpWebRequestExtension.Create(url);
                req.Method = "POST";
                req.ContentType = "application/json;charset=UTF-8";
                req.CookieContainer = new CookieContainer();
                byte[] body = Encoding.UTF8.GetBytes(loginInfo);
                using (Stream s = req.GetRequestStream())
                    s.Write(body, 0, body.Length);
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                {
                    JObject back = JObject.Parse(sr.ReadToEnd());
                    if (back["data"] == null || back["data"]["loginId"] == null)
                    {
                        remark = back["msg"] == null ? "登录失败" : back["msg"].ToString();
                        return "40000";
                    }
                    status = JsonConvert.SerializeObject(new { cookies = resp.Cookies, data = new { loginId = back["data"]["loginId"].ToString() } });
                    return "10000";
                }
            }
            catch (Exception ex)
            {
                remark = ex.Message;
                return "40000";
            }
        }
    }
}
