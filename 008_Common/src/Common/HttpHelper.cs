/*
 * Wraps HttpWebRequest for GET and POST calls that return the response body as a string, and for
 * downloading a URL to disk through a temporary file. Post and PostJson only set the method,
 * content type and length, then pass the request to Http, which registers the certificate check,
 * writes the body and decodes the reply. HttpPost sends a UTF-8 JSON body with a three-minute
 * timeout. LoadFile and HttpDownload copy the response into a .temp file in 1 KB chunks and then
 * copy that file over the target. Get, Post, PostJson and Http let exceptions reach the caller,
 * while HttpPost, LoadFile, HttpDownload and GetPageHTML catch them and return an empty or false
 * result.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Common
{
    class HttpHelper
    {
        /// <summary>
        /// GET请求
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="postDataStr"></param>
        /// <returns></returns>
        public static string Get(string Url, string postDataStr)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
            request.Method = "GET";
            request.ContentType = "text/html;charset=UTF-8";

            // GetResponse throws WebException for error status codes, and Get does not catch it.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            // The body is always decoded as UTF-8, whatever charset the server declares.
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();

            return retString;
        }

        /// <summary>
        /// Sends the same request and decodes it the same way as Get, but it is an instance method,
        /// so it needs a HttpHelper object.
        /// </summary>
        private string HttpGet(string Url, string postDataStr)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
            request.Method = "GET";
            request.ContentType = "text/html;charset=UTF-8";

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();

            return retString;
        }
        /// <summary>
        /// 发送Post数据到指定Url, 报文采用Form Post形式
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="postDataStr"></param>
        /// <returns></returns>
        public static string Post(string Url, string postDataStr)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // ContentLength is the character count; Http writes the body with ASCII encoding, so
            // for ASCII text this equals the number of bytes sent.
            request.ContentLength = postDataStr.Length;
            return Http(request, postDataStr);
        }
        /// <summary>
        /// 发送Post数据到指定Url, 报文采用JSON格式
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="postDataStr"></param>
        /// <returns></returns>
        public static string PostJson(string Url, string postDataStr)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "application/json";
            // This is the same path as Post; only the Content-Type differs.
            request.ContentLength = postDataStr.Length;
            return Http(request, postDataStr);
        }
        /// <summary>
        /// 通信
        /// </summary>
        /// <param name="request"></param>
        /// <param name="postDataStr"></param>
        /// <returns></returns>
        public static string Http(HttpWebRequest request, string postDataStr)
        {
            //校验证书
            ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(RemoteCertificateValidate);

            // Flush is needed so the buffered text reaches the request stream before GetResponse
            // sends the request; the length written must match ContentLength set by the caller.
            StreamWriter myWriter = new StreamWriter(request.GetRequestStream(), Encoding.ASCII);
            myWriter.Write(postDataStr);
            myWriter.Flush();

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string contentCharSet = response.ContentEncoding;
            // A missing or empty Content-Encoding header falls back to UTF-8; any other value is
            // passed to Encoding.GetEncoding as an encoding name, which throws for a name it does
            // not know.
            if (contentCharSet == null || contentCharSet.Length < 1)
            {
                contentCharSet = "UTF-8";
            }
            StreamReader myReader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(contentCharSet));
            string ret = myReader.ReadToEnd();

            return ret;
        }
        /// <summary>
        /// 发送Post数据到指定Url 报文采用Form Post形式
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="postDataStr"></param>
        /// <returns></returns>
        private string HttpPost2(string Url, string postDataStr)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // Closing the writer below ends the request body before GetResponse; the reply is then
            // read as UTF-8.
            request.ContentLength = Encoding.UTF8.GetByteCount(postDataStr);
            Stream myRequestStream = request.GetRequestStream();
            StreamWriter myStreamWriter = new StreamWriter(myRequestStream, Encoding.GetEncoding("gb2312"));
            myStreamWriter.Write(postDataStr);
            myStreamWriter.Close();

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();

            return retString;
        }

        /// <summary>
        /// 保存银税数据报文用，待用请重写
        /// </summary>
        /// <param name="postDataStr"></param>
        /// <returns></returns>
        public static string HttpPost(string Url, string postDataStr)
        {
            // Every exception, including timeouts and error status codes, is caught below, so a
            // failed call returns string.Empty.
            try
            {
                //构建请求
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                // The body is encoded first so that ContentLength is the exact UTF-8 byte count,
                // e.g. "é" counts as 2 bytes.
                byte[] BS = Encoding.GetEncoding("UTF-8").GetBytes(postDataStr);
                request.Method = "POST";
                request.ContentLength = BS.Length;
                request.ContentType = "application/json";
                // At most one redirect is followed; a longer redirect chain makes GetResponse
                // throw, and the catch then returns string.Empty.
                request.MaximumAutomaticRedirections = 1;
                request.AllowAutoRedirect = true;
                // Timeout is in milliseconds: 180 * 1000 = 180000 ms.
                request.Timeout = 180 * 1000;//3分钟超时
                //发送请求
                Stream newStream = request.GetRequestStream();
                newStream.Write(BS, 0, BS.Length);
                newStream.Close();
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string returnXml = sr.ReadToEnd();
                sr.Close();
                response.Close();
                return returnXml;
            }
            catch (Exception err)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 更新临时文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filename"></param>
        /// <param name="tempname"></param>
        public static void UrlFileName(string url, out string filename, out string tempname)
        {
            int i = url.LastIndexOf("/") + 1;
            filename = url.Substring(i, url.Length - i);
            tempname = filename + ".temp";

        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string LoadFile(string url, string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            string filename, tempname;

            UrlFileName(url, out filename, out tempname);
            // Paths are joined with a backslash, the Windows separator.
            tempname = path + "\\" + tempname;
            filename = path + "\\" + filename;
            // A leftover temp file is deleted so that the FileMode.Append stream below starts from
            // an empty file.
            if (File.Exists(tempname))
            {
                File.Delete(tempname);
            }
            try
            {
                FileStream fs = new FileStream(tempname, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create(url) as HttpWebRequest;
                HttpWebResponse hwp = (HttpWebResponse)hwr.GetResponse() as HttpWebResponse;
                Stream st = hwp.GetResponseStream();
                byte[] btArry = new byte[1024];
                // Read returns 0 only at the end of the stream, which ends the loop; each pass
                // writes just the bytes actually read.
                int contantSize = st.Read(btArry, 0, btArry.Length);
                while (contantSize > 0)
                {
                    fs.Write(btArry, 0, contantSize);
                    contantSize = st.Read(btArry, 0, btArry.Length);
                }
                fs.Close();
                st.Close();
                // The download is copied over any existing file, and then the temp file is
                // removed. The full target path is returned, or "" if any step throws.
                File.Copy(tempname, filename, true);
                File.Delete(tempname);
                return filename;
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool HttpDownload(string url, string path)
        {
            // The temp file goes in a "temp" folder next to the target, e.g. path "C:\d\a.zip"
            // uses "C:\d\temp\a.zip.temp". CreateDirectory does nothing if the folder already
            // exists.
            string tmpPath = System.IO.Path.GetDirectoryName(path) + "\\temp";
            Directory.CreateDirectory(tmpPath);
            string tempFile = tmpPath + "\\" + System.IO.Path.GetFileName(path) + ".temp"; //临时文件
            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);
            }
            try
            {
                FileStream fs = new FileStream(tempFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create(url) as HttpWebRequest;
                HttpWebResponse hwp = (HttpWebResponse)hwr.GetResponse() as HttpWebResponse;
                Stream st = hwp.GetResponseStream();
                byte[] btArry = new byte[1024];
                int contentSize = st.Read(btArry, 0, btArry.Length);
                while (contentSize > 0)
                {
                    fs.Write(btArry, 0, contentSize);
                    contentSize = st.Read(btArry, 0, btArry.Length);
                }
                fs.Close();
                st.Close();
                // The temp file is left in the temp folder after the copy; the next download of
                // the same name deletes it first.
                File.Copy(tempFile, path, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 验证SSL证书
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="cert"></param>
        /// <param name="chain"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        private static bool RemoteCertificateValidate(object sender, X509Certificate cert,
X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            // Http attaches this callback to the static ServicePointManager, so it applies to
            // HTTPS connections made by any later request in the process. A name mismatch, a chain
            // error or a missing certificate all cause rejection.
            return error == System.Net.Security.SslPolicyErrors.None; //仅接受有效证书
        }

        public static string GetPageHTML(string url)
        {
            try
            {
                var request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "get";
                request.Accept = "*/*";
                // Headers.Add here takes the single "Name: value" string form.
                request.Headers.Add("Accept-Language: zh-cn");
                request.Headers.Add("UA-CPU: x86");
                request.Headers.Add("Accept-Encoding: gzip, deflate");
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; Embedded Web Browser from: http://bsalsa.com/; InfoPath.2; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022)";
                request.KeepAlive = true;
                request.ServicePoint.Expect100Continue = false;
                // Redirects are not followed, so a 3xx reply is read as it stands.
                request.AllowAutoRedirect = false;
                var response = request.GetResponse() as HttpWebResponse;
                // The body is decoded as GBK whatever the response headers say; any failure
                // returns "".
                var sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("GBK"));
                string s = sr.ReadToEnd();
                response.Close();
                return s;
            }
            catch
            {
                return "";
            }

        }
    }
}
