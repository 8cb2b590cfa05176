using System;
using Newtonsoft.Json.Linq;
using System.Net;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using WinService;

namespace EtaxLogin
{
    internal class LoginNoDevice
    {
        static string userAgentStr = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/78.0.3904.108 Safari/537.36";
        static string sUrlQuery = "";

        public static bool DoLogin(string sh, string sfzh, string pwd, ref string token, ref string errormsg)
        {
            token = "";
            errormsg = "";
            Package p = new Package(sh, sfzh, pwd);
            string pstr = JsonConvert.SerializeObject(p);
            string strleft = pstr.Replace("PARAMS", "params");
            LoginClass l = new LoginClass(strleft);
            string str = JsonConvert.SerializeObject(l);
            string strTgc = "";
            string returnstr = HttpHelper.HttpPost(@"https://etax.hebei.chinatax.gov.cn/servicebus/api/services", str);
            if (!getTdc(returnstr, ref strTgc, ref errormsg))
                return false;
            token = strTgc;
            return true;
        }

        private static bool getTdc(string content, ref string dzswjTgc, ref string errormsg)
        {
            JObject jsonObj = JObject.Parse(content);

            string businessContent = jsonObj["businessContent"].ToString();
            JArray array = JArray.Parse(businessContent);
            string subPackage = array[0]["subPackage"].ToString();
            JObject subPackageObj = JObject.Parse(subPackage);
            bool access = subPackageObj["success"].ToString() == "True";
            if (access)
                dzswjTgc = subPackageObj["value"]["dzswj_tgc"].ToString();
            else
                errormsg = subPackageObj["message"].ToString();
            return access;
        }

        private static string getUnixTime()
        {
            DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan span = DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(Jan1st1970);
            double span_ms = span.TotalMilliseconds;
            string timestamp = Math.Floor(span_ms).ToString();
            return timestamp;
        }

        public static string HttpGet(string Url, string dzswjTgcValue)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "GET";
            request.UserAgent = userAgentStr;
            request.CookieContainer = new CookieContainer();
            Cookie retCookie = new Cookie("DZSWJ_TGC", dzswjTgcValue, "", "hebei.chinatax.gov.cn");
            request.CookieContainer.Add(retCookie);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            sUrlQuery = response.ResponseUri.Query;
            return "";
        }

        public static string HttpPost(string Url, string postDataStr, string dzswjTgcValue)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                byte[] bytes = Encoding.GetEncoding("UTF-8").GetBytes(postDataStr);
                request.Method = "POST";
                request.UserAgent = userAgentStr;
                request.ContentLength = bytes.Length;
                request.ContentType = "application/x-www-form-urlencoded";
                request.MaximumAutomaticRedirections = 10;
                request.AllowAutoRedirect = true;
                request.Timeout = 180000;
                request.CookieContainer = new CookieContainer();
                Cookie retCookie = new Cookie("DZSWJ_TGC", dzswjTgcValue, "", "hebei.chinatax.gov.cn");
                request.CookieContainer.Add(retCookie);
                Stream stream = request.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
                string retString = myStreamReader.ReadToEnd();
                myStreamReader.Close();
                response.Close();

                return retString;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }

    class Package
    {
        private string shV = "";
        private string sfzhV = "";
        private string pwdV = "";
        private string temp = "YOUR_LOGIN_CHANNEL";
        public string method { get { return "gov.etax.dzswj.commons.dto.ResultDto upLoginNoList(java.lang.String,java.lang.String,java.lang.String,java.lang.String)"; } set { } }
        public string[] PARAMS { get { return new string[] { sfzhV, pwdV, shV, temp }; } set { } }
        public string interfacename { get { return "cn.com.servyou.dzswj.ssoserver.service.ILoginService"; } set { } }
        public Package(string sh, string sfzh, string pwd)
        {
            shV = sh;
            sfzhV = sfzh;
            pwdV = pwd;
        }
    }

    class Bussiness
    {
        private string _id;
        public string id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        private string _subPackage;
        public string subPackage
        {
            get
            {
                return _subPackage;
            }

            set
            {
                _subPackage = value;
            }
        }
    }

    class LoginClass
    {
        private Bussiness buss = null;

        public string tranId
        {
            get
            {
                return "gov.etax.dzswj.fpzx.hb.service.fp.pzhd.ISkxtfwdwService";
            }

            set
            {
            }
        }

        public string tranSeq
        {
            get
            {
                return "61874bd2f58f4440957f097841c2d6ba";
            }

            set
            {
            }
        }

        public string password
        {
            get
            {
                return "YOUR_SERVICE_PASSWORD";
            }

            set
            {
            }
        }

        public string clientVersion
        {
            get
            {
                return "1.0.001";
            }
            set
            {
            }
        }
        public string channelId
        {
            get
            {
                return "YOUR_CHANNEL_ID";
            }

            set
            {
            }
        }

        public Bussiness[] businessContent
        {
            get
            {
                return new Bussiness[] { buss };
            }
            set
            {
            }
        }

        public LoginClass(string pkg)
        {
            buss = new Bussiness();
            buss.id = "1";
            buss.subPackage = pkg;
        }
    }
}
