using System;
using System.IO;
using System.Net;
using System.Text;

namespace AppUpgradeFrm.Utils
{
    public class HttpHelper
    {
        /// <summary>
        /// 发送HTTP GET 请求，失败返回空串
        /// </summary>
        public static string HttpGet(string Url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = "GET";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// POST json，失败返回空串
        /// </summary>
        public static string HttpPost(string Url, string postDataStr)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                byte[] data = Encoding.UTF8.GetBytes(postDataStr);
                request.Method = "POST";
                request.ContentLength = data.Length;
                request.ContentType = "application/json";
                using (Stream write_stream = request.GetRequestStream())
                    write_stream.Write(data, 0, data.Length);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
