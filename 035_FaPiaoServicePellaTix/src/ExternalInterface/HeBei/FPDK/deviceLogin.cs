/*
 * Signs in to the provincial tax portal with the certificate on a plugged-in tax device and
 * returns the session token. Login wraps Login_, which picks the device type and builds a
 * deviceLogin instance to hold the state of one attempt. It hands two of that instance's methods
 * to CSP_Device.ClinetHelloAuth as callbacks: CallBackCertInfo records the certificate, fills in
 * the region and page version and checks the tax number, and CallBackClientHello posts the
 * CLIENT-HELLO step and keeps serverRandom. Login_ then posts CLIENT-AUTH and reads the token from
 * the JSONP reply. The domain and page version for each region are cached in static dictionaries,
 * and DomainCheck can map a domain that stops answering pings to a stored alternate address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.ExternalInterface;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK
{
    //设备登录：获取客户端随机数
    public class deviceLogin
    {
        /// <summary>
        /// RegionCode and VersionCode may start empty; CallBackCertInfo fills them from the
        /// certificate and the portal, and every request URL is built from RegionCode.
        /// </summary>
        public string RegionCode;
        public string inner_qysh;
        public string plantPWD;
        public string VersionCode;
        /// <summary>
        /// _certInfo and serverRandom are written by the callbacks during ClinetHelloAuth, and
        /// Login_ reads them to build the CLIENT-AUTH body.
        /// </summary>
        internal Device.Cert.CertInfo _certInfo;
        public string serverRandom;
        private static string LogFileName = "deviceLogin";

        /// <summary>
        /// Per-region caches shared by all instances and never cleared. Entries are only added, and
        /// empty values are never stored, so a failed lookup is tried again on the next call.
        /// </summary>
        private static Dictionary<string, string> ymbbs = new Dictionary<string, string>();
        private static Dictionary<string, string> UrlBase = new Dictionary<string, string>();
        /// <summary>
        /// Returns the cached domain for dqbm; otherwise it asks fpdkDomain.GetDomain and caches a
        /// non-empty answer. A failed lookup throws, with whatever text came back in domain.
        /// </summary>
        public static string urlBase(string dqbm)
        {
            List<KeyValuePair<string, string>> snapshot;
            lock (UrlBase) snapshot = UrlBase.Where(t =>  t.Key == dqbm).ToList();
            if (snapshot.Count() > 0) return snapshot[0].Value;
            string domain;
            if (!InterfaceModel.JX.fpdkDomain.GetDomain(dqbm, out domain))
            {
                throw new Exception("获取河北综服域名失败！"+domain);
            }
            if (!string.IsNullOrEmpty(domain)) lock (UrlBase) UrlBase[dqbm] = domain;
            return domain;
        }

        /// <summary>
        /// 在前台页面
        /// 访问地址:https://fpdk.hebei.chinatax.gov.cn:81/NSbsqWW/test.do?id=testenv
        /// 返回报文，查找"key1":"02","key2":null,"key3":"80.0000427.1"}
        /// 将80.0000427.1截断，取前边部分为主要部分，请求前台页面的时候，见下
        /// 从跳转页面https://fpdk.hebei.chinatax.gov.cn:81/login.btn?_1628840483004中
        /// 查找版本号 <script type="text/javascript" src="./js/login.min.80.0000427.js"></script>
        /// 20210910发现新的版本号80.0000486.0,这个也是动态的，取自/NSbsqWW/test.do?id=testenv
        /// 20211021 https://fpdk.hebei.chinatax.gov.cn:81/NSbsqWW/test.do?id=testenv返回
        /// CONTACT :: @-@ ::{"key1":"02","key2":null,"key3":"80.0000493.1"}
        /// https://fpdk.hebei.chinatax.gov.cn:81/sigin.daddcda8.html?_1633770786285跳转页面上找到
        /// <script type="text/javascript" src="./js/login.min.80.0000493.1.js"></script>

        public static string get_ymbb(string dqbm)
        {
            List<KeyValuePair<string, string>> snapshot;
            lock (ymbbs) snapshot = ymbbs.Where(t =>  t.Key == dqbm).ToList();
            if (snapshot.Count() > 0) return snapshot[0].Value;
            var result = "";
            HttpWebResponseEx HttpWebResponseEX = new HttpWebResponseEx();
            string url = "https://" + urlBase(dqbm) + "/NSbsqWW/test.do?id=testenv";
            Https.http(url, false, null, "", ref HttpWebResponseEX, ref result, "UTF-8");
            if (string.IsNullOrEmpty(HttpWebResponseEX.body)) throw new Exception("获取页面版本失败！" + result);
            Newtonsoft.Json.Linq.JObject body = Newtonsoft.Json.Linq.JObject.Parse(HttpWebResponseEX.body);
            // key3 loses its last dot-separated part, so "1.2.3" becomes "1.2". A missing key3
            // yields "", and nothing is cached.
            var v = body["key3"]!=null ? body["key3"].ToString().Remove(body["key3"].ToString().LastIndexOf('.')) : "";
            if(v!="") lock (ymbbs) ymbbs[dqbm] = v;
            return v;

        }       
        /// <summary>
        /// Posts every login step with the same browser-style headers, with Host, Origin and
        /// Referer built from the region's domain, and reads the reply as GB18030. The password
        /// value is masked before the post body is logged. The upload call records "200" or "400"
        /// from the success flag alone, not from the real status code.
        /// </summary>
        private static bool http(string dqbm, string url, string postDataStr, ref HttpWebResponseEx HttpWebResponseEX, ref string error)
        {
            var urlbase = urlBase(dqbm);
            Dictionary<string, string> headerDictionary = new Dictionary<string, string>();

            headerDictionary.Add("Host", urlbase);
            headerDictionary.Add("sec-ch-ua", "\"Chromium\";v=\"94\", \"Google Chrome\";v=\"94\", \";Not A Brand\";v=\"99\"");
            headerDictionary.Add("Accept", "text/javascript, application/javascript, application/ecmascript, application/x-ecmascript, */*; q=0.01");

            headerDictionary.Add("Content-Type", "application/x-www-form-urlencoded;charset=UTF-8");

            headerDictionary.Add("X-Requested-With", "XMLHttpRequest");
            headerDictionary.Add("sec-ch-ua-mobile", "?0");
            headerDictionary.Add("sec-ch-ua-platform", "\"Windows\"");
            headerDictionary.Add("Origin", "https://" + urlbase);
            headerDictionary.Add("Sec-Fetch-Site", "same-origin");
            headerDictionary.Add("Sec-Fetch-Mode", "cors");
            headerDictionary.Add("Sec-Fetch-Dest", "empty");
            headerDictionary.Add("Referer", "https://" + urlbase + "/sigin.daddcda8.html?_1633770786283");
            headerDictionary.Add("Accept-Encoding", "gzip, deflate, br");
            headerDictionary.Add("Accept-Language", "zh-CN,zh;q=0.9");
            var b = DateTime.Now;
            var x= FaPiaoService.PellaTix.CommonBase.Https.http(url, true, headerDictionary, postDataStr, ref HttpWebResponseEX, ref error, "GB18030");
            var logData = postDataStr == null ? null : System.Text.RegularExpressions.Regex.Replace(postDataStr, "password=[^&]*", "password=***");
            upLoadInfo.upload(1, url, b, x, error, DateTime.Now, x ? "200" : "400", logData, HttpWebResponseEX.body);
            return x;
        }
        /// <summary>
        /// Returns "" until RegionCode is set, so a URL built before CallBackCertInfo fills in a
        /// missing region has no host.
        /// </summary>
        public string urlbase
        {
            get
            {
                if (string.IsNullOrWhiteSpace(RegionCode))
                {
                    return "";
                }
                return urlBase(RegionCode);
            }
        }
        /// <summary>
        /// Stores the certificate and fills in any missing region code or page version;
        /// CallBackClientHello then uses these for its URL and post body. When a tax number was
        /// requested, it must match the certificate's after trimming and ignoring case, or the
        /// handshake is refused with a message naming both.
        /// </summary>
        internal bool CallBackCertInfo(Device.Cert.CertInfo certInfo, out string errMsg)
        {
            _certInfo = certInfo;
            if (string.IsNullOrWhiteSpace(RegionCode))
            {
                RegionCode = certInfo.dqbm;
            }
            if (string.IsNullOrEmpty(VersionCode))
            {
                VersionCode = get_ymbb(RegionCode);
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
        internal bool CallBackClientHello(string clientHello, out string serverPacket, out string error)
        {
            serverPacket = "";
            error = "";
            HttpWebResponseEx HttpWebResponseEX = new HttpWebResponseEx();
            // Both login steps send the same cookies. skssq joins the previous month, today and
            // this month with an encoded semicolon. gxrqfw runs from a fixed start to the last day
            // of the previous month, found by parsing the first of this month and stepping back
            // one day.
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("YZMKXG", "N", "", ""));
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("alg", "0", "", ""));
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("wdqbz", "true", "", ""));
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("skssq", "" + DateTime.Now.AddMonths(-1).ToString("yyyyMM") + "%3B" + DateTime.Now.ToString("yyyyMMdd") + "%3B" + DateTime.Now.ToString("yyyyMM"), "", ""));
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("gxrqfw", "20170101-" + DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyyMMdd"), "", ""));
            HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("showmask", "1", "", ""));
            var sign1 = DateTime.Now;
            // The callback name is the fixed prefix, four random five-digit numbers and the
            // current Unix time in milliseconds (ticks since the Unix epoch ÷ 10000). The reply
            // comes wrapped in this name, which is stripped before parsing.
            string callback = "jQuery";
            Random rnd = new Random();
            for (var i = 0; i < 4; i++)
            {
                callback += rnd.Next(10000, 100000).ToString();
            }
            callback = callback + "_" + ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000).ToString();
            string url = "https://" + urlbase + "/NSbsqWW/login.do?callback=" + callback;
            string postDataStr = ("type=CLIENT-HELLO&clientHello=" + Uri.EscapeDataString(clientHello ?? "") + "&alg=0&ymbb=" + VersionCode);
            if (http(RegionCode, url, postDataStr, ref HttpWebResponseEX, ref error))
            {
                LogHelper.Log(LogFileName, url + "=>http=>" + error);

                Newtonsoft.Json.Linq.JObject body;
                try
                {
                    // Unwraps the JSONP reply by removing "name(" and any trailing ')' characters.
                    // If parsing fails, an error reply that contains key1 is cut between its first
                    // '(' and first ')' and its key2 becomes the message; otherwise the raw body
                    // is the error.
                    body = Newtonsoft.Json.Linq.JObject.Parse(HttpWebResponseEX.body.Replace(callback + "(", "").TrimEnd(')'));
                }
                catch
                {
                    error = HttpWebResponseEX.body;
                    LogHelper.Log(LogFileName, "catch=>" + error);
                    if (error.Contains("key1"))
                    {
                        try
                        {
                            error = error.Substring(error.IndexOf('(') + 1, error.IndexOf(')') - error.IndexOf('(') - 1);
                            var a = Newtonsoft.Json.Linq.JObject.Parse(error);
                            if (a["key2"] != null) error = a["key2"].ToString();
                            return false;
                        }
                        catch
                        {

                        }
                    }
                    return false;
                }
                // A missing key1 or a key1 of "00" marks a refused step, with key2 (or the body) as
                // the reason. Otherwise key2 is the server packet handed back to the device, and
                // key3 is kept for CLIENT-AUTH.
                if (body["key1"] == null || body["key1"].ToString() == "00")
                {
                    error = body["key2"] != null ? body["key2"].ToString() : HttpWebResponseEX.body;
                    return false;
                }
                serverRandom = body["key3"].ToString();//可用于cert授权
                serverPacket = body["key2"].ToString();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Public entry point: whatever Login_ leaves in error passes through jing_hua before
        /// returning, on success and on failure.
        /// </summary>
        public static bool Login(out string error, out string token, string certPWD, string dqbm = "", string inner_qysh = "", DeviceType deviceType = DeviceType.UNKNOW, string plantPWD = "", string ymbb = "")
        {
            var xx = Login_(out error, out token, certPWD, dqbm, inner_qysh, deviceType, plantPWD, ymbb);
            error = error.jing_hua();
            return xx;
        }
        /// <summary>
        /// Every failure returns false with a message. Exceptions from anywhere in the attempt,
        /// including domain lookup and device calls, are caught and returned as their full text.
        /// </summary>
        private static bool Login_(out string error, out string token, string certPWD, string dqbm = "", string inner_qysh = "", DeviceType deviceType = DeviceType.UNKNOW, string plantPWD = "", string ymbb = "")
        {
            error = "";
            token = "";
            try
            {
                //初始化登录参数，如果没有指明服务器号则自动识别设备并获取
                LogHelper.Log(LogFileName, "begin");
                string clientHello = "";
                string deviceInfo = "";
                // When no device type is given, the first recognised USB tax device decides it; if
                // none is found, the login ends before any network call.
                if (deviceType == DeviceType.UNKNOW)
                {
                    List<TaxDeviceUsbInfo> usbInfo;
                    TaxDeviceRecognition.GetTaxDeviceUsb(out usbInfo);
                    if (usbInfo != null && usbInfo.Where(o => o.type != DeviceType.UNKNOW).Count() > 0)
                    {
                        deviceType = usbInfo.Where(o => o.type != DeviceType.UNKNOW).FirstOrDefault().type;
                    }
                    else
                    {
                        error = "未插入税控设备！";
                        return false;
                    }
                }
                deviceLogin obj = new deviceLogin();
                obj.RegionCode = dqbm;
                obj.inner_qysh = inner_qysh;
                obj.plantPWD = plantPWD;
                obj.VersionCode = ymbb;
                Device.Cert.CSP_Device cert = Device.Cert.CSP_Device.CreateInstance(deviceType);
                LogHelper.Log(LogFileName, "ClientHello");
                // Runs the device handshake, during which both callbacks fire on obj. obj's
                // region, version, certificate and serverRandom are only set if those callbacks
                // ran. A nonzero return stops here with the device's error.
                int ret = cert.ClinetHelloAuth(out error, out clientHello, certPWD,
                    new Device.Cert.CSP_Device.CallBackClientHello(obj.CallBackClientHello),
                    new Device.Cert.CSP_Device.CallBackCertInfo(obj.CallBackCertInfo));
                LogHelper.Log(LogFileName, "ClientHello=>ret=>" + ret.ToString() + "\r\nerror=>" + error);
                if (ret != 0) return false;
                HttpWebResponseEx HttpWebResponseEX = new HttpWebResponseEx();

                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("YZMKXG", "N", "", ""));
                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("alg", "0", "", ""));
                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("wdqbz", "true", "", ""));
                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("skssq", "" + DateTime.Now.AddMonths(-1).ToString("yyyyMM") + "%3B" + DateTime.Now.ToString("yyyyMMdd") + "%3B" + DateTime.Now.ToString("yyyyMM"), "", ""));
                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("gxrqfw", "20170101-" + DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyyMMdd"), "", ""));
                HttpWebResponseEX.Cookies.Add(new System.Net.Cookie("showmask", "1", "", ""));

                string callback = "jQuery";
                Random rnd = new Random();
                for (var i = 0; i < 4; i++)
                {
                    callback += rnd.Next(10000, 100000).ToString();
                }
                callback = callback + "_" + ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000).ToString();
                string url = "https://" + obj.urlbase + "/NSbsqWW/login.do?callback=" + callback;
                // The CLIENT-AUTH body reuses the code from ClinetHelloAuth, the serverRandom
                // saved by CallBackClientHello and the certificate's tax number. If _certInfo was
                // never set, the access throws and the outer catch returns the exception text.
                string postDataStr = ("type=CLIENT-AUTH&clientAuthCode=" + Uri.EscapeDataString(clientHello ?? "") + "&serverRandom=" + Uri.EscapeDataString(obj.serverRandom ?? "") + "&alg=0&password=" + Uri.EscapeDataString(plantPWD ?? "") + "&cert=" + obj._certInfo.qysh + "&ymbb=" + obj.VersionCode + "&sbh=" + deviceInfo + "&currdate=" + ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000).ToString());
                if (http(obj.RegionCode, url, postDataStr, ref HttpWebResponseEX, ref error))
                {
                    LogHelper.Log(LogFileName, url + "=>http=>" + error);
                    Newtonsoft.Json.Linq.JObject body;
                    try
                    {
                        body = Newtonsoft.Json.Linq.JObject.Parse(HttpWebResponseEX.body.Replace(callback + "(", "").TrimEnd(')'));
                    }
                    catch
                    {
                        error = HttpWebResponseEX.body;
                        LogHelper.Log(LogFileName, "catch=>" + error);
                        if (error.Contains("key1"))
                        {
                            try
                            {
                                error = error.Substring(error.IndexOf('(') + 1, error.IndexOf(')') - error.IndexOf('(') - 1);
                                var a = Newtonsoft.Json.Linq.JObject.Parse(error);
                                if (a["key2"] != null) error = a["key2"].ToString();
                                return false;
                            }
                            catch
                            {
                            }
                        }
                        return false;
                    }
                    string key1 = HttpWebResponseEX.body;
                    if (body["key1"] != null) key1 = body["key1"].ToString();
                    // Success is recognised only by a '~' in key2 or key3, checked in that order.
                    // Otherwise a key1 of "00" reports key2 with its generic wording replaced, or
                    // a fixed message when key2 is absent, and any other key1 reports the code
                    // together with the unwrapped body.
                    if (body["key2"] != null && body["key2"].ToString().Contains("~"))
                    {
                        token = body["key2"].ToString();
                        return true;
                    }
                    else if (body["key3"] != null && body["key3"].ToString().Contains("~"))//20211021修改返回 {"key1":"00","key2":"身份认证失败！原因：验证随机数有误","key3":null}
                    {
                        token = body["key3"].ToString();
                        return true;
                    }
                    else
                    {
                        if (key1 == "00")
                        {
                            if (body["key2"] != null)
                            {
                                error = body["key2"].ToString().Replace("未知错误", "身份认证失败");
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
                            error = "系统异常，错误代码为:" + key1 + "\r\n" + HttpWebResponseEX.body.Replace(callback + "(", "").TrimEnd(')');
                            return false;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                error = e.ToString();
                LogHelper.Log(LogFileName, "catch=>" + error);
                return false;
            }
        }
    }

    //设备登录：检查到域名无法访问后，从缓存Hosts文件中心加载正确的IP地址
    class DomainCheck
    {
        /// <summary>
        /// Built on first use, with the domain for region code "13" mapped to fixed alternate
        /// addresses. The empty dictionary is assigned before the lookup, so if the lookup throws,
        /// later calls get that empty dictionary without trying again.
        /// </summary>
        private static Dictionary<string, List<string>> domainIps;
        private static Dictionary<string, List<string>> DomainIps
        {
            get
            {
                if (domainIps == null)
                {
                    domainIps = new Dictionary<string, List<string>>();
                    string domain;
                    if (!InterfaceModel.JX.fpdkDomain.GetDomain("13", out domain))
                    {
                        throw new Exception("获取河北综服域名失败！" + domain);
                    }
                    domainIps.Add(domain, new List<string>() { "222.223.189.39", "121.28.3.231", "111.11.86.117" });
                }
                return domainIps;
            }
        }


        //检测域名是否存在IP地址，如果不存在，再取该域名存储的可能的其它IP地址进行尝试
        public static bool CheckAndRepair(string domain)
        {
            // Pings with a one-second timeout. Only a known domain that fails is repaired: each
            // stored address other than the one in the failed reply is pinged in order, the first
            // that answers is passed to ModifyHosts, and the domain is pinged again. The result is
            // the status of the last ping sent, so it stays false when no address answers.
            using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
            {
            System.Net.NetworkInformation.PingReply pr = null;
            try
            {
                pr = ping.Send(domain, 1000);
            }
            catch (System.Net.NetworkInformation.PingException)
            {
            }
            if ((pr == null || pr.Status != System.Net.NetworkInformation.IPStatus.Success)
                && DomainIps.ContainsKey(domain))
            {
                var ips = DomainIps[domain].Where(o => pr == null || pr.Address == null || o != pr.Address.ToString());
                foreach (var key in ips)
                {
                    pr = ping.Send(key, 1000);
                    if (pr.Status == System.Net.NetworkInformation.IPStatus.Success)
                    {
                        CommonBase.HostsHelper.ModifyHosts(domain, key);//修改Hosts地址关联
                        pr = ping.Send(domain, 1000);
                        break;
                    }
                }
            }
            return pr != null && pr.Status == System.Net.NetworkInformation.IPStatus.Success;
            }
        }
    }
}
