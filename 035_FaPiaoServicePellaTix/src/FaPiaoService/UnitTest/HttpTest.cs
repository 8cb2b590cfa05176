/*
 * Exercises the project's HTTP extension methods. StartTest runs a file download and then a POST
 * to a local endpoint, and returns false as soon as download reports failure. download sends a GET
 * that carries a cookie and gives the response a local save path. It then polls the response's
 * progress once a second on a background task until it reads exactly 1. uploadfiles sends a POST
 * and reads the reply as UTF-8 text, and the remaining methods only build local values and return
 * fixed results.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Net;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
namespace FaPiaoService.UnitTest
{
    class HttpTest
    {
        public static string error = "";
        public static string base_url = @"https://etax.hebei.chinatax.gov.cn";
        public static string pic_url = "http://www.update-host.example/post";
        public static bool StartTest()
        {
            // download runs first, and uploadfiles is reached only when download returns true,
            // which needs the progress poll to finish within its time limit.
            if (!download()) return false;
            if (!uploadfiles()) return false;
            return true;
        }
        public static bool get_pic()
        {
            string pic_url = base_url + "/login-web/captcha.jpg";   //获取验证码的图片
            return true;
        }
        private static bool get_user()
        {
            return false;
        }
        private static bool download()
        {
            string url = "https://api2.update-host.example/ycsdownload/CloudTaxBaseService.msi";
            string result = "";
            string DownloadPath = "D://下载//test//ss.exe";
            string parm = "";
            string a = "";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("Content-Type", "application/json;charset=UTF-8");
            dic.Add("Accept-Encoding", "gzip, deflate, br");
            System.Net.CookieCollection cookiecoll = new System.Net.CookieCollection();
            System.Net.Cookie cookie = new Cookie("TOPAPP_COOKIE", "57b4", "/", "api2.update-host.example");
            cookiecoll.Add(cookie);
            HttpWebRequest req = (HttpWebRequest)System.Net.WebRequest.Create(url);
            req.Method = "get";
            // HttpWebRequest sends cookies only through a CookieContainer, so one is created here
            // to carry the cookie added on the next line.
            req.CookieContainer = new CookieContainer();
            req.CookieContainer.Add(new Cookie("TOPAPP_COOKIE", "57b4", "/", "api2.update-host.example"));
            HttpWebResponse rep = (HttpWebResponse)req.GetResponseSwitch();
            // The save name returned here does not signal completion; the getprogress polling
            // below decides when the download counts as done.
            String savename = rep.download(DownloadPath); //保存文件
            double downloadprgs = rep.getprogress();
            // The poll sleeps a second before each read and completes only when getprogress
            // returns exactly 1, so any other value, such as 0.99, keeps it looping.
            Task<bool> poll = Task.Factory.StartNew<bool>(() =>
            {
                while (true)
                {
                    Thread.Sleep(1000);
                    downloadprgs = rep.getprogress();
                    if (downloadprgs == 1)
                        return true;
                }
            });
            // 5 * 60 * 60 * 1000 = 18,000,000 ms, which is five hours. If the wait times out, &&
            // short-circuits, poll.Result is never read, and download returns false.
            bool finished = poll.Wait(5 * 60 * 60 * 1000) && poll.Result;
            // The response is closed once the wait ends, whether or not the poll finished.
            rep.Close();
            return finished;
        }
        private static bool upload()
        {
            string post_parm = "";
            string shuihao = "91000000MA00000000";

            string login_tax = "1~2~0~~1~0~0~0~0~0~1~TOKEN_PLACEHOLDER@@91000000MA00000000@@01";
            string version = "4.0.15";
            string url = "https://fpdk.hebei.chinatax.gov.cn/NSbsqWW/upload.do?cert=91000000MA00000000&token=" + login_tax + "&ymbb=4.0.15&flag=Y";
            string file1 = @"E:\云财税本地服务\WinService\WinServiceTest\WinService\bin\Debug\JxFile\PLGX\pldkgx91000000MA00000000qx.xls";
            Dictionary<string, string> header_items = new Dictionary<string, string>();
            header_items.Add("flag", "Y");
            header_items.Add("cert", shuihao);
            header_items.Add("token", login_tax);
            header_items.Add("ymbb", version);
            Dictionary<string, string> m_ItemsFile = new Dictionary<string, string>();
            m_ItemsFile.Add("file1", file1);
            return true;
        }
        private static bool uploadfiles()
        {
            string post_parm = "";
            string shuihao = "91000000MA00000000";
            string login_tax = "1~2~0~~1~0~0~0~0~0~1~TOKEN_PLACEHOLDER@@91000000MA00000000@@01";
            string version = "4.0.15";
            string url = "http://localhost:11650/file/Layedit";
            string files1 = @"D:\下载\vvv.txt";
            string files2 = @"D:\下载\年前任务1.txt";
            Dictionary<string, string> header_items = new Dictionary<string, string>();
            header_items.Add("flag", "好");
            header_items.Add("cert", shuihao);
            header_items.Add("token", login_tax);
            header_items.Add("ymbb", version);
            Dictionary<string, string> m_ItemsFile = new Dictionary<string, string>();
            m_ItemsFile.Add("m", files1);
            // The request is sent with no body written. The reply is read to the end as UTF-8 and
            // then discarded.
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            using (HttpWebResponse res = (HttpWebResponse)req.GetResponseSwitch())
            using (StreamReader str = new StreamReader(res.GetResponseStream(), Encoding.UTF8))
            {
                string data = str.ReadToEnd();
            }
            // Any exception from the request or the read propagates out rather than becoming
            // false.
            return true;
        }
    }
}
