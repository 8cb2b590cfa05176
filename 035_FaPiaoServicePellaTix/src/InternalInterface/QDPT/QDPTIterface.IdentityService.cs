/*
 * Signs in to the tax authority's unified identity service on behalf of one LoginCache and calls
 * its endpoints: fetching the logged-in user, switching company, listing agent relations, QR-code
 * login and login records. Every endpoint method builds its URL from the tpass and RegionName
 * fields on port 8443, gets headers from get_headers_kx, and sends the request through KXTXHTTP.
 * KXTXHTTP transforms the body with the keys held in qyxx.kxtxcatch, retries the transport, and
 * normalises the JSON reply. When a call fails and key_error recognises the reply, the caller runs
 * getkey once, jumps back to rebuild headers and URL, and tries again. Successful logins write the
 * new access_token into both kxtxcatch and its "token" cookie, then call new_login so that every
 * other stored session is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.CommonBase;
using System.Net;
using FaPiaoService;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax;

namespace FaPiaoService.PellaTix.InternalInterface.QDPT
{
    public partial class QDPTIterface
    {
        /// <summary>
        /// Fetches the current user's profile and checks that it belongs to this company. It
        /// returns false with "40004" when none of creditCode, taxpayer_id, tax_file_no or
        /// trust_code equals qysh, or AgentCompanyTaxNo when qyxx.daili is set, compared
        /// case-insensitively. Passing yanzheng_daili = true skips that ownership check. On success
        /// it copies user fields into qyxx.userinfo and records the cookies with ETaxLogin.addTGC.
        /// </summary>
        public static bool userinfo(ref LoginCache qyxx, out string outCode, out string outData, bool yanzheng_daili = false)
        {
            // Nothing in the code shown sets key_error_ to true, so the block that tests it does
            // not run from here.
            bool key_error_ = false;
            // Keeps the key-refresh retry to one per call: after getkey the flag is set, and a
            // second key error falls through to return false.
            bool key_error_2 = false;
        L1:
            LogHelper.Log(LogFileName, "begin userinfo");
            string base_url = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
            Dictionary<string, string> headers = get_headers_kx(qyxx);

            string url = base_url + "/sys-api/v1.0/auth/oauth2/userinfo";

            // The token is spliced into the JSON text without escaping, so it must not contain
            // quote characters.
            string body = "{\"access_token\":\"" + qyxx.kxtxcatch.access_token + "\"}";

            bool result = false;
            // With an empty access_token no request is sent, and the caller sees "40000" with
            // empty outData.
            outCode = "40000";
            outData = "";
            if (!string.IsNullOrEmpty(qyxx.kxtxcatch.access_token))
            {

                // jie_json is false here, so datagram may still be a JSON string; the parsing at
                // L2 handles that.
                result = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2", false);
                LogHelper.Log(LogFileName, result.ToString() + "=>" + log_qyxx(qyxx));
                LogHelper.Log(LogFileName, outData);
                LogHelper.Log(LogFileName, "end userinfo");
            }
            else
            {
                LogHelper.Log(LogFileName, "access_token为空");
            }
            if (result)
            {
                //api调用成功后在判断统一认获取key是否失效
                goto L2;
            }
            // A blocked-IP code returns at once, without a key refresh, because retrying cannot
            // succeed.
            if (outCode == "49403") //ip被屏蔽了
            {
                return false;
            }
            if (!key_error_2 && key_error(outData))
            {
                key_error_2 = true;
                // getkey replaces the keys in qyxx, and goto L1 rebuilds the headers from them
                // before resending.
                getkey(ref qyxx, out outCode, out outData);
                goto L1;
            }
            //如果是退出了登录状态，那么就把这次登录的all_token设置为失效，下次登录就需要重新登录生成新的all_token
           if(login_out_error(outData)) qyxx.kx_un_token = qyxx.kxtxcatch.access_token;
           return false;
        L2:
            if (result)
            {
                JObject jsonData1 = JObject.Parse(outData);

                // Turns a string datagram that holds an object into a real JObject, so that the
                // field lookups below work whatever form KXTXHTTP returned.
                if (((JValue)jsonData1["datagram"]).ToString().StartsWith("{")) jsonData1["datagram"] = JObject.Parse(((JValue)jsonData1["datagram"]).ToString());
                if (!yanzheng_daili)
                {
                    string taxpayer_id1 = (((JValue)jsonData1["datagram"]["creditCode"]).ToString()).ToUpper();
                    string taxpayer_id2 = (((JValue)jsonData1["datagram"]["taxpayer_id"]).ToString()).ToUpper();
                    string tax_file_no = (((JValue)jsonData1["datagram"]["tax_file_no"]).ToString()).ToUpper();
                    string trust_code = (((JValue)jsonData1["datagram"]["trust_code"]).ToString()).ToUpper();
                    // An agent session compares against the managed company's AgentCompanyTaxNo,
                    // not the agent's own qysh.
                    string qysh = qyxx.daili ? qyxx.AgentCompanyTaxNo : qyxx.qysh;
                    if (taxpayer_id1 != qysh.ToUpper() && taxpayer_id2 != qysh.ToUpper() && tax_file_no != qysh.ToUpper() && trust_code != qysh.ToUpper())
                    {
                        LogHelper.Log(LogFileName, "cookie信息非本企业的 判定为失效会话=>" + outData);
                        outCode = "40004";
                        return false;
                    }
                }


                qyxx.userinfo.user_id = ((JValue)jsonData1["datagram"]["user_id"]).ToString();
                qyxx.userinfo.user_name = ((JValue)jsonData1["datagram"]["user_name"]).ToString();
                qyxx.userinfo.id_card = ((JValue)jsonData1["datagram"]["id_card"]).ToString();
                // Falls back to the phone field when mobile has fewer than 11 characters, for
                // example an empty or masked value.
                qyxx.userinfo.mobile = ((JValue)jsonData1["datagram"]["mobile"]).ToString().Length < 11 ? ((JValue)jsonData1["datagram"]["phone"]).ToString() : ((JValue)jsonData1["datagram"]["mobile"]).ToString();
                // relatedType and agency_enterprise_id are optional in the reply, and
                // selectRelationList_daili later reads agency_enterprise_id.
                if ((JValue)jsonData1["datagram"]["relatedType"]!=null) qyxx.userinfo.relatedType = ((JValue)jsonData1["datagram"]["relatedType"]).ToString();
                if ((JValue)jsonData1["datagram"]["agency_enterprise_id"]!=null) qyxx.userinfo.agency_enterprise_id = ((JValue)jsonData1["datagram"]["agency_enterprise_id"]).ToString();

                ETaxLogin.addTGC(qyxx.qysh, qyxx.account, qyxx.pwd, qyxx.type, "", qyxx.kxtxcatch.Cookie, "", "");
                if (key_error_)
                {
                    if (!outData.Contains(qyxx.daili ? qyxx.AgentCompanyTaxNo : qyxx.qysh))
                    {
                        LogHelper.Log(LogFileName, "outData=>" + outData);
                        outCode = "40004";
                        return false;
                    }
                    SaveLoginCache(qyxx, false, false);
                }
            }
            return result;
        }
        /// <summary>
        /// 查找相对应的企业信息列表
        /// </summary>
        /// <param name="qyxx"></param>
        /// <param name="outCode"></param>
        /// <param name="outData"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool selectRelationList(ref LoginCache qyxx, out string outCode, out string outData, string body)
        {
            bool key_error_2 = false;
        //正常登录也需要验证密钥失效
        L1:
            string base_url = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
            Dictionary<string, string> headers = get_headers_kx(qyxx);

            string url = base_url + "/sys-api/v1.0/idm/internal/relation/selectRelationList";

            LogHelper.Log(LogFileName, body);

            bool result = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2", true);
            LogHelper.Log(LogFileName, outData);
            if (result)
            {
                //api调用成功后在判断统一认获取key是否失效
                goto H2;
            }

            if (!key_error_2 && key_error(outData))
            {
                key_error_2 = true;
                getkey(ref qyxx, out outCode, out outData);
                goto L1;
            }
            return false;
        H2:
            return result;
        }
        /// <summary>
        /// Drops the stored DZSWJ_TGC value by setting it to an empty string.
        /// </summary>
        public static void etax_old_cookie_clear(ref LoginCache qyxx)//DZSWJ_TGC
        {
            qyxx.DZSWJ_TGC = "";
        }

        public static void dwsb_cookie_clear(ref LoginCache qyxx)
        {
            // Replaces the dwsbf session with a fresh instance, so none of its previous state
            // survives.
            qyxx.DwsbfSession = new dwsbf();
        }

        /// <summary>
        /// Clears every stored downstream session, then sets new_login_dzswj so that those sessions
        /// are set up again. It must run after a new access token is obtained, because sessions
        /// tied to the old identity would otherwise be reused.
        /// </summary>
        public static void new_login(ref LoginCache qyxx)
        {
            //清除老cookie

            qd_cookie_clear(ref qyxx);
            etax_cookie_clear(ref qyxx);
            etax_szzh_cookie_clear(ref qyxx);
            etax_szzh_sbss_cookie_clear(ref qyxx);
            etax_old_cookie_clear(ref qyxx);
            dwsb_cookie_clear(ref qyxx);
            qyxx.new_login_dzswj = true;
        }
        /// <summary>
        /// Switches the session to another company described by body, which must contain a
        /// creditCode field. It fails with "49001" before any request when there is no access
        /// token. On success qysh becomes that creditCode, and the returned access_token replaces
        /// the old one in both kxtxcatch and its "token" cookie.
        /// </summary>
        public static bool changeUser(ref LoginCache qyxx, out string outCode, out string outData, string body)
        {
            bool key_error_2 = false;
        L1:
            if (string.IsNullOrEmpty(qyxx.kxtxcatch.access_token))
            {
                outCode = "49001";
                outData = "企业登录已失效";
                return false;
            }
            string base_url = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
            Dictionary<string, string> headers = get_headers_kx(qyxx);

            string url = base_url + "/sys-api/v1.0/auth/oauth2/changeUser";
            bool s = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2", true);
            LogHelper.Log(LogFileName, "changeUser_api result=>" + s.ToString() + " qyxx=>" + log_qyxx(qyxx));
            if (s) goto H2;
            LogHelper.Log(LogFileName, outData);
            if (!key_error_2 && key_error(outData))
            {
                key_error_2 = true;
                getkey(ref qyxx, out outCode, out outData);
                goto L1;
            }
            return false;
            H2:
            if (s)
            {
                kx_cookie_clear(ref qyxx);
                // Runs before qysh is overwritten on the next line, so daili_gaizheng sees the
                // state from before the switch plus daili_qysh.
                daili_gaizheng(ref qyxx, qyxx.daili_qysh);
                qyxx.qysh = JsonConvert.DeserializeObject<JObject>(body)["creditCode"].ToString();
                JObject jsonData1 = JObject.Parse(outData);
                string access_token = (((JValue)jsonData1["datagram"]["access_token"]).ToString());
                // The "token" cookie is created if it is absent, otherwise updated in place, so
                // that exactly one token cookie is held for the portal host.
                if (qyxx.kxtxcatch.Cookie["token"] == null) qyxx.kxtxcatch.Cookie.Add(new System.Net.Cookie("token", access_token, "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                else qyxx.kxtxcatch.Cookie["token"].Value = access_token;
                qyxx.kxtxcatch.access_token = access_token; ;
                // new_login follows the token update, so the downstream sessions are rebuilt for
                // the new company; code is stored afterwards from the same reply.
                new_login(ref qyxx);
                qyxx.kxtxcatch.code = (((JValue)jsonData1["datagram"]["code"]).ToString());
                LogHelper.Log(LogFileName, "changeUser_api new_qyxx=>" + log_qyxx(qyxx));
            }
            return s;
        }
        /// <summary>
        /// Pages through the agent's relation list looking for creditCode. When it is found,
        /// realationStatus is set from that entry and true is returned. Otherwise outData lists
        /// every identity seen, or reports that the account is not an agent for creditCode when
        /// datagram is an empty array.
        /// </summary>
        public static bool selectRelationList_daili(ref LoginCache qyxx, out string outCode, out string outData, string creditCode, ref string realationStatus)
        {
            outCode = "49090";

            JObject jsonData1;
            // total starts at 100 only so that the first page is requested; it is overwritten from
            // each reply. With pageSize 50 and a reported total of 120, pages 1 to 3 are fetched:
            // (3-1)*50 = 100 < 120, but (4-1)*50 = 150 is not below 120, so the loop stops.
            int total = 100;
            int pageNo = 1;
            int pageSize = 50;
            string list = "";
            while ((pageNo - 1) * pageSize < total)
            {
                // Needs userinfo.user_id and agency_enterprise_id, which a successful userinfo
                // call fills in.
                string body = "{\"fid\":\"\",\"uid\":\"" + qyxx.userinfo.user_id + "\",\"uniqueIdentity\":\"" + creditCode + "\",\"optype\":\"1\",\"queryScene\":\"111\",\"relatedStatus\":\"\",\"maskingFlag\":\"0\",\"agencyfid\":\"" + qyxx.userinfo.agency_enterprise_id + "\",\"enterpriseName\":\"\",\"pageNo\":" + pageNo + ",\"pageSize\":" + pageSize + ",\"syncFlag\":\"\"}";
                if (selectRelationList(ref qyxx, out outCode, out outData, body))
                {
                    jsonData1 = JObject.Parse(outData);
                    if (jsonData1["datagram"] != null && jsonData1["datagram"].ToString() == "[]")
                    {
                        outData = "当前账号未代理" + creditCode;
                        return false;
                    }
                    else if (jsonData1["datagram"]["total"] == null)
                    {
                        // A reply without datagram.total ends the search with false, leaving
                        // outData as the raw reply.
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                total = int.Parse(jsonData1["datagram"]["total"].ToString());
                if (jsonData1["datagram"]["relationList"] != null)
                {
                    foreach (var item in jsonData1["datagram"]["relationList"])
                    {
                        if (item["uniqueIdentity"].ToString() == creditCode)
                        {
                            realationStatus = item["realationStatus"].ToString();
                            return true;
                        }
                        // Collects the non-matching identities so that the final message can name
                        // the companies this account may log in for.
                        list += item["uniqueIdentity"].ToString() + ",";
                    }
                }
                pageNo++;
            }
            outData = "当前账号只能代理登录以下企业：" + list.TrimEnd(',');
            return false;
        }

        /// <summary>
        /// Requests a QR code for login, retrying once after a key refresh. The reply is returned
        /// as-is in outData, because jie_json is false.
        /// </summary>
        public static bool createQRCode(ref LoginCache qyxx, string body, out string outCode, out string outData)
        {
            bool key_error_2 = false;
        L1:
            //通过密钥对组合需要的cookie信息调用api接口
            string base_url = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
            Dictionary<string, string> headers = get_headers_kx(qyxx);

            string url = base_url + "/sys-api/v1.0/auth/qrcodeLogin/createQRCode";
            bool s = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2", false);
            LogHelper.Log(LogFileName, s.ToString() + "=>" + log_qyxx(qyxx));
            LogHelper.Log(LogFileName, "outData=>" + outData);

            if (s)
            {
                //api调用成功后在判断统一认获取key是否失效
                goto H2;
            }
            if (!key_error_2 && key_error(outData))
            {
                key_error_2 = true;
                getkey(ref qyxx, out outCode, out outData);
                goto L1;
            }
            return false;
        H2:
            return s;
        }
        /// <summary>
        /// Polls the QR-code login. When the decoded datagram carries an access_token, that token
        /// becomes the session's token and the downstream sessions are reset. A reply without
        /// access_token still returns true, so the caller must inspect outData to tell that the
        /// scan is still pending.
        /// </summary>
        public static bool verifyQRCode(ref LoginCache qyxx, string body, out string outCode, out string errMsg, out string outData)
        {
            errMsg = "";

            bool key_error_2 = false;
        L1:
            //通过密钥对组合需要的cookie信息调用api接口
            string base_url = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
            Dictionary<string, string> headers = get_headers_kx(qyxx);

            string url = base_url + "/sys-api/v1.0/auth/qrcodeLogin/verifyQRCode";
            bool s = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2", false);
            LogHelper.Log(LogFileName, s.ToString() + "=>" + log_qyxx(qyxx));
            LogHelper.Log(LogFileName, "outData=>" + outData);

            if (s)
            {
                //api调用成功后在判断统一认获取key是否失效
                goto H2;
            }
            if (!key_error_2 && key_error(outData))
            {
                key_error_2 = true;
                getkey(ref qyxx, out outCode, out outData);
                goto L1;
            }
            return false;
        H2:
            JObject jsonData1 = JObject.Parse(outData);

            // jie_json is false for this call, so datagram is a JSON string that must be parsed
            // separately here.
            JObject jo1 = JObject.Parse(((JValue)jsonData1["datagram"]).ToString());
            if (jo1["access_token"] != null)
            {
                qyxx.kxtxcatch.code = (((JValue)jo1["code"]).ToString());
                qyxx.kxtxcatch.access_token = (((JValue)jo1["access_token"]).ToString());
                // new_login runs before the token cookie is written, so the cookie update comes
                // after the session reset.
                new_login(ref qyxx);
                if (qyxx.kxtxcatch.Cookie["token"] == null) qyxx.kxtxcatch.Cookie.Add(new System.Net.Cookie("token", qyxx.kxtxcatch.access_token, "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                else qyxx.kxtxcatch.Cookie["token"].Value = qyxx.kxtxcatch.access_token;
                qyxx.new_login_dzswj = true;
            }

            return s;
        }
        /// <summary>
        /// Fetches an app-authorisation QR code through the same request-and-retry path; jie_json
        /// is true, so an object datagram arrives parsed.
        /// </summary>
        public static bool getQrCode(ref LoginCache qyxx, string body, out string outCode, out string outData)
        {
            bool key_error_2 = false;
        L1:
            //通过密钥对组合需要的cookie信息调用api接口
            string base_url = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
            Dictionary<string, string> headers = get_headers_kx(qyxx);

            string url = base_url + "/sys-api/v1.0/auth/qrCodeAuthApp/getQrCode";
            bool s = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2", true);
            LogHelper.Log(LogFileName, s.ToString() + "=>" + log_qyxx(qyxx));
            LogHelper.Log(LogFileName, "outData=>" + outData);

            if (s)
            {
                //api调用成功后在判断统一认获取key是否失效
                goto H2;
            }
            if (!key_error_2 && key_error(outData))
            {
                key_error_2 = true;
                getkey(ref qyxx, out outCode, out outData);
                goto L1;
            }
            return false;
        H2:
            return s;
        }
        /// <summary>
        /// Completes login with the app-authorised QR code. On success it stores the new token the
        /// same way as verifyQRCode, saves the cache, and then continues with Login. As a result,
        /// the return value, outCode, errMsg and outData all come from that Login call, not from
        /// this endpoint.
        /// </summary>
        public static bool qrCodeAuthAppLoginByEwmEA(ref LoginCache qyxx, string body, out string outCode, out string errMsg, out string outData)
        {
            errMsg = "";
            bool key_error_2 = false;
        L1:
            //通过密钥对组合需要的cookie信息调用api接口
            string base_url = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
            Dictionary<string, string> headers = get_headers_kx(qyxx);

            string url = base_url + "/sys-api/v1.0/auth/qrCodeAuthApp/qrCodeAuthAppLoginByEwmEA";
            bool s = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2", false);
            LogHelper.Log(LogFileName, s.ToString() + "=>" + log_qyxx(qyxx));
            LogHelper.Log(LogFileName, "outData=>" + outData);
            if (s)
            {
                //api调用成功后在判断统一认获取key是否失效
                goto H2;
            }
            if (!key_error_2 && key_error(outData))
            {
                key_error_2 = true;
                getkey(ref qyxx, out outCode, out outData);
                goto L1;
            }
            return false;

        H2:
            JObject jsonData1 = JObject.Parse(outData);
            JObject jo1 = JObject.Parse(((JValue)jsonData1["datagram"]).ToString());
            if (jo1["access_token"] != null)
            {
                qyxx.kxtxcatch.code = (((JValue)jo1["code"]).ToString());
                qyxx.kxtxcatch.access_token = (((JValue)jo1["access_token"]).ToString());
                new_login(ref qyxx);
                if (qyxx.kxtxcatch.Cookie["token"] == null) qyxx.kxtxcatch.Cookie.Add(new System.Net.Cookie("token", qyxx.kxtxcatch.access_token, "/", qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn"));
                else qyxx.kxtxcatch.Cookie["token"].Value = qyxx.kxtxcatch.access_token;
                qyxx.new_login_dzswj = true;
                // The cache is saved before Login runs, so the new token is persisted even if the
                // later login steps fail.
                SaveLoginCache(qyxx, false, false);
                return Login(ref qyxx, "1", false, out outCode, out errMsg, out outData, true, true,true);
            }
            return s;
        }

        /// <summary>
        /// Queries the company's login records between startTime and endTime. It first reloads qyxx
        /// by id through GetQyxx_local_first and returns "49001" if that fails.
        /// </summary>
        public static bool companyAuth(ref LoginCache qyxx, out string outCode, out string outData,string startTime,string endTime, string pageNum,string pageSize,string userName="")
        {
            if (!GetQyxx_local_first(qyxx.id, ref qyxx))
            {
                outCode = "49001";
                outData = "企业未登录";
                return false;
            }
            bool key_error_2 = false;
        L1:
            //通过密钥对组合需要的cookie信息调用api接口
            string base_url = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
            Dictionary<string, string> headers = get_headers_kx(qyxx);

            string url = base_url + "/sys-api/v1.0/log/inquiry/companyAuth";
            // pageNum and pageSize are inserted without quotes, so they must be numeric text;
            // result is fixed to "1" and the other filters are left empty.
            string body= "{\"creditCode\":\"" + qyxx.qysh + "\",\"loginType\":\"\",\"userName\":\""+ userName + "\",\"naturalType\":\"\",\"result\":\"1\",\"startTime\":\"" + startTime + "\",\"endTime\":\"" + endTime + "\",\"pageNum\":" + pageNum + ",\"pageSize\":" + pageSize + "}";
            bool s = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2", false);

            if (s)
            {
                //api调用成功后在判断统一认获取key是否失效
                goto H2;
            }
            if (!key_error_2 && key_error(outData))
            {
                key_error_2 = true;
                getkey(ref qyxx, out outCode, out outData);
                goto L1;
            }
            return false;

            H2:
            if (s)
            {
                JObject jsonData1 = JObject.Parse(outData);
                // Only a "1000" reply has outData replaced by the datagram text; any other code
                // keeps the whole JSON reply.
                if (((JValue)jsonData1["code"]).ToString() == "1000")
                {
                    outData=((JValue)jsonData1["datagram"]).ToString();
                }
            }
            return s;
        }
        /// <summary>
        /// Generic caller for any path under the same host, with the same single key-refresh retry.
        /// url_ must begin with "/" because it is appended directly after the port.
        /// </summary>
        public static bool tpass_api(ref LoginCache qyxx, out string outCode, out string outData, string url_, string body)
        {
            bool key_error_2 = false;
        L1:
            //通过密钥对组合需要的cookie信息调用api接口
            string base_url = "https://" + qyxx.tpass + "." + qyxx.RegionName + ".chinatax.gov.cn:8443";
            Dictionary<string, string> headers = get_headers_kx(qyxx);

            string url = base_url + url_;
            bool s = KXTXHTTP(url, body, headers, ref qyxx.kxtxcatch.Cookie, out outCode, out outData, qyxx, "POST", "0", "2", false);

            if (s)
            {
                //api调用成功后在判断统一认获取key是否失效
                goto H2;
            }
            if (!key_error_2 && key_error(outData))
            {
                key_error_2 = true;
                getkey(ref qyxx, out outCode, out outData);
                goto L1;
            }
            return false;
            H2:

            return s;
        }
        /// <summary>
        /// Detects the wrong-account-or-password message in a reply. Text that is not valid JSON
        /// throws in Parse and yields false, even if it contains that message.
        /// </summary>
        public static bool acnt_pwd_error(string outData)
        {
            try
            {
                JObject jsonData1 = JObject.Parse(outData);

                if (outData.Contains("账号或密码错误")) return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Shared request path. It transforms the body according to encryptCode, sends it up to
        /// three times, and rewrites outData as normalised JSON. Any encryptCode other than "0" or
        /// "2" returns false with empty outCode and outData. A reply whose code is not "1000" still
        /// fills outData, so callers can pass it to key_error.
        /// </summary>
        private static bool KXTXHTTP(string url, string postDataStr, Dictionary<string, string> headers, ref CookieCollection cookies, out string outCode, out string outData, LoginCache qyxx, string Method = "POST", string zipCode = "0", string encryptCode = "0", bool jie_json = true)
        {
            // A missing privateKey is replaced through getkey before the body is transformed,
            // because both branches below use it.
            if(qyxx.kxtxcatch.privateKey== "") { LogHelper.Log(LogFileName, "privateKey空了=>" + log_qyxx(qyxx));
                getkey(ref qyxx, out outCode, out outData);
            };
            outCode = "";
            outData = "";
            bool result = false;
            // The untransformed body is kept for the upload record at the end.
            var body = postDataStr;
            switch (encryptCode)
            {
                case "0":
                    // encryptCode "0" passes the plain body, with a yyyyMMddHHmmss timestamp, to
                    // GetStreamString together with privateKey.
                    postDataStr = tool.GetStreamString(zipCode, encryptCode, postDataStr, DateTime.Now.ToString("yyyyMMddHHmmss"), qyxx.kxtxcatch.privateKey);
                    break;
                case "2":
                    LogHelper.Log(LogFileName, "body=>" + postDataStr);
                    // encryptCode "2" first runs the body through J4_E with privkey_datagram, then
                    // wraps the result with GetStreamString2 and privateKey.
                    postDataStr = tool.J4_E (postDataStr, qyxx.kxtxcatch.privkey_datagram);
                    postDataStr = tool.GetStreamString2(zipCode, encryptCode, postDataStr, DateTime.Now.ToString("yyyyMMddHHmmss"), qyxx.kxtxcatch.privateKey);
                    break;
                default:
                    return false;
            }
            DateTime st = DateTime.Now;
            for (int i = 0; i < 3; i++)
            {
                // The JkkBridge setting for "hebei_kx" chooses the transport; both use POST with a
                // 120000 ms timeout, whatever Method is passed.
                if (!JkkBridge.shiyong("hebei_kx")) result = HTTPRequest(url, postDataStr, headers, ref cookies, out outCode, out outData, "POST", true, 120000);
                else result = HTTPRequest_jkk_kx(url, postDataStr, headers, ref cookies, out outCode, out outData, "POST", true, 120000);
                if (result)
                {
                    break;
                }
                else
                {
                    // Stops retrying on the blocked-IP code, so at most one request is sent in
                    // that case.
                    if (outCode == "49403") //ip被屏蔽了
                    {
                        LogHelper.Log(LogFileName, "ip被封，取消重试");
                        break;
                    }
                    LogHelper.Log(LogFileName, "失败了，重试=>" + i);
                }
            }
            if (result)
            {
                JObject jsonData1;
                jsonData1 = JObject.Parse(outData);
                if (jsonData1["code"] != null && ((JValue)jsonData1["code"]).ToString() == "1000")
                {
                    // When the reply reports encryptCode "2", a non-empty datagram is passed
                    // through J4_D with the same privkey_datagram used on the way out.
                    if (((JValue)jsonData1["encryptCode"]).ToString() == "2")
                    {
                        if (jsonData1["datagram"] != null && ((JValue)jsonData1["datagram"]).ToString() != "") jsonData1["datagram"] = tool.J4_D(((JValue)jsonData1["datagram"]).ToString(), qyxx.kxtxcatch.privkey_datagram);
                    }
                }
                else
                {
                    result = false;
                }
                if (jie_json)
                {
                    // With jie_json set, a datagram string that starts with "{" is replaced by its
                    // parsed object, so outData nests it as JSON and not as an escaped string.
                    if (jsonData1["datagram"] != null && ((JValue)jsonData1["datagram"]).ToString().StartsWith("{")) jsonData1["datagram"] = JObject.Parse(((JValue)jsonData1["datagram"]).ToString());
                }
                
                outData = jsonData1.ToString();
                if (acnt_pwd_error(outData))
                {
                    // Marks password failures with the code "pwderr", even though result is
                    // already false for a non-"1000" reply.
                    outCode = "pwderr";
                }
            }
            else
            {
                // When every attempt fails and the host check reports a problem, an exception asks
                // the user to fix the hosts configuration; the upload below is then skipped.
                if (DomainCheck2.host_chinatax())
                {
                    throw new InvalidOperationException("请修改host配置文件，可以在首页下载检测工具修复或联系技服人员。");
                }
            }
            upLoadInfo.upload(7, url, st, result, "", DateTime.Now, outCode, body, outData);
            return result;
        }
        /// <summary>
        /// Reads the config on every call. The static fwq_daili_ changes only when the key is
        /// present, so an earlier value persists otherwise. Because IsCompanyAllowed returns true,
        /// this returns true for every qysh.
        /// </summary>
        public static bool fwq_daili(string qysh)
        {
            JObject jo = otherPro.web_config();
            if (jo["fwq_daili"] != null) fwq_daili_ = jo["fwq_daili"].ToString();
            if (fwq_daili_ == "1") return true;
            else if (IsCompanyAllowed(qysh)) return true;
            else return false;
        }
        /// <summary>
        /// Re-reads the "hhzx" config key on each access and is true only when it equals "1"; if
        /// the key is missing, the last stored hhzxSetting applies.
        /// </summary>
        public static bool BypassLocalUserInfo
        {
            get
            {
                JObject jo = otherPro.web_config();
                if (jo["hhzx"] != null) hhzxSetting = jo["hhzx"].ToString();
                return hhzxSetting == "1";
            }
        }
        /// <summary>
        /// A region-level "huakuai" setting decides the result ("1" gives true, any other value
        /// false); when the region or the key is absent, the result is true.
        /// </summary>
        static bool using_huakuai(LoginCache qyxx)
        {
            JObject jo = otherPro.web_config();
            if (jo[qyxx.RegionCode] != null && jo[qyxx.RegionCode]["huakuai"] != null) return jo[qyxx.RegionCode]["huakuai"].ToString() == "1";
            return true;
        }
        public static bool IsCompanyAllowed(string qysh)
        {
            return true;
        }
        /// <summary>
        /// Picks the login server setting. test_365 forces "365"; otherwise the region's APP_login
        /// or APP_login_daili is used, then the top-level key of the same name, and "365" when none
        /// is found.
        /// </summary>
        public static string using_qd_fwq(LoginCache qyxx)
        {
            if (test_365) return "365";
            JObject jo = otherPro.web_config();
            if (jo[qyxx.RegionCode] != null)
            {
                // For an agent session, a region without APP_login_daili falls through to the
                // top-level setting instead of returning.
                if (qyxx.daili)
                {
                    if (jo[qyxx.RegionCode]["APP_login_daili"] != null) return jo[qyxx.RegionCode]["APP_login_daili"].ToString();
                }
                else if (jo[qyxx.RegionCode]["APP_login"] != null) return jo[qyxx.RegionCode]["APP_login"].ToString();
            }
            
            if (qyxx.daili)
            {
                if (jo["APP_login_daili"] != null) return jo["APP_login_daili"].ToString();
            }
            else
            {
                if (jo["APP_login"] != null) return jo["APP_login"].ToString();
                
            }
            return "365";
        }
    }
}
