/*
 * Wraps HTTP access for the service: plain GET and POST through HttpWebRequest, and HTTPS variants
 * that fall back to the native ClientGet_Inf and ClientPost_Inf from clientRequestInf.dll. It also
 * downloads files and fetches GBK-encoded pages. Most methods turn any failure into an empty
 * string instead of throwing. Get lets every error out, and HttpDownload lets out anything that is
 * not a WebException. The HTTPS methods and HttpGet change process-wide ServicePointManager
 * settings, which then apply to every later request in the process. UpdateInfo only holds
 * update-package fields.
 */
using PublicInterface;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;


namespace WinService
{
    class HttpHelper
    {
        /// <summary>
        /// 获得二维码
        /// </summary>
        /// <param name="pEWM"></param>
        /// <returns></returns>
        [DllImport(@"AESDll.dll", CallingConvention = CallingConvention.Cdecl, PreserveSig = false, CharSet = CharSet.Ansi)]
        static extern Int32 FPCY1(String pEWM);
        [DllImport("JsonInterface.DLL", EntryPoint = "GetGSXXInterFaceWebUrl", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetGSXXInterFaceWebUrl(string ServerUrl, string Keys, [MarshalAs(UnmanagedType.LPStr)] ref StringBuilder ReturnUrl);

        /// <summary>
        /// Both native calls are stdcall with ANSI strings, return the body through a StringBuilder
        /// passed by ref, and take an optional cookie that defaults to empty.
        /// </summary>
        [DllImport(@"clientRequestInf.dll", EntryPoint = "ClientGet_Inf", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int ClientGet_Inf(string pUrl, string pHeader, int iTimeout, ref StringBuilder pRetData, string pCookie= "");

        [DllImport(@"clientRequestInf.dll", EntryPoint = "ClientPost_Inf", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int ClientPost_Inf(string pUrl, string pData, string pHeader, int iTimeout, ref StringBuilder pRetData, string pCookie= "");
        /// <summary>
        /// 发送HTTP GET 请求
        /// </summary>
        /// <param name="Url"></param>
        /// <returns></returns>
        public static string HttpGet(string Url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = "GET";
                // This sets a process-wide callback, so from here on every HTTPS request in the
                // process is checked by CheckValidationResult.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                // The body is decoded as UTF-8 regardless of the charset the response declares.
                StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
                string retString = myStreamReader.ReadToEnd();
                myStreamReader.Close();
                myResponseStream.Close();
                return retString;
            }
            catch
            {
                // Any failure, including a 4xx or 5xx status that GetResponse raises as
                // WebException, yields an empty string.
                return "";
            }
        }
        /// <summary>
        /// 发送HTTP GET 请求
        /// </summary>
        /// <param name="Url"></param>
        /// <returns></returns>
        public static string Get(string Url,string postDataStr)
        {
                // A "?" is added only when postDataStr is not exactly "", so "a" with "x=1"
                // becomes "a?x=1"; a null postDataStr yields "a?". The query must already be
                // URL-encoded.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url+ (postDataStr == "" ? "" : "?") + postDataStr);              
                request.Method = "GET";
                request.ContentType = "text/html;charset=UTF-8";
                // There is no try here, so network and HTTP-status errors propagate; the using
                // blocks dispose the response, stream and reader.
                using (HttpWebResponse response=(HttpWebResponse)request.GetResponse())
                using (Stream myResponseStream = response.GetResponseStream())
                using (StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8")))
                {
                string retString = myStreamReader.ReadToEnd();
                myStreamReader.Close();
                myResponseStream.Close();
                return retString;
                }
        }
        /// <summary>
        /// 利用Dll请求
        /// </summary>
        /// <param name="Url"></param>
        /// <returns></returns>
        public static string HttpsGet(string Url)
        {
            try
            {
                // When systemisXP is true, the managed path is skipped and the native client is
                // used directly.
                if (InterfaceModel.tokenadmin.systemisXP())
                {
                    int iTimeout = 100000;
                    // pRetData starts null and iRetCode is not inspected; if pRetData is still
                    // null after the call, ToString throws and the catch below makes the same
                    // native call once more.
                    StringBuilder pRetData = null;
                    int iRetCode = ClientGet_Inf(Url, "", iTimeout, ref pRetData);
                    return pRetData.ToString();

                }

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = "GET";
                // Enables TLS 1.0, 1.1 and 1.2 for the whole process before this request is sent.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12; ;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
                string retString = myStreamReader.ReadToEnd();
                myStreamReader.Close();
                myResponseStream.Close();
                return retString;

            }
            catch
            {
                // Any managed-path failure, such as a TLS handshake error or an HTTP error status,
                // retries once through ClientGet_Inf; an empty string is returned only if that
                // also throws.
                try
                {
                    int iTimeout = 100000;
                    StringBuilder pRetData = null;
                    int iRetCode = ClientGet_Inf(Url, "", iTimeout, ref pRetData);
                    return pRetData.ToString();
                }
                catch (Exception ex)
                {
                    return string.Empty;
                }
            }
        }


        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Used as the process-wide validation callback, it accepts a certificate only when
            // SslPolicyErrors is None, the same rule as the default check.
            return errors == SslPolicyErrors.None;
        }
        /// <summary>
        /// 获取HTTP接口返回的数据
        /// </summary>
        /// <param name="Url">请求的Url，包括GET参数</param>
        /// <param name="postDataStr">POST字符串body</param>
        /// <returns>返回的数据</returns>
        public static string HttpPost(string Url, string postDataStr)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                // ContentLength must be the UTF-8 byte count, not postDataStr.Length: a Chinese
                // character such as 税 takes 3 bytes but counts 1 in Length.
                byte[] data = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(postDataStr);
                request.Method = "POST";
                request.ContentLength = data.Length;
                request.ContentType = "application/json";
                // Only one redirect is followed; a chain of two makes GetResponse throw, which
                // ends in the empty-string return.
                request.MaximumAutomaticRedirections = 1;//限制在此处跳转一次  
                request.AllowAutoRedirect = true;
                //post data to server
                Stream write_stream = request.GetRequestStream();
                write_stream.Write(data, 0, data.Length);
                write_stream.Close();
                // No Timeout is set here, so the HttpWebRequest default of 100000 ms applies.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                System.IO.StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string responseText = reader.ReadToEnd();
                reader.Close();
                response.Close();
                return responseText;
            }
            catch(Exception ex)
            {
                return string.Empty;                
            }
        }

        //POST请求
        public static string HttpsPost(string Url, string postDataStr)
        {
            try
            {
                // On XP the POST goes straight to the native client, with the same null pRetData
                // handling as HttpsGet.
                if (InterfaceModel.tokenadmin.systemisXP())
                {
                    int iTimeout = 100000;
                    StringBuilder pRetData = null;
                    int iRetCode = ClientPost_Inf(Url, postDataStr, "", iTimeout, ref pRetData);
                    return pRetData.ToString();

                }

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                byte[] data = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(postDataStr);
                request.Method = "POST";
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                request.ContentLength = data.Length;
                request.ContentType = "application/json";
                request.MaximumAutomaticRedirections = 1;//限制在此处跳转一次  
                request.AllowAutoRedirect = true;
                // The managed timeout is 180000 ms, longer than the 100000 passed to the native
                // fallback.
                request.Timeout = 180000;
                //post data to server
                Stream write_stream = request.GetRequestStream();
                write_stream.Write(data, 0, data.Length);
                write_stream.Close();
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                System.IO.StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string responseText = reader.ReadToEnd();
                reader.Close();
                response.Close();
                return responseText;
            }
            catch
            {
                // CharSet.Ansi marshals the body to native code in the system ANSI code page, not
                // as the UTF-8 bytes the managed path sends.
                try
                {
                    int iTimeout = 100000;
                    StringBuilder pRetData = null;
                    int iRetCode = ClientPost_Inf(Url, postDataStr, "", iTimeout, ref pRetData);
                    return pRetData.ToString();
                }
                catch (Exception ex)
                {
                    return string.Empty;
                }
            }
        }


        //从URL中获取文件名
        public static void UrlFileName(String url, out String filename, out String tempname)
        {
            // Takes the text after the last "/": ".../pkg/a.zip" gives "a.zip" and "a.zip.temp".
            // With no "/", LastIndexOf returns -1, so i is 0 and the whole url is used; any query
            // string stays in the name.
            int i = url.LastIndexOf("/") + 1;
            filename = url.Substring(i, url.Length - i);
            tempname = filename + ".temp";
        }

        /// <summary>
        /// 传入云税盘升级文件的URL地址和保存目录，返回下载后所保存路径
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string LoadFile(String url, String path)
        {

            if (!System.IO.Directory.Exists(path))//如果文件夹不存在则创建它
                System.IO.Directory.CreateDirectory(path);
            String tempName;
            string fileName;
            UrlFileName(url, out fileName, out tempName);
            tempName = path + "\\" + tempName;
            fileName = path + "\\" + fileName;
            // A leftover temp file is removed first, because the stream below opens in Append mode
            // and would otherwise add to the old bytes.
            if (System.IO.File.Exists(tempName))
            {
                System.IO.File.Delete(tempName);
            }
            try
            {
                using (FileStream f = new FileStream(tempName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))              //每次下载一段，追加到本地文件尾部
                {
                HttpWebRequest r = (HttpWebRequest)WebRequest.Create(url);
                using (HttpWebResponse httpWebResponse = r.GetResponse() as HttpWebResponse)
                using (Stream s = httpWebResponse.GetResponseStream())
                {
                // Copies 1024-byte chunks until Read returns 0 at the end of the stream.
                byte[] b = new byte[1024];                                      //接收缓冲区
                int k = s.Read(b, 0, b.Length);
                while (k > 0)
                {
                    f.Write(b, 0, k);
                    k = s.Read(b, 0, b.Length);
                }
                f.Close();
                s.Close();
                }
                }
                //如果存在则擦除掉，然后重命名
                System.IO.File.Copy(tempName, fileName, true);
                System.IO.File.Delete(tempName);
                return fileName;
            }
            catch (Exception ex)
            {
                // Any failure returns an empty path, and a partly written temp file may remain
                // until the next call removes it.
                return "";
            }
        }

        private static HttpWebRequest CreateCommonRequest(string url, CookieCollection cookie = null)
        {
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
            req.SimulateWebBrowser();
            // Cookies are added only when a collection is passed.
            if (cookie != null)
            {
                req.CookieContainer.Add(cookie);
            }

            return req;
        }

        public static bool HttpDownload(out string errMsg, string url, ref string fileName)
        {
            try
            {
                // When fileName ends in a separator, the url's last segment is appended, so "dl\"
                // with ".../a.exe" becomes "dl\a.exe".
                if (string.IsNullOrWhiteSpace(Path.GetFileName(fileName)))
                {
                    fileName = Path.Combine(fileName, Path.GetFileName(url));
                }
                var request = CreateCommonRequest(url);
                // Only WebException is caught; file-system errors such as a missing folder
                // propagate to the caller.
                var response = (HttpWebResponse)request.GetResponse();
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    response.WriteResponseStream(fs);
                }
                errMsg = string.Empty;
                return true;
            }
            catch (WebException ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 讲url的文档内容拿到
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetPageHTML(string url)
        {
            try
            {
                HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;
                request.Method = "get";
                request.Accept = "*/*";
                request.Headers.Add("Accept-Language: zh-cn");
                request.Headers.Add("UA-CPU: x86");
                request.Headers.Add("Accept-Encoding: gzip, deflate"); //zip, deflate or sdch
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                request.UserAgent = @"Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; Embedded Web Browser from: http://bsalsa.com/; InfoPath.2; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022)";
                request.KeepAlive = true;
                request.ServicePoint.Expect100Continue = false;
                // Redirects are not followed by this request.
                request.AllowAutoRedirect = false;

                var response = request.GetResponse() as HttpWebResponse;
                // The body is decoded as GBK after AutomaticDecompression has undone gzip or
                // deflate, regardless of the charset the response declares.
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("GBK"));
                string html = sr.ReadToEnd();
                response.Close();
                return html;
            }
            catch
            {
                return "";
            }
        }
    }
    /// <summary>
    /// Holds update-package metadata as strings, each defaulting to empty rather than null; values
    /// such as Size and Silent are kept as text and are not parsed here.
    /// </summary>
    public class UpdateInfo
    {
        public string Alias = "";
        public string Description = "";
        public string DownloadAddress = "";
        public string LastestVersion = "";
        public string Md5 = "";
        public string PublishDate = "";
        public string Silent = "";
        public string Size = "";
    }
}
