/*
 * Logs in to a provincial invoice site with a tax control device through a two-step handshake and
 * returns the session token. Login picks the device type, creates a deviceLogin to hold per-login
 * state, and lets the device run ClinetHelloAuth. That handshake calls back CallBackCertInfo with
 * the certificate, then CallBackClientHello to post CLIENT-HELLO and store serverRandom. Login
 * then posts CLIENT-AUTH and takes the returned value containing '~' as the token. Domains and
 * page versions are cached per region code in static dictionaries guarded by locks.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Cert;
using FaPiaoService.PellaTix.ExternalInterface.TaxationBureau;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK {
    public class deviceLogin {
        public string dqbm;
        public string inner_qysh;

        /// <summary>
        /// The cache read and the cache write each take the lock, but the fetch between them does
        /// not, so two threads can both fetch and the later write wins. A failed GetDomain throws
        /// with url in the message. An empty url is returned but not cached, so the next call
        /// fetches again.
        /// </summary>
        public static string urlBase(string dqbm)
        {
            List<KeyValuePair<string, string>> temp;
            lock (UrlBase) temp = UrlBase.Where(t => t.Key == dqbm).ToList();
            if (temp.Count() > 0) return temp[0].Value;
            else
            {
                string url;
                if (!InterfaceModel.JX.fpdkDomain.GetDomain(dqbm, out url))
                {
                    throw new Exception("获取河北综服域名失败！" + url);
                }
                if (!string.IsNullOrEmpty(url))
                    lock (UrlBase) UrlBase[dqbm] = url;
                return url;
            }
        }
        public static string get_ymbb(string dqbm)
        {
            List<KeyValuePair<string, string>> temp;
            lock (ymbbs) temp = ymbbs.Where(t => t.Key == dqbm).ToList();
            if (temp.Count() > 0) return temp[0].Value;
            else
            {
                string error = "";
                HttpWebResponseEx HttpWebResponseEX = new HttpWebResponseEx();
                string url = "https://" + urlBase(dqbm) + "/NSbsqWW/test.do?id=testenv";
                if (!Https.http(url, false, null, "", ref HttpWebResponseEX, ref error, "UTF-8", 120) || string.IsNullOrEmpty(HttpWebResponseEX.body))
                    throw new Exception("获取页面版本失败！" + error);
                var j = JObject.Parse(HttpWebResponseEX.body);
                string ymbb = j["key3"] != null ? j["key3"].ToString().Remove(j["key3"].ToString().LastIndexOf('.')) : "";
                if (ymbb != "") lock (ymbbs) ymbbs[dqbm] = ymbb;
                return ymbb;
            }
        }
        private static string LogFileName = "deviceLogin";
        private static Dictionary<string, string> ymbbs = new Dictionary<string, string>();
        /// <summary>
        /// Posts form data to the region's host with browser-style AJAX headers, building Host,
        /// Origin and Referer from the cached domain, and decodes the reply as GB18030.
        /// </summary>
        private static bool http(string dqbm, string url, string postDataStr, ref HttpWebResponseEx HttpWebResponseEX, ref string error)
        {
            string Host = urlBase(dqbm);
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Host", Host);
            headers.Add("sec-ch-ua", "\"Chromium\";v=\"94\", \"Google Chrome\";v=\"94\", \";Not A Brand\";v=\"99\"");
            headers.Add("Accept", "text/javascript, application/javascript, application/ecmascript, application/x-ecmascript, */*; q=0.01");
            headers.Add("Content-Type", "application/x-www-form-urlencoded;charset=UTF-8");
            headers.Add("X-Requested-With", "XMLHttpRequest");
            headers.Add("sec-ch-ua-mobile", "?0");
            headers.Add("sec-ch-ua-platform", "\"Windows\"");
            headers.Add("Origin", "https://" + Host);
            headers.Add("Sec-Fetch-Site", "same-origin");
            headers.Add("Sec-Fetch-Mode", "cors");
            headers.Add("Sec-Fetch-Dest", "empty");
            headers.Add("Referer", "https://" + Host + "/sigin.daddcda8.html?_1633770786283");
            headers.Add("Accept-Encoding", "gzip, deflate, br");
            headers.Add("Accept-Language", "zh-CN,zh;q=0.9");
            return FaPiaoService.PellaTix.CommonBase.Https.http(url, true, headers, postDataStr, ref HttpWebResponseEX, ref error, "GB18030", 120);
        }
        /// <summary>
        /// Returns empty while dqbm is unset. CallBackCertInfo fills dqbm from the certificate
        /// before CallBackClientHello builds its URL from this property.
        /// </summary>
        public string urlbase
        {
            get
            {
                if (string.IsNullOrWhiteSpace(dqbm))
                {
                    return "";
                }
                else return urlBase(dqbm);
            }
        }
        private static Dictionary<string, string> UrlBase = new Dictionary<string, string>();
        /// <summary>
        /// Set by CallBackCertInfo. Login reads its qysh for CLIENT-AUTH, so that callback must
        /// have run before then.
        /// </summary>
        internal CertInfo _certInfo;
        public string plantPWD;
        public string ymbb;
        /// <summary>
        /// Taken from key3 of a successful CLIENT-HELLO reply and sent back in CLIENT-AUTH.
        /// </summary>
        public string serverRandom;
        /// <summary>
        /// Uses the certificate's region code only when the caller gave none, then fetches the page
        /// version if it is still unset, so a region lookup failure throws from here. A requested
        /// tax number must match the certificate's after trimming and upper-casing; an empty
        /// inner_qysh skips this check.
        /// </summary>
        internal bool CallBackCertInfo(CertInfo certInfo, out string errMsg) {
            _certInfo = certInfo;
            if (string.IsNullOrWhiteSpace(dqbm))
            {
                dqbm = certInfo.dqbm;
            }
            if (string.IsNullOrEmpty(ymbb))
            {
                ymbb = get_ymbb(dqbm);
            }
            errMsg = "";
            if (!string.IsNullOrEmpty(inner_qysh))
            {
                if (inner_qysh.Trim().ToUpper() != certInfo.qysh.Trim().ToUpper())
                {
                    errMsg = "请求的企业税号" + inner_qysh + "与插入设备的企业税号" + certInfo.qysh + "不一致";
                    return false;
                }
            }
            return true;
        }
        internal bool CallBackClientHello(string clientHello, out string serverPacket, out string error) {
            serverPacket = "";
            error = "";

            #region header
            HttpWebResponseEx HttpWebResponseEX = new HttpWebResponseEx();
            // The cookies ride on the response object that is passed by ref into http. skssq joins
            // last month (yyyyMM), today (yyyyMMdd) and this month (yyyyMM) with an encoded
            // semicolon. gxrqfw spans from a fixed start to the last day of the previous month.
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("YZMKXG", "N", "", ""));
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("alg", "0", "", ""));
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("wdqbz", "true", "", ""));
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("skssq", (DateTime.Now.AddMonths(-1).ToString("yyyyMM")) + "%3B" + (DateTime.Now.ToString("yyyyMMdd")) + "%3B" + (DateTime.Now.ToString("yyyyMM")), "", ""));
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("gxrqfw", "20170101-" + (DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyyMMdd")), "", ""));
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("showmask", "1", "", ""));

            Dictionary<string, string> headers = new Dictionary<string, string>();
            #endregion

            // The JSONP-style callback name is "jQuery", then four random five-digit numbers, then
            // '_' and Unix time in milliseconds. That time is the ticks minus the 1970 epoch in
            // ticks, divided by 10000 ticks per millisecond.
            string callback = "jQuery";
            Random rm = new Random();
            for (int i = 0; i < 4; i++)
            {
                callback += rm.Next(10000, 100000).ToString();
            }
            callback += "_" + (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;
            string url = "https://" + urlbase + "/NSbsqWW/login.do?callback=" + callback;
            string postDataStr = "type=CLIENT-HELLO&clientHello="
                + Uri.EscapeDataString(clientHello ?? "")
                            + "&alg=" + "0"
                            + "&ymbb=" + ymbb
                            ;
            if (http(dqbm, url, postDataStr, ref HttpWebResponseEX, ref error))
            {
                FaPiaoService.PellaTix.CommonBase.LogHelper.Log(LogFileName, url + "=>http=>" + error);
                JObject o_res;
                try
                {
                    // Strips the JSONP wrapper by deleting "callback(" and any trailing ')' before
                    // parsing.
                    o_res = JObject.Parse(HttpWebResponseEX.body.Replace(callback + "(", "").TrimEnd(')'));
                }
                catch
                {
                    error = HttpWebResponseEX.body;
                    FaPiaoService.PellaTix.CommonBase.LogHelper.Log(LogFileName, "catch=>" + error);
                    // If parsing fails but the body mentions key1, the text between the first '('
                    // and the first ')' is parsed and its key2 becomes the error. If that also
                    // fails, the raw body stays as the error.
                    if (error.Contains("key1"))
                    {
                        try
                        {
                            error = error.Substring(error.IndexOf('(') + 1, error.IndexOf(')') - error.IndexOf('(') - 1);
                            var o_res2 = JObject.Parse(error);
                            if (o_res2["key2"] != null) error = o_res2["key2"].ToString();
                            return false;
                        }
                        catch { }
                    }
                    return false;
                }
                // A missing key1, or key1 equal to "00", means failure with key2 as the message.
                // Otherwise key3 is the server random and key2 is the packet handed back to the
                // device.
                if (o_res["key1"] == null || o_res["key1"].ToString() == "00")
                {
                    error = o_res["key2"] != null ? o_res["key2"].ToString() : HttpWebResponseEX.body;
                    return false;
                }

                serverRandom = o_res["key3"].ToString();
                serverPacket = o_res["key2"].ToString();
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// /NSbsqWW/login.do => token
        /// </summary>
        /// <param name="error"></param>
        /// <param name="token"></param>
        /// <param name="certPWD">证书密码</param>
        /// <param name="plantPWD">鉴权密码</param>
        /// <param name="deviceType"></param>
        /// <param name="dqbm"></param>
        /// <param name="inner_qysh"></param>
        /// <param name="ymbb"></param>
        /// <returns></returns>
        public static bool Login(out string error, out string token, string certPWD, string dqbm = "", string inner_qysh = "", DeviceType deviceType = DeviceType.UNKNOW,string plantPWD="",string ymbb="")
        {
            error = "";
            token = "";
            // Any exception, including those thrown by urlBase or get_ymbb inside the callbacks,
            // is caught and returned as false with the full exception text.
            try
            {
                LogHelper.Log(LogFileName, "begin");
                string clinetAuthCode = "";
                string taxSbh = "";

                // When no device type is given, the first recognised USB tax device is used; if
                // none is found, the login fails.
                if (deviceType == DeviceType.UNKNOW)
                {
                    List<TaxDeviceUsbInfo> taxDeviceUsbs;
                    TaxDeviceRecognition.GetTaxDeviceUsb(out taxDeviceUsbs);
                    if (taxDeviceUsbs != null && taxDeviceUsbs.Where(o => o.type != DeviceType.UNKNOW).Count() > 0)
                        deviceType = taxDeviceUsbs.Where(o => o.type != DeviceType.UNKNOW).FirstOrDefault().type;
                    else
                    {
                        error = "未插入税控设备！";
                        return false;
                    }
                }
                deviceLogin o_deviceLogin = new deviceLogin() { dqbm = dqbm ,inner_qysh = inner_qysh, plantPWD = plantPWD, ymbb = ymbb};
                var cSP_Device = CSP_Device.CreateInstance(deviceType);
                LogHelper.Log(LogFileName, "ClientHello");

                // The device drives the handshake and invokes both callbacks on o_deviceLogin. A
                // non-zero result ends the login with the error the device reported.
                var ret = cSP_Device.ClinetHelloAuth(out error, out clinetAuthCode,certPWD, o_deviceLogin.CallBackClientHello, o_deviceLogin.CallBackCertInfo);
                FaPiaoService.PellaTix.CommonBase.LogHelper.Log(LogFileName, "ClientHello=>ret=>" + ret + "\r\nerror=>" + error);
                if (ret != 0) return false;
                #region login
                // Uses the same cookie set and callback-name scheme as the CLIENT-HELLO request,
                // so the server sees a consistent page session.
                HttpWebResponseEx HttpWebResponseEX = new HttpWebResponseEx();
                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("YZMKXG", "N", "", ""));
                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("alg", "0", "", ""));
                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("wdqbz", "true", "", ""));
                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("skssq", (DateTime.Now.AddMonths(-1).ToString("yyyyMM")) + "%3B" + (DateTime.Now.ToString("yyyyMMdd")) + "%3B" + (DateTime.Now.ToString("yyyyMM")), "", ""));
                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("gxrqfw", "20170101-" + (DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyyMMdd")), "", ""));
                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("showmask", "1", "", ""));
                string callback = "jQuery";
                Random rm = new Random();
                for (int i = 0; i < 4; i++)
                {
                    callback += rm.Next(10000, 100000).ToString();
                }
                callback += "_" + (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;
                string url = "https://" + o_deviceLogin.urlbase + "/NSbsqWW/login.do?callback=" + callback;
                // taxSbh stays empty, and the password is the method's own plantPWD. cert is the
                // certificate's tax number, which depends on CallBackCertInfo having run.
                string postDataStr = "type=CLIENT-AUTH&clientAuthCode=" + Uri.EscapeDataString(clinetAuthCode ?? "")
                                + "&serverRandom=" + Uri.EscapeDataString(o_deviceLogin.serverRandom ?? "")
                                + "&alg=" + "0"
                                + "&password=" + Uri.EscapeDataString(plantPWD ?? "")
                                + "&cert=" + o_deviceLogin._certInfo.qysh
                                + "&ymbb=" + o_deviceLogin.ymbb
                                + "&sbh=" + taxSbh
                                + "&currdate=" + (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;

                if (http(o_deviceLogin.dqbm, url, postDataStr, ref HttpWebResponseEX, ref error))
                {
                    FaPiaoService.PellaTix.CommonBase.LogHelper.Log(LogFileName, url + "=>http=>" + error);
                    JObject o_res;
                    try
                    {
                        o_res = JObject.Parse(HttpWebResponseEX.body.Replace(callback + "(", "").TrimEnd(')'));
                    }
                    catch
                    {
                        error = HttpWebResponseEX.body;
                        FaPiaoService.PellaTix.CommonBase.LogHelper.Log(LogFileName, "catch=>" + error);
                        if (error.Contains("key1"))
                        {
                            try
                            {
                                error = error.Substring(error.IndexOf('(') + 1, error.IndexOf(')') - error.IndexOf('(') - 1);
                                var o_res2 = JObject.Parse(error);
                                if (o_res2["key2"] != null) error = o_res2["key2"].ToString();
                                return false;
                            }
                            catch { }
                        }
                        return false;
                    }
                    string key1 = HttpWebResponseEX.body;
                    if (o_res["key1"] != null) key1 = o_res["key1"].ToString();
                    // A token is recognised by containing '~' and is looked for in key2 first,
                    // then key3, before key1 is checked. key1 "00" means the site rejected the
                    // login, and 未知错误 in its message is reworded to 身份认证失败.
                    if (o_res["key2"] != null && o_res["key2"].ToString().Contains("~"))
                    {
                        token = o_res["key2"].ToString();
                        return true;
                    }
                    else if (o_res["key3"] != null && o_res["key3"].ToString().Contains("~"))
                    {
                        token = o_res["key3"].ToString();
                        return true;
                    }
                    else if (key1 == "00")
                    {
                        if (o_res["key2"] != null)
                        {
                            error = o_res["key2"].ToString().Replace("未知错误", "身份认证失败");
                            return false;
                        }
                        else
                        {
                            error = "数据库异常";
                            return false;
                        }
                    }
                    else
                    {
                        // Any other key1 records the code and the unwrapped body as the error,
                        // then falls through to return false.
                        error = "系统异常，错误代码为:" + key1 + "\r\n" + HttpWebResponseEX.body.Replace(callback + "(", "").TrimEnd(')');
                    }
                }
                #endregion
                // Reached after an HTTP failure or an unrecognised key1.
                return false;
            }
            catch (Exception e)
            {
                error = e.ToString();
                FaPiaoService.PellaTix.CommonBase.LogHelper.Log(LogFileName, "catch=>" + error);
                return false;
            }
        }
    }
}
