/*
 * Handles login, session reuse and invoice-platform token requests against the Hebei e-tax site,
 * exchanging JSON strings with callers. Invoke reads a "func" name and routes the re-serialized
 * "params" to one handler. Each handler returns a string status ("10000" for success, other codes
 * for failures) and passes the response and error text through out parameters. The string overload
 * of login_etax does the core work: it validates the session through ETaxLogin.isValidToken and
 * builds a JSON reply holding dzswj_cookie, code, msg and data_body. The typed overloads, the FPDK
 * flows and jkzt call it or reuse the cookie it yields, and the FPDK flows try
 * noDeviceLogin.login_hebei before falling back to GotoFpdkHeBei.
 */
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;

namespace FaPiaoService.PellaTix.InternalInterface.FPDK
{
    class HeBeiETaxExt
    {
        /// <summary>
        /// Log target for entries written by this class; the get_cookie entries use the
        /// "QDPTIterface" log name instead.
        /// </summary>
        private static string LogFileName = "HeBeiETaxExt";

        /// <summary>
        /// Request body shared by every handler and filled by Newtonsoft from matching JSON field
        /// names. When dzswj_cookie is supplied, the FPDK flows skip password login. type is an
        /// identity code that defaults to "98" when the JSON omits it, and host selects the reply
        /// shape in login_etax.
        /// </summary>
        public class HeBeiTaxLoginReq
        {
            public string nsrsbh;
            public string username;
            public string password;
            public string dzswj_cookie;
            public bool real = false;
            public string type = "98";
            public string host = "";
        }

