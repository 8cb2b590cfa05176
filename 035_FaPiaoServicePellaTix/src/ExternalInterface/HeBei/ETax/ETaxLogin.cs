/*
 * The e-tax login and its TGC cache. A login posts the tax number, account, password and identity
 * type to the bureau's login address (033 tokenadmin.postlogin: EtaxHost in the host program's
 * appSettings, "<EtaxHost>login") and keeps what it gets: the DZSWJ_TGC ticket, the reply's value
 * (data) and the cookies the bureau set, one TGC entry per tax number, account and type. The
 * callers take the cached ticket first (getTGC), log in again when it is gone (isValidToken,
 * re_login), and record the tickets their own logins get (addTGC). A ticket is also recorded in
 * tokenadmin, where the 51617 side reads it.
 */
using InterfaceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax
{
    public class ETaxLogin
    {
        private static string LogFileName = "ETaxLogin";

        /// <summary>
        /// 电子税务局设下的两个校验 cookie 的名称
        /// </summary>
        public const string _8VPXu9fob6i3O = "8VPXu9fob6i3O";
        public const string _88VPXu9fob6i3P = "8VPXu9fob6i3P";

        /// <summary>
        /// 最近取到的电子税务局 RSA 公钥
        /// </summary>
        public static string RsaPublicKey = "";

        private static readonly List<TGC> tgcs = new List<TGC>();
        private static readonly CookieContainer etaxCookies = new CookieContainer();
        private static readonly object tgcLock = new object();

        /// <summary>
        /// 一次登录的票据：税号、账号、密码、身份（97 > 98 > 99 依次为优）、DZSWJ_TGC、登录应答和 cookie
        /// </summary>
        public class TGC
        {
            public string qysh = "";
            public string account = "";
            public string pwd = "";
            public string type = "";
            public string dzswjTgc = "";
            public string data = "";
            public string host = "";
            public CookieCollection cookies = new CookieCollection();
            public DateTime time = DateTime.Now;
        }

        private static List<TGC> find(Func<TGC, bool> match)
        {
            lock (tgcLock) return tgcs.Where(match).OrderBy(t => t.type).ThenByDescending(t => t.time).ToList();
        }

        /// <summary>
        /// 企业缓存的票据，身份优的在前
        /// </summary>
        public static List<TGC> getTGC(string qysh)
        {
            return find(t => t.qysh == qysh);
        }

        /// <summary>
        /// 企业某账号（及密码、身份，为空时不限）缓存的票据
        /// </summary>
        public static List<TGC> getTGC(string qysh, string account, string pwd, string type)
        {
            return find(t => t.qysh == qysh && t.account == account && (string.IsNullOrEmpty(pwd) || t.pwd == pwd) && (string.IsNullOrEmpty(type) || t.type == type));
        }

        /// <summary>
        /// 持有该 DZSWJ_TGC 的票据
        /// </summary>
        public static List<TGC> getTGC_dzswjTgc(string dzswjTgc)
        {
            return find(t => !string.IsNullOrEmpty(dzswjTgc) && t.dzswjTgc == dzswjTgc);
        }

        /// <summary>
        /// 记下一次登录的票据，替换同一税号、账号、身份的旧票据；dzswjTgc 为空时取 cookies 中的 DZSWJ_TGC
        /// </summary>
        public static void addTGC(string qysh, string account, string pwd, string type, string dzswjTgc, CookieCollection cookies, string data, string host)
        {
            TGC tgc = new TGC { qysh = qysh ?? "", account = account ?? "", pwd = pwd ?? "", type = type ?? "", data = data ?? "", host = host ?? "" };
            if (cookies != null) tgc.cookies.Add(cookies);
            tgc.dzswjTgc = !string.IsNullOrEmpty(dzswjTgc) ? dzswjTgc : tgc.cookies["DZSWJ_TGC"]?.Value ?? "";
            if (tgc.cookies["DZSWJ_TGC"] == null && tgc.dzswjTgc != "") tgc.cookies.Add(new Cookie("DZSWJ_TGC", tgc.dzswjTgc));
            lock (tgcLock)
            {
                tgcs.RemoveAll(t => t.qysh == tgc.qysh && t.account == tgc.account && t.type == tgc.type);
                tgcs.Add(tgc);
            }
            if (tgc.dzswjTgc != "")
            {
                string error = "";
                tokenadmin.getqytoken(tgc.qysh, ref error, tgc.account, tgc.pwd, tgc.dzswjTgc);
            }
        }

        /// <summary>
        /// 登录电子税务局：成功时记下票据，type 为登录应答的 value；失败时 type 为应答消息（JSON 字符串）
        /// </summary>
        private static bool login(string nsrsbh, string username, string password, string sflx, string host, out TGC tgc, ref string type, ref string errMsg)
        {
            tgc = null;
            try
            {
                CookieContainer container = new CookieContainer();
                string back = tokenadmin.postlogin(nsrsbh, username, password, container, sflx ?? "");
                if (!tokenadmin.readlogin(back, out string dzswjTgc, out errMsg))
                {
                    type = JsonConvert.SerializeObject(errMsg);
                    CommonBase.LogHelper.Log(LogFileName, nsrsbh + " 登录失败=>" + errMsg);
                    return false;
                }
                JToken value = JObject.Parse(back)["value"];
                type = value == null ? "{}" : value.ToString(Formatting.None);
                CookieCollection cookies = container.GetCookies(new Uri(tokenadmin.EtaxHost));
                lock (tgcLock) etaxCookies.Add(cookies);
                addTGC(nsrsbh, username, password, sflx, dzswjTgc, cookies, type, host);
                tgc = getTGC(nsrsbh, username, password, sflx ?? "").First();
                errMsg = "";
                return true;
            }
            catch (Exception ex)
            {
                CommonBase.LogHelper.Log(LogFileName, nsrsbh + " 登录异常=>" + ex.Message);
                errMsg = "网络繁忙，请稍后再试";
                type = JsonConvert.SerializeObject(errMsg);
                return false;
            }
        }

        /// <summary>
        /// 取有效登录：relogin 为 false 时先用缓存的票据，没有时登录。cookie 为 DZSWJ_TGC（host 为其他站点时是 cookie 的 JSON），type 为登录应答
        /// </summary>
        public static bool isValidToken(string nsrsbh, string username, string password, ref string cookie, ref string type, ref string errMsg, bool relogin, string sflx, string host = "")
        {
            TGC tgc = relogin ? null : getTGC(nsrsbh, username, password, sflx).FirstOrDefault();
            if (tgc == null && !login(nsrsbh, username, password, sflx, host, out tgc, ref type, ref errMsg))
                return false;
            cookie = string.IsNullOrEmpty(host) || host == "etax" ? tgc.dzswjTgc : JsonConvert.SerializeObject(tgc.cookies);
            type = tgc.data == "" ? "{}" : tgc.data;
            return true;
        }

        /// <summary>
        /// 该 DZSWJ_TGC 是否是企业缓存的票据；relogin 时，票据不在缓存中就用企业缓存的账号重新登录
        /// </summary>
        public static bool isValidToken(string dzswjTgc, string nsrsbh, bool relogin)
        {
            if (getTGC_dzswjTgc(dzswjTgc).Any(t => t.qysh == nsrsbh))
                return true;
            TGC cached = relogin ? getTGC(nsrsbh).FirstOrDefault() : null;
            string type = "", errMsg = "";
            return cached != null && login(nsrsbh, cached.account, cached.pwd, cached.type, cached.host, out _, ref type, ref errMsg);
        }

        /// <summary>
        /// 用登录缓存的税号、账号、密码、身份重新登录：dzswjTgc 为新票据，data 为登录应答
        /// </summary>
        public static bool re_login(InternalInterface.QDPT.LoginCache cache, ref string dzswjTgc, ref string data, ref string errMsg)
        {
            if (cache == null || string.IsNullOrEmpty(cache.account) || string.IsNullOrEmpty(cache.pwd))
            {
                errMsg = "登录失效，未找到登录账号";
                return false;
            }
            if (!login(cache.qysh, cache.account, cache.pwd, cache.type, cache.etax_host, out TGC tgc, ref data, ref errMsg))
                return false;
            dzswjTgc = tgc.dzswjTgc;
            return true;
        }

        /// <summary>
        /// 取电子税务局的 RSA 公钥（EtaxHost publicKey），成功时为 10000
        /// </summary>
        public static string getRsaPublicKey(ref string errMsg)
        {
            try
            {
                using (WebClient client = new WebClient { Encoding = System.Text.Encoding.UTF8 })
                {
                    JObject back = JObject.Parse(client.DownloadString(tokenadmin.EtaxHost + "publicKey"));
                    if (back["success"] != null && (bool)back["success"] && (back["value"]?.ToString() ?? "") != "")
                    {
                        RsaPublicKey = back["value"].ToString();
                        return "10000";
                    }
                    errMsg = (back["message"] ?? "获取公钥失败").ToString();
                }
            }
            catch (Exception)
            {
                errMsg = "网络繁忙，请稍后再试";
            }
            return "40000";
        }

        /// <summary>
        /// 该站点登录时设下的两个校验 cookie
        /// </summary>
        public static CookieCollection get_2cookie(string host)
        {
            CookieCollection result = new CookieCollection();
            lock (tgcLock)
            {
                foreach (string scheme in new[] { "https://", "http://" })
                    foreach (Cookie cookie in etaxCookies.GetCookies(new Uri(scheme + host + "/")))
                        if ((cookie.Name == _8VPXu9fob6i3O || cookie.Name == _88VPXu9fob6i3P) && result[cookie.Name] == null)
                            result.Add(cookie);
            }
            return result;
        }
    }
}
