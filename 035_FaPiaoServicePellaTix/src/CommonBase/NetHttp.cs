/*
 * Sends requests through HttpWebRequest objects from HttpWebRequestExtension.Create, applying the
 * caller's headers and cookies. http and forms are synchronous: each fills an HttpWebResponseEx
 * with a rewound body stream, decoded text, cookies and headers, and returns false on any
 * exception. download copies a response to disk on a background task and reports through the
 * instance fields filepath, downloadprgs and loaderror, which callers poll. All three share
 * setHeader and setCookie. The cookie container is rebuilt for every request from the cookies
 * passed in, so responseEX serves as both input and output for cookie round trips.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FaPiaoService.PellaTix.CommonBase
{
    public class NetHttp
    {
        //书写校验函数--证书无误时返回true
        private static bool CheckValidationResult (object sender,
                System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                System.Security.Cryptography.X509Certificates.X509Chain chain,
                System.Net.Security.SslPolicyErrors errors)
            {
            // Accepts a server certificate only when there are no SSL policy errors, so an invalid
            // chain or a name mismatch fails the request.
            return errors == SslPolicyErrors.None;
            }

        /// <summary>
        /// Headers that HttpWebRequest exposes as properties are set through those properties,
        /// since adding them to Headers directly throws. All other names go to Headers.Add, and
        /// Connection is dropped. ContentLength and ReadWriteTimeout are parsed, so a non-numeric
        /// value throws and the calling method returns false.
        /// </summary>
        private static void setHeader(ref HttpWebRequest request, Dictionary<string, string> listRequestHeader)
        {
            if (listRequestHeader != null)
            {
                foreach (KeyValuePair<string, string> kvp in listRequestHeader)
                {
                    switch (kvp.Key)
                    {
                        case "Accept": request.Accept = kvp.Value; break;
                        case "Referer": request.Referer = kvp.Value; break;
                        case "Content-Type": request.ContentType = kvp.Value; break;
                        case "Host": request.Host = kvp.Value; break;
                        case "Transfer-Encoding": request.TransferEncoding = kvp.Value; break;
                        case "User-Agent": request.UserAgent = kvp.Value; break;
                        case "Connection":
                            break;
                        case "ConnectionGroupName": request.ConnectionGroupName = kvp.Value; break;
                        case "ContentLength": request.ContentLength = long.Parse(kvp.Value); break;
                        case "Expect": request.Expect = kvp.Value; break;
                        case "MediaType": request.MediaType = kvp.Value; break;
                        case "ReadWriteTimeout": request.ReadWriteTimeout = int.Parse(kvp.Value); break;
                        default: request.Headers.Add(kvp.Key, kvp.Value); break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any existing container with a new one holding responseEX's cookies. A cookie
        /// without a domain gets the request host, because CookieContainer.Add rejects a cookie
        /// whose domain is empty. This changes the cookie object itself.
        /// </summary>
        private static void setCookie(ref HttpWebRequest request, HttpWebResponseEx responseEX)
        {
            request.CookieContainer = new CookieContainer();
            foreach (Cookie cookie in responseEX.Cookies)
            {
                if (string.IsNullOrEmpty(cookie.Domain)) cookie.Domain = request.RequestUri.Host;
                request.CookieContainer.Add(cookie);
            }
        }

        /// <summary>
        /// Same as the overload above, but takes a plain collection and accepts null, which leaves
        /// the container empty.
        /// </summary>
        private static void setCookie(ref HttpWebRequest request, CookieCollection Cookies)
        {
            request.CookieContainer = new CookieContainer();
            if (Cookies != null)
            {
                foreach (Cookie cookie in Cookies)
                {
                    if (string.IsNullOrEmpty(cookie.Domain)) cookie.Domain = request.RequestUri.Host;
                    request.CookieContainer.Add(cookie);
                }
            }
        }

        /// <summary>
        /// nTimeout is in seconds, so the default 120 becomes 120000 ms. error is never assigned;
        /// failure is signalled only by returning false. A null responseEX or postDataStr throws
        /// inside the try and also yields false. On success, responseEX gains the server's cookies
        /// on top of those it sent.
        /// </summary>
        internal static bool http(string url, bool post, Dictionary<string, string> listRequestHeader, string postDataStr, ref HttpWebResponseEx responseEX, ref string error, string Encod = "UTF-8", int nTimeout = 120)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                //返回的内存流
                responseEX.stream = new MemoryStream();
                //创建Httpweb请求
                request = HttpWebRequestExtension.Create(url);
                request.Timeout = 1000 * nTimeout;
                request.Method = post ? "POST" : "GET";
                // Set before setHeader, so a ContentLength entry in the header list overrides it.
                // The body is written as UTF-8, so the length is its byte count.
                request.ContentLength = Encoding.UTF8.GetByteCount(postDataStr ?? "");      //请求长度

                setHeader(ref request, listRequestHeader);
                setCookie(ref request, responseEX);

                if (!string.IsNullOrEmpty(postDataStr))
                {
                    StreamWriter requestWriter = new StreamWriter(request.GetRequestStream(), new UTF8Encoding(false));
                    //写出请求
                    requestWriter.Write(postDataStr);
                    requestWriter.Flush();
                }

                //创建校验
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                //获取响应
                response = (HttpWebResponse)request.GetResponse();
                //重新获取编码
                string encoding = response.ContentType != null && response.ContentType.ToLower().Contains("charset") ? response.CharacterSet : "";
                //识别网站返回的编码类型
                if (encoding == null || encoding.Length < 1)
                {
                    // Fallback when the response's Content-Type names no charset; the chosen name
                    // is passed to Encoding.GetEncoding.
                    encoding = Encod;
                }
                //把响应写入返回的流
                response.WriteResponseStream(responseEX.stream);
                //把流的索引标到最开始
                responseEX.stream.Seek(0, SeekOrigin.Begin);
                //用标记的编码把流转成文本
                StreamReader responseReader = new StreamReader(responseEX.stream, Encoding.GetEncoding(encoding));
                // The reader is not disposed, because disposing it would also close
                // responseEX.stream, which the caller keeps.
                responseEX.body = responseReader.ReadToEnd();
                //把流的索引重新标到最开始
                responseEX.stream.Seek(0, SeekOrigin.Begin);
                //获取cookie
                foreach (Cookie item in response.Cookies) responseEX.Cookies.Add(item);
                //把服务器的头部信息,拷贝到返回的头信息
                responseEX.Headers = response.Headers;
                responseEX.ResponseUri = response.ResponseUri;
                //成功返回
                return true;
            }
            //处理异常返回
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                // Abort and Close run on every path, including success, after the body has already
                // been copied into responseEX.stream.
                if (request != null) request.Abort();
                if (response != null) response.Close();
            }
        }

        /// <summary>
        /// Shared with the download task: filepath is the final file path, downloadprgs reaches 1
        /// at the end or on failure, and loaderror holds the exception text.
        /// </summary>
        public string filepath = "";
        public double downloadprgs = 0;
        public double uploadprgs = 0;
        public string loaderror = "";
        /// <summary>
        /// Returns true at once and does the work on a task. The body goes to a temporary file
        /// first and is copied over filepath only after the read loop ends, so a partial download
        /// never replaces the target. The default nTimeout of 86400 seconds becomes 86,400,000 ms.
        /// </summary>
        internal bool download(string url, bool post, Dictionary<string, string> listRequestHeader, string postDataStr, CookieCollection Cookies, string DownloadPath, string filename="", int nTimeout = 24 * 3600)
        {
            Task.Factory.StartNew(() =>
            {
                HttpWebRequest request = null;
                HttpWebResponse response = null;
                try
                {
                    //如果文件目录不存在,生成文件夹
                    if (!Directory.Exists(DownloadPath)) Directory.CreateDirectory(DownloadPath);

                    string filetemp;
                    // The out value is used as the temporary file name inside DownloadPath.
                    HttpBase.UrlFileName(url, ref filename, out filetemp);
                    filetemp = DownloadPath + "\\" + filetemp;
                    filepath = DownloadPath + "\\" + filename;
                    //检查文件存在?删除 : 忽略
                    if (File.Exists(filetemp)) File.Delete(filetemp);
                    //创建写出流
                    FileStream fs = new FileStream(filetemp, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);

                    //创建Httpweb请求
                    request = HttpWebRequestExtension.Create(url);
                    request.Timeout = 1000 * nTimeout;
                    request.Method = post ? "POST" : "GET";
                    request.ContentLength = postDataStr.Length;


                    setHeader(ref request, listRequestHeader);
                    setCookie(ref request, Cookies);
                    if (!string.IsNullOrEmpty(postDataStr))
                    {
                        StreamWriter requestWriter = new StreamWriter(request.GetRequestStream(), Encoding.ASCII);
                        //写出请求
                        requestWriter.Write(postDataStr);
                        requestWriter.Flush();
                    }

                    //获取响应
                    response = request.GetResponse() as HttpWebResponse;

                    long totalDownloadedByte = 0;
                    long AllSend = response.ContentLength;

                    System.IO.Stream st = response.GetResponseStream();
                    //创建缓冲区
                    byte[] by = new byte[1024];
                    int osize = st.Read(by, 0, by.Length);
                    while (osize > 0)
                    {
                        totalDownloadedByte = osize + totalDownloadedByte;//更新进度
                        fs.Write(by, 0, osize);
                        osize = st.Read(by, 0, by.Length);
                        // For example, a 2048-byte body read in 1024-byte blocks gives 0.5 after
                        // the first block and 1 after the second; that 1 is held at 0.9999999
                        // until the file is moved into place.
                        downloadprgs = (float)totalDownloadedByte / (float)AllSend;
                        if (downloadprgs == 1) downloadprgs = 0.9999999;
                    }
                    fs.Close();
                    st.Close();
                    // Copying with overwrite and then deleting moves the finished temp file onto
                    // filepath, replacing any earlier file.
                    File.Copy(filetemp, filepath, true);
                    File.Delete(filetemp);
                    downloadprgs = 1;
                }
                catch (Exception e)
                {
                    // downloadprgs still becomes 1 on failure, so pollers must check loaderror to
                    // tell success from failure.
                    loaderror = e.ToString();
                    downloadprgs = 1;
                }
                finally
                {
                    if (request != null) request.Abort();
                    if (response != null) response.Close();
                }
            });
            return true;
        }

        /// <summary>
        /// Posts a multipart/form-data body built from forms (name to text) and files (name to
        /// "path;content-type"). Every part is assembled in memory before the request stream is
        /// opened. Returns false on any exception and leaves error unset; unlike http, it does not
        /// copy ResponseUri.
        /// </summary>
        internal static bool forms(string url, bool post, Dictionary<string, string> listRequestHeader, ref HttpWebResponseEx responseEX, ref string error, Dictionary<string, string> forms, Dictionary<string, string> files, string Encod = "UTF-8", int nTimeout = 300)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                //返回的内存流
                responseEX.stream = new MemoryStream();
                //设置分隔符-标识文件域
                var boundary = DateTime.Now.Ticks.ToString("X");
                // The boundary parameter in Content-Type is 24 dashes plus the hex tick count.
                // Each delimiter line adds the two leading dashes that multipart requires, giving
                // 26, and the closing line ends with "--". The leading CRLF also ends the previous
                // part's data.
                var start_boundary = Encoding.UTF8.GetBytes("\r\n--------------------------" + boundary + "\r\n");
                var end_boundary = Encoding.UTF8.GetBytes("\r\n--------------------------" + boundary + "--\r\n");
                //创建Httpweb请求
                request = HttpWebRequestExtension.Create(url);
                request.Timeout = 1000 * nTimeout;
                request.Method = post ? "POST" : "GET";

                setHeader(ref request, listRequestHeader);
                // Assigned after setHeader, so it overrides any Content-Type given in the header
                // list.
                request.ContentType = "multipart/form-data;charset=utf-8;boundary=------------------------" + boundary;

                setCookie(ref request, responseEX);



                List<Byte[]> ss = new List<Byte[]>();
                if (forms != null)
                {
                    foreach (KeyValuePair<String, String> item in forms)
                    {
                        Byte[] b = Encoding.UTF8.GetBytes(
                            "Content-Disposition: form-data; name=\"" + item.Key + "\"\r\n\r\n" + item.Value);
                        ss.Add(start_boundary);
                        ss.Add(b);
                    }
                }

                if (files != null)
                {
                    foreach (KeyValuePair<String, String> item in files)
                    {
                        // For "C:\in\a.pdf;application/pdf", the part before ";" is the path and
                        // gives filename "a.pdf", and the part after it becomes the part's
                        // Content-Type. A value without ";" throws, and the method returns false.
                        String filename = Path.GetFileName(item.Value.Split(new char[] { ';' })[0]);
                        Byte[] b = Encoding.UTF8.GetBytes(
                            "Content-Disposition: form-data; name=\"" + item.Key + "\"; filename=\"" + filename + "\"\r\n" +
                            "Content-Type: " + item.Value.Split(new char[] { ';' })[1] + "\r\n\r\n");
                        // The whole file is read into memory. FileMode.Open throws when the file
                        // is missing, which also yields false.
                        FileStream ffs = new FileStream(item.Value.Split(new char[] { ';' })[0], FileMode.Open);
                        byte[] myFile = new byte[ffs.Length];

                        ffs.Read(myFile, 0, (int)ffs.Length);
                        ffs.Close();

                        ss.Add(start_boundary);
                        ss.Add(b);
                        ss.Add(myFile);
                    }
                }
                // The closing delimiter follows all parts; with no forms and no files the body is
                // only this line.
                ss.Add(end_boundary);


                var reqStream = request.GetRequestStream();
                foreach (Byte[] item in ss)
                {
                    reqStream.Write(item, 0, item.Length);
                }

                // Closing the request stream completes the body before GetResponse is called.
                reqStream.Close();
                //获取响应
                response = (HttpWebResponse)request.GetResponse();
                //重新获取编码
                string encoding = response.ContentType != null && response.ContentType.ToLower().Contains("charset") ? response.CharacterSet : "";
                //识别网站返回的编码类型
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = Encod;
                }
                //把响应写入返回的流
                response.WriteResponseStream(responseEX.stream);
                //把流的索引标到最开始
                responseEX.stream.Seek(0, SeekOrigin.Begin);
                //用标记的编码把流转成文本
                StreamReader responseReader = new StreamReader(responseEX.stream, Encoding.GetEncoding(encoding));
                responseEX.body = responseReader.ReadToEnd();
                //把流的索引重新标到最开始
                responseEX.stream.Seek(0, SeekOrigin.Begin);
                //获取cookie
                foreach (Cookie item in response.Cookies) responseEX.Cookies.Add(item);
                //把服务器的头部信息,拷贝到返回的头信息
                responseEX.Headers = response.Headers;
                //成功返回
                return true;
            }
            //处理异常返回
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                if (request != null) request.Abort();
                if (response != null) response.Close();
            }
        }
    }
}
