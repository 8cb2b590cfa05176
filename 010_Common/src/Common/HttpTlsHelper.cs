/*
 * Sends HTTP GET and POST requests and returns the response body as text; _51InvPubIntf posts each
 * signed JSON envelope through Post. Both methods let the framework's WebException reach the
 * caller, and it is also thrown for non-success status codes.
 */
using System.IO;
using System.Net;
using System.Text;

namespace Common
{
    class HttpTlsHelper
    {
        /// <summary>
        /// 发送GET请求
        /// </summary>
        /// <param name="Url">请求地址</param>
        /// <param name="postDataStr">查询参数</param>
        /// <returns>应答内容</returns>
        public static string Get(string Url, string postDataStr)
        {
            // The security protocol is a process-wide setting, so this line also affects every
            // later request the application makes.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // The query must already be URL-encoded, and a ? is added only when it is non-empty;
            // Url a and query x=1 give a?x=1.
            string fullUrl = Url + (postDataStr == "" ? "" : "?") + postDataStr;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(fullUrl);
            request.Method = "GET";
            request.ContentType = "text/html;charset=UTF-8";

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream respStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(respStream, Encoding.GetEncoding("utf-8"));
            string respText = reader.ReadToEnd();
            reader.Close();
            respStream.Close();
            return respText;
        }

        /// <summary>
        /// 发送POST请求（JSON）
        /// </summary>
        /// <param name="Url">请求地址</param>
        /// <param name="postDataStr">请求报文</param>
        /// <returns>应答内容</returns>
        public static string Post(string Url, string postDataStr)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "application/json";
            // The length counts the UTF-8 bytes that the writer below sends.
            request.ContentLength = new UTF8Encoding(false).GetByteCount(postDataStr);
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/78.0.3904.108 Safari/537.36";

            StreamWriter writer = new StreamWriter(request.GetRequestStream(), new UTF8Encoding(false));
            writer.Write(postDataStr);
            // The writer is flushed and closed; GetResponse below completes the request once
            // all the declared bytes are written.
            writer.Flush();
            writer.Close();

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // The body is read as UTF-8; a Content-Encoding names a compression, which AutomaticDecompression undoes.
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string respText = reader.ReadToEnd();
            reader.Close();
            response.Close();
            return respText;
        }
    }
}
