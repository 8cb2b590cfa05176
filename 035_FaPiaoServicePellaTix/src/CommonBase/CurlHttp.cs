/*
 * Sends HTTP requests through libcurl and turns each raw reply into headers, cookies, a status
 * code and a body. Every request builds a fresh Easy handle and points its write callback at
 * OnWriteData, which collects all output in the shared bw stream. SendRequest and forms then call
 * set, and http_tool calls set_tool; both split that buffer into header text and body bytes.
 * SendRequest and http_tool hold a static lock, so one transfer at a time uses bw and the one-time
 * global init. download runs on a background task and reports through the public progress and
 * error fields.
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
    /// Each instance has a single reply buffer, so one instance must not run two transfers at once.
    /// A caller of download polls the public fields below for the result.
    /// </summary>
    public class CurlHttp
    {
        public CurlHttp()
        {
        }
        /// <summary>
        /// This is static, so every instance shares it. SendRequest and http_tool take turns on it
        /// across the whole process, and it also guards the init flag below.
        /// </summary>
        public static object lock_CurlHttp = new object();
        /// <summary>
        /// This is set after the first Curl.GlobalInit under the lock. download and forms call
        /// GlobalInit again when they catch a not-initialized error, and they leave this flag as it
        /// is.
        /// </summary>
        static bool init = false;//curl静态全局只要初始化一次既可
        /// <summary>
        /// OnWriteData writes every byte libcurl delivers into this stream, including header blocks
        /// when CURLOPT_HEADER is on. Each request swaps in a new MemoryStream before Perform, so
        /// replies never mix.
        /// </summary>
        System.IO.Stream bw = new System.IO.MemoryStream();
        /// <summary>
        /// Only a successful download sets this, to DownloadPath plus the file name left by
        /// HttpBase.UrlFileName.
        /// </summary>
        public string filepath = "";//下载好的文件路径
        /// <summary>
        /// The value runs from 0 to 1. ProgressFunction keeps it below 1 during a transfer, so
        /// exactly 1 means download is finished, either saved or failed with loaderror set.
        /// </summary>
        public double downloadprgs = 0;
        /// <summary>
        /// This is the upload fraction from the progress callback. download also forces it to 1 on
        /// any failure.
        /// </summary>
        public double uploadprgs = 0;
        /// <summary>
        /// After a failed download this holds a DicCode message, an exception string or a savefile
        /// message. It is not cleared at the start of a new download.
        /// </summary>
        public string loaderror = "";

        /*
         * url:请求地址
         * response.Headers,request.Headers内部是小写，得到值返回大小写不一样，注意
         * 获取http内容
         */
        internal bool SendRequest(string url, Boolean post, Dictionary<string, string> listRequestHeader, string postDataStr, ref HttpWebResponseEx responseEX, ref string error, string Encod = "UTF-8", Int32 nTimeout = 120, Boolean AllowAutoRedirect = true, Int32 MaximumAutomaticRedirections = 50)
        {
            // Any exception, including one thrown while set parses the reply, is caught here. The
            // method then returns false with the exception text in error instead of throwing.
            try
            {
                // Callers of SendRequest and http_tool pass through here one at a time, so
                // OnWriteData never fills bw for two requests at once.
                lock (lock_CurlHttp)
                {
                    // GlobalInit runs only for the first locked request in the process.
                    if (!init)
                    {
                        Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_DEFAULT);
                        init = true;
                    }

                    // The stream is emptied before the transfer, so a failed call leaves an empty
                    // stream and not an older body. On success set replaces it again.
                    responseEX.stream = new System.IO.MemoryStream();
                    bw = new System.IO.MemoryStream();
                    Easy c = new Easy();
                    // 要调用的函数的正确签名。这个回调只能用于获取header和body
                    Easy.WriteFunction wf = new Easy.WriteFunction(OnWriteData);

                    c.SetOpt(CURLoption.CURLOPT_URL, url);//请求地址
                    c.SetOpt(CURLoption.CURLOPT_POST, post);

                    // POSTFIELDS is set only for POST. A GET sends no body, and postDataStr is
                    // ignored.
                    if (post)
                    {
                        c.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postDataStr);
                    }

                    //开启ssl验证
                    c.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, true);
                    // Value 2 makes libcurl check that the name in the server certificate matches
                    // the host in url.
                    c.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);

                    c.SetOpt(CURLoption.CURLOPT_VERBOSE, 1);//调试模式

                    // All output goes through OnWriteData into bw rather than to standard output.
                    c.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);// 设置处理headers信息函数
                    c.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 1);//不带进度

                    // nTimeout is in seconds and limits the whole transfer; the default is 120.
                    c.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout);//client read time out

                    // When redirects are followed, MAXREDIRS caps how many; the default is 50.
                    c.SetOpt(CURLoption.CURLOPT_FOLLOWLOCATION, AllowAutoRedirect);//重定向

                    c.SetOpt(CURLoption.CURLOPT_MAXREDIRS, MaximumAutomaticRedirections);//最大跳转数量

                    // Each entry becomes a raw header line of the form key:value. A null or empty
                    // dictionary leaves libcurl's default headers.
                    if (listRequestHeader != null && listRequestHeader.Count > 0)
                    {
                        Slist l_list = new Slist();
                        foreach (KeyValuePair<string, string> key in listRequestHeader)
                        {
                            l_list.Append(key.Key + ":" + key.Value);
                        }
                        c.SetOpt(CURLoption.CURLOPT_HTTPHEADER, l_list);
                    }

                    // Cookies come from the responseEX passed in. When the same object is reused,
                    // cookies that set added from an earlier reply go out with the next request.
                    setCookie(c, responseEX.Cookies);
                    //输出中包含header
                    c.SetOpt(CURLoption.CURLOPT_HEADER, 1);

                    // Perform blocks until the transfer ends. Because CURLOPT_HEADER is on, bw now
                    // holds the header block of every response, including followed redirects,
                    // ahead of the body.
                    CURLcode cc = c.Perform();
                    // The handle is released before parsing because the whole reply is already in
                    // bw.
                    c.Cleanup();
                    // Only CURLE_OK leads to parsing. A reply such as 404 still counts as success,
                    // because CURLOPT_FAILONERROR is never set.
                    if (cc == CURLcode.CURLE_OK)
                    {
                        set(url, ref responseEX);
                        error = "";
                        return true;
                    }
                    else
                    {
                        // DicCode turns the curl result code into a readable message.
                        error = DicCode(cc);
                        return false;
                    }
                }
             
            }
            catch (Exception ex)
            {
                // ex.ToString gives the exception type, message and stack trace, not only the
                // message.
                error = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// This works like SendRequest but fills HttpWebResponse_cul through set_tool: a status
        /// code, a header dictionary, cookies and the raw body bytes, which are not decoded. It can
        /// also pin host names to addresses through listresolves.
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

                    // libcurl reads each CURLOPT_RESOLVE entry as host:port:address. A key such as
                    // host:443 with an IP address as the value therefore routes that host and port
                    // to the given IP without a DNS lookup.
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
                            // An entry keyed exactly Method, compared case-sensitively, is never
                            // sent as a header line.
                            if (key.Key != "Method")
                                l_list.Append(key.Key + ":" + key.Value);
                        }
                        c.SetOpt(CURLoption.CURLOPT_HTTPHEADER, l_list);
                    }

                    setCookie(c, responseEX.Cookies);

                    c.SetOpt(CURLoption.CURLOPT_HEADER, 1);//输出中包含header

                    CURLcode cc = c.Perform();
                    c.Cleanup();

                    // set_tool runs only on CURLE_OK. On failure responseEX keeps whatever it held
                    // before the call.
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
            // The transfer runs on a thread-pool task, and the method returns before anything is
            // fetched. The caller learns the outcome by polling downloadprgs until it reaches 1,
            // then reading loaderror and filepath.
            downloadprgs = 0;
            Task.Factory.StartNew(() =>
            {
                // This counts attempts that failed with a not-initialized error. With the check in
                // the catch it allows at most three attempts.
                int downcount = 0;
                while (true)
                {
                    try
                    {
                        // Each attempt gets a fresh buffer, so a retry does not append to bytes
                        // from a failed attempt.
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

                        // CURLOPT_HEADER stays off here, so bw receives only the body and can be
                        // written to disk without any splitting.
                        c.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);// 设置处理headers信息函数

                        // The default of 86400 seconds equals one day for the whole transfer.
                        c.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout);//client read time out

                        // A null collection is replaced with an empty one, so the loop below runs
                        // over nothing instead of throwing.
                        if (Cookies == null) Cookies = new CookieCollection();
                        setCookie(c, Cookies);
                        //重定向
                        c.SetOpt(CURLoption.CURLOPT_MAXREDIRS, 5);
                        // Redirects are always followed here, up to five, whatever limits the
                        // other request methods use.
                        c.SetOpt(CURLoption.CURLOPT_FOLLOWLOCATION, 1);
                        //带进度
                        c.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 0);
                        // With progress on, libcurl calls ProgressFunction during the transfer,
                        // and it updates downloadprgs and uploadprgs on this instance.
                        c.SetOpt(CURLoption.CURLOPT_PROGRESSFUNCTION, pf);

                        CURLcode cc;

                        cc = c.Perform();
                        c.Cleanup();

                        if (cc == CURLcode.CURLE_OK)
                        {
                            // savefile reads from the current position, and OnWriteData left the
                            // stream at its end, so the stream is rewound first.
                            bw.Position = 0;
                            String path2;
                            // filename is passed by ref, so the name used for saving is whatever
                            // HttpBase.UrlFileName leaves in it.
                            HttpBase.UrlFileName(url, ref filename, out path2);
                            if (savefile(DownloadPath, filename, this.bw, ref loaderror))
                                filepath = DownloadPath + "\\" + filename;
                            else if (string.IsNullOrEmpty(loaderror))
                                loaderror = "保存文件失败";
                            // Exactly 1 is set only after the save step, and ProgressFunction
                            // never sets it. Seeing 1 therefore means the file step is over.
                            this.downloadprgs = 1;
                        }
                        else
                        {
                            // On failure both fractions jump to 1 so a polling caller stops
                            // waiting. loaderror then tells it the download did not succeed.
                            loaderror = DicCode(cc);
                            downloadprgs = 1;
                            uploadprgs = 1;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Only a not-initialized error triggers GlobalInit and a retry: downcount
                        // becomes 1, then 2, each followed by continue, and the third failure
                        // falls through. Any other exception ends the task after one attempt.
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
            // True means only that the background task was started.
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
            // This counts not-initialized retries, with the same three-attempt limit as download.
            int loop_count = 0;
            while (true)
            {
                try
                {
                    // The stream is emptied first, so a failed call never shows the body of an
                    // earlier reply.
                    responseEX.stream = new System.IO.MemoryStream();
                    bw = new System.IO.MemoryStream();
                    Easy c = new Easy();
                    // This collects the form parts. It must stay alive until Perform and Cleanup
                    // are done, which is why Free is called only after both.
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
                    setCookie(c, responseEX.Cookies);

                    //输出中包含header
                    c.SetOpt(CURLoption.CURLOPT_HEADER, 1);

                    //form表单
                    if (forms != null)
                    {
                        foreach (KeyValuePair<string, string> key in forms)
                        {
                            // With COPYNAME and COPYCONTENTS libcurl copies the strings, so the
                            // dictionary entries need not outlive this call.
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
                            // C:\docs\inv.pdf;application/pdf gives the upload name inv.pdf, the
                            // file C:\docs\inv.pdf and the type application/pdf. A value without ;
                            // throws on index 1, and the catch turns that into an error.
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
                    // When curl reports that it is not initialized, GlobalInit is called and the
                    // whole request is rebuilt: loop_count 1 and 2 continue, and 3 gives up with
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
            // Returning size * nmemb tells libcurl that the whole chunk was taken. A smaller count
            // would make it abort the transfer with a write error.
            bw.Write(buf, 0, buf.Count());
            return size * nmemb;
        }
        void set(string url, ref HttpWebResponseEx response)
        {
            // OnWriteData leaves the position at the end, so the stream is rewound before reading.
            bw.Seek(0, SeekOrigin.Begin);
            // The whole buffer is read as UTF-8 only to find the headers. The body is taken again
            // later as raw bytes, so this read does not affect how the body is decoded.
            StreamReader reader = new StreamReader(bw, Encoding.UTF8);
            string html = reader.ReadToEnd();

            // The result holds lowercase header names with the last value seen for each.
            // set-cookie is left out and handled by the regex below.
            Dictionary<string, string> headers = getHeader(html);

            // The values are stored under the keys ContentType and ContentEncoding and read back
            // under the same keys for decoding below. A missing header is stored as an empty
            // string.
            response.Headers.Set("ContentType", getHeader(headers, "content-type"));
            response.Headers.Set("ContentEncoding", getHeader(headers, "content-encoding"));

            //构造Cookies
            string domain = Regex.Split(url, "://", RegexOptions.IgnoreCase)[1].Split('/')[0];
            //重定向uri
            if (!string.IsNullOrEmpty(getHeader(headers, "location")))
            {
                // The Location value is joined with a response_type header when one exists. A
                // relative value is taken against url.
                response.ResponseUri = new System.Uri(new System.Uri(url), getHeader(headers, "location") + getHeader(headers, "response_type"));
            }

            // Each match becomes a Cookie whose domain is the host part cut from url, that is, the
            // text between :// and the next /. A url without :// throws inside the caller's try.
            // The value runs to the first ; and the path to the next ; or the end of the line.
            // For example, Set-Cookie: sid=ab12; Path=/ yields sid, ab12 and /.
            string pattern = @"SET-COOKIE:\s*(?<name>\w+)=(?<value>[^;\s]+);.*path=(?<path>[^;\r\n]+)";
            MatchCollection matches = Regex.Matches(html, pattern, RegexOptions.IgnoreCase);

            for (int i = matches.Count - 1; i >= 0; i--)
            {
                Match match = matches[i];

                Cookie cookie = new Cookie(match.Groups["name"].ToString(), match.Groups["value"].ToString(), match.Groups["path"].ToString(), domain);
                response.Cookies.Add(cookie);
            }
            // The buffer holds one header block per response, for example a 302 block, then a 200
            // block, then the body. Blocks are collected while they start with HTTP/, and the
            // first block that does not is treated as the start of the body.
            string[] headerList = Regex.Split(html, "\r\n\r\n", RegexOptions.IgnoreCase);
            string headerStr = "";
            foreach (string header in headerList)
            {
                if (header.ToUpper().StartsWith("HTTP/"))
                    headerStr += header + "\r\n\r\n";
                else
                    break;
            }

            // The header text is re-encoded as UTF-8 to count its bytes, and that many bytes are
            // cut from the front of the raw buffer. With 120 header bytes in a 1000-byte buffer,
            // 880 body bytes remain. The count matches the raw bytes when the headers are plain
            // ASCII.
            byte[] headerBytes = Encoding.UTF8.GetBytes(headerStr);
            byte[] buf = GetResponseBytes(bw);
            byte[] bodyBytes = buf.Skip(headerBytes.Length).ToArray();

            // The body stream sits at 0 for decoding and is rewound again afterwards.
            // response.stream therefore still gives the raw, possibly compressed bytes, while
            // response.body holds the decoded text.
            response.stream = new MemoryStream(bodyBytes);
            response.stream.Seek(0, SeekOrigin.Begin);
            response.body = GetResponseString(response.stream, response.Headers.Get("ContentEncoding"), response.Headers.Get("ContentType"));
            response.stream.Seek(0, SeekOrigin.Begin);
        }
        void set_tool(string url, ref HttpWebResponse_cul response)
        {
            // The buffer is rewound because OnWriteData left its position at the end.
            bw.Seek(0, SeekOrigin.Begin);
            StreamReader reader = new StreamReader(bw, Encoding.UTF8);
            string html = reader.ReadToEnd();

            // The status code, cookies and header dictionary all come from the first header block
            // only.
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
            // bytes_yuanshi keeps the body exactly as received: gzip content is not unpacked and
            // no charset is applied.
            response.bytes_yuanshi = buf.Skip(headerBytes.Length).ToArray();
        }

        /// <summary>
        /// The key match is exact, so callers pass lowercase names to match the keys that
        /// getHeader(string) builds. A missing key gives an empty string, never null.
        /// </summary>
        static string getHeader(Dictionary<string, string> Headers, string name)
        {
            if (Headers.Keys.Contains(name))
                return Headers.First(t => t.Key == name).Value;
            else
                return "";
        }
        /// <summary>
        /// This parses every header block that starts with HTTP/ into one dictionary and stops at
        /// the body. Trace: for HTTP/1.1 302 Found, Location: /a, an empty line, HTTP/1.1 200 OK,
        /// Content-Type: text/html, an empty line, then &lt;html&gt;, each empty line sets first.
        /// The second HTTP/ line lets parsing go on, and &lt;html&gt; ends the loop.
        /// </summary>
        static Dictionary<string, string> getHeader(string content)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            string[] headerList = Regex.Split(content, "\r\n", RegexOptions.IgnoreCase);
            string key_ = "";
            string value_ = "";
            // first means the line before was empty, so a header block has just ended.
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
                // The line is split on a colon followed by a space, and a two-part line starts a
                // new header. The pending header is stored only then, and only if its name is not
                // set-cookie, so a repeated name ends with its latest value. The
                // last pending header is saved after the loop.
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
                    // A one-part line that is not a status line is treated as a folded
                    // continuation and added to the pending value with no separator. An empty line
                    // also reaches this branch but adds nothing.
                    value_ += item[0].Trim();
                }
            }
            //保存最后一个header
            if (!string.IsNullOrEmpty(key_) && key_ != "set-cookie")
                headers[key_] = value_;
            return headers;
        }

        /// <summary>
        /// This reads only the first header block and stops at the first empty line. It splits each
        /// other line at its first colon, sends set-cookie lines to Cookies and puts the rest into
        /// the dictionary. Names keep their original case, and a repeated name ends with its last
        /// value.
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
                    // The status code is the second space-separated token of the first line, so
                    // HTTP/1.1 200 OK gives 200. If the line has no space, StatusCode is left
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
                    // set-cookie is matched in any case. For example, sid=ab12; Path=/; Secure;
                    // HttpOnly gives Name sid, Value ab12, Path / and sets Secure and HttpOnly.
                    // Expires or Max-Age are ignored. If the first segment has no =, the loop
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
                        // A later occurrence of the same name replaces the earlier value, as in
                        // getHeader(string).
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
            // The fractions change only when a total is known. libcurl reports 0 totals before it
            // learns the size, and dividing by 0 would give NaN or infinity.
            if (dlTotal != 0) downloadprgs = dlNow / dlTotal;
            if (ulTotal != 0) uploadprgs = ulNow / ulTotal;
            // Full completion is held at 0.9999999 so that 1 stays reserved for download after
            // saving. For example, dlNow 1024 of dlTotal 1024 reads as 0.9999999 until download
            // sets 1.
            if (downloadprgs == 1) downloadprgs = 0.9999999;
            // Returning 0 lets the transfer continue; a non-zero value would make libcurl abort
            // it.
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
                // An empty folder path returns false without setting error.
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
                // FileMode.Create overwrites an existing file of the same name.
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
            // This maps a CURLcode to a fixed Chinese message. Any code not listed falls to the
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
            // The method seeks to 0, then reads 4096-byte chunks until Read returns 0, so the
            // result is the whole stream whatever its earlier position. A 10000-byte stream is
            // read as 4096, 4096 and 1808 bytes.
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
        // All cookies are joined into one value, for example a=1;b=2;, and set once. With no
        // cookies the option is not set at all.
        private static void setCookie(Easy c, CookieCollection cookies)
        {
            string cookie = "";
            foreach (Cookie c1 in cookies)
            {
                cookie = cookie + c1.Name + "=" + c1.Value + ";";
            }
            if (cookie != "")
                c.SetOpt(CURLoption.CURLOPT_COOKIE, cookie);
        }

        //从hppres_track获取html字符串,注意解码问题：根据Contentencoding和ContentType0
        public static string GetResponseString(Stream strem, string Contentencoding, string ContentType)
        {
            // UTF-8 is used when Content-Type is blank or yields no charset. Otherwise the charset
            // text, cut at ; when a second part exists, goes to Encoding.GetEncoding, which throws
            // for a name it does not know.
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
            // Reading starts at the stream's current position and goes through a GZipStream when
            // Content-Encoding is gzip, so the charset is applied to plain bytes.
            return Encoding.GetEncoding(encoding).GetString(buf);
        }
        //从流中获取字节数组
        public static byte[] GetResponse_bytes(Stream strem, string Contentencoding, string ContentType)
        {
            // The steps match GetResponseString up to the decoded bytes, which are returned
            // without applying the charset found here.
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
            // The caller sets the position of the stream underneath.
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
            // gzip, br, passes the stream through unchanged. The GZipStream wraps the given
            // stream, so reading from it consumes the caller's stream.
            return ContentEncoding != null && ContentEncoding.ToLower() == "gzip" ? new System.IO.Compression.GZipStream(retStream, System.IO.Compression.CompressionMode.Decompress) : retStream;
        }
    }
}
