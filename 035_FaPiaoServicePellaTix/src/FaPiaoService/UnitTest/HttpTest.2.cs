/*
 * Test routines for the HTTP helpers. StartTest runs download and then uploadfiles and stops at
 * the first that returns false. The other methods run only when called directly.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace FaPiaoService.UnitTest
{
    class HttpTest
    {
        public static string base_url = "https://etax.hebei.chinatax.gov.cn";
        public static string pic_url = "http://www.files.example/post";

        public static string error = "";

        /// <summary>
        /// Returns true only when both steps succeed.
        /// </summary>
        public static bool StartTest()
        {
            if (!download()) return false;
            if (!uploadfiles()) return false;
            return true;
        }

        /// <summary>
        /// Returns true on every call.
        /// </summary>
        public static bool get_pic()
        {
            string url = base_url + "/login-web/captcha.jpg";
            return true;
        }

        /// <summary>
        /// Returns false on every call.
        /// </summary>
        static bool get_user()
        {
            return false;
        }

        /// <summary>
        /// Issues a GET through HttpWebRequest and the download extension on its response. It then
        /// polls progress once a second until the value equals 1, giving up after the Wait limit.
        /// </summary>
        static bool download()
        {
            string url = "https://v.files.example/ycsdownload/CloudTaxBaseService.msi";
            string postDataStr = "";
            string DownloadPath = @"D://下载//ghh//ss.exe";
            string error = "";
            string filename ="";
            Dictionary<string, string> listRequestHeaders = new Dictionary<string, string>();
            listRequestHeaders.Add("Content-Type", "application/json;charset=UTF-8");
            listRequestHeaders.Add("Accept-Encoding", "gzip, deflate, br");

            System.Net.CookieCollection Cookies = new System.Net.CookieCollection();

            System.Net.Cookie cookie = new System.Net.Cookie("TOPAPP_COOKIE", "57b4", "/", "v.files.example");
            Cookies.Add(cookie);

            //将请求发送到服务器
            System.Net.HttpWebRequest webHttpRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
            webHttpRequest.Method = "get";

            webHttpRequest.CookieContainer = new System.Net.CookieContainer();
            webHttpRequest.CookieContainer.Add(new System.Net.Cookie("TOPAPP_COOKIE", "57b4", "/", "v.files.example"));

            //下载文件
            double downloadprgs = 0;
            System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)webHttpRequest.GetResponseSwitch();//获取response
            string content = response.download(DownloadPath);//下载
            downloadprgs = response.getprogress();

            // The flag is shared with the polling task so it can be stopped after Wait gives up.
            bool stopPolling = false;
            Task<bool> pollTask = Task.Factory.StartNew(() =>
            {
                while (!stopPolling)
                {
                    System.Threading.Thread.Sleep(1000);
                    downloadprgs = response.getprogress();

                    if (downloadprgs == 1) return true;
                }
                return false;
            });
            // 5000 * 3600 milliseconds is 18,000,000 ms, or five hours. finished is true only when
            // the poll saw progress reach 1 within that time.
            bool finished = pollTask.Wait(5000 * 3600) && pollTask.Result;
            // Stops the polling loop on timeout so the background task ends before the response is
            // closed.
            stopPolling = true;
            response.Close();
            return finished;
        }

        static bool upload()
        {
            string cert = "";
            string cert2 = "91000000MA00000000";
            string token = "TOKEN_PLACEHOLDER";
            String ymbb = "4.0.15";
            string URL = "https://fpdk.hebei.chinatax.gov.cn/NSbsqWW/upload.do?cert=91000000MA00000000&token="+token + "&ymbb=4.0.15&flag=Y";
            string Filepath = @"E:\云财税本地服务\WinService\WinServiceTest\WinService\bin\Debug\JxFile\PLGX\pldkgx91000000MA00000000qx.xls";
            Dictionary<string, string> forms = new Dictionary<string, string>();
            forms.Add("flag", "Y");
            forms.Add("cert", cert2);
            forms.Add("token", token);
            forms.Add("ymbb", ymbb);
            Dictionary<string, string> files = new Dictionary<string, string>();
            files.Add("file1", Filepath);
            return true;
        }

        /// <summary>
        /// Sends a POST with no body to a local URL and reads the whole reply as UTF-8 text. It
        /// returns true whenever no exception is thrown.
        /// </summary>
        static bool uploadfiles()
        {
            string cert = "";
            string cert2 = "91000000MA00000000";
            string token = "TOKEN_PLACEHOLDER";
            String ymbb = "4.0.15";
            string URL = @"http://localhost:11650/file/Layedit";
            string filepath = @"D:\下载\vvv.txt";
            string filepath2 = @"D:\下载\年前任务1.txt";
            Dictionary<string, string> forms = new Dictionary<string, string>();
            forms.Add("flag", "好");
            forms.Add("cert", cert2);
            forms.Add("token", token);
            forms.Add("ymbb", ymbb);

            Dictionary<string, string> files = new Dictionary<string, string>();
            files.Add("m", filepath);
            System.Net.HttpWebRequest webRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(URL);
            webRequest.Method = "POST";
            System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)webRequest.GetResponseSwitch();//获取response
            // The reply is read in full before the response is closed, since closing releases its
            // stream.
            string responseHtml = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8).ReadToEnd();
            response.Close();
            return true;
        }
    }
}
