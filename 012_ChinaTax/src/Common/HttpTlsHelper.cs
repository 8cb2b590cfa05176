using System;
using System.IO;
using System.Net;
using System.Text;

namespace ChinaTax.Common
{
    class HttpTlsHelper
    {
        /// <summary>
        /// 以电子税务局登录凭证（DZSWJ_TGC）发送JSON报文，失败时返回空串
        /// </summary>
        public static string HttpPost_Tgc(string Url, string postDataStr, string dzswjTgc)
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = "POST";
                request.ContentType = "application/json;charset=UTF-8";
                request.Headers.Add(HttpRequestHeader.Cookie, "DZSWJ_TGC=" + dzswjTgc);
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
                LogHelper.WriteLine("HttpPost_Tgc:" + Url + "," + ex.Message);
                return "";
            }
        }
    }
}
