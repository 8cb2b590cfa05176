/*
 * Sends synchronous HTTP requests and returns the response body as a string: GET appends the data
 * as a query string, and POST sends it as a JSON body.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Common
{
    //Http协议 TLS 1.x
    class HttpTlsHelper
    {
        public static string Get(string Url, string postDataStr)
        {
            // This sets the protocol list for the whole process, so later requests, including
            // Post, which sets nothing itself, use it too.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // A question mark is added only for non-empty data: U with "x=1" gives U?x=1, U with
            // "" stays U, and a null string is not equal to "" so it gives U?.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
            request.Method = "GET";
            request.ContentType = "text/html;charset=UTF-8";
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream myResponseStream = response.GetResponseStream())
            using (StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8")))
            {
                string retString = myStreamReader.ReadToEnd();
                myStreamReader.Close();
                myResponseStream.Close();
                return retString;
            }
        }

        public static string Post(string Url, string postDataStr)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "application/json";
            // The length counts the UTF-8 bytes of the body, and the writer emits UTF-8 without a
            // byte order mark, so the two agree.
            request.ContentLength = Encoding.UTF8.GetByteCount(postDataStr);
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/78.0.3904.108 Safari/537.36";
            using (StreamWriter myWriter = new StreamWriter(request.GetRequestStream(), new UTF8Encoding(false)))
            {
                myWriter.Write(postDataStr);
                myWriter.Flush();
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                // The body is read as UTF-8; a Content-Encoding names a compression, which AutomaticDecompression undoes.
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    string retString = reader.ReadToEnd();
                    return retString;
                }
            }
        }
    }
}
