/*
 * Performs HTTP calls with libcurl and splits each raw reply into headers, cookies, a status code
 * and a body. Each request builds a new Easy handle whose write callback, OnWriteData, appends
 * everything to the bw stream. set (used by SendRequest and forms) or set_tool (used by http_tool)
 * then separates header text from body bytes. SendRequest and http_tool share a static lock, so
 * transfers using bw and the one-time global init run one at a time. download works on a
 * background task and reports through the public progress and error fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using SeasideResearch.LibCurlNet;

namespace FaPiaoService.PellaTix.CommonBase
{
    /// <summary>
    /// One reply buffer exists per instance, so an instance must not run two transfers at once. A
    /// caller of download polls the public fields for the outcome.
    /// </summary>
    public class CurlHttp
    {
        public CurlHttp()
        {
        }
        /// <summary>
        /// Being static, this is shared by every instance. SendRequest and http_tool line up on it
        /// process-wide, and it also protects the init flag.
        /// </summary>
        public static object lock_CurlHttp = new object();
        /// <summary>
        /// The first locked request sets this after Curl.GlobalInit. download and forms call
        /// GlobalInit again on a not-initialized error and do not update this flag.
        /// </summary>
        static bool init = false;//curl静态全局只要初始化一次既可
        /// <summary>
        /// OnWriteData appends every byte libcurl hands over, including header blocks when
        /// CURLOPT_HEADER is on. Each request installs a new MemoryStream before Perform, so
        /// replies never mix.
        /// </summary>
        System.IO.Stream bw = new System.IO.MemoryStream();
        /// <summary>
        /// A successful download sets this to DownloadPath plus the file name that
        /// HttpBase.UrlFileName left.
        /// </summary>
        public string filepath = "";//下载好的文件路径
        /// <summary>
        /// The value lies between 0 and 1. During a transfer ProgressFunction keeps it under 1, so
        /// exactly 1 signals that download has finished, whether it saved or failed with loaderror
        /// set.
        /// </summary>
        public double downloadprgs = 0;
        /// <summary>
        /// This holds the upload fraction from the progress callback. download also forces it to 1
        /// whenever it fails.
        /// </summary>
        public double uploadprgs = 0;
        /// <summary>
        /// After a failed download this holds a DicCode message, an exception string or a savefile
        /// message. A new download does not clear it first.
        /// </summary>
        public string loaderror = "";

        /*
         * url:请求地址
         * response.Headers,request.Headers内部是小写，得到值返回大小写不一样，注意
         * 获取http内容
         */
        internal bool SendRequest(string url, Boolean post, Dictionary<string, string> listRequestHeader, string postDataStr, ref HttpWebResponseEx responseEX, ref string error, string Encod = "UTF-8", Int32 nTimeout = 120, Boolean AllowAutoRedirect = true, Int32 MaximumAutomaticRedirections = 50)
        {
            // Every exception, including one raised while set parses the reply, is caught here.
            // The method then returns false with the exception text in error.
            try
            {
                // SendRequest and http_tool calls wait here in turn, so OnWriteData never fills bw
                // for two requests at once.
                lock (lock_CurlHttp)
                {
                    // GlobalInit is called only by the first locked request in the process.
                    if (!init)
                    {
                        Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_DEFAULT);
                        init = true;
                    }

                    // The stream is reset before the transfer, so a failed call shows an empty
                    // stream and not an older body. set replaces it again on success.
                    responseEX.stream = new System.IO.MemoryStream();
                    bw = new System.IO.MemoryStream();
                    Easy c = new Easy();
                    // 要调用的函数的正确签名。这个回调只能用于获取header和body
                    Easy.WriteFunction wf = new Easy.WriteFunction(OnWriteData);

                    c.SetOpt(CURLoption.CURLOPT_URL, url);//请求地址
                    c.SetOpt(CURLoption.CURLOPT_POST, post);

                    // The body is attached only for POST. For a GET, postDataStr is ignored.
                    if (post)
                    {
                        c.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postDataStr);
                    }

                    //开启ssl验证
                    c.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, true);
                    // Value 2 has libcurl verify that the certificate name matches the host in
                    // url.
                    c.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);

                    c.SetOpt(CURLoption.CURLOPT_VERBOSE, 1);//调试模式

                    // All output is routed to OnWriteData and lands in bw instead of standard
                    // output.
                    c.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);// 设置处理headers信息函数
                    c.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 1);//不带进度

                    // nTimeout is a limit in seconds on the whole transfer, 120 by default.
                    c.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout);//client read time out

                    // If redirects are followed, MAXREDIRS bounds how many, 50 by default.
                    c.SetOpt(CURLoption.CURLOPT_FOLLOWLOCATION, AllowAutoRedirect);//重定向

                    c.SetOpt(CURLoption.CURLOPT_MAXREDIRS, MaximumAutomaticRedirections);//最大跳转数量

                    // Each pair becomes a raw header line key:value. A null or empty dictionary
                    // keeps libcurl's default headers.
                    if (listRequestHeader != null && listRequestHeader.Count > 0)
                    {
                        Slist l_list = new Slist();
                        foreach (KeyValuePair<string, string> key in listRequestHeader)
                        {
                            l_list.Append(key.Key + ":" + key.Value);
                        }
                        c.SetOpt(CURLoption.CURLOPT_HTTPHEADER, l_list);
                    }

                    // These cookies come from responseEX. Reusing one object carries cookies that
                    // set added from an earlier reply into the next request.
                    string cookie = "";
                    foreach (Cookie c1 in responseEX.Cookies)
                    {
                        cookie = cookie + c1.Name + "=" + c1.Value + ";";
                    }
                    if (cookie != "")
                        c.SetOpt(CURLoption.CURLOPT_COOKIE, cookie);
                    //输出中包含header
                    c.SetOpt(CURLoption.CURLOPT_HEADER, 1);

                    // Perform blocks until the transfer is done. With CURLOPT_HEADER on, bw now
                    // holds the header blocks of every response, including followed redirects, in
                    // front of the body.
                    CURLcode cc = c.Perform();
                    // The handle is freed before parsing because the whole reply already sits in
                    // bw.
                    c.Cleanup();
                    // Parsing happens only for CURLE_OK. A 404 reply still counts as success,
                    // since CURLOPT_FAILONERROR is never set.
                    if (cc == CURLcode.CURLE_OK)
                    {
                        set(url, ref responseEX);
                        error = "";
                        return true;
                    }
                    else
                    {
                        // DicCode turns the result code into a readable message.
                        error = DicCode(cc);
                        return false;
                    }
                }
             
            }
            catch (Exception ex)
            {
                // ex.ToString carries the exception type, message and stack trace.
                error = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// This follows the same steps as SendRequest but fills HttpWebResponse_cul through
        /// set_tool with a status code, a header dictionary, cookies and undecoded body bytes.
        /// listresolves can pin host names to chosen addresses.
        /// </summary>
        internal bool http_tool(string url, Boolean post, Dictionary<string, string> listRequestHeader, string postDataStr, ref HttpWebResponse_cul responseEX, ref string error, Dictionary<string, string> listresolves = null, Int32 nTimeout = 120, Boolean AllowAutoRedirect = true, Int32 MaximumAutomaticRedirections = 50)
        {
            try
            {
                lock (lock_CurlHttp)
                {
                    if (!init)
                    {
                        Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_DEFAULT);
                        init = true;
                    }

                    bw = new System.IO.MemoryStream();
                    Easy c = new Easy();
                    // 要调用的函数的正确签名。这个回调只能用于获取header和body
                    Easy.WriteFunction wf = new Easy.WriteFunction(OnWriteData);
                    c.SetOpt(CURLoption.CURLOPT_URL, url);//请求地址
                    c.SetOpt(CURLoption.CURLOPT_POST, post);

                    // libcurl expects each CURLOPT_RESOLVE entry as host:port:address. A key like
                    // host:443 with an IP address as the value makes that host and port connect to
                    // the given IP without a DNS lookup.
                    if (listresolves != null && listresolves.Count > 0)
                    {
                        Slist l_list = new Slist();
                        foreach (KeyValuePair<string, string> key in listresolves)
                        {
                            l_list.Append(key.Key + ":" + key.Value);
                        }
                        c.SetOpt(CURLoption.CURLOPT_RESOLVE, l_list);
                    }

                    if (post)
                    {
                        c.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postDataStr);
                    }

                    //开启ssl验证
                    c.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, true);
                    c.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);

                    c.SetOpt(CURLoption.CURLOPT_VERBOSE, 1);//调试模式

                    c.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);// 设置处理headers信息函数
                    c.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 1);//不带进度

                    c.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout);//client read time out

                    c.SetOpt(CURLoption.CURLOPT_FOLLOWLOCATION, AllowAutoRedirect);//重定向

                    c.SetOpt(CURLoption.CURLOPT_MAXREDIRS, MaximumAutomaticRedirections);//最大跳转数量

                    if (listRequestHeader != null && listRequestHeader.Count > 0)
                    {
                        Slist l_list = new Slist();
                        foreach (KeyValuePair<string, string> key in listRequestHeader)
                        {
                            // A pair keyed exactly Method, case-sensitive, is kept out of the
                            // header lines.
                            if (key.Key != "Method")
                                l_list.Append(key.Key + ":" + key.Value);
                        }
                        c.SetOpt(CURLoption.CURLOPT_HTTPHEADER, l_list);
                    }

                    // All cookies are joined into one value such as a=1;b=2; and set once. When
                    // there are none, the option is left unset.
                    string cookie = "";
                    foreach (Cookie c1 in responseEX.Cookies)
                    {
                        cookie = cookie + c1.Name + "=" + c1.Value + ";";
                    }
                    if (cookie != "")
                        c.SetOpt(CURLoption.CURLOPT_COOKIE, cookie);

                    c.SetOpt(CURLoption.CURLOPT_HEADER, 1);//输出中包含header

                    CURLcode cc = c.Perform();
                    c.Cleanup();

                    // set_tool is called only on CURLE_OK. On failure responseEX keeps its earlier
                    // contents.
                    if (cc == CURLcode.CURLE_OK)
                    {
                        set_tool(url, ref responseEX);
                        error = "";
                        return true;
                    }
                    else
                    {
                        error = DicCode(cc);
                        return false;
                    }
                }
              
            }
            catch (Exception ex)
            {
                error = ex.ToString();
                return false;
            }
        }
        /*
         * url:请求地址postDataStr:传递数据，CookieCollection:cookies，DownloadPath：下载目录，filename：文件名可以空默认
         * 文件下载
         */
        internal bool download(string url, Boolean post, Dictionary<string, string> listRequestHeader, string postDataStr, CookieCollection Cookies, string DownloadPath, string filename = "", int nTimeout = 86400
            )
        {
            // The transfer runs on a thread-pool task, and the method returns before any data
            // arrives. The caller polls downloadprgs until it reaches 1, then reads loaderror and
            // filepath.
            downloadprgs = 0;
            Task.Factory.StartNew(() =>
            {
                // This counts attempts that failed with a not-initialized error. With the check in
                // the catch, at most three attempts are made.
                int downcount = 0;
                while (true)
                {
                    try
                    {
                        // Every attempt starts with a fresh buffer, so a retry never appends to a
                        // failed attempt's bytes.
                        bw = new System.IO.MemoryStream();
                        Easy c = new Easy();
                        // 要调用的函数的正确签名。这个回调只能用于获取header和body
                        Easy.WriteFunction wf = new Easy.WriteFunction(OnWriteData);
                        // 进度回调
                        Easy.ProgressFunction pf = new Easy.ProgressFunction(ProgressFunction);
                        c.SetOpt(CURLoption.CURLOPT_URL, url);//请求地址
                        c.SetOpt(CURLoption.CURLOPT_POST, post);
                        if (post)
                        {
                            c.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postDataStr);
                        }
                        if (listRequestHeader != null && listRequestHeader.Count > 0)
                        {
                            Slist l_list = new Slist();
                            foreach (KeyValuePair<string, string> key in listRequestHeader)
                            {
                                l_list.Append(key.Key + ":" + key.Value);
                            }
                            c.SetOpt(CURLoption.CURLOPT_HTTPHEADER, l_list);
                        }
                        //开启ssl验证
                        c.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, true);
                        c.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);

                        // CURLOPT_HEADER is not set here, so bw gets only the body and can be
                        // saved to disk directly.
                        c.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);// 设置处理headers信息函数

                        // The default of 86400 seconds allows one day for the whole transfer.
                        c.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout);//client read time out

                        // A null collection becomes an empty one, so the loop below runs over
                        // nothing instead of throwing.
                        if (Cookies == null) Cookies = new CookieCollection();
                        string cookie = "";
                        foreach (Cookie c1 in Cookies)
                        {
                            cookie = cookie + c1.Name + "=" + c1.Value + ";";
                        }
                        if (cookie != "")
                            c.SetOpt(CURLoption.CURLOPT_COOKIE, cookie);
                        //重定向
                        c.SetOpt(CURLoption.CURLOPT_MAXREDIRS, 5);
                        // Redirects are always followed here, up to five, regardless of the limits
                        // in the other request methods.
                        c.SetOpt(CURLoption.CURLOPT_FOLLOWLOCATION, 1);
                        //带进度
                        c.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 0);
                        // Enabling progress makes libcurl call ProgressFunction during the
                        // transfer, and it updates this instance's downloadprgs and uploadprgs.
                        c.SetOpt(CURLoption.CURLOPT_PROGRESSFUNCTION, pf);

                        CURLcode cc;

                        cc = c.Perform();
                        c.Cleanup();

                        if (cc == CURLcode.CURLE_OK)
                        {
                            // savefile reads from the current position, and OnWriteData left the
                            // stream at its end, so it is rewound first.
                            bw.Position = 0;
                            String path2;
                            // filename is passed by ref, so the saved name is whatever
                            // HttpBase.UrlFileName leaves in it.
                            HttpBase.UrlFileName(url, ref filename, out path2);
                            if (!savefile(DownloadPath, filename, this.bw, ref loaderror))
                            {
                                if (string.IsNullOrEmpty(loaderror))
                                    loaderror = "保存文件失败";
                            }
                            else
                                filepath = DownloadPath + "\\" + filename;
                            // Exactly 1 is written only after saving, which ProgressFunction never
                            // does. 1 therefore means the file step is over.
                            this.downloadprgs = 1;
                        }
                        else
                        {
                            // On failure both fractions jump to 1 so a polling caller stops
                            // waiting, and loaderror reports the failure.
                            loaderror = DicCode(cc);
                            downloadprgs = 1;
                            uploadprgs = 1;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Only a not-initialized error triggers GlobalInit and a retry: downcount
                        // goes to 1, then 2, each time with continue, and the third failure falls
                        // through. Any other exception stops after one attempt.
                        if (ex.ToString().Contains("cURL not initialized"))
                        {
                            Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_DEFAULT);
                            downcount++;
                            if (downcount < 3)
                                continue;
                        }
                        loaderror = ex.ToString();
                        downloadprgs = 1;
                        uploadprgs = 1;
                    }
                    // Every path that does not continue leaves the loop here.
                    break;
                }
            });
            // True means only that the background task has started.
            return true;
        }


        /*
        * url:请求地址,files :一组文件的路径，form:表单的键值对，正确的格式应该如此：
        *<form method="post" enctype="multipart/form-data">
        *<input name="file" type="file" />
        *<input type="submit" />
        *</form>
        * response.Headers,request.Headers内部是小写，得到值返回大小写不一样，注意
        *  使用表单提交，文件上传
        */
        internal bool forms(string url, Boolean post, Dictionary<string, string> listRequestHeader, ref HttpWebResponseEx responseEX, ref string error, Dictionary<string, string> forms, Dictionary<string, string> files, string Encod = "UTF-8", Int32 nTimeout = 300)
        {
            // This counts not-initialized retries, with the same limit of three attempts as
            // download.
            int loop_count = 0;
            while (true)
            {
                try
                {
                    // The stream is reset first, so a failed call never shows an earlier reply's
                    // body.
                    responseEX.stream = new System.IO.MemoryStream();
                    bw = new System.IO.MemoryStream();
                    Easy c = new Easy();
                    // This holds the form parts. It must live until Perform and Cleanup finish,
                    // which is why Free is called only after both.
                    MultiPartForm mpf = new MultiPartForm();//记录其提交部分

                    // 要调用的函数的正确签名。这个回调只能用于获取header和body
                    Easy.WriteFunction wf = new Easy.WriteFunction(OnWriteData);
                    c.SetOpt(CURLoption.CURLOPT_URL, url);//请求地址
                    c.SetOpt(CURLoption.CURLOPT_POST, post);

                    //开启ssl验证
                    c.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, true);
                    c.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);

                    c.SetOpt(CURLoption.CURLOPT_VERBOSE, true);//调试模式

                    c.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);// 设置处理headers信息函数

                    c.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout);//client read time out

                    if (listRequestHeader != null && listRequestHeader.Count > 0)
                    {
                        Slist l_list = new Slist();
                        foreach (KeyValuePair<string, string> key in listRequestHeader)
                        {
                            l_list.Append(key.Key + ":" + key.Value);
                        }
                        c.SetOpt(CURLoption.CURLOPT_HTTPHEADER, l_list);
                    }
                    string cookie = "";
                    foreach (Cookie c1 in responseEX.Cookies)
                    {
                        cookie = cookie + c1.Name + "=" + c1.Value + ";";
                    }
                    if (cookie != "")
                        c.SetOpt(CURLoption.CURLOPT_COOKIE, cookie);

                    //输出中包含header
                    c.SetOpt(CURLoption.CURLOPT_HEADER, 1);

                    //form表单
                    if (forms != null)
                    {
                        foreach (KeyValuePair<string, string> key in forms)
                        {
                            // COPYNAME and COPYCONTENTS make libcurl copy the strings, so the
                            // dictionary entries need not outlive the call.
                            mpf.AddSection(
                               CURLformoption.CURLFORM_COPYNAME, key.Key,//表单键名
                               CURLformoption.CURLFORM_COPYCONTENTS, key.Value,//表单键值
                               CURLformoption.CURLFORM_END
                               );
                        }
                    }
                    //file文件
                    if (files != null)
                    {
                        foreach (KeyValuePair<string, string> key in files)
                        {
                            // Each files value must be path;mime. For example,
                            // D:\out\a.xml;text/xml gives the upload name a.xml, the file
                            // D:\out\a.xml and the type text/xml. A value with no ; throws on
                            // index 1, and the catch turns that into an error.
                            string filename = System.IO.Path.GetFileName(key.Value.Split(';')[0]);
                            mpf.AddSection(
                               CURLformoption.CURLFORM_COPYNAME, key.Key,//form表单满的键名
                               CURLformoption.CURLFORM_FILENAME, filename,
                               CURLformoption.CURLFORM_FILE, key.Value.Split(';')[0],
                               CURLformoption.CURLFORM_CONTENTTYPE, key.Value.Split(';')[1],//MIME类型
                               CURLformoption.CURLFORM_END
                               );
                        }
                    }
                    // CURLOPT_HTTPPOST sends the collected parts as a multipart/form-data body.
                    c.SetOpt(CURLoption.CURLOPT_HTTPPOST, mpf);
                    //正式提交表单
                    CURLcode cc = c.Perform();
                    c.Cleanup();
                    mpf.Free();
                    // On success the reply is parsed with set, as in SendRequest, so
                    // responseEX.body holds the decoded text.
                    if (cc == CURLcode.CURLE_OK)
                    {
                        set(url, ref responseEX);
                        error = "";
                        return true;
                    }
                    else
                    {
                        error = DicCode(cc);
                        return false;
                    }


                }
                catch (Exception ex)
                {
                    // If curl reports that it is not initialized, GlobalInit runs and the whole
                    // request is rebuilt: loop_count 1 and 2 continue, and 3 returns false with
                    // the exception text.
                    if (ex.ToString().Contains("cURL not initialized"))
                    {
                        Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_DEFAULT);
                        loop_count++;
                        if (loop_count < 3)
                            continue;
                    }
                    error = ex.ToString();
                    return false;
                }
            }
        }


        //写入回调：header和body都写入bw
        int OnWriteData(byte[] buf, int size, int nmemb, object extraData)
        {
            // Returning size * nmemb tells libcurl the whole chunk was consumed. A smaller number
            // would make it stop the transfer with a write error.
            bw.Write(buf, 0, buf.Count());
            return size * nmemb;
        }
        void set(string url, ref HttpWebResponseEx response)
        {
            // OnWriteData leaves the position at the end, so the stream is rewound before reading.
            bw.Seek(0, SeekOrigin.Begin);
            // The buffer is read as UTF-8 only to locate the headers. The body is taken again as
            // raw bytes, so its own encoding is not affected.
            StreamReader reader = new StreamReader(bw, Encoding.UTF8);
            string html = reader.ReadToEnd();

            // The result has lowercase names, each with the last value seen. set-cookie is
            // skipped there and handled by the regex below.
            Dictionary<string, string> headers = getHeader(html);

            // The values are kept under the keys ContentType and ContentEncoding and read back
            // under those keys for decoding. A missing header gives an empty string.
            response.Headers.Set("ContentType", getHeader(headers, "content-type"));
            response.Headers.Set("ContentEncoding", getHeader(headers, "content-encoding"));

            //构造Cookies
            string domain = Regex.Split(url, "://", RegexOptions.IgnoreCase)[1].Split('/')[0];
            //重定向uri
            if (!string.IsNullOrEmpty(getHeader(headers, "location")))
            {
                // A response_type header, if present, is appended to Location. With only Location
                // present, the URI is Location itself, resolved against url when relative.
                response.ResponseUri = new System.Uri(new System.Uri(url), getHeader(headers, "location") + getHeader(headers, "response_type"));
            }

            // Each match becomes a Cookie whose domain is the host part of url, the text between
            // :// and the next /. A url without :// throws inside the caller's try. The value
            // needs at least two characters starting with a word character, and the path must end
            // with ;. For example, Set-Cookie: tk=x9; path=/app; yields tk, x9 and /app.
            string pattern = @"SET-COOKIE:\s*(?<name>\w+)=(?<value>\w+\S+);.*path=(?<path>.+);";
            MatchCollection matches = Regex.Matches(html, pattern, RegexOptions.IgnoreCase);

            for (int i = matches.Count - 1; i >= 0; i--)
            {
                Match match = matches[i];

                Cookie cookie = new Cookie(match.Groups["name"].ToString(), match.Groups["value"].ToString(), match.Groups["path"].ToString(), domain);
                response.Cookies.Add(cookie);
            }
            // Each response leaves a header block in the buffer, for example a 301 block, a 200
            // block, then the body. Blocks are kept while they start with HTTP/, and the first one
            // that does not marks the start of the body.
            string[] headerList = Regex.Split(html, "\r\n\r\n", RegexOptions.IgnoreCase);
            string headerStr = "";
            foreach (string header in headerList)
            {
                if (header.ToUpper().StartsWith("HTTP/"))
                    headerStr += header + "\r\n\r\n";
                else
                    break;
            }

            // The header text is encoded again as UTF-8 to count its bytes, and that many bytes
            // are dropped from the front of the raw buffer. With 300 header bytes out of 2000,
            // 1700 body bytes remain. The count agrees with the raw bytes when the headers are
            // plain ASCII.
            byte[] headerBytes = Encoding.UTF8.GetBytes(headerStr);
            byte[] buf = GetResponseBytes(bw);
            byte[] bodyBytes = buf.Skip(headerBytes.Length).ToArray();

            // The body stream is at 0 for decoding and is rewound afterwards. response.stream
            // still yields the raw, possibly compressed bytes, while response.body holds the
            // decoded text.
            response.stream = new MemoryStream(bodyBytes);
            response.stream.Seek(0, SeekOrigin.Begin);
            response.body = GetResponseString(response.stream, response.Headers.Get("ContentEncoding"), response.Headers.Get("ContentType"));
            response.stream.Seek(0, SeekOrigin.Begin);
        }
        void set_tool(string url, ref HttpWebResponse_cul response)
        {
            // OnWriteData left the position at the end, so the stream is rewound.
            bw.Seek(0, SeekOrigin.Begin);
            StreamReader reader = new StreamReader(bw, Encoding.UTF8);
            string html = reader.ReadToEnd();

            // The status code, cookies and header dictionary come only from the first header
            // block.
            response.Headers = getHeader(html, ref response.Cookies, ref response.StatusCode);

            string[] headerList = Regex.Split(html, "\r\n\r\n", RegexOptions.IgnoreCase);
            string headerStr = "";
            foreach (string header in headerList)
            {
                if (header.ToUpper().StartsWith("HTTP/"))
                    headerStr += header + "\r\n\r\n";
                else
                    break;
            }

            byte[] headerBytes = Encoding.UTF8.GetBytes(headerStr);
            byte[] buf = GetResponseBytes(bw);
            // bytes_yuanshi holds the body as received, with no gzip unpacking and no charset
            // applied.
            response.bytes_yuanshi = buf.Skip(headerBytes.Length).ToArray();
        }

        /// <summary>
        /// Keys must match exactly, so callers use the lowercase names that getHeader(string)
        /// produces. An absent key returns an empty string, never null.
        /// </summary>
        static string getHeader(Dictionary<string, string> Headers, string name)
        {
            if (Headers.Keys.Contains(name))
                return Headers.First(t => t.Key == name).Value;
            else
                return "";
        }
        /// <summary>
        /// This merges every header block that starts with HTTP/ into one dictionary and stops at
        /// the body. Trace: for HTTP/1.1 301 Moved, Location: /b, an empty line, HTTP/1.1 200 OK,
        /// Content-Length: 5, an empty line, then hello, each empty line sets first. The next HTTP/
        /// line lets parsing continue, and hello breaks the loop.
        /// </summary>
        static Dictionary<string, string> getHeader(string content)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            string[] headerList = Regex.Split(content, "\r\n", RegexOptions.IgnoreCase);
            string key_ = "";
            string value_ = "";
            // first is true right after an empty line, when a header block has just ended.
            bool first = false;
            //遍历所有header
            foreach (string header in headerList)
            {
                if (first)//寻找第一个空行，后提取header，第一个header是状态http
                {
                    if (header.ToUpper().StartsWith("HTTP/"))
                    {
                        first = false;
                    }
                    else
                    {
                        break;
                    }
                }
                if (string.IsNullOrEmpty(header))
                {
                    first = true;
                }
                // The split is on a colon and a space, and a two-part line begins a new header.
                // The previous pending header is stored only then, unless it is set-cookie,
                // so the latest value of a repeated name wins. The final
                // pending header is stored after the loop.
                string[] item = Regex.Split(header, ": ", RegexOptions.IgnoreCase);
                if (item.Count() == 2)//header key value
                {
                    if (!string.IsNullOrEmpty(key_) && key_ != "set-cookie")//保存
                    {
                        headers[key_] = value_;
                    }
                    key_ = item[0].ToLower();
                    value_ = item[1].Trim(); ;
                }
                else if (item.Count() == 1 && !item[0].ToUpper().StartsWith("HTTP/"))//多行，且非第一个
                {
                    // A one-part line that is not a status line is appended to the pending value
                    // as a folded continuation, with no separator. Empty lines also arrive here
                    // and add nothing.
                    value_ += item[0].Trim();
                }
            }
            //保存最后一个header
            if (!string.IsNullOrEmpty(key_) && key_ != "set-cookie")
                headers[key_] = value_;
            return headers;
        }

        /// <summary>
        /// This parses only the first header block and stops at the first empty line. Other lines
        /// are split at their first colon: set-cookie lines go to Cookies, and the rest go into the
        /// dictionary. Names keep their original case, and a repeated name holds its last value.
        /// </summary>
        static Dictionary<string, string> getHeader(string content, ref CookieCollection Cookies, ref string StatusCode)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            string[] headerList = Regex.Split(content, "\r\n", RegexOptions.IgnoreCase);
            string key_ = "";
            string value_ = "";
            for (int loop1 = 0; loop1 < headerList.Length; loop1++)
            {
                //正文内容，结束
                if (string.IsNullOrEmpty(headerList[loop1]))
                {
                    break;
                }
                //是http开头的状态码内容
                if (loop1 == 0 && headerList[loop1].ToUpper().StartsWith("HTTP"))
                {
                    // StatusCode is the second space-separated token of the first line, so
                    // HTTP/1.1 302 Found gives 302. A line with no space leaves StatusCode
                    // unchanged.
                    string[] strArrayStatusCode = headerList[loop1].Split(' ');
                    if (strArrayStatusCode.Length > 1)
                        StatusCode = strArrayStatusCode[1];  // httpCode

                }
                else
                {
                    var position = headerList[loop1].IndexOf(':');
                    if (position == -1)//无法找到key：value
                        continue;
                    key_ = headerList[loop1].Substring(0, position).Trim();//key
                    value_ = headerList[loop1].Substring(position + 1, headerList[loop1].Length - position - 1).Trim();//value

                    if (string.IsNullOrEmpty(key_))//没有header key值
                        continue;
                    // set-cookie is matched in any case. For example, tk=x9; Domain=.host; Path=/;
                    // HttpOnly sets Name tk, Value x9, Domain .host, Path / and HttpOnly.
                    // Attributes like Expires are dropped. If the first segment has no =, parsing
                    // stops and no cookie is added.
                    if (key_.ToLower() == "set-cookie")//cookie
                    {
                        Cookie cookieStrings = new Cookie();
                        string[] cookieValues = value_.Trim().Split(';');//cookie,domain，path，Secure
                        for (int loop2 = 0; loop2 < cookieValues.Length; loop2++)
                        {
                            if (loop2 == 0)
                            {
                                if (cookieValues[loop2].Contains("=") == false)//没有cookie的key index值
                                    break;
                                var position_a = cookieValues[loop2].IndexOf('=');//cookie的key index
                                cookieStrings.Name = cookieValues[loop2].Substring(0, position_a).Trim();//cookie的key
                                cookieStrings.Value = cookieValues[loop2].Substring(position_a + 1,
                                    cookieValues[loop2].Length - position_a - 1).Trim();//cookie的value
                            }
                            //不是cookie的key、value,是cookie域等其他东西
                            else
                            {
                                var key_2 = "";
                                var value_2 = "";
                                if (cookieValues[loop2].Contains("=") == true)//是形如key=value的数组值
                                {
                                    var position1 = cookieValues[loop2].IndexOf('=');
                                    key_2 = cookieValues[loop2].Substring(0, position1);
                                    value_2 = cookieValues[loop2].Substring(position1 + 1,
                                        cookieValues[loop2].Length - position1 - 1);
                                }
                                else//ACP
                                {
                                    key_2 = cookieValues[loop2];
                                }
                                key_2 = key_2.Trim();
                                value_2 = value_2.Trim();
                                switch (key_2.ToLower())
                                {
                                    case "domain":
                                        cookieStrings.Domain = value_2;
                                        break;
                                    case "path":
                                        cookieStrings.Path = value_2;
                                        break;
                                    case "secure":
                                        cookieStrings.Secure = true;
                                        break;
                                    case "httponly":
                                        cookieStrings.HttpOnly = true;
                                        break;
                                }
                            }
                        }
                        //添加到cookie中
                        if (!string.IsNullOrEmpty(cookieStrings.Name))
                            Cookies.Add(cookieStrings);
                    }
                    else
                    {
                        // A repeated name overwrites the earlier value, as getHeader(string)
                        // does.
                        if (!headers.Keys.Contains(key_))
                            headers.Add(key_, value_);
                        else
                            headers[key_] = value_;
                    }
                }

            }
            return headers;
        }
        //进度
        int ProgressFunction(object extraData, double dlTotal, double dlNow, double ulTotal, double ulNow)
        {
            // A fraction is updated only when its total is non-zero. libcurl sends 0 totals before
            // the size is known, and dividing by 0 would give NaN or infinity.
            if (dlTotal != 0) downloadprgs = dlNow / dlTotal;
            if (ulTotal != 0) uploadprgs = ulNow / ulTotal;
            // Completion is held at 0.9999999 so that 1 is left for download to set after saving.
            // For example, 2048 of 2048 reads 0.9999999 until download sets 1.
            if (downloadprgs == 1) downloadprgs = 0.9999999;
            // Returning 0 lets the transfer continue; any other value makes libcurl abort it.
            return 0;
        }
        //保存文件
        static bool savefile(string folderPath, string fileName, Stream stream, ref string error)
        {
            // This reads stream.Length bytes from the current position, so callers rewind first,
            // and the stream is rewound again afterwards.
            byte[] b = new byte[stream.Length];
            stream.Read(b, 0, b.Length);
            stream.Seek(0, SeekOrigin.Begin);

            try
            {
                // An empty folder path returns false and leaves error unchanged.
                if (string.IsNullOrEmpty(folderPath))
                {
                    return false;
                }
                if (System.IO.Directory.Exists(folderPath))
                {

                }
                else
                {
                    try
                    {
                        // CreateDirectory also creates any missing parent folders.
                        System.IO.DirectoryInfo folder = System.IO.Directory.CreateDirectory(folderPath);//文件夹不存在  创建目录
                        if (folder == null)
                            return false;
                    }
                    catch (Exception)
                    {
                        error = "创建文件夹失败";
                        return false;
                    }
                }

            }
            catch (Exception)
            {
                error = "生成文件信息对象失败";
                return false;
            }
            try
            {
                // FileMode.Create replaces any existing file with the same name.
                using (FileStream fs = new FileStream(folderPath + "//" + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    fs.Write(b, 0, b.Length);
                }
                return true;
            }
            catch (Exception)
            {
                error = "写入文件出错";
                return false;
            }
        }

        //错误信息
        static string DicCode(CURLcode code)
        {
            // This maps a CURLcode to a fixed Chinese message. Codes not listed fall to the
            // default unknown-error text.
            switch (code)
            {
                case CURLcode.CURLE_OK:
                    return "一切都很好。照常进行。";
                case CURLcode.CURLE_UNSUPPORTED_PROTOCOL:
                    return "您传递给 libcurl 的 URL 使用了此 libcurl 不支持的协议。支持可能是您没有使用的编译时选项，它可能是拼写错误的协议字符串或只是没有代码的协议 libcurl。";
                case CURLcode.CURLE_FAILED_INIT:
                    return "非常早的初始化代码失败。这很可能是内部错误或问题，或者是资源问题，在初始化时无法完成某些基本操作。";
                case CURLcode.CURLE_URL_MALFORMAT:
                    return "URL 的格式不正确。";
                case CURLcode.CURLE_COULDNT_RESOLVE_PROXY:
                    return "无法解析代理。无法解析给定的代理主机。";
                case CURLcode.CURLE_COULDNT_RESOLVE_HOST:
                    return "无法解析主机。给定的远程主机未解析。";
                case CURLcode.CURLE_COULDNT_CONNECT:
                    return "无法连接到主机或代理。";
                case CURLcode.CURLE_FTP_WEIRD_PASS_REPLY:
                    return "在将 FTP 密码发送到服务器后，libcurl 期望得到正确的答复。此错误代码表示返回了意外代码。";
                case CURLcode.CURLE_FTP_WEIRD_PASV_REPLY:
                    return "libcurl 未能从服务器获得合理的结果作为对 PASV 或 EPSV 命令的响应。服务器有问题。";
                case CURLcode.CURLE_FTP_WEIRD_227_FORMAT:
                    return "FTP 服务器返回 227 行作为对 PASV 命令的响应。如果 libcurl 无法解析该行，则返回此返回代码。";
                case CURLcode.CURLE_FTP_CANT_GET_HOST:
                    return "查找用于新连接的主机的内部故障。";
                case CURLcode.CURLE_PARTIAL_FILE:
                    return "文件传输比预期短或大。当服务器首先报告预期的传输大小，然后传送与先前给定大小不匹配的数据时，就会发生这种情况。";
                case CURLcode.CURLE_FTP_COULDNT_RETR_FILE:
                    return "这要么是对“RETR”命令的奇怪回复，要么是零字节传输完成。";
                case CURLcode.CURLE_HTTP_RETURNED_ERROR:
                    return "如果CURLOPT_FAILONERROR设置为 TRUE 并且 HTTP 服务器返回的错误代码 >= 400，则返回此值。";
                case CURLcode.CURLE_WRITE_ERROR:
                    return "将接收到的数据写入本地文件时发生错误，或从写入回调向 libcurl 返回错误。";
                case CURLcode.CURLE_READ_ERROR:
                    return "读取本地文件时出现问题或读取回调返回错误。";
                case CURLcode.CURLE_OUT_OF_MEMORY:
                    return "内存分配请求失败。这是严重的坏事，如果发生这种情况，事情就会严重恶化。";
                case CURLcode.CURLE_FTP_PORT_FAILED:
                    return "FTP PORT 命令返回错误。这主要发生在您没有指定足够好的地址供 libcurl 使用时。请参阅CURLOPT_FTPPORT。";
                case CURLcode.CURLE_FTP_COULDNT_USE_REST:
                    return "FTP REST 命令返回错误。如果服务器是健全的，这应该永远不会发生。";
                case CURLcode.CURLE_HTTP_POST_ERROR:
                    return "这是一个奇怪的错误，主要是由于内部混乱而发生的。";
                case CURLcode.CURLE_SSL_CONNECT_ERROR:
                    return "SSL/TLS 握手中某处出现问题。您确实需要错误缓冲区并在那里阅读消息，因为它可以稍微更准确地指出问题。可以是证书（文件格式、路径、权限）、密码等。";
                case CURLcode.CURLE_BAD_DOWNLOAD_RESUME:
                    return "无法恢复下载，因为指定的偏移量超出了文件边界。";
                case CURLcode.CURLE_FILE_COULDNT_READ_FILE:
                    return "无法打开带有 FILE:// 的文件。很可能是因为文件路径无法识别现有文件。";
                case CURLcode.CURLE_LDAP_CANNOT_BIND:
                    return "LDAP 无法绑定。LDAP 绑定操作失败。";
                case CURLcode.CURLE_LDAP_SEARCH_FAILED:
                    return "LDAP 搜索失败。";
                case CURLcode.CURLE_FUNCTION_NOT_FOUND:
                    return "未找到函数。找不到所需的 zlib 函数。";
                case CURLcode.CURLE_ABORTED_BY_CALLBACK:
                    return "被回调中止。回调将“中止”返回给 libcurl。";
                case CURLcode.CURLE_BAD_FUNCTION_ARGUMENT:
                    return "调用了一个带有错误参数的函数。";
                case CURLcode.CURLE_INTERFACE_FAILED:
                    return "接口错误。无法使用指定的传出接口。使用CURLOPT_INTERFACE 设置用于传出连接的源 IP 地址的接口。";
                case CURLcode.CURLE_TOO_MANY_REDIRECTS:
                    return "重定向过多。跟随重定向时，libcurl 达到最大数量。使用CURLOPT_MAXREDIRS设置您的限制。";
                case CURLcode.CURLE_GOT_NOTHING:
                    return "服务器没有返回任何内容，在这种情况下，什么都没有被认为是错误的。";
                case CURLcode.CURLE_SSL_ENGINE_NOTFOUND:
                    return "未找到指定的加密引擎。";
                case CURLcode.CURLE_SSL_ENGINE_SETFAILED:
                    return "无法将选定的 SSL 加密引擎设置为默认值！";
                case CURLcode.CURLE_SEND_ERROR:
                    return "发送网络数据失败。";
                case CURLcode.CURLE_RECV_ERROR:
                    return "接收网络数据失败。";
                case CURLcode.CURLE_SSL_CERTPROBLEM:
                    return "本地客户端证书问题。";
                case CURLcode.CURLE_SSL_CIPHER:
                    return "无法使用指定的密码。";
                case CURLcode.CURLE_BAD_CONTENT_ENCODING:
                    return "无法识别的传输编码。";
                case CURLcode.CURLE_LDAP_INVALID_URL:
                    return "无效的 LDAP URL。";
                case CURLcode.CURLE_FILESIZE_EXCEEDED:
                    return "超出了最大文件大小。";
                default:
                    return "未知错误";
            }
        }
        //从流中获取字节数组
        static byte[] GetResponseBytes(Stream strem)
        {
            //重点：指针回到开始位置
            strem.Seek(0, SeekOrigin.Begin);
            // The method seeks to 0, then reads 4096-byte chunks until Read returns 0, so it
            // returns the whole stream whatever the earlier position. A 5000-byte stream comes in
            // as 4096 and then 904 bytes.
            var buffer = new List<byte>();   // 不确定reader的长度，use as output
            while (true)
            {
                int read_length = 1024 * 4;
                byte[] byte_ = new byte[read_length];    // temp reader
                var length = strem.Read(byte_, 0, read_length);
                if (length <= 0)
                {
                    break;
                }
                buffer.AddRange(byte_.Take(length));
            }
            return buffer.ToArray();
        }
        //从hppres_track获取html字符串,注意解码问题：根据Contentencoding和ContentType0
        public static string GetResponseString(Stream strem, string Contentencoding, string ContentType)
        {
            // UTF-8 is used unless Content-Type yields a charset. That charset, cut at ; when a
            // second part exists, is passed to Encoding.GetEncoding, which throws for an unknown
            // name.
            string encoding = "UTF-8";
            //判断使用什么编码格式
            if (!string.IsNullOrWhiteSpace(ContentType))//有编码标志
            {
                string charset = ContentType.Substring("charset=", "", 0);
                if (!string.IsNullOrWhiteSpace(charset))//有编码标志
                {
                    string charset1 = charset.Substring("", ";", 0);
                    if (!string.IsNullOrWhiteSpace(charset1))
                    {
                        charset = charset1;
                    }
                    encoding = charset;
                }
            }
            //解码主体
            var buf = GetResponseBytes_(GetResponseStream_contain_GZIP(Contentencoding, strem));
            // Reading starts at the stream's current position, through a GZipStream when
            // Content-Encoding is gzip, so the charset is applied to unpacked bytes.
            return Encoding.GetEncoding(encoding).GetString(buf);
        }
        //从流中获取字节数组
        public static byte[] GetResponse_bytes(Stream strem, string Contentencoding, string ContentType)
        {
            // The steps match GetResponseString up to the unpacked bytes, which are returned
            // without applying the charset worked out here.
            string encoding = "UTF-8";
            //判断使用什么编码格式
            if (!string.IsNullOrWhiteSpace(ContentType))//有编码标志
            {
                string charset = ContentType.Substring("charset=", "", 0);
                if (!string.IsNullOrWhiteSpace(charset))//有编码标志
                {
                    string charset1 = charset.Substring("", ";", 0);
                    if (!string.IsNullOrWhiteSpace(charset1))
                    {
                        charset = charset1;
                    }
                    encoding = charset;
                }
            }
            //解码主体
            return GetResponseBytes_(GetResponseStream_contain_GZIP(Contentencoding, strem));
        }
        //从流中获取字节数组
        static byte[] GetResponseBytes_(Stream strem)
        {
            // Unlike GetResponseBytes, this does not seek first, because a GZipStream cannot seek.
            // The caller positions the stream underneath.
            var buffer = new List<byte>();   // 不确定reader的长度，use as output
            while (true)
            {
                int read_length = 1024 * 4;
                byte[] byte_ = new byte[read_length];    // temp reader
                var length = strem.Read(byte_, 0, read_length);
                if (length <= 0)
                {
                    break;
                }
                buffer.AddRange(byte_.Take(length));
            }
            return buffer.ToArray();
        }
        //判断gzip解压
        public static Stream GetResponseStream_contain_GZIP(string ContentEncoding, Stream retStream)  // 对获取的数据流进行解码
        {
            // Only an exact gzip, in any case, turns on decompression. deflate, or a list such as
            // gzip, br, passes through as is. The GZipStream wraps the given stream, so reading it
            // consumes the caller's stream.
            return ContentEncoding != null && ContentEncoding.ToLower() == "gzip" ? new System.IO.Compression.GZipStream(retStream, System.IO.Compression.CompressionMode.Decompress) : retStream;
        }
    }
}
