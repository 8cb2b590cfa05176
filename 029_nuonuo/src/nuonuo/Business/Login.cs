/*
 * Logs an enterprise into the platform (the address in Model.url.plant_url) with its account and
 * the MD5 of its password; the SCSESSIONID cookie of a "200" reply becomes the user's session.
 */
using Common;
using InterfaceModel.nono;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace nuonuo.Business
{
    public class Login
    {
        public static bool login(string qysh, string account, string pwd, ref nuonuoUser user, ref string error)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Model.url.plant_url + "/login.do");
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
                request.CookieContainer = new CookieContainer();
                byte[] body = Encoding.UTF8.GetBytes("account=" + HttpUtility.UrlEncode(account) + "&password=" + MD5Helper.EncryptMD5(pwd, Encoding.UTF8) + "&taxNum=" + qysh);
                request.ContentLength = body.Length;
                using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
                string resp;
                string session;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) resp = reader.ReadToEnd();
                    session = response.Cookies["SCSESSIONID"]?.Value;
                }
                loginres res = JsonConvert.DeserializeObject<loginres>(resp);
                if (res == null || res.status != "200" || string.IsNullOrEmpty(session))
                {
                    error = string.IsNullOrEmpty(res?.message) ? "登录失败" : res.message;
                    return false;
                }
                user = new nuonuoUser { qysh = qysh, account = account, pwd = pwd, SCSESSIONID = session };
                PublicVar.setUsers(user);
                error = "";
                return true;
            }
            catch (Exception ex)
            {
                error = "登录失败";
                return false;
            }
        }
    }
}
