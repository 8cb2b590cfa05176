/*
 * Client for a back-end service whose base URL is read from an ini file. Each wrapper builds a
 * JSON body, and CommonPost AES-encrypts it, wraps it as {"p": ...}, posts it and decrypts the
 * reply. A reply code of "200" means success; otherwise "msg" is copied into errormsg. getToken
 * stores a bearer token in the shared PublicVar.G_Token under a lock, and the other calls send
 * that token, so it must have run first; getZSKL is the only method that calls it itself. Errors
 * inside the try blocks are logged and returned as false instead of thrown.
 */
using System;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Threading;
using InterfaceModel;
using devicePwd = FaPiaoService.PellaTix.StrategyFunction.OldFunction.devicePwd;
namespace SelteNia
{
    public class ObbezoSvrInft
    {
        /// <summary>
        /// Set once when the class is first used and reread by most calls. CommonPost needs each
        /// url to start with this value, because it cuts that many characters off the front to name
        /// its log file.
        /// </summary>
        internal static string URL = PublicVar.GetBackSvrUrl();
        /// <summary>
        /// Escapes a value so it can be spliced into hand-built JSON. JsonConvert.ToString returns
        /// a quoted JSON literal, and the outer quotes are dropped: for example, a"b becomes a\"b.
        /// Null is treated as empty.
        /// </summary>
        private static string JsonText(string value)
        {
            string quoted = JsonConvert.ToString(value ?? "");
            return quoted.Substring(1, quoted.Length - 2);
        }
        /// <summary>
        /// Returns true when the exchange completed, with the decrypted reply in resp. False means
        /// the transport, encryption or decryption failed, not that the service refused the
        /// request. With logBody false, both bodies appear as *** in the log files.
        /// </summary>
        internal static bool CommonPost(string url, string req, ref string resp, string token = "", bool logBody = true)
        {
            string appId = "YOUR_APP_ID_16CH";
            string key = "YOUR_AES_KEY_16C";
            try
            {
                string p =  Common.AESEncrypt.AesEncrypt(req, appId, key);
                // The encrypted text is placed into a one-field JSON object exactly as it is, with
                // no escaping.
                p = "{\"p\":\"" + p + "\"}";
                resp = "";
                resp = Common.HttpHelper.HttpPost(url, p, token, "", 900000, false);
                resp = Common.AESEncrypt.AesDecrypt(resp, appId, key);

                // For example, a url of URL + "user/quip/updateOnline" gives the file name
                // user_quip_updateOnline.log.
                string fileName = url.Substring(URL.Length).Replace("/","_") + ".log";
                string reqLog = logBody ? req : "***";
                string respLog = logBody ? resp : "***";
                //写日志
                if (!Directory.Exists(PublicVar.LogPath))
                {
                    Directory.CreateDirectory(PublicVar.LogPath);
                }
                try
                {
                    // The per-endpoint file is overwritten each time and holds only the latest
                    // exchange. The dated .list file appends every exchange of that day.
                    File.WriteAllText(PublicVar.LogPath + fileName, "请求报文：\r\n" + reqLog + "\r\n应答报文：\r\n" + respLog, Encoding.UTF8);
                    File.AppendAllText(PublicVar.LogPath + DateTime.Now.ToString("yyyyMMdd_") + fileName + ".list", "【" + DateTime.Now.ToLongTimeString() + "】请求报文：\r\n" + reqLog + "\r\n应答报文：\r\n" + respLog + "\r\n", Encoding.UTF8);
                }
                catch (IOException logEx)
                {
                    // A failure to write the log is only reported; the call still counts as
                    // successful.
                    Common.LogHelper.WriteLine("异常： 【CommonPost】 写日志 Url：" + url + " Message:" + logEx.Message);
                }

                return true;
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine("异常： 【CommonPost】 Url：" + url + " Message:" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Serialises token refreshes, so concurrent callers do not each request a new token.
        /// </summary>
        public static readonly object getTokenLock = new object();
        /// <summary>
        /// Returns true at once while the cached token has more than 30 minutes left. Otherwise it
        /// fetches a new token and stores it, with its expiry, in PublicVar. A refusal from the
        /// service puts its msg into errormsg; a transport failure leaves errormsg untouched.
        /// </summary>
        public static bool getToken(ref string errormsg)
        {
            bool b = false;
            try
            {
                // The ref flag is set only once the lock is actually held, so the finally block
                // releases the lock only if it was acquired.
                Monitor.Enter(getTokenLock, ref b);
                // For example, a token that expires in 45 minutes is reused, while one that
                // expires in 20 minutes is refreshed.
                if (!string.IsNullOrEmpty(PublicVar.G_Token) && (PublicVar.G_TokenDead.AddMinutes(-30) > DateTime.Now))
                    return true;

                URL = PublicVar.GetBackSvrUrl();
                string appId = "YOUR_APP_ID";
                string appKey = "YOUR_APP_SECRET";
                string method = "auth/v1.0/auth-bin/token/get";

                string req = "{\"appid\":\"" + appId + "\",\"passwd\":\"" + appKey + "\"}";
                string resp = "";
                // Passing logBody false keeps the credentials out of the log files.
                if (CommonPost(URL + method, req, ref resp, "", false))
                {
                    JObject joResp = JObject.Parse(resp);
                    string code = joResp["code"].ToString();
                    if (code == "200")
                    {
                        JToken jtBody = joResp["data"];
                        PublicVar.G_Token = jtBody["token"].ToString();
                        // expires_in is read as a number of seconds counted from now.
                        PublicVar.G_TokenDead = DateTime.Now.AddSeconds(Convert.ToInt32(jtBody["expires_in"]));
                        return true;
                    }
                    else
                    {
                        errormsg = joResp["msg"].ToString();
                        return false;
                    }
                }
                else
                {
                    return false;
                }


            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine("异常： 【getToken】 Message:" + ex.Message);
                return false;
            }
            finally
            {
                if (b) Monitor.Exit(getTokenLock);
            }
        }

        //设备维护接口
        //ssyf：所属月份
        //qysh：税号
        //fjh：分机号
        //sbbh：设备编号
        //sblx：设备类型 1会税勾选 2会税认证 3会税抵扣 4国税 5地税
        //ycb：远程报1未报2非远程3无风险4改征期报3
        //yqk：远程抄1未抄2非远程抄征期抄3
        //remark：备注
        //update_status:更新状态（0：增量更新、1：全量更新）
        //updateTime：增量更新时更新时间（yyyy-MM-dd HH:mm:ss）
        //online：工作台在线状态 0 离线 1 在线
        public static bool quipTaxSave(string ssyf, string qysh, string fjh, string sbbh, string sblx
            , string ycb, string yqk, string remark, string update_status, string updateTime,string online ,ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string method = "user/quip/quipTaxSave";
                // online is escaped and spliced into the template before string.Format runs, so
                // its braces are doubled to survive the formatting. Every other value goes through
                // the numbered placeholders. trusteeType and rittalType are always sent empty.
                string body = @"""taxperiod"":""{0}"",""qysh"":""{1}"",""fjh"":""{2}"",""quipNo"":""{3}"",""sblx"":""{4}"",""trusteeType"":"""",""rittalType"":"""",""cbZt"":""{5}"",""qkZt"":""{6}"",""online"":""" + JsonText(online).Replace("{", "{{").Replace("}", "}}") + @""",""remark"":""{7}"",""update_status"":""{8}"",""updateTime"":""{9}""";
                // The outer braces are added after Format, because literal braces inside the
                // template would be read as placeholders.
                body = "{" + string.Format(body, JsonText(ssyf), JsonText(qysh), JsonText(fjh), JsonText(sbbh), JsonText(sblx), JsonText(ycb), JsonText(yqk), JsonText(remark), JsonText(update_status), JsonText(updateTime)) + "}";
                string resp = "";
                Common.LogHelper.WriteLine("设备税期更新:req " + body);
                // Uses whatever token getToken last stored; this method does not refresh the
                // token.
                if (CommonPost(URL + method, body, ref resp, PublicVar.G_Token))
                {
                    Common.LogHelper.WriteLine("设备税期更新:resp " + resp);
                    JObject joResp = JObject.Parse(resp);
                    string code = joResp["code"].ToString();
                    if (code == "200")
                    {
                        return true;
                    }
                    else
                    {
                        errormsg = joResp["msg"].ToString();
                        return false;
                    }
                }
                // Reached when CommonPost fails; errormsg keeps its previous value in that case.
                return false;
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine("异常： 【quipTaxSave】 Message:" + ex.Message);
                return false;
            }

        }

        //工作跟进日志
        //ssq：税期
        //qysh：税号
        //ycb：远程报1未报2非远程3无风险
        //yqk：远程抄1未抄2非远程抄征期抄3
        //ygx：远程勾选1未报2非远程3无发票
        //ytj：远程推送1未报2不远程3通过
        //yqm：远程签名1未报2非远程
        //updateTime：增量更新时更新时间（yyyy-MM-dd HH:mm:ss）
        //online：工作台在线状态 0 离线 1 在线
        public static bool statusSave(string ssq, string qysh, string ycb, string yqk, string ygx, string ytj, string yqm, string updateTime
            ,string online ,ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string method = "user/workfollow/statusSave";
                // Follows the same pattern as quipTaxSave. accountPeriod, voucherNum and status
                // are always sent empty.
                string body = @"""taxperiod"":""{0}"",""qysh"":""{1}"",""cbzt"":""{2}"",""qkzt"":""{3}"",""gxzt"":""{4}"",""tjzt"":""{5}"",""qmzt"":""{6}"",""accountPeriod"":"""",""voucherNum"":"""",""status"":"""",""online"":""" + JsonText(online).Replace("{", "{{").Replace("}", "}}") + @""",""updateTime"":""{7}""";
                body = "{" + string.Format(body, JsonText(ssq), JsonText(qysh), JsonText(ycb), JsonText(yqk), JsonText(ygx), JsonText(ytj), JsonText(yqm), JsonText(updateTime)) + "}";
                string resp = "";
                Common.LogHelper.WriteLine("工作跟进更新:req " + body);
                if (CommonPost(URL + method, body, ref resp, PublicVar.G_Token))
                {
                    Common.LogHelper.WriteLine("工作跟进更新:resp " + resp);
                    JObject joResp = JObject.Parse(resp);
                    string code = joResp["code"].ToString();
                    if (code == "200")
                    {
                        return true;
                    }
                    else
                    {
                        errormsg = joResp["msg"].ToString();
                        return false;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine("异常： 【statusSave】 Message:" + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Maps jxcnt, jxje and jxzt to inputNum, inputVat and inputStatus, and xxcnt and xxje to
        /// outputNum and outputVat. The reply is handled the same way as in the other save calls.
        /// </summary>
        public static bool taxPeriodSave(string ssq, string qyid,string qysh, string jxcnt, string jxje, string jxzt, string xxcnt
            , string xxje, string remark, string update_status, string updateTime, string online, ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string method = "user/quip/taxPeriodSave";
                // dqny is the current month as yyyyMM, taken from the clock at call time rather
                // than from ssq. id is always sent empty.
                string body = @"""id"":"""",""taxperiod"":""{0}"",""enterpriseId"":""{1}"",""qysh"":""{2}"",""inputNum"":""{3}"",""inputVat"":""{4}"",""inputStatus"":""{5}"",""outputNum"":""{6}"",""outputVat"":""{7}"",""online"":""" + JsonText(online).Replace("{", "{{").Replace("}", "}}") + @""",""remark"":""{8}"",""update_status"":""{9}"",""dqny"":""" + DateTime.Now.ToString("yyyyMM") + @""",""updateTime"":""{10}""";
                body = "{" + string.Format(body, JsonText(ssq), JsonText(qyid), JsonText(qysh), JsonText(jxcnt), JsonText(jxje), JsonText(jxzt), JsonText(xxcnt), JsonText(xxje), JsonText(remark), JsonText(update_status), JsonText(updateTime)) + "}";
                Common.LogHelper.WriteLine("票据更新:req " + body);
                string resp = "";
                if (CommonPost(URL + method, body, ref resp, PublicVar.G_Token))
                {
                    Common.LogHelper.WriteLine("票据更新:resp " + resp);
                    JObject joResp = JObject.Parse(resp);
                    string code = joResp["code"].ToString();
                    if (code == "200")
                    {
                        return true;
                    }
                    else
                    {
                        errormsg = joResp["msg"].ToString();
                        return false;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine("异常： 【taxPeriodSave】 Message:" + ex.Message);
                return false;
            }
        }
        //服务器设备维护
        //设备配置保存
        //qyid
        //userid
        //qysh：企业税号
        //quip_id：认证/官方设备编号
        //quip_fjh：认证/官方设备分机号
        //quip_pwd：认证/官方登录密码
        //quip_no：抵扣/发票管理系统设备编号
        //tax_id：地税Id
        //tax_cardid：地税Ukeyid
        //tax_pwd：地税登录密码
        public static bool settingSave(string qyid,string userid, string qysh
            , string quip_id, string quip_fjh, string quip_pwd, string quip_no, string tax_id, string tax_cardid, string tax_pwd, ref string errormsg)
        {
            // The doubled braces become literal braces after Format. The body carries a
            // one-element quip array and a single tax object.
            string req = @"{{""entId"":""{0}"",""userId"":""{1}"",""qysh"":""{2}"",""quip"":[{{""sbid"":""{3}"",""fjh"":""{4}"",""password"":""{5}"",""quip_no"":""{6}""}}],""tax"":{{""id"":""{7}"",""card_id"":""{8}"",""password"":""{9}""}}}}";
            req = string.Format(req, JsonText(qyid), JsonText(userid), JsonText(qysh), JsonText(quip_id), JsonText(quip_fjh), JsonText(quip_pwd), JsonText(quip_no), JsonText(tax_id), JsonText(tax_cardid), JsonText(tax_pwd));
            // Delegates the post and the reply handling to the raw-JSON overload.
            return settingSave(req, ref errormsg);
        }
        public static bool settingSave(string req,ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string method = "user/entSetting/settingSave";
                string resp = "";
                // Passes logBody false because the body carries passwords.
                if (CommonPost(URL + method, req, ref resp, PublicVar.G_Token, false))
                {
                    JObject joResp = JObject.Parse(resp);
                    string code = joResp["code"].ToString();
                    if (code == "200")
                    {
                        return true;
                    }
                    else
                    {
                        errormsg = joResp["msg"].ToString();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine("异常： 【settingSave】 Message:" + ex.Message);
                return false;
            }
        }

        #region getSetting 接口：查询设备信息   
        public static bool getSetting(string sblx, string sbbh, string qyid, string userid, string qysh, string type, string fjh, string quip_no
            , ref string etaxid, ref string etax_cardid, ref string etax_pwd, ref string quip_id, ref string quip_pwd
            , ref string resp, ref string errormsg)
        {
            try
            {
                string method = "user/entSetting/getSetting";
                // The request always sends fjh and quip_no as empty strings. The fjh argument is
                // used only to pick an entry out of the reply.
                string req = @"{{""entId"":""{0}"",""userId"":""{1}"",""qysh"":""{2}"",""type"":""{3}"",""fjh"":"""",""quip_no"":""""}}";
                req = string.Format(req, JsonText(qyid), JsonText(userid), JsonText(qysh), JsonText(type), JsonText(fjh), JsonText(quip_no));
                return getSetting(req, sblx, fjh, sbbh, ref resp, ref etaxid, ref etax_cardid, ref etax_pwd, ref quip_id, ref quip_pwd, ref errormsg);

            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine("异常： 【getSetting】 Message:" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// resp receives the raw decrypted reply. Tax credentials are copied from data.tax. Each
        /// quip entry whose sblx matches is then checked: type "4" is matched on quip_no against
        /// sbbh, and any other type on fjh. On a match, quip_id and quip_pwd are set; if several
        /// entries match, the last one wins, and if none match, both keep the values the caller
        /// passed in.
        /// </summary>
        public static bool getSetting(string req, string sblx, string fjh, string sbbh, ref string resp, ref string etaxid, ref string etax_cardid, ref string etax_pwd
            , ref string quip_id, ref string quip_pwd, ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string method = "user/entSetting/getSetting";
                if (CommonPost(URL + method, req, ref resp, PublicVar.G_Token, false))
                {
                    JObject joResp = JObject.Parse(resp);
                    string code = joResp["code"].ToString();
                    if (code == "200")
                    {
                        JToken jtInfo = joResp["data"];

                        // A JSON null or empty tax gives empty credentials, because its ToString
                        // is "". If the tax key is missing entirely, the lookup throws and the
                        // call returns false.
                        etaxid = string.IsNullOrEmpty(jtInfo["tax"].ToString()) ? "" : jtInfo["tax"]["id"].ToString();
                        etax_cardid = string.IsNullOrEmpty(jtInfo["tax"].ToString()) ? "" : jtInfo["tax"]["card_id"].ToString();
                        etax_pwd = string.IsNullOrEmpty(jtInfo["tax"].ToString()) ? "" : jtInfo["tax"]["password"].ToString();
                        JArray jaQuip = (JArray)jtInfo["quip"];
                        foreach (JToken jt in jaQuip)
                        {
                            if (sblx == jt["sblx"].ToString())
                            {
                                if (jt["sblx"].ToString() == "4")
                                {
                                    if (sbbh == jt["quip_no"].ToString())
                                    {
                                        quip_id = jt["sbid"].ToString();
                                        quip_pwd = jt["password"].ToString();
                                    }
                                }
                                else
                                {
                                    if (fjh == jt["fjh"].ToString())
                                    {
                                        quip_id = jt["sbid"].ToString();
                                        quip_pwd = jt["password"].ToString();
                                    }
                                }
                            }
                        }
                        // Returns true even when no device entry matched.
                        return true;
                    }
                    else
                    {
                        Common.LogHelper.WriteLine("getSetting请求失败，返回=》" + resp);
                        errormsg = joResp["msg"].ToString();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine("异常： 【getSetting】 Message:" + ex.Message);
                return false;
            }
        }
        #endregion

        //驱动助手配置接口：在线离线状态同步
        public static bool updateOnline(string qysh, string sblx, string fjh, string quipNo, string online,ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string method = "user/quip/updateOnline";
                // The tab characters are just whitespace between JSON members and do not change
                // the parsed body.
                string body = "\t\"qysh\":\"{0}\",\t\"sblx\":\"{1}\",\t\"fjh\":\"{2}\",\t\"quipNo\":\"{3}\",\t\"online\":\"{4}\"";
                body = "{" + string.Format(body, JsonText(qysh), JsonText(sblx), JsonText(fjh), JsonText(quipNo), JsonText(online)) + "}";
                Common.LogHelper.WriteLine("工作台在线状态更新:req " + body);
                string resp = "";
                if (CommonPost(URL + method, body, ref resp, PublicVar.G_Token))
                {
                    Common.LogHelper.WriteLine("工作台在线状态更新:resp " + resp);
                    JObject joResp = JObject.Parse(resp);
                    string code = joResp["code"].ToString();
                    if (code == "200")
                    {
                        return true;
                    }
                    else
                    {
                        errormsg = joResp["msg"].ToString();
                        return false;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine("异常： 【updateOnline】 Message:" + ex.Message);
                return false;
            }
        }

        //获取证书口令
        public static bool getZSKL(string qysh, string sblx, string fjh, string quipNo, ref string zskl, ref string errormsg)
        {
            try
            {
                #region 取缓存的证书口令
                // A cached password for this device number is returned without contacting the
                // service.
                zskl = devicePwd.getZSKL(quipNo);
                if (!string.IsNullOrEmpty(zskl)) return true;
                #endregion

                // The token is refreshed here because this may be the first service call the
                // process makes.
                if (!getToken(ref errormsg)) { zskl = ""; return false; }

                URL = PublicVar.GetBackSvrUrl();
                string method = "user/enterprise/selectQuipPassword";
                string body = @"""qysh"":""{0}"",""sblx"":""{1}"",""fjh"":""{2}"",""quip_no"":""{3}""";
                body = "{" + string.Format(body, JsonText(qysh), JsonText(sblx), JsonText(fjh), JsonText(quipNo)) + "}";
                Common.LogHelper.WriteLine("获取证书口令:req " + body);
                string resp = "";
                if (CommonPost(URL + method, body, ref resp, PublicVar.G_Token, false))
                {
                    // The reply contains the password, so only its arrival is logged. CommonPost
                    // also masks it, because logBody is false.
                    Common.LogHelper.WriteLine("获取证书口令:resp 已接收");

                    JObject joResp = JObject.Parse(resp);
                    string code = joResp["code"].ToString();
                    if (code == "200")
                    {
                        zskl = joResp["data"]["password"].ToString();
                        // Caches the password under the device number, so later calls for the same
                        // device skip the request.
                        devicePwd.addZSKL(quipNo, zskl);
                        return true;
                    }
                    else
                    {
                        zskl = "";
                        errormsg = joResp["msg"].ToString();
                        return false;
                    }
                }
                // When CommonPost fails, zskl keeps whatever the cache lookup returned.
                return false;
            }
            catch (Exception ex)
            {
                Common.LogHelper.WriteLine("异常： 【updateOnline】 Message:" + ex.Message);
                return false;
            }
        }

    }

}
