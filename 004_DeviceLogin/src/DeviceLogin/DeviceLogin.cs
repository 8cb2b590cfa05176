/*
 * Logs in to a web service with a local certificate device and returns a session token.
 * deviceLogin first calls getbbm to fetch a version string, then gets a hello packet from
 * LocalCryptapiDll or, if that reports the SM2 device code, from Sm2Clt. It posts the hello packet
 * through the private http helper, passes the server's reply to the same client's ClientAuth, and
 * posts that result as a second request. Both posts reuse one HttpWebResponseEX. The static
 * urlBase is shared by all three methods, and deviceLogin holds a lock while it runs. decodecert
 * is a separate wrapper over a native certificate-info call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Runtime.InteropServices;
using LibCurlNet;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;

namespace DeviceLogin
{
    public class DeviceLogin
    {
        /// <summary>
        /// Host name used for every URL and for the Host, Origin and Referer headers. It is static,
        /// so a non-empty url_Base passed to deviceLogin replaces it for all later calls too.
        /// </summary>
        private static string urlBase = "fpdk.hebei.chinatax.gov.cn";
        /// <summary>
        /// Returns true only when key3 of the JSON reply is present and yields a non-empty string
        /// after cutting off its last '.' and everything after it, e.g. "1.2.3" gives "1.2". On
        /// failure bbm holds the message that deviceLogin reports as its error.
        /// </summary>
        private static bool getbbm(ref string bbm)
        {
            string error = ""; 
            HttpWebResponseEX HttpWebResponseEX = new HttpWebResponseEX();
            string url = "https://" + urlBase + "/NSbsqWW/test.do?id=testenv"; ;
            if (Http.http(url, false, null, "",ref HttpWebResponseEX, ref error,120))
            {
                try
                {
                    JObject jsonObj = Newtonsoft.Json.Linq.JObject.Parse(HttpWebResponseEX.body);
                    // If key3 has no '.', LastIndexOf gives -1 and Remove throws. The catch below
                    // then puts the raw body into bbm and returns false.
                    bbm = jsonObj["key3"] != null ? jsonObj["key3"].ToString().Remove(jsonObj["key3"].ToString().LastIndexOf('.')) : "";
                    return !string.IsNullOrEmpty(bbm);
                }
                catch (Exception ex)
                {
                    bbm = HttpWebResponseEX.body;
                    return false;
                }
            }
            else { bbm = "网络请求失败"; return false; }
        }

        /// <summary>
        /// Sends the form body with a fixed set of browser-style headers, calling Http.http with
        /// true and the same 120 that getbbm passes.
        /// </summary>
        private static bool http(string url,  string postDataStr, ref HttpWebResponseEX HttpWebResponseEX, ref string error)
        {
            // deviceLogin passes the same response object to both requests, so the body is cleared
            // first. Otherwise a failed second call would still hold the first reply.
            HttpWebResponseEX.body = "";

            Dictionary<string, string> headDic = new Dictionary<string, string>();
            headDic.Add("Host", urlBase);
            headDic.Add("sec-ch-ua", "\"Chromium\";v=\"94\", \"Google Chrome\";v=\"94\", \";Not A Brand\";v=\"99\"");
            headDic.Add("Accept", "text/javascript, application/javascript, application/ecmascript, application/x-ecmascript, */*; q=0.01");
            headDic.Add("Content-Type", "application/x-www-form-urlencoded;charset=UTF-8");
            headDic.Add("X-Requested-With", "XMLHttpRequest");
            headDic.Add("sec-ch-ua-mobile", "?0");
            headDic.Add("sec-ch-ua-platform", "\"Windows\"");
            headDic.Add("Origin", "https://" + urlBase);
            headDic.Add("Sec-Fetch-Site", "same-origin");
            headDic.Add("Sec-Fetch-Mode", "cors");
            headDic.Add("Sec-Fetch-Dest", "empty");
            headDic.Add("Referer", "https://" + urlBase + "/sigin.daddcda8.html?_1633770786283");
            headDic.Add("Accept-Encoding", "gzip, deflate, br");
            headDic.Add("Accept-Language", "zh-CN,zh;q=0.9");

            return Http.http(url, true, headDic, postDataStr, ref HttpWebResponseEX, ref error, 120);

        }
        /// <summary>
        /// Guards deviceLogin as a whole, because it may rewrite the static urlBase and runs a
        /// two-request exchange that must not interleave with another call.
        /// </summary>
        private static readonly object lockState = new object();
        /// <summary>
        /// Returns true with token set only after both requests succeed. Every failure returns
        /// false with a message in error. Any exception inside the lock is turned into false, with
        /// ex.ToString() as the error.
        /// </summary>
        public static bool deviceLogin(out string error,out string token, string certPWD,string url_Base = "", string inner_qysh = "", string password = "")
        {
            lock (lockState)
            {
                if (!string.IsNullOrEmpty(url_Base))
                    urlBase = url_Base;
                error = "";
                token = "";
                try
                {
                    string clientHello = "";
                    string serverAuthCode = "";
                    string ymbb = "";
                    string cert = "";
                    string clientAuthCode = "";
                    if (!getbbm(ref ymbb))
                    {
                        error = ymbb;
                        return false;
                    }

                    Sm2Clt Sm2Clt = null;

                    // The result of ClientHello is either 0 for success, the SM2 device code
                    // (which switches to Sm2Clt), or any other value, which is a failure.
                    var devicetype = LocalCryptapiDll.Instance;
                    bool usesm2 = false;
                    int result = devicetype.ClientHello(certPWD, out cert, out clientHello, out error);
                    // When the first device reports SM2, its outputs are overwritten by Sm2Clt's.
                    // usesm2 makes sure the later ClientAuth goes to the same client that produced
                    // the hello.
                    if (result == LocalCryptapiDll.SM2Device)
                    {
                        usesm2 = true;
                        Sm2Clt = Sm2Clt.Instance;
                        result = Sm2Clt.ClientHello(certPWD, out cert, out clientHello, out error);
                    }

                    if (result != 0)
                        return false;

                  
                    // The check is skipped when inner_qysh is empty. Otherwise it compares
                    // inner_qysh with the value ClientHello put in cert, ignoring case and
                    // surrounding spaces.
                    if (!string.IsNullOrEmpty(inner_qysh))
                        if(inner_qysh.Trim().ToUpper() != cert.Trim().ToUpper())
                        {
                            error = "请求的企业税号" + inner_qysh + "与识别的" + cert + "不一致";
                            return false;
                        }
                    HttpWebResponseEX hwr = new HttpWebResponseEX();

                    hwr.Cookies.Add(new Cookie("YZMKXG", "N"));
                    hwr.Cookies.Add(new Cookie("alg", "0"));
                    hwr.Cookies.Add(new Cookie("wdqbz", "true"));
                    // Value is previous month (yyyyMM), today (yyyyMMdd) and current month
                    // (yyyyMM), joined by "%3B", the URL-encoded ';'.
                    hwr.Cookies.Add(new Cookie("skssq", DateTime.Now.AddMonths(-1).ToString("yyyyMM") + "%3B" + DateTime.Now.ToString("yyyyMMdd") + "%3B" + DateTime.Now.ToString("yyyyMM")));
                    // Taking the first of the current month and subtracting one day gives the last
                    // day of the previous month as the end of the range.
                    hwr.Cookies.Add(new Cookie("gxrqfw", "20170101-" + DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyyMMdd")));
                    hwr.Cookies.Add(new Cookie("showmask", "1"));

                    Dictionary<string, string> postParas = new Dictionary<string, string>();
                    string jQueryCallBack = "jQuery";
                    Random ran = new Random();
                    // Next(10000, 100000) always gives five digits, so the prefix is "jQuery" plus
                    // 20 digits, 26 characters in total.
                    for (int i = 0; i < 4; i++)
                        jQueryCallBack += ran.Next(10000, 100000).ToString();
                    // Subtracting the tick count of 1970-01-01 and dividing by 10000 turns ticks
                    // into milliseconds since the Unix epoch.
                    jQueryCallBack = jQueryCallBack + "_" + ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000);
                    string url = "https://" + urlBase + "/NSbsqWW/login.do?callback=" + jQueryCallBack;
                    string postDataStr = "type=CLIENT-HELLO&clientHello=" + WebUtility.UrlEncode(clientHello) + "&alg=0&ymbb=" + ymbb;

                    if (http(url, postDataStr, ref hwr, ref error))
                    {
                        try
                        {
                            // Parse serves only as a check. The reply is expected to be JSONP, so
                            // the callback name and trailing ')' are stripped before parsing.
                            JObject jsonObj1 = Newtonsoft.Json.Linq.JObject.Parse((hwr.body.Replace(jQueryCallBack + "(", "")).TrimEnd(new char[1] { ')' }));
                        }
                        catch
                        {
                            error = hwr.body;
                            if (error.Contains("key1"))
                            {
                                try
                                {
                                    // Takes the text between the first '(' and the first ')'. If
                                    // there is no ')', the length comes out negative and Substring
                                    // throws. The empty catch then leaves the raw body as the
                                    // error.
                                    error = error.Substring(error.IndexOf('(') + 1, error.IndexOf(')') - error.IndexOf('(') - 1);
                                    JObject jsonObj1 = Newtonsoft.Json.Linq.JObject.Parse(error);
                                    if (jsonObj1["key2"] != null)
                                        error = jsonObj1["key2"].ToString();
                                    return false;
                                }
                                catch
                                {
                                }
                            }
                            return false;
                        }
                        // Parsed again because the checked object is scoped to the try. A missing
                        // key1, key2 or key3 throws a NullReferenceException, which the outer
                        // catch reports.
                        JObject jsonObj = Newtonsoft.Json.Linq.JObject.Parse((hwr.body.Replace(jQueryCallBack + "(", "")).TrimEnd(new char[1] { ')' }));

                        if (jsonObj["key1"].ToString() == "00")
                        {
                            error = jsonObj["key2"].ToString();
                            return false;
                        }
                        string serverrand = jsonObj["key3"].ToString();
                        serverAuthCode = jsonObj["key2"].ToString();

                        if (usesm2)
                        {
                            result = Sm2Clt.ClientAuth(certPWD, serverAuthCode, out clientAuthCode, out error);
                            // Sm2Clt is disposed right after its ClientAuth, before the second
                            // request is sent.
                            Sm2Clt.Dispose();
                        }
                        else
                        {
                            result = devicetype.ClientAuth(certPWD, serverAuthCode, out clientAuthCode, out error);
                        }

                        if (result != 0)
                        {
                            return false;
                        }

                        // Keeps the 26-character "jQuery"+digits prefix and drops the old
                        // "_timestamp". A fresh millisecond stamp is then appended, so the second
                        // callback name differs only in its time part.
                        jQueryCallBack = jQueryCallBack.Remove(26);
                        jQueryCallBack = jQueryCallBack + "_" + ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000);
                        url = "https://" + urlBase + "/NSbsqWW/login.do?callback=" + jQueryCallBack;
                        // clientAuthCode, serverrand and password are URL-encoded, but cert and
                        // ymbb are sent as they are. sbh is always sent empty.
                        postDataStr = "type=CLIENT-AUTH&clientAuthCode=" + WebUtility.UrlEncode(clientAuthCode) + "&serverRandom=" + WebUtility.UrlEncode(serverrand) + "&alg=0&password=" + WebUtility.UrlEncode(password) + "&cert=" + cert +
                            "&ymbb=" + ymbb + "&sbh=" + "" + "&currdate=" + (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000;

                        if (http(url, postDataStr, ref hwr, ref error))
                        {
                            try
                            {
                                JObject jsonObj1 = Newtonsoft.Json.Linq.JObject.Parse((hwr.body.Replace(jQueryCallBack + "(", "")).TrimEnd(new char[1] { ')' }));
                            }
                            catch
                            {
                                error = hwr.body;
                                if (error.Contains("key1"))
                                {
                                    try
                                    {
                                        error = error.Substring(error.IndexOf('(') + 1, error.IndexOf(')') - error.IndexOf('(') - 1);
                                        JObject jsonObj1 = Newtonsoft.Json.Linq.JObject.Parse(error);
                                        if (jsonObj1["key2"] != null)
                                            error = jsonObj1["key2"].ToString();
                                        return false;
                                    }
                                    catch
                                    {
                                    }
                                }
                                return false;
                            }
                            jsonObj = Newtonsoft.Json.Linq.JObject.Parse((hwr.body.Replace(jQueryCallBack + "(", "")).TrimEnd(new char[1] { ')' }));
                            // If the reply has no key1, resultcode stays as the whole body and
                            // none of the code comparisons below match.
                            string resultcode = hwr.body;
                            if (jsonObj["key1"] != null)
                                resultcode = jsonObj["key1"].ToString();

                            // A token is recognised only by containing '~'. key2 is checked before
                            // key3, and the first match wins.
                            if (jsonObj["key2"] != null && jsonObj["key2"].ToString().Contains("~"))
                            {
                                token = jsonObj["key2"].ToString();
                                return true;
                            }
                            else if (jsonObj["key3"] != null && jsonObj["key3"].ToString().Contains("~"))
                            {
                                token = jsonObj["key3"].ToString();
                                return true;
                            }
                            else if (resultcode == "08")
                            {
                                error = "请输入平台密码";
                                return false;
                            }
                            else if (resultcode == "00")
                            {
                                if (jsonObj["key2"] != null)
                                {
                                    error = jsonObj["key2"].ToString();
                                    return false;
                                }
                                error = "数据库异常";
                                return false;
                            }
                            // Any other reply is returned as the error text, with the callback
                            // wrapper removed.
                            error = "错误代码：" + (hwr.body.Replace(jQueryCallBack + "(", "")).TrimEnd(new char[1] { ')' });

                            return false;
                        }
                        return false;
                    }
                    return false;

                }
                catch (Exception ex)
                {
                    error = ex.ToString();
                    return false;
                }
            }
        }
    }


    /// <summary>
    /// Wraps a native export that extracts information from a certificate's raw bytes.
    /// </summary>
    class decodecert
    {
        /// <summary>
        /// Called stdcall with ANSI strings. The outgoing text is written into the StringBuilder
        /// buffer.
        /// </summary>
        [DllImport("decodecert.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int GetCertInfo(int certLen, byte[] cert, int type, ref int a0, ref int infoLen, StringBuilder info);
        /// <summary>
        /// Returns the native status as is. info is set only when the status is 0, and null
        /// otherwise. The a0 and updated infoLen values are not used.
        /// </summary>
        public static int GetCertInfo(byte[] cert, int type, out string info)
        {
            // The buffer capacity is 4096, and this size is also passed to the native call by
            // reference.
            int infoLen = 4096;
            StringBuilder sb = new StringBuilder(infoLen);
            int a0 = 0;

            int result = GetCertInfo(cert.Length, cert, type, ref a0, ref infoLen, sb);
            if (result == 0)
            {
                info = sb.ToString();
                return result;
            }
            else
            {
                info = null;
                return result;
            }
       }
    }
}
