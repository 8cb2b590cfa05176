using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace LANVIREX
{
    class Http
    {
        public static string GetHttpResponse(string url, int Timeout)
        {
            HttpWebRequest requet = (HttpWebRequest)HttpWebRequest.Create(url);
            //设置方法为Get
            requet.Method = "GET";
            //设置请求的类型
            requet.ContentType = "text/html;charset=UTF-8";
            requet.UserAgent = null;

            requet.Timeout = Timeout;

            HttpWebResponse response = (HttpWebResponse)requet.GetResponse();
            Stream sm = response.GetResponseStream();
            //将请求结果转换为字符串数据输出
            StreamReader render = new StreamReader(sm, Encoding.GetEncoding("utf-8"));
            String result = render.ReadToEnd();
            //释放资源
            render.Close();
            sm.Close();

            //返回结果  
            return result;
        }

        public static string HttpPost(string Url, string postDataStr)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = Encoding.ASCII.GetByteCount(postDataStr);
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

                using (StreamWriter writer = new StreamWriter(request.GetRequestStream(), Encoding.ASCII))
                {
                    writer.Write(postDataStr);
                    writer.Flush();
                }

                string responseText = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // The body is read as UTF-8; a Content-Encoding names a compression, which AutomaticDecompression undoes.
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        responseText = reader.ReadToEnd();
                    }
                }
                request.Abort();


                return responseText;
            }
            catch
            {
                return "404";
            }
        }

        public static string HttpGet(string Url, string postDataStr)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + "?" + postDataStr);
                request.Method = "GET";
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

                string responseText = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // The body is read as UTF-8; a Content-Encoding names a compression, which AutomaticDecompression undoes.
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        responseText = reader.ReadToEnd();
                    }
                }
                request.Abort();


                return responseText;
            }
            catch
            {
                return "404";
            }
        }


        public class Employees
        {
            public string firstName { get; set; }
            public string lastName { get; set; }
        }

        public class Manager
        {
            public string salary { get; set; }
            public string age { get; set; }
        }

        public class RootObject
        {
            public string apiNo { get; set; }
            public string code { get; set; }
            public string msg { get; set; }

            public List<Employees> employees { get; set; }
            public List<Manager> manager { get; set; }
        }
        public string[] DecodeJson(string retString)
        {
            RootObject rootb = Newtonsoft.Json.JsonConvert.DeserializeObject<RootObject>(retString);
            string[] ret = new string[4];
            ret[0] = rootb.apiNo;
            ret[1] = "";
            ret[2] = rootb.code;
            ret[3] = rootb.msg;
            return ret;
        }
    }
}
