/*
 * The login state of each company in this process, one qytoken per tax number: the token the
 * caller got at its login, the e-tax account, password and DZSWJ_TGC ticket, the region code and
 * the tax period with its dates. The callers log in themselves and record the result with add; an
 * add with an empty token clears it, so the next caller logs in again. A null argument keeps the
 * value already recorded. Beside it, the device information (SBXX) last read for each company.
 * checkpwd logs the e-tax account in (a post to the bureau's login address, EtaxHost in the host
 * program's appSettings) and records the DZSWJ_TGC ticket it gets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace InterfaceModel
{
    public class tokenadmin
    {
        public static string SvrVersion = "";
        public static bool fpdk_is_init = false;
        public static readonly object initlock = new object();

        static readonly Dictionary<string, qytoken> tokens = new Dictionary<string, qytoken>();
        static readonly Dictionary<string, SBXX> sbxxs = new Dictionary<string, SBXX>();
        static readonly object tokenlock = new object();

        /// <summary>
        /// 企业的登录信息，没有时新建
        /// </summary>
        public static qytoken getqyxx(string qysh)
        {
            lock (tokenlock)
            {
                if (!tokens.TryGetValue(qysh ?? "", out qytoken t))
                    tokens[qysh ?? ""] = t = new qytoken { qysh = qysh ?? "" };
                return t;
            }
        }

        /// <summary>
        /// 记录登录结果
        /// </summary>
        public static bool add(string qysh, ref string error, string token = "", string idcard = null, string pwd = null, string DZSWJ_TGC = null, string device_pwd = null)
        {
            qytoken t = getqyxx(qysh);
            lock (tokenlock)
            {
                t.token = token ?? "";
                if (idcard != null) t.idcard = idcard;
                if (pwd != null) t.pwd = pwd;
                if (DZSWJ_TGC != null) t.DZSWJ_TGC = DZSWJ_TGC;
                if (device_pwd != null) t.device_pwd = device_pwd;
            }
            return true;
        }

        /// <summary>
        /// 企业的登录信息，同时记下传入的账号、密码、票据
        /// </summary>
        public static qytoken getqytoken(string qysh, ref string error, string idcard = null, string pwd = null, string DZSWJ_TGC = null, string device_pwd = null, string dqbm = null)
        {
            qytoken t = getqyxx(qysh);
            lock (tokenlock)
            {
                if (idcard != null) t.idcard = idcard;
                if (pwd != null) t.pwd = pwd;
                if (DZSWJ_TGC != null) t.DZSWJ_TGC = DZSWJ_TGC;
                if (device_pwd != null) t.device_pwd = device_pwd;
                if (dqbm != null) t.dqbm = dqbm;
            }
            return t;
        }

        /// <summary>
        /// 电子税务局地址（appSettings EtaxHost，以 / 结尾）
        /// </summary>
        public static string EtaxHost = System.Configuration.ConfigurationManager.AppSettings["EtaxHost"] ?? "";

        /// <summary>
        /// 电子税务局账号密码校验：登录成功时记下账号、密码和 DZSWJ_TGC 票据
        /// </summary>
        public static bool checkpwd(string qysh, string idcard, string pwd, ref string error, string dqbm = "1300")
        {
            error = "";
            try
            {
                if (readlogin(postlogin(qysh, idcard, pwd, null), out string tgc, out error))
                {
                    getqytoken(qysh, ref error, idcard, pwd, tgc, null, dqbm);
                    return true;
                }
                if (error == "") error = "登录失败";
            }
            catch (Exception)
            {
                error = "网络繁忙，请稍后再试";
            }
            return false;
        }

        /// <summary>
        /// 向电子税务局登录地址（EtaxHost login）提交税号、账号、密码（及身份 type），返回应答；应答设下的 cookie 记入 cookies
        /// </summary>
        public static string postlogin(string qysh, string idcard, string pwd, CookieContainer cookies, string type = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(EtaxHost + "login");
            request.Method = "POST";
            request.ContentType = "application/json";
            request.CookieContainer = cookies ?? new CookieContainer();
            byte[] body = Encoding.UTF8.GetBytes(type == null ? JsonConvert.SerializeObject(new { nsrsbh = qysh, account = idcard, password = pwd }) : JsonConvert.SerializeObject(new { nsrsbh = qysh, account = idcard, password = pwd, type }));
            using (System.IO.Stream stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// 电子税务局登录应答：成功时取 DZSWJ_TGC 票据，否则取应答的 message（没有时为“登录失败”）
        /// </summary>
        public static bool readlogin(string back, out string tgc, out string error)
        {
            JObject obj = JObject.Parse(back);
            tgc = obj["success"] != null && (bool)obj["success"] ? (obj["value"]?["DZSWJ_TGC"] ?? obj["value"]?["dzswj_tgc"] ?? "").ToString() : "";
            error = tgc != "" ? "" : (obj["message"] ?? "登录失败").ToString();
            return tgc != "";
        }

        public static void setdqbm(string qysh, string dqbm)
        {
            qytoken t = getqyxx(qysh);
            lock (tokenlock) t.dqbm = dqbm ?? "";
        }

        public static void setDZSWJ_TGC(string qysh, string DZSWJ_TGC)
        {
            qytoken t = getqyxx(qysh);
            lock (tokenlock) t.DZSWJ_TGC = DZSWJ_TGC ?? "";
        }

        /// <summary>
        /// 记录所属期及其日期（yyyyMMdd）
        /// </summary>
        public static void setssq(string qysh, string ssq, string czjzrq, string kpqsrq, string kpjzrq)
        {
            qytoken t = getqyxx(qysh);
            lock (tokenlock)
            {
                t.ssq = ssq ?? "";
                t.G_Czjzrq = czjzrq ?? "";
                t.G_Kpqsrq = kpqsrq ?? "";
                t.G_Kpjzrq = kpjzrq ?? "";
            }
        }

        public static string getssq(string qysh)
        {
            return getqyxx(qysh).ssq;
        }

        /// <summary>
        /// 按日期取所属期：今天在记录的开票起始日期与操作截止日期（yyyyMMdd）之间时返回记录的所属期，否则为空
        /// </summary>
        public static string getssqBYdate(string qysh)
        {
            qytoken t = getqyxx(qysh);
            string today = DateTime.Now.ToString("yyyyMMdd");
            string qs = t.G_Kpqsrq.Replace("-", ""), jz = t.G_Czjzrq.Replace("-", "");
            if (t.ssq == "" || qs.Length < 8 || jz.Length < 8) return "";
            return string.CompareOrdinal(today, qs.Substring(0, 8)) >= 0 && string.CompareOrdinal(today, jz.Substring(0, 8)) <= 0 ? t.ssq : "";
        }

        /// <summary>
        /// 企业最近读到的设备信息，没有时为空的 SBXX
        /// </summary>
        public static SBXX getsbxx(string qysh)
        {
            lock (tokenlock) return sbxxs.TryGetValue(qysh ?? "", out SBXX sb) ? sb : new SBXX();
        }

        public static void setsbxx(string qysh, SBXX sbxx)
        {
            lock (tokenlock) sbxxs[qysh ?? ""] = sbxx;
        }

        /// <summary>
        /// 设备类型编号：本程序的编号（JSP 0, SKP 2, UKEY 3, SWUKEY 4）换成 61617 服务的编号（JSP 1, SKP 2, SWUKEY 3, UKEY 4）
        /// </summary>
        public static string sblx1to2(string sblx)
        {
            switch (sblx)
            {
                case "0": return "1";
                case "3": return "4";
                case "4": return "3";
                default: return sblx;
            }
        }

        public static bool server_mainisAlive()
        {
            return Process.GetProcessesByName("server_main").Length > 0;
        }

        public static bool systemisXP()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major < 6;
        }
    }
}
