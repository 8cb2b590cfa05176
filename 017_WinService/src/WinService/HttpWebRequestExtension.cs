/*
 * This program's HttpWebRequest helpers: SimulateWebBrowser makes a request look like one from the
 * browser (user agent, accept headers, a cookie container for the cookies it carries), and
 * WriteResponseStream copies a reply's body, unpacked, into a stream.
 */
using System.IO;

namespace System.Net
{
    static class HttpWebRequestExtension
    {
        public static void SimulateWebBrowser(this HttpWebRequest req)
        {
            req.UserAgent = "Mozilla/5.0 (Windows NT 10.0; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/86.0.4240.198 Safari/537.36";
            req.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            req.Headers["Accept-Language"] = "zh-CN,zh;q=0.9";
            req.CookieContainer = new CookieContainer();
        }

        public static void WriteResponseStream(this HttpWebResponse resp, Stream retStream)
        {
            resp.WriteResponseStreamQY(retStream);
        }
    }
}
