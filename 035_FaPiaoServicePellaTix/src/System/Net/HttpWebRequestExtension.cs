/*
 * HttpWebRequest helpers of this part: Create with https support and a protocol version, headers
 * and cookies from the relay's dictionaries, and the request body kept with the request so that
 * GetResponseSwitch can send it through the built-in stack or, where HttpBase says that stack
 * can't be used, through libcurl (HttpWebRequestEx.GetResponseLibCurl).
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using FaPiaoService.PellaTix.CommonBase;

namespace System.Net
{
    static class HttpWebRequestExtension
    {
        private static readonly ConditionalWeakTable<HttpWebRequest, string> bodies = new ConditionalWeakTable<HttpWebRequest, string>();

        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        public static HttpWebRequest Create(string url)
        {
            if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }
            return (HttpWebRequest)WebRequest.Create(url);
        }

        /// <summary>
        /// ver is the HTTP version, "1.0" or "1.1".
        /// </summary>
        public static HttpWebRequest Create(string url, string ver)
        {
            HttpWebRequest req = Create(url);
            req.ProtocolVersion = ver == "1.0" ? HttpVersion.Version10 : HttpVersion.Version11;
            return req;
        }

        /// <summary>
        /// Writes data as the body in the named encoding; with setLength the Content-Length is set
        /// first. The text is kept with the request for a libcurl send.
        /// </summary>
        public static void WriteRequestStreamString(this HttpWebRequest req, string data, string encod = "UTF-8", bool setLength = false)
        {
            bodies.Remove(req);
            bodies.Add(req, data);
            if (!HttpBase.Net4_5()) return;
            byte[] bytes = Encoding.GetEncoding(encod).GetBytes(data ?? "");
            if (setLength) req.ContentLength = bytes.Length;
            using (Stream s = req.GetRequestStream())
            {
                s.Write(bytes, 0, bytes.Length);
            }
        }

        public static void WriteRequestStreamBytes(this HttpWebRequest req, byte[] data, bool setLength = false)
        {
            bodies.Remove(req);
            bodies.Add(req, Encoding.UTF8.GetString(data));
            if (!HttpBase.Net4_5()) return;
            if (setLength) req.ContentLength = data.Length;
            using (Stream s = req.GetRequestStream())
            {
                s.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// The response through the built-in stack, or through libcurl where HttpBase.Net4_5 says
        /// the built-in stack can't do the TLS the servers ask for.
        /// </summary>
        public static WebResponse GetResponseSwitch(this HttpWebRequest req)
        {
            return HttpBase.Net4_5() ? req.GetResponse() : req.GetResponseLibCurl();
        }

        /// <summary>
        /// As GetResponseSwitch, and through libcurl too while HttpBase.use_gs_ip is on.
        /// </summary>
        public static WebResponse GetResponseSwitch_qdpt(this HttpWebRequest req)
        {
            return UseNet(req) ? req.GetResponse() : req.GetResponseLibCurl();
        }

        public static WebResponse GetResponseLibCurl(this HttpWebRequest req)
        {
            string data;
            bodies.TryGetValue(req, out data);
            return HttpWebRequestEx.GetResponseLibCurl(req, data);
        }

        /// <summary>
        /// Takes the method from the "Method" entry and sends the others as headers.
        /// </summary>
        public static HttpWebRequest set_header(this HttpWebRequest req, Dictionary<string, string> headers)
        {
            if (headers == null) return req;
            foreach (KeyValuePair<string, string> h in headers)
            {
                switch (h.Key.ToLowerInvariant())
                {
                    case "method": req.Method = h.Value.ToUpper(); break;
                    case "content-type": req.ContentType = h.Value; break;
                    case "user-agent": req.UserAgent = h.Value; break;
                    case "accept": req.Accept = h.Value; break;
                    case "referer": req.Referer = h.Value; break;
                    case "host": req.Host = h.Value; break;
                    case "connection": req.KeepAlive = h.Value.ToLower() == "keep-alive"; break;
                    case "cookie": break;
                    case "content-length": case "expect": case "transfer-encoding": break;
                    default: req.Headers[h.Key] = h.Value; break;
                }
            }
            return req;
        }

        public static void setCookies(this HttpWebRequest req, CookieCollection cookies)
        {
            req.setCookiesQY(cookies);
        }

        private static bool UseNet(HttpWebRequest req)
        {
            return HttpBase.Net4_5() && !HttpBase.use_gs_ip;
        }
    }

    static class HttpWebResponseExtension
    {
        public static double getprogress(this HttpWebResponse resp)
        {
            return resp.getprogressQY();
        }

        public static string download(this HttpWebResponse resp, string filePath)
        {
            return resp.downloadQY(filePath);
        }

        public static void getCookies(this HttpWebResponse resp, ref CookieCollection cookies)
        {
            resp.getCookiesQY(ref cookies);
        }

        public static string GetResponseString(this HttpWebResponse resp)
        {
            return resp.GetResponseStringQY();
        }

        public static byte[] GetResponseBytes(this HttpWebResponse resp)
        {
            return resp.GetResponseBytesQY();
        }

        public static void WriteResponseStream(this HttpWebResponse resp, Stream retStream)
        {
            resp.WriteResponseStreamQY(retStream);
        }
    }
}
