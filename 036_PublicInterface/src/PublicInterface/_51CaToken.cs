/*
 * Obtains and caches access tokens, and registers enterprises, with two remote token services
 * named Zb and Hb in the code, keeping one entry per tax ID in a static dictionary. GetToken uses
 * the interface recorded in the entry's tokenInterfaceFlag. When none is known yet, it tries Hb
 * for region codes starting with 13, then the Zb access-token interface, then the Zb ykptoken
 * interface, and records whichever succeeds so later calls go straight to it. SetCurrentQysh
 * copies one entry into the static current fields read by Token, RefreshToken and the certificate,
 * password and platform-code properties. Zb requests send their JSON under a fresh AES key wrapped
 * with RSA, while Hb requests use one fixed AES key.
 */
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PublicInterface.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace PublicInterface
{
    /// <summary>
    /// 51发票云Token
    /// </summary>
    public class _51CaToken
    {
        #region 属性
        /// <summary>
        /// Per tax ID cache of region, local flag, interface choice and last token. Entries are
        /// added by GetToken and never removed, and the dictionary is static, so every caller in
        /// the process shares it.
        /// </summary>
        private static Dictionary<String, qyxx> qyxxs = new Dictionary<String, qyxx>();
        /// <summary>
        /// Tax ID of the current context. It stays null until SetCurrentQysh succeeds, and
        /// RefreshToken passes it straight to GetToken, whose dictionary lookup would throw on
        /// null, so GetToken or SetCurrentQysh must run first.
        /// </summary>
        private static String QYSH;
        private static Boolean LOCAL = true;
        private static String DQBM = "130100";
        /// <summary>
        /// Interface choice for the current context: -1 not yet known, 0 Zb ykptoken, 1 Zb access
        /// token, 2 Hb. The value 2 selects the HBPT0001 certificate file, password, HMAC password
        /// and platform code below; every other value selects the AXHPT001 set.
        /// </summary>
        private static Int32 tokenInterfaceFlag = -1;
        private static String token;
        /// <summary>
        /// Fixed AES IV used both for encrypting Zb request bodies and for decrypting the returned
        /// access token.
        /// </summary>
        private static String zbPtsIV = "2624750004598718";
        /// <summary>
        /// 企业税号
        /// </summary>
        public static String CurrentQysh { get { return QYSH; } }
        /// <summary>
        /// Token
        /// </summary>
        public static String Token { get { return token; } }
        /// <summary>
        /// CA证书目录
        /// </summary>
        private static String CAPath = AppDomain.CurrentDomain.BaseDirectory + "ca\\";

        /// <summary>
        /// CA根证书文件
        /// </summary>
        public static String CATrustFile { get { return CAPath + "trust.txt"; } }

        /// <summary>
        /// CA证书文件,发票公共平台
        /// </summary>
        public static String CAquanoVanPublicFile { get { return CAPath + "quanovan.cer"; } }

        /// <summary>
        /// CA证书文件,发票真伪鉴别服务系统
        /// </summary>
        public static String CA51FPZSPublicFile { get { return CAPath + "51FPZS02.cer"; } }

        /// <summary>
        /// CA证书文件,PTS首选
        /// </summary>
        public static String CAPrivateFile { get { return CAPath + (tokenInterfaceFlag == 2 ? "HBPT0001.pfx" : "AXHPT001.pfx"); } }

        /// <summary>
        /// CA证书密码
        /// </summary>
        public static String CAPrivatePwd { get { return tokenInterfaceFlag == 2 ? "<HB_PFX_PASSWORD>" : "<AXH_PFX_PASSWORD>"; } }

        /// <summary>
        /// PTS HMacSHA256服务密码
        /// </summary>
        public static String PlatformHMacSHA256Pwd { get { return tokenInterfaceFlag == 2 ? "<HB_HMAC_PASSWORD>" : "<AXH_HMAC_PASSWORD>"; } }

        /// <summary>
        /// 平台代码
        /// </summary>
        public static String PlatformCode { get { return tokenInterfaceFlag == 2 ? "HBPT0001" : "AXHPT001"; } }

        /// <summary>
        /// 51发票平台URL前缀
        /// </summary>
        public static String UrlquanoVan { get { return urlquanoVan; } }

        /// <summary>
        /// 平台地址等设置，读程序配置文件appSettings，未配置时用缺省值
        /// </summary>
        private static String Setting(String name, String value)
        {
            // Reads the named appSettings entry and falls back to the given default only when the
            // key is absent. An entry present but empty is returned as the empty string.
            return System.Configuration.ConfigurationManager.AppSettings[name] ?? value;
        }
        /// <summary>
        /// These readonly settings are read once, during type initialization, so changing the
        /// configuration later has no effect until the process restarts.
        /// </summary>
        private static readonly String urlquanoVan = Setting("UrlquanoVan", "https://openapi.quanovan.cn/api/v1.0/");
        private static readonly String zbPtsUrl = Setting("ZbPtsUrl", "https://caishui.alritec.cn/show/51cloud/v1/");
        private static readonly String zbPtsPublicKey = Setting("ZbPtsPublicKey", "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCBCvXO/lDWw0N+t3anS+MXI1dcAgIRBti8nnEQj9ZwX1B4fJsyygfjkfzqN4LuFJqJ7ragTufEVev7ig0ITrTW6TAMBc0aJL+ggwv8P+le4beyPM7/aVFZDKTBLTHQMTyTcZ42vlLXYsBmNPfrzodRRcvcT1K8oekQMo1t3Ki0owIDAQAB");
        private static readonly String hbPtsUrl = Setting("HbPtsUrl", "http://jsyy.enuoyun.com/jzkp-project-overbooking/provider/");
        private static readonly String hbPtsKey = Setting("HbPtsKey", "<HB_AES_KEY>");
        #endregion

        /// <summary>
        /// 主要是也常规发票提供税号
        /// </summary>
        /// <param name="qysh"></param>
        /// <returns></returns>
        public static Boolean SetCurrentQysh(String qysh)
        {
            // An unknown tax ID changes nothing and returns false, leaving the previous current
            // context in place.
            if (!qyxxs.ContainsKey(qysh)) return false;
            QYSH = qysh;
            // All five current fields are overwritten together, so the certificate and platform
            // properties always follow the interface of the selected tax ID.
            LOCAL = qyxxs[qysh].LOCAL;
            DQBM = qyxxs[qysh].DQBM;
            token = qyxxs[qysh].token;
            tokenInterfaceFlag = qyxxs[qysh].tokenInterfaceFlag;
            return true;
        }

        /// <summary>
        /// 获取Token
        /// </summary>
        /// <returns>-1：请求异常 0：没有开通服务 1：可以正常使用，tokenOrErr中返回Token</returns>
        /// <param name="tokenOrErr">返回Token或者错误信息</param>
        /// <param name="qysh">企业税号</param>
        /// <param name="local">是否检查金三</param>
        /// <param name="dqbm">地区编码，金三地区编码</param>
        public static int GetToken(out String tokenOrErr, String qysh, Boolean local = true, String dqbm = "130100")
        {
            // Only the first call for a tax ID stores local and dqbm. With local true the entry
            // starts on Hb (flag 2); otherwise it starts unknown (-1) and the default branch
            // probes. On later calls the stored flag decides, and dqbm and local only shape this
            // request.
            if (!qyxxs.ContainsKey(qysh)) qyxxs[qysh] = new qyxx() { DQBM = dqbm, LOCAL = local, tokenInterfaceFlag = local ? 2 : -1 };//第一次没有local值，从外部获取
            var rst = -1;
            try
            {
                // A known flag calls its one interface with no fallback, so once an ID is recorded
                // as Hb, a later Hb failure is returned as is.
                switch (qyxxs[qysh].tokenInterfaceFlag)
                {
                    case 0: rst = GetZbLanvirexToken(out tokenOrErr, qysh); break;
                    case 1: rst = GetZbAccessToken(out tokenOrErr, qysh, dqbm); break;
                    // Local callers also request project 25100024. Otherwise only 25100005 and
                    // 25100016 are requested.
                    case 2: rst = GetHbPtsToken(out tokenOrErr, qysh, local ? "25100024,25100005,25100016" : "25100005,25100016"); break;
                    default:
                        // Example: dqbm 130100 with local false tries Hb first. For dqbm 510000 Hb
                        // is skipped and the chain starts at the Zb access token.
                        if (dqbm.StartsWith("13"))
                        {
                            //河北使用PTS项目，先尝试接入PTS项目，不成功尝试使用老的接口。
                            rst = GetHbPtsToken(out tokenOrErr, qysh, local ? "25100024,25100005,25100016" : "25100005,25100016");
                            if (rst == 1) qyxxs[qysh].tokenInterfaceFlag = 2;
                        }
                        else
                        {
                            // Assigns the out parameter on the branch that skips Hb, while rst
                            // stays -1 so the Zb attempt below runs.
                            tokenOrErr = "";
                        }
                        if (rst != 1)
                        {
                            // A result of 0 means the service is not opened, so the chain stops
                            // there and returns 0 without trying ykptoken. Only -1 falls through.
                            rst = GetZbAccessToken(out tokenOrErr, qysh, dqbm);//direct access token
                            if (rst == 1)
                                qyxxs[qysh].tokenInterfaceFlag = 1;
                            else if (rst != 0)
                            {
                                // A separate variable keeps the access-token error message in
                                // tokenOrErr if ykptoken also fails. The ykptoken result replaces
                                // it only on success.
                                String yrpToken;
                                rst = GetZbLanvirexToken(out yrpToken, qysh);//common Token
                                if (rst == 1)
                                {
                                    tokenOrErr = yrpToken;
                                    qyxxs[qysh].tokenInterfaceFlag = 0;
                                }
                            }
                        }
                        break;
                }
                // Only a successful token is cached. A failed attempt keeps whatever token the
                // entry already held.
                if (rst == 1)
                {
                    qyxxs[qysh].token = tokenOrErr;
                }
                // Runs even when rst is not 1, so after a failed first call this tax ID becomes
                // current with a null token.
                SetCurrentQysh(qysh);
            }
            catch (Exception err)
            {
                // Exceptions that escape the helpers, such as JObject.Parse rejecting a non-JSON
                // reply, end here, and their message is returned as tokenOrErr.
                tokenOrErr = err.Message;
            }
            return rst;
        }

        /// <summary>
        /// 对当前税号重新获取Token
        /// </summary>
        /// <param name="tokenOrErr"></param>
        /// <returns></returns>
        public static Boolean RefreshToken(out String tokenOrErr)
        {
            // Repeats the lookup for the current tax ID with its stored local flag and region
            // code, refreshing both the cache and the Token property.
            var rst = GetToken(out tokenOrErr, QYSH, LOCAL, DQBM);
            return rst == 1;
        }

        /// <summary>
        /// 注册慧办税发票云产品，资质微信公有服务或者调用成功就算成功。
        /// </summary>
        /// <param name="errMsg">错误信息</param>
        /// <param name="nsrsbh">企业税号</param>
        /// <param name="nsrmc">企业名称</param>
        /// <param name="email">邮箱地址</param>
        /// <param name="phone">开票人手机</param>
        /// <param name="dqbm">地区编码，默认130100</param>
        /// <param name="customerid">客户ID</param>
        /// <param name="token">客户端Token</param>
        public static Boolean QyRegister(out String errMsg, String nsrsbh, String nsrmc, String email, String phone, String dqbm = "130100", String customerid = "", String token = "")
        {
            Boolean rst = false;
            // The Hb route is taken only when the region starts with 13 and no customer ID or
            // client token is given. A null dqbm throws here.
            if (dqbm.StartsWith("13") && String.IsNullOrWhiteSpace(customerid) && String.IsNullOrWhiteSpace(token))
            {
                //河北地区，从PTS获取Token无须ZB请求Token
                if (rst = HbRegist51CloudProduct(out errMsg, nsrmc, nsrsbh, phone, email))
                    rst = HbPlatformItem(out errMsg, nsrsbh, nsrmc, "25100024,25100016,25100005");
            }
            else
                rst = ZbPtsXdfwBatch(out errMsg, nsrsbh, nsrmc, email, phone, dqbm, customerid, token);
            // On the Hb route the platform items are ordered only after product registration
            // returns true, and errMsg holds the message of the last step run.
            return rst;
        }

        #region Ticket
        /// <summary>
        /// ip单位获取云开票的token
        /// </summary>
        private static int GetZbLanvirexToken(out String tokenOrErr, String nsrsbh, String dlfs = "01")
        {
            var rst = -1;
            // The request JSON is built by string concatenation, with dlfs defaulting to 01.
            String encryptDataIn = "{\"dlfs\":\"" + dlfs + "\",\"nsrsbh\":\"" + nsrsbh + "\"}";
            var code = GetZbPtsToken(out tokenOrErr, "ykptoken", encryptDataIn);
            // Code 000 gives 1. Two specific messages and any message containing the busy text
            // give 0, and anything else, including transport failures, gives -1.
            if (code == "000") rst = 1;
            else if (tokenOrErr == "未查询到该企业的云开票注册信息！" || tokenOrErr == "未查询到该企业的云开票授权信息！" || tokenOrErr.Contains("系统服务繁忙，请您稍候重试")) rst = 0;
            return rst;
        }

        /// <summary>
        /// 直接获取云开票自己的Token
        /// </summary>
        private static int GetZbAccessToken(out String tokenOrErr, String nsrsbh, String dqbm = "130100", String dlfs = "01")
        {
            var rst = -1;
            // Always requests projects 25100005 and 25100016 in the given region.
            String encryptDataIn = "{\"dlfs\":\"" + dlfs + "\",\"nsrsbh\":\"" + nsrsbh + "\",\"xmdms\":\"25100005,25100016\",\"dqbm\":\"" + dqbm + "\"}";
            var code = GetZbPtsToken(out tokenOrErr, "getAccessToken", encryptDataIn);
            switch (code)
            {
                case "000": rst = 1; break;
                // Codes 100, 101 and 200 count as not opened (0). Every other code, including -1
                // for a failed request, gives -1.
                case "100":
                case "101":
                case "200": rst = 0; break;
            }
            return rst;
        }

        /// <summary>
        /// 获取众邦PTS的Token,需要向51发票服务申请企业专属OP（注册流程）
        /// </summary>
        /// <returns>accesstoken</returns>
        private static String GetZbPtsToken(out String tokenOrErr, String interfaceName, String param)
        {
            // Stays -1 when the HTTP call fails, and tokenOrErr then carries the exception
            // message.
            var code = "-1";
            String aeskey;
            // The AES key generated for this request comes back out, because the service returns
            // the access token encrypted under that same key.
            var rst = GetZbHttpJson(out tokenOrErr, out aeskey, interfaceName, param);
            if (rst)
            {
                // A success reply has result.accesstoken; other replies are expected to carry msg.
                // A missing field throws, which GetToken catches.
                JObject jObject = JObject.Parse(tokenOrErr);
                if (jObject["code"].ToString() == "000")
                    tokenOrErr = AESHelper.AesDecrypt(jObject["result"]["accesstoken"].ToString(), aeskey, zbPtsIV);
                else
                    tokenOrErr = jObject["msg"].ToString();
                // The raw service code is returned even on success, so callers compare codes, not
                // the token text.
                code = jObject["code"].ToString();
            }
            return code;
        }

        /// <summary>
        /// 注册服务项目"25100005,25100016"
        /// </summary>
        private static Boolean ZbPtsXdfwBatch(
            out String errMsg,
            String nsrsbh, String nsrmc, String email, String phone, String dqbm = "510000",
            String customerid = "1029579", String token = "123", String zfjbz = "0")
        {
            var rst = false;
            // Always registers the same two projects, 25100016 and 25100005, with the caller's
            // customer ID, client token, region and free-service flag.
            PtsXdFwBatch reqPtsXdFwBatch = new PtsXdFwBatch() { customerid = customerid, token = token, nsrsbh = nsrsbh, nsrmc = nsrmc, email = email, phone = phone, dqbm = dqbm, zfjbz = zfjbz, registProjectInfo = new RegistProjectInfo[] { new RegistProjectInfo() { projectId = "25100016", projectName = "销项发票开具服务（增强版）" }, new RegistProjectInfo() { projectId = "25100005", projectName = "销项发票查询服务（免授权）" } } };
            var jsonIn = JsonConvert.SerializeObject(reqPtsXdFwBatch);
            String jsonOut;
            // The second out value receives the per-request AES key, and the reply fields read
            // below are used as they arrive.
            rst = GetZbHttpJson(out errMsg, out jsonOut, "ptsxdfwBatch", jsonIn);
            if (rst)
            {
                // A true result from the transport only means a reply arrived, so success is reset
                // and has to be earned from the reply codes.
                rst = false;
                JObject jObject = JObject.Parse(errMsg);
                if (jObject["code"].ToString() == "000")
                {
                    // Registration code 0000 or 0100 is accepted; anything else reports registMsg.
                    if (jObject["result"]["registCode"].ToString() == "0000" || jObject["result"]["registCode"].ToString() == "0100")
                    {
                        rst = true;
                        JArray jArray = jObject["result"]["applyResults"] as JArray;
                        // Every project result must be 0000 or 0100. Any other code marks failure,
                        // and errMsg keeps the applyMsg of the last failing project.
                        foreach (JToken jToken in jArray)
                        {
                            if (jToken["applyCode"].ToString() != "0000" && jToken["applyCode"].ToString() != "0100")
                            {
                                errMsg = jToken["applyMsg"].ToString();
                                rst = false;
                            }
                        }
                    }
                    else
                        errMsg = jObject["result"]["registMsg"].ToString();
                }
                else
                    errMsg = jObject["msg"].ToString();
            }
            return rst;
        }

        /// <summary>
        /// zb的PTS的Http请求
        /// </summary>
        private static Boolean GetZbHttpJson(out String jsonOrErr, out String aeskey, String interfaceName, String param)
        {
            Boolean rst = true;
            aeskey = "";
            try
            {
                var url = zbPtsUrl + interfaceName;
                // A fresh AES key is made for each request: the 32 hex digits of a new GUID
                // without hyphens, cut to the first 16 characters for AES-128.
                var publicKey = zbPtsPublicKey;

                //AES128的KEY
                aeskey = Guid.NewGuid().ToString().Replace("-", "");
                //截取16位AES秘钥长度
                aeskey = aeskey.Substring(0, 16);
                var aes_vector = zbPtsIV;
                // The plain JSON is AES-encrypted with the per-request key and the fixed IV.
                var encryptAES = AESHelper.AesEncrypt(param, aeskey, aes_vector);
                // The AES key itself is RSA-encrypted with the configured public key. RSAHelper
                // returns a native pointer that is read as an ANSI string.
                var encryptRSA = Marshal.PtrToStringAnsi(RSAHelper.RSAEncryptByPublicKey(aeskey, publicKey));
                // The envelope carries the ciphertext as pd and the wrapped key as pk, so the
                // server can recover the key, read the request and encrypt its answer.
                String text = "{\"pd\":\"" + encryptAES + "\",\"pk\":\"" + encryptRSA + "\"}";
                LogHelper.WriteLine(interfaceName, "接口地址:" + url + "\r\n明文:" + param + "\r\n密文:" + text);
                // Returns the raw reply text. Its code is checked by the callers.
                jsonOrErr = HttpHelper.PostJson(url, text);
                LogHelper.WriteLine(interfaceName, "返回结果:" + jsonOrErr);
            }
            catch (Exception err)
            {
                // Any failure while building or sending returns false with the exception message.
                // aeskey was set to empty beforehand, so the out parameter is assigned on every
                // path.
                rst = false;
                jsonOrErr = err.Message;
            }
            return rst;
        }
        #endregion

        #region HB
        /// <summary>
        /// 1000张发票之内
        /// </summary>
        /// <param name="tokenOrErr"></param>
        /// <param name="qysh"></param>
        /// <param name="xmbm"></param>
        /// <returns></returns>
        private static int GetHbPtsToken(out String tokenOrErr, String qysh, String xmbm = "25100005,25100016")
        {
            var rst = -1;
            String param = "{\"qysh\":\"" + qysh + "\",\"xmbm\":\"" + xmbm + "\"}";
            // The xmbm list decides which projects the token covers.
            if (GetHbHttpJson(out tokenOrErr, "token/get/api", param))
            {
                JObject jObject = JObject.Parse(tokenOrErr);
                string code = jObject["code"].ToString();
                // Code 200 gives 1 and the token. 4001 and 3001 give 0, not subscribed. Any other
                // code gives -1.
                switch (code)
                {
                    case "200": rst = 1; tokenOrErr = jObject["token"].ToString(); break;
                    //小于1000张发票的情况下涉及到订购开票服务，属于未订购该服务情况。
                    case "4001":
                    case "3001": rst = 0; break;
                }
                // On failure the text comes from msg if present, otherwise message. Either one
                // missing throws, which GetToken catches.
                if (rst != 1)
                {
                    if (jObject["msg"] != null)
                        tokenOrErr = jObject["msg"].ToString();
                    else
                        tokenOrErr = jObject["message"].ToString();
                }
            }
            return rst;
        }

        /// <summary>
        /// 2022年第58批次推进一户一申请改造工作
        /// </summary>
        private static Boolean HbRegist51CloudProduct(out String errMsg,
            String corpName, String ratepayersCode,
            String contractsPhone, String contractsEmail)
        {
            Boolean rst = false;
            // Newtonsoft serializes the public fields by name, so the JSON keys are the field
            // names, including the fixed fields of HbFwsZcPara.
            HbFwsZcPara reqHbFwsZcPara = new HbFwsZcPara() { corpName = corpName, ratepayersCode = ratepayersCode, contractsPhone = contractsPhone, contractsEmail = contractsEmail };
            var jsonIn = JsonConvert.SerializeObject(reqHbFwsZcPara);
            if (rst = GetHbHttpJson(out errMsg, "ent/regist51CloudProduct", jsonIn))
            {
                // errMsg takes message, or msg when message is absent, even on success. Success is
                // code 0000, 0001, 9920 or 9911.
                JObject jObject = JObject.Parse(errMsg);
                if (jObject["message"] != null)
                    errMsg = jObject["message"].ToString();
                else
                    errMsg = jObject["msg"].ToString();
                //0000资质注册成功，0001资质已存在
                rst = new String[] { "0000", "0001", "9920", "9911" }.Contains(jObject["code"].ToString());
            }
            return rst;
        }

        private static Boolean HbPlatformItem(out String errMsg, String qysh, String qymc, String xmbm = "25100024,25100016,25100005")
        {
            Boolean rst = false;
            // The item list, tax ID and name are concatenated into the JSON as given.
            String jsonIn = "{\"xmbm\":\"" + xmbm + "\",\"qysh\":\"" + qysh + "\",\"qymc\":\"" + qymc + "\"}";
            if (rst = GetHbHttpJson(out errMsg, "ent/platformItem", jsonIn))
            {
                JObject jObject = JObject.Parse(errMsg);
                // Only code 200 counts as accepted, and then each item under data must also pass.
                if (rst = (jObject["code"].ToString() == "200"))
                {
                    JArray jArray = jObject["data"] as JArray;
                    // Item codes 0000, 0100 and 9980 are accepted. Any other code fails the call,
                    // and errMsg keeps the last failing item's message.
                    foreach (JToken jToken in jArray)
                    {
                        //0000平台订购成功，0100平台存在
                        if (jToken["code"].ToString() != "0000" && jToken["code"].ToString() != "0100" && jToken["code"].ToString() != "9980")
                        {
                            errMsg = jToken["message"].ToString();
                            rst = false;
                        }
                    }
                }
            }
            return rst;
        }

        /// <summary>
        /// HBPT0001的Http请求
        /// </summary>
        private static Boolean GetHbHttpJson(out String jsonOrErr, String interfaceName, String param)
        {
            Boolean rst = true;
            try
            {
                var url = hbPtsUrl + interfaceName;
                // Unlike the Zb path, the same configured AES key is used for every Hb request,
                // and no key is sent with it.
                String head = hbPtsKey;
                var encryptAES = AESHelper.AesEncrypt(param, head);
                // The AES output is URL-encoded as UTF-8 before it goes into the data field.
                encryptAES = HttpUtility.UrlEncode(encryptAES, Encoding.UTF8);
                String text = "{\"data\":\"" + encryptAES + "\"}";
                LogHelper.WriteLine(interfaceName, "接口地址:" + url + "\r\n明文" + param + "\r\n密文:" + text);
                jsonOrErr = HttpHelper.PostJson(url, text);
                // The logged reply has every token value masked: a reply containing "token":"abc"
                // is written as "token":"***". A null reply logs as null.
                LogHelper.WriteLine(interfaceName, "返回结果:" + (jsonOrErr == null ? null : Regex.Replace(jsonOrErr, "(\"token\"\\s*:\\s*\")[^\"]*", "$1***")));
            }
            catch (Exception err)
            {
                // A failure returns false with the exception message, which the callers then
                // return as the error text.
                rst = false;
                jsonOrErr = err.Message;
            }
            return rst;
        }
        #endregion
        /// <summary>
        /// 为了切换企业方便，利用Dictionary
        /// </summary>
        private class qyxx
        {
            /// <summary>
            /// Last successful token for this tax ID. It is null until GetToken succeeds.
            /// </summary>
            public String token;
            /// <summary>
            /// Defaults match the static current fields, so a newly added entry starts with the
            /// same local flag and region.
            /// </summary>
            public Boolean LOCAL = true;
            public String DQBM = "130100";
            /// <summary>
            /// Starts at -1 and is changed only by GetToken, on creation or when a probe succeeds.
            /// </summary>
            public Int32 tokenInterfaceFlag = -1;
        }

        /// <summary>
        /// 众邦请求接口参数类，通常对接过程中已知人
        /// </summary>
        private class PtsXdFwBatch
        {
            /// <summary>
            /// 如果前台有新会员管理系统，此会员ID由服务端分配，生成规则为商户ID+一个自动递增的数字。供后台请求获取Token使用。如果不能生成Token，则默认为：1029579
            /// </summary>
            public String customerid;
            /// <summary>
            /// 客户端Token,根据客户ID生成。如果不能生成Token，则默认为：123
            /// </summary>
            public String token;
            /// <summary>
            /// 企业税号
            /// </summary>
            public String nsrsbh;
            /// <summary>
            /// 企业名称
            /// </summary>
            public String nsrmc;
            /// <summary>
            /// 邮箱地址
            /// </summary>
            public String email;
            /// <summary>
            /// 手机号
            /// </summary>
            public String phone;
            /// <summary>
            /// 地区，省市一级的地区编码
            /// </summary>
            public String dqbm;
            /// <summary>
            /// 注册免费服务标志：0：免费服务，1：不免费（无区分各省标志，全部传值0）
            /// </summary>
            public String zfjbz;
            /// <summary>
            /// 注册的服务项目
            /// </summary>
            public RegistProjectInfo[] registProjectInfo;
        }

        /// <summary>
        /// 众邦服务列表
        /// </summary>
        private class RegistProjectInfo
        {
            /// <summary>
            /// 项目代码
            /// </summary>
            public String projectId;
            public String projectName;
        }

        /// <summary>
        /// 河北服务资质
        /// </summary>
        private class HbFwsZcPara
        {
            /// <summary>
            /// 企业名称
            /// </summary>
            public String corpName;
            /// <summary>
            /// 纳税人识别号
            /// </summary>
            public String ratepayersCode;
            /// <summary>
            /// 联系人手机号
            /// </summary>
            public String contractsPhone;
            /// <summary>
            /// 联系人邮箱
            /// </summary>
            public String contractsEmail;
            /// <summary>
            /// These fixed values are always sent, so areaCode stays 130100 whatever region the
            /// caller passed to QyRegister.
            /// </summary>
            public String providerUserId = "<PROVIDER_USER_ID>";
            public String sourceLogo = "7";
            public String areaCode = "130100";
            public String validityPeriod = "99";
        }
    }
}
