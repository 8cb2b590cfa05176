using SeasideResearch.LibCurlNet;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace FaPiaoService.PellaTix.CommonBase
{
    public class HttpWebRequestEx
    {

        public static WebResponse GetResponseLibCurl(HttpWebRequest request, object postData = null)
        {
            Curl.GlobalInit((int)CURLinitFlag.CURL_GLOBAL_ALL);
            Easy easy = new Easy();

            string url = request.RequestUri.ToString();
            easy.SetOpt(CURLoption.CURLOPT_URL, url);


            bool isPost = request.Method.ToUpper() == "POST";
            easy.SetOpt(CURLoption.CURLOPT_POST, isPost);
            if (isPost) easy.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postData);


            easy.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, true);
            easy.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);

            easy.SetOpt(CURLoption.CURLOPT_VERBOSE, 1);
            easy.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 1);

            easy.SetOpt(CURLoption.CURLOPT_TIMEOUT, (int)Math.Ceiling(request.Timeout / 1000.0));

            easy.SetOpt(CURLoption.CURLOPT_FOLLOWLOCATION, 1);
            easy.SetOpt(CURLoption.CURLOPT_MAXREDIRS, 20);

            easy.SetOpt(CURLoption.CURLOPT_HEADER, 1);
            if (request.Headers.Count > 0)
            {
                Slist headers = new Slist();

                foreach (string key in request.Headers.AllKeys)
                {
                    headers.Append(key + ":" + request.Headers[key]);
                }
                easy.SetOpt(CURLoption.CURLOPT_HTTPHEADER, headers);

                easy.SetOpt(CURLoption.CURLOPT_HEADER, 1);



            }

            if (request.CookieContainer != null)
            {
                string cookies = "";
                foreach (Cookie ck in request.CookieContainer.GetCookies(request.RequestUri))
                    cookies += ck.Name + "=" + ck.Value + "; Path=" + ck.Path + ";";
                if (cookies.Length > 0)
                    easy.SetOpt(CURLoption.CURLOPT_COOKIE, cookies);

            }

            HttpStatusCode statusCode = 0;
            Version version = null;
            WebHeaderCollection responseHeaders = new WebHeaderCollection();
            MemoryStream responseStream = null;
            bool HeaderComplete = false;
            Easy.WriteFunction wf = (byte[] buf, int size, int nmemb, object extraData) =>
            {
                string currentText = Encoding.UTF8.GetString(buf);
                if (currentText.StartsWith("HTTP/"))
                {
                    version = new Version(currentText.Substring("HTTP/", " "));
                    statusCode = (HttpStatusCode)int.Parse(currentText.Substring(" ", " "));
                    responseStream = null;
                    HeaderComplete = false;
                }
                else
                    if (currentText.Equals("\r\n"))
                {
                    if (statusCode != 0)
                    {
                        HeaderComplete = true;
                    }
                }
                else
                    if (HeaderComplete || currentText.StartsWith("<!"))
                {
                    if (responseStream == null)
                        responseStream = new MemoryStream();
                    responseStream.Write(buf, 0, buf.Length);
                }
                else
                if (currentText.Contains(": "))
                    responseHeaders.Add(currentText);

                return size * nmemb;
            };
            easy.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);
            CURLcode ret = easy.Perform();
            easy.Cleanup();
            if (responseStream != null)
                responseStream.Position = 0;

            int responseContentLength = -1;
            CookieContainer CookieContainer = new CookieContainer();
            if (ret == CURLcode.CURLE_OK)
            {
                if (!string.IsNullOrWhiteSpace(responseHeaders[HttpResponseHeader.SetCookie]))
                {
                    CookieContainer.SetCookies(request.RequestUri, responseHeaders[HttpResponseHeader.SetCookie]);
                }

                if (!string.IsNullOrWhiteSpace(responseHeaders[HttpResponseHeader.ContentLength]))
                    responseContentLength = int.Parse(responseHeaders[HttpResponseHeader.ContentLength]);
            }
            

            SerializationInfo SerializationInfo = new SerializationInfo(typeof(HttpWebResponse), new FormatterConverter());

            SerializationInfo.AddValue("m_HttpResponseHeaders", responseHeaders);
            SerializationInfo.AddValue("m_Uri", request.RequestUri);
            SerializationInfo.AddValue("m_Certificate", new X509Certificate());
            SerializationInfo.AddValue("m_Version", version);
            SerializationInfo.AddValue("m_StatusCode", statusCode);
            SerializationInfo.AddValue("m_ContentLength", responseContentLength);
            SerializationInfo.AddValue("m_Verb", request.Method);
            SerializationInfo.AddValue("m_StatusDescription", "");
            SerializationInfo.AddValue("m_MediaType", "");



            HttpWebResponse HttpWebResponse = new LibCurlWebResponse(SerializationInfo, responseStream);
            HttpWebResponse.Cookies.Add(CookieContainer.GetCookies(request.RequestUri));

            return HttpWebResponse;
        }

        class LibCurlWebResponse : HttpWebResponse
        {
            Stream _stream;
            public LibCurlWebResponse(SerializationInfo serializationInfo, Stream stream)
                : base(serializationInfo, default(StreamingContext))
            {
                _stream = stream;
            }

            public override Stream GetResponseStream()
            {
                return _stream;
            }
        }
        internal static bool download(HttpWebRequestEx HttpWebRequestEx, HttpWebRequest request, string DownloadPath, string postData = null, string filename = "")
        {
            Task.Factory.StartNew(() =>
             {
                 while (true)
                 {
                     try
                     {
                         HttpWebRequestEx.bw = new MemoryStream();
                         Easy easy = new Easy();
                         Easy.WriteFunction wf = HttpWebRequestEx.OnWriteData;
                         Easy.ProgressFunction pf = HttpWebRequestEx.ProgressFunction;


                         string url = request.RequestUri.ToString();
                         easy.SetOpt(CURLoption.CURLOPT_URL, url);


                         bool isPost = request.Method.ToUpper() == "POST";
                         easy.SetOpt(CURLoption.CURLOPT_POST, isPost);
                         if (!string.IsNullOrEmpty(postData))
                         {
                             if (isPost) easy.SetOpt(CURLoption.CURLOPT_POSTFIELDS, postData);
                         }

                         easy.SetOpt(CURLoption.CURLOPT_SSL_VERIFYPEER, true);
                         easy.SetOpt(CURLoption.CURLOPT_SSL_VERIFYHOST, 2);

                         easy.SetOpt(CURLoption.CURLOPT_WRITEFUNCTION, wf);
                         easy.SetOpt(CURLoption.CURLOPT_TIMEOUT, (int)Math.Ceiling(request.Timeout / 1000.0));
                         if (request.Headers.Count > 0)
                         {
                             Slist headers = new Slist();

                             foreach (string key in request.Headers.AllKeys)
                             {
                                 headers.Append(key + ":" + request.Headers[key]);
                             }
                             easy.SetOpt(CURLoption.CURLOPT_HTTPHEADER, headers);

                             easy.SetOpt(CURLoption.CURLOPT_HEADER, 0);



                         }

                         if (request.CookieContainer != null)
                         {
                             string cookies = "";
                             foreach (Cookie ck in request.CookieContainer.GetCookies(request.RequestUri))
                                 cookies += ck.Name + "=" + ck.Value + "; Path=" + ck.Path + ";";
                             if (cookies.Length > 0)
                                 easy.SetOpt(CURLoption.CURLOPT_COOKIE, cookies);

                         }
                         easy.SetOpt(CURLoption.CURLOPT_MAXREDIRS, 5);
                         easy.SetOpt(CURLoption.CURLOPT_FOLLOWLOCATION, 1);


                         easy.SetOpt(CURLoption.CURLOPT_NOPROGRESS, 0);
                         easy.SetOpt(CURLoption.CURLOPT_PROGRESSFUNCTION, pf);
                         CURLcode ret = easy.Perform();
                         easy.Cleanup();


                         if (ret == CURLcode.CURLE_OK)
                         {
                             HttpWebRequestEx.bw.Position = 0;
                             string FileName;

                             HttpBase.UrlFileName(url, ref filename, out FileName);

                             savefile(DownloadPath, filename, HttpWebRequestEx.bw, ref HttpWebRequestEx.loaderror);
                             HttpWebRequestEx.downloadprgs = 1;

                         }
                         else
                         {
                             HttpWebRequestEx.loaderror = DicCode(ret);
                             HttpWebRequestEx.downloadprgs = 1;
                             HttpWebRequestEx.uploadprgs = 1;
                         }
                     }
                     catch (Exception ex)
                     {
                         if (ex.ToString().Contains("cURL not initialized"))
                         {
                             Curl.GlobalInit(3);
                             continue;
                         }
                         else
                         {
                             HttpWebRequestEx.loaderror = ex.ToString();
                             HttpWebRequestEx.downloadprgs = 1;
                             HttpWebRequestEx.uploadprgs = 1;
                         }

                     }
                     break;
                 }

             });
            return true;

        }
        MemoryStream bw = new MemoryStream();
        public string filepath = "";
        public double downloadprgs = 0;
        public double uploadprgs = 0;
        private int OnWriteData(byte[] buf, int size, int nmemb, object extraData)
        {
            bw.Write(buf, 0, buf.Count());
            return size * nmemb;
        }

        public string loaderror = "";

        private int ProgressFunction(object extraData, double dlTotal, double dlNow, double ulTotal, double ulNow)
        {
            if (dlTotal != 0)
                downloadprgs = dlNow / dlTotal;
            if (ulTotal != 0)
                uploadprgs = ulNow / ulTotal;

            if (downloadprgs == 1) downloadprgs = 0.9999999;
            return 0;
        }

        private static bool savefile(string folderPath, string fileName, Stream stream, ref string error)
        {

            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            stream.Seek(0, SeekOrigin.Begin);
            try
            {

                if (string.IsNullOrEmpty(folderPath))
                {
                    error = "下载路径为空";
                    return false;
                }
                //如果文件夹存在则打开文件夹，如果不存在创建一个文件夹在打开
                if (!Directory.Exists(folderPath))
                {
                    try
                    {

                        if (Directory.CreateDirectory(folderPath) == null)
                            return false;
                    }
                    catch (Exception exc)
                    {
                        error = "创建文件夹失败";
                        return false;
                    }
                }
            }
            catch (Exception exc)
            {
                error = "生成文件信息对象失败";
                return false;
            }

            try
            {
                FileStream fs = new FileStream(folderPath + "//" + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);

                fs.Write(buffer, 0, buffer.Length);
                fs.Close();
                return true;

            }
            catch (Exception exc)
            {
                error = "写入文件出错";
                return false;
            }

        }

        private static string DicCode(CURLcode code)
        {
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
    }
}
