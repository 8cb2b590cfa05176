/*
 * This part's HTTP helper (missing from it): GET and JSON POST returning the reply text, and the
 * download of an installer file that EnvironmentClass runs. Post answers "" when the request fails,
 * which RequestHttpData.ParseResponse reports as an empty reply.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Common
{
    class HttpTlsHelper
    {
        public static string Get(string Url)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "GET";
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public static string Post(string Url, string postDataStr)
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = "POST";
                request.ContentType = "application/json";
                byte[] data = Encoding.UTF8.GetBytes(postDataStr);
                request.ContentLength = data.Length;
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("HttpTlsHelper.Post:" + Url + "," + ex.Message);
                return "";
            }
        }

        public static void UrlFileName(string url, out string filename, out string tempname)
        {
            int index = url.LastIndexOf("/") + 1;
            filename = url.Substring(index, url.Length - index);
            tempname = filename + ".temp";
        }

        public static string LoadFile(string url, string path)
        {
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path)) Directory.CreateDirectory(path);
            string tempname, filename;
            UrlFileName(url, out filename, out tempname);
            tempname = Path.Combine(path, tempname);
            filename = Path.Combine(path, filename);
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(url, tempname);
                }
                File.Copy(tempname, filename, true);
                File.Delete(tempname);
                return filename;
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
