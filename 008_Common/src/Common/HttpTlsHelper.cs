/*
 * Holds GET and JSON POST helpers that set TLS options and a browser User-Agent. Get sets the
 * process-wide SecurityProtocol before sending. Post does not set it and uses whatever value is
 * already in place.
 */
using System.Text;
using System.Net;
using System.IO;

namespace Common
{
    class HttpTlsHelper
    {
        public static string Get(string Url, string postDataStr)
        {
            // SecurityProtocol is a static setting, so TLS 1.0, 1.1 and 1.2 stay enabled for every
            // later request in the process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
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
            // ContentLength is counted with the same BOM-less UTF-8 encoding the writer uses, e.g.
            // "中" is 3 bytes. A BOM would add 3 uncounted bytes.
            request.ContentLength = new UTF8Encoding(false).GetByteCount(postDataStr);
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/78.0.3904.108 Safari/537.36";

            StreamWriter myWriter = new StreamWriter(request.GetRequestStream(), new UTF8Encoding(false));
            myWriter.Write(postDataStr);
            myWriter.Flush();
            // Closing the writer completes the request body before GetResponse.
            myWriter.Close();

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // The body is read as UTF-8; a Content-Encoding names a compression, which AutomaticDecompression undoes.
            StreamReader myReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string ret = myReader.ReadToEnd();
            myReader.Close();
            response.Close();
            return ret;
        }
    }
}
