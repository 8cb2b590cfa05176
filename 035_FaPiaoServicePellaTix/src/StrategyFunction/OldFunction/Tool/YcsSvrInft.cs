/*
 * Client for the back-office server. Every call builds a JSON body, encrypts it with fixed AES-CBC
 * settings, wraps it as {"p":"…"}, posts it, decrypts the reply and treats only a "code" of "200"
 * as success. getToken fetches the access token and caches it in PublicVar.G_Token and
 * G_TokenDead. The save, status and setting calls only read that token, so a caller runs getToken
 * first; getZSKL obtains one itself. Failures return false, with the server's "msg" in errormsg
 * when it answered. Exceptions are logged, not thrown, except in IXTADOR_updSyncLog.
 */
using FaPiaoService.PellaTix.CommonBase.Crypto;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using FaPiaoService.PellaTix.StrategyFunction.OldFunction.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool
{
    /// <summary>
    /// All members are static, so the token, the base URL and the logger are shared by every caller
    /// in the process.
    /// </summary>
    public class YcsSvrInft
    {
        /// <summary>
        /// AES加密（CBC）
        /// </summary>
        public static string AesEncrypt(string str, string key, string iv)
        {
            // Null or empty input yields null. CommonPost concatenates that null as an empty
            // string, so an empty request goes out as {"p":""}.
            if (string.IsNullOrEmpty(str)) return null;
            // Key and IV are used as their UTF-8 bytes, so their byte lengths must suit AES: 16,
            // 24 or 32 for the key and 16 for the IV.
            byte[] toEncryptArray = AESHelper.Encrypt(Encoding.UTF8.GetBytes(str), Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv), CipherMode.CBC, PaddingMode.PKCS7);
            return Convert.ToBase64String(toEncryptArray, 0, toEncryptArray.Length);

        }

        /// <summary>
        /// AES解密（CBC）
        /// </summary>
        public static string AesDecrypt(string str, string key, string iv)
        {
            // An empty or null reply decrypts to null. CommonPost still returns true, and the
            // caller's JObject.Parse then throws, which the caller's catch logs.
            if (string.IsNullOrEmpty(str)) return null;
            byte[] toEncryptArray = AESHelper.Decrypt(Convert.FromBase64String(str), Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv), CipherMode.CBC, PaddingMode.PKCS7);
            return Encoding.UTF8.GetString(toEncryptArray);

        }
        /// <summary>
        /// Shared transport for every call here. It returns true whenever encryption, posting and
        /// decryption finish without throwing, whatever the server's code, so callers still check
        /// "code" themselves. The token is handed to HttpHelper.HttpPost, and getToken passes none.
        /// </summary>
        internal static bool CommonPost(string url, string req, ref string resp, string token = "")
        {
            // The same key and IV encrypt the request and decrypt the reply, so both directions
            // depend on them.
            string key = "<AES_KEY>";
            string iv = "<AES_IV>";
            try
            {
                string encryptReq = AesEncrypt(req, key, iv);
                // The Base64 ciphertext holds no quote or backslash, so it can sit inside the JSON
                // string without escaping.
                encryptReq = "{\"p\":\"" + encryptReq + "\"}";
                // Cleared before posting, so a caller finds an empty string rather than an older
                // reply if HttpPost throws.
                resp = "";
                resp = HttpHelper.HttpPost(url, encryptReq, token);
                resp = AesDecrypt(resp, key, iv);
                // Only reached on success; failures are logged by the catch below together with
                // the exception message.
                LogHelper.WriteLine("请求地址：" + url);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("异常： 【CommonPost】 Url：" + url + " Message:" + ex.Message);
                return false;
            }

        }
        private static string JsonEsc(string s)
        {
            if (s == null) return "";
            string quoted = JsonConvert.ToString(s);
            return quoted.Substring(1, quoted.Length - 2);
        }
        /// <summary>
        /// Static initialisers run in textual order, so this logger exists before HttpHelper below
        /// receives it; swapping the two fields would hand HttpHelper a null logger.
        /// </summary>
        private static LogHelper_old LogHelper = new LogHelper_old("YcsSvrInft");
        private static HttpHelper_old HttpHelper = new HttpHelper_old(LogHelper);
        /// <summary>
        /// Shared base URL. Most methods reassign it before posting, while IXTADOR_updSyncLog uses
        /// whatever value it last held. Paths are appended with no separator, so the base must end
        /// with one.
        /// </summary>
        internal static string URL = PublicVar.GetBackSvrUrl();
        /// <summary>
        /// Serialises token refresh, so concurrent callers cannot fetch a new token at the same
        /// time.
        /// </summary>
        public static readonly object getTokenLock = new object();
        public static bool getToken(ref string errormsg)
        {
            try
            {
                lock (getTokenLock)
                {
                    // A cached token is reused until 30 minutes before it expires. Example:
                    // expires_in 7200 sets G_TokenDead two hours ahead, so for the next 90 minutes
                    // this returns true without a request, and later calls fetch a new token.
                    if (!string.IsNullOrEmpty(PublicVar.G_Token) && PublicVar.G_TokenDead.AddMinutes(-30) > DateTime.Now)
                    {
                        return true;
                    }
                    URL = PublicVar.GetBackSvrUrl();
                    string url = @"auth/v1.0/auth-bin/token/get";
                    string req = "{\"appid\":\"<APP_ID>\",\"passwd\":\"<APP_PASSWORD>\"}";
                    string resp = "";
                    // Posted without a token, since this request is the one that obtains it.
                    if (CommonPost(URL + url, req, ref resp))
                    {
                        JObject response = JObject.Parse(resp);
                        // A reply missing "code", "data", "token", "expires_in" or "msg" throws
                        // here or below and ends in the catch, returning false.
                        string code = response["code"].ToString();
                        if (code == "200")
                        {
                            JToken data = response["data"];
                            PublicVar.G_Token = data["token"].ToString();
                            // Stored as an absolute local time, counted from the moment the reply
                            // was read.
                            PublicVar.G_TokenDead = DateTime.Now.AddSeconds(Convert.ToInt32(data["expires_in"]));
                            return true;
                        }
                        else
                        {
                            errormsg = response["msg"].ToString();
                            return false;
                        }

                    }
                    else
                    {
                        // The transport failure is already logged by CommonPost, and errormsg is
                        // left unchanged.
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("异常： 【getToken】 Message:" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Sends one device's tax-period state. Like the other save calls, it uses
        /// PublicVar.G_Token as it stands and never refreshes it.
        /// </summary>
        public static bool quipTaxSave(string ssyf, string qysh, string fjh, string sbbh, string sblx, string ycb, string yqk, string remark, string update_status, string updateTime, string online, ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string url = @"user/quip/quipTaxSave";
                // The outer braces are added only after string.Format, because literal braces
                // inside a format string would need doubling. online is concatenated into the
                // template before formatting, outside the numbered slots. trusteeType and
                // rittalType always go out empty.
                string reqbody = "\"taxperiod\":\"{0}\",\"qysh\":\"{1}\",\"fjh\":\"{2}\",\"quipNo\":\"{3}\",\"sblx\":\"{4}\",\"trusteeType\":\"\",\"rittalType\":\"\",\"cbZt\":\"{5}\",\"qkZt\":\"{6}\",\"online\":\"" + JsonEsc(online).Replace("{", "{{").Replace("}", "}}") + "\",\"remark\":\"{7}\",\"update_status\":\"{8}\",\"updateTime\":\"{9}\"";
                // Arguments fill the slots in order: ssyf→taxperiod, sbbh→quipNo, ycb→cbZt,
                // yqk→qkZt. Values are JSON-escaped before insertion.
                reqbody = "{" + string.Format(reqbody, JsonEsc(ssyf), JsonEsc(qysh), JsonEsc(fjh), JsonEsc(sbbh), JsonEsc(sblx), JsonEsc(ycb), JsonEsc(yqk), JsonEsc(remark), JsonEsc(update_status), JsonEsc(updateTime)) + "}";
                string resp = "";
                LogHelper.WriteLine("设备税期更新:req " + reqbody);
                if (CommonPost(URL + url, reqbody, ref resp, PublicVar.G_Token))
                {
                    LogHelper.WriteLine("设备税期更新:resp " + resp);
                    JObject re = JObject.Parse(resp);
                    // Any code other than "200", including a missing "msg" path, ends with false;
                    // a missing "code" throws into the catch.
                    if (re["code"].ToString() == "200")
                    {
                        return true;
                    }
                    else
                    {
                        errormsg = re["msg"].ToString();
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
                LogHelper.WriteLine("异常： 【quipTaxSave】 Message:" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Reports workflow status flags for one tax period. ycb, yqk, ygx, ytj and yqm fill cbzt,
        /// qkzt, gxzt, tjzt and qmzt in that order. accountPeriod, voucherNum and status always go
        /// out empty.
        /// </summary>
        public static bool statusSave(string ssq, string qysh, string ycb, string yqk, string ygx, string ytj, string yqm, string updateTime, string online, ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string url = @"user/workfollow/statusSave";
                string reqbody = "\"taxperiod\":\"{0}\",\"qysh\":\"{1}\",\"cbzt\":\"{2}\",\"qkzt\":\"{3}\",\"gxzt\":\"{4}\",\"tjzt\":\"{5}\",\"qmzt\":\"{6}\",\"accountPeriod\":\"\",\"voucherNum\":\"\",\"status\":\"\",\"online\":\"" + JsonEsc(online).Replace("{", "{{").Replace("}", "}}") + "\",\"updateTime\":\"{7}\"";
                reqbody = "{" + string.Format(reqbody, JsonEsc(ssq), JsonEsc(qysh), JsonEsc(ycb), JsonEsc(yqk), JsonEsc(ygx), JsonEsc(ytj), JsonEsc(yqm), JsonEsc(updateTime)) + "}";
                string resp = "";
                LogHelper.WriteLine("工作跟进更新:req " + reqbody);
                if (CommonPost(URL + url, reqbody, ref resp, PublicVar.G_Token))
                {
                    LogHelper.WriteLine("工作跟进更新:resp " + resp);
                    JObject re = JObject.Parse(resp);
                    if (re["code"].ToString() == "200")
                    {
                        return true;
                    }
                    else
                    {
                        errormsg = re["msg"].ToString();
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
                LogHelper.WriteLine("异常： 【statusSave】 Message:" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Reports the input and output invoice counts and amounts for one tax period. id is always
        /// empty, and dqny is the current local month as yyyyMM, taken when the body is built
        /// rather than from the arguments.
        /// </summary>
        public static bool taxPeriodSave(string ssq, string qyid, string qysh, string jxcnt, string jxje, string jxzt, string xxcnt, string xxje, string remark, string update_status, string updateTime, string online, ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string url = @"user/quip/taxPeriodSave";
                string reqbody = "\"id\":\"\",\"taxperiod\":\"{0}\",\"enterpriseId\":\"{1}\",\"qysh\":\"{2}\",\"inputNum\":\"{3}\",\"inputVat\":\"{4}\",\"inputStatus\":\"{5}\",\"outputNum\":\"{6}\",\"outputVat\":\"{7}\",\"online\":\"" + JsonEsc(online).Replace("{", "{{").Replace("}", "}}") + "\",\"remark\":\"{8}\",\"update_status\":\"{9}\",\"dqny\":\"" + DateTime.Now.ToString("yyyyMM") + "\",\"updateTime\":\"{10}\"";
                reqbody = "{" + string.Format(reqbody, JsonEsc(ssq), JsonEsc(qyid), JsonEsc(qysh), JsonEsc(jxcnt), JsonEsc(jxje), JsonEsc(jxzt), JsonEsc(xxcnt), JsonEsc(xxje), JsonEsc(remark), JsonEsc(update_status), JsonEsc(updateTime)) + "}";
                LogHelper.WriteLine("票据更新:req " + reqbody);
                string resp = "";
                if (CommonPost(URL + url, reqbody, ref resp, PublicVar.G_Token))
                {
                    LogHelper.WriteLine("票据更新:resp " + resp);
                    JObject re = JObject.Parse(resp);
                    if (re["code"].ToString() == "200")
                    {
                        return true;
                    }
                    else
                    {
                        errormsg = re["msg"].ToString();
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
                LogHelper.WriteLine("异常： 【taxPeriodSave】 Message:" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Builds a body with one quip entry and one tax record, then delegates to the string
        /// overload, which posts it.
        /// </summary>
        public static bool settingSave(string qyid, string userid, string qysh, string quip_id, string quip_fjh, string quip_pwd, string quip_no, string tax_id, string tax_cardid, string tax_pwd, ref string errormsg)
        {
            // Parentheses stand in for braces; the Replace calls turn the template's parentheses
            // into doubled braces before formatting, so string.Format emits single braces.
            string req = "(\"entId\":\"{0}\",\"userId\":\"{1}\",\"qysh\":\"{2}\",\"quip\":[(\"sbid\":\"{3}\",\"fjh\":\"{4}\",\"password\":\"{5}\",\"quip_no\":\"{6}\")],\"tax\":(\"id\":\"{7}\",\"card_id\":\"{8}\",\"password\":\"{9}\"))";
            req = string.Format(req.Replace("(", "{{").Replace(")", "}}"), JsonEsc(qyid), JsonEsc(userid), JsonEsc(qysh), JsonEsc(quip_id), JsonEsc(quip_fjh), JsonEsc(quip_pwd), JsonEsc(quip_no), JsonEsc(tax_id), JsonEsc(tax_cardid), JsonEsc(tax_pwd));
            return settingSave(req, ref errormsg);
        }
        /// <summary>
        /// Posts an already built setting body. The result only says whether the server answered
        /// with code 200; no data is read back.
        /// </summary>
        public static bool settingSave(string req, ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string url = @"user/entSetting/settingSave";
                string resp = "";
                if (CommonPost(URL + url, req, ref resp, PublicVar.G_Token))
                {
                    JObject re = JObject.Parse(resp);
                    if (re["code"].ToString() == "200")
                    {
                        return true;
                    }
                    else
                    {
                        errormsg = re["msg"].ToString();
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
                LogHelper.WriteLine("异常： 【settingSave】 Message:" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Builds the getSetting query and delegates to the overload that parses the reply. sblx,
        /// fjh and sbbh choose which quip entry fills quip_id and quip_pwd.
        /// </summary>
        public static bool getSetting(string sblx, string sbbh, string qyid, string userid, string qysh, string type, string fjh, string quip_no, ref string etaxid, ref string etax_cardid, ref string etax_pwd, ref string quip_id, ref string quip_pwd, ref string resp, ref string errormsg)
        {
            try
            {
                string url = @"user/entSetting/getSetting";
                //type.quip，fjh.设备三期免填
                string req = "(\"entId\":\"{0}\",\"userId\":\"{1}\",\"qysh\":\"{2}\",\"type\":\"{3}\",\"fjh\":\"\",\"quip_no\":\"\")";
                // The template has no {4} or {5} slot, so the fjh and quip_no arguments do not
                // reach the body and both fields go out empty; fjh still drives matching in the
                // overload.
                req = string.Format(req.Replace("(", "{{").Replace(")", "}}"), JsonEsc(qyid), JsonEsc(userid), JsonEsc(qysh), JsonEsc(type), JsonEsc(fjh), JsonEsc(quip_no));
                return getSetting(req, sblx, fjh, sbbh, ref resp, ref etaxid, ref etax_cardid, ref etax_pwd, ref quip_id, ref quip_pwd, ref errormsg);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("异常： 【getSetting】 Message:" + ex.Message);
                return false;
            }

        }
        /// <summary>
        /// On code 200 it returns true even if no quip entry matches, and quip_id and quip_pwd then
        /// keep whatever the caller passed in. resp keeps the decrypted reply for the caller.
        /// </summary>
        public static bool getSetting(string req, string sblx, string fjh, string sbbh, ref string resp, ref string etaxid, ref string etax_cardid, ref string etax_pwd, ref string quip_id, ref string quip_pwd, ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string url = @"user/entSetting/getSetting";
                if (CommonPost(URL + url, req, ref resp, PublicVar.G_Token))
                {
                    JObject re = JObject.Parse(resp);

                    string code = re["code"].ToString();
                    if (code == "200")
                    {
                        JToken data = re["data"];
                        // An empty tax value leaves all three tax outputs empty. A missing tax key
                        // makes data["tax"] null, and the ToString call throws into the catch.
                        etaxid = string.IsNullOrEmpty(data["tax"].ToString()) ? "" : data["tax"]["id"].ToString();
                        etax_cardid = string.IsNullOrEmpty(data["tax"].ToString()) ? "" : data["tax"]["card_id"].ToString();
                        etax_pwd = string.IsNullOrEmpty(data["tax"].ToString()) ? "" : data["tax"]["password"].ToString();
                        // A missing quip key gives a null array, and the foreach then throws into
                        // the catch.
                        JArray quipArray = (JArray)data["quip"];
                        foreach (JToken each in quipArray)
                        {
                            // Only entries of the requested sblx count. Type "4" matches quip_no
                            // against sbbh, and every other type matches fjh. If several entries
                            // match, the last one wins. Example: sblx "4" with sbbh "A" takes sbid
                            // and password from the entry whose quip_no is "A".
                            if (sblx == each["sblx"].ToString())
                            {
                                if (each["sblx"].ToString() == "4")
                                {
                                    if (sbbh == each["quip_no"].ToString())
                                    {
                                        //三期
                                        quip_id = each["sbid"].ToString();
                                        quip_pwd = each["password"].ToString();
                                    }
                                }
                                else
                                {
                                    if (fjh == each["fjh"].ToString())
                                    {
                                        //二期
                                        quip_id = each["sbid"].ToString();
                                        quip_pwd = each["password"].ToString();
                                    }
                                }
                            }
                        }
                        return true;
                    }
                    else
                    {
                        LogHelper.WriteLine("getSetting请求失败，返回=》" + resp);
                        errormsg = re["msg"].ToString();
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
                LogHelper.WriteLine("异常： 【getSetting】 Message:" + ex.Message);
                return false;
            }

        }
        /// <summary>
        /// Reports one device's online flag. The tabs before each key are JSON whitespace and do
        /// not change the body's meaning.
        /// </summary>
        public static bool updateOnline(string qysh, string sblx, string fjh, string quipNo, string online, ref string errormsg)
        {
            try
            {
                URL = PublicVar.GetBackSvrUrl();
                string url = @"user/quip/updateOnline";
                string reqbody = "\t\"qysh\":\"{0}\",\t\"sblx\":\"{1}\",\t\"fjh\":\"{2}\",\t\"quipNo\":\"{3}\",\t\"online\":\"{4}\"";
                reqbody = "{" + string.Format(reqbody, JsonEsc(qysh), JsonEsc(sblx), JsonEsc(fjh), JsonEsc(quipNo), JsonEsc(online)) + "}";
                string resp = "";
                LogHelper.WriteLine("工作台在线状态更新:req " + reqbody);
                if (CommonPost(URL + url, reqbody, ref resp, PublicVar.G_Token))
                {
                    LogHelper.WriteLine("工作台在线状态更新:resp " + resp);
                    JObject re = JObject.Parse(resp);
                    if (re["code"].ToString() == "200")
                    {
                        return true;
                    }
                    else
                    {
                        errormsg = re["msg"].ToString();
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
                LogHelper.WriteLine("异常： 【updateOnline】 Message:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// IXTADOR_updSyncLog serialises this class directly, so id, status and remark are exactly the
        /// keys the server receives.
        /// </summary>
        public class updSyncLog
        {
            public string id = "";
            public string status = "";
            public string remark = "";

        };
        /// <summary>
        /// Posts a sync-log update and returns the server's reply reshaped as resout JSON, or code
        /// 501 when the transport fails. There is no catch, so a reply that cannot be deserialised
        /// throws to the caller.
        /// </summary>
        public static string IXTADOR_updSyncLog(updSyncLog updSyncLog)
        {
            //提交云建账同步结果
            if (string.IsNullOrEmpty(PublicVar.G_Token))
            {
                // A token is requested only when none is cached; its expiry is not checked here. A
                // failure message from getToken is written into remark and so is sent as the log's
                // remark.
                getToken(ref updSyncLog.remark);
            }
            if (string.IsNullOrEmpty(updSyncLog.remark))
            {
                // An empty remark becomes the success text, including after a token failure that
                // left no message.
                updSyncLog.remark = "成功";
            }

            string url = @"user/bookSyncLog/updSyncLog";
            resout resout = new resout();
            string re = "";
            // URL is not refreshed here, so it holds the value from the last method that set it or
            // from type initialisation.
            if (CommonPost(URL + url, JsonConvert.SerializeObject(updSyncLog), ref re, PublicVar.G_Token))
            {
                // Keys absent from the reply keep resout's defaults: empty strings and an empty
                // data object.
                resout = JsonConvert.DeserializeObject<resout>(re);
            }
            else
            {
                resout.code = "501";
                resout.msg = "内部错误";
            }
            return JsonConvert.SerializeObject(resout);
        }
        /// <summary>
        /// Reply shape for the sync-log call: code and msg at the top level, with details nested in
        /// data.
        /// </summary>
        public class resout
        {
            public string code = "";
            public string msg = "";
            public data data = new data();
        };
        public class data
        {
            public string retCode = "";
            public string body = "";
            public string retMsg = "";
        };
        /// <summary>
        /// Returns a device's certificate password. It first asks devicePwd.getZSKL with quipNo; if
        /// that is empty, it secures a token, queries the server and hands the result to
        /// devicePwd.addZSKL under the same quipNo.
        /// </summary>
        public static bool getZSKL(string qysh, string sblx, string fjh, string quipNo, ref string zskl, ref string errormsg)
        {
            try
            {

                zskl = devicePwd.getZSKL(quipNo);
                // Only a non-empty stored value ends the lookup; null or empty falls through to
                // the server.
                if (!string.IsNullOrEmpty(zskl))
                {
                    return true;
                }
                // Unlike the save calls, this one secures a token itself before posting.
                if (!getToken(ref errormsg))
                {
                    zskl = "";
                    return false;
                }
                URL = PublicVar.GetBackSvrUrl();
                string url = @"user/enterprise/selectQuipPassword";
                string reqbody = "\"qysh\":\"{0}\",\"sblx\":\"{1}\",\"fjh\":\"{2}\",\"quip_no\":\"{3}\"";
                reqbody = "{" + string.Format(reqbody, JsonEsc(qysh), JsonEsc(sblx), JsonEsc(fjh), JsonEsc(quipNo)) + "}";
                string resp = "";
                LogHelper.WriteLine("获取证书口令:req " + reqbody);
                if (CommonPost(URL + url, reqbody, ref resp, PublicVar.G_Token))
                {
                    JObject re = JObject.Parse(resp);
                    if (re["code"].ToString() == "200")
                    {
                        zskl = re["data"]["password"].ToString();
                        devicePwd.addZSKL(quipNo, zskl);
                        return true;
                    }
                    else
                    {
                        zskl = "";
                        errormsg = re["msg"].ToString();
                        return false;
                    }
                }
                else
                {
                    // On transport failure, zskl keeps the empty value read from devicePwd.
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("异常： 【updateOnline】 Message:" + ex.Message);
                return false;
            }
        }
    }

}
