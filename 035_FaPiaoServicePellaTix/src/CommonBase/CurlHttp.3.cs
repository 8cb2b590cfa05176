/*
 * Sends HTTP requests through a libcurl Easy handle: plain GET or POST in http, multipart uploads
 * in forms, and background file downloads in download. Every transfer streams its raw bytes
 * through OnWriteData into the instance buffer bw. For http and forms, libcurl is told to include
 * response headers, and set splits that buffer into parsed headers, Set-Cookie entries, a redirect
 * target and a decoded body on the caller's HttpWebResponseEx. download reports through the public
 * downloadprgs, uploadprgs and loaderror fields rather than its return value. Each call replaces
 * bw, so transfers on one instance must not overlap.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeasideResearch.LibCurlNet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace FaPiaoService.PellaTix.CommonBase
{
    /// <summary>
    /// libcurl类库解决方案
    /// </summary>
    public class CurlHttp
    {
        /// <summary>
        /// Returns true with responseEX filled by set, or false with error taken from DicCode or
        /// the exception text. Cookies already on responseEX are sent, and cookies parsed from the
        /// reply are added to it, so reusing one object across calls carries a session.
        /// </summary>
        internal bool http(string url, bool post, Dictionary<string, string> listRequestHeader, string postDataStr, ref HttpWebResponseEx responseEX, ref string error, string Encod = "UTF-8", int nTimeout = 120)
        {
            // The loop repeats only after the catch block runs Curl.GlobalInit for a "cURL not
            // initialized" exception; every other path returns.
            while (true)
            {
                try
                {
                    // Both streams are recreated on each attempt so a retry starts empty;
                    // OnWriteData appends every received chunk to bw.
                    responseEX.stream = new MemoryStream();
                    bw = new MemoryStream();
                    Easy easy = new Easy();
                    Easy.WriteFunction wf = new Easy.WriteFunction(OnWriteData);
                    easy.SetOpt(CURLoption.CURLOPT_URL, url);       //URL
                    easy.SetOpt(CURLoption.CURLOPT_POST, post);     //post
                    if (post)
                    {
                        easy.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postDataStr);      //postdata
                    }
                    easy.SetOpt(CURLoption.CURLOPT_VERBOSE, 1); //详细输出
                    easy.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);  //回调函数
                    easy.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 1);  //关闭进度
                    easy.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout); //执行超时时间 过小时会发生下载文件不完整 实际响应非常快的不用考虑这个 最多执行延时后返回
                    if (listRequestHeader != null && listRequestHeader.Count > 0)   //known the request header list before send
                    {
                        Slist httpheader = new Slist();
                        foreach (KeyValuePair<string, string> kv in listRequestHeader)
                        {
                            httpheader.Append(kv.Key + ":" + kv.Value);
                        }
                        easy.SetOpt(CURLoption.CURLOPT_HTTPHEADER, httpheader);
                    }
                    // Two cookies a=1 and b=2 give "a=1; b=2; "; with no cookies the option is not
                    // set at all.
                    string cookieStr = "";
                    foreach (System.Net.Cookie cookie in responseEX.Cookies)   //添加cookie
                    {
                        cookieStr += cookie.Name + "=" + cookie.Value + "; ";
                    }
                    if (cookieStr.Length > 0)
                        easy.SetOpt(CURLoption.CURLOPT_COOKIE, cookieStr);
                    // With headers included, bw holds the status line and headers ahead of the
                    // body, which set depends on to find cookies and cut the body out.
                    easy.SetOpt(CURLoption.CURLOPT_HEADER, 1);   //返回头信息
                    var result = easy.Perform();
                    // The handle is released before the result is checked, so it is freed on both
                    // outcomes.
                    easy.Cleanup();
                    if (result == CURLcode.CURLE_OK)
                    {
                        set(url, ref responseEX, Encod);
                        error = "";
                        return true;
                    }
                    else
                    {
                        error = DicCode(result);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    if (ex.ToString().Contains("cURL not initialized"))
                    {
                        Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_ALL);
                        continue;
                    }
                    error = ex.ToString();
                    return false;
                }
            }
        }

        /// <summary>
        /// The transfer runs on a background task and the method returns true at once, so callers
        /// poll downloadprgs until it equals 1 and then read loaderror. The default timeout of 3600
        /// * 24 seconds is one day. Cookies come from the Cookies argument, not from a response
        /// object.
        /// </summary>
        internal bool download(string url, bool post, Dictionary<string, string> listRequestHeader, string postDataStr, System.Net.CookieCollection Cookies, string DownloadPath, string filename = "", int nTimeout = 3600 * 24)
        {
            // Cleared first so a poller does not see the 1 left by an earlier download.
            downloadprgs = 0;
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    try
                    {
                        bw = new MemoryStream();
                        Easy easy = new Easy();
                        Easy.WriteFunction wf = new Easy.WriteFunction(OnWriteData);
                        Easy.ProgressFunction progressfunction = new Easy.ProgressFunction(ProgressFunction);
                        easy.SetOpt(CURLoption.CURLOPT_URL, url);       //URL
                        easy.SetOpt(CURLoption.CURLOPT_POST, post);     //post
                        if (post)
                        {
                            easy.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postDataStr);      //postdata
                        }
                        if (listRequestHeader != null && listRequestHeader.Count > 0)
                        {
                            Slist httpheader = new Slist();
                            foreach (KeyValuePair<string, string> kv in listRequestHeader)
                            {
                                httpheader.Append(kv.Key + ":" + kv.Value);
                            }
                            easy.SetOpt(CURLoption.CURLOPT_HTTPHEADER, httpheader);
                        }
                        easy.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);  //回调函数
                        easy.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout);  //执行超时时间 过小时会发生下载文件不完整
                        string cookieStr = "";
                        foreach (System.Net.Cookie cookie in Cookies)   //添加cookie
                        {
                            cookieStr += cookie.Name + "=" + cookie.Value + "; ";
                        }
                        if (cookieStr.Length > 0)
                            easy.SetOpt(CURLoption.CURLOPT_COOKIE, cookieStr);
                        // Up to 5 redirects are followed, so the saved bytes come from the final
                        // location.
                        easy.SetOpt(CURLoption.CURLOPT_MAXREDIRS, 5);          //自动跳转
                        easy.SetOpt(CURLoption.CURLOPT_FOLLOWLOCATION, 1);//自动跳转
                        // Progress must be enabled for libcurl to call ProgressFunction during the
                        // transfer.
                        easy.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 0);  //进度条设置
                        easy.SetOpt(CURLoption.CURLOPT_PROGRESSFUNCTION, progressfunction);//进度条设置

                        var result = easy.Perform();
                        easy.Cleanup();
                        if (result == CURLcode.CURLE_OK)
                        {
                            // No header option is set here, so bw holds only the body; it is
                            // rewound so savefile reads from the first byte.
                            bw.Position = 0;
                            //获取远程文件的名字
                            string urlname;
                            HttpBase.UrlFileName(url, ref filename, out urlname);
                            // savefile may already have written a specific message into loaderror;
                            // the generic one is used only when it failed without one.
                            if (!savefile(DownloadPath, filename, bw, ref loaderror) && string.IsNullOrEmpty(loaderror))
                                loaderror = "保存文件失败";
                            // ProgressFunction never reports exactly 1, so this value marks that
                            // the file has been written or the attempt has ended.
                            downloadprgs = 1;
                        }
                        else
                        {
                            // Both progress values go to 1 on failure so any poller stops waiting.
                            loaderror = DicCode(result);
                            downloadprgs = 1;
                            uploadprgs = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex.ToString().Contains("cURL not initialized"))
                        {
                            Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_ALL);
                            continue;
                        }
                        loaderror = ex.ToString();
                        downloadprgs = 1;
                        uploadprgs = 1;
                    }
                    // Ends the loop after one attempt; only the re-initialisation path above goes
                    // round again.
                    break;
                }
            });
            return true;
        }

        /// <summary>
        /// Builds a multipart body with one text part per entry in forms and one file part per
        /// entry in files, where each value is a local path. It sends cookies and handles the reply
        /// exactly as http does. The default timeout is 300 seconds.
        /// </summary>
        internal bool forms(string url, bool post, Dictionary<string, string> listRequestHeader, ref HttpWebResponseEx responseEX, ref string error, Dictionary<string, string> forms, Dictionary<string, string> files, string Encod = "UTF-8", int nTimeout = 300)
        {
            while (true)
            {
                try
                {
                    responseEX.stream = new MemoryStream();
                    bw = new MemoryStream();
                    Easy easy = new Easy();
                    MultiPartForm mpf = new MultiPartForm();
                    Easy.WriteFunction wf = new Easy.WriteFunction(OnWriteData);
                    easy.SetOpt(CURLoption.CURLOPT_URL, url);       //URL
                    easy.SetOpt(CURLoption.CURLOPT_POST, post);     //post
                    easy.SetOpt(CURLoption.CURLOPT_VERBOSE, true); //详细输出
                    easy.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);  //回调函数
                    easy.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout); //执行超时时间
                    if (listRequestHeader != null && listRequestHeader.Count > 0)   //known the request header list before send
                    {
                        Slist httpheader = new Slist();
                        foreach (KeyValuePair<string, string> kv in listRequestHeader)
                        {
                            httpheader.Append(kv.Key + ":" + kv.Value);
                        }
                        easy.SetOpt(CURLoption.CURLOPT_HTTPHEADER, httpheader);
                    }
                    string cookieStr = "";
                    foreach (System.Net.Cookie cookie in responseEX.Cookies)   //添加cookie
                    {
                        cookieStr += cookie.Name + "=" + cookie.Value + "; ";
                    }
                    if (cookieStr.Length > 0)
                        easy.SetOpt(CURLoption.CURLOPT_COOKIE, cookieStr);
                    easy.SetOpt(CURLoption.CURLOPT_HEADER, 1);  //返回头信息
                    if (forms != null)
                    {
                        foreach (var param in forms)    //form请求参数
                        {
                            // COPYNAME and COPYCONTENTS make libcurl keep its own copies of the
                            // key and value.
                            mpf.AddSection(CURLformoption.CURLFORM_COPYNAME, param.Key, CURLformoption.CURLFORM_COPYCONTENTS, param.Value, CURLformoption.CURLFORM_END);
                        }
                    }
                    if (files != null)
                    {
                        foreach (var param in files)    //上传文件参数
                        {
                            // The part's file name is only the last path segment, e.g.
                            // "D:\a\b.txt" is sent as "b.txt". The bytes are read from the full
                            // path during Perform and always labelled application/octet-stream.
                            string fileName = Path.GetFileName(param.Value);
                            mpf.AddSection(CURLformoption.CURLFORM_COPYNAME, param.Key, CURLformoption.CURLFORM_FILENAME, fileName, CURLformoption.CURLFORM_FILE, param.Value, CURLformoption.CURLFORM_CONTENTTYPE, "application/octet-stream", CURLformoption.CURLFORM_END);
                        }
                    }
                    easy.SetOpt(CURLoption.CURLOPT_HTTPPOST, mpf);

                    var result = easy.Perform();
                    easy.Cleanup();
                    // The form is freed only after Perform and Cleanup have finished with it.
                    mpf.Free();
                    if (result == CURLcode.CURLE_OK)
                    {
                        set(url, ref responseEX, Encod);
                        error = "";
                        return true;
                    }
                    else
                    {
                        error = DicCode(result);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    if (ex.ToString().Contains("cURL not initialized"))
                    {
                        Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_ALL);
                        continue;
                    }
                    error = ex.ToString();
                    return false;
                }
            }
        }

        /// <summary>
        /// Returning size * nmemb tells libcurl that the whole chunk was accepted; any other count
        /// makes it stop the transfer with a write error.
        /// </summary>
        private int OnWriteData(byte[] buf, int size, int nmemb, object extraData)
        {
            bw.Write(buf, 0, buf.Count());
            return size * nmemb;
        }

        /// <summary>
        /// Runs after a successful Perform of http or forms. It parses the headers, updates cookies
        /// and ResponseUri, then replaces response.stream with the body bytes only and decodes them
        /// into response.body.
        /// </summary>
        private void set(string url, ref HttpWebResponseEx response, string Encod)
        {
            bw.Seek(0, SeekOrigin.Begin);
            // The whole buffer is read as UTF-8 text only to locate headers and cookies; the body
            // itself is taken from the raw bytes further down.
            StreamReader reader = new StreamReader(bw, Encoding.UTF8);
            string content = reader.ReadToEnd();
            Dictionary<string, string> content_headers = getHeader(content);

            // Header keys were lower-cased by the parser, so lower-case names are looked up here.
            // A missing header is stored as an empty string.
            response.Headers.Set("ContentType", getHeader(content_headers, "content-type"));
            response.Headers.Set("ContentEncoding", getHeader(content_headers, "content-encoding"));

            //替换cookie信息
            string host = Regex.Split(url, "://", RegexOptions.IgnoreCase)[1].Split('/')[0];
            // A relative Location is resolved against the request url. The value of any
            // response_type header, or an empty string, is appended to it.
            if (!string.IsNullOrEmpty(getHeader(content_headers, "location")))
                response.ResponseUri = new Uri(new Uri(url), getHeader(content_headers, "location") + getHeader(content_headers, "response_type"));

            // Matches a Set-Cookie line only when its value has at least two characters and a ";"
            // follows somewhere after "path=". In "Set-Cookie: sid=ab12; Path=/; HttpOnly" it
            // captures sid, ab12 and "/". The path runs up to the last ";" on that line.
            string pattern = @"SET-COOKIE:\s*(?<name>\w+)=(?<value>\w+\S+);.*path=(?<path>.+);";

            MatchCollection matches = Regex.Matches(content, pattern, RegexOptions.IgnoreCase);
            for (int i = matches.Count - 1; i >= 0; i--)
            {
                Match math = matches[i];
                System.Net.Cookie cookie = new System.Net.Cookie(math.Groups["name"].ToString(), math.Groups["value"].ToString(), math.Groups["path"].ToString(), host);
                response.Cookies.Add(cookie);
            }

            // A reply can hold several header blocks, such as a 100 Continue block before the 200
            // block. Consecutive blocks that start with "HTTP/" are collected with their
            // blank-line separators, and the first other segment is where the body begins.
            string[] sps = Regex.Split(content, @"\r\n\r\n", RegexOptions.IgnoreCase);

            string tmpResult = "";
            foreach (string sp in sps)
            {
                if (sp.ToUpper().StartsWith("HTTP/")) tmpResult = tmpResult + sp + "\r\n\r\n";
                else break;
            }

            // The header text is measured in UTF-8 bytes and that many bytes are skipped from the
            // raw buffer, so the body keeps its original bytes whatever its charset. The lengths
            // line up while the header text is ASCII.
            byte[] header_bytes = System.Text.Encoding.UTF8.GetBytes(tmpResult);
            byte[] body_bytes = GetResponseBytes(bw);
            byte[] rtbytes = body_bytes.Skip(header_bytes.Length).ToArray();
            response.stream = new MemoryStream(rtbytes);

            response.stream.Seek(0, SeekOrigin.Begin);
            // The stream is rewound after decoding so callers can read it again from the start.
            response.body = GetResponseString(response.stream, response.Headers.Get("ContentEncoding"), Encod);
            response.stream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Uses an exact, case-sensitive key match and returns an empty string, not null, when the
        /// key is absent.
        /// </summary>
        private static string getHeader(Dictionary<string, string> Headers, string name)
        {
            if (Headers.Keys.Contains(name))
                return Headers.First(t => t.Key == name).Value;
            else
                return "";
        }

        /// <summary>
        /// Splits on CRLF and keeps lines with exactly one ": " as key and value, with the key
        /// lower-cased. A pair is stored only when the next pair starts or at the end. For
        /// duplicate keys the first one wins, and set-cookie is never stored. For "HTTP/1.1 302
        /// Found / Location: /a / blank / HTTP/1.1 200 OK / Content-Type: text/html / blank /
        /// &lt;html&gt;", it returns location and content-type and stops at "&lt;html&gt;".
        /// </summary>
        private static Dictionary<string, string> getHeader(string content)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            string[] ss = Regex.Split(content, @"\r\n", RegexOptions.IgnoreCase);
            string key = "";
            string value = "";
            bool isFindRequestBodyHeader = false;

            foreach (string s in ss)
            {
                // After a blank line, only a new "HTTP/" status line lets parsing continue into
                // the next header block; any other line is body, so the loop stops.
                if (isFindRequestBodyHeader)
                {
                    //发现http请求body头 开始提取body头
                    if (s.ToUpper().StartsWith("HTTP/"))
                    {
                        //发现返回码 结束提取body头
                        isFindRequestBodyHeader = false;
                    }
                    else
                    {
                        break;
                    }
                }
                if (string.IsNullOrEmpty(s))
                {
                    //发现空行 开始提取body头
                    isFindRequestBodyHeader = true;
                }
                // A value that itself contains ": " splits into three parts and is skipped.
                string[] kv = Regex.Split(s, @": ", RegexOptions.IgnoreCase);
                if (kv.Count() == 2)
                {
                    if (!string.IsNullOrEmpty(key))
                    {
                        if (key != "set-cookie")
                            if (!headers.Keys.Contains(key))//过滤重复的key字段
                                headers.Add(key, value);
                    }
                    key = kv[0].ToLower();
                    value = kv[1].Trim();
                }
                else if (kv.Count() == 1 && !kv[0].ToUpper().StartsWith("HTTP/"))
                {
                    // A line without ": " that is not a status line is joined onto the pending
                    // value as a continuation.
                    value += kv[0].Trim();
                }
            }
            // Stores the last pending pair under the same rules, since no following pair triggers
            // it.
            if (!string.IsNullOrEmpty(key) && key != "set-cookie" && !headers.Keys.Contains(key))
                headers.Add(key, value);
            return headers;
        }

        /// <summary>
        /// Fractions from 0 to 1, written by ProgressFunction while a download runs and set to 1 by
        /// download when it ends.
        /// </summary>
        public double downloadprgs = 0;
        public double uploadprgs = 0;

        /// <summary>
        /// Message from the most recent download attempt that failed.
        /// </summary>
        public string loaderror = "";

        /// <summary>
        /// Given 512 of 2048 bytes, downloadprgs becomes 0.25. A total of 0, meaning the size is
        /// not yet known, leaves the value unchanged. A full 1 is lowered to 0.9999999 so that only
        /// download publishes 1, after the file is saved. Returning 0 lets libcurl continue; a
        /// non-zero value would abort the transfer.
        /// </summary>
        private int ProgressFunction(object extraData, double dlTotal, double dlNow, double ulTotal, double ulNow)
        {
            if (dlTotal != 0) downloadprgs = dlNow / dlTotal;
            if (ulTotal != 0) uploadprgs = ulNow / ulTotal;
            if (downloadprgs == 1) downloadprgs = 0.9999999;
            return 0;
        }

        public string filepath = "";

        /// <summary>
        /// Copies the whole stream into an array with a single Read, which for the MemoryStream
        /// download passes returns every byte, then rewinds it. It creates the folder when needed
        /// and writes the file. It returns false with error set, or with error untouched when
        /// folderPath is empty.
        /// </summary>
        private static bool savefile(string folderPath, string fileName, Stream stream, ref string error)
        {
            byte[] b = new byte[stream.Length];
            stream.Read(b, 0, b.Length);
            stream.Seek(0, SeekOrigin.Begin);
            //保存至另外的文件
            try
            {
                // With no folder there is no target path, so the caller's fallback message
                // applies.
                if (string.IsNullOrEmpty(folderPath))
                {
                    return false;
                }
                //判断文件夹是否存在
                if (!Directory.Exists(folderPath))
                {
                    //创建文件夹
                    try
                    {
                        if (Directory.CreateDirectory(folderPath) == null)
                            return false;
                    }
                    catch (Exception ex)
                    {
                        error = "创建文件夹失败";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                error = "生成文件信息对象失败";
                return false;
            }

            try
            {
                // FileMode.Create replaces any existing file of the same name.
                using (FileStream fs = new FileStream(folderPath + @"//" + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    fs.Write(b, 0, b.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                error = "写入文件出错";
                return false;
            }
        }

        /// <summary>
        /// gett cURL error code
        /// http://curl.haxx.se/docs/manpage.html
        /// </summary>
        /// <param name="code">error code</param>
        /// <returns></returns>
        private static string DicCode(CURLcode code)
        {
            // Turns a libcurl result code into a Chinese message. Codes not listed return the text
            // for an unknown error.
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
                case CURLcode.CURLE_COULDNT_RESOLVE_PROXY: //5
                    return "无法解析代理。无法解析给定的代理主机。";
                case CURLcode.CURLE_COULDNT_RESOLVE_HOST: //6
                    return "无法解析主机。给定的远程主机未解析。";
                case CURLcode.CURLE_COULDNT_CONNECT: //7
                    return "无法连接到主机或代理。";
                case CURLcode.CURLE_FTP_WEIRD_PASS_REPLY: //11
                    return "在将 FTP 密码发送到服务器后，libcurl 期望得到正确的答复。此错误代码表示返回了意外代码。";
                case CURLcode.CURLE_FTP_WEIRD_PASV_REPLY: //13
                    return "libcurl 未能从服务器获得合理的结果作为对 PASV 或 EPSV 命令的响应。服务器有问题。";
                case CURLcode.CURLE_FTP_WEIRD_227_FORMAT: //14
                    return "FTP 服务器返回 227 行作为对 PASV 命令的响应。如果 libcurl 无法解析该行，则返回此返回代码。";
                case CURLcode.CURLE_FTP_CANT_GET_HOST: //15
                    return "查找用于新连接的主机的内部故障。";
                case CURLcode.CURLE_PARTIAL_FILE: //18
                    return "文件传输比预期短或大。当服务器首先报告预期的传输大小，然后传送与先前给定大小不匹配的数据时，就会发生这种情况。";
                case CURLcode.CURLE_FTP_COULDNT_RETR_FILE: //19
                    return "这要么是对“RETR”命令的奇怪回复，要么是零字节传输完成。";
                case CURLcode.CURLE_HTTP_RETURNED_ERROR: //22
                    return "如果CURLOPT_FAILONERROR设置为 TRUE 并且 HTTP 服务器返回的错误代码 >= 400，则返回此值。";
                case CURLcode.CURLE_WRITE_ERROR: //23
                    return "将接收到的数据写入本地文件时发生错误，或从写入回调向 libcurl 返回错误。";
                case CURLcode.CURLE_READ_ERROR: //26
                    return "读取本地文件时出现问题或读取回调返回错误。";
                case CURLcode.CURLE_OUT_OF_MEMORY: //27
                    return "内存分配请求失败。这是严重的坏事，如果发生这种情况，事情就会严重恶化。";
                case CURLcode.CURLE_FTP_PORT_FAILED: //30
                    return "FTP PORT 命令返回错误。这主要发生在您没有指定足够好的地址供 libcurl 使用时。请参阅CURLOPT_FTPPORT。";
                case CURLcode.CURLE_FTP_COULDNT_USE_REST: //31
                    return "FTP REST 命令返回错误。如果服务器是健全的，这应该永远不会发生。";
                case CURLcode.CURLE_HTTP_POST_ERROR: //34
                    return "这是一个奇怪的错误，主要是由于内部混乱而发生的。";
                case CURLcode.CURLE_SSL_CONNECT_ERROR: //35
                    return "SSL/TLS 握手中某处出现问题。您确实需要错误缓冲区并在那里阅读消息，因为它可以稍微更准确地指出问题。可以是证书（文件格式、路径、权限）、密码等。";
                case CURLcode.CURLE_BAD_DOWNLOAD_RESUME: //36
                    return "无法恢复下载，因为指定的偏移量超出了文件边界。";
                case CURLcode.CURLE_FILE_COULDNT_READ_FILE: //37
                    return "无法打开带有 FILE:// 的文件。很可能是因为文件路径无法识别现有文件。";
                case CURLcode.CURLE_LDAP_CANNOT_BIND: //38
                    return "LDAP 无法绑定。LDAP 绑定操作失败。";
                case CURLcode.CURLE_LDAP_SEARCH_FAILED: //39
                    return "LDAP 搜索失败。";
                case CURLcode.CURLE_FUNCTION_NOT_FOUND: //41
                    return "未找到函数。找不到所需的 zlib 函数。";
                case CURLcode.CURLE_ABORTED_BY_CALLBACK: //42
                    return "被回调中止。回调将“中止”返回给 libcurl。";
                case CURLcode.CURLE_BAD_FUNCTION_ARGUMENT: //43
                    return "调用了一个带有错误参数的函数。";
                case CURLcode.CURLE_INTERFACE_FAILED: //45
                    return "接口错误。无法使用指定的传出接口。使用CURLOPT_INTERFACE 设置用于传出连接的源 IP 地址的接口。";
                case CURLcode.CURLE_TOO_MANY_REDIRECTS: //47
                    return "重定向过多。跟随重定向时，libcurl 达到最大数量。使用CURLOPT_MAXREDIRS设置您的限制。";
                case CURLcode.CURLE_GOT_NOTHING: //52
                    return "服务器没有返回任何内容，在这种情况下，什么都没有被认为是错误的。";
                case CURLcode.CURLE_SSL_ENGINE_NOTFOUND: //53
                    return "未找到指定的加密引擎。";
                case CURLcode.CURLE_SSL_ENGINE_SETFAILED: //54
                    return "无法将选定的 SSL 加密引擎设置为默认值！";
                case CURLcode.CURLE_SEND_ERROR: //55
                    return "发送网络数据失败。";
                case CURLcode.CURLE_RECV_ERROR: //56
                    return "接收网络数据失败。";
                case CURLcode.CURLE_SSL_CERTPROBLEM: //58
                    return "本地客户端证书问题。";
                case CURLcode.CURLE_SSL_CIPHER: //59
                    return "无法使用指定的密码。";
                case CURLcode.CURLE_BAD_CONTENT_ENCODING: //61
                    return "无法识别的传输编码。";
                case CURLcode.CURLE_LDAP_INVALID_URL: //62
                    return "无效的 LDAP URL。";
                case CURLcode.CURLE_FILESIZE_EXCEEDED: //63
                    return "超出了最大文件大小。";
                default:
                    return "未知错误";
            }
        }

        // 将Stream 转成 byte[]
        private static byte[] GetResponseBytes(Stream strem)
        {
            // Rewinds first, then reads 4096-byte chunks until Read returns 0. A 10000-byte stream
            // is read as 4096, 4096 and 1808. The stream is left at its end.
            strem.Seek(0, SeekOrigin.Begin);
            List<byte> result = new List<byte>();
            while (true)
            {
                int readlen = 4096;
                byte[] buffer = new byte[readlen];
                int len = strem.Read(buffer, 0, readlen);

                if (len <= 0)
                {
                    break;
                }

                result.AddRange(buffer.Take(len));
            }
            return result.ToArray();
        }

        // 将Stream 转成 String
        private static string GetResponseString(Stream strem, string encoding, string Encod)
        {
            // A non-empty encoding argument, which set fills from Content-Encoding, takes
            // precedence over Encod as the charset name. If Encoding.GetEncoding rejects that
            // name, for example "gzip", Encod is used instead. A bad Encod throws to the calling
            // method's catch.
            if (encoding == null || encoding.Length < 1)
            {
                encoding = Encod;
            }
            byte[] buffer = GetResponseBytes(strem);
            Encoding enc;
            try
            {
                enc = Encoding.GetEncoding(encoding);
            }
            catch (ArgumentException)
            {
                enc = Encoding.GetEncoding(Encod);
            }
            return enc.GetString(buffer);
        }

        /// <summary>
        /// Receive buffer shared by OnWriteData, set and download, replaced at the start of every
        /// transfer.
        /// </summary>
        private System.IO.Stream bw = new System.IO.MemoryStream();
    }
}
