/*
 * Sends HTTP GET and POST requests and downloads files, either through the .NET HttpWebRequest
 * stack or through exported functions of the native clientRequestInf.dll, which is loaded at call
 * time. HttpPost is the main entry point: it logs the request, takes the native path straight away
 * when tokenadmin.systemisXP() is true, otherwise posts JSON with HttpWebRequest, and falls back
 * to the native path if that throws. The native path goes through Delphi_ClientPost, which retries
 * ClientPost_Inf up to three times. ClientPost_Inf and the two GET wrappers each load the library,
 * resolve one export, call it and free the library while holding the shared _lock. HttpPost,
 * LoadFile and the Delphi_ wrappers report failure with an empty string or false rather than by
 * throwing.
 */
using InterfaceModel;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Common
{
    class HttpHelper
    {
        //创建验证证书的委托对象
        static RemoteCertificateValidationCallback _rcvCallback;

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(String lpLibFileName);    //结果：返回动态链接库的句柄，0——失败

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, String lpProcName);  //结果：返回函数的入口地址，0——失败。

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr hLibModule);  //结果：TRUE——成功；FALSE——失败



        /// <summary>
        /// 发送UTF-8编码的Post请求
        /// </summary>
        /// <param name="pUrl"></param>
        /// <param name="iTimeout"></param>
        /// <param name="pData"></param>
        /// <param name="pRetData"></param>
        /// <param name="pHeader"></param>
        /// <returns></returns>
        private delegate int ClientPost_Inf_Utf8(Byte[] pUrl, Byte[] pData, Byte[] pHeader, Int32 iTimeout, ref IntPtr pRetData, Byte[] pCookie);

        /// <summary>
        /// Shared by ClientPost_Inf, ClientGet_Inf and ClientGet_Inf_Ex, so only one thread at a
        /// time runs the load, call and free sequence on the native library.
        /// </summary>
        private static object _lock = new object();



        /// <summary>
        /// Signature shared by the ClientGet_Inf and ClientGet_Inf_Ex exports: each text argument
        /// is a zero-terminated byte array, and the response comes back as a pointer written into
        /// pRetData.
        /// </summary>
        private delegate int Delegate_ClientGet_Inf(Byte[] pUrl, Byte[] pHeader, Int32 iTimeout, ref IntPtr pRetData, Byte[] pCookie);

        /// <summary>
        /// GET请求
        /// </summary>
        /// <param name="Url"></param>
        /// <returns></returns>
        public static string HttpGet(string Url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "GET";
            // ServerCertificateValidationCallback is process-wide, so this assignment affects
            // every later HttpWebRequest in the process, not just this one. It is set before
            // GetResponse because the TLS handshake happens inside that call.
            ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
            // Exceptions from GetResponse propagate to the caller, and that includes the
            // WebException raised for non-success status codes; unlike HttpPost, this method has
            // no catch.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream myResponseStream = response.GetResponseStream())
            using (StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8")))
            {
                // The body is always decoded as UTF-8, whatever charset the response declares.
                string retString = myStreamReader.ReadToEnd();
                myStreamReader.Close();
                myResponseStream.Close();
                return retString;
            }
        }

        /// <summary>
        /// 验证服务器证书回调自动验证
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="certificate">The certificate used to authenticate the remote party.</param>
        /// <param name="chain">The chain of certificate authorities associated with the
        /// remote certificate.</param>
        /// <param name="errors">One or more errors associated with the remote certificate.</param>
        /// <returns>Returns a boolean value that determines whether the specified certificate is accepted
        /// for authentication. true to accept or false to reject.</returns>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts the certificate only when errors is None. Any name mismatch, chain failure
            // or missing certificate rejects the connection, and the pending GetResponse then
            // throws.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Http(POST)请求
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="postDataStr"></param>
        /// <returns></returns>
        public static string HttpPost(string Url, string postDataStr, string token, string qysh = "", int Timeout = 900000, bool fpc = true)
        {
            try
            {
                // fpc picks the logger: WriteLineFPC keyed by qysh when true, plain WriteLine
                // otherwise. The same choice repeats for every log line below.
                if (fpc)
                    LogHelper.WriteLineFPC("发送：" + Url + "\r\n" + postDataStr, qysh);
                else
                    LogHelper.WriteLine("发送：" + Url + "\r\n" + postDataStr);
                // When this returns true, the managed stack is skipped entirely and the request
                // goes only through the native library via Delphi_ClientPost.
                if (tokenadmin.systemisXP())
                {
                    string utf8 = "";
                    string header = "";
                    // The native path takes the token as a header string of the form
                    // access-token=<token>, while the managed path below adds it as a real request
                    // header.
                    if (token != "")
                        header = "access-token=" + token;
                    // An empty or null body is replaced by the literal text null, so the native
                    // call always receives a non-empty payload on this branch.
                    if (string.IsNullOrEmpty(postDataStr))
                        postDataStr = "null";
                    // Delphi_ClientPost returns true only when its last native call returned code
                    // 0. On failure the response text is still logged, but the caller gets an
                    // empty string.
                    if (Delphi_ClientPost(Url, postDataStr, header, ref utf8, ""))
                    {
                        if (fpc)
                            LogHelper.WriteLineFPC("返回：" + utf8, qysh);
                        else
                            LogHelper.WriteLine("返回：" + utf8);
                        return utf8;
                    }
                    else
                    {
                        if (fpc)
                            LogHelper.WriteLineFPC("返回：" + utf8, qysh);
                        else
                            LogHelper.WriteLine("返回：" + utf8);
                        return string.Empty;
                    }
                }
                //创建验证证书的委托对象
                if (Url.ToLower().Equals("https"))
                    ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;

                //创建请求对象
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);

                //获取请求数据
                byte[] requestData = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(postDataStr);

                //设置请求对象参数
                request.Method = "POST";
                // ContentLength must be the UTF-8 byte count, not the character count. For the
                // body {"a":"中"} that is 11 bytes for 9 characters, since 中 encodes to 3 bytes.
                request.ContentLength = requestData.Length;
                request.ContentType = "application/json";

                // At most one automatic redirect is followed. A second redirect makes GetResponse
                // throw, which sends control to the native fallback in the catch block.
                request.MaximumAutomaticRedirections = 1;
                request.AllowAutoRedirect = true;

                // Add parses the text before the colon as the header name, giving the header
                // access-token with the token as its value.
                if (token != "")
                    request.Headers.Add("access-token:" + token);

                // Timeout is in milliseconds and defaults to 900000, which is fifteen minutes. It
                // covers both GetRequestStream and GetResponse.
                request.Timeout = Timeout;

                //写入请求数据
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(requestData, 0, requestData.Length);
                    requestStream.Close();
                }

                //获取返回数据
                string retString;
                // A non-success status code makes GetResponse throw a WebException, so error
                // bodies are never returned from here; the catch block retries through the native
                // library instead.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    retString = reader.ReadToEnd();
                    reader.Close();
                    response.Close();
                }
                if (fpc)
                    LogHelper.WriteLineFPC("返回：" + retString, qysh);
                else
                    LogHelper.WriteLine("返回：" + retString);
                return retString;
            }
            catch (Exception ex)
            {
                // Any failure on the managed path, whether connection, TLS, timeout or HTTP
                // status, is logged with the full exception and then retried once through the
                // native library, whatever systemisXP returns.
                if (fpc)
                    LogHelper.WriteLineFPC("err：" + ex, qysh);
                else
                    LogHelper.WriteLine("err：" + ex);
                {
                    string utf8 = "";
                    string header = "";
                    // Builds the same access-token=<token> header string as the native branch
                    // above.
                    if (token != "")
                        header = "access-token=" + token;
                    // Logs the request again before the fallback attempt.
                    if (fpc)
                        LogHelper.WriteLineFPC("发送：" + Url + "\r\n" + postDataStr, qysh);
                    else
                        LogHelper.WriteLine("发送：" + Url + "\r\n" + postDataStr);
                    // Here postDataStr is passed as is, without the empty-to-null substitution
                    // done in the systemisXP branch.
                    if (Delphi_ClientPost(Url, postDataStr, header, ref utf8, ""))
                    {
                        if (fpc)
                            LogHelper.WriteLineFPC("返回：" + utf8, qysh);
                        else
                            LogHelper.WriteLine("返回：" + utf8);
                        return utf8;
                    }
                    else
                    {
                        // Both attempts failed: logs the managed exception message, then the URL
                        // with the body appended after a question mark, and returns an empty
                        // string.
                        if (fpc)
                        {
                            LogHelper.WriteLineFPC("HttpPost执行异常:" + ex.Message, qysh);
                            LogHelper.WriteLineFPC("HttpPost请求:" + Url + "?" + postDataStr, qysh);
                        }
                        else
                        {
                            LogHelper.WriteLine("HttpPost执行异常:" + ex.Message);
                            LogHelper.WriteLine("HttpPost请求:" + Url + "?" + postDataStr);
                        }
                        return string.Empty;
                    }
                }
            }
        }

        ///<summary>
        /// 计算应用程序已保存文件的文件名
        ///</summary>
        ///<param name="url"></param>
        ///<returns></returns>
        public static void UrlFileName(string url, out string filename, out string tempname)
        {
            // Takes everything after the last slash. For a/b/c.zip, LastIndexOf gives 3, filepos
            // is 4, filename is c.zip and tempname is c.zip.temp. With no slash, filepos is 0 and
            // the whole url is used. A trailing slash gives an empty filename and a tempname of
            // .temp, and any query string stays in the name.
            int filepos = url.LastIndexOf("/") + 1;
            filename = url.Substring(filepos, url.Length - filepos);

            tempname = filename + ".temp";
        }
        /// <summary>
        /// 根据Url地址不断检索下载并保存远程文件
        /// </summary>
        /// <param name="url"></param>
        /// <returns>返回本地文件名</returns>
        public static string LoadFile(string url, string path)
        {
            // Creates the target folder, including missing parents, so the FileStream below can
            // open the temp file.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string tempPath = "";
            string filename = "";
            UrlFileName(url, out filename, out tempPath);

            tempPath = path + "\\" + tempPath;
            filename = path + "\\" + filename;

            // A leftover temp file is deleted first, because the stream below opens in Append mode
            // and would otherwise add the new download after the old bytes.
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }

            try
            {
                using (FileStream fs = new FileStream(tempPath, FileMode.Append, System.IO.FileAccess.Write, FileShare.ReadWrite))
                {
                    HttpWebRequest req = null;
                    HttpWebResponse resp = null;
                    req = WebRequest.Create(url) as HttpWebRequest;
                    // No timeout is set, so the HttpWebRequest default of 100 seconds applies. A
                    // non-success status throws and ends in the catch block.
                    resp = req.GetResponse() as HttpWebResponse;
                    using (resp)
                    using (Stream stream = resp.GetResponseStream())
                    {
                        // Each Read fills up to 1024 bytes. Read returns 0 only at end of stream,
                        // and that ends the loop; only size bytes of each chunk are written.
                        byte[] bytes = new byte[1024];
                        int size = stream.Read(bytes, 0, bytes.Length);//读取一个字节
                        while (size > 0)
                        {
                            fs.Write(bytes, 0, size);//写入一个字节
                            size = stream.Read(bytes, 0, bytes.Length);//读取一个字节
                        }
                        // The file stream is closed before copying so that all bytes are flushed
                        // to the temp file and File.Copy sees the complete download.
                        fs.Close();
                        stream.Close();
                        // The final name is written only after the whole download has reached the
                        // temp file, and overwrite is true, so an existing file of that name is
                        // replaced.
                        File.Copy(tempPath, filename, true);
                        File.Delete(tempPath);
                        return filename;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with the URL and the full exception, and an empty string
                // is returned instead of a path, so callers must check for it.
                LogHelper.WriteLine("LoadFile执行异常:" + url + "\r\n" + ex);
                return "";
            }

        }

        /// <summary>
        /// http(s) post请求
        /// </summary>
        /// <param name="pUrl">接口</param>
        /// <param name="pData">报文</param>
        /// <param name="iTimeout">超时(毫秒)</param>
        /// <returns></returns>
        public static int ClientPost_Inf(string pUrl, string pData, string pHeader, int iTimeout, out string pRetData, string pCookie)
        {
            IntPtr hpHandle;
            IntPtr hpGetIp;
            ClientPost_Inf_Utf8 clientPostInfUtf8;
            IntPtr pRetData_c;
            int code;
            lock (_lock)
            {
                // The library is loaded on every call and freed at the end. If GetProcAddress
                // returns zero, GetDelegateForFunctionPointer throws, and Delphi_ClientPost
                // catches that.
                hpHandle = LoadLibrary("clientRequestInf.dll");
                hpGetIp = (IntPtr)GetProcAddress(hpHandle, "ClientPost_Inf");//获得函数原型的入口地址
                clientPostInfUtf8 = (ClientPost_Inf_Utf8)Marshal.GetDelegateForFunctionPointer(hpGetIp, typeof(ClientPost_Inf_Utf8));
                pRetData_c = IntPtr.Zero;
                code = clientPostInfUtf8(Encoding.GetEncoding("GB18030").GetBytes(pUrl).Concat(new byte[] { 0 }).ToArray(), Encoding.GetEncoding("GB18030").GetBytes(pData).Concat(new byte[] { 0 }).ToArray(), Encoding.GetEncoding("GB18030").GetBytes(pHeader).Concat(new byte[] { 0 }).ToArray(), iTimeout, ref pRetData_c, Encoding.GetEncoding("GB18030").GetBytes(pCookie).Concat(new byte[] { 0 }).ToArray());
                // The returned pointer is read as a zero-terminated ANSI string in the system code
                // page. IntPtr.Zero yields null, which Delphi_ClientPost treats as a blank
                // response and retries.
                pRetData = Marshal.PtrToStringAnsi(pRetData_c);
                // The response text is read into a managed string before FreeLibrary runs. The
                // native return code is passed back unchanged.
                FreeLibrary(hpHandle);
                return code;
            }

        }
        private delegate int Delegate_ClientPost_Inf(Byte[] pUrl, Byte[] pData, Byte[] pHeader, Int32 iTimeout, ref IntPtr pRetData, Byte[] pCookie);
        /// <summary>
        /// Same load, call and free pattern as ClientPost_Inf, but it calls the ClientGet_Inf
        /// export, which takes no body argument.
        /// </summary>
        public static int ClientGet_Inf(string pUrl, string pHeader, int iTimeout, string pCookie, out string pRetData)
        {
            IntPtr hpHandle;
            IntPtr hpGetIp;
            Delegate_ClientGet_Inf cgi;
            IntPtr pRetData_c;
            int code;
            lock (_lock)
            {
                hpHandle = LoadLibrary("clientRequestInf.dll");
                hpGetIp = (IntPtr)GetProcAddress(hpHandle, "ClientGet_Inf");//获得函数原型的入口地址
                cgi = (Delegate_ClientGet_Inf)Marshal.GetDelegateForFunctionPointer(hpGetIp, typeof(Delegate_ClientGet_Inf));
                pRetData_c = IntPtr.Zero;

                // Arguments are GB18030 bytes with a trailing zero, in the order of
                // Delegate_ClientGet_Inf: URL, header, timeout, result pointer, cookie.
                code = cgi(Encoding.GetEncoding("GB18030").GetBytes(pUrl).Concat(new Byte[] { 0 }).ToArray(), Encoding.GetEncoding("GB18030").GetBytes(pHeader).Concat(new Byte[] { 0 }).ToArray(), iTimeout, ref pRetData_c, Encoding.GetEncoding("GB18030").GetBytes(pCookie).Concat(new Byte[] { 0 }).ToArray());

                pRetData = Marshal.PtrToStringAnsi(pRetData_c);
                FreeLibrary(hpHandle);
                return code;
            }
        }

        /// <summary>
        /// Identical to ClientGet_Inf except that it resolves the ClientGet_Inf_Ex export, which
        /// shares the same signature.
        /// </summary>
        public static int ClientGet_Inf_Ex(string pUrl, string pHeader, int iTimeout, string pCookie, out string pRetData)
        {
            IntPtr hpHandle;
            IntPtr hpGetIp;
            Delegate_ClientGet_Inf cgi;
            IntPtr pRetData_c;
            int code;
            lock (_lock)
            {
                hpHandle = LoadLibrary("clientRequestInf.dll");
                hpGetIp = (IntPtr)GetProcAddress(hpHandle, "ClientGet_Inf_Ex");//获得函数原型的入口地址
                cgi = (Delegate_ClientGet_Inf)Marshal.GetDelegateForFunctionPointer(hpGetIp, typeof(Delegate_ClientGet_Inf));
                pRetData_c = IntPtr.Zero;

                code = cgi(Encoding.GetEncoding("GB18030").GetBytes(pUrl).Concat(new Byte[] { 0 }).ToArray(), Encoding.GetEncoding("GB18030").GetBytes(pHeader).Concat(new Byte[] { 0 }).ToArray(), iTimeout, ref pRetData_c, Encoding.GetEncoding("GB18030").GetBytes(pCookie).Concat(new Byte[] { 0 }).ToArray());

                pRetData = Marshal.PtrToStringAnsi(pRetData_c);
                FreeLibrary(hpHandle);
                return code;
            }
        }
        ///<summary>
        /// HTTPS post请求
        ///</summary>
        ///<param name="Url"></param>
        ///<returns></returns>
        public static bool Delphi_ClientPost(string Url, string pData, string pHeader, ref string pRetData, string pCookie = "")
        {
            // pRetData is reset first, so a value the caller passed in never survives a call in
            // which no attempt completes.
            pRetData = null;
            IntPtr status = IntPtr.Zero;
            try
            {
                // The native timeout is fixed at 50000 ms; HttpPost's Timeout parameter is not
                // used on this path.
                int iTimeout = 50000;//超时时间
                int code = -1;
                // Up to three attempts with a 500 ms pause after each blank result. The loop stops
                // at the first non-blank response, whatever code came with it, so the returned
                // text and code come from the same attempt. If all three attempts are blank, both
                // come from the third.
                for (int i = 0; i < 3; i++) // 失败重试机制
                {
                    code = ClientPost_Inf(Url, pData, pHeader, iTimeout, out pRetData, pCookie);
                    if (!string.IsNullOrWhiteSpace(pRetData))
                    {
                        break;
                    }

                    LogHelper.WriteLine("失败URL:" + Url + "请求报文：" + pData);
                    LogHelper.WriteLine("失败URL:" + Url + "返回报文：" + pRetData);
                    Thread.Sleep(500);
                }



                // Success is judged only by code 0. A non-blank response with a nonzero code still
                // returns false, though pRetData keeps that response for the caller.
                if (code == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the native call path end up here, such as a missing library or
                // export, or a null argument failing to encode. pRetData then holds whatever the
                // last completed attempt returned, or null.
                LogHelper.WriteLine("URL:" + Url + "的HttpsPost执行异常:" + ex.Message);
                return false;//捕获异常，让其错误向下执行
            }
        }
        /// <summary>
        /// Same retry loop, 50000 ms timeout and code-0 rule as Delphi_ClientPost, but it calls
        /// ClientGet_Inf. On failure it logs only the URL and the blank response.
        /// </summary>
        public static bool Delphi_ClientGet(string Url, string pHeader, ref string pRetData, string pCookie = "")
        {
            pRetData = null;
            IntPtr status = IntPtr.Zero;
            try
            {
                int iTimeout = 50000;//超时时间
                int code = -1;
                for (int i = 0; i < 3; i++) // 失败重试机制
                {
                    code = ClientGet_Inf(Url, pHeader, iTimeout, pCookie, out pRetData);
                    if (!string.IsNullOrWhiteSpace(pRetData))
                    {
                        break;
                    }

                    LogHelper.WriteLine("失败URL:" + Url);
                    LogHelper.WriteLine("失败URL:" + Url + "返回报文：" + pRetData);
                    Thread.Sleep(500);
                }

                if (code == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("URL:" + Url + "的HttpsPost执行异常:" + ex.Message);
                return false;//捕获异常，让其错误向下执行
            }
        }

        /// <summary>
        /// Identical to Delphi_ClientGet, except that every attempt goes through ClientGet_Inf_Ex.
        /// </summary>
        public static bool Delphi_ClientGet_Ex(string Url, string pHeader, ref string pRetData, string pCookie = "")
        {
            pRetData = null;
            IntPtr status = IntPtr.Zero;
            try
            {
                int iTimeout = 50000;//超时时间
                int code = -1;
                for (int i = 0; i < 3; i++) // 失败重试机制
                {
                    code = ClientGet_Inf_Ex(Url, pHeader, iTimeout, pCookie, out pRetData);
                    if (!string.IsNullOrWhiteSpace(pRetData))
                    {
                        break;
                    }

                    LogHelper.WriteLine("失败URL:" + Url);
                    LogHelper.WriteLine("失败URL:" + Url + "返回报文：" + pRetData);
                    Thread.Sleep(500);
                }

                if (code == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("URL:" + Url + "的HttpsPost执行异常:" + ex.Message);
                return false;//捕获异常，让其错误向下执行
            }
        }
    }

}
