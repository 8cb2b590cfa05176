/*
 * Sends HTTP requests through libcurl instead of the built-in stack, copying the method, timeout,
 * headers and cookies from a prepared HttpWebRequest. GetResponseLibCurl is synchronous: a write
 * callback collects the status line, headers and body, which are then packed into an
 * HttpWebResponse subclass built from serialization data. download runs the transfer on a
 * background task and returns at once. The instance passed to download holds the shared state:
 * OnWriteData fills bw and ProgressFunction updates the progress fields. Callers poll downloadprgs
 * until it reaches 1, then read loaderror for any failure message.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SeasideResearch.LibCurlNet;

namespace FaPiaoService.PellaTix.CommonBase
{
    public class HttpWebRequestEx
    {
        /// <summary>
        /// Buffer for the downloaded body. download replaces it with a fresh MemoryStream on every
        /// attempt, so a retry never appends to bytes from an earlier attempt.
        /// </summary>
        private Stream bw = new System.IO.MemoryStream();
        public string filepath = "";
        /// <summary>
        /// Download fraction from 0 to 1. Values below 1 mean the task is still running; 1 is set
        /// only when the task ends, either after saving or after failing.
        /// </summary>
        public double downloadprgs = 0;
        public double uploadprgs = 0;
        /// <summary>
        /// Error text from the last download: a DicCode message, an exception dump, or a message
        /// from savefile.
        /// </summary>
        public string loaderror = "";

        /// <summary>
        /// Performs the request synchronously and returns a response whose GetResponseStream yields
        /// the captured body, or null when no body block was recognized. postData goes to
        /// CURLOPT_POSTFIELDS only for POST. A libcurl failure raises no exception: the response
        /// carries whatever status was already parsed (0 if none), content length -1 and no
        /// cookies.
        /// </summary>
        public static WebResponse GetResponseLibCurl(HttpWebRequest request, object postData = null)
        {
            // Global init runs on every call; download does not call it up front and re-runs it
            // only when libcurl reports that it is not initialized.
            Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_ALL);
            Easy easy = new Easy();
            String url = request.RequestUri.ToString();
            easy.SetOpt(CURLoption.CURLOPT_URL, url);
            bool post = request.Method.ToUpper() == "POST";
            easy.SetOpt(CURLoption.CURLOPT_POST, post);
            if (post)
            {
                easy.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postData);
            }
            // The peer certificate is verified, and with level 2 the host name must also match it.
            easy.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, 1);
            easy.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);
            easy.SetOpt(CURLoption.CURLOPT_VERBOSE, 1);
            easy.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 1);
            easy.SetOpt(CURLoption.CURLOPT_TIMEOUT, (int)Math.Ceiling(request.Timeout / 1000.0));
            easy.SetOpt(CURLoption.CURLOPT_FOLLOWLOCATION, 1);
            easy.SetOpt(CURLoption.CURLOPT_MAXREDIRS, 20);
            // Each header becomes a "Name:value" line. CURLOPT_HEADER makes libcurl hand response
            // header lines to the write callback, which is where responseHeaders, the version and
            // the status code are parsed.
            if (request.Headers.Count > 0)
            {
                Slist header = new Slist();
                foreach(var k in request.Headers.AllKeys){
                    header.Append(k + ":" + request.Headers[k]);
                }
                easy.SetOpt(CURLoption.CURLOPT_HTTPHEADER, header);
            }
            easy.SetOpt(CURLoption.CURLOPT_HEADER, 1);
            if (request.CookieContainer != null)
            {
                string cookies = "";
                foreach (Cookie item in request.CookieContainer.GetCookies(request.RequestUri))
                {
                    cookies += item.Name + "=" + item.Value + "; Path=" + item.Path + ";";
                }
                if (cookies.Length > 0)
                    easy.SetOpt(CURLoption.CURLOPT_COOKIE, cookies);
            }
            // These locals are captured by the write callback and read after Perform returns.
            var statusCode = (HttpStatusCode)0;
            Version version = null;
            var responseHeaders = new WebHeaderCollection();
            MemoryStream responseStream = null;
            bool HeaderComplete = false;
            // libcurl calls this once per received block. Returning size * nmemb reports the whole
            // block as consumed; any other count would abort the transfer. Each block is sorted by
            // its text: a status line, the blank line that ends the headers, a body block, or a
            // "Name: value" header line.
            Easy.WriteFunction wf = new Easy.WriteFunction(delegate(byte[] buf, int size, int nmemb, object extraData)
            {
                string result = System.Text.Encoding.UTF8.GetString(buf);
                if (result.StartsWith("HTTP/"))
                {
                    // The version and status code come from the status line through the Substring
                    // overload that takes two marker strings.
                    version = new Version(result.Substring("HTTP/", " "));
                    statusCode = (HttpStatusCode)int.Parse(result.Substring(" ", " "));
                    responseStream = null;
                    HeaderComplete = false;
                }
                else if (result.Equals("\r\n"))
                {
                    // Any status marks the headers as finished. After a redirect the next status
                    // line starts a new response, so its headers are still parsed while
                    // FOLLOWLOCATION follows the redirect.
                    if (statusCode != 0)
                    {
                        HeaderComplete = true;
                    }
                    return size * nmemb;
                }
                else if (HeaderComplete || result.StartsWith("<!"))
                {
                    // Every block after the headers, or any block starting with "<!" even before
                    // they end, is added to responseStream.
                    if (responseStream == null) responseStream = new MemoryStream();
                    responseStream.Write(buf, 0, buf.Length);
                    return size * nmemb;
                }
                else if (result.Contains(": "))
                {
                    // Blocks containing ": " are added through the single-string Add overload,
                    // which splits the text into name and value at the colon.
                    responseHeaders.Add(result);
                }
                return size * nmemb;
            });
            easy.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);
            CURLcode code = easy.Perform();
            easy.Cleanup();
            if (responseStream != null) responseStream.Position = 0;
            // Stays -1 when the transfer failed or no Content-Length header arrived.
            int contentLength = -1;
            CookieContainer cookieContainer = new CookieContainer();
            if (code == CURLcode.CURLE_OK)
            {
                // Set-Cookie values are stored against the request URI so that the response's
                // Cookies can be filled from this container below.
                if (!String.IsNullOrWhiteSpace(responseHeaders[HttpResponseHeader.SetCookie]))
                {
                    cookieContainer.SetCookies(request.RequestUri, responseHeaders[HttpResponseHeader.SetCookie]);
                }
                if (!String.IsNullOrWhiteSpace(responseHeaders[HttpResponseHeader.ContentLength]))
                {
                    contentLength = int.Parse(responseHeaders[HttpResponseHeader.ContentLength]);
                }
            }
            //实例化一个SerializationInfo
            SerializationInfo serializationInfo = new SerializationInfo(typeof(HttpWebResponse), new FormatterConverter());
            // The keys match the field names read by the HttpWebResponse serialization
            // constructor, which lets a response object exist without a real connection. An empty
            // X509Certificate fills the certificate slot, and the status description and media
            // type are left empty.
            serializationInfo.AddValue("m_HttpResponseHeaders", responseHeaders);
            serializationInfo.AddValue("m_Uri", request.RequestUri);
            serializationInfo.AddValue("m_Certificate", new X509Certificate());
            serializationInfo.AddValue("m_Version", version);
            serializationInfo.AddValue("m_StatusCode", statusCode);
            serializationInfo.AddValue("m_ContentLength", contentLength);
            serializationInfo.AddValue("m_Verb", request.Method);
            serializationInfo.AddValue("m_StatusDescription", "");
            serializationInfo.AddValue("m_MediaType", "");
            // Mono's HttpWebResponse reads the same values under these names.
            serializationInfo.AddValue("uri", request.RequestUri);
            serializationInfo.AddValue("contentLength", (long)contentLength);
            serializationInfo.AddValue("contentType", responseHeaders[HttpResponseHeader.ContentType] ?? "");
            serializationInfo.AddValue("method", request.Method);
            serializationInfo.AddValue("statusDescription", "");
            serializationInfo.AddValue("cookieCollection", new CookieCollection());
            serializationInfo.AddValue("version", version);
            serializationInfo.AddValue("statusCode", statusCode);
            LibCurlWebResponse webResponse = new LibCurlWebResponse(serializationInfo, responseStream);
            // Only cookies that apply to the request URI are exposed on the response.
            webResponse.Cookies.Add(cookieContainer.GetCookies(request.RequestUri));
            return webResponse;
        }

        /// <summary>
        /// Starts the transfer on a thread-pool task and always returns true immediately. The
        /// outcome is reported only through the fields of the HttpWebRequestEx argument. bw and the
        /// progress fields are shared, so each instance should serve one download at a time.
        /// </summary>
        internal static bool download(HttpWebRequestEx HttpWebRequestEx, HttpWebRequest request, string DownloadPath, string postData = null, string filename="")
        {
            Task.Factory.StartNew(() =>
            {
                // Counts recoveries from an uninitialized libcurl. With the check below, at most
                // three attempts run: failures at retry 1 and 2 loop again, and the third records
                // the error.
                int retry = 0;
                while (true)
                {
                    try
                    {
                        HttpWebRequestEx.bw = new System.IO.MemoryStream();
                        Easy easy = new Easy();
                        Easy.WriteFunction wf = new Easy.WriteFunction(HttpWebRequestEx.OnWriteData);
                        Easy.ProgressFunction pf = new Easy.ProgressFunction(HttpWebRequestEx.ProgressFunction);
                        String url = request.RequestUri.ToString();
                        easy.SetOpt(CURLoption.CURLOPT_URL, url);
                        bool post = request.Method.ToUpper() == "POST";
                        easy.SetOpt(CURLoption.CURLOPT_POST, post);
                        // POSTFIELDS is set only for a POST with non-empty data; a POST with no
                        // data sends no fields.
                        if (!string.IsNullOrEmpty(postData))
                        {
                            if (post)
                            {
                                easy.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postData);
                            }
                        }
                        easy.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, 1);
                        easy.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);
                        easy.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);
                        easy.SetOpt(CURLoption.CURLOPT_TIMEOUT, (int)Math.Ceiling(request.Timeout / 1000.0));
                        if (request.Headers.Count > 0)
                        {
                            Slist header = new Slist();
                            foreach(var k in request.Headers.AllKeys){
                                header.Append(k+":"+ request.Headers[k]);
                            }
                            easy.SetOpt(CURLoption.CURLOPT_HTTPHEADER, header);
                            easy.SetOpt(CURLoption.CURLOPT_HEADER, 0);
                        }
                        if (request.CookieContainer != null)
                        {
                            string cookies = "";
                            foreach (Cookie item in request.CookieContainer.GetCookies(request.RequestUri))
                            {
                                cookies += item.Name + "=" + item.Value + "; Path=" + item.Path + ";";
                            }
                            if (cookies.Length > 0)
                                easy.SetOpt(CURLoption.CURLOPT_COOKIE, cookies);
                        }
                        // The redirect limit here is 5, compared with 20 in GetResponseLibCurl.
                        easy.SetOpt(CURLoption.CURLOPT_MAXREDIRS, 5);
                        easy.SetOpt(CURLoption.CURLOPT_FOLLOWLOCATION, 1);
                        // Progress must be enabled, or libcurl never calls ProgressFunction.
                        easy.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 0);
                        easy.SetOpt(CURLoption.CURLOPT_PROGRESSFUNCTION, pf);
                        CURLcode code = easy.Perform();
                        easy.Cleanup();
                        if (code == CURLcode.CURLE_OK)
                        {
                            // Rewinds bw, which OnWriteData left at its end, so that savefile
                            // reads from the first byte.
                            HttpWebRequestEx.bw.Position = 0;
                            string error;
                            HttpBase.UrlFileName(url, ref filename, out error);
                            // The bool returned by savefile is not checked. A save failure shows
                            // only as text in loaderror, and downloadprgs still becomes 1.
                            savefile(DownloadPath, filename, HttpWebRequestEx.bw, ref HttpWebRequestEx.loaderror);
                            HttpWebRequestEx.downloadprgs = 1;
                        }
                        else
                        {
                            // Both progress fields are forced to 1 on failure so that a poller
                            // stops waiting.
                            HttpWebRequestEx.loaderror = DicCode(code);
                            HttpWebRequestEx.downloadprgs = 1;
                            HttpWebRequestEx.uploadprgs = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the "cURL not initialized" exception is retried, after a fresh
                        // global init. Any other exception ends the loop with its text in
                        // loaderror.
                        if (ex.ToString().Contains("cURL not initialized"))
                        {
                            Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_ALL);
                            retry++;
                            if (retry < 3) continue;
                        }
                        HttpWebRequestEx.loaderror = ex.ToString();
                        HttpWebRequestEx.downloadprgs = 1;
                        HttpWebRequestEx.uploadprgs = 1;
                    }
                    // Reached after success, after a libcurl error code, or after a final failure;
                    // only the continue above loops again.
                    break;
                }
            });
            return true;
        }

        /// <summary>
        /// Write callback for download: appends each block to bw and reports the full block as
        /// handled.
        /// </summary>
        private int OnWriteData(byte[] buf, int size, int nmemb, object extraData)
        {
            bw.Write(buf, 0, buf.Count());
            return size * nmemb;
        }

        /// <summary>
        /// libcurl progress callback. For example, dlNow 512 of dlTotal 2048 gives 0.25. A total of
        /// 0 means the size is not yet known and leaves the value unchanged. An exact 1 is held at
        /// 0.9999999, because 1 is reserved for the end of the whole task after the file is saved.
        /// Returning 0 lets the transfer continue.
        /// </summary>
        private int ProgressFunction(object extraData, double dlTotal, double dlNow, double ulTotal, double ulNow)
        {
            if (dlTotal != 0) downloadprgs = dlNow / dlTotal;
            if (ulTotal != 0) uploadprgs = ulNow / ulTotal;
            if (downloadprgs == 1) downloadprgs = 0.9999999;
            return 0;
        }

        /// <summary>
        /// 把流写出到文件
        /// </summary>
        /// <param name="folderPath">文件保存文件夹</param>
        /// <param name="fileName">文件名(带后缀可以生成扩展名文件,或者文件名)</param>
        /// <param name="stream">数据流</param>
        /// <param name="error">返回给用户的错误信息</param>
        /// <returns>保存结果</returns>
        private static bool savefile(string folderPath, string fileName, Stream stream, ref string error)
        {
            // The whole stream is read from its current position into one array, then rewound so
            // the caller's stream is back at the start.
            byte[] bs = new byte[stream.Length];
            stream.Read(bs, 0, bs.Length);
            stream.Seek(0, SeekOrigin.Begin);//把索引设置为开始
            try
            {
                if (string.IsNullOrEmpty(folderPath))
                {
                    error = "下载路径为空";
                    return false;
                }
                if (!Directory.Exists(folderPath))
                {
                    try
                    {
                        if (Directory.CreateDirectory(folderPath) == null) return false;
                    }
                    catch (System.Exception)
                    {
                        error = "创建文件夹失败";
                        return false;
                    }
                }
            }
            catch (System.Exception)
            {
                error = "生成文件信息对象失败";
                return false;
            }
            try
            {
                // FileMode.Create overwrites an existing file. The path joins the folder and the
                // name with "//".
                FileStream fs = new FileStream(folderPath + "//" + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                fs.Write(bs, 0, bs.Length);
                fs.Close();
                return true;
            }
            catch (System.Exception)
            {
                error = "写入文件出错";
                return false;
            }
        }

        /// <summary>
        /// Turns a libcurl result code into a Chinese description for loaderror. Codes not listed
        /// fall through to the generic unknown-error text.
        /// </summary>
        private static string DicCode(CURLcode code)
        {
            switch (code)
            {
                case CURLcode.CURLE_OK: return "一切都很好。照常进行。";
                case CURLcode.CURLE_UNSUPPORTED_PROTOCOL: return "您传递给 libcurl 的 URL 使用了此 libcurl 不支持的协议。支持可能是您没有使用的编译时选项，它可能是拼写错误的协议字符串或只是没有代码的协议 libcurl。";
                case CURLcode.CURLE_FAILED_INIT: return "非常早的初始化代码失败。这很可能是内部错误或问题，或者是资源问题，在初始化时无法完成某些基本操作。";
                case CURLcode.CURLE_URL_MALFORMAT: return "URL 的格式不正确。";
                case CURLcode.CURLE_COULDNT_RESOLVE_PROXY: return "无法解析代理。无法解析给定的代理主机。";
                case CURLcode.CURLE_COULDNT_RESOLVE_HOST: return "无法解析主机。给定的远程主机未解析。";
                case CURLcode.CURLE_COULDNT_CONNECT: return "无法连接到主机或代理。";
                case CURLcode.CURLE_FTP_WEIRD_PASS_REPLY: return "在将 FTP 密码发送到服务器后，libcurl 期望得到正确的答复。此错误代码表示返回了意外代码。";
                case CURLcode.CURLE_FTP_WEIRD_PASV_REPLY: return "libcurl 未能从服务器获得合理的结果作为对 PASV 或 EPSV 命令的响应。服务器有问题。";
                case CURLcode.CURLE_FTP_WEIRD_227_FORMAT: return "FTP 服务器返回 227 行作为对 PASV 命令的响应。如果 libcurl 无法解析该行，则返回此返回代码。";
                case CURLcode.CURLE_FTP_CANT_GET_HOST: return "查找用于新连接的主机的内部故障。";
                case CURLcode.CURLE_PARTIAL_FILE: return "文件传输比预期短或大。当服务器首先报告预期的传输大小，然后传送与先前给定大小不匹配的数据时，就会发生这种情况。";
                case CURLcode.CURLE_FTP_COULDNT_RETR_FILE: return "这要么是对“RETR”命令的奇怪回复，要么是零字节传输完成。";
                case CURLcode.CURLE_HTTP_RETURNED_ERROR: return "如果CURLOPT_FAILONERROR设置为 TRUE 并且 HTTP 服务器返回的错误代码 >= 400，则返回此值。";
                case CURLcode.CURLE_WRITE_ERROR: return "将接收到的数据写入本地文件时发生错误，或从写入回调向 libcurl 返回错误。";
                case CURLcode.CURLE_READ_ERROR: return "读取本地文件时出现问题或读取回调返回错误。";
                case CURLcode.CURLE_OUT_OF_MEMORY: return "内存分配请求失败。这是严重的坏事，如果发生这种情况，事情就会严重恶化。";
                case CURLcode.CURLE_FTP_PORT_FAILED: return "FTP PORT 命令返回错误。这主要发生在您没有指定足够好的地址供 libcurl 使用时。请参阅CURLOPT_FTPPORT。";
                case CURLcode.CURLE_FTP_COULDNT_USE_REST: return "FTP REST 命令返回错误。如果服务器是健全的，这应该永远不会发生。";
                case CURLcode.CURLE_HTTP_POST_ERROR: return "这是一个奇怪的错误，主要是由于内部混乱而发生的。";
                case CURLcode.CURLE_SSL_CONNECT_ERROR: return "SSL/TLS 握手中某处出现问题。您确实需要错误缓冲区并在那里阅读消息，因为它可以稍微更准确地指出问题。可以是证书（文件格式、路径、权限）、密码等。";
                case CURLcode.CURLE_BAD_DOWNLOAD_RESUME: return "无法恢复下载，因为指定的偏移量超出了文件边界。";
                case CURLcode.CURLE_FILE_COULDNT_READ_FILE: return "无法打开带有 FILE:// 的文件。很可能是因为文件路径无法识别现有文件。";
                case CURLcode.CURLE_LDAP_CANNOT_BIND: return "LDAP 无法绑定。LDAP 绑定操作失败。";
                case CURLcode.CURLE_LDAP_SEARCH_FAILED: return "LDAP 搜索失败。";
                case CURLcode.CURLE_FUNCTION_NOT_FOUND: return "未找到函数。找不到所需的 zlib 函数。";
                case CURLcode.CURLE_ABORTED_BY_CALLBACK: return "被回调中止。回调将“中止”返回给 libcurl。";
                case CURLcode.CURLE_BAD_FUNCTION_ARGUMENT: return "调用了一个带有错误参数的函数。";
                case CURLcode.CURLE_INTERFACE_FAILED: return "接口错误。无法使用指定的传出接口。使用CURLOPT_INTERFACE 设置用于传出连接的源 IP 地址的接口。";
                case CURLcode.CURLE_TOO_MANY_REDIRECTS: return "重定向过多。跟随重定向时，libcurl 达到最大数量。使用CURLOPT_MAXREDIRS设置您的限制。";
                case CURLcode.CURLE_GOT_NOTHING: return "服务器没有返回任何内容，在这种情况下，什么都没有被认为是错误的。";
                case CURLcode.CURLE_SSL_ENGINE_NOTFOUND: return "未找到指定的加密引擎。";
                case CURLcode.CURLE_SSL_ENGINE_SETFAILED: return "无法将选定的 SSL 加密引擎设置为默认值！";
                case CURLcode.CURLE_SEND_ERROR: return "发送网络数据失败。";
                case CURLcode.CURLE_RECV_ERROR: return "接收网络数据失败。";
                case CURLcode.CURLE_SSL_CERTPROBLEM: return "本地客户端证书问题。";
                case CURLcode.CURLE_SSL_CIPHER: return "无法使用指定的密码。";
                case CURLcode.CURLE_BAD_CONTENT_ENCODING: return "无法识别的传输编码。";
                case CURLcode.CURLE_LDAP_INVALID_URL: return "无效的 LDAP URL。";
                case CURLcode.CURLE_FILESIZE_EXCEEDED: return "超出了最大文件大小。";
                default: return "未知错误";
            }
        }

        /// <summary>
        /// HttpWebResponse built from serialization data. Overriding GetResponseStream supplies the
        /// body captured by libcurl in place of a network stream.
        /// </summary>
        private class LibCurlWebResponse : HttpWebResponse
        {
            private Stream _stream;
            private WebHeaderCollection _headers;
            public LibCurlWebResponse(SerializationInfo serializationInfo, Stream stream)
                : base(serializationInfo, new StreamingContext())
            {
                _stream = stream;
                _headers = (WebHeaderCollection)serializationInfo.GetValue("m_HttpResponseHeaders", typeof(WebHeaderCollection));
            }
            public override WebHeaderCollection Headers
            {
                get { return _headers; }
            }
            public override Stream GetResponseStream()
            {
                return _stream;
            }
        }
    }
}
