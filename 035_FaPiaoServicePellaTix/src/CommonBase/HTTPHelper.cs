/*
 * Talks to the helper programs over named pipes (one JSON message and one reply line) and builds
 * plain JSON POST requests.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Text;

namespace FaPiaoService.PellaTix.CommonBase
{
    public static class HTTPHelper
    {
        /// <summary>
        /// Sends msg as one line to the pipe pre on server and reads the reply line; false when
        /// the pipe can't be reached within 3 s.
        /// </summary>
        public static bool NamedPipeRequest(string msg, out string outdata, string server = ".", string pre = "pipe")
        {
            outdata = "";
            try
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(server, pre, PipeDirection.InOut))
                {
                    pipe.Connect(3000);
                    StreamWriter writer = new StreamWriter(pipe, new UTF8Encoding(false));
                    writer.WriteLine(msg);
                    writer.Flush();
                    outdata = new StreamReader(pipe, Encoding.UTF8).ReadLine() ?? "";
                    return true;
                }
            }
            catch (Exception e)
            {
                outdata = e.Message;
                return false;
            }
        }

        /// <summary>
        /// A POST request for JSON to url; headers may be null.
        /// </summary>
        public static HttpWebRequest CreateCommonRequest(string url, WebHeaderCollection headers, int timeout = 120000)
        {
            HttpWebRequest req = HttpWebRequestExtension.Create(url);
            req.Method = "POST";
            req.ContentType = "application/json;charset=UTF-8";
            req.Timeout = timeout;
            if (headers != null) req.Headers.Add(headers);
            return req;
        }

        /// <summary>
        /// Sends data with req and hands back the reply's text; false with the error text in res
        /// when no reply came.
        /// </summary>
        public static bool HttpPost(out string res, HttpWebRequest req, string data)
        {
            try
            {
                req.WriteRequestStreamString(data ?? "", "UTF-8", true);
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponseSwitch())
                {
                    res = resp.GetResponseString();
                    return true;
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                res = ((HttpWebResponse)e.Response).GetResponseString();
                return false;
            }
            catch (Exception e)
            {
                res = e.Message;
                return false;
            }
        }
    }
}
