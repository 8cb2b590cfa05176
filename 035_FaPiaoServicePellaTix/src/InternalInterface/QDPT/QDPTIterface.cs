/*
 * Fetches a company's saved login session from the central cookie service, stores it back there,
 * and checks it against the copy held in memory. GetLoginCookie is the only path that reads from
 * the server. The GetQyxx family picks between the in-memory copy in logDic (source "1") and a
 * fresh server copy (source "2"), then runs the login checks on the result. The vaild_* methods
 * record a token that failed its check in kx_un_token, so later calls can skip that same token.
 * Region codes go through dqbm_gl before any lookup, so every caller sees the same shortened code.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace FaPiaoService.PellaTix.InternalInterface.QDPT
{
    public partial class QDPTIterface
    {
        /// <summary>
        /// Returns true only with a fully checked session in cache; on most failures cache comes
        /// back null, but the early exits before the request leave the caller's object untouched.
        /// </summary>
        public static bool GetLoginCookie(string id, ref LoginCache cache, out string errMsg)
        {
            // In this mode a region code is required, and hhzx_login must succeed before the
            // server copy is fetched.
            if (BypassLocalUserInfo)
            {
                errMsg = "";
                if (string.IsNullOrEmpty(cache.RegionCode))
                    return false;
                bool login = hhzx_login(ref cache, cache.hhbz, out errMsg, false, "1", "", "");
                if (!login)
                {
                    return false;
                }
            }
            // When uploads are closed, no request is made and the result is false with an empty
            // message.
            if (close_upload)
            {
                errMsg = "";
                return false;
            }
            string dqbm = cache.RegionCode == null ? "" : cache.RegionCode;
            if (dqbm == "1399" || otherPro.test1399)
            {
                errMsg = "";
                return false;
            }
            try
            {
                // For an agent login the session is looked up by the agent company's tax number
                // rather than the company's own.
                string replaceQysh = (cache.daili) ? cache.AgentCompanyTaxNo : cache.qysh;
                string daili_qysh = "";
                if (cache.daili) daili_qysh = cache.daili_qysh;
                string dl_qysh = cache.AgentCompanyTaxNo;
                bool daili = cache.daili;
                if (daili)
                {
                    LogHelper.Log("token_admin", "代理企业税号=>" + daili_qysh);
                    LogHelper.Log("token_admin", "登录企业税号=>" + dl_qysh);
                }
                else
                    LogHelper.Log("token_admin", "登录企业税号=>" + replaceQysh);
                // The service is asked for the session stored under replaceQysh, acting on behalf
                // of id.
                string systemGuid = "{\"qysh\":\"" + id + "\",\"replaceQysh\":\"" + replaceQysh + "\",\"qqly\":\"JCFW\"}";
                // The cache is cleared before the request, so any failure after this point leaves
                // the caller holding null.
                cache = null;
                string str_ba;
                string text_host = upLoadInfo.urlbase_cookie;
                if (upLoadInfo.wg_httpToken(new upLoadInfo.wg_jiami(upLoadInfo.wg_jiami_cookie), out errMsg, "/user/enterpriseInfoOpen/queryCookie", "POST", systemGuid, out str_ba, true, text_host))
                {
                    if (string.IsNullOrEmpty(str_ba))
                    {
                        errMsg = "网络发送数据失败";
                        return false;
                    }
                    JObject jObject = JObject.Parse(str_ba);
                    // The call only counts as a success when the service answers with code "200";
                    // any other code takes its msg as the error.
                    bool valid = jObject["code"] != null && jObject["code"].ToString() == "200";
                    if (valid)
                    {
                        JObject jObject2 = JObject.Parse(jObject["data"].ToString());
                        string cookie_str = "";
                        // The cookie JSON is taken out and nulled so the LoginCache
                        // deserialization skips it; the collection is rebuilt from cookie_str
                        // below.
                        if (jObject2.GetValue("kxtxcatch").HasValues && jObject2["kxtxcatch"]["Cookie"] != null)
                        {
                            cookie_str = jObject2["kxtxcatch"]["Cookie"].ToString();
                            jObject2["kxtxcatch"]["Cookie"] = null;
                        }
                        cache = JsonConvert.DeserializeObject<LoginCache>(JsonConvert.SerializeObject(jObject2));
                        //判断代理是否相等
                        if (daili)
                        {
                            // The stored record is thrown away when it names a different proxied
                            // company than the one asked for; an empty daili_qysh on the server is
                            // accepted.
                            if (!string.IsNullOrEmpty(cache.daili_qysh) && cache.daili_qysh != daili_qysh)
                            {
                                LogHelper.Log("token_admin", "要查询的代理税号=>" + daili_qysh + "不等于实际代理的税号" + cache.daili_qysh + "查询无效");
                                cache = null;
                                return false;
                            }
                        }
                        // A region code held locally takes priority over the server's, and the
                        // result is then normalized, e.g. "440300" becomes "4403".
                        if (!string.IsNullOrEmpty(dqbm) && dqbm != "")
                            cache.RegionCode = dqbm;

                        cache.RegionCode = dqbm_gl(cache.RegionCode);
                        // A record without a password is treated as not found.
                        if (string.IsNullOrEmpty(cache.pwd))
                        {
                            cache = null;
                            return false;
                        }
                        // These flags are cleared so that a later SetLoginCookie on this fetched
                        // copy does not upload it again unless a new login sets them.
                        cache.new_login_dzswj = false;
                        cache.new_login_qd = false;

                        if (!string.IsNullOrEmpty(cookie_str))
                        {
                            cache.kxtxcatch.Cookie = new CookieCollection();
                            List<Cookie> list = JsonConvert.DeserializeObject<List<Cookie>>(cookie_str);
                            foreach (Cookie item in list)
                            {
                                string value = item.Value;
                                // Values over 4095 characters are kept as empty strings under the
                                // same name, so the cookie name survives.
                                if (value.Length > 4095)
                                {
                                    value = "";
                                }
                                // A repeated cookie name keeps a single entry holding the last
                                // value seen.
                                if (cache.kxtxcatch.Cookie[item.Name] == null)
                                    cache.kxtxcatch.Cookie.Add(new Cookie
                                    {
                                        Name = item.Name,
                                        Value = value,
                                        Domain = item.Domain
                                    });
                                else
                                    cache.kxtxcatch.Cookie[item.Name].Value = value;
                            }
                        }

                        // The access token is mirrored into a "token" cookie, which the vaild_*
                        // methods later compare and record.
                        if (!string.IsNullOrEmpty(cache.kxtxcatch.access_token))
                        {
                            if (cache.kxtxcatch.Cookie["token"] == null)
                                cache.kxtxcatch.Cookie.Add(new Cookie
                                {
                                    Name = "token",
                                    Value = cache.kxtxcatch.access_token,
                                    Domain = ".chinatax.gov.cn"
                                });
                            else
                                cache.kxtxcatch.Cookie["token"].Value = cache.kxtxcatch.access_token;
                        }
                        if (cache != null)
                        {
                            // The record must belong to the tax number that was asked for (the
                            // agent's number for agent logins); otherwise it is discarded.
                            if (replaceQysh != cache.qysh)
                            {
                                LogHelper.Log(LogFileName, "请求的=>" + replaceQysh + "线上的=>" + cache.qysh);
                                valid = false;
                                cache = null;
                            }
                        }
                        if (cache != null)
                        {
                            if (string.IsNullOrEmpty(cache.account))
                            {
                                LogHelper.Log(LogFileName, cache.qysh + " account为空");
                                valid = false;
                                cache = null;
                            }
                        }
                        if (cache != null)
                        {
                            if (string.IsNullOrEmpty(cache.type))
                            {
                                LogHelper.Log(LogFileName, cache.qysh + " type为空");
                                valid = false;
                                cache = null;
                            }
                        }
                        if (cache != null)
                        {
                            if (string.IsNullOrEmpty(cache.RegionCode))
                            {
                                LogHelper.Log(LogFileName, cache.qysh + " dqbm为空");
                                valid = false;
                                cache = null;
                            }
                            else
                            {
                                // Region settings are applied before the 1399 check, so that check
                                // sees the final code.
                                ApplyRegionSettings(cache.RegionCode, ref cache);

                                if (cache.RegionCode == "1399")
                                {
                                    errMsg = "";
                                    cache = null;
                                    return false;
                                }

                                // Saved cookie values are cleared whenever the tax number they
                                // were captured for differs from this record's.
                                if (cache.qysh != cache.etax_cookie_qysh)
                                    cache.etax_cookie_value = "";

                                if (cache.qysh != cache.SZZHCache.qysh)
                                    cache.SZZHCache.etax_cookie_value = "";

                                if (cache.qysh != cache.SzcSzzhCache.qysh)
                                    cache.SzcSzzhCache.etax_cookie_value = "";
                            }
                        }
                    }
                    else
                    {
                        errMsg = jObject["msg"].ToString();
                    }
                    // valid only stays true when cache is still set, because every discard step
                    // above clears both.
                    if (valid)
                    {
                        // Replace strips every newline, not only the trailing one, so "ab\ncd\n"
                        // becomes "abcd".
                        if (cache.kxtxcatch.privkey_datagram.EndsWith("\n"))
                        {
                            cache.kxtxcatch.privkey_datagram = cache.kxtxcatch.privkey_datagram.Replace("\n", "");
                        }

                        cache.mmjybs = "1";
                    }
                    return valid;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any exception is reported to the service with status "500", and the caller gets
                // a null cache.
                errMsg = ex.Message;
                LogHelper.Log("token_admin", "Exception=>" + ex.ToString());
                upLoadInfo.upload_htxx(upLoadInfo.urlbase_cookie + "/user/enterpriseInfoOpen/queryCookie", DateTime.Now, false, errMsg, DateTime.Now, "500", "", "");
                cache = null;
                return false;
            }
        }
        /// <summary>
        /// Reports success without sending anything when uploads are off, when the region is
        /// excluded, or when no new login happened and delete is false.
        /// </summary>
        private static bool SetLoginCookie(LoginCache cache, out string errMsg, bool delete = false)
        {
            if (close_upload)
            {
                errMsg = "";
                return true;
            }
            if (cache.RegionCode == "1399" || otherPro.test1399)
            {
                errMsg = "";
                return true;
            }
            try
            {
                // When the agent number equals the proxied number, both are cleared and the record
                // is saved as a plain login; otherwise it is stored under the agent number.
                if (cache.daili)
                {
                    if (cache.AgentCompanyTaxNo == cache.daili_qysh)
                    {
                        cache.AgentCompanyTaxNo = "";
                        cache.daili_qysh = "";
                    }
                    else
                        cache.qysh = cache.AgentCompanyTaxNo;
                }
                if ((cache.new_login_dzswj || cache.new_login_qd) || delete)
                {
                    // The flags are reset before sending, so the object passed in no longer asks
                    // for an upload even if the request fails.
                    cache.new_login_dzswj = (cache.new_login_qd = false);
                    if (delete)
                    {
                        // A delete uploads a blank record that keeps only the identifying fields:
                        // tax number, account, type and region.
                        LoginCache loginCache = new LoginCache();
                        loginCache.qysh = cache.qysh;
                        loginCache.account = cache.account;
                        loginCache.type = cache.type;
                        loginCache.RegionCode = cache.RegionCode;
                        cache = loginCache;
                    }
                    cache.kx_un_token = "";
                    // Cookies from the first TGC entry are merged in, overwriting values with the
                    // same name.
                    List<ETaxLogin.TGC> tGC_dzswjTgc = ETaxLogin.getTGC_dzswjTgc(cache.DZSWJ_TGC);
                    if (tGC_dzswjTgc.Count > 0)
                    {
                        foreach (Cookie cookie in tGC_dzswjTgc[0].cookies)
                        {
                            if (cache.kxtxcatch.Cookie[cookie.Name] == null)
                                cache.kxtxcatch.Cookie.Add(cookie);
                            else
                                cache.kxtxcatch.Cookie[cookie.Name].Value = cookie.Value;
                        }
                    }
                    // These two named cookies are always removed before the session is saved.
                    cache.kxtxcatch.Cookie = cookie_del(cache.kxtxcatch.Cookie, ETaxLogin._8VPXu9fob6i3O);
                    cache.kxtxcatch.Cookie = cookie_del(cache.kxtxcatch.Cookie, ETaxLogin._88VPXu9fob6i3P);
                    if (cache.daili)
                    {
                        // Agent sessions are also saved through SaveLoginCache before the upload.
                        SaveLoginCache(cache, false, true);
                    }
                    // The cache is serialized twice, so tempCookie carries the JSON as a quoted
                    // string: {"a":1} becomes "{\"a\":1}".
                    string tempCookie = JsonConvert.SerializeObject(JsonConvert.SerializeObject(cache));
                    string systemGuid = "{\"tempCookie\":" + tempCookie + ",\"qysh\":\"" + cache.id + "\",\"replaceQysh\":\"" + cache.qysh + "\",\"qqly\":\"JCFW\"}";
                    string str_ba;
                    string text_host = upLoadInfo.urlbase_cookie;
                    if (upLoadInfo.wg_httpToken(new upLoadInfo.wg_jiami(upLoadInfo.wg_jiami_cookie), out errMsg, "/user/enterpriseInfoOpen/saveCookie", "POST", systemGuid, out str_ba, true, text_host))
                    {
                        if (string.IsNullOrEmpty(str_ba))
                        {
                            errMsg = "网络发送数据失败";
                            return false;
                        }
                        JObject jObject = JObject.Parse(str_ba);
                        bool saved = jObject["code"] != null && jObject["code"].ToString() == "200";
                        if (!saved)
                        {
                            errMsg = jObject["msg"].ToString();
                        }
                        return saved;
                    }
                    return false;
                }
                errMsg = "";
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                LogHelper.Log(LogFileName, "上传cookie失败: " + ex.ToString());
                upLoadInfo.upload_htxx(upLoadInfo.urlbase_cookie + "/user/enterpriseInfoOpen/saveCookie", DateTime.Now, false, errMsg, DateTime.Now, "500", "", "");
                return false;
            }
        }

        /// <summary>
        /// Asks the service which tax number is currently logged in with this account and type;
        /// qysh stays empty on failure.
        /// </summary>
        public static bool queryLoggedQysh(LoginCache cache, out string qysh, out string errMsg)
        {
            qysh = "";
            try
            {
                string systemGuid = "{\"xdzswj_dlzh\":\"" + cache.account + "\",\"type\":\"" + cache.type + "\",\"qqly\":\"JCFW\"}";
                string str_ba;
                string text_host = upLoadInfo.urlbase_cookie;
                // Region 1399 is sent to a separate host instead of the usual cookie base URL.
                if (cache.RegionCode == "1399") text_host = "http://192.168.12.76:10010/gateway2";
                if (upLoadInfo.wg_httpToken(new upLoadInfo.wg_jiami(upLoadInfo.wg_jiami_cookie), out errMsg, "/user/enterpriseInfoOpen/queryLoggedQysh", "POST", systemGuid, out str_ba, true, text_host))
                {
                    if (string.IsNullOrEmpty(str_ba))
                    {
                        errMsg = "网络发送数据失败";
                        return false;
                    }
                    JObject jObject = JObject.Parse(str_ba);
                    bool found = jObject["code"] != null && jObject["code"].ToString() == "200";
                    if (found)
                    {
                        qysh = jObject["data"].ToString();
                    }
                    else
                    {
                        errMsg = jObject["msg"].ToString();
                    }
                    return found;
                }
                return false;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                LogHelper.Log("token_admin", "Exception=>" + ex.ToString());
                upLoadInfo.upload_htxx(upLoadInfo.urlbase_cookie + "/user/enterpriseInfoOpen/queryLoggedQysh", DateTime.Now, false, errMsg, DateTime.Now, "500", "", "");
                return false;
            }
        }

        /// <summary>
        /// Any non-empty token is logged as a fixed mask, so the logs show only whether a token is
        /// present.
        /// </summary>
        private static string MaskToken(string value)
        {
            return string.IsNullOrEmpty(value) ? "" : "******";
        }

        private static string log_qyxx(LoginCache qyxx)
        {
            string text = "";
            text += "\r\n >>>>>>> qyxx >>>>>>>>>";
            text = text + "\r\n qysh=>" + qyxx.qysh + " account=>" + qyxx.account + " type=>" + qyxx.type;
            text = text + "\r\n access_token=>" + MaskToken(qyxx.kxtxcatch.access_token);
            text = text + "\r\n CHECK_TOKEN=>" + MaskToken(qyxx.qdcatch.CHECK_TOKEN);
            text = text + "\r\n dzfp_ssotoken=>" + MaskToken(qyxx.qdcatch.dzfp_ssotoken);
            text += "\r\n >>>>>>>>>>>>>>>>>>>>>";
            return text;
        }

        /// <summary>
        /// With dlfs "1" the server copy is checked straight away; with "2" it is only checked when
        /// its tokens differ from the local ones, since unchanged tokens would give the same
        /// result. Any other dlfs returns false.
        /// </summary>
        public static bool Get_xs_vaild_Qyxx(string id, ref LoginCache qyxx, string dlfs)
        {
            LoginCache qyxx_xs = GetQyxx(id, qyxx, "2");
            LogHelper.Log(LogFileName, "2=>" + ((qyxx_xs == null) ? "null" : log_qyxx(qyxx_xs)));
            if (qyxx_xs == null)
                return false;
            switch (dlfs)
            {
                case "1":
                    if (Login_vaild(qyxx_xs, dlfs))
                    {
                        qyxx = qyxx_xs;
                        return true;
                    }
                    break;
                case "2":
                    if (qyxx_xs.qdcatch.CHECK_TOKEN != qyxx.qdcatch.CHECK_TOKEN || qyxx_xs.qdcatch.dzfp_ssotoken != qyxx.qdcatch.dzfp_ssotoken)
                    {
                        if (Login_vaild(qyxx_xs, dlfs))
                        {
                            qyxx = qyxx_xs;
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }
        /// <summary>
        /// Takes the server copy only if it passes Login_vaild_kx; on failure its token is stored
        /// in the caller's kx_un_token.
        /// </summary>
        public static bool vaild_xs_kx_Qyxx(string id, ref LoginCache qyxx)
        {
            LogHelper.Log(LogFileName, log_qyxx(qyxx));
            LoginCache qyxx_xs = GetQyxx(id, qyxx, "2");
            if (qyxx_xs == null)
                return false;
            else
            {
                if (Login_vaild_kx(qyxx_xs, true))
                {
                    qyxx = qyxx_xs;
                    return true;
                }
                else
                {
                    if (qyxx_xs.kxtxcatch.Cookie["token"] != null)
                        qyxx.kx_un_token = qyxx_xs.kxtxcatch.Cookie["token"].Value; //使用token检测，碰到失败的token
                    return false;
                }
            }
        }

        /// <summary>
        /// Skips the check when the server copy has no access token or token cookie, or when its
        /// token equals one already known to have failed.
        /// </summary>
        public static bool vaild_xs_kx_Qyxx_check_untoken(string id, ref LoginCache qyxx)
        {
            LogHelper.Log(LogFileName, log_qyxx(qyxx));
            LoginCache qyxx_xs = GetQyxx(id, qyxx, "2");
            if (qyxx_xs == null)
                return false;
            else
            {
                //比较token是否一致
                if (!string.IsNullOrEmpty(qyxx_xs.kxtxcatch.access_token) && qyxx_xs.kxtxcatch.Cookie["token"] != null)
                {
                    if (qyxx.kx_un_token == qyxx_xs.kxtxcatch.Cookie["token"].Value) return false;
                }
                else
                    return false;

                if (Login_vaild_kx(qyxx_xs, true))
                {
                    qyxx = qyxx_xs;
                    return true;
                }
                else
                {
                    // The token cookie was confirmed non-null above, so this read cannot hit a
                    // missing entry.
                    qyxx.kx_un_token = qyxx_xs.kxtxcatch.Cookie["token"].Value; //使用token检测，碰到失败的token
                    return false;
                }
            }
        }
        /// <summary>
        /// Same check as vaild_xs_kx_Qyxx_check_untoken, but a failed token is also saved with
        /// SaveLoginCache so it persists.
        /// </summary>
        public static bool vaild_kx_and_newdzswj(string id, LoginCache qyxx)
        {
            LogHelper.Log(LogFileName, log_qyxx(qyxx));
            LoginCache qyxx_xs = GetQyxx(id, qyxx, "2");
            if (qyxx_xs == null)
            {
                LogHelper.Log(LogFileName, "没有拿到线上信息,return");
                return false;
            }
            else
            {
                LogHelper.Log(LogFileName, "拿到线上信息=>" + log_qyxx(qyxx_xs));
                if (qyxx_xs.kxtxcatch.Cookie["token"] == null) return false;
                //比较token是否一致
                if (qyxx.kx_un_token == qyxx_xs.kxtxcatch.Cookie["token"].Value)
                    return false;

                if (Login_vaild_kx(qyxx_xs, true))
                {
                    qyxx = qyxx_xs;
                    return true;
                }
                else
                {
                    if (qyxx_xs.kxtxcatch.Cookie != null && qyxx_xs.kxtxcatch.Cookie["token"] != null)
                    {
                        qyxx.kx_un_token = qyxx_xs.kxtxcatch.Cookie["token"].Value;
                        SaveLoginCache(qyxx, false, false);
                    }
                    return false;
                }
            }
        }
        /// <summary>
        /// outCode starts as "40000", takes whatever Login_vaild_kx reports, and becomes "10000"
        /// when a session is returned.
        /// </summary>
        public static bool GetQyxx_local_first_kxyx(string id, out string outCode, ref LoginCache qyxx)
        {
            outCode = "40000";
            LogHelper.Log(LogFileName, "GetQyxx_local_first");
            LoginCache qyxx_bd = GetQyxx(id, qyxx, "1");
            if (qyxx_bd != null)
            {
                LogHelper.Log(LogFileName, "本地信息=>" + log_qyxx(qyxx_bd));
                if (!Login_vaild_kx(qyxx_bd, out outCode, true))
                    qyxx_bd = null;
            }
            else
                LogHelper.Log(LogFileName, "未获取到本地信息");

            // A local copy that failed validation, or one with an empty account, falls back to the
            // server copy.
            if (qyxx_bd == null || qyxx_bd.account == "")
            {
                qyxx_bd = GetQyxx(id, qyxx, "2");
                if (qyxx_bd != null)
                {
                    LogHelper.Log(LogFileName, "线上信息=>" + log_qyxx(qyxx_bd));
                    // A server copy that passes validation is saved through SaveLoginCache so the
                    // next call finds it locally.
                    if (!Login_vaild_kx(qyxx_bd, out outCode, true))//会登录结果缓存信息
                        qyxx_bd = null;
                    else
                        SaveLoginCache(qyxx_bd, false, true);//缓存在数据库并缓存在本地
                }
                else
                    LogHelper.Log(LogFileName, "未获取到线上信息");
            }

            if (qyxx_bd != null)
            {
                qyxx = qyxx_bd;
            }
            if (qyxx_bd != null)
                outCode = "10000";
            return (qyxx_bd != null);
        }
        /// <summary>
        /// Unlike the kxyx variant, neither copy is validated here; the local copy is used when it
        /// has an account, otherwise the server copy.
        /// </summary>
        public static bool GetQyxx_local_first(string id, ref LoginCache qyxx)
        {
            LogHelper.Log(LogFileName, "GetQyxx_local_first");
            LoginCache qyxx_bd = GetQyxx(id, qyxx, "1");
            if (qyxx_bd != null) LogHelper.Log(LogFileName, "本地信息=>" + log_qyxx(qyxx_bd));
            if (qyxx_bd == null || qyxx_bd.account == "")
            {
                qyxx_bd = GetQyxx(id, qyxx, "2");
                if (qyxx_bd != null)
                {
                    LogHelper.Log(LogFileName, "线上信息=>" + log_qyxx(qyxx_bd));
                    SaveLoginCache(qyxx_bd, false, true);//缓存在数据库并缓存在本地
                }
            }
            if (qyxx_bd != null)
            {
                qyxx = qyxx_bd;
            }
            return (qyxx_bd != null);
        }

        /// <summary>
        /// type reports where the result came from: "1" for the local copy, "2" for the server.
        /// </summary>
        public static bool GetQyxx_local_first(string id, ref LoginCache qyxx, ref string type)
        {
            LogHelper.Log(LogFileName, "GetQyxx_local_first");
            LoginCache qyxx_bd = GetQyxx(id, qyxx, "1");
            type = "1";
            if (qyxx_bd != null) LogHelper.Log(LogFileName, "本地信息=>" + log_qyxx(qyxx_bd));
            if (qyxx_bd == null || qyxx_bd.account == "")
            {
                qyxx_bd = GetQyxx(id, qyxx, "2");
                type = "2";
                if (qyxx_bd != null)
                {
                    LogHelper.Log(LogFileName, "线上信息=>" + log_qyxx(qyxx_bd));
                    SaveLoginCache(qyxx_bd, false, true);//缓存在数据库并缓存在本地
                }
            }
            if (qyxx_bd != null)
            {
                qyxx = qyxx_bd;
            }
            return (qyxx_bd != null);
        }

        /// <summary>
        /// Server copy first, local copy as the fallback; it is used only when its account and
        /// password match the caller's.
        /// </summary>
        public static bool GetQyxx_acnt_pwd(string id, ref LoginCache qyxx)
        {
            LoginCache qyxx_xs = GetQyxx(id, qyxx, "2");
            if (qyxx_xs == null)
            {
                qyxx_xs = GetQyxx(id, qyxx, "1");
                LogHelper.Log(LogFileName, "获取到本地信息");
                LogHelper.Log(LogFileName, (qyxx_xs == null) ? "null" : log_qyxx(qyxx_xs));
            }
            else
            {
                LogHelper.Log(LogFileName, "获取到线上信息");
                LogHelper.Log(LogFileName, log_qyxx(qyxx_xs));
            }
            bool flag = qyxx_xs != null && qyxx.account == qyxx_xs.account && qyxx.pwd == qyxx_xs.pwd;
            if (flag) qyxx = qyxx_xs;
            LogHelper.Log(LogFileName, "最终信息=>" + flag.ToString());
            LogHelper.Log(LogFileName, log_qyxx(qyxx));
            return flag;
        }
        /// <summary>
        /// getType "1" reads logDic under lock_GetQyxx and returns null when id is absent; "2"
        /// fetches from the server; any other value returns qyxx unchanged.
        /// </summary>
        public static LoginCache GetQyxx(string id, LoginCache qyxx, string getType)
        {
            string outMsg;
            switch (getType)
            {
                case "1":
                    {
                        local_llq_xx_load();
                        lock (lock_GetQyxx)
                        {
                            if (logDic.Keys.Contains(id))
                            {
                                KeyValuePair<string, LoginCache> keyValuePair = logDic.FirstOrDefault(x => x.Key == id);
                                return keyValuePair.Value;
                            }
                        }
                        return null;
                    }
                case "2":
                    // qyxx is a local copy here, so the caller's object is not replaced; the
                    // result is null when GetLoginCookie fails.
                    if (!GetLoginCookie(id, ref qyxx, out outMsg))
                        return null;
                    return qyxx;
                default:
                    return qyxx;
            }
        }

        /// <summary>
        /// The test flag forces "1399". Codes of up to 3 characters pass through unchanged ("131"
        /// stays "131"). Five listed prefixes keep 4 digits ("440300" becomes "4403"), and all
        /// others keep 2 ("440100" becomes "44").
        /// </summary>
        public static string dqbm_gl(string dqbm)
        {
            if (otherPro.test1399) return "1399";
            if (dqbm == null || dqbm.Length <= 3)
                return dqbm;
            else if (dqbm == "1399")
                return dqbm;
            else
            {//额外需管理的地区编码
                string t02 = dqbm.Substring(0, 2);
                string t04 = dqbm.Substring(0, 4);
                switch (t04)
                {
                    case "2102":
                    case "4403":
                    case "3502":
                    case "3302":
                    case "3702":
                        return t04;
                    default:
                        break;
                }
                return t02;
            }
        }

        /// <summary>
        /// The code is normalized first, so "13" and "131" share one entry. Codes not listed are
        /// looked up in otherPro.kxdqbm_config under dppt_client_id, and an empty string is
        /// returned when none is found.
        /// </summary>
        private static string qd_X_APP_CLIENTID(string dqbm)
        {
            dqbm = dqbm_gl(dqbm);
            switch (dqbm)
            {
                case "1399":
                    return "YOUR_CLIENT_ID_1399";
                case "13":
                case "131":
                    return "YOUR_CLIENT_ID_13";
                case "12":
                    return "YOUR_CLIENT_ID_12";
                case "32":
                    return "YOUR_CLIENT_ID_32";
                case "11":
                    return "YOUR_CLIENT_ID_11";
                case "23":
                    return "YOUR_CLIENT_ID_23";
                case "54":
                    return "YOUR_CLIENT_ID_54";
                default:
                    var jo = otherPro.kxdqbm_config();
                    if (jo[dqbm] != null)
                    {
                        return jo[dqbm]["dppt_client_id"].ToString();
                    }
                    return "";
            }
        }
    }
}
