/*
 * Sends the platform requests of the Business classes: the session ID goes as the SCSESSIONID
 * cookie, a given host name as the Host header; the reply body comes back through resp, and a
 * failed request returns false with its message in error.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Common
{
    class HttpTlsHelper
    {
        public static bool HttpsGet(string Url, string postDataStr, string SCSESSIONID, ref string resp, ref string error, string host = "")
        {
            return Send("GET", Url + (string.IsNullOrEmpty(postDataStr) ? "" : "?" + postDataStr), null, "text/html;charset=UTF-8", SCSESSIONID, host, ref resp, ref error);
        }

        public static bool HttpsPost(string Url, string postDataStr, string SCSESSIONID, ref string resp, ref string error, string host = "")
        {
            return Send("POST", Url, postDataStr, "application/x-www-form-urlencoded; charset=UTF-8", SCSESSIONID, host, ref resp, ref error);
        }

        public static bool HttpsPostJson(string Url, string postDataStr, string SCSESSIONID, ref string resp, ref string error, string host = "")
        {
            return Send("POST", Url, postDataStr, "application/json;charset=UTF-8", SCSESSIONID, host, ref resp, ref error);
        }

        static bool Send(string method, string Url, string postDataStr, string contentType, string SCSESSIONID, string host, ref string resp, ref string error)
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = method;
                request.ContentType = contentType;
                if (!string.IsNullOrEmpty(host)) request.Host = host;
                if (!string.IsNullOrEmpty(SCSESSIONID)) request.Headers.Add(HttpRequestHeader.Cookie, "SCSESSIONID=" + SCSESSIONID);
                if (postDataStr != null)
                {
                    byte[] body = Encoding.UTF8.GetBytes(postDataStr);
                    request.ContentLength = body.Length;
                    using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    resp = reader.ReadToEnd();
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
    }
}
