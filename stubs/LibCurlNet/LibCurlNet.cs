/*
 * Stand-in for the SeasideResearch.LibCurlNet wrapper of libcurl, which no package registry
 * serves: only the members that 035's CurlHttp and HttpWebRequestEx call. Easy.Perform does the
 * transfer through HttpWebRequest and hands the reply to the write callback the way libcurl does:
 * with CURLOPT_HEADER each header line of every response (followed redirects too) in its own
 * call, then the body in blocks of at most 16 KiB; the progress callback sees the byte counts.
 * Failures come back as the CURLcode libcurl would give.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace SeasideResearch.LibCurlNet
{
    public enum CURLcode
    {
        CURLE_OK = 0, CURLE_UNSUPPORTED_PROTOCOL = 1, CURLE_FAILED_INIT = 2, CURLE_URL_MALFORMAT = 3,
        CURLE_COULDNT_RESOLVE_PROXY = 5, CURLE_COULDNT_RESOLVE_HOST = 6, CURLE_COULDNT_CONNECT = 7,
        CURLE_FTP_WEIRD_PASS_REPLY = 11, CURLE_FTP_WEIRD_PASV_REPLY = 13, CURLE_FTP_WEIRD_227_FORMAT = 14,
        CURLE_FTP_CANT_GET_HOST = 15, CURLE_PARTIAL_FILE = 18, CURLE_FTP_COULDNT_RETR_FILE = 19,
        CURLE_HTTP_RETURNED_ERROR = 22, CURLE_WRITE_ERROR = 23, CURLE_READ_ERROR = 26, CURLE_OUT_OF_MEMORY = 27,
        CURLE_OPERATION_TIMEDOUT = 28, CURLE_FTP_PORT_FAILED = 30, CURLE_FTP_COULDNT_USE_REST = 31,
        CURLE_HTTP_POST_ERROR = 34, CURLE_SSL_CONNECT_ERROR = 35, CURLE_BAD_DOWNLOAD_RESUME = 36,
        CURLE_FILE_COULDNT_READ_FILE = 37, CURLE_LDAP_CANNOT_BIND = 38, CURLE_LDAP_SEARCH_FAILED = 39,
        CURLE_FUNCTION_NOT_FOUND = 41, CURLE_ABORTED_BY_CALLBACK = 42, CURLE_BAD_FUNCTION_ARGUMENT = 43,
        CURLE_INTERFACE_FAILED = 45, CURLE_TOO_MANY_REDIRECTS = 47, CURLE_GOT_NOTHING = 52,
        CURLE_SSL_ENGINE_NOTFOUND = 53, CURLE_SSL_ENGINE_SETFAILED = 54, CURLE_SEND_ERROR = 55,
        CURLE_RECV_ERROR = 56, CURLE_SSL_CERTPROBLEM = 58, CURLE_SSL_CIPHER = 59, CURLE_PEER_FAILED_VERIFICATION = 60,
        CURLE_BAD_CONTENT_ENCODING = 61, CURLE_LDAP_INVALID_URL = 62, CURLE_FILESIZE_EXCEEDED = 63
    }

    public enum CURLinitFlag { CURL_GLOBAL_NOTHING = 0, CURL_GLOBAL_SSL = 1, CURL_GLOBAL_WIN32 = 2, CURL_GLOBAL_ALL = 3, CURL_GLOBAL_DEFAULT = 3 }

    public enum CURLoption
    {
        CURLOPT_URL, CURLOPT_POST, CURLOPT_POSTFIELDS, CURLOPT_HTTPPOST, CURLOPT_HTTPHEADER, CURLOPT_COOKIE,
        CURLOPT_HEADER, CURLOPT_FOLLOWLOCATION, CURLOPT_MAXREDIRS, CURLOPT_TIMEOUT, CURLOPT_SSL_VERIFYPEER,
        CURLOPT_SSL_VERIFYHOST, CURLOPT_VERBOSE, CURLOPT_NOPROGRESS, CURLOPT_WRITEFUNCTION,
        CURLOPT_PROGRESSFUNCTION, CURLOPT_RESOLVE
    }

    public enum CURLformoption { CURLFORM_COPYNAME, CURLFORM_COPYCONTENTS, CURLFORM_FILE, CURLFORM_FILENAME, CURLFORM_CONTENTTYPE, CURLFORM_END }

    public enum CURLFORMcode { CURL_FORMADD_OK = 0, CURL_FORMADD_INCOMPLETE = 7 }

    public static class Curl
    {
        internal static bool initialized;

        public static CURLcode GlobalInit(int flags)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            initialized = true;
            return CURLcode.CURLE_OK;
        }
    }

    public class Slist
    {
        internal readonly List<string> Items = new List<string>();

        public bool Append(string str)
        {
            Items.Add(str);
            return true;
        }
    }

    public class MultiPartForm
    {
        internal readonly List<Dictionary<CURLformoption, string>> Sections = new List<Dictionary<CURLformoption, string>>();

        /// <summary>
        /// Takes option/value pairs closed by CURLFORM_END, e.g. COPYNAME "a", COPYCONTENTS "1", END.
        /// </summary>
        public CURLFORMcode AddSection(params object[] args)
        {
            Dictionary<CURLformoption, string> section = new Dictionary<CURLformoption, string>();
            for (int i = 0; i < args.Length && !CURLformoption.CURLFORM_END.Equals(args[i]); i += 2)
            {
                if (i + 1 >= args.Length) return CURLFORMcode.CURL_FORMADD_INCOMPLETE;
                section[(CURLformoption)args[i]] = Convert.ToString(args[i + 1]);
            }
            if (!section.ContainsKey(CURLformoption.CURLFORM_COPYNAME)) return CURLFORMcode.CURL_FORMADD_INCOMPLETE;
            Sections.Add(section);
            return CURLFORMcode.CURL_FORMADD_OK;
        }

        public void Free()
        {
            Sections.Clear();
        }
    }

    public class Easy
    {
        public delegate int WriteFunction(byte[] buf, int size, int nmemb, object extraData);
        public delegate int ProgressFunction(object extraData, double dlTotal, double dlNow, double ulTotal, double ulNow);

        private const int BlockSize = 16384;
        private readonly Dictionary<CURLoption, object> opts = new Dictionary<CURLoption, object>();

        public Easy()
        {
            if (!Curl.initialized) throw new InvalidOperationException("cURL not initialized");
        }

        public CURLcode SetOpt(CURLoption option, object value)
        {
            opts[option] = value;
            return CURLcode.CURLE_OK;
        }

        public void Cleanup()
        {
            opts.Clear();
        }

        private object Opt(CURLoption option)
        {
            object v;
            return opts.TryGetValue(option, out v) ? v : null;
        }

        private bool Flag(CURLoption option, bool unset = false)
        {
            object v = Opt(option);
            return v == null ? unset : (v is bool ? (bool)v : Convert.ToInt64(v) != 0);
        }

        public CURLcode Perform()
        {
            WriteFunction write = Opt(CURLoption.CURLOPT_WRITEFUNCTION) as WriteFunction;
            ProgressFunction progress = Flag(CURLoption.CURLOPT_NOPROGRESS, true) ? null : Opt(CURLoption.CURLOPT_PROGRESSFUNCTION) as ProgressFunction;
            int maxRedirs = Opt(CURLoption.CURLOPT_MAXREDIRS) == null ? -1 : Convert.ToInt32(Opt(CURLoption.CURLOPT_MAXREDIRS));
            string url = Convert.ToString(Opt(CURLoption.CURLOPT_URL));
            string method = Flag(CURLoption.CURLOPT_POST) || Opt(CURLoption.CURLOPT_HTTPPOST) != null ? "POST" : "GET";
            for (int redirs = 0; ; redirs++)
            {
                HttpWebResponse response = null;
                try
                {
                    HttpWebRequest request;
                    try
                    {
                        request = Request(url, method);
                    }
                    catch (NotSupportedException) { return CURLcode.CURLE_UNSUPPORTED_PROTOCOL; }
                    catch (UriFormatException) { return CURLcode.CURLE_URL_MALFORMAT; }
                    try
                    {
                        response = (HttpWebResponse)request.GetResponse();
                    }
                    catch (WebException e) when (e.Response is HttpWebResponse)
                    {
                        response = (HttpWebResponse)e.Response;
                    }
                    int status = (int)response.StatusCode;
                    if (Flag(CURLoption.CURLOPT_HEADER))
                    {
                        List<string> lines = new List<string>();
                        lines.Add("HTTP/" + response.ProtocolVersion.ToString(2) + " " + status + " " + response.StatusDescription);
                        foreach (string key in response.Headers.AllKeys)
                            foreach (string value in response.Headers.GetValues(key))
                                lines.Add(key + ": " + value);
                        lines.Add("");
                        foreach (string line in lines)
                            if (!Write(write, Encoding.UTF8.GetBytes(line + "\r\n"))) return CURLcode.CURLE_WRITE_ERROR;
                    }
                    string location = response.Headers["Location"];
                    if (Flag(CURLoption.CURLOPT_FOLLOWLOCATION) && location != null && status >= 300 && status < 400)
                    {
                        if (maxRedirs >= 0 && redirs >= maxRedirs) return CURLcode.CURLE_TOO_MANY_REDIRECTS;
                        url = new Uri(new Uri(url), location).ToString();
                        if (status == 301 || status == 302 || status == 303) method = "GET";
                        continue;
                    }
                    double total = response.ContentLength > 0 ? response.ContentLength : 0, now = 0;
                    using (Stream body = response.GetResponseStream())
                    {
                        byte[] buf = new byte[BlockSize];
                        int n;
                        while (body != null && (n = body.Read(buf, 0, buf.Length)) > 0)
                        {
                            byte[] block = new byte[n];
                            Array.Copy(buf, block, n);
                            if (!Write(write, block)) return CURLcode.CURLE_WRITE_ERROR;
                            now += n;
                            if (progress != null && progress(null, total, now, 0, 0) != 0) return CURLcode.CURLE_ABORTED_BY_CALLBACK;
                        }
                    }
                    if (progress != null && progress(null, total == 0 ? now : total, now, 0, 0) != 0) return CURLcode.CURLE_ABORTED_BY_CALLBACK;
                    return CURLcode.CURLE_OK;
                }
                catch (WebException e)
                {
                    switch (e.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure: return CURLcode.CURLE_COULDNT_RESOLVE_HOST;
                        case WebExceptionStatus.ProxyNameResolutionFailure: return CURLcode.CURLE_COULDNT_RESOLVE_PROXY;
                        case WebExceptionStatus.ConnectFailure: return CURLcode.CURLE_COULDNT_CONNECT;
                        case WebExceptionStatus.Timeout: return CURLcode.CURLE_OPERATION_TIMEDOUT;
                        case WebExceptionStatus.TrustFailure: return CURLcode.CURLE_PEER_FAILED_VERIFICATION;
                        case WebExceptionStatus.SecureChannelFailure: return CURLcode.CURLE_SSL_CONNECT_ERROR;
                        case WebExceptionStatus.SendFailure: return CURLcode.CURLE_SEND_ERROR;
                        default: return CURLcode.CURLE_RECV_ERROR;
                    }
                }
                catch (IOException)
                {
                    return CURLcode.CURLE_RECV_ERROR;
                }
                finally
                {
                    if (response != null) response.Close();
                }
            }
        }

        private static bool Write(WriteFunction write, byte[] block)
        {
            return write == null || write(block, 1, block.Length, null) == block.Length;
        }

        private HttpWebRequest Request(string url, string method)
        {
            Uri uri = new Uri(url);
            string host = null;
            Slist resolve = Opt(CURLoption.CURLOPT_RESOLVE) as Slist;
            if (resolve != null)
            {
                foreach (string entry in resolve.Items)
                {
                    // host:port:address sends that host and port to the address, keeping the Host header.
                    string[] p = entry.Split(new[] { ':' }, 3);
                    if (p.Length == 3 && string.Equals(p[0], uri.Host, StringComparison.OrdinalIgnoreCase) && p[1] == uri.Port.ToString())
                    {
                        host = uri.Authority;
                        uri = new UriBuilder(uri) { Host = p[2] }.Uri;
                    }
                }
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            if (host != null) request.Host = host;
            request.Method = method;
            request.AllowAutoRedirect = false;
            request.KeepAlive = false;
            int timeout = Opt(CURLoption.CURLOPT_TIMEOUT) == null ? 0 : Convert.ToInt32(Opt(CURLoption.CURLOPT_TIMEOUT));
            if (timeout > 0) request.Timeout = request.ReadWriteTimeout = (int)Math.Min((long)timeout * 1000, int.MaxValue);
            if (!Flag(CURLoption.CURLOPT_SSL_VERIFYPEER, true))
                request.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            if (Opt(CURLoption.CURLOPT_COOKIE) != null)
                request.Headers["Cookie"] = Convert.ToString(Opt(CURLoption.CURLOPT_COOKIE));
            Slist headers = Opt(CURLoption.CURLOPT_HTTPHEADER) as Slist;
            if (headers != null)
            {
                foreach (string line in headers.Items)
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0) SetHeader(request, line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
                }
            }
            if (method != "POST") return request;
            byte[] data;
            MultiPartForm form = Opt(CURLoption.CURLOPT_HTTPPOST) as MultiPartForm;
            if (form != null)
            {
                string boundary = "------------------------" + Guid.NewGuid().ToString("N").Substring(0, 16);
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                data = FormBody(form, boundary);
            }
            else
            {
                if (request.ContentType == null) request.ContentType = "application/x-www-form-urlencoded";
                object fields = Opt(CURLoption.CURLOPT_POSTFIELDS);
                data = fields as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(fields));
            }
            request.ContentLength = data.Length;
            using (Stream s = request.GetRequestStream()) s.Write(data, 0, data.Length);
            return request;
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
                case "expect": break;
                case "connection": if (value.ToLowerInvariant() == "keep-alive") request.KeepAlive = true; break;
                case "content-length": break;
                case "transfer-encoding": break;
                default: request.Headers[name] = value; break;
            }
        }

        private static byte[] FormBody(MultiPartForm form, string boundary)
        {
            MemoryStream ms = new MemoryStream();
            foreach (Dictionary<CURLformoption, string> section in form.Sections)
            {
                string file, name = section[CURLformoption.CURLFORM_COPYNAME];
                StringBuilder head = new StringBuilder("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"");
                byte[] content;
                if (section.TryGetValue(CURLformoption.CURLFORM_FILE, out file))
                {
                    string filename;
                    if (!section.TryGetValue(CURLformoption.CURLFORM_FILENAME, out filename)) filename = Path.GetFileName(file);
                    string type;
                    if (!section.TryGetValue(CURLformoption.CURLFORM_CONTENTTYPE, out type)) type = "application/octet-stream";
                    head.Append("; filename=\"" + filename + "\"\r\nContent-Type: " + type);
                    content = File.ReadAllBytes(file);
                }
                else
                {
                    string text;
                    section.TryGetValue(CURLformoption.CURLFORM_COPYCONTENTS, out text);
                    content = Encoding.UTF8.GetBytes(text ?? "");
                }
                byte[] h = Encoding.UTF8.GetBytes(head + "\r\n\r\n");
                ms.Write(h, 0, h.Length);
                ms.Write(content, 0, content.Length);
                ms.Write(new byte[] { 13, 10 }, 0, 2);
            }
            byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
            ms.Write(end, 0, end.Length);
            return ms.ToArray();
        }
    }
}
