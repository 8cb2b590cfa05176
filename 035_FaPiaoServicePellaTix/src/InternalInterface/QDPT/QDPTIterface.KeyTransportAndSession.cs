/*
 * The rest of QDPTIterface: the platform key (getkey) and its errors, the request headers and the
 * HTTP transport (its address the config.ini [dqbm] qdpt_host setting when set), the login cache
 * (SaveLoginCache, the validity checks, the cookie clearing, the browser login data of loginxx),
 * the login entry points the API calls (Login_real, APP_Login, APP_Sms, changeUser, the QR-code
 * and verifyLogin forms, revokeToken), the digital-invoice platform session (LoginActive) and its
 * calls (api, api_tpass), and the session-centre login (setqysh_).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.Common.CookieConvert;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TOOL;

namespace FaPiaoService.PellaTix.InternalInterface.QDPT
{
    public partial class QDPTIterface
    {
        /// <summary>
        /// The values a session-centre session carries for the platform pages of one tax number
        /// </summary>
        public class header_gz
        {
            public string SignatureHex = "";
            public string dumn = "";
        }

        /// <summary>
        /// A session-centre login request
        /// </summary>
        class hhzx_login_
        {
            public string AgentType = "";
            public string hhbz = "";
            public string qysh = "";
            public string kxzh = "";
            public string kxmm = "";
            public string AcquireType = "";
            public string yzmid = "";
            public string dxyzm = "";
            public string dxbz = "";
            public string LoginType = "1";
            public string AgentOrgTaxNo = "";
        }

        class login_qyxx { }

        class app_daili_demo { }

        /// <summary>
        /// The platform's address (config.ini [dqbm] qdpt_host); when set, every platform request goes
        /// there, its path kept
        /// </summary>
        public static string QdptHost { get { return upLoadInfo.dqbmConfig("qdpt_host"); } }

        private static string tpass_url(LoginCache qyxx)
        {
            return "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
        }

        private static string dppt_url(LoginCache qyxx)
        {
            return "https://" + (qyxx.dppt == "" ? "dppt" : qyxx.dppt) + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
        }

        public static bool get_using_APP()
        {
            return get_using_APP(new LoginCache());
        }

        /// <summary>
        /// Whether the login goes through the APP login server rather than a local_ login of this program
        /// </summary>
        public static bool get_using_APP(LoginCache qyxx)
        {
            return !using_qd_fwq(qyxx).StartsWith("local");
        }

        public static header_gz get_gz(string qysh)
        {
            lock (lock_qysh_gz)
            {
                if (!SessionsByTaxId.ContainsKey(qysh)) SessionsByTaxId[qysh] = new header_gz();
                return SessionsByTaxId[qysh];
            }
        }

        public static string kx_code(string outData)
        {
            try { return JObject.Parse(outData)["code"].ToString(); }
            catch { return ""; }
        }

        /// <summary>
        /// The platform refused the request key (unknown or expired): getkey gets a new one
        /// </summary>
        public static bool key_error(string outData)
        {
            return kx_code(outData) == "1002";
        }

        /// <summary>
        /// The platform refused the access token (logged out or expired)
        /// </summary>
        public static bool login_out_error(string outData)
        {
            return kx_code(outData) == "1003";
        }

        /// <summary>
        /// Gets a new request key from the platform: privateKey signs the envelope, privkey_datagram
        /// (the same key) enciphers the datagram, natureuuid names the key in the headers.
        /// </summary>
        public static bool getkey(ref LoginCache qyxx, out string outCode, out string outData)
        {
            if (qyxx.kxtxcatch.deviceIdentyNo == "") qyxx.kxtxcatch.deviceIdentyNo = tool.Sr(32);
            string body = "{\"client_id\":\"" + qyxx.X_APP_CLIENTID + "\",\"deviceIdentyNo\":\"" + qyxx.kxtxcatch.deviceIdentyNo + "\"}";
            if (!HTTPRequest(tpass_url(qyxx) + "/sys-api/v1.0/auth/white/getKey", body, get_headers_kx(qyxx), ref qyxx.kxtxcatch.Cookie, out outCode, out outData, "POST", true, 120000))
                return false;
            JObject jo = JObject.Parse(outData);
            if (kx_code(outData) != "1000") return false;
            qyxx.kxtxcatch.privateKey = jo["datagram"]["hex_code"].ToString();
            qyxx.kxtxcatch.privkey_datagram = qyxx.kxtxcatch.privateKey;
            qyxx.kxtxcatch.natureuuid = jo["datagram"]["head_info"].ToString();
            return true;
        }

        public static Dictionary<string, string> get_headers_kx(LoginCache qyxx)
        {
            return new Dictionary<string, string>
            {
                { "Content-Type", "application/json;charset=UTF-8" },
                { "X-APP-CLIENTID", qyxx.X_APP_CLIENTID },
                { "deviceIdentyNo", qyxx.kxtxcatch.deviceIdentyNo },
                { "natureuuid", qyxx.kxtxcatch.natureuuid }
            };
        }

        /// <summary>
        /// One request: outCode 10000 and the reply on HTTP 200; 49403 when the address is blocked,
        /// 49 and the status for another status, 49002 when nothing answers. Cookies the reply sets
        /// are kept in cookies.
        /// </summary>
        public static bool HTTPRequest(string url, string postDataStr, Dictionary<string, string> headers, ref CookieCollection cookies, out string outCode, out string outData, string Method, bool allowRedirect, int timeout)
        {
            Uri uri = new Uri(url);
            string target = QdptHost == "" ? url : QdptHost.TrimEnd('/') + uri.PathAndQuery;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(target);
            request.Method = Method;
            request.Timeout = timeout;
            request.AllowAutoRedirect = allowRedirect;
            foreach (KeyValuePair<string, string> h in headers)
            {
                if (h.Key == "Content-Type") request.ContentType = h.Value;
                else request.Headers[h.Key] = h.Value ?? "";
            }
            if (cookies != null && cookies.Count > 0) request.Headers[HttpRequestHeader.Cookie] = CookieHelperM.CookieHeader(cookies);
            try
            {
                if (Method == "POST")
                {
                    byte[] data = Encoding.UTF8.GetBytes(postDataStr ?? "");
                    using (Stream s = request.GetRequestStream()) s.Write(data, 0, data.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    outData = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                    if (cookies == null) cookies = new CookieCollection();
                    foreach (string set in response.Headers.GetValues("Set-Cookie") ?? new string[0])
                    {
                        string pair = set.Split(';')[0];
                        if (pair.Contains("=")) CookieHelperM.AddOrSet(cookies, pair.Substring(0, pair.IndexOf('=')).Trim(), pair.Substring(pair.IndexOf('=') + 1).Trim(), uri.Host);
                    }
                }
                outCode = "10000";
                return true;
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response == null)
                {
                    outCode = "49002";
                    outData = e.Message;
                    return false;
                }
                using (response) outData = new StreamReader(response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                outCode = response.StatusCode == HttpStatusCode.Forbidden ? "49403" : "49" + (int)response.StatusCode;
                return false;
            }
        }

        /// <summary>
        /// The request through the jkk_up helper's channel: the same request, the helper holding no
        /// transport of its own here
        /// </summary>
        public static bool HTTPRequest_jkk_kx(string url, string postDataStr, Dictionary<string, string> headers, ref CookieCollection cookies, out string outCode, out string outData, string Method, bool allowRedirect, int timeout)
        {
            return HTTPRequest(url, postDataStr, headers, ref cookies, out outCode, out outData, Method, allowRedirect, timeout);
        }

        private static string cache_id(LoginCache cache)
        {
            return (cache.daili ? cache.AgentCompanyTaxNo : cache.qysh) + cache.account + cache.type;
        }

        /// <summary>
        /// Keeps the login in this process (logDic, under tax number + account + type), or drops it
        /// (delete); unless local_only, it also goes to the shared cookie store.
        /// </summary>
        public static void SaveLoginCache(LoginCache cache, bool delete, bool local_only)
        {
            if (cache == null) return;
            string id = cache_id(cache);
            if (string.IsNullOrEmpty(cache.id)) cache.id = id;
            lock (lock_logDic)
            {
                if (delete) logDic.Remove(id);
                else logDic[id] = cache;
            }
            if (!local_only && !SetLoginCookie(cache, out string errMsg, delete))
                LogHelper.Log(LogFileName, "SaveLoginCache=>" + errMsg);
        }

        /// <summary>
        /// Takes the browser login data loginxx stored (a login cache as JSON, its kxtxcatch.Cookie a
        /// list of cookies) into the login cache.
        /// </summary>
        public static void local_llq_xx_load()
        {
            List<string> pending;
            lock (lock_local_llq_xx)
            {
                pending = local_llq_xx.ToList();
                local_llq_xx.Clear();
            }
            foreach (string data in pending)
            {
                try
                {
                    JObject jo = JObject.Parse(data);
                    JToken cookies = jo["kxtxcatch"]?["Cookie"];
                    if (cookies != null) jo["kxtxcatch"]["Cookie"] = null;
                    LoginCache cache = jo.ToObject<LoginCache>();
                    cache.kxtxcatch.Cookie = cookies == null || cookies.Type != JTokenType.Array ? new CookieCollection() : CookieJson.ToCollection(cookies.ToString());
                    cache.id = "";
                    cache.RegionCode = dqbm_gl(cache.RegionCode);
                    ApplyRegionSettings(cache.RegionCode, ref cache);
                    SaveLoginCache(cache, false, true);
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, "loginxx=>" + e.Message);
                }
            }
        }

        public static bool Login_vaild(LoginCache qyxx, string dlfs)
        {
            if (dlfs == "2") return !string.IsNullOrEmpty(qyxx.qdcatch.dzfp_ssotoken) && CheckManager.Check_cache(qyxx);
            return Login_vaild_kx(qyxx, true);
        }

        public static bool Login_vaild_kx(LoginCache qyxx, bool check)
        {
            return Login_vaild_kx(qyxx, out string outCode, check);
        }

        /// <summary>
        /// Whether the cached platform login still stands: its access token is asked for the user's
        /// information (check), or only looked at.
        /// </summary>
        public static bool Login_vaild_kx(LoginCache qyxx, out string outCode, bool check)
        {
            outCode = "40000";
            if (qyxx == null || string.IsNullOrEmpty(qyxx.kxtxcatch.access_token) || qyxx.kx_un_token == qyxx.kxtxcatch.access_token)
                return false;
            if (!check) return true;
            if (!ApplyRegionSettings(qyxx.RegionCode, ref qyxx)) return false;
            if (!userinfo(ref qyxx, out outCode, out string outData, false)) return false;
            outCode = "10000";
            return true;
        }

        public static void kx_cookie_clear(ref LoginCache qyxx)
        {
            qyxx.kxtxcatch.access_token = "";
            qyxx.kxtxcatch.code = "";
            qyxx.kxtxcatch.Cookie = cookie_del(qyxx.kxtxcatch.Cookie, "token");
        }

        public static void qd_cookie_clear(ref LoginCache qyxx)
        {
            qyxx.qdcatch = new LoginCache.qd();
        }

        public static void etax_cookie_clear(ref LoginCache qyxx)
        {
            qyxx.etax_cookie_value = "";
        }

        public static void etax_szzh_cookie_clear(ref LoginCache qyxx)
        {
            qyxx.SZZHCache.etax_cookie_value = "";
        }

        public static void etax_szzh_sbss_cookie_clear(ref LoginCache qyxx)
        {
            qyxx.SzcSzzhCache.etax_cookie_value = "";
        }

        public static CookieCollection cookie_del(CookieCollection cookies, string name)
        {
            CookieCollection back = new CookieCollection();
            foreach (Cookie c in cookies)
                if (c.Name != name) back.Add(c);
            return back;
        }

        /// <summary>
        /// The login itself: by password (dlfs 1) through the region's login way, then the user's
        /// information; by the platform session (dlfs 2).
        /// </summary>
        private static bool Login_real(ref LoginCache qyxx, string dlfs, bool send_sms, out string outCode, out string errMsg, out string outData, bool kx_islogin, bool need_login_etax)
        {
            errMsg = "";
            outData = "";
            if (dlfs == "2") return LoginActive(ref qyxx, dlfs, out outCode, out errMsg, out outData);
            if (kx_islogin) return userinfo_only_local(ref qyxx, out outCode, out errMsg, out outData);
            bool flag = APP_Login(ref qyxx, true, out outCode, out errMsg, out outData, qyxx.daili ? "local_daili" : using_qd_fwq(qyxx));
            if (!flag && outCode == "30001" && send_sms)
            {
                if (sendSmsCodeByUuid(ref qyxx, out outCode, out outData))
                {
                    outCode = "30002";
                    errMsg = "验证码已发送";
                }
            }
            if (flag && need_login_etax) verifyLogin_etax(qyxx, out outCode, out errMsg, out outData, true);
            return flag;
        }

        /// <summary>
        /// The password login of login_type: local_accountLogin, local_factorAccountLogin (the
        /// second factor follows by SMS: 30001), local_daili (an agent's); then the user's information.
        /// </summary>
        public static bool APP_Login(ref LoginCache qyxx, bool real, out string outCode, out string errMsg, out string outData, string login_type)
        {
            errMsg = "";
            outData = "";
            bool flag;
            switch (login_type)
            {
                case "local_accountLogin":
                    flag = accountLogin(ref qyxx, out outCode, out errMsg, out outData);
                    break;
                case "local_factorAccountLogin":
                    flag = factorAccountLogin(ref qyxx, out outCode, out outData);
                    break;
                case "local_daili":
                    flag = factorAccountLogin_daili(ref qyxx, out outCode, out outData);
                    break;
                default:
                    outCode = "49005";
                    errMsg = "不支持的登录方式:" + login_type;
                    return false;
            }
            if (outCode == "30001") errMsg = "需要短信验证";
            if (!flag) return false;
            return userinfo_only_local(ref qyxx, out outCode, out errMsg, out outData);
        }

        /// <summary>
        /// The SMS step of an agent's or APP login: the code sent to the account's mobile
        /// </summary>
        public static bool APP_Sms(ref LoginCache qyxx, out string outCode, out string errMsg, out string outData, string sms_code, string sms_code_id)
        {
            return SmsLogin(qyxx, "1", out outCode, out errMsg, out outData, sms_code);
        }

        /// <summary>
        /// Ends the platform login: the token is revoked there, and the login is dropped here.
        /// </summary>
        public static bool revokeToken(ref LoginCache qyxx, out string outCode, out string errMsg, out string outData)
        {
            errMsg = "";
            bool s = tpass_api(ref qyxx, out outCode, out outData, "/sys-api/v1.0/auth/oauth2/revokeToken", "{\"access_token\":\"" + qyxx.kxtxcatch.access_token + "\"}");
            if (!s) return false;
            kx_cookie_clear(ref qyxx);
            qd_cookie_clear(ref qyxx);
            SaveLoginCache(qyxx, true, false);
            return true;
        }

        /// <summary>
        /// Switches the logged-in account to another company it is related to (qysh), or the agent's
        /// company; the login is kept under the new tax number.
        /// </summary>
        public static bool changeUser(LoginCache qyxx, string dlfs, out string outCode, out string errMsg, out string outData, string qysh)
        {
            outData = "";
            if (!cached_login(ref qyxx, out outCode, out errMsg)) return false;
            string body = JsonConvert.SerializeObject(new { creditCode = qysh == "" ? qyxx.qysh : qysh, relatedType = qyxx.userinfo.relatedType, client_id = qyxx.X_APP_CLIENTID, redirect_uri = qyxx.redirect_uri });
            if (!changeUser(ref qyxx, out outCode, out outData, body))
            {
                errMsg = kx_refused(ref outCode, outData);
                return false;
            }
            qyxx.id = "";
            return userinfo_only_local(ref qyxx, out outCode, out errMsg, out outData);
        }

        /// <summary>
        /// The agent's relation to the company it logs in for, and the switch request for it
        /// </summary>
        public static bool changeUser_getqylist(LoginCache qyxx, out string outCode, out string outData, out string dl_qylist_json, string daili_qysh, string AgentCompanyTaxNo, string relatedType, ref string body)
        {
            string realationStatus = "";
            dl_qylist_json = "";
            if (!selectRelationList_daili(ref qyxx, out outCode, out outData, daili_qysh, ref realationStatus)) return false;
            dl_qylist_json = outData;
            body = JsonConvert.SerializeObject(new { creditCode = daili_qysh, relatedType, realationStatus, agencyCreditCode = AgentCompanyTaxNo, client_id = qyxx.X_APP_CLIENTID, redirect_uri = qyxx.redirect_uri });
            return true;
        }

        private static string kx_msg(string outData)
        {
            try { return JObject.Parse(outData)["msg"].ToString(); }
            catch { return outData; }
        }

        /// <summary>
        /// A refused platform call: outCode 49001 when the login no longer stands, else 49002 (the
        /// transport's own code stays); the platform's message back
        /// </summary>
        private static string kx_refused(ref string outCode, string outData)
        {
            if (login_out_error(outData) || kx_code(outData) == "2101") outCode = "49001";
            else if (outCode == "10000") outCode = "49002";
            return kx_msg(outData);
        }

        /// <summary>
        /// The cached login of the company (qyxx.id), with its region's settings
        /// </summary>
        private static bool cached_login(ref LoginCache qyxx, out string outCode, out string errMsg)
        {
            if (GetQyxx_local_first(qyxx.id, ref qyxx)) return region_check(ref qyxx, out outCode, out errMsg);
            outCode = "49001";
            errMsg = "企业未登录";
            return false;
        }

        private static bool region_check(ref LoginCache qyxx, out string outCode, out string errMsg)
        {
            errMsg = "";
            outCode = "";
            qyxx.RegionCode = dqbm_gl(qyxx.RegionCode);
            if (ApplyRegionSettings(qyxx.RegionCode, ref qyxx)) return true;
            outCode = "49005";
            errMsg = "目前不支持该地区";
            return false;
        }

        public static bool createQRCode(LoginCache qyxx, string body, out string outCode, out string errMsg, out string outData)
        {
            outData = "";
            if (!region_check(ref qyxx, out outCode, out errMsg)) return false;
            bool s = createQRCode(ref qyxx, body, out outCode, out outData);
            if (!s) errMsg = kx_refused(ref outCode, outData);
            SaveLoginCache(qyxx, false, true);
            return s;
        }

        /// <summary>
        /// Asks whether the QR code was scanned; once it was, the login is kept (30004 while not yet).
        /// </summary>
        public static bool verifyQRCode(LoginCache qyxx, string body, out string outCode, out string errMsg, out string outData)
        {
            outData = "";
            if (!region_check(ref qyxx, out outCode, out errMsg)) return false;
            if (!verifyQRCode(ref qyxx, body, out outCode, out errMsg, out outData))
            {
                errMsg = kx_refused(ref outCode, outData);
                return false;
            }
            if (string.IsNullOrEmpty(qyxx.kxtxcatch.access_token))
            {
                outCode = "30004";
                errMsg = "二维码未扫描";
                return false;
            }
            qyxx.id = "";
            return userinfo_only_local(ref qyxx, out outCode, out errMsg, out outData);
        }

        public static bool getQrCode(LoginCache qyxx, string body, out string outCode, out string errMsg, out string outData)
        {
            outData = "";
            if (!region_check(ref qyxx, out outCode, out errMsg)) return false;
            bool s = getQrCode(ref qyxx, body, out outCode, out outData);
            if (!s) errMsg = kx_refused(ref outCode, outData);
            SaveLoginCache(qyxx, false, true);
            return s;
        }

        public static bool qrCodeAuthAppLoginByEwmEA(LoginCache qyxx, string body, out string outCode, out string errMsg, out string outData)
        {
            outData = "";
            if (!region_check(ref qyxx, out outCode, out errMsg)) return false;
            return qrCodeAuthAppLoginByEwmEA(ref qyxx, body, out outCode, out errMsg, out outData);
        }

        public static bool verifyLogin(LoginCache qyxx, out string outCode, out string errMsg, out string outData)
        {
            errMsg = "";
            outData = "";
            if (!cached_login(ref qyxx, out outCode, out errMsg)) return false;
            if (!verifyLogin(ref qyxx, out outCode, out outData, qyxx.redirect_uri))
            {
                errMsg = kx_refused(ref outCode, outData);
                return false;
            }
            outCode = "10000";
            return true;
        }

        /// <summary>
        /// Single sign-on from the platform login to one of its sites: a code for client_id, handed
        /// to the site's redirect address, which answers the site's session token.
        /// </summary>
        private static bool tpass_sso(ref LoginCache qyxx, string client_id, string redirect_uri, out string outCode, out string errMsg, out string outData, out JObject site)
        {
            site = null;
            errMsg = "";
            string own_client_id = qyxx.X_APP_CLIENTID;
            qyxx.X_APP_CLIENTID = client_id;
            bool s = verifyLogin(ref qyxx, out outCode, out outData, redirect_uri);
            qyxx.X_APP_CLIENTID = own_client_id;
            if (!s)
            {
                outCode = "49001";
                errMsg = "企业登录已失效";
                return false;
            }
            CookieCollection cookies = new CookieCollection();
            string url = redirect_uri + (redirect_uri.Contains("?") ? "&" : "?") + "code=" + Uri.EscapeDataString(qyxx.kxtxcatch.code);
            if (!HTTPRequest(url, "", new Dictionary<string, string>(), ref cookies, out outCode, out outData, "GET", true, 120000) || kx_code(outData) != "1000")
            {
                outCode = "49001";
                errMsg = "企业登录已失效";
                return false;
            }
            site = JObject.Parse(outData);
            outCode = "10000";
            return true;
        }

        /// <summary>
        /// The digital-invoice platform session: its ssotoken and tokenKey, through the platform login
        /// </summary>
        public static bool LoginActive(ref LoginCache qyxx, string dlfs, out string outCode, out string errMsg, out string outData)
        {
            outData = "";
            if (!region_check(ref qyxx, out outCode, out errMsg)) return false;
            if (string.IsNullOrEmpty(qyxx.kxtxcatch.access_token))
            {
                outCode = "49001";
                errMsg = "企业未登录";
                return false;
            }
            if (!tpass_sso(ref qyxx, qd_X_APP_CLIENTID(qyxx.RegionCode), dppt_url(qyxx) + "/szzhzz/tpass/code", out outCode, out errMsg, out outData, out JObject site))
                return false;
            qyxx.qdcatch.dzfp_ssotoken = site["token"].ToString();
            qyxx.qdcatch.tokenKey = site["tokenKey"].ToString();
            qyxx.qdcatch.dzfp_ssotoken_check = true;
            qyxx.new_login_qd = true;
            SaveLoginCache(qyxx, false, false);
            return true;
        }

        public static bool verifyLogin_etax(LoginCache qyxx, out string outCode, out string errMsg, out string outData, bool real)
        {
            outData = "";
            if (!cached_login(ref qyxx, out outCode, out errMsg)) return false;
            if (!real && !string.IsNullOrEmpty(qyxx.etax_cookie_value) && qyxx.etax_cookie_qysh == qyxx.qysh)
            {
                outData = JsonConvert.SerializeObject(new { name = qyxx.etax_cookie_name, value = qyxx.etax_cookie_value });
                return true;
            }
            if (!tpass_sso(ref qyxx, qyxx.X_APP_CLIENTID, qyxx.redirect_uri, out outCode, out errMsg, out outData, out JObject site))
                return false;
            qyxx.etax_cookie_value = site["token"].ToString();
            qyxx.etax_cookie_qysh = qyxx.qysh;
            if (site["DZSWJ_TGC"] != null) qyxx.DZSWJ_TGC = site["DZSWJ_TGC"].ToString();
            ETaxLogin.addTGC(qyxx.qysh, qyxx.account, qyxx.pwd, qyxx.type, qyxx.DZSWJ_TGC, qyxx.kxtxcatch.Cookie, "", qyxx.etax_host);
            qyxx.new_login_dzswj = true;
            SaveLoginCache(qyxx, false, false);
            outData = JsonConvert.SerializeObject(new { name = qyxx.etax_cookie_name, value = qyxx.etax_cookie_value });
            return true;
        }

        public static bool verifyLogin_szzh(LoginCache qyxx, out string outCode, out string errMsg, out string outData)
        {
            outData = "";
            if (!cached_login(ref qyxx, out outCode, out errMsg)) return false;
            if (!tpass_sso(ref qyxx, qyxx.SZZHCache.client_id, "https://" + qyxx.etax_host + qyxx.SzcSzzhCache.redirect_uri, out outCode, out errMsg, out outData, out JObject site))
                return false;
            qyxx.SZZHCache.etax_cookie_value = site["token"].ToString();
            qyxx.SZZHCache.qysh = qyxx.qysh;
            SaveLoginCache(qyxx, false, false);
            outData = JsonConvert.SerializeObject(new { name = qyxx.SZZHCache.etax_cookie_name, value = qyxx.SZZHCache.etax_cookie_value });
            return true;
        }

        public static bool verifyLogin_znhd(LoginCache qyxx, out string outCode, out string errMsg, out string outData)
        {
            outData = "";
            if (!cached_login(ref qyxx, out outCode, out errMsg)) return false;
            string host = qyxx.ZNHDCache.szzh_host == "" ? "znhd." + qyxx.RegionName + ".chinatax.gov.cn:8443" : qyxx.ZNHDCache.szzh_host;
            if (!tpass_sso(ref qyxx, qyxx.ZNHDCache.client_id, "https://" + host + "/znhd/tpass/code", out outCode, out errMsg, out outData, out JObject site))
                return false;
            outData = site.ToString(Formatting.None);
            return true;
        }

        /// <summary>
        /// Any platform-login address (url_) with the cached login
        /// </summary>
        public static bool api_tpass(LoginCache qyxx, string url_, string body, out string outCode, out string errMsg, out string outData)
        {
            errMsg = "";
            outData = "";
            if (!cached_login(ref qyxx, out outCode, out errMsg)) return false;
            if (!tpass_api(ref qyxx, out outCode, out outData, url_, body))
            {
                errMsg = kx_refused(ref outCode, outData);
                return false;
            }
            outCode = "10000";
            return true;
        }

        /// <summary>
        /// One digital-invoice platform call (func the path, htype GET or POST) with the session's
        /// ssotoken; time names the query parameter that carries the time. secend_bt is set when the
        /// platform no longer knows the session, so the caller logs in again.
        /// </summary>
        public static bool api(LoginCache qyxx, int retry, string func, string htype, string body, string time, bool FHGS, ref bool secend_bt, out string outcode, out string respStr, out string errMsg, bool log, JObject invoke_jo)
        {
            errMsg = "";
            secend_bt = false;
            ApplyRegionSettings(qyxx.RegionCode, ref qyxx);
            string url = dppt_url(qyxx) + func;
            if (!string.IsNullOrEmpty(time)) url += (url.Contains("?") ? "&" : "?") + time + "=" + DateTimeOffset.Now.ToUnixTimeMilliseconds();
            Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/json;charset=UTF-8" }, { "tokenKey", qyxx.qdcatch.tokenKey } };
            if (invoke_jo != null && invoke_jo["Headers"] is JObject h)
                foreach (JProperty p in h.Properties())
                    if (p.Name != "Method") headers[p.Name] = p.Value.ToString();
            CookieCollection cookies = new CookieCollection { new Cookie("dzfp-ssotoken", qyxx.qdcatch.dzfp_ssotoken, "/", new Uri(url).Host) };
            DateTime st = DateTime.Now;
            bool s = HTTPRequest(url, htype == "GET" ? "" : body, headers, ref cookies, out outcode, out respStr, htype, true, 120000);
            upLoadInfo.upload(7, url, st, s, "", DateTime.Now, outcode, body, respStr);
            if (s) return true;
            if (outcode == "49401")
            {
                secend_bt = true;
                outcode = "49001";
                errMsg = "登录已失效";
            }
            else
                errMsg = outcode == "49002" ? "底层网络请求失败" : respStr;
            return false;
        }

        /// <summary>
        /// The session-centre call (its address urlbase_cookie, as the cookie store's); the reply, or
        /// a failure reply of the same shape
        /// </summary>
        private static string setqysh_(string path, string body)
        {
            if (upLoadInfo.wg_httpToken(new upLoadInfo.wg_jiami(upLoadInfo.wg_jiami_cookie), out string errMsg, path, "POST", body, out string respStr, true, upLoadInfo.urlbase_cookie) && respStr.StartsWith("{"))
                return respStr;
            return JsonConvert.SerializeObject(new { code = "9999", msg = errMsg == "" ? "会话中心无应答" : errMsg });
        }
    }

    /// <summary>
    /// The check of a cached platform session before it is used
    /// </summary>
    public static class CheckManager
    {
        /// <summary>
        /// Whether the platform still knows the cached session: one harmless call (the current period)
        /// </summary>
        public static bool Check_cache(LoginCache qyxx)
        {
            bool secend_bt = false;
            return QDPTIterface.api(qyxx, 0, "/ypfw/bgskssq/v1/cxDqSkssq", "GET", "", "ruuid", false, ref secend_bt, out string outcode, out string respStr, out string errMsg, false, null) && !secend_bt;
        }
    }

    /// <summary>
    /// Shares a company's login with the shared cookie store for other programs (shareType the kind)
    /// </summary>
    public static class FxCookieClass
    {
        public static bool shareCookie(string shareType, LoginCache qyxx, out string outData)
        {
            CookieCollection cookies = qyxx.kxtxcatch.Cookie;
            qyxx.kxtxcatch.Cookie = null;
            string cache = JsonConvert.SerializeObject(qyxx);
            qyxx.kxtxcatch.Cookie = cookies;
            string body = JsonConvert.SerializeObject(new { shareType, qysh = qyxx.qysh, tempCookie = cache, cookies = CookieJson.ToJson(cookies), qqly = "JCFW" });
            return upLoadInfo.wg_httpToken(new upLoadInfo.wg_jiami(upLoadInfo.wg_jiami_cookie), out string errMsg, "/user/enterpriseInfoOpen/shareCookie", "POST", body, out outData, true, upLoadInfo.urlbase_cookie);
        }
    }
}
