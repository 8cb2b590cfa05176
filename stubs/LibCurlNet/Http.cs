/*
 * Stand-in for the LibCurlNet Http helper that 004 DeviceLogin calls: one GET or POST of a text
 * body with the caller's headers and cookies, through HttpWebRequest. Any reply counts as sent,
 * as with libcurl; the reply's cookies and text (decoded by its charset, else UTF-8)
 * come back in HttpWebResponseEX. No reply gives false with the reason in error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace LibCurlNet
{
    public class HttpWebResponseEX
    {
        public CookieCollection Cookies = new CookieCollection();
        public string body = "";
    }

    public static class Http
    {
        public static bool http(string url, bool post, Dictionary<string, string> listRequestHeader, string postDataStr, ref HttpWebResponseEX responseEX, ref string error, int nTimeout)
        {
            HttpWebResponse response = null;
            try
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = post ? "POST" : "GET";
                request.Timeout = request.ReadWriteTimeout = nTimeout * 1000;
                request.KeepAlive = false;
                request.ServerCertificateValidationCallback = (s, c, ch, e) => true;
                request.CookieContainer = new CookieContainer();
                foreach (Cookie cookie in responseEX.Cookies)
                    request.CookieContainer.Add(request.RequestUri, new Cookie(cookie.Name, cookie.Value, "/"));
                if (listRequestHeader != null)
                    foreach (KeyValuePair<string, string> h in listRequestHeader)
                        SetHeader(request, h.Key, h.Value);
                if (post)
                {
                    byte[] data = Encoding.UTF8.GetBytes(postDataStr ?? "");
                    if (request.ContentType == null) request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = data.Length;
                    using (Stream s = request.GetRequestStream()) s.Write(data, 0, data.Length);
                }
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e) when (e.Response is HttpWebResponse)
                {
                    response = (HttpWebResponse)e.Response;
                }
                foreach (Cookie cookie in response.Cookies) responseEX.Cookies.Add(cookie);
                Match charset = Regex.Match(response.ContentType ?? "", "charset=\"?([^;\"]+)", RegexOptions.IgnoreCase);
                Encoding encoding = Encoding.UTF8;
                try
                {
                    if (charset.Success) encoding = Encoding.GetEncoding(charset.Groups[1].Value.Trim());
                }
                catch (ArgumentException) { }
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                    responseEX.body = reader.ReadToEnd();
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
            finally
            {
                if (response != null) response.Close();
            }
        }

        private static void SetHeader(HttpWebRequest request, string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "content-type": request.ContentType = value; break;
                case "user-agent": request.UserAgent = value; break;
                case "accept": request.Accept = value; break;
                case "referer": request.Referer = value; break;
                case "host": request.Host = value; break;
                case "accept-encoding": request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate; break;
                case "connection": case "content-length": case "expect": case "transfer-encoding": break;
                default: request.Headers[name] = value; break;
            }
        }
    }
}