        /// <summary>
        /// Builds a log-safe copy of the request with the password masked, in compact JSON. It
        /// returns an empty string if the input does not parse as a JSON object, so logging cannot
        /// throw here.
        /// </summary>
        private static string HidePassword(string reqStr)
        {
            try
            {
                JObject jo = JObject.Parse(reqStr);
                if (jo["password"] != null)
                    jo["password"] = "***";
                return jo.ToString(Formatting.None);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Gets an FPDK token from a username and password. First it tries an existing session with
        /// identity "99". If that fails it runs a full login_etax, then exchanges the resulting
        /// cookie for a token and records the account through QyxxManager.
        /// </summary>
        private static string HeBeiETaxLoginFPDK(string reqStr, out string respStr, out string errMsg)
        {
            HeBeiTaxLoginReq req = JsonConvert.DeserializeObject<HeBeiTaxLoginReq>(reqStr);
            errMsg = "";
            respStr = "";

            // The failure code is set first so that every validation check below can return at
            // once.
            string ret = "40000";
            if (string.IsNullOrEmpty(req.nsrsbh))
            {
                errMsg = "企业税号不能为空";
                return ret;
            }
            if (string.IsNullOrEmpty(req.username))
            {
                errMsg = "用户名不能为空";
                return ret;
            }
            if (string.IsNullOrEmpty(req.password))
            {
                errMsg = "密码不能为空";
                return ret;
            }

            string type = "";
            //先走一下老接口，登的上的话，不管啥用户都能登，要是失败了，再走自身登录接口
            if (string.IsNullOrEmpty(req.dzswj_cookie))
            {
                // isValidToken fills req.dzswj_cookie and type by reference; on failure the cookie
                // is cleared so that the next block performs a full login.
                if (!ExternalInterface.HeBei.ETax.ETaxLogin.isValidToken(req.nsrsbh, req.username, req.password, ref req.dzswj_cookie, ref type, ref errMsg, false, "99"))
                {
                    req.dzswj_cookie = "";
                }
            }

            bool login = false;
            if (string.IsNullOrEmpty(req.dzswj_cookie))
            {
                // This overload takes no type, so the identity comes from the first stored TGC
                // record for the tax number, or stays "98".
                login = login_etax(req.nsrsbh, req.username, req.password, out req.dzswj_cookie, out errMsg, out ret, out respStr);
                //level0接口统一改为token返回
                respStr = respStr.Replace("\"dzswj_cookie\":", "\"token\":");
            }
            else login = true;
            // When both attempts fail, the method returns login_etax's own code (which can be
            // "49403") and its respStr. That respStr has already had its key renamed.
            if (!login)
            {
                return ret;
            }

            string fpdk_token = "";
            // Even when login_hebei succeeds, the specific errMsg "请确认是否是综服企业" is treated as a
            // failure with an empty reply.
            if (ExternalInterface.HeBei.FPDK.noDeviceLogin.login_hebei(req.dzswj_cookie, ref errMsg, out fpdk_token))
            {
                if (errMsg == "请确认是否是综服企业")
                {
                    respStr = "";
                    ret = "40000";
                }
                else
                {
                    // This success path always reports code "0". The credentials and token are
                    // stored so that later lookups can reuse them.
                    respStr = "{\"token\":\"" + fpdk_token + "\",\"code\":\"0\",\"msg\":\"成功\"}";
                    QyxxManager.AddHeBeiEtax(req.nsrsbh, req.username, req.password, fpdk_token);
                    ret = "10000";
                }

            }
            else
            {
                // The fallback wraps the raw value as a DZSWJ_TGC cookie. The type and errMsg
                // returned by GotoFpdkHeBei become the reply's code and msg.
                CookieCollection dzswj_cookie = new CookieCollection();
                dzswj_cookie.Add(new System.Net.Cookie("DZSWJ_TGC", req.dzswj_cookie));
                type = "";
                ExternalInterface.HuBei.pelteria_etax_x86.ErrorCode code = ExternalInterface.HuBei.pelteria_etax_x86.GotoFpdkHeBei(dzswj_cookie, out fpdk_token, out type, out errMsg);
                switch (code)
                {
                    case ExternalInterface.HuBei.pelteria_etax_x86.ErrorCode.SUCCESS:
                        respStr = "{\"token\":\"" + fpdk_token + "\",\"code\":\"" + type + "\",\"msg\":\"" + errMsg + "\"}";
                        QyxxManager.AddHeBeiEtax(req.nsrsbh, req.username, req.password, fpdk_token);
                        ret = "10000";
                        break;
                    default:
                        respStr = "";
                        ret = "40000";
                        break;
                }
            }
            // Applied on every path that gets past validation and login, including paths with an
            // empty reply; early returns skip it.
            respStr = StringExtension.jing_hua(respStr);
            return ret;
        }

        /// <summary>
        /// Like HeBeiETaxLoginFPDK, but it never runs a fresh login. It only reuses a cached
        /// session found by credentials, or checks a caller-supplied cookie. The identity type
        /// comes from the QGB and APP rules instead of the fixed "99".
        /// </summary>
        public static string goto_fpdk(string reqStr, out string respStr, out string errMsg)
        {
            HeBeiTaxLoginReq req = JsonConvert.DeserializeObject<HeBeiTaxLoginReq>(reqStr);
            errMsg = "";
            respStr = "";

            string ret = "40000";
            if (string.IsNullOrEmpty(req.nsrsbh))
            {
                errMsg = "企业税号不能为空";
                return ret;
            }
            if (string.IsNullOrEmpty(req.username))
            {
                errMsg = "用户名不能为空";
                return ret;
            }
            if (string.IsNullOrEmpty(req.password))
            {
                errMsg = "密码不能为空";
                return ret;
            }

            // In QGB mode the first stored TGC record's type replaces the caller's type.
            // Otherwise, in APP mode, any type other than "97" becomes "98"; for example, "99"
            // turns into "98".
            if (InternalInterface.QDPT.QDPTIterface.QGB)
            {
                //附加对QGXCJH登录的支持，将本地数据库中记录改造成列表读取，type返回值按优质程度依次规定(97>98>99)
                List<ExternalInterface.HeBei.ETax.ETaxLogin.TGC> tgcs = ExternalInterface.HeBei.ETax.ETaxLogin.getTGC(req.nsrsbh);
                if (tgcs.Count > 0)
                {
                    req.type = tgcs.First().type;
                }
            }
            else
            {
                if (InternalInterface.QDPT.QDPTIterface.get_using_APP())
                {
                    if (req.type != "97")
                        req.type = "98";
                }
            }

            bool login = false;
            string type = "";
            if (string.IsNullOrEmpty(req.dzswj_cookie))
            {
                // Only a true result here counts as logged in. There is no login_etax fallback, so
                // a failure returns with isValidToken's errMsg.
                if (!ExternalInterface.HeBei.ETax.ETaxLogin.isValidToken(req.nsrsbh, req.username, req.password, ref req.dzswj_cookie, ref type, ref errMsg, false, req.type))
                {
                    req.dzswj_cookie = "";
                }
                else login = true;
            }
            else
            {
                // A supplied cookie is checked against the tax number alone, and a rejected one
                // gives "登录已失效".
                if (ExternalInterface.HeBei.ETax.ETaxLogin.isValidToken(req.dzswj_cookie, req.nsrsbh, false))
                    login = true;
                else
                    errMsg = "登录已失效";
            }
            if (!login)
            {
                return ret;
            }

            string fpdk_token = "";
            // The token exchange is the same as in HeBeiETaxLoginFPDK, including the 综服企业 message
            // check and the GotoFpdkHeBei fallback.
            if (ExternalInterface.HeBei.FPDK.noDeviceLogin.login_hebei(req.dzswj_cookie, ref errMsg, out fpdk_token))
            {
                if (errMsg == "请确认是否是综服企业")
                {
                    respStr = "";
                    ret = "40000";
                }
                else
                {
                    respStr = "{\"token\":\"" + fpdk_token + "\",\"code\":\"0\",\"msg\":\"成功\"}";
                    QyxxManager.AddHeBeiEtax(req.nsrsbh, req.username, req.password, fpdk_token);
                    ret = "10000";
                }

            }
            else
            {
                CookieCollection dzswj_cookie = new CookieCollection();
                dzswj_cookie.Add(new System.Net.Cookie("DZSWJ_TGC", req.dzswj_cookie));
                type = "";
                ExternalInterface.HuBei.pelteria_etax_x86.ErrorCode code = ExternalInterface.HuBei.pelteria_etax_x86.GotoFpdkHeBei(dzswj_cookie, out fpdk_token, out type, out errMsg);
                switch (code)
                {
                    case ExternalInterface.HuBei.pelteria_etax_x86.ErrorCode.SUCCESS:
                        respStr = "{\"token\":\"" + fpdk_token + "\",\"code\":\"" + type + "\",\"msg\":\"" + errMsg + "\"}";
                        QyxxManager.AddHeBeiEtax(req.nsrsbh, req.username, req.password, fpdk_token);
                        ret = "10000";
                        break;
                    default:
                        respStr = "";
                        ret = "40000";
                        break;
                }
            }
            respStr = StringExtension.jing_hua(respStr);
            return ret;
        }

        //专票接口
        public static bool login_etax(string qysh, string account, string pwd, string type, out string dzswjTgc, out string errMsg, out string ret, out string respStr, bool real = false)
        {
            // Builds the request from the arguments and serializes it, so the string overload
            // applies its usual logging and validation. Outside QGB mode with APP enabled, a type
            // other than "97" is forced to "98". Under QGB the given type is kept.
            dzswjTgc = "";
            HeBeiTaxLoginReq req = new HeBeiTaxLoginReq();
            req.nsrsbh = qysh;
            req.username = account;
            req.password = pwd;
            req.type = type;
            req.real = real;
            if (!InternalInterface.QDPT.QDPTIterface.QGB && InternalInterface.QDPT.QDPTIterface.get_using_APP())
            {
                if (req.type != "97")
                    req.type = "98";
            }
            ret = login_etax(JsonConvert.SerializeObject(req), out respStr, out errMsg);
            // Success needs ret "10000" and a reply code of "0", "3" or "4". For example, a reply
            // with code "4" (identity code missing) still returns true and yields a cookie.
            if (ret != "10000" || (JObject.Parse(respStr)["code"].ToString() != "0" && JObject.Parse(respStr)["code"].ToString() != "3" && JObject.Parse(respStr)["code"].ToString() != "4"))
            {
                return false;
            }

            // When host was neither empty nor "etax", the cookie was written without quotes, so
            // ToString returns its JSON text.
            dzswjTgc = JObject.Parse(respStr)["dzswj_cookie"].ToString();
            return true;
        }

        //老接口，统一走新接口
        public static bool login_etax(string qysh, string account, string pwd, out string dzswjTgc, out string errMsg, out string ret, out string respStr, bool real = false)
        {
            // Has no type parameter: the type comes from the first stored TGC record, or else
            // stays at the default "98". The APP rule is applied later inside the string overload.
            dzswjTgc = "";
            HeBeiTaxLoginReq req = new HeBeiTaxLoginReq();
            req.nsrsbh = qysh;
            req.username = account;
            req.password = pwd;
            req.real = real;
            //附加对QGXCJH登录的支持，将本地数据库中记录改造成列表读取，type返回值按优质程度依次规定(97>98>99)
            List<ExternalInterface.HeBei.ETax.ETaxLogin.TGC> tgcs = ExternalInterface.HeBei.ETax.ETaxLogin.getTGC(qysh);
            if (tgcs.Count > 0)
            {
                req.type = tgcs.First().type;
            }

            ret = login_etax(JsonConvert.SerializeObject(req), out respStr, out errMsg);
            if (ret != "10000" || (JObject.Parse(respStr)["code"].ToString() != "0" && JObject.Parse(respStr)["code"].ToString() != "3" && JObject.Parse(respStr)["code"].ToString() != "4"))
            {
                return false;
            }

            dzswjTgc = JObject.Parse(respStr)["dzswj_cookie"].ToString();
            return true;
        }

        /// <summary>
        /// Core login. It logs the masked request and requires a tax number and username; no
        /// password is required here. It resolves the identity type, asks isValidToken for a
        /// session, and on success builds the JSON reply whose code the typed overloads check.
        /// </summary>
        public static string login_etax(string reqStr, out string respStr, out string errMsg)
        {
            CommonBase.LogHelper.Log(LogFileName, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>reqStr=>" + HidePassword(reqStr) + "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");

            HeBeiTaxLoginReq req = JsonConvert.DeserializeObject<HeBeiTaxLoginReq>(reqStr);
            errMsg = "";
            respStr = "";

            string ret = "40000";
            string cookie = "";

            if (string.IsNullOrEmpty(req.nsrsbh))
            {
                errMsg = "企业税号不能为空";
                return ret;
            }
            if (string.IsNullOrEmpty(req.username))
            {
                errMsg = "用户名不能为空";
                return ret;
            }

            // A type supplied by the caller wins. Only an empty type is filled from stored TGC
            // records, and if it is still empty the request fails with "身份不能为空".
            if (InternalInterface.QDPT.QDPTIterface.QGB)
            {
                if (string.IsNullOrEmpty(req.type))
                {
                    List<ExternalInterface.HeBei.ETax.ETaxLogin.TGC> tgcs = ExternalInterface.HeBei.ETax.ETaxLogin.getTGC(req.nsrsbh);
                    if (tgcs.Count > 0)
                    {
                        req.type = tgcs.First().type;
                    }
                }
                if (string.IsNullOrEmpty(req.type))
                {
                    errMsg = "身份不能为空";
                    return ret;
                }
            }
            else
            {
                if (InternalInterface.QDPT.QDPTIterface.get_using_APP())
                {
                    if (req.type != "97")
                        req.type = "98";
                }
            }
            // ret is only returned on the success path; the failure paths below return literal
            // codes.
            ret = "10000";
            string type = "";
            CommonBase.LogHelper.Log(LogFileName, "real=>" + req.real.ToString());
            bool login = false;
            // Calls isValidToken at most twice. The loop stops on false, or on true with a
            // non-empty cookie. If the first call returns true with an empty cookie, it retries
            // once; a second empty cookie forces login to false. Example: call 1 gives (true, "")
            // and sets login to false; call 2 gives (true, "abc") and breaks with login true.
            for (int i = 0; i < 2; i++)
            {
                // type comes back by reference holding response text. That text becomes data_body
                // on success, or respStr on failure.
                login = ExternalInterface.HeBei.ETax.ETaxLogin.isValidToken(req.nsrsbh, req.username, req.password, ref cookie, ref type, ref errMsg, false, req.type, req.host);
                if (!login)
                {//走这里是获取缓存报错，报错表示未登录成功
                    break;
                }
                if (login && (!string.IsNullOrEmpty(cookie)))
                {
                    break;
                }

                login = false;
            }
            if (login)
            { 
                #region 登录成功
                CommonBase.LogHelper.Log(LogFileName, "缓存有效");
                string code = "";
                // Empty or "qd" results, bare or quoted, become "{}" so that data_body stays valid
                // JSON.
                if (type == "" || type == "qd" || type == "\"qd\"") type = "{}";
                // Any other non-empty host, or a null host, takes this branch. Here the cookie is
                // inserted without quotes and code is always "0".
                if (req.host != "" && req.host != "etax")
                {
                    code = "0";
                    respStr = "{\"dzswj_cookie\":" + cookie + ",\"code\":\"" + code + "\",\"msg\":\"" + errMsg + "\",\"data_body\":" + type + "}";
                }
                else
                {
                    // For an empty host the code comes from
                    // data.ssoLoginInfo.identityAuthDto.code: a non-empty value gives "0", and an
                    // empty or missing value gives "4". Unparsable text, or a type of "{}", ends
                    // up as "0". Example: {"data":{}} gives "4".
                    if (req.host == "etax") {
                        code = "0";
                    } else { 
                        if (type != "{}")
                        {
                            try
                            {
                                JObject requestObj = JObject.Parse(type);
                                if (requestObj["data"] != null && requestObj["data"]["ssoLoginInfo"] != null && requestObj["data"]["ssoLoginInfo"]["identityAuthDto"] != null && requestObj["data"]["ssoLoginInfo"]["identityAuthDto"]["code"] != null)
                                    code = requestObj["data"]["ssoLoginInfo"]["identityAuthDto"]["code"].ToString() != "" ? "0" : "4";
                                else
                                    code = "4";
                            }
                            catch
                            {
                                code = "";
                            }
                        }
                        if (code == "")
                        {
                            code = "0";
                        }
                    }
                // In this branch the cookie is quoted as a JSON string.
                respStr = "{\"dzswj_cookie\":\"" + cookie + "\",\"code\":\"" + code + "\",\"msg\":\"" + errMsg + "\",\"data_body\":" + type + "}";
                }
                return ret;
                #endregion
            }

            //判断是否300错误
            respStr = type;
            // Only the exact quoted text "访问频繁，请稍后再试" maps to "49403"; every other failure returns
            // "40000" with that text still in respStr.
            if (respStr == "\"访问频繁，请稍后再试\"")
                return "49403";

            return "40000";
        }

        /// <summary>
        /// Fetches the account's linked users by tax number through GetUserEtaxHeBei and maps them
        /// into a GetCompanyEmployeesResponse. success is true only when the upstream code is "0".
        /// If the call fails or returns null data, the method returns "40000" with an empty reply.
        /// </summary>
        public static string get_user(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";

            HeBeiTaxLoginReq req = JsonConvert.DeserializeObject<HeBeiTaxLoginReq>(reqStr);
            // This placeholder is replaced by the out argument of the call below.
            HeBeiEtaxUser ret_data = new HeBeiEtaxUser();
            ExternalInterface.HuBei.pelteria_etax_x86.ErrorCode ret = ExternalInterface.HuBei.pelteria_etax_x86.GetUserEtaxHeBei(req.nsrsbh, out ret_data, out errMsg);
            if (ret == ExternalInterface.HuBei.pelteria_etax_x86.ErrorCode.SUCCESS && ret_data != null)
            {
                ExternalInterface.HeBei.ETax.GetCompanyEmployeesResponse resp = new ExternalInterface.HeBei.ETax.GetCompanyEmployeesResponse();
                resp.msgCode = ret_data.code;
                resp.message = ret_data.msg;
                resp.success = (ret_data.code == "0");
                resp.value = new ExternalInterface.HeBei.ETax.GetCompanyEmployeesValue();
                resp.value.bsrs = new List<ExternalInterface.HeBei.ETax.LoginRequest2>();
                // Null data still produces a serialized reply, with an empty bsrs list and the
                // upstream message copied into errMsg.
                if (ret_data.data !=null )
                {
                    foreach (HeBeiEtaxUserInfo bsry in ret_data.data)
                    {
                        ExternalInterface.HeBei.ETax.LoginRequest2 bsr = new ExternalInterface.HeBei.ETax.LoginRequest2();
                        bsr.bsrType = bsry.bsrType;
                        bsr.xm = bsry.xm;
                        bsr.sfzjhm = bsry.sfzjhm;
                        bsr.mobile = bsry.mobile;
                        bsr.bdgxId = bsry.bdgxId;
                        bsr.showInfo = bsry.showInfo;
                        resp.value.bsrs.Add(bsr);
                    }
                }
                else
                {
                    errMsg = resp.message;
                }

                respStr = JsonConvert.SerializeObject(resp);
                return resp.success ? "10000" : "40000";
            }
            return "40000";
        }

        /// <summary>
        /// Queries payment status. It first requires getRsaPublicKey to return "10000" and passes
        /// any other code straight through. It logs in through the typed overload when no cookie is
        /// given, and returns "40001" if that login fails. It then runs query_jkzt, re-logging in
        /// and retrying once if the first answer looks stale.
        /// </summary>
        public static string jkzt(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            string ret;
            string sRet2 = ExternalInterface.HeBei.ETax.ETaxLogin.getRsaPublicKey(ref errMsg);
            if (sRet2 != "10000")
                return sRet2;
            HeBeiTaxLoginReq req = JsonConvert.DeserializeObject<HeBeiTaxLoginReq>(reqStr);
            if (InternalInterface.QDPT.QDPTIterface.QGB)
            {
                List<ExternalInterface.HeBei.ETax.ETaxLogin.TGC> tgcs = ExternalInterface.HeBei.ETax.ETaxLogin.getTGC(req.nsrsbh);
                if (tgcs.Count > 0)
                {
                    req.type = tgcs.First().type;
                }
            }
            else
            {
                if (InternalInterface.QDPT.QDPTIterface.get_using_APP())
                {
                    if (req.type != "97")
                        req.type = "98";
                }
            }

            if (string.IsNullOrEmpty(req.dzswj_cookie))
            {
                bool login = login_etax(req.nsrsbh, req.username, req.password, req.type, out req.dzswj_cookie, out errMsg, out ret, out respStr);
                if (!login)
                {
                    return "40001";
                }
            }

            ExternalInterface.HeBei.ETax.DeductibleInvoices.PaymentStatus wgwzt;
            // reqStr is parsed again as raw JSON so that "postdata" can be forwarded as JSON text;
            // it is not a field of HeBeiTaxLoginReq.
            JObject jwgw = JObject.Parse(reqStr);
            bool invoke = false;
            invoke = ExternalInterface.HeBei.ETax.DeductibleInvoices.query_jkzt(req.nsrsbh, req.dzswj_cookie, jwgw["postdata"].ToString(), out errMsg, out wgwzt);

            if (invoke)
            {
                // The retry runs only after a call that succeeded but has a message containing
                // "TimeOut" or success false. If the re-login fails, the first wgwzt is still
                // serialized with "10000".
                if ((!string.IsNullOrEmpty(wgwzt.message) && wgwzt.message.Contains("TimeOut")) || !wgwzt.success)
                    if (login_etax(req.nsrsbh, req.username, req.password, req.type, out req.dzswj_cookie, out errMsg, out ret, out respStr))
                        invoke = ExternalInterface.HeBei.ETax.DeductibleInvoices.query_jkzt(req.nsrsbh, req.dzswj_cookie, jwgw["postdata"].ToString(), out errMsg, out wgwzt);
            }

            if (invoke)
            {
                respStr = JsonConvert.SerializeObject(wgwzt);
                return "10000";
            }
            else
            {
                // Any existing errMsg is overwritten with a fixed message.
                errMsg = "获取缴款信息失败";
                return "40102";
            }
        }

        /// <summary>
        /// Returns saved session data. Without a password it reads the local cache, keyed by the
        /// concatenation of tax number, username and type; for example "123", "u" and "98" give
        /// "123u98". With a password it returns the cookies of the first TGC record matching all
        /// four values. Either path returns "40004" when nothing is found.
        /// </summary>
        public static string get_cookie(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";

            HeBeiTaxLoginReq req = JsonConvert.DeserializeObject<HeBeiTaxLoginReq>(reqStr);

            if (!InternalInterface.QDPT.QDPTIterface.QGB && InternalInterface.QDPT.QDPTIterface.get_using_APP())
            {
                if (req.type != "97")
                    req.type = "98";
            }

            if (string.IsNullOrEmpty(req.password))
            {
                var lc = new InternalInterface.QDPT.LoginCache();
                lc.qysh = req.nsrsbh;
                string respStr2 = "";
                InternalInterface.QDPT.QDPTIterface.GetQyxx_local_first(req.nsrsbh + req.username + req.type, ref lc, ref respStr2);
                CommonBase.LogHelper.Log(LogFileName, "GetQyxx_local_first end");
                // Only a null lc counts as missing. lc starts non-null, so this fires only if
                // GetQyxx_local_first replaces it with null.
                if (lc == null)
                {
                    errMsg = "未找到cookie,请先登录";
                    return "40004";
                }
                respStr = JsonConvert.SerializeObject(lc);
            }
            else
            {
                CommonBase.LogHelper.Log("QDPTIterface", "get_cookie请求=>" + req.nsrsbh + " " + req.username);
                List<ExternalInterface.HeBei.ETax.ETaxLogin.TGC> cks = ExternalInterface.HeBei.ETax.ETaxLogin.getTGC(req.nsrsbh, req.username, req.password, req.type);
                if (cks.Count == 0)
                {
                    errMsg = "未找到cookie,请先登录";
                    return "40004";
                }
                respStr = JsonConvert.SerializeObject(cks[0].cookies);
                CommonBase.LogHelper.Log("QDPTIterface", "get_cookie返回=>" + cks.Count);
            }


            return "10000";
        }

        public static string get_rs(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";

            // reqStr is ignored: the method always fetches the cookie collection for the Hebei
            // e-tax host and returns it serialized.
            CookieCollection rs_cookies = ExternalInterface.HeBei.ETax.ETaxLogin.get_2cookie("etax.hebei.chinatax.gov.cn");

            respStr = JsonConvert.SerializeObject(rs_cookies);

            return "10000";
        }
        /// <summary>
        /// Dispatcher. It returns "99" when func is missing or blank, when params is absent or JSON
        /// null, or when func is unknown. params is re-serialized and handed to the chosen handler
        /// as its request string.
        /// </summary>
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            JObject jo = JObject.Parse(reqStr);

            if (jo["func"] == null || string.IsNullOrWhiteSpace(jo["func"].ToString()))
            {
                respStr = "";
                errMsg = "方法名不能为空!";
                return "99";
            }
            if (jo["params"] == null || jo["params"].Type == JTokenType.Null)
            {
                respStr = "";
                errMsg = "参数不能为空!";
                return "99";
            }

            string func = jo["func"].ToString();
            string ret;

            switch (func)
            {
                case "login_etax":
                    ret = login_etax(JsonConvert.SerializeObject(jo["params"]), out respStr, out errMsg);
                    CommonBase.LogHelper.Log(LogFileName, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>login_etax返回=>" + ret + "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
                    break;
                case "login_fpdk":
                    ret = HeBeiETaxLoginFPDK(JsonConvert.SerializeObject(jo["params"]), out respStr, out errMsg);
                    break;
                case "get_user":
                    ret = get_user(JsonConvert.SerializeObject(jo["params"]), out respStr, out errMsg);
                    break;
                case "jkzt":
                    ret = jkzt(JsonConvert.SerializeObject(jo["params"]), out respStr, out errMsg);
                    break;
                case "get_cookie":
                    ret = get_cookie(JsonConvert.SerializeObject(jo["params"]), out respStr, out errMsg);
                    break;
                case "get_rs":
                    ret = get_rs(JsonConvert.SerializeObject(jo["params"]), out respStr, out errMsg);
                    break;
                case "goto_fpdk":
                    ret = goto_fpdk(JsonConvert.SerializeObject(jo["params"]), out respStr, out errMsg);
                    break;
                // Here params itself is the DZSWJ_TGC value. The token goes into respStr as-is,
                // without a JSON wrapper, and no account is recorded. Only the length of the value
                // is logged.
                case "hebei_goto_fpdk":
                    CommonBase.LogHelper.Log(LogFileName, "YBDK DZSWJ_TGC length=>" + jo["params"].ToString().Length);
                    errMsg = "";

                    if (ExternalInterface.HeBei.FPDK.noDeviceLogin.login_hebei(jo["params"].ToString(), ref errMsg, out respStr))
                    {
                        if (errMsg == "请确认是否是综服企业")
                        {
                            respStr = "";
                            ret = "40000";
                        }
                        else
                        {
                            ret = "10000";
                        }
                    }
                    else
                    {
                        System.Net.CookieCollection dzswj_cookie = new System.Net.CookieCollection();
                        dzswj_cookie.Add(new System.Net.Cookie("DZSWJ_TGC", jo["params"].ToString()));
                        string type = "";
                        ExternalInterface.HuBei.pelteria_etax_x86.ErrorCode code = ExternalInterface.HuBei.pelteria_etax_x86.GotoFpdkHeBei(dzswj_cookie, out respStr, out type, out errMsg);
                        // Unlike the other FPDK paths, the fallback's token is returned directly,
                        // and type is discarded.
                        ret = code == ExternalInterface.HuBei.pelteria_etax_x86.ErrorCode.SUCCESS ? "10000" : "40000";
                    }
                    CommonBase.LogHelper.Log(LogFileName, "YBDK ret=>" + ret);
                    break;
                default:
                    respStr = "";
                    errMsg = "不存在的方法名：" + func;
                    ret = "99";
                    break;
            }

            return ret;
        }
    }
}
