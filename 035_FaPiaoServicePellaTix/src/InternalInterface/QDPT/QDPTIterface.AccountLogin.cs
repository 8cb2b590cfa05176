/*
 * Logs a business into the tax platform's sign-in service through a chain of JSON POST calls, each
 * sent by KXTXHTTP. All calls share one LoginCache: the cookie jar in kxtxcatch.Cookie and the
 * uuid, smscode_id, code and access_token fields that each step writes and the next step reads.
 * Password login gets a uuid. If a person-to-company relation list comes back, it moves on to
 * zrrLogin or quickLogin. Otherwise it keeps the token straight away. The SMS paths first call
 * factorAccountLogin, then sendSmsCodeByUuid, then SmsMessageLogin or its agent variant, which can
 * page through client companies and finish with passwordLoginTwo. Every method retries exactly
 * once, after getkey, when key_error recognises the failure text.
 */
using System;
using System.Collections.Generic;
using TOOL;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static TOOL.CookieHelperM;
using System.Net;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.InternalInterface.QDPT
{
    /// <summary>
    /// 新电子税务局平台接口
    /// </summary>
    public partial class QDPTIterface
    {
        /// <summary>
        /// Posts the account, password and credit code to the enterprise password-login endpoint.
        /// The response leads to one of three outcomes: a relation list that hands off to zrrLogin
        /// or quickLogin, direct code and token values that finish the login here, or an HTTP
        /// failure that may trigger one key refresh.
        /// </summary>
        public static bool accountLogin(ref LoginCache qyxx, out string outCode, out string errMsg, out string outData)
        {
            // errMsg is set to text only when the relation list comes back empty. On every other
            // path it stays empty.
            errMsg = "";
            // Allows at most one getkey refresh. A second key error falls through to the final
            // return with the failed result.
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;
            // The loop only repeats through the continue after getkey, so URL, headers and cookies
            // are rebuilt from qyxx as getkey left it.
            while (true)
            {
                // The host is built from qyxx.tpass and qyxx.RegionName on port 8443. Both must be
                // set before any call in this class.
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);
                // The cookie value is a percent-encoded JSON array holding the credit code. An
                // existing cookie is updated in place rather than added again, so the jar never
                // holds two copies for this domain.
                if (qyxx.kxtxcatch.Cookie["E-QUICK-CCLIST"] == null)
                    qyxx.kxtxcatch.Cookie.Add(new Cookie("E-QUICK-CCLIST", "[{%22value%22:%22" + qyxx.qysh + "%22}]", "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                else
                    qyxx.kxtxcatch.Cookie["E-QUICK-CCLIST"].Value = "[{%22value%22:%22" + qyxx.qysh + "%22}]";

                url = serviceUrl + "/sys-api/v1.0/auth/enterprise/quick/accountLogin";
                // Only the password goes through JsonConvert.SerializeObject, which adds the
                // quotes and escapes it. The other values are pasted in raw, so a quote or
                // backslash in them would break the JSON body.
                body = "{\"client_id\":\"" + qyxx.X_APP_CLIENTID + "\",\"account\":\"" + qyxx.account + "\",\"password\":" + JsonConvert.SerializeObject(qyxx.pwd) + ",\"redirect_uri\":\"" + qyxx.redirect_uri + "\",\"creditCode\":\"" + qyxx.qysh + "\"}";

                kx_cookie_clear(ref qyxx);
                // KXTXHTTP receives the cookie jar by ref, so cookies set by the server are kept
                // in qyxx for the following calls.
                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");
                if (returnvalue)
                {
                    // The body is not parsed inside a try block, so a response without a datagram
                    // object throws out of this method.
                    JObject data = JObject.Parse(outData);
                    // The uuid is saved before branching because zrrLogin and quickLogin read it
                    // from kxtxcatch.uuid rather than taking it as an argument.
                    if (data["datagram"]["uuid"] != null)
                        qyxx.kxtxcatch.uuid = data["datagram"]["uuid"].ToString();
                    if (data["datagram"]["relationPoList"] != null)
                    {
                        // Only the first entry is ever examined, since every branch in the loop
                        // body returns. For example, [{qrzt:"00",zrrlx:"X"}] leads straight to
                        // quickLogin with relatedType "X".
                        foreach (JToken item in data["datagram"]["relationPoList"])
                        {
                            string relatedType = item["zrrlx"].ToString();
                            // qrzt "01" goes to zrrLogin and "00" goes to quickLogin. Any other
                            // value, including "02", which SmsMessageLogin accepts, ends with
                            // outCode 49011.
                            if (item["qrzt"].ToString() == "01")
                            {
                                return zrrLogin(ref qyxx, out outCode, out outData, relatedType);
                            }
                            else if (item["qrzt"].ToString() == "00")
                            {
                                return quickLogin(ref qyxx, out outCode, out outData, relatedType);
                            }
                            else
                            {
                                outCode = "49011";
                                return false;
                            }
                        }
                        // Reached only when relationPoList exists but is an empty array.
                        errMsg = "账户未开通此人员类别";
                        outCode = "49010";
                        return false;
                    }
                    // With no relation list, the datagram must carry code and access_token. A
                    // missing key makes ToString throw on null.
                    string code = data["datagram"]["code"].ToString();
                    string access_token = data["datagram"]["access_token"].ToString();

                    // The token is written as a cookie as well as to kxtxcatch.access_token, so
                    // both cookie-based and field-based callers see the same value.
                    if (qyxx.kxtxcatch.Cookie["token"] == null)
                        qyxx.kxtxcatch.Cookie.Add(new Cookie("token", access_token, "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                    else
                        qyxx.kxtxcatch.Cookie["token"].Value = access_token;

                    // The code kept here is what verifyCode later sends.
                    qyxx.kxtxcatch.code = code;
                    qyxx.kxtxcatch.access_token = access_token;

                    // This path sets new_login_dzswj. The SMS, quick and zrr paths set
                    // new_login_qd instead.
                    new_login(ref qyxx);
                    qyxx.new_login_dzswj = true;
                }
                else
                {
                    // Only failures whose text key_error recognises are retried. Any other failure
                    // is returned at once with the server's outCode and outData.
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return returnvalue;
            }
        }

        /// <summary>
        /// First step of the SMS-based enterprise login. It sends the same account and password
        /// body as accountLogin to the factor endpoint. When the account needs a second factor, it
        /// keeps the masked mobile and uuid for sendSmsCodeByUuid and SmsMessageLogin.
        /// </summary>
        public static bool factorAccountLogin(ref LoginCache qyxx, out string outCode, out string outData)
        {
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;
            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);
                if (qyxx.kxtxcatch.Cookie["E-QUICK-CCLIST"] == null)
                    qyxx.kxtxcatch.Cookie.Add(new Cookie("E-QUICK-CCLIST", "[{%22value%22:%22" + qyxx.qysh + "%22}]", "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                else
                    qyxx.kxtxcatch.Cookie["E-QUICK-CCLIST"].Value = "[{%22value%22:%22" + qyxx.qysh + "%22}]";

                url = serviceUrl + "/sys-api/v1.0/auth/enterprise/quick/factorAccountLogin";
                body = "{\"client_id\":\"" + qyxx.X_APP_CLIENTID + "\",\"account\":\"" + qyxx.account + "\",\"password\":" + JsonConvert.SerializeObject(qyxx.pwd) + ",\"redirect_uri\":\"" + qyxx.redirect_uri + "\",\"creditCode\":\"" + qyxx.qysh + "\"}";

                kx_cookie_clear(ref qyxx);
                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");
                if (returnvalue)
                {
                    JObject data = JObject.Parse(outData);
                    // A mobile entry in the datagram is the signal that an SMS code must be
                    // requested. Without one, nothing is stored.
                    if (data["datagram"]["mobile"] != null)
                    {
                        qyxx.kxtxcatch.mobile = data["datagram"]["mobile"].ToString();
                        // The uuid must be saved together with the mobile. Both sendSmsCodeByUuid
                        // and the SMS login bodies send kxtxcatch.uuid.
                        qyxx.kxtxcatch.uuid = data["datagram"]["uuid"].ToString();
                        LogHelper.Log(LogFileName, "factorAccountLogin=>" + log_qyxx(qyxx));
                        if (returnvalue)
                            outCode = "30001";
                        // outCode was just set to 30001, so the third argument is true. The cache
                        // holding the new mobile and uuid is written before returning.
                        SaveLoginCache(qyxx, false, outCode == "30001");

                    }
                    // Without a mobile entry, outCode keeps whatever KXTXHTTP reported, and the
                    // result is still false.
                    returnvalue = false;   //不会往下走了，回出错的结果。
                }
                else
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return returnvalue;
            }
        }

        /// <summary>
        /// Agent counterpart of factorAccountLogin. It sends the same body and stores the same
        /// state. Only the endpoint differs, sitting under the agency path.
        /// </summary>
        public static bool factorAccountLogin_daili(ref LoginCache qyxx, out string outCode, out string outData)

        {
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;

            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);
                if (qyxx.kxtxcatch.Cookie["E-QUICK-CCLIST"] == null)
                    qyxx.kxtxcatch.Cookie.Add(new Cookie("E-QUICK-CCLIST", "[{%22value%22:%22" + qyxx.qysh + "%22}]", "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                else
                    qyxx.kxtxcatch.Cookie["E-QUICK-CCLIST"].Value = "[{%22value%22:%22" + qyxx.qysh + "%22}]";

                // The agency factor endpoint. The rest of the method matches the enterprise
                // variant line for line.
                url = serviceUrl + "/sys-api/v1.0/auth/agency/quick/factorAccountLogin";
                body = "{\"client_id\":\"" + qyxx.X_APP_CLIENTID + "\",\"account\":\"" + qyxx.account + "\",\"password\":" + JsonConvert.SerializeObject(qyxx.pwd) + ",\"redirect_uri\":\"" + qyxx.redirect_uri + "\",\"creditCode\":\"" + qyxx.qysh + "\"}";

                kx_cookie_clear(ref qyxx);
                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");

                if (returnvalue)
                {
                    JObject data = JObject.Parse(outData);
                    if (data["datagram"]["mobile"] != null)
                    {
                        qyxx.kxtxcatch.mobile = data["datagram"]["mobile"].ToString();
                        qyxx.kxtxcatch.uuid = data["datagram"]["uuid"].ToString();
                        LogHelper.Log(LogFileName, "factorAccountLogin=>" + log_qyxx(qyxx));
                        if (returnvalue)
                            outCode = "30001";
                        SaveLoginCache(qyxx, false, outCode == "30001");

                    }
                    returnvalue = false;   //不会往下走了，回出错的结果。

                }
                else
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return returnvalue;
            }
        }


        /// <summary>
        /// Asks the server to send an SMS code for the uuid kept by factorAccountLogin or
        /// factorAccountLogin_daili. It stores the returned smscode_id that both SMS login methods
        /// must send back.
        /// </summary>
        public static bool sendSmsCodeByUuid(ref LoginCache qyxx, out string outCode, out string outData)
        {
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;
            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);

                url = serviceUrl + "/sys-api/v1.0/auth/user/second/sendSmsCodeByUuid";
                // If kxtxcatch.uuid is empty, the request goes out with an empty uuid string. No
                // check is made here.
                body = "{\"uuid\":\"" + qyxx.kxtxcatch.uuid + "\"}";

                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");

                if (returnvalue)
                {
                    JObject data = JObject.Parse(outData);
                    // The presence of mobile decides success. smscode_id is then read from the
                    // same datagram, and the ToString call throws if that key is missing.
                    if (data["datagram"]["mobile"] != null)
                    {
                        qyxx.kxtxcatch.smscode_id = data["datagram"]["smscode_id"].ToString();
                        // Persists the cache with the new smscode_id so the following SMS login
                        // step can use it.
                        SaveLoginCache(qyxx, false, true);

                    }
                    else
                    {
                        // The method still returns true in this case. Only outCode changes to
                        // 40004.
                        outCode = "40004";
                    }
                }
                else
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }

                return returnvalue;
            }
        }

        /// <summary>
        /// Second step of the enterprise SMS login. It sends the user's smsCode along with the
        /// stored smscode_id and uuid. The response is handled like accountLogin's: a relation list
        /// is routed to zrrLogin or quickLogin, and direct code and token values finish the login.
        /// </summary>
        public static bool SmsMessageLogin(ref LoginCache qyxx, out string outCode, out string outData, string smsCode)
        {
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;
            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);

                url = serviceUrl + "/sys-api/v1.0/auth/enterprise/quick/SmsMessageLogin";
                // smsCode is pasted in raw, so it must not contain quotes.
                body = "{\"client_id\":\"" + qyxx.X_APP_CLIENTID + "\",\"redirect_uri\":\"" + qyxx.redirect_uri + "\",\"smscode_id\":\"" + qyxx.kxtxcatch.smscode_id + "\",\"smsCode\":\"" + smsCode + "\",\"uuid\":\"" + qyxx.kxtxcatch.uuid + "\"}";

                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");

                if (returnvalue)
                {
                    JObject data = JObject.Parse(outData);
                    if (data["datagram"]["relationPoList"] != null)
                    {
                        foreach (JToken item in data["datagram"]["relationPoList"])
                        {
                            // Unlike accountLogin, both "01" and "02" lead to zrrLogin here. Only
                            // the first list entry is ever checked.
                            if (item["qrzt"].ToString() == "01" || item["qrzt"].ToString() == "02")
                            {
                                return zrrLogin(ref qyxx, out outCode, out outData, item["zrrlx"].ToString());
                            }
                            else if (item["qrzt"].ToString() == "00")
                            {
                                return quickLogin(ref qyxx, out outCode, out outData, item["zrrlx"].ToString());
                            }
                            else
                            {
                                outCode = "49011";
                                return false;
                            }
                        }
                        // Reached only for an empty relationPoList array.
                        outCode = "49010";
                        return false;
                    }
                    // Direct login: the code is kept for verifyCode and the token is kept for
                    // later calls.
                    qyxx.kxtxcatch.code = data["datagram"]["code"].ToString();
                    qyxx.kxtxcatch.access_token = data["datagram"]["access_token"].ToString();

                    new_login(ref qyxx);

                    if (qyxx.kxtxcatch.Cookie["token"] == null)
                        qyxx.kxtxcatch.Cookie.Add(new Cookie("token", qyxx.kxtxcatch.access_token, "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                    else
                        qyxx.kxtxcatch.Cookie["token"].Value = qyxx.kxtxcatch.access_token;

                    // The SMS path marks new_login_qd, not new_login_dzswj as accountLogin does.
                    qyxx.new_login_qd = true;
                }
                else
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return returnvalue;
            }
        }


        /// <summary>
        /// Agent SMS login. After the code is accepted, it either switches straight to the client
        /// company through userinfo, changeUser_getqylist and changeUser, or it pages through
        /// enterpriseList to find AgentCompanyTaxNo and finishes with passwordLoginTwo.
        /// </summary>
        public static bool SmsMessageLogin_daili(ref LoginCache qyxx, out string outCode, out string outData, string smsCode)

        {
            bool retry = false;
            // Saves the agent's own credit code before anything runs. passwordLoginTwo later
            // replaces qysh with the client's code, and changeUser_getqylist receives this saved
            // value.
            qyxx.daili_qysh = qyxx.qysh;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;

            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);

                url = serviceUrl + "/sys-api/v1.0/auth/agency/SmsMessageLogin";
                body = "{\"client_id\":\"" + qyxx.X_APP_CLIENTID + "\",\"redirect_uri\":\"" + qyxx.redirect_uri + "\",\"smscode_id\":\"" + qyxx.kxtxcatch.smscode_id + "\",\"smsCode\":\"" + smsCode + "\",\"uuid\":\"" + qyxx.kxtxcatch.uuid + "\"}";

                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");
                // The raw response is logged on every pass, including failures, before any
                // parsing.
                LogHelper.Log(LogFileName, outData);

                if (returnvalue)
                {
                    // With an empty type, the response is not parsed. The method returns true with
                    // outCode 30003.
                    if (qyxx.type != "")
                    {
                        JObject data = JObject.Parse(outData);

                        // An access_token in the response means the agent session is already
                        // issued. Otherwise the response carries a uuid and page info for choosing
                        // a client company.
                        if (data["datagram"]["access_token"] != null)
                        {
                            qyxx.kxtxcatch.access_token = data["datagram"]["access_token"].ToString();

                            new_login(ref qyxx);

                            qyxx.kxtxcatch.code = data["datagram"]["code"].ToString();

                            if (qyxx.kxtxcatch.Cookie["token"] == null)
                                qyxx.kxtxcatch.Cookie.Add(new Cookie("token", qyxx.kxtxcatch.access_token, "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                            else
                                qyxx.kxtxcatch.Cookie["token"].Value = qyxx.kxtxcatch.access_token;

                            qyxx.new_login_qd = true;

                            // userinfo fills qyxx.userinfo, and its relatedType is passed to the
                            // company lookup that follows.
                            if (userinfo(ref qyxx, out outCode, out outData, true))
                            {
                                string dl_qylist_json = "";
                                // body is passed by ref and overwritten by changeUser_getqylist.
                                // The original login body is no longer needed, and the new one is
                                // what changeUser posts.
                                if (!changeUser_getqylist(qyxx, out outCode, out outData, out dl_qylist_json, qyxx.daili_qysh, qyxx.AgentCompanyTaxNo, qyxx.userinfo.relatedType, ref body))
                                    return false;
                                return changeUser(ref qyxx, out outCode, out outData, body);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // This uuid is used both as the code field for enterpriseList and as
                            // the uuid for passwordLoginTwo.
                            string uuid = data["datagram"]["uuid"].ToString();

                            // int.Parse throws if pageInfo.total is missing or not numeric. There
                            // is no try block here.
                            int total = int.Parse(data["datagram"]["pageInfo"]["total"].ToString());

                            int pageNum = 1;

                            int pageSize = 50;

                            // Pages are requested while their start offset is below total. For
                            // example, total 120 with pageSize 50 fetches pages 1, 2 and 3
                            // (offsets 0, 50, 100) and stops at page 4 (offset 150). A total of 0
                            // requests nothing.
                            while ((pageNum - 1) * pageSize < total)
                            {
                                // data is replaced by each page's response. A failed page request
                                // ends the whole search with that page's outCode and outData.
                                if (enterpriseList(ref qyxx, pageNum, pageSize, uuid, out outCode, out outData))
                                    data = JObject.Parse(outData);
                                else
                                    return false;
                                if (data["datagram"]["items"] != null)
                                {
                                    foreach (JToken item in data["datagram"]["items"])
                                    {
                                        // The first item whose uniqueIdentity equals
                                        // AgentCompanyTaxNo ends the search. No further pages are
                                        // requested.
                                        if (item["uniqueIdentity"].ToString() == qyxx.AgentCompanyTaxNo)
                                        {
                                            return passwordLoginTwo(ref qyxx, out outCode, out outData, qyxx.AgentCompanyTaxNo, uuid);
                                        }
                                    }
                                }
                                pageNum++;
                            }
                            // Reached after all pages are checked without a match, or when total
                            // is 0. Unlike most failures here, outData holds a fixed message
                            // instead of the server response.
                            outCode = "49010";
                            outData = "账户未开通此企业";
                            return false;
                        }
                    }
                    else
                    {
                        outCode = "30003";
                        return returnvalue;
                    }
                }
                else
                {
                    // The key-refresh retry covers only the SMS login request itself. Failures in
                    // enterpriseList, userinfo or changeUser are returned without it.
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Fetches one page of the agent's client companies. The code argument is sent as the
        /// "code" field, and SmsMessageLogin_daili passes the uuid there. The response is not
        /// parsed; the caller reads items and pageInfo from outData.
        /// </summary>
        public static bool enterpriseList(ref LoginCache qyxx, int pageNum, int pageSize, string code, out string outCode, out string outData)
        {
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;
            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);

                url = serviceUrl + "/sys-api/v1.0/auth/agency/enterpriseList";
                // pageSize and pageNum go in as bare JSON numbers. shxydm is always empty and flag
                // is always true.
                body = "{\"code\":\"" + code + "\",\"pageSize\":" + pageSize + ",\"pageNum\":" + pageNum + ",\"shxydm\":\"\",\"flag\":true}";

                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");

                if (!returnvalue)
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return returnvalue;
            }
        }


        /// <summary>
        /// Completes the agent login for one client company, identified by creditCode, using the
        /// uuid from the agent SMS login. It then makes the client's credit code the active qysh
        /// and keeps the new token.
        /// </summary>
        public static bool passwordLoginTwo(ref LoginCache qyxx, out string outCode, out string outData, string creditCode, string uuid)

        {
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;

            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);

                url = serviceUrl + "/sys-api/v1.0/auth/agency/quick/passwordLoginTwo";
                body = "{\"creditCode\":\"" + creditCode + "\",\"client_id\":\"" + qyxx.X_APP_CLIENTID + "\",\"redirect_uri\":\"" + qyxx.redirect_uri + "\",\"uuid\":\"" + uuid + "\"}";

                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");

                if (returnvalue)
                {
                    JObject data = JObject.Parse(outData);

                    // daili_gaizheng receives qysh before it is replaced on the next line.
                    // Swapping these two lines would pass the client's code instead.
                    daili_gaizheng(ref qyxx, qyxx.qysh);

                    // From here on, qysh is the client company. The agent's own code survives only
                    // in daili_qysh, which SmsMessageLogin_daili sets.
                    qyxx.qysh = creditCode;

                    // Only the token is taken from this response. kxtxcatch.code is left as it
                    // was.
                    qyxx.kxtxcatch.access_token = data["datagram"]["access_token"].ToString();

                    new_login(ref qyxx);

                    if (qyxx.kxtxcatch.Cookie["token"] == null)
                        qyxx.kxtxcatch.Cookie.Add(new Cookie("token", qyxx.kxtxcatch.access_token, "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                    else
                        qyxx.kxtxcatch.Cookie["token"].Value = qyxx.kxtxcatch.access_token;

                    qyxx.new_login_qd = true;
                }
                else
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return returnvalue;
            }
        }

        /// <summary>
        /// Final login step once the person-to-company relation is in place: after qrzt "00", or
        /// after authorizeRelation succeeds. It sends relatedType and the stored uuid, then keeps
        /// the returned code and token.
        /// </summary>
        public static bool quickLogin(ref LoginCache qyxx, out string outCode, out string outData, string relatedType)
        {
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;
            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);

                url = serviceUrl + "/sys-api/v1.0/auth/enterprise/quick/quickLogin";
                // relatedType comes from the zrrlx field of the relation list. The uuid comes from
                // accountLogin or the SMS login.
                body = "{\"client_id\":\"" + qyxx.X_APP_CLIENTID + "\",\"redirect_uri\":\"" + qyxx.redirect_uri + "\",\"relatedType\":\"" + relatedType + "\",\"uuid\":\"" + qyxx.kxtxcatch.uuid + "\"}";

                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");

                if (returnvalue)
                {
                    JObject data = JObject.Parse(outData);

                    qyxx.kxtxcatch.code = data["datagram"]["code"].ToString();
                    qyxx.kxtxcatch.access_token = data["datagram"]["access_token"].ToString();

                    new_login(ref qyxx);

                    if (qyxx.kxtxcatch.Cookie["token"] == null)
                        qyxx.kxtxcatch.Cookie.Add(new Cookie("token", qyxx.kxtxcatch.access_token, "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                    else
                        qyxx.kxtxcatch.Cookie["token"].Value = qyxx.kxtxcatch.access_token;

                    qyxx.new_login_qd = true;

                    // The uuid is cleared only after success, so it is a one-time credential here.
                    // A later quickLogin or zrrLogin without a fresh login would send an empty
                    // uuid.
                    qyxx.kxtxcatch.uuid = "";
                }
                else
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return returnvalue;
            }
        }
        /// <summary>
        /// Logs in as the natural person for the given relatedType and keeps that token. It then
        /// passes the returned uid, fid and reg_number to authorizeRelation, which confirms the
        /// relation and chains into quickLogin.
        /// </summary>
        public static bool zrrLogin(ref LoginCache qyxx, out string outCode, out string outData, string relatedType)
        {
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;
            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);

                url = serviceUrl + "/sys-api/v1.0/auth/enterprise/quick/zrrLogin";
                body = "{\"relatedType\":\"" + relatedType + "\",\"client_id\":\"" + qyxx.X_APP_CLIENTID + "\",\"redirect_uri\":\"" + qyxx.redirect_uri + "\",\"uuid\":\"" + qyxx.kxtxcatch.uuid + "\"}";

                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");

                if (returnvalue)
                {
                    JObject data = JObject.Parse(outData);

                    qyxx.kxtxcatch.code = data["datagram"]["code"].ToString();
                    qyxx.kxtxcatch.access_token = data["datagram"]["access_token"].ToString();

                    new_login(ref qyxx);

                    if (qyxx.kxtxcatch.Cookie["token"] == null)
                        qyxx.kxtxcatch.Cookie.Add(new Cookie("token", qyxx.kxtxcatch.access_token, "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                    else
                        qyxx.kxtxcatch.Cookie["token"].Value = qyxx.kxtxcatch.access_token;

                    qyxx.new_login_qd = true;

                    // ToString throws if any of uid, fid or reg_number is missing from the
                    // datagram.
                    string uid = data["datagram"]["uid"].ToString();
                    string fid = data["datagram"]["fid"].ToString();
                    string reg_number = data["datagram"]["reg_number"].ToString();

                    // The outCode and outData handed back to the caller are those left by
                    // authorizeRelation and the quickLogin inside it. The bool returned is also
                    // authorizeRelation's result.
                    returnvalue = authorizeRelation(ref qyxx, out outCode, out outData, uid, fid, reg_number, relatedType);
                }
                else
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return returnvalue;
            }
        }

        /// <summary>
        /// Confirms the natural person's relation to the company with the identifiers from
        /// zrrLogin. On success it returns the result of quickLogin, which replaces the token set
        /// by zrrLogin.
        /// </summary>
        public static bool authorizeRelation(ref LoginCache qyxx, out string outCode, out string outData, string uid, string fid, string reg_number, string relatedType)
        {
            bool retry = false;
            while (true)
            {
                string serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                Dictionary<string, string> headers = get_headers_kx(qyxx);

                string url = serviceUrl + "/sys-api/v1.0/idm/internal/natural/authorizeRelation";
                string body = "{\"uid\":\"" + uid + "\",\"fid\":\"" + fid + "\",\"reg_number\":\"" + reg_number + "\",\"relatedType\":\"" + relatedType + "\"}";

                bool returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");
                if (returnvalue)
                {
                    // quickLogin still reads kxtxcatch.uuid, which zrrLogin leaves untouched, so
                    // the uuid from the first login step is still available here.
                    return quickLogin(ref qyxx, out outCode, out outData, relatedType);
                }
                else
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return returnvalue;
            }
        }

        /// <summary>
        /// Requests a new captcha for the current client_id and redirect_uri. The response is
        /// returned raw in outData for the caller to use. Nothing apart from the cookie jar is
        /// stored in qyxx.
        /// </summary>
        public static bool getCaptcha(ref LoginCache qyxx, out string outCode, out string outData)
        {
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;
            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);

                url = serviceUrl + "/sys-api/v1.0/auth/wh/captcha/generate";
                body = "{\"client_id\":\"" + qyxx.X_APP_CLIENTID + "\",\"redirect_uri\":\"" + qyxx.redirect_uri + "\"}";

                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2", false);
                // Both the result and the full response are logged on every pass.
                LogHelper.Log(LogFileName, returnvalue.ToString() + "=>" + log_qyxx(qyxx));
                LogHelper.Log(LogFileName, "outData=>" + outData);

                if (!returnvalue)
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return returnvalue;
            }
        }

        /// <summary>
        /// Posts a captcha answer whose JSON body the caller builds completely. The same body is
        /// sent again on the single key-refresh retry.
        /// </summary>
        public static bool verifyCaptcha(ref LoginCache qyxx, string body, out string outCode, out string outData)
        {
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            bool returnvalue;
            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);

                url = serviceUrl + "/sys-api/v1.0/auth/wh/captcha/check";

                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2", false);
                LogHelper.Log(LogFileName, returnvalue.ToString() + "=>" + log_qyxx(qyxx));
                // Only whether an access token is present is logged, not its value.
                LogHelper.Log(LogFileName, "access_token=>" + (string.IsNullOrEmpty(qyxx.kxtxcatch.access_token) ? "(empty)" : "(set)"));
                LogHelper.Log(LogFileName, "outData=>" + outData);

                if (!returnvalue)
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }
                return returnvalue;
            }
        }

        /// <summary>
        /// Exchanges kxtxcatch.code, left by verifyLogin or one of the login steps, for a new
        /// access_token. It keeps that token as a cookie and in kxtxcatch, then marks
        /// new_login_dzswj.
        /// </summary>
        public static bool verifyCode(ref LoginCache qyxx, out string outCode, out string outData, string redirect_uri)

        {
            bool retry = false;
            string serviceUrl;
            Dictionary<string, string> headers;
            string url;
            string body;
            bool returnvalue;
            while (true)
            {
                serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                headers = get_headers_kx(qyxx);

                url = serviceUrl + "/sys-api/v1.0/auth/oauth2/verifyCode";
                // Uses the redirect_uri argument, not qyxx.redirect_uri, so the caller picks the
                // target of the exchange.
                body = "{\"code\":\"" + qyxx.kxtxcatch.code + "\",\"redirect_uri\":\"" + redirect_uri + "\"}";

                returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");
                LogHelper.Log(LogFileName, returnvalue.ToString() + "=>" + log_qyxx(qyxx));

                if (returnvalue)
                {
                    JObject data = JObject.Parse(outData);

                    string access_token = data["datagram"]["access_token"].ToString();

                    if (qyxx.kxtxcatch.Cookie["token"] == null)
                        qyxx.kxtxcatch.Cookie.Add(new Cookie("token", access_token, "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                    else
                        qyxx.kxtxcatch.Cookie["token"].Value = access_token;

                    qyxx.kxtxcatch.access_token = access_token;

                    new_login(ref qyxx);
                    qyxx.new_login_dzswj = true;
                }
                else
                {
                    if (!retry && key_error(outData))
                    {
                        retry = true;
                        getkey(ref qyxx, out outCode, out outData);
                        continue;
                    }
                }

                return returnvalue;
            }
        }
        /// <summary>
        /// Checks whether the stored session is still valid for client_id and redirect_uri, and
        /// keeps the returned code for verifyCode. On error 2101 it tries once to reload newer
        /// cookies from the local cache before giving up.
        /// </summary>
        public static bool verifyLogin(ref LoginCache qyxx, out string outCode, out string outData, string redirect_uri)
        {
            bool retry = false;
            // The client id is copied before the loop because getkey and GetQyxx_local_first_kxyx
            // both receive qyxx by ref and may change it.
            string X_APP_CLIENTID = qyxx.X_APP_CLIENTID;
            while (true)
            {
                // Restoring the client id on every pass makes a retry send the same client_id as
                // the first attempt.
                qyxx.X_APP_CLIENTID = X_APP_CLIENTID;
                string serviceUrl = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
                Dictionary<string, string> headers = get_headers_kx(qyxx);

                string url = serviceUrl + "/sys-api/v1.0/auth/user/verifyLogin";
                string body = "{\"client_id\":\"" + qyxx.X_APP_CLIENTID + "\",\"redirect_uri\":\"" + redirect_uri + "\"}";

                bool returnvalue = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2");
                LogHelper.Log(LogFileName, returnvalue.ToString() + "=>" + log_qyxx(qyxx));
                LogHelper.Log(LogFileName, "outData=>" + outData);
                // This try block is unique to this method. Parse errors and exceptions from the
                // cache reload are turned into false, with the exception text in outData.
                try
                {

                    if (returnvalue)
                    {
                        JObject data = JObject.Parse(outData);

                        // Only the code is kept. The token cookie and kxtxcatch.access_token are
                        // left unchanged.
                        qyxx.kxtxcatch.code = data["datagram"]["code"].ToString();
                        LogHelper.Log(LogFileName, "返回企业信息=>" + log_qyxx(qyxx));
                        return returnvalue;
                    }
                    else
                    {
                        if (!retry && key_error(outData))
                        {
                            retry = true;
                            getkey(ref qyxx, out outCode, out outData);
                            continue;
                        }
                        // This path shares the same retry flag as the key refresh, so at most one
                        // recovery of either kind is attempted.
                        if (!retry && kx_code(outData) == "2101")
                        {
                            LogHelper.Log(LogFileName, "获取最新=>" + (string.IsNullOrEmpty(qyxx.kxtxcatch.access_token) ? "(empty)" : "(set)"));
                            // The cache lookup key depends on the mode: for an agent it is
                            // AgentCompanyTaxNo, account and type joined together, and otherwise
                            // it is qyxx.id.
                            if (GetQyxx_local_first_kxyx(qyxx.daili ? qyxx.AgentCompanyTaxNo + qyxx.account + qyxx.type : qyxx.id, out outCode, ref qyxx))
                            {
                                // The reload overwrote qyxx, so the next pass sends the reloaded
                                // cookies while using the client id restored at the top of the
                                // loop.
                                retry = true;
                                LogHelper.Log(LogFileName, "已获取到有效的最新cookie=>" + (string.IsNullOrEmpty(qyxx.kxtxcatch.access_token) ? "(empty)" : "(set)"));
                                continue;
                            }
                            else
                            {
                                LogHelper.Log(LogFileName, "未获取到");

                                // 49403 returns straight away. Every other failed reload reaches
                                // the same false return after logging outData.
                                if (outCode == "49403")
                                {
                                    return false;
                                }
                            }
                        }

                        LogHelper.Log(LogFileName, outData);
                        return false;
                    }
                }
                catch (Exception ee)
                {
                    outData = ee.ToString();
                    LogHelper.Log(LogFileName, "Exception=>" + ee.ToString());
                    return false;
                }
            }
        }




    }
}
