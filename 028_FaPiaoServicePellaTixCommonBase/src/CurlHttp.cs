/*
 * Sends HTTP requests through libcurl's Easy interface and turns the raw output into an
 * HttpWebResponseEX holding headers, cookies, body bytes and decoded text. http and forms run
 * synchronously. Each builds a request, sends the cookies already held in the response object,
 * captures headers plus body into the shared bw stream through OnWriteData, and then lets set
 * split that stream apart. download runs the transfer on a background task, reports progress
 * through public fields and writes the body to disk. Every request writes into the single bw
 * field, so one instance should carry only one transfer at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using SeasideResearch.LibCurlNet;
using System.Threading.Tasks;

namespace FaPiaoService.PellaTix.CommonBase
{
    public class CurlHttp
    {
        /// <summary>
        /// Sink for every byte libcurl delivers. Each request replaces it with a fresh stream
        /// before Perform, and OnWriteData appends to whatever stream it holds at that moment.
        /// </summary>
        private Stream bw = new MemoryStream();
        public string filepath = "";
        /// <summary>
        /// Download fraction from 0 to 1. ProgressFunction keeps it below 1, so exactly 1 means the
        /// background download has ended, whether it succeeded or failed.
        /// </summary>
        public  double downloadprgs = 0;
        /// <summary>
        /// Upload fraction; download sets it to 1 together with downloadprgs when it ends in error.
        /// </summary>
        public  double uploadprgs = 0;
        /// <summary>
        /// Message left by download when the transfer or the save fails; download does not clear it
        /// when it starts.
        /// </summary>
        public  string loaderror="";
        /// <summary>
        /// Sends one GET or POST and fills responseEX from the captured output. It returns true
        /// only when libcurl reports CURLE_OK; otherwise error holds a DicCode description or the
        /// exception text. Cookies already in responseEX.Cookies go out as a Cookie header, and set
        /// adds the ones the server returns, so reusing one responseEX across calls carries cookies
        /// forward. An HTTP error status still counts as success, since CURLOPT_FAILONERROR is not
        /// set.
        /// </summary>
        internal bool http(string url, bool post, Dictionary<string, string> listRequestHeader, string postDataStr, ref HttpWebResponseEX responseEX, ref string error , string Encod = "UTF-8", int nTimeout = 120)
        {
            // The loop repeats only after libcurl's global initialization has been done; every
            // other outcome returns from inside.
            while (true)
            {
                try
                {
                    // Both streams are reset so no bytes from an earlier call end up in this
                    // response.
                    responseEX.stream = new MemoryStream();
                    bw = new MemoryStream();
                    Easy request = new Easy();


                    Easy.WriteFunction wf = new Easy.WriteFunction(OnWriteData);

                    request.SetOpt(CURLoption.CURLOPT_URL, url);   //设置Url
                    request.SetOpt(CURLoption.CURLOPT_POST, post);
                    if (post)
                    {
                        request.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postDataStr);   //Post参数
                    }
                    request.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, true);   //https证书认证
                    request.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);   //https主机认证
                    request.SetOpt(CURLoption.CURLOPT_VERBOSE, 1);
                    request.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);
                    // Progress callbacks are off here; only download reports progress.
                    request.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 1);
                    request.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout);

                    // Each header is sent as "Key:Value". A null or empty dictionary leaves
                    // libcurl's default headers.
                    if (listRequestHeader != null && listRequestHeader.Count > 0)
                    {
                        Slist sl = new Slist();
                        foreach (KeyValuePair<string, string> kp in listRequestHeader)
                        {
                            sl.Append(kp.Key + ":" + kp.Value);
                        }
                        request.SetOpt(CURLoption.CURLOPT_HTTPHEADER, sl);
                    }

                    // Builds "name=value; " pairs; for example, cookies a=1 and b=2 give "a=1;
                    // b=2; ".
                    string cookieStr = "";
                    foreach (Cookie c in responseEX.Cookies)
                    {
                        cookieStr += c.Name + "=" + c.Value + "; ";
                    }
                    if (cookieStr.Length > 0) request.SetOpt(CURLoption.CURLOPT_COOKIE, cookieStr);
                    // Headers are written into bw ahead of the body, and set relies on this to
                    // parse headers and cookies.
                    request.SetOpt(CURLoption.CURLOPT_HEADER, 1);             //相应网页头部 
                    var res = request.Perform();
                    request.Cleanup();   //资源释放


                    // set runs inside the try, so if it throws (for example, on a url without
                    // "://") the catch below reports it as an error.
                    if (res == CURLcode.CURLE_OK)
                    {

                        set(url, ref responseEX , Encod);

                        error = "";
                        return true;
                    }
                    else
                    {
                        error = DicCode(res);
                        return false;
                    }

                }
                catch (Exception e)
                {
                    // Recovers from missing global libcurl setup by initializing it and retrying
                    // the whole request from scratch; any other exception is returned as text.
                    if (e.ToString().Contains("cURL not initialized"))
                    {
                        Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_DEFAULT);
                        continue;
                    }
                    error = e.ToString();
                    return false;
                }
            }
        }
        /// <summary>
        /// Starts the transfer on a background task and returns true at once, so the return value
        /// says nothing about the outcome. Completion shows as downloadprgs reaching 1, with
        /// loaderror carrying any failure; on success the body is written to DownloadPath. The
        /// default timeout is one day, 86400 seconds.
        /// </summary>
        internal bool download(string url, bool post, Dictionary<string, string> listRequestHeader, string postDataStr, CookieCollection Cookies, string DownloadPath, string filename = "", int nTimeout = 60 * 60 * 24)
        {
            // Reset before the task starts, so a caller reading it right after the call sees 0
            // rather than the 1 left by a previous download.
            downloadprgs = 0;
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    try
                    {
                        // No CURLOPT_HEADER is set here, so bw receives only the body and can be
                        // saved as it is.
                        bw = new MemoryStream();
                        Easy request = new Easy();


                        Easy.WriteFunction wf = new Easy.WriteFunction(OnWriteData);
                        // Progress callback that feeds downloadprgs and uploadprgs.
                        Easy.ProgressFunction pf = new Easy.ProgressFunction(ProgressFunction);

                        request.SetOpt(CURLoption.CURLOPT_URL, url);   //设置Url
                        request.SetOpt(CURLoption.CURLOPT_POST, post);
                        if (post)
                        {
                            request.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postDataStr);   //Post参数
                        }

                        request.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, true);   //https证书认证
                        request.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);   //https主机认证
                        request.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);
                        request.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout);
                        if (listRequestHeader != null && listRequestHeader.Count > 0)
                        {
                            Slist sl = new Slist();
                            foreach (KeyValuePair<string, string> kp in listRequestHeader)
                            {
                                sl.Append(kp.Key + ":" + kp.Value);
                            }
                            request.SetOpt(CURLoption.CURLOPT_HTTPHEADER, sl);
                        }
                        string cookieStr = "";
                        foreach (Cookie c in Cookies)
                        {
                            cookieStr += c.Name + "=" + c.Value + "; ";
                        }
                        if (cookieStr.Length > 0) request.SetOpt(CURLoption.CURLOPT_COOKIE, cookieStr);
                        // Follows up to five redirects; a longer chain fails with
                        // CURLE_TOO_MANY_REDIRECTS.
                        request.SetOpt(CURLoption.CURLOPT_MAXREDIRS, 5);
                        request.SetOpt(CURLoption.CURLOPT_FOLLOWLOCATION, 1);  //允许移动
                        // Progress reporting must be switched on for libcurl to call the progress
                        // function.
                        request.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 0);

                        request.SetOpt(CURLoption.CURLOPT_PROGRESSFUNCTION, pf);

                        var res = request.Perform();
                        request.Cleanup();   //资源释放
                        string _;
                        if (res == CURLcode.CURLE_OK)
                        {
                            // Rewinds bw because savefile reads from the current position, and the
                            // writes left it at the end.
                            bw.Position = 0;
                            // filename goes by reference into HttpBase.UrlFileName, so the saved
                            // name is whatever that call leaves in it; the out value is discarded.
                            HttpBase.UrlFileName(url, ref filename, out _);
                            // A failed save that left no message gets a generic one; either way,
                            // downloadprgs goes to 1 afterward.
                            if (!savefile(DownloadPath, filename, bw, ref loaderror) && string.IsNullOrEmpty(loaderror))
                                loaderror = "保存文件失败";
                            downloadprgs = 1;
                        }
                        else
                        {
                            loaderror = DicCode(res);
                            downloadprgs = 1;
                            uploadprgs = 1;
                        }

                    }
                    catch (Exception e)
                    {
                        if (e.ToString().Contains("cURL not initialized"))
                        {
                            Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_DEFAULT);
                            continue;
                        }
                        loaderror = e.ToString();
                        downloadprgs = 1;
                        uploadprgs = 1;
                    }
                    // Leaves the loop after one attempt; only the initialization retry uses
                    // continue.
                    break;
                }

            });

            return true;
        }
        /// <summary>
        /// Sends a multipart/form-data request built from the text fields in forms and the files in
        /// files (field name to local path), then parses the reply as http does. Returns true with
        /// responseEX filled on CURLE_OK, and false with error set otherwise.
        /// </summary>
        internal bool forms(string url, bool post, Dictionary<string, string> listRequestHeader, ref HttpWebResponseEX responseEX, ref string error, Dictionary<string, string> forms, Dictionary<string, string> files, string Encod = "UTF-8", int nTimeout = 300)
        {
            while (true)
            {
                try
                {
                    responseEX.stream = new MemoryStream();
                    bw = new MemoryStream();
                    Easy request = new Easy();
                    // Holds the form sections. It is freed only after Cleanup, once the handle no
                    // longer needs it.
                    MultiPartForm mpForm = new MultiPartForm();

                    Easy.WriteFunction wf = new Easy.WriteFunction(OnWriteData);

                    request.SetOpt(CURLoption.CURLOPT_URL, url);   //设置Url
                    request.SetOpt(CURLoption.CURLOPT_POST, post);
                    request.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, true);   //https证书认证
                    request.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);   //https主机认证
                    request.SetOpt(CURLoption.CURLOPT_VERBOSE, true);
                    request.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);
                    request.SetOpt(CURLoption.CURLOPT_TIMEOUT, nTimeout);

                    if (listRequestHeader != null && listRequestHeader.Count > 0)
                    {
                        Slist sl = new Slist();
                        foreach (KeyValuePair<string, string> kp in listRequestHeader)
                        {
                            sl.Append(kp.Key + ":" + kp.Value);
                        }
                        request.SetOpt(CURLoption.CURLOPT_HTTPHEADER, sl);
                    }

                    string cookieStr = "";
                    foreach (Cookie c in responseEX.Cookies)
                    {
                        cookieStr += c.Name + "=" + c.Value + "; ";
                    }
                    if (cookieStr.Length > 0) request.SetOpt(CURLoption.CURLOPT_COOKIE, cookieStr);
                    request.SetOpt(CURLoption.CURLOPT_HEADER, 1);             //相应网页头部 
                    // Each text field's name and value are copied into the form as their own
                    // section.
                    if (forms != null)
                        foreach (var kp in forms)
                        {
                            var _kp = kp;
                            mpForm.AddSection(CURLformoption.CURLFORM_COPYNAME, _kp.Key, CURLformoption.CURLFORM_COPYCONTENTS, _kp.Value, CURLformoption.CURLFORM_END);
                        }
                    if (files != null)
                        foreach (var kp in files)
                        {

                            var _kp = kp;
                            // Only the file-name part of the path is sent as the part's filename,
                            // so C:\data\a.pdf goes out as a.pdf, while libcurl reads the content
                            // from the full path.
                            string filename = Path.GetFileName(_kp.Value);
                            mpForm.AddSection(CURLformoption.CURLFORM_COPYNAME, _kp.Key
                            , CURLformoption.CURLFORM_FILENAME, filename
                            , CURLformoption.CURLFORM_FILE, _kp.Value
                            , CURLformoption.CURLFORM_CONTENTTYPE, "application/octet-stream", CURLformoption.CURLFORM_END);
                        }
                    // Attaching the form makes libcurl send a multipart POST with the form's
                    // sections as the body.
                    request.SetOpt(CURLoption.CURLOPT_HTTPPOST, mpForm);
                    var res = request.Perform();
                    request.Cleanup();
                    mpForm.Free();

                    if (res == CURLcode.CURLE_OK)
                    {

                        set(url, ref responseEX, Encod);

                        error = "";
                        return true;
                    }
                    else
                    {
                        error = DicCode(res);
                        return false;
                    }

                }
                catch (Exception e)
                {
                    if (e.ToString().Contains("cURL not initialized"))
                    {
                        Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_DEFAULT);
                        continue;
                    }
                    error = e.ToString();
                    return false;
                }
            }
        }
        /// <summary>
        /// Called by libcurl during a download with running byte counts. A total of 0 means the
        /// size is not yet known and leaves that fraction unchanged. For example, dlNow 512 of
        /// dlTotal 2048 gives 0.25. Returning 0 lets the transfer continue.
        /// </summary>
        private int ProgressFunction(object extraData,
    double dlTotal, double dlNow, double ulTotal, double ulNow)
        {
            if (dlTotal != 0) downloadprgs = dlNow / dlTotal;
            if (ulTotal != 0) uploadprgs = ulNow / ulTotal;
            // A full count is held just below 1, so the value 1 stays reserved for download's end,
            // which is set only after the file is saved.
            if (downloadprgs == 1) downloadprgs = 0.9999999;
            return 0;
        }
        /// <summary>
        /// Writes the whole stream to folderPath/fileName, creating the folder if needed and
        /// overwriting any existing file. Folder or write failures return false with a message in
        /// error. An empty folderPath returns false with error unchanged.
        /// </summary>
        private static bool savefile(string folderPath, string fileName, Stream stream, ref string error)
        {
            // The buffer is sized from the stream length but filled from the current position, so
            // the caller must rewind first; the stream is rewound again afterward.
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            stream.Seek(0, SeekOrigin.Begin);
            try
            {
                if (string.IsNullOrEmpty(folderPath)) { return false; }
                if (!Directory.Exists(folderPath))
                {
                    try
                    {
                        if (Directory.CreateDirectory(folderPath) == null) { return false; }
                    }
                    catch (Exception)
                    {
                        error = "创建文件夹失败"; return false;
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
                using (FileStream fstream = new FileStream(folderPath + "//" + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    fstream.Write(bytes, 0, bytes.Length);
                }
                return true;
            }
            catch (Exception)
            {
                error = "写入文件出错";
                return false;
            }
        }
        /// <summary>
        /// Maps a libcurl result code to a descriptive message for the error outputs; any code
        /// without a case gets the generic unknown-error text.
        /// </summary>
        private static string DicCode(CURLcode code)
        {
            switch (code)
            {
                case CURLcode.CURLE_OK:
                    {
                        return "一切都很好。照常进行。";
                    }
                case CURLcode.CURLE_UNSUPPORTED_PROTOCOL:
                    {
                        return "您传递给 libcurl 的 URL 使用了此 libcurl 不支持的协议。支持可能是您没有使用的编译时选项，它可能是拼写错误的协议字符串或只是没有代码的协议 libcurl。";
                    }
                case CURLcode.CURLE_FAILED_INIT:
                    {
                        return "非常早的初始化代码失败。这很可能是内部错误或问题，或者是资源问题，在初始化时无法完成某些基本操作。";
                    }
                case CURLcode.CURLE_URL_MALFORMAT:
                    {
                        return "URL 的格式不正确。";
                    }
                case CURLcode.CURLE_COULDNT_RESOLVE_PROXY:
                    {
                        return "无法解析代理。无法解析给定的代理主机。";
                    }
                case CURLcode.CURLE_COULDNT_RESOLVE_HOST:
                    {
                        return "无法解析主机。给定的远程主机未解析。";
                    }
                case CURLcode.CURLE_COULDNT_CONNECT:
                    {
                        return "无法连接到主机或代理。";
                    }
                case CURLcode.CURLE_FTP_WEIRD_PASS_REPLY:
                    {
                        return "在将 FTP 密码发送到服务器后，libcurl 期望得到正确的答复。此错误代码表示返回了意外代码。";
                    }
                case CURLcode.CURLE_FTP_WEIRD_PASV_REPLY:
                    {
                        return "libcurl 未能从服务器获得合理的结果作为对 PASV 或 EPSV 命令的响应。服务器有问题。";
                    }
                case CURLcode.CURLE_FTP_WEIRD_227_FORMAT:
                    {
                        return "FTP 服务器返回 227 行作为对 PASV 命令的响应。如果 libcurl 无法解析该行，则返回此返回代码。";
                    }
                case CURLcode.CURLE_FTP_CANT_GET_HOST:
                    {
                        return "查找用于新连接的主机的内部故障。";
                    }
                case CURLcode.CURLE_PARTIAL_FILE:
                    {
                        return "文件传输比预期短或大。当服务器首先报告预期的传输大小，然后传送与先前给定大小不匹配的数据时，就会发生这种情况。";
                    }
                case CURLcode.CURLE_FTP_COULDNT_RETR_FILE:
                    {
                        return "这要么是对“RETR”命令的奇怪回复，要么是零字节传输完成。";
                    }
                case CURLcode.CURLE_HTTP_RETURNED_ERROR:
                    {
                        return "如果CURLOPT_FAILONERROR设置为 TRUE 并且 HTTP 服务器返回的错误代码 >= 400，则返回此值。";
                    }
                case CURLcode.CURLE_WRITE_ERROR:
                    {
                        return "将接收到的数据写入本地文件时发生错误，或从写入回调向 libcurl 返回错误。";
                    }
                case CURLcode.CURLE_READ_ERROR:
                    {
                        return "读取本地文件时出现问题或读取回调返回错误。";
                    }
                case CURLcode.CURLE_OUT_OF_MEMORY:
                    {
                        return "内存分配请求失败。这是严重的坏事，如果发生这种情况，事情就会严重恶化。";
                    }
                case CURLcode.CURLE_FTP_PORT_FAILED:
                    {
                        return "FTP PORT 命令返回错误。这主要发生在您没有指定足够好的地址供 libcurl 使用时。请参阅CURLOPT_FTPPORT。";
                    }
                case CURLcode.CURLE_FTP_COULDNT_USE_REST:
                    {
                        return "FTP REST 命令返回错误。如果服务器是健全的，这应该永远不会发生。";
                    }
                case CURLcode.CURLE_HTTP_POST_ERROR:
                    {
                        return "这是一个奇怪的错误，主要是由于内部混乱而发生的。";
                    }
                case CURLcode.CURLE_SSL_CONNECT_ERROR:
                    {
                        return "SSL/TLS 握手中某处出现问题。您确实需要错误缓冲区并在那里阅读消息，因为它可以稍微更准确地指出问题。可以是证书（文件格式、路径、权限）、密码等。";
                    }
                case CURLcode.CURLE_BAD_DOWNLOAD_RESUME:
                    {
                        return "无法恢复下载，因为指定的偏移量超出了文件边界。";
                    }
                case CURLcode.CURLE_FILE_COULDNT_READ_FILE:
                    {
                        return "无法打开带有 FILE:// 的文件。很可能是因为文件路径无法识别现有文件。";
                    }
                case CURLcode.CURLE_LDAP_CANNOT_BIND:
                    {
                        return "LDAP 无法绑定。LDAP 绑定操作失败。";
                    }
                case CURLcode.CURLE_LDAP_SEARCH_FAILED:
                    {
                        return "LDAP 搜索失败。";
                    }
                case CURLcode.CURLE_FUNCTION_NOT_FOUND:
                    {
                        return "未找到函数。找不到所需的 zlib 函数。";
                    }
                case CURLcode.CURLE_ABORTED_BY_CALLBACK:
                    {
                        return "被回调中止。回调将“中止”返回给 libcurl。";
                    }
                case CURLcode.CURLE_BAD_FUNCTION_ARGUMENT:
                    {
                        return "调用了一个带有错误参数的函数。";
                    }
                case CURLcode.CURLE_INTERFACE_FAILED:
                    {
                        return "接口错误。无法使用指定的传出接口。使用CURLOPT_INTERFACE 设置用于传出连接的源 IP 地址的接口。";
                    }
                case CURLcode.CURLE_TOO_MANY_REDIRECTS:
                    {
                        return "重定向过多。跟随重定向时，libcurl 达到最大数量。使用CURLOPT_MAXREDIRS设置您的限制。";
                    }
                case CURLcode.CURLE_GOT_NOTHING:
                    {
                        return "服务器没有返回任何内容，在这种情况下，什么都没有被认为是错误的。";
                    }
                case CURLcode.CURLE_SSL_ENGINE_NOTFOUND:
                    {
                        return "未找到指定的加密引擎。";
                    }
                case CURLcode.CURLE_SSL_ENGINE_SETFAILED:
                    {
                        return "无法将选定的 SSL 加密引擎设置为默认值！";
                    }
                case CURLcode.CURLE_SEND_ERROR:
                    {
                        return "发送网络数据失败。";
                    }
                case CURLcode.CURLE_RECV_ERROR:
                    {
                        return "接收网络数据失败。";
                    }
                case CURLcode.CURLE_SSL_CERTPROBLEM:
                    {
                        return "本地客户端证书问题。";
                    }
                case CURLcode.CURLE_SSL_CIPHER:
                    {
                        return "无法使用指定的密码。";
                    }
                case CURLcode.CURLE_BAD_CONTENT_ENCODING:
                    {
                        return "无法识别的传输编码。";
                    }
                case CURLcode.CURLE_LDAP_INVALID_URL:
                    {
                        return "无效的 LDAP URL。";
                    }
                case CURLcode.CURLE_FILESIZE_EXCEEDED:
                    {
                        return "超出了最大文件大小。";
                    }
                default:
                    return "未知错误";
            }
        }

        /// <summary>
        /// Rewinds the stream and copies all of it into an array in 4096-byte chunks, keeping only
        /// the bytes each Read returned. The rewind matters, because set calls this on bw after a
        /// StreamReader has already read it to the end.
        /// </summary>
        private static byte[] GetResponseBytes(Stream strem)
        {
            strem.Seek(0, SeekOrigin.Begin);
            var data = new List<byte>();
            while (true)
            {
                var bytesize = 4096;
                var bs = new byte[bytesize];
                var readsize = strem.Read(bs, 0, bytesize);
                // Read returns 0 only at the end of the stream, which ends the copy.
                if (readsize <= 0)
                {
                    break;
                }
                else
                {
                    data.AddRange(bs.Take(readsize));
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// Decodes the whole stream as text. A null or empty encoding falls back to Encod, which is
        /// how set always calls it. An unknown encoding name makes GetEncoding throw.
        /// </summary>
        private static string GetResponseString(Stream strem, string encoding, string Encod)
        {
            if (encoding == null || encoding.Length < 1)
            {
                encoding = Encod;
            }
            var bs = GetResponseBytes(strem);
            return System.Text.Encoding.GetEncoding(encoding).GetString(bs);
        }

        /// <summary>
        /// libcurl write callback: it appends the block to bw and reports size * nmemb bytes taken.
        /// Returning any other count would make libcurl stop with CURLE_WRITE_ERROR.
        /// </summary>
        private int OnWriteData(byte[] buf, int size, int nmemb, object extraData)
        {
            bw.Write(buf, 0, System.Linq.Enumerable.Count(buf));

            return size * nmemb;
        }
        /// <summary>
        /// Splits the header-plus-body bytes in bw into response parts: header values, redirect
        /// target, cookies, body bytes in response.stream and decoded text in response.body.
        /// </summary>
        private void set(string url, ref HttpWebResponseEX response , string Encod)
        {
            bw.Seek(0, SeekOrigin.Begin);
            // Decodes the captured output as UTF-8 text, which is then used for header parsing,
            // cookie matching and measuring the header length.
            var sr = new StreamReader(bw, System.Text.Encoding.UTF8);
            var txt = sr.ReadToEnd();

            var header = getHeader(txt);
            // Only these two header values are copied into response.Headers; a missing header is
            // stored as an empty string.
            response.Headers.Set("ContentType", getHeader(header, "content-type"));
            response.Headers.Set("ContentEncoding", getHeader(header, "content-encoding"));

            string domain = Regex.Split(url, "://", RegexOptions.IgnoreCase)[1].Split('/')[0];
            if (!string.IsNullOrEmpty(getHeader(header, "location")))
            {
                response.ResponseUri = new Uri(new Uri(url), getHeader(header, "location") + getHeader(header, "response_type"));
            }
            // Matches a Set-Cookie line with a word-character name, a value up to ";" or
            // whitespace, and a path attribute later on the same line. Cookies without a path
            // attribute are not captured.
            var rule = @"SET-COOKIE:\s*(?<name>\w+)=(?<value>[^;\s]+);.*path=(?<path>[^;\r\n]+)";
            var ms = Regex.Matches(txt, rule, RegexOptions.IgnoreCase);

            // Matches are added from last to first. CookieCollection.Add replaces an existing
            // cookie with the same name, so when a cookie is set twice, the one earlier in the
            // text is the one kept.
            for (int i = ms.Count - 1; i >= 0; i--)
            {
                var m = ms[i];
                var cookie = new Cookie(m.Groups["name"].ToString(), m.Groups["value"].ToString(), m.Groups["path"].ToString(), domain);
                response.Cookies.Add(cookie);
            }
            //获取http头部分
            var ts = Regex.Split(txt, "\r\n\r\n", RegexOptions.IgnoreCase);
            // Collects each leading header block together with its blank-line separator, such as
            // an interim "HTTP/1.1 100 Continue" block followed by the final one. The first
            // segment that does not start with HTTP/ is treated as the body.
            var ss = "";
            foreach (var s in ts)
            {
                if (s.ToUpper().StartsWith("HTTP/"))
                    ss += s + "\r\n\r\n";
                else
                    break;
            }
            // The header's UTF-8 byte count says how many raw bytes to skip. For "HTTP/1.1 200
            // OK\r\nA: b" (21 bytes) plus the 4-byte separator, the body starts at byte 25.
            var headerbs = System.Text.Encoding.UTF8.GetBytes(ss);//取得http头并用utf8编码读取头中的汉字
            //读取全部
            var allbs = GetResponseBytes(bw);
            //删掉头部分(会删除掉body开头紧着http头的\r\n\r\n)
            var streambs = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(allbs, headerbs.Length));//body部分
            //填充response供回调调用
            response.stream = new MemoryStream(streambs);
            response.stream.Seek(0, SeekOrigin.Begin);
            //取得
            response.body = GetResponseString(response.stream, null, Encod);

            // Leaves the body stream at position 0 for the caller, since decoding read it to the
            // end.
            response.stream.Seek(0, SeekOrigin.Begin);
        }
        /// <summary>
        /// Exact, case-sensitive key lookup. The parser stores keys in lower case, so names must be
        /// passed in lower case. A missing key gives an empty string, never null.
        /// </summary>
        private static string getHeader(Dictionary<string, string> Headers, string name)
        {
            if (Headers.Keys.Contains(name))
                return Headers.First(t => t.Key == name).Value;
            else
                return "";
        }
        /// <summary>
        /// Parses "Name: value" lines into a dictionary keyed by lower-case name, keeping the first
        /// value for a repeated name and skipping set-cookie, which set matches separately. A pair
        /// is stored only when the next pair starts or the input ends, so single-part lines are
        /// appended to the pending value. After a blank line, parsing goes on only if the next line
        /// is a new HTTP/ status line; anything else is taken as the body and stops the scan.
        /// </summary>
        private static Dictionary<string, string> getHeader(string content)
        {
            var dic = new Dictionary<string, string>();
            var arr = Regex.Split(content, "\r\n", RegexOptions.IgnoreCase);
            string key = "", val = "";
            // Set by a blank line; the line after it decides between another header block and the
            // body.
            bool isNexHttp = false;
            foreach (var cont in arr)
            {
                if (isNexHttp)
                {
                    if (cont.ToUpper().StartsWith("HTTP/"))
                    {
                        isNexHttp = false;
                    }
                    else
                    {
                        break;
                    }
                }
                if (string.IsNullOrEmpty(cont))
                {
                    isNexHttp = true;
                }
                // Splits on ": " only, so "Content-Type: text/html" gives two parts, while a
                // status line or continuation line gives one.
                var ss = Regex.Split(cont, ": ", RegexOptions.IgnoreCase);
                if (ss.Count() == 2)
                {
                    // Stores the previous pair before this one becomes the pending pair.
                    if (!string.IsNullOrEmpty(key) && key != "set-cookie")
                        if (!dic.Keys.Contains(key)) dic.Add(key, val);

                    key = ss[0].ToLower();//Set-Cookie
                    val = ss[1].Trim();
                }
                else
                {
                    // Status lines are skipped. Other single-part lines, including the blank
                    // separator, add their trimmed text to the pending value.
                    if (ss.Count() == 1 && !ss[0].ToUpper().StartsWith("HTTP/"))
                    {
                        val += ss[0].Trim();
                    }
                }

            }
            // Stores the pair still pending when the input runs out.
            if (!string.IsNullOrEmpty(key) && key != "set-cookie")
                if (!dic.Keys.Contains(key)) dic.Add(key, val);
            return dic;
        }

    }
}
