/*
 * Resolves per-region portal settings into a LoginCache, then runs the login, SMS-code, logout,
 * session-check, cookie-share and relation-list operations on that record. Every public entry
 * point follows the same path: reload the cached LoginCache for the account, run
 * ApplyRegionSettings so hosts and client ids are filled in, call a lower-level overload of the
 * same operation, and translate its result into a string outCode, a message and raw outData.
 * Callers must read outCode and not only the Boolean, because some paths return false on a normal
 * step (an SMS sent) or true with a non-success code. Unexpected exceptions are logged and
 * reported as 49000, or as 49099 in two methods when the message mentions a host.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.InternalInterface.QDPT
{
    public partial class QDPTIterface
    {
        /// <summary>
        /// Fills the host, client id, cookie name and redirect fields of qyxx for region code dqbm.
        /// It returns false only when dqbm matches neither a built-in case nor an entry in the
        /// configuration from otherPro.kxdqbm_config. qyxx is passed by ref so the caller sees the
        /// updated record. Fields that a case does not set keep their previous values.
        /// </summary>
        public static Boolean ApplyRegionSettings(String dqbm, ref LoginCache qyxx)
        {
            // RegionCode is rewritten through dqbm_gl first, while the switch keys on the dqbm
            // argument as passed. Callers hand in qyxx.RegionCode, which is read before this
            // assignment, so the match uses the value from before the mapping.
            qyxx.RegionCode = dqbm_gl(qyxx.RegionCode);
            // Stays true for every built-in case; only the default branch can clear it.
            Boolean flag = true;
            switch (dqbm)
            {
                case "1399"://河北测试
                    {
                        qyxx.RegionName = "hebei";
                        qyxx.X_APP_CLIENTID = "HEBEI_TEST_ETAX_CLIENT_ID";
                        qyxx.redirect_uri = "https://etax.hebei.chinatax.gov.cn:19000/login-web/api/third/sso/login/redirect?qd=KEXIN&channelId=web&goto=30010666&response_type=code&state=test";
                        qyxx.tpass = "tpass99";
                        qyxx.dppt = "dppt99";
                        qyxx.etax_cookie_name = "tpass_HEBEI_TEST_ETAX_COOKIE_ID";
                        qyxx.etax_host = "etax99." + qyxx.RegionName + ".chinatax.gov.cn:5100";

                        qyxx.etax_old_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn:19000";
                        qyxx.SZZHCache.client_id = "HEBEI_TEST_SZZH_CLIENT_ID";
                        qyxx.SZZHCache.etax_cookie_name = "tpass_" + qyxx.SZZHCache.client_id;
                        // SzcSzzhCache copies the SZZH client id instead of having its own, so in
                        // this region both caches share one id and one cookie name.
                        qyxx.SzcSzzhCache.client_id = qyxx.SZZHCache.client_id;
                        qyxx.SzcSzzhCache.redirect_uri = "/szc/szzh/sbss/ssmx/tpass/code";
                        qyxx.SzcSzzhCache.etax_cookie_name = "tpass_" + qyxx.SzcSzzhCache.client_id;
                        qyxx.ZNHDCache.client_id = "HEBEI_TEST_ZNHD_CLIENT_ID";
                        qyxx.ZNHDCache.szzh_host = "znhd99." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        break;
                    }
                case "13": //河北
                    {
                        qyxx.RegionName = "hebei";
                        qyxx.X_APP_CLIENTID = "HEBEI_ETAX_CLIENT_ID";//client_id
                        qyxx.redirect_uri = "https://etax.hebei.chinatax.gov.cn";
                        qyxx.etax_cookie_name = "tpass_HEBEI_ETAX_COOKIE_ID";
                        qyxx.etax_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        qyxx.etax_old_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn";
                        qyxx.SZZHCache.client_id = "HEBEI_SZZH_CLIENT_ID";
                        qyxx.SZZHCache.etax_cookie_name = "tpass_" + qyxx.SZZHCache.client_id;
                        // Here the SzcSzzh values are written as literals instead of being copied
                        // from SZZHCache, so an edit to the SZZH id above must be repeated on
                        // these lines.
                        qyxx.SzcSzzhCache.client_id = "HEBEI_SZZH_CLIENT_ID";
                        qyxx.SzcSzzhCache.redirect_uri = "/szc/szzh/sbss/ssmx/tpass/code";
                        qyxx.SzcSzzhCache.etax_cookie_name = "tpass_HEBEI_SZZH_CLIENT_ID";
                        qyxx.ZNHDCache.client_id = "HEBEI_ZNHD_CLIENT_ID";
                        qyxx.ZNHDCache.szzh_host = "znhd." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        break;
                    }
                case "12"://天津
                    {
                        qyxx.RegionName = "tianjin";
                        qyxx.X_APP_CLIENTID = "TIANJIN_ETAX_CLIENT_ID";
                        qyxx.redirect_uri = "https://etax." + qyxx.RegionName + ".chinatax.gov.cn/outsider/sso/mainPage.do";
                        qyxx.etax_cookie_name = "tpass_TIANJIN_ETAX_COOKIE_ID";
                        qyxx.etax_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        qyxx.etax_old_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn";
                        qyxx.SZZHCache.client_id = "TIANJIN_SZZH_CLIENT_ID";
                        qyxx.SZZHCache.etax_cookie_name = "tpass_" + qyxx.SZZHCache.client_id;
                        qyxx.SzcSzzhCache.client_id = "TIANJIN_SZZH_CLIENT_ID";
                        qyxx.SzcSzzhCache.redirect_uri = "/szc/szzh/sbss/ssmx/tpass/code";
                        qyxx.SzcSzzhCache.etax_cookie_name = "tpass_TIANJIN_SZZH_CLIENT_ID";
                        qyxx.ZNHDCache.client_id = "TIANJIN_ZNHD_CLIENT_ID";
                        qyxx.ZNHDCache.szzh_host = "znhd." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        break;
                    }
                case "32": //江苏
                    {
                        qyxx.RegionName = "jiangsu";
                        qyxx.X_APP_CLIENTID = "JIANGSU_ETAX_CLIENT_ID";
                        qyxx.redirect_uri = "https://etax." + qyxx.RegionName + ".chinatax.gov.cn/sso/kxLogin/authorize";
                        qyxx.etax_cookie_name = "tpass_JIANGSU_ETAX_COOKIE_ID";
                        qyxx.etax_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        qyxx.etax_old_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn";
                        qyxx.SZZHCache.client_id = "JIANGSU_SZZH_CLIENT_ID";
                        qyxx.SZZHCache.etax_cookie_name = "tpass_" + qyxx.SZZHCache.client_id;
                        qyxx.SzcSzzhCache.client_id = qyxx.SZZHCache.client_id;
                        qyxx.SzcSzzhCache.redirect_uri = "/szc/szzh/sbss/ssmx/tpass/code";
                        qyxx.SzcSzzhCache.etax_cookie_name = qyxx.SZZHCache.etax_cookie_name;
                        qyxx.ZNHDCache.client_id = "JIANGSU_ZNHD_CLIENT_ID";
                        qyxx.ZNHDCache.szzh_host = "znhd." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        break;
                    }



                case "11"://北京
                    {
                        qyxx.RegionName = "beijing";
                        qyxx.X_APP_CLIENTID = "BEIJING_ETAX_CLIENT_ID";
                        qyxx.redirect_uri = "https://etax." + qyxx.RegionName + ".chinatax.gov.cn/kxsfrz-cjpt-web/tpass/tpassLogin.do";
                        qyxx.etax_cookie_name = "tpass_BEIJING_ETAX_COOKIE_ID";
                        qyxx.etax_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        qyxx.etax_old_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn";
                        qyxx.SZZHCache.client_id = "BEIJING_SZZH_CLIENT_ID";
                        qyxx.SZZHCache.etax_cookie_name = "tpass_" + qyxx.SZZHCache.client_id;
                        qyxx.SzcSzzhCache.client_id = "BEIJING_SZZH_CLIENT_ID";
                        qyxx.SzcSzzhCache.redirect_uri = "/szc/szzh/sbss/ssmx/tpass/code";
                        qyxx.SzcSzzhCache.etax_cookie_name = "tpass_BEIJING_SZZH_CLIENT_ID";
                        qyxx.ZNHDCache.client_id = "BEIJING_ZNHD_CLIENT_ID";
                        qyxx.ZNHDCache.szzh_host = "znhd." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        break;
                    }
                case "23"://黑龙江
                    {
                        qyxx.RegionName = "heilongjiang";
                        qyxx.X_APP_CLIENTID = "HEILONGJIANG_ETAX_CLIENT_ID";
                        // The redirect carries the client id as a query parameter, so
                        // X_APP_CLIENTID must be assigned before this line.
                        qyxx.redirect_uri = "https://etax." + qyxx.RegionName + ".chinatax.gov.cn/sys/xtgl/Cl/kxlogin?client_id=" + qyxx.X_APP_CLIENTID + "&response_type=code&state=test";
                        qyxx.etax_cookie_name = "tpass_HEILONGJIANG_ETAX_COOKIE_ID";
                        qyxx.etax_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        qyxx.etax_old_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn";
                        qyxx.SZZHCache.client_id = "HEILONGJIANG_SZZH_CLIENT_ID";
                        qyxx.SZZHCache.etax_cookie_name = "tpass_" + qyxx.SZZHCache.client_id;
                        qyxx.SzcSzzhCache.client_id = qyxx.SZZHCache.client_id;
                        qyxx.SzcSzzhCache.redirect_uri = "/szc/szzh/sbss/ssmx/tpass/code";
                        qyxx.SzcSzzhCache.etax_cookie_name = qyxx.SZZHCache.etax_cookie_name;
                        qyxx.ZNHDCache.client_id = "HEILONGJIANG_ZNHD_CLIENT_ID";
                        qyxx.ZNHDCache.szzh_host = "znhd." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        break;
                    }
                case "54"://西藏
                    {
                        qyxx.RegionName = "xizang";
                        qyxx.X_APP_CLIENTID = "XIZANG_ETAX_CLIENT_ID";
                        qyxx.redirect_uri = "https://etax." + qyxx.RegionName + ".chinatax.gov.cn:5100";
                        // The cookie name is built from the client id with the tpass_ prefix, the
                        // same rule the default branch uses.
                        qyxx.etax_cookie_name = "tpass_" + qyxx.X_APP_CLIENTID;
                        qyxx.etax_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn:5100";
                        qyxx.etax_old_host = "etax." + qyxx.RegionName + ".chinatax.gov.cn";
                        qyxx.SZZHCache.client_id = "XIZANG_SZZH_CLIENT_ID";
                        qyxx.SZZHCache.etax_cookie_name = "tpass_" + qyxx.SZZHCache.client_id;
                        qyxx.SzcSzzhCache.client_id = qyxx.SZZHCache.client_id;
                        qyxx.SzcSzzhCache.redirect_uri = "/szc/szzh/sbss/ssmx/tpass/code";
                        qyxx.SzcSzzhCache.etax_cookie_name = qyxx.SZZHCache.etax_cookie_name;
                        qyxx.ZNHDCache.client_id = "XIZANG_ZNHD_CLIENT_ID";
                        qyxx.ZNHDCache.szzh_host = "znhd." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                        break;
                    }

                // Unlike the other cases, this one leaves the etax hosts, cookie names and
                // sub-cache ids untouched, so they keep whatever the cache or an earlier call put
                // there. Login tests for RegionCode 131 to decide on its one-time re-login through
                // the Hebei extension.
                case "131"://河北
                    {
                        qyxx.RegionName = "hebei";
                        qyxx.X_APP_CLIENTID = "HEBEI_LOGIN_CLIENT_ID";
                        qyxx.redirect_uri = "https://etax.hebei.chinatax.gov.cn/login-web/api/redirect/common/login";
                        break;
                    }
                default:
                    {
                        // Codes without a built-in case are looked up by key in a JSON object.
                        // Each entry needs dqbm, etax_client_id, etax_host, etax_old_host,
                        // sbxx_client_id and znhd_client_id, because a missing key yields null and
                        // ToString then throws NullReferenceException, which the public methods
                        // here turn into 49000.
                        JObject cc = otherPro.kxdqbm_config();
                        if (cc[dqbm] != null)
                        {
                            qyxx.RegionName = cc[dqbm]["dqbm"].ToString();
                            qyxx.X_APP_CLIENTID = cc[dqbm]["etax_client_id"].ToString();
                            if (cc[dqbm]["redirect_uri"] != null && cc[dqbm]["redirect_uri"].ToString() != "")
                                qyxx.redirect_uri = "https://" + cc[dqbm]["redirect_uri"].ToString();
                            else
                                qyxx.redirect_uri = "https://" + cc[dqbm]["etax_host"].ToString();

                            qyxx.etax_cookie_name = "tpass_" + qyxx.X_APP_CLIENTID;
                            qyxx.etax_host = cc[dqbm]["etax_host"].ToString();
                            qyxx.etax_old_host = cc[dqbm]["etax_old_host"].ToString();
                            qyxx.SZZHCache.client_id = cc[dqbm]["sbxx_client_id"].ToString();
                            qyxx.SZZHCache.etax_cookie_name = "tpass_" + qyxx.SZZHCache.client_id;
                            qyxx.SzcSzzhCache.client_id = qyxx.SZZHCache.client_id;
                            qyxx.SzcSzzhCache.redirect_uri = "/szc/szzh/sbss/ssmx/tpass/code";
                            qyxx.SzcSzzhCache.etax_cookie_name = qyxx.SZZHCache.etax_cookie_name;
                            qyxx.ZNHDCache.client_id = cc[dqbm]["znhd_client_id"].ToString();
                            // The ZNHD host is always composed from RegionName, so the config's
                            // dqbm value must be the bare region label that appears inside the
                            // hostname.
                            qyxx.ZNHDCache.szzh_host = "znhd." + qyxx.RegionName + ".chinatax.gov.cn:8443";


                        }
                        else
                            flag = false;
                        break;
                    }

            }

            return flag;
        }
        /// <summary>
        /// Logs an account in and saves the resulting cache. With real false and dlfs 1 it first
        /// tries a cache-only shortcut. Otherwise, or when the shortcut misses, it validates the
        /// record and calls Login_real, retrying once through the Hebei extension for region 131.
        /// send_sms, kx_islogin and need_login_etax are passed straight to Login_real.
        /// </summary>
        public static bool Login(ref LoginCache qyxx, String dlfs, Boolean send_sms, out String outCode, out String errMsg, out String outData, Boolean real, bool kx_islogin = false, bool need_login_etax = false)
        {
            LogHelper.Log(LogFileName, "Login=>" + log_qyxx(qyxx));
            errMsg = "";
            outCode = "";
            outData = "";
            try
            {
                Boolean flag = false;
                if (!real)
                {
                    LoginCache qyxx_local = qyxx;


                    if (dlfs == "1")
                    {
                        // Agent accounts are cached under agent tax number + account + type, other
                        // accounts under id, and the same key is used again on the dlfs != 1 path.
                        // The shortcut succeeds only when the caller's password is non-empty,
                        // equals the cached one and the region codes agree, so a changed password
                        // or region always falls through to a real login.
                        if (GetQyxx_local_first_kxyx(qyxx.daili ? qyxx.AgentCompanyTaxNo + qyxx.account + qyxx.type : qyxx.id, out outCode, ref qyxx_local))
                        {
                            if (!(string.IsNullOrEmpty(qyxx.pwd)) && qyxx.pwd == qyxx_local.pwd && qyxx.RegionCode == qyxx_local.RegionCode)
                            {
                                outCode = "10000";
                                errMsg = "缓存登录成功";
                                return true;
                            }
                        }
                        // A throttling code from the cache lookup stops the call even when the
                        // lookup found nothing, before any network login is tried.
                        if (outCode == "49403")
                        {
                            errMsg = "访问频繁，请稍后再试";
                            return false;
                        }
                    }
                }
                if (dlfs != "1")
                {
                    // For every other dlfs a cached record is mandatory and is loaded into qyxx
                    // itself. A miss is reported as 49009, so the client must start again with a
                    // full login.
                    if (!GetQyxx_local_first_kxyx(qyxx.daili ? qyxx.AgentCompanyTaxNo + qyxx.account + qyxx.type : qyxx.id, out outCode, ref qyxx))
                    {
                        outCode = "49009";
                        errMsg = "登录失效需重新登录";
                        return false;
                    }
                    if (outCode == "49403")
                    {
                        errMsg = "访问频繁，请稍后再试";
                        return false;
                    }
                }
                // Must run before Login_real so the hosts and client ids it uses are filled in. It
                // also rewrites RegionCode through dqbm_gl, and that rewritten value is what the
                // 131 test below sees.
                if (!ApplyRegionSettings(qyxx.RegionCode, ref qyxx))
                {
                    outCode = "49005";
                    errMsg = "目前不支持该地区";
                    return false;
                }
                if (string.IsNullOrEmpty(qyxx.qysh))
                {
                    outCode = "49004";
                    errMsg = "企业税号不能为空";
                    return false;
                }
                if (string.IsNullOrEmpty(qyxx.account))
                {
                    outCode = "49004";
                    errMsg = "账号不能为空";
                    return false;
                }
                // Limits the extension re-login to once, so Login_real runs once or twice.
                Boolean re_login_flag = false;
                while (true)
                {
                    flag = Login_real(ref qyxx, dlfs, send_sms, out outCode, out errMsg, out outData, kx_islogin, need_login_etax);
                    // Leaves the loop on any code other than 49009, on the second pass, or for any
                    // region other than 131.
                    if (outCode != "49009" || re_login_flag || qyxx.RegionCode != "131")
                        break;

                    re_login_flag = true;
                    // Values go through JsonConvert.SerializeObject so that quotes or backslashes
                    // in the tax number, account or password are escaped and the request stays
                    // valid JSON. A non-10000 result returns flag from the failed first pass, with
                    // the extension's outCode, outData and errMsg.
                    outCode = FPDK.HeBeiETaxExt.Invoke("{\"func\":\"login_etax\",\"params\":{\"nsrsbh\":" + JsonConvert.SerializeObject(qyxx.qysh) + ",\"username\":" + JsonConvert.SerializeObject(qyxx.account) + ",\"password\":" + JsonConvert.SerializeObject(qyxx.pwd) + ",\"real\":\"true\"}}", out outData, out errMsg);
                    if (outCode != "10000")
                        return flag;

                    // Here outData must be JSON with a code member; a parse failure or a missing
                    // code throws and ends as 49000.
                    string code = JObject.Parse(outData)["code"].ToString();

                    // Code 0 reloads the record through GetQyxx and runs Login_real again.
                    // re_login_flag is already set, so that second pass always leaves the loop.
                    if (code == "0")
                    {
                        qyxx = GetQyxx(qyxx.id, qyxx, "1");
                        continue;
                    }
                    // Codes 3 and 4 get their own outCode. Any other code returns with the
                    // extension's outCode of 10000 and its errMsg.
                    if (code == "3")
                    {
                        outCode = "49014";
                        errMsg = "可信激活失败";
                    }
                    else if (code == "4")
                    {
                        outCode = "49013";
                        errMsg = "没有税务数字账户权限";
                    }
                    return flag;
                }
                // Success or pwderr is cached, and the second argument is true only when outCode
                // is already 49006. On other failures the cache is saved, with true, only when
                // acnt_pwd_error recognises outData.
                if (flag || outCode == "pwderr")
                {
                    SaveLoginCache(qyxx, outCode == "49006", false);

                }
                else
                {
                    if (acnt_pwd_error(outData))
                        SaveLoginCache(qyxx, true, false);
                }
                // pwderr is mapped in two steps. If Login_real returns false with pwderr, the
                // record is cached first, the code becomes 10000 here and then 49006 on the next
                // test. A true result with 10000 stays 10000.
                if (outCode == "pwderr")
                    outCode = "10000";
                if (!flag && outCode == "10000")
                    outCode = "49006";

                // Only enriches errMsg; any parse error is swallowed and the message from
                // Login_real stays.
                try
                {
                    if (outCode == "49006")
                    {
                        JObject cc = JObject.Parse(outData);
                        // When datagram holds an empty string its ToString is empty, and the
                        // top-level msg is used instead. A missing datagram throws and is
                        // swallowed below.
                        if (cc["datagram"].ToString() != "" && cc["datagram"]["msg"] != null)
                            errMsg = cc["datagram"]["msg"].ToString();
                        else
                            errMsg = cc["msg"].ToString();
                    }
                    else if (outCode == "30001")
                    {
                        // For 30001 the response uuid replaces errMsg unless get_using_APP returns
                        // true for this record, so the caller receives the uuid through errMsg.
                        if (!get_using_APP(qyxx))
                        {
                            JObject cc = JObject.Parse(outData);
                            errMsg = cc["datagram"]["uuid"].ToString();
                        }
                    }
                }
                catch
                {

                }
                return flag;
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                outCode = "49000";
                errMsg = ex.Message;
                return false;
            }


        }

        /// <summary>
        /// Requests an SMS code for a stored login. A successful send returns false with outCode
        /// 30002 and saves the cache with its third argument true, so callers must test outCode.
        /// True is returned only when a non-agent account already passes the online check and needs
        /// no code.
        /// </summary>
        public static Boolean sendSms(LoginCache qyxx, String dlfs, out String outCode, out String errMsg, out String outData)
        {
            LogHelper.Log(LogFileName, log_qyxx(qyxx));
            errMsg = "";
            outCode = "";
            outData = "";
            try
            {
                // Reloads the stored record with GetQyxx in mode 1; null means nothing is stored
                // for this id.
                qyxx = GetQyxx(qyxx.id, qyxx, "1");
                if (qyxx == null)
                {
                    LogHelper.Log(LogFileName, "49001");
                    outCode = "49001";
                    errMsg = "企业未登录";
                    return false;
                }
                LogHelper.Log(LogFileName, "1=>" + log_qyxx(qyxx));
                if (!qyxx.daili)
                {
                    // Non-agent accounts are first checked with vaild_kx_and_newdzswj under tax
                    // number + account + type, and a true result ends the call as a success
                    // without sending a code. Agent accounts always go on to the SMS request.
                    if (vaild_kx_and_newdzswj(qyxx.qysh + qyxx.account + qyxx.type, qyxx))
                    {
                        outCode = "10000";
                        errMsg = "使用线上登录成功";
                        return true;
                    }
                }
                if (!ApplyRegionSettings(qyxx.RegionCode, ref qyxx))
                {
                    outCode = "49005";
                    errMsg = "目前不支持该地区";
                    return false;
                }
                // qyxx is passed by ref, and the record as it stands after the call is what
                // SaveLoginCache stores for the SmsLogin step.
                if (sendSmsCodeByUuid(ref qyxx, out outCode, out outData))
                {
                    outCode = "30002";
                    errMsg = "验证码已发送";
                    SaveLoginCache(qyxx, false, true);
                    return false;
                }
                else
                {
                    try
                    {
                        // When the server answered with a code other than 1000, its msg is
                        // returned. A code of 1000, unparsable outData or a missing member falls
                        // through to the generic network failure.
                        JObject jobct = JObject.Parse(outData);
                        if (jobct["code"].ToString() != "1000")
                        {
                            outCode = "49002";
                            errMsg = jobct["msg"].ToString();
                            return false;
                        }
                    }
                    catch
                    {

                    }
                }
                outCode = "49002";
                errMsg = "底层网络请求失败";
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                outCode = "49000";
                errMsg = ex.Message;
                return false;
            }

        }
        /// <summary>
        /// Sets daili_qysh only for agent accounts; for any other record the call changes nothing.
        /// </summary>
        private static void daili_gaizheng(ref LoginCache qyxx, string daili_qysh)
        {
            if (qyxx.daili)
            {
                qyxx.daili_qysh = daili_qysh;
            }
        }
        /// <summary>
        /// Completes an SMS login with smsCode. Non-agent accounts that already pass the online
        /// check succeed at once. Otherwise the code is submitted; on success the SMS identifiers
        /// are cleared, and userinfo_only_local confirms that the session belongs to qysh and saves
        /// it. Its outCode and result become this method's.
        /// </summary>
        public static Boolean SmsLogin(LoginCache qyxx, String dlfs, out String outCode, out String errMsg, out String outData, String smsCode)
        {
            LogHelper.Log(LogFileName, log_qyxx(qyxx));
            errMsg = "";
            outCode = "";
            outData = "";
            try
            {
                qyxx = GetQyxx(qyxx.id, qyxx, "1");
                if (qyxx == null)
                {
                    LogHelper.Log(LogFileName, "49001");
                    outCode = "49001";
                    errMsg = "企业未登录";
                    return false;

                }
                if (!qyxx.daili)
                {
                    if (vaild_kx_and_newdzswj(qyxx.qysh + qyxx.account + qyxx.type, qyxx))
                    {
                        outCode = "10000";
                        errMsg = "使用线上登录成功";
                        return true;
                    }
                }
                // A missing smscode_id means no code was requested for the stored record, so
                // nothing is submitted and 30003 is returned.
                if (string.IsNullOrEmpty(qyxx.kxtxcatch.smscode_id))
                {
                    outCode = "30003";
                    errMsg = "短信验证码未发送";
                    return false;
                }
                if (!ApplyRegionSettings(qyxx.RegionCode, ref qyxx))
                {
                    outCode = "49005";
                    errMsg = "目前不支持该地区";
                    return false;
                }
                Boolean flag = false;
                if (qyxx.daili)
                {
                    // The agent path can return true with an outCode other than 10000. That result
                    // is passed back unchanged, with an empty errMsg, and skips the verification
                    // step.
                    flag = SmsMessageLogin_daili(ref qyxx, out outCode, out outData, smsCode);
                    if (flag)
                    {

                        if (outCode == "10000")
                        {

                            errMsg = "";

                            // The identifiers are cleared before verification, so the record that
                            // userinfo_only_local saves has them empty, and a repeat SmsLogin
                            // needs a new sendSms.
                            qyxx.kxtxcatch.uuid = "";
                            qyxx.kxtxcatch.smscode_id = "";
                            return userinfo_only_local(ref qyxx, out outCode, out errMsg, out outData);

                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // On failure the agent path reports the raw outData as the message and
                        // keeps the outCode from SmsMessageLogin_daili.
                        errMsg = outData;
                        return false;
                    }
                }
                else
                {
                    // On success the non-agent outCode is set to 10000, but the verification call
                    // then overwrites it.
                    flag = SmsMessageLogin(ref qyxx, out outCode, out outData, smsCode);
                    if (flag)
                    {
                        outCode = "10000";
                        errMsg = "";
                        qyxx.kxtxcatch.uuid = "";
                        qyxx.kxtxcatch.smscode_id = "";
                        return userinfo_only_local(ref qyxx, out outCode, out errMsg, out outData);
                    }
                    else
                    {
                        try
                        {
                            // Same error mapping as sendSms: a server code other than 1000 returns
                            // its msg, and everything else becomes the generic 49002.
                            JObject jobct = JObject.Parse(outData);
                            if (jobct["code"].ToString() != "1000")
                            {
                                outCode = "49002";
                                errMsg = jobct["msg"].ToString();
                                return false;
                            }
                        }
                        catch
                        {

                        }



                        outCode = "49002";
                        errMsg = "底层网络请求失败";
                        return false;
                    }
                }





            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                outCode = "49000";
                errMsg = ex.Message;
                return false;
            }

        }


        /// <summary>
        /// Revokes the token of a stored login. When revocation fails, the result depends on the
        /// stored login mode. dlfs 2 is reported as expired. Any other mode is decided by
        /// vaild_xs_kx_Qyxx, and if that check passes the call still returns 10000.
        /// </summary>
        public static Boolean interfaceHideLogout(LoginCache qyxx, out String outCode, out String errMsg, out String outData)
        {
            LogHelper.Log(LogFileName, "interfaceHideLogout" + log_qyxx(qyxx));
            errMsg = "";
            outCode = "";
            outData = "";
            try
            {
                string dlfs = "";
                // This overload also returns the stored dlfs, which decides the fallback below.
                if (!GetQyxx_local_first(qyxx.id, ref qyxx, ref dlfs))
                {
                    outCode = "49001";
                    errMsg = "企业未登录";
                    return false;
                }

                if (!ApplyRegionSettings(qyxx.RegionCode, ref qyxx))
                {
                    outCode = "49005";
                    errMsg = "目前不支持该地区";
                    return false;
                }
                if (!revokeToken(ref qyxx, out outCode, out errMsg, out outData))
                {
                    if (dlfs != "2")
                    {
                        if (!vaild_xs_kx_Qyxx(qyxx.qysh + qyxx.account + qyxx.type, ref qyxx))
                        {
                            outCode = "49001";
                            errMsg = "企业登录已失效";
                            return false;
                        }
                    }
                    else
                    {
                        outCode = "49001";
                        errMsg = "企业登录已失效";
                        return false;
                    }
                }

                outCode = "10000";
                errMsg = "";

                return true;

            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                outCode = "49000";
                errMsg = ex.Message;
                return false;
            }

        }
        /// <summary>
        /// Checks that a stored login is still usable by calling the lower userinfo overload, whose
        /// outData is returned on success. On failure, logins whose stored dlfs is not 2 get a
        /// second chance through vaild_xs_kx_Qyxx_check_untoken, while dlfs 2 fails at once. Unlike
        /// userinfo_only_local, it neither compares outData with the tax number nor saves the
        /// cache.
        /// </summary>
        public static Boolean userinfo(LoginCache qyxx, out String outCode, out String errMsg, out String outData)
        {
            LogHelper.Log(LogFileName, "userinfo" + log_qyxx(qyxx));
            errMsg = "";
            outCode = "";
            outData = "";
            try
            {
                string dlfs = "";
                if (!GetQyxx_local_first(qyxx.id, ref qyxx, ref dlfs))
                {
                    outCode = "49001";
                    errMsg = "企业未登录";
                    return false;
                }

                if (!ApplyRegionSettings(qyxx.RegionCode, ref qyxx))
                {
                    outCode = "49005";
                    errMsg = "目前不支持该地区";
                    return false;
                }
                if (!userinfo(ref qyxx, out outCode, out outData,false))
                {
                    if (dlfs != "2")
                    {
                        if (!vaild_xs_kx_Qyxx_check_untoken(qyxx.qysh + qyxx.account + qyxx.type, ref qyxx))
                        {
                            outCode = "49001";
                            errMsg = "企业登录已失效";
                            return false;
                        }
                    }
                    else
                    {
                        outCode = "49001";
                        errMsg = "企业登录已失效";
                        return false;
                    }
                }

                outCode = "10000";
                errMsg = "";

                return true;

            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                errMsg = ex.Message;
                // Exception messages that mention a host are reported as 49099, which lets callers
                // tell host-related failures apart from other errors.
                if (errMsg.Contains("host"))
                {
                    outCode = "49099";
                }
                else
                {
                    outCode = "49000";
                }
                return false;
            }

        }
        //分享cookies接口
        public static Boolean fx_cookie(LoginCache qyxx, out String outCode, out String errMsg, out String outData, Boolean check, String shareType)
        {
            // Shares the session cookies of a stored login through FxCookieClass.shareCookie for
            // shareType. With check true the login must first pass vaild_xs_kx_Qyxx. outCode is
            // 10000 whenever the share request is made and its response parses, so the Boolean is
            // the only success signal: it is true only when the response JSON has code 200.
            LogHelper.Log(LogFileName, "fx_cookie" + log_qyxx(qyxx));
            errMsg = "";
            outCode = "";
            outData = "";
            try
            {
                if (!GetQyxx_local_first(qyxx.id, ref qyxx))
                {
                    outCode = "49001";
                    errMsg = "企业未登录";
                    return false;
                }
                if (check)
                {
                    if (!vaild_xs_kx_Qyxx(qyxx.qysh + qyxx.account + qyxx.type, ref qyxx))
                    {
                        outCode = "49001";
                        errMsg = "企业登录已失效";
                        return false;
                    }
                }

                Boolean flag = FxCookieClass.shareCookie(shareType, qyxx, out outData);

                outCode = "10000";
                if (flag)
                {
                    // errMsg carries the response msg on both outcomes; a missing code or msg
                    // throws into the catch below.
                    JObject jobj = JObject.Parse(outData);
                    errMsg = jobj["msg"].ToString();
                    return (jobj["code"].ToString() == "200");
                }
                else
                    return false;


            }
            catch (Exception ex)
            {
                // This catch logs the message and returns false, reporting 49000 with the
                // exception message in errMsg.
                LogHelper.Log(LogFileName, "fx_cookie:Exception" + ex.Message);
                outCode = "49000";
                errMsg = ex.Message;
                return false;
            }

        }
        /// <summary>
        /// Checks that the session in qyxx, taken as given, belongs to the company, and saves it.
        /// It does not reload the cache first, so it fits a record that was just logged in, as in
        /// SmsLogin. The check is a plain substring test: outData must contain qysh somewhere,
        /// otherwise 40004 is returned and nothing is saved.
        /// </summary>
        public static Boolean userinfo_only_local(ref LoginCache qyxx, out String outCode, out String errMsg, out String outData)
        {
            LogHelper.Log(LogFileName, "userinfo" + log_qyxx(qyxx));
            errMsg = "";
            outCode = "";
            outData = "";
            // When BypassLocalUserInfo is set, the method returns true with an empty outCode,
            // errMsg and outData and skips the region settings, the check and the save.
            if (BypassLocalUserInfo)
            {
                return true;
            }
            try
            {
                if (!ApplyRegionSettings(qyxx.RegionCode, ref qyxx))
                {
                    outCode = "49005";
                    errMsg = "目前不支持该地区";
                    return false;
                }
                if (userinfo(ref qyxx, out outCode, out outData, false))
                {
                    if (!outData.Contains(qyxx.qysh))
                    {
                        LogHelper.Log(LogFileName, "outData=>" + outData);
                        outCode = "40004";
                        errMsg = "cookie信息非本企业的";
                        // Each verification is reported through upLoadInfo.upload, with status
                        // text 500 on a mismatch and 200 on success; a failed userinfo call
                        // reports nothing.
                        upLoadInfo.upload(89, "验证可信cookie", DateTime.Now, false, "", DateTime.Now, "500", "", "");
                        return false;
                    }

                    SaveLoginCache(qyxx,false, false);
                    outCode = "10000";
                    errMsg = "";
                    upLoadInfo.upload(89, "验证可信cookie", DateTime.Now, false, "", DateTime.Now, "200", "", "");
                    return true;
                }
                else
                {
                    // A failed lookup is reported here as 40000, not the 49001 that the other
                    // entry points use for an expired login.
                    outCode = "40000";
                    errMsg = "企业登录已失效";
                    return false;
                }


            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                errMsg = ex.Message;
                if (errMsg.Contains("host"))
                {
                    outCode = "49099";
                }
                else
                {
                    outCode = "49000";
                }
                return false;
            }

        }
        /// <summary>
        /// Lists account relations for the request body after reloading the stored record and
        /// requiring it to pass vaild_xs_kx_Qyxx. The online check runs before ApplyRegionSettings,
        /// so it sees the record as loaded from the cache. Any failure of the lower overload
        /// becomes 49002 with a generic message, and its outData is still returned.
        /// </summary>
        public static Boolean selectRelationList(LoginCache qyxx, out String outCode, out String errMsg, out String outData,string body)
        {
            LogHelper.Log(LogFileName, log_qyxx(qyxx));
            errMsg = "";
            outCode = "";
            outData = "";
            try
            {
                qyxx = GetQyxx(qyxx.id, qyxx, "1");
                if (qyxx == null)
                {
                    LogHelper.Log(LogFileName, "49001");
                    outCode = "49001";
                    errMsg = "企业未登录";
                    return false;
                }

                if (!vaild_xs_kx_Qyxx(qyxx.qysh + qyxx.account + qyxx.type, ref qyxx))
                {
                    outCode = "49001";
                    errMsg = "企业登录已失效";
                    return false;
                }
                if (!ApplyRegionSettings(qyxx.RegionCode, ref qyxx))
                {
                    outCode = "49005";
                    errMsg = "目前不支持该地区";
                    return false;
                }
                if (selectRelationList(ref qyxx, out outCode, out outData,body))
                {

                    outCode = "10000";
                    errMsg = "";
                    return true;
                }
                else
                {
                    outCode = "49002";
                    errMsg = "底层网络请求失败";
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                outCode = "49000";
                errMsg = ex.Message;
                return false;
            }

        }
    }
}
