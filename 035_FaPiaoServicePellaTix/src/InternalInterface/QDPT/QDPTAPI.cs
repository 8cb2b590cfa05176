/*
 * Takes a JSON request string, returns a result-code string, and reports detail through the out
 * parameters respStr and errMsg. InvokeLogin checks the request fields, may rewrite params.type
 * depending on QDPTIterface.QGB and get_using_APP(), and turns params into a LoginCache. It then
 * sends the request by func to the matching QDPTIterface login, SMS, QR-code or user-info method,
 * with api_tpass as the fallback. Invoke gets a LoginCache either from local storage (logging in
 * again through LoginActive when needed) or from the request's own qyxx field, then forwards func
 * and body to QDPTIterface.api. qing_xi normalizes each LoginCache before use, and
 * set_login_qd_str builds the reply for the login_qd func.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Net;
using Newtonsoft.Json;
using System.Windows.Forms;
using FaPiaoService.PellaTix.Common;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.Common.CookieConvert;

namespace FaPiaoService.PellaTix.InternalInterface.QDPT
{
    /// <summary>
    /// Stateless static entry points; every call works only on the request it receives plus the
    /// shared state held inside QDPTIterface.
    /// </summary>
    class QDPTAPI
    {
        private static object lock_InvokeLogin = new object();
        /// <summary>
        /// 调用登陆
        /// </summary>
        /// <param name="reqStr"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static string InvokeLogin(string reqStr, out string respStr, out string errMsg)
        {
            // Both out values start empty, so every early return below hands back empty strings
            // unless a branch sets errMsg first.
            respStr = "";
            errMsg = "";
            try
            {
                string rylblod = "";
                //1.参数校验
                if (String.IsNullOrEmpty(reqStr))
                {
                    // A null or empty request returns 49000 with errMsg left empty.
                    return "49000";
                }

                // Invalid JSON makes Parse throw; the outer catch then returns 49000 with the
                // exception text in respStr.
                JObject Invoke_jo = JObject.Parse(reqStr);
                if (Invoke_jo["func"] == null || String.IsNullOrWhiteSpace(Invoke_jo["func"].ToString()))
                {
                    respStr = "";
                    errMsg = "方法名不能为空!";
                    return "49004";
                }
                //公共参数取值
                string func = Invoke_jo["func"].ToString();
                // createQRCode and verifyQRCode skip both the dlfs check and the params.type
                // checks; the params check further down still applies to them.
                bool _check_keyin = !(func == "createQRCode" || func == "verifyQRCode");//部分查看二维码的功能无需验证登陆方式&&人员类别
                if (_check_keyin)
                {
                    // A func beginning with "/" matches no named case in the second switch, so it
                    // ends up in api_tpass and does not need dlfs.
                    if (!func.StartsWith("/"))
                    {
                        if (Invoke_jo["dlfs"] == null || String.IsNullOrWhiteSpace(Invoke_jo["dlfs"].ToString()))
                        {
                            respStr = "";
                            errMsg = "登录方式不能为空!";
                            return "49004";
                        }
                    }

                    // In this mode any incoming type other than "97" is forced to "98". For
                    // example, type "03" or a missing type both become "98", while rylblod keeps
                    // the original value ("03" or "").
                    if (!QDPTIterface.QGB && QDPTIterface.get_using_APP() && Invoke_jo["params"] is JObject)
                    {
                        if (Invoke_jo["params"]["type"] != null)
                            rylblod = Invoke_jo["params"]["type"].ToString();
                        if (rylblod != "97")
                            Invoke_jo["params"]["type"] = "98";
                    }
                    //身份判断
                    if ((QDPTIterface.QGB || !QDPTIterface.get_using_APP()) && Invoke_jo["params"] is JObject)
                    {
                        // This condition is the exact complement of the one above, so when params
                        // is an object, type is either rewritten or required, never both.
                        if (Invoke_jo["params"]["type"] == null || String.IsNullOrWhiteSpace(Invoke_jo["params"]["type"].ToString()))
                        {
                            respStr = "";
                            errMsg = "人员类别不能为空!";
                            return "49001";
                        }
                    }
                }
                // params must be non-blank for every func, including the QR-code ones that skipped
                // the earlier checks.
                if (Invoke_jo["params"] == null || String.IsNullOrWhiteSpace(Invoke_jo["params"].ToString()))
                {
                    respStr = "";
                    errMsg = "params不能为空!";
                    return "49004";
                }
                string Input_Params = "";
                string fpFac_Code = "";
                string image_code = "";
                LoginCache qyxx = new LoginCache();
                Input_Params = Invoke_jo["params"].ToString();
                // This first LoginCache is only kept by the sendSms and SmsLogin cases; every
                // other case deserializes params again after the remapping below.
                qyxx = JsonConvert.DeserializeObject<LoginCache>(Input_Params);
                LogHelper.Log("QDPTIterface", ">>>>>>>>>>>>>>" + func + " begin<<<<<<<<<<<<<<<<<");
                // This pre-pass only touches sendSms and SmsLogin. Without a uuid, a daili request
                // must pass fwq_daili unless BypassLocalUserInfo is set; otherwise it fails with
                // 49001.
                switch (func)
                {
                    case "sendSms":
                    case "SmsLogin":
                        if (Invoke_jo["params"]["uuid"] == null || String.IsNullOrWhiteSpace(Invoke_jo["params"]["uuid"].ToString()))
                        {
                            if (!QDPTIterface.BypassLocalUserInfo)
                            {
                                if (qyxx.daili)
                                {
                                    if (!QDPTIterface.fwq_daili(qyxx.AgentCompanyTaxNo))
                                    {
                                        respStr = "";
                                        errMsg = "企业未登录!";
                                        return "49001";
                                    }
                                }
                            }
                        }
                        else
                        {
                            image_code = Invoke_jo["params"]["uuid"].ToString();
                        }
                        // image_code stays "" when no uuid was sent, so kxtxcatch.uuid is always
                        // overwritten. The value reaches QDPTIterface only when func is not
                        // remapped, because the remapped cases build a fresh LoginCache.
                        qyxx.kxtxcatch.uuid = image_code;
                        break;
                }
                //是否代理的判断位
                if (qyxx.daili && (QDPTIterface.BypassLocalUserInfo || QDPTIterface.fwq_daili(qyxx.AgentCompanyTaxNo)))
                {
                    // For a daili request that passes the bypass or fwq_daili test, sendSms
                    // becomes Login with send_sms "1". SmsLogin with a non-blank yzm becomes
                    // zbSmsLogin, with sms_code copied from yzm and sms_code_id set to "".
                    // fwq_daili may run a second time here after the pre-pass.
                    if (func == "sendSms") { func = "Login"; Invoke_jo["params"]["send_sms"] = "1"; }
                    if (func == "SmsLogin" && Invoke_jo["params"]["yzm"] != null && !String.IsNullOrWhiteSpace(Invoke_jo["params"]["yzm"].ToString())) { func = "zbSmsLogin"; Invoke_jo["params"]["sms_code"] = Invoke_jo["params"]["yzm"].ToString(); Invoke_jo["params"]["sms_code_id"] = ""; }
                }
                //
                switch (func)
                {
                    #region 登录相关的
                    // Reached either directly or from a remapped daili sendSms.
                    case "Login"://电子税务局登录相关

                        //是否需要下发短信
                        bool send_sms = false;
                        // Only the exact string "1" turns on send_sms; any other value, or no
                        // value, leaves it false.
                        if (Invoke_jo["params"]["send_sms"] != null)
                        {
                            send_sms = Invoke_jo["params"]["send_sms"].ToString() == "1";
                        }
                        //是否回传实际登录相关
                        bool real = (Invoke_jo["real"] == null ? 0 : Invoke_jo["real"].ToString().ToLower() == "true" ? 1 : 0) == 0 ? false : true;
                        //
                        Input_Params = Invoke_jo["params"].ToString();
                        // params is read again so that the send_sms added during remapping is
                        // included. real is true only when the top-level "real" field lowercases
                        // to "true".
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Input_Params);
                        // RegionCode goes through dqbm_gl here and again inside qing_xi.
                        qyxx.RegionCode = QDPTIterface.dqbm_gl(qyxx.RegionCode);
                        qyxx = qing_xi(qyxx);
                        // One of daili_qysh or AgentCompanyTaxNo always ends up equal to qysh,
                        // depending on the daili flag.
                        if (qyxx.daili)
                            qyxx.daili_qysh = qyxx.qysh;
                        else
                            qyxx.AgentCompanyTaxNo = qyxx.qysh;
                        // mmjybs "0" forces real to true, whatever the request asked for.
                        if (qyxx.mmjybs == "0")
                            real = true;
                        // dlfs is read from the top level of the request; it was already checked
                        // as non-blank because func did not start with "/".
                        QDPTIterface.Login(ref qyxx, Invoke_jo["dlfs"].ToString(), send_sms, out fpFac_Code, out errMsg, out respStr, real, false, false);
                        break;
                    //
                    case "pwd":
                        Input_Params = Invoke_jo["params"].ToString();
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Input_Params);
                        qyxx.RegionCode = QDPTIterface.dqbm_gl(qyxx.RegionCode);
                        // An unsupported region ends the case with 49005 and an empty respStr;
                        // APP_Login is not called.
                        if (!QDPTIterface.ApplyRegionSettings(qyxx.RegionCode, ref qyxx))
                        {
                            fpFac_Code = "49005";
                            errMsg = "目前不支持该地区";
                            break;
                        }
                        qyxx = qing_xi(qyxx);
                        // The login type is chosen in layers: a fixed default, then the per-region
                        // login_type from kxdqbm_config, then "local_daili" for daili requests,
                        // which overrides both.
                        string login_type = "local_factorAccountLogin";
                        JObject dqbm_config = otherPro.kxdqbm_config();
                        if (dqbm_config[qyxx.RegionCode] != null)
                        {
                            if (dqbm_config[qyxx.RegionCode]["login_type"] != null)
                                login_type = dqbm_config[qyxx.RegionCode]["login_type"].ToString();
                        }
                        if (qyxx.daili)
                        {
                            qyxx.daili_qysh = qyxx.qysh;
                            login_type = "local_daili";
                        }
                        QDPTIterface.APP_Login(ref qyxx, false, out fpFac_Code, out errMsg, out respStr, login_type);
                        //兼容用的传码，平台的安全码用的传空
                        if (fpFac_Code == "pwderr")
                            fpFac_Code = "49006";
                        // After pwderr has been mapped to 49006, errMsg is rewritten from respStr
                        // by code. Any exception while reading respStr is caught and ignored,
                        // leaving the code and message as APP_Login set them.
                        try
                        {
                            switch (fpFac_Code)
                            {
                                case "49006":
                                    JObject _jo = JObject.Parse(respStr);
                                    // If datagram is an empty string, errMsg keeps the value
                                    // APP_Login returned.
                                    if (_jo["datagram"].ToString() != "")
                                    {
                                        if (_jo["datagram"]["msg"] != null)
                                            errMsg = _jo["datagram"]["msg"].ToString();
                                        else
                                            errMsg = _jo["msg"].ToString();
                                    }
                                    break;
                                case "30001"://还需要拖滑块-APP
                                    _jo = JObject.Parse(respStr);
                                    // For 30001 the datagram uuid is handed back through errMsg
                                    // rather than respStr.
                                    errMsg = _jo["datagram"]["uuid"].ToString();
                                    break;
                                case "10000":
                                    _jo = JObject.Parse(respStr);
                                    // A transport-level 10000 is still a failure when the inner
                                    // code differs. For example, code "1000" keeps 10000, while
                                    // code "2001" becomes 49006 with msg as errMsg.
                                    if (_jo["code"].ToString() != "1000")
                                    {
                                        fpFac_Code = "49006";
                                        errMsg = _jo["msg"].ToString();
                                    }
                                    break;
                            }
                        }
                        catch
                        { }
                        break;
                    // Reached only when no daili remap happened; it uses the pre-pass LoginCache,
                    // which carries the uuid.
                    case "sendSms":
                        qyxx = qing_xi(qyxx);
                        QDPTIterface.sendSms(qyxx, "1", out fpFac_Code, out errMsg, out respStr);
                        break;
                    case "SmsLogin":
                        // A daili SmsLogin with a blank yzm was not remapped, so it also stops
                        // here with 49007.
                        if (Invoke_jo["params"]["yzm"] == null || String.IsNullOrWhiteSpace(Invoke_jo["params"]["yzm"].ToString()))
                        {
                            respStr = "";
                            errMsg = "验证码不能为空";
                            return "49007";
                        }
                        qyxx = qing_xi(qyxx);
                        QDPTIterface.SmsLogin(qyxx, "1", out fpFac_Code, out errMsg, out respStr, Invoke_jo["params"]["yzm"].ToString());
                        break;
                    case "interfaceHideLogout":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        QDPTIterface.interfaceHideLogout(qyxx, out fpFac_Code, out errMsg, out respStr);
                        break;
                    case "userinfo":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        // bool.Parse accepts only true or false text in any letter case; anything
                        // else throws and the call returns 49000.
                        bool encode = false;
                        if (Invoke_jo["params"]["encode"] != null)
                            encode = bool.Parse(Invoke_jo["params"]["encode"].ToString());
                        bool bl_c = QDPTIterface.userinfo(qyxx, out fpFac_Code, out errMsg, out respStr);
                        //
                        if (bl_c)
                        {
                            if (encode)
                            {
                                // With encode set, the datagram text is percent-escaped with
                                // Uri.EscapeDataString, then its UTF-8 bytes are Base64-encoded.
                                // For example, {"a":1} first becomes %7B%22a%22%3A1%7D before
                                // Base64.
                                JObject _jo = JObject.Parse(respStr);
                                string sp = _jo["datagram"].ToString();
                                //
                                respStr = Uri.EscapeDataString(sp);
                                respStr = Convert.ToBase64String(Encoding.UTF8.GetBytes(respStr));
                            }
                        }
                        break;

                    case "selectRelationList":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        // body must be present, because calling ToString on a missing token throws
                        // and the call returns 49000; CRLF pairs are removed from it.
                        QDPTIterface.selectRelationList(qyxx, out fpFac_Code, out errMsg, out respStr, Invoke_jo["body"].ToString().Replace("\r\n", ""));
                        break;
                    case "changeUser":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        string qysh = "";
                        // The daili_qysh passed on is trimmed, or "" when params lacks it.
                        if (Invoke_jo["params"]["daili_qysh"] != null)
                            qysh = Invoke_jo["params"]["daili_qysh"].ToString().Trim();
                        QDPTIterface.changeUser(qyxx, "1", out fpFac_Code, out errMsg, out respStr, qysh);
                        break;
                    case "verifyLogin_etax":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        QDPTIterface.verifyLogin_etax(qyxx, out fpFac_Code, out errMsg, out respStr, false);
                        break;
                    case "verifyLogin_szzh":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        QDPTIterface.verifyLogin_szzh(qyxx, out fpFac_Code, out errMsg, out respStr);
                        break;
                    case "verifyLogin_znhd":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        QDPTIterface.verifyLogin_znhd(qyxx, out fpFac_Code, out errMsg, out respStr);
                        break;
                    case "verifyLogin":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        QDPTIterface.verifyLogin(qyxx, out fpFac_Code, out errMsg, out respStr);
                        break;
                    case "createQRCode":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        // The QR-code cases from here on also require a top-level body, for the
                        // same reason as selectRelationList.
                        QDPTIterface.createQRCode(qyxx, Invoke_jo["body"].ToString(), out fpFac_Code, out errMsg, out respStr);
                        break;
                    case "verifyQRCode":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        QDPTIterface.verifyQRCode(qyxx, Invoke_jo["body"].ToString(), out fpFac_Code, out errMsg, out respStr);
                        break;
                    case "getQrCode":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        QDPTIterface.getQrCode(qyxx, Invoke_jo["body"].ToString(), out fpFac_Code, out errMsg, out respStr);
                        break;
                    case "qrCodeAuthAppLoginByEwmEA":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        QDPTIterface.qrCodeAuthAppLoginByEwmEA(qyxx, Invoke_jo["body"].ToString(), out fpFac_Code, out errMsg, out respStr);
                        break;
                    //
                    case "zbSmsLogin":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        // sms_code and sms_code_id are the fields written during the daili remap
                        // of SmsLogin.
                        QDPTIterface.APP_Sms(ref qyxx, out fpFac_Code, out errMsg, out respStr, Invoke_jo["params"]["sms_code"].ToString(), Invoke_jo["params"]["sms_code_id"].ToString());
                        break;

                    case "dljl":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        string startTime, endTime, pageNum, pageSize, userName;
                        // Defaults: a 30-day window ending today in yyyy-MM-dd form, page 1, page
                        // size 100, and no user filter. companyAuth gives no errMsg, so errMsg
                        // stays "".
                        startTime = Invoke_jo["params"]["startTime"] != null ? Invoke_jo["params"]["startTime"].ToString() : DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                        endTime = Invoke_jo["params"]["endTime"] != null ? Invoke_jo["params"]["endTime"].ToString() : DateTime.Now.ToString("yyyy-MM-dd");
                        pageNum = Invoke_jo["params"]["pageNum"] == null ? "1" : Invoke_jo["params"]["pageNum"].ToString();
                        pageSize = Invoke_jo["params"]["pageSize"] == null ? "100" : Invoke_jo["params"]["pageSize"].ToString();
                        userName = Invoke_jo["params"]["userName"] == null ? "" : Invoke_jo["params"]["userName"].ToString();
                        QDPTIterface.companyAuth(ref qyxx, out fpFac_Code, out respStr, startTime, endTime, pageNum, pageSize, userName);
                        break;
                    case "fx_cookie":
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        bool checkActive = false;
                        // checkActive is parsed like encode, and shareType defaults to "".
                        if (Invoke_jo["params"]["checkActive"] != null)
                            checkActive = bool.Parse(Invoke_jo["params"]["checkActive"].ToString());
                        string shareType = "";
                        if (Invoke_jo["params"]["shareType"] != null)
                            shareType = Invoke_jo["params"]["shareType"].ToString();
                        QDPTIterface.fx_cookie(qyxx, out fpFac_Code, out errMsg, out respStr, checkActive, shareType);
                        break;
                    #endregion
                    // Any other func is treated as a request path for api_tpass. func was already
                    // checked as non-blank, so the message applies only when body is missing, and
                    // in that case fpFac_Code is returned as "".
                    default:
                        qyxx = JsonConvert.DeserializeObject<LoginCache>(Invoke_jo["params"].ToString());
                        qyxx = qing_xi(qyxx);
                        if (String.IsNullOrEmpty(func) || Invoke_jo["body"] == null)
                            errMsg = "url和body不能为空";
                        else
                            QDPTIterface.api_tpass(qyxx, func, Invoke_jo["body"].ToString(), out fpFac_Code, out errMsg, out respStr);
                        break;
                }
                // 49403 replaces whatever message the callee set.
                if (fpFac_Code == "49403")
                    errMsg = "访问频繁，请稍后再试";
                LogHelper.Log("QDPTIterface", func + ">>>>>>>>>>>>>>" + "返回=>outCode=>" + fpFac_Code + "respStr=>" + respStr + "errMsg=>" + errMsg + "<<<<<<<<<<<<<<<<<");
                // The code returned is whatever the chosen QDPTIterface call set; it may be ""
                // when no call ran.
                return fpFac_Code;
            }
            catch (Exception ex)
            {
                // The full exception text goes into respStr, while errMsg keeps whatever it held
                // at the time of the throw.
                respStr = ex.ToString();
                LogHelper.Log("QDPTIterface", "Exception=>" + respStr);
                return "49000";
            }
        }
        /// <summary>
        /// 传参清洗
        /// </summary>
        /// <param name="qyxx"></param>
        /// <returns></returns>
        private static LoginCache qing_xi(LoginCache qyxx)
        {
            // Trim needs account, qysh and pwd to be non-null; a null here throws and the caller
            // returns 49000.
            qyxx.account = qyxx.account.Trim();
            qyxx.qysh = qyxx.qysh.Trim();
            qyxx.pwd = qyxx.pwd.Trim();
            // When otherPro.test1399 is set, every request is pinned to region "1399" before
            // dqbm_gl maps it.
            if (otherPro.test1399)
                qyxx.RegionCode = "1399";
            qyxx.RegionCode = QDPTIterface.dqbm_gl(qyxx.RegionCode);
            return qyxx;
        }

        private static object lock_sd_api = new object();
        /// <summary>
        /// Used to run qun_kong-mode api sequences one at a time, including the follow-up export
        /// call.
        /// </summary>
        private static object lock_qun_kong_sd = new object();
        /// <summary>
        /// 数电的非登陆相关接口由他们自己直接传入 传入的传入数电填充没有自己的自己搞 发送url body //HM:method=post
        /// </summary>
        /// <param name="reqStr"></param>
        /// <param name="respStr"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            // qun_kong picks between two ways of getting the LoginCache: local storage with
            // automatic login, or a copy sent by the caller.
            respStr = "";
            errMsg = "";
            bool qun_kong = false;
            try
            {
                // Only the exact empty string is caught here; a null request fails in
                // JObject.Parse and returns 49000 through the catch.
                if (reqStr == "")
                {
                    errMsg = "入参不能为空";
                    return "49900";
                }
                //1.解析入参
                JObject invoke_jo = JObject.Parse(reqStr);
                // Any non-blank value turns this mode on, even "0" or "false".
                if (invoke_jo["qun_kong"] != null && !string.IsNullOrWhiteSpace(invoke_jo["qun_kong"].ToString()))
                {
                    qun_kong = true;
                }
                if (invoke_jo["func"] == null || String.IsNullOrWhiteSpace(invoke_jo["func"].ToString()))
                {
                    respStr = "";
                    errMsg = "方法名不能为空!";
                    return "49004";
                }
                if (invoke_jo["qysh"] == null || String.IsNullOrWhiteSpace(invoke_jo["qysh"].ToString()))
                {
                    respStr = "";
                    errMsg = "企业税号不能为空!";
                    return "49004";
                };

                if (invoke_jo["account"] == null || String.IsNullOrWhiteSpace(invoke_jo["account"].ToString()))
                {
                    respStr = "";
                    errMsg = "账号不能为空!";
                    return "49004";
                }
                //身份判断
                if (!QDPTIterface.QGB && QDPTIterface.get_using_APP())
                {
                    // Same rule as in InvokeLogin but applied to the top-level type: anything
                    // other than "97", missing or not, becomes "98".
                    if (invoke_jo["type"] == null || invoke_jo["type"].ToString() != "97")
                        invoke_jo["type"] = "98";
                }
                if (QDPTIterface.QGB || !QDPTIterface.get_using_APP())
                {
                    // Unlike InvokeLogin, a missing type here returns 49004 rather than 49001.
                    if (invoke_jo["type"] == null || String.IsNullOrWhiteSpace(invoke_jo["type"].ToString()))
                    {
                        respStr = "";
                        errMsg = "身份不能为空!";
                        return "49004";
                    }
                }
                //func
                string func = invoke_jo["func"].ToString();
                string func_1 = func;
                string qysh = invoke_jo["qysh"].ToString().Trim();
                string account = invoke_jo["account"].ToString().Trim();
                // type is always present at this point, because one of the two checks above either
                // set it or required it.
                string lx = invoke_jo["type"].ToString().Trim();
                string body = invoke_jo["body"] == null ? "" : invoke_jo["body"].ToString();
                // time defaults to "ruuid" and is passed through to QDPTIterface.api unchanged.
                string time = invoke_jo["time"] == null ? "ruuid" : invoke_jo["time"].ToString();
                //
                LogHelper.Log("QDPTIterface", "********************************  数电begin 240418 ********************************");
                // In qun_kong mode only func is logged, not the full request carrying the caller's
                // cache.
                LogHelper.Log("QDPTIterface", "reqStr=>" + (qun_kong ? "func=>" + func : reqStr));
                //
                string outcode = "";
                LoginCache qyxx = new LoginCache();
                qyxx.qysh = qysh;
                //2.获取腾讯的cookie值
                if (!qun_kong)
                {
                    //同步模式
                    if (!QDPTIterface.GetQyxx_local_first(qysh + account + lx, ref qyxx))
                    {
                        // The local cache key is qysh, account and type joined together; for
                        // example "A1", "u" and "98" give "A1u98".
                        errMsg = "企业未登录";
                        return "49001";
                    }
                    //2.1确保当前已经登陆
                    if (String.IsNullOrEmpty(qyxx.qdcatch.dzfp_ssotoken)
                        || String.IsNullOrEmpty(qyxx.qdcatch.tokenKey))
                    {
                        // A missing ssotoken or tokenKey triggers LoginActive with "2", and its
                        // outcode is returned on failure. For login_qd a fresh login answers at
                        // once with 10000 and does not call api.
                        if (!QDPTIterface.LoginActive(ref qyxx, "2", out outcode, out errMsg, out respStr))
                            return outcode;
                        if (func_1 == "login_qd")
                        {
                            respStr = set_login_qd_str(qyxx);
                            return "10000";
                        }
                    }
                    //2.2检查当前ssot活性
                    if (!String.IsNullOrEmpty(qyxx.qdcatch.dzfp_ssotoken) && !qyxx.qdcatch.dzfp_ssotoken_check)
                    {
                        //当前ssott未check
                        bool ch = CheckManager.Check_cache(qyxx);
                        // A successful check is saved with the flag set, so later calls skip
                        // Check_cache. A failed check clears the cookies and logs in again. A
                        // token just obtained above still goes through this check when the flag is
                        // unset.
                        if (ch)
                        {
                            qyxx.qdcatch.dzfp_ssotoken_check = true;
                            QDPTIterface.SaveLoginCache(qyxx, false, false);
                        }
                        else
                        {
                            //2.2 - 1
                            QDPTIterface.qd_cookie_clear(ref qyxx);
                            if (!QDPTIterface.LoginActive(ref qyxx, "2", out outcode, out errMsg, out respStr))
                                return outcode;
                        }
                    }
                }
                else
                {
                    //获取客户端穿过来的cookie缓存
                    qyxx = JsonConvert.DeserializeObject<LoginCache>(invoke_jo["qyxx"].ToString());
                    // The caller's cache must be in the qyxx field; its cookies are replaced by an
                    // empty collection, and no local lookup or login takes place.
                    qyxx.kxtxcatch.Cookie = new CookieCollection();
                }
                //
                string htype = "POST";
                //h5p//ome
                if (invoke_jo.Property("Headers") != null)
                {
                    // An optional Headers.Method replaces the default POST and is uppercased.
                    JObject _h5p = JObject.Parse(invoke_jo["Headers"].ToString());
                    if (_h5p.Property("Method") != null)
                    {
                        htype = _h5p["Method"].ToString().ToUpper();
                    }
                }
                // GET requests always send an empty body, whatever the caller supplied.
                if (htype.ToUpper() == "GET")
                    body = "";
                //3.调用文件下载流类接口
                string h5p_fhgs = "";
                if (invoke_jo.Property("fhgs") != null)
                {
                    h5p_fhgs = invoke_jo["fhgs"].ToString();
                }
                // Only fhgs "1" turns on FHGS.
                bool FHGS = h5p_fhgs == "1";
                //关闭二次验证
                bool secend_bt = false;
                //测试专用代码
                LogHelper.Log("QDPTIterface", "api1");
                #region 原
                // When tokens already existed, login_qd is replaced by a fixed GET call with body
                // "{}". Its respStr is swapped for set_login_qd_str further down if it returns
                // 10000.
                if (func_1 == "login_qd")
                {
                    func = "/ypfw/bgskssq/v1/cxDqSkssq";
                    htype = "GET";
                    body = "{}";
                    time = "ruuid";
                    FHGS = false;
                }
                //
                if (qun_kong)
                {
                    lock (lock_qun_kong_sd)
                    {
                        // After a successful call with no refresh flag, the two export paths need
                        // a second GET keyed by Response.Data. For example, Data "abc" leads to
                        // excelOut?Id=abc with body {"Id":"abc"}, time "timeStampId" and FHGS
                        // true, and that call's results replace the first ones.
                        if (QDPTIterface.api(qyxx, 0, func, htype, body, time, FHGS, ref secend_bt, out outcode, out respStr, out errMsg, false, null))
                        {
                            //专票导出二次
                            if (!secend_bt)
                            {
                                //处理专票导出中间页面
                                if (func.Contains("/szzhzz/lsdktjqrxxcx/v1/fpqdMxDc"))
                                {
                                    JObject reJo = JObject.Parse(respStr);
                                    string Id = reJo["Response"]["Data"].ToString();
                                    func = "/szzhzz/lsdktjqrxxcx/v1/excelOut?Id=" + Id;
                                    htype = "GET";
                                    body = "{\"Id\":\"" + Id + "\"}";
                                    time = "timeStampId";
                                    FHGS = true;
                                    QDPTIterface.api(qyxx, 0, func, htype, body, time, FHGS, ref secend_bt, out outcode, out respStr, out errMsg, false, null);
                                }
                                if (func.Contains("/szzhzz/qlfpcx/v1/queryFpjcxxId"))
                                {
                                    JObject reJo = JObject.Parse(respStr);
                                    string Id = reJo["Response"]["Data"].ToString();
                                    func = "/szzhzz/qlfpcx/v1/queryFpjcxxDc?Id=" + Id;
                                    htype = "GET";
                                    body = "{\"Id\":\"" + Id + "\"}";
                                    time = "timeStampId";
                                    FHGS = true;
                                    QDPTIterface.api(qyxx, 0, func, htype, body, time, FHGS, ref secend_bt, out outcode, out respStr, out errMsg, false, null);
                                }
                            }
                        }
                    }
                }
                else
                {
                    //四合一:静态cookie全孔模式
                    QDPTIterface.api(qyxx, 0, func, htype, body, time, FHGS, ref secend_bt, out outcode, out respStr, out errMsg, false, invoke_jo);
                    // Outside qun_kong mode the parsed request is passed as the last argument, and
                    // secend_bt comes back by ref.
                    LogHelper.Log("QDPTIterface", "refresh=>" + secend_bt.ToString());
                    // A set secend_bt leads to one retry after LoginActive. If the retry sets it
                    // again the result is 49001. If LoginActive itself fails, its outcode and
                    // errMsg are returned.
                    if (secend_bt && !qun_kong)
                    {
                        //4.1调用ssot解析
                        if (QDPTIterface.LoginActive(ref qyxx, "2", out outcode, out errMsg, out respStr))
                        {
                            //5.调用接口
                            LogHelper.Log("QDPTIterface", "api 重新登陆后");
                            QDPTIterface.api(qyxx, 0, func, htype, body, time, FHGS, ref secend_bt, out outcode, out respStr, out errMsg, false, invoke_jo);
                            if (secend_bt)
                            {
                                outcode = "49001";
                                errMsg = "企业会话被占用";
                            }
                        }
                    }
                }
                //获取登录网页
                if (func_1 == "login_qd")
                {
                    // Only a 10000 result swaps the api response for the login_qd JSON; any other
                    // code keeps the api response.
                    if (outcode == "10000")
                    {
                        respStr = set_login_qd_str(qyxx);
                    }

                }
                return outcode;
                #endregion
            }
            catch (Exception ex)
            {
                respStr = ex.ToString();
                LogHelper.Log("QDPTIterface", ex.ToString());
                errMsg = ex.Message;
                // Exception messages containing "host" return 49099; every other exception returns
                // 49000.
                if (errMsg.Contains("host"))
                {
                    return "49099";
                }
                return "49000";
            }
            finally
            {
                // Runs on every exit from the try, so the end line is logged even for early
                // returns that happened before the begin line.
                LogHelper.Log("QDPTIterface", "********************************  数电end  ********************************");
            }

        }

        /// <summary>
        /// Returns JSON with data_d and DTSwUOYx7MiWN taken from the get_gz result for cache.qysh,
        /// plus the cache serialized under "qyxx".
        /// </summary>
        private static string set_login_qd_str(LoginCache cache)
        {
            //传前置机的cookie
            QDPTIterface.header_gz _gz = QDPTIterface.get_gz(cache.qysh);
            // CookieCollection's name indexer returns null when the cookie is absent, and
            // SignatureHex is then used instead.
            string np_DTSwUOYx7MiWN = cache.kxtxcatch.Cookie["DTSwUOYx7MiWN"] == null ? _gz.SignatureHex : cache.kxtxcatch.Cookie["DTSwUOYx7MiWN"].Value;
            CookieCollection obj = cache.kxtxcatch.Cookie;
            // The cookies are nulled only while serializing, so they are left out of the JSON;
            // they are put back afterwards, so the caller's cache ends up unchanged.
            cache.kxtxcatch.Cookie = null;
            string sp = "{\"data_d\":\"" + _gz.dumn + "\",\"DTSwUOYx7MiWN\":\"" + np_DTSwUOYx7MiWN + "\",\"qyxx\":" + JsonConvert.SerializeObject(cache) + "}";
            cache.kxtxcatch.Cookie = obj;
            return sp;
        }
    }
}
