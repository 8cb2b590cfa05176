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
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();
            return retString;
        }

        public static string Post(string Url, string postDataStr)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "application/json";
            // The length counts characters, and the ASCII writer emits one byte per character, so
            // the two agree; characters outside ASCII are sent as question marks.
            request.ContentLength = postDataStr.Length;
            request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/78.0.3904.108 Safari/537.36";
            StreamWriter myWriter = new StreamWriter(request.GetRequestStream(), Encoding.ASCII);
            myWriter.Write(postDataStr);
            myWriter.Flush();
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // The ContentEncoding header value is used as the text encoding name, with UTF-8 when
            // the header is absent.
            string encoding = response.ContentEncoding;
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8"; //默认编码  
            }
            StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding));
            string retString = reader.ReadToEnd();
            return retString;
        }
    }
}
