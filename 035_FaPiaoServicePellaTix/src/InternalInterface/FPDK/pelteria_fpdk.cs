/*
 * Forwards a JSON request that names a function and its parameters to a dynamically invoked
 * pelteria_fpdk_x86 instance, then turns the outcome into a string result code. The public
 * InvokeFun validates the request, fills a missing Token from Cert through QyxxManager, and calls
 * the private overload. That overload picks the instance by the version from getVer and retries
 * transient errors. A call may be repeated after a failed Register.is_sq check or after a fresh
 * login, and a successful get_login registers the device on a background task.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using FaPiaoService.PellaTix.ExternalInterface.HuBei.pelteria_fpdk_x86;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ErrorCode = FaPiaoService.PellaTix.ExternalInterface.HuBei.pelteria_fpdk_x86.pelteria_fpdk_x86.ErrorCode;

namespace FaPiaoService.PellaTix.InternalInterface.FPDK
{
    class pelteria_fpdk
    {
        /// <summary>
        /// Returns "30001" when func or params is missing, otherwise the code from GetErrorStr;
        /// respStr and errMsg come from the last call made.
        /// </summary>
        public static string InvokeFun(string reqStr, out string respStr, out string errMsg)
        {
            var jobject = JObject.Parse(reqStr);
            if (jobject["func"] == null || string.IsNullOrWhiteSpace(jobject["func"].ToString()))
            {
                errMsg = "内层请求报文func不能为空!";
                respStr = "";
                return "30001";
            }
            var funName = jobject["func"].ToString();
            if (jobject["params"] == null)
            {
                errMsg = "内层请求报文params不能为空!";
                respStr = "";
                return "30001";
            }
            // A Token is looked up from Cert only when Cert is non-blank and Token is missing or
            // blank, so a Token the caller supplied is kept.
            if(jobject["params"]["Cert"] != null && !string.IsNullOrWhiteSpace(jobject["params"]["Cert"].ToString()))
            {
                if (jobject["params"]["Token"] == null || string.IsNullOrWhiteSpace(jobject["params"]["Token"].ToString()))
                    jobject["params"]["Token"] = QyxxManager.GetFpdkToken(jobject["params"]["Cert"].ToString());
            }
            var errCode = InvokeFun(funName, JsonConvert.SerializeObject(jobject["params"]), out respStr, out errMsg, 2);
            if (errCode == ErrorCode.OK)
            {
                // The Cert value is used whenever the Cert key exists, even if blank, and sqm
                // otherwise. If is_sq returns false, the same request is sent once more and its
                // result replaces the first.
                var sq = (jobject["params"]["Cert"] == null) ? jobject["params"]["sqm"].ToString() : jobject["params"]["Cert"].ToString();
                if (!Register.is_sq(respStr, sq))
                    errCode = InvokeFun(funName, JsonConvert.SerializeObject(jobject["params"]), out respStr, out errMsg,2);
            }
            // InnerError6 with a Cert key triggers a fresh login. If no token comes back, the
            // InnerError6 code is returned with the earlier errMsg; otherwise the call is repeated
            // with the new Token.
            if(errCode == ErrorCode.InnerError6 && jobject["params"]["Cert"] != null)
            {
                jobject["params"]["Token"] = QyxxManager.LoginAndGetFpdkToken(jobject["params"]["Cert"].ToString());
                if (string.IsNullOrWhiteSpace(jobject["params"]["Token"].ToString()))
                {
                    return GetErrorStr(errCode, ref errMsg);
                }
                    errCode = InvokeFun(funName, JsonConvert.SerializeObject(jobject["params"]), out respStr, out errMsg, 2);
            }
            try
            {

                // After a get_login that returns 0, the response token is passed to AddTaxDevice
                // on a task this method does not wait for. The catch covers only the synchronous
                // part, so failures inside the task, such as a missing sqm, dqbm or password key,
                // are not seen here.
                if ((int)errCode == 0 && funName == "get_login")
                {
                    var jresp = JObject.Parse(respStr);
                    Task.Factory.StartNew(() => {
                        QyxxManager.AddTaxDevice(jobject["params"]["sqm"].ToString(), jobject["params"]["dqbm"].ToString(), jobject["params"]["password"].ToString(), jresp["token"].ToString());
                    });
                }
            }
            catch { }

            return GetErrorStr(errCode, ref errMsg);
        }

        /// <summary>
        /// OK gives "10000" and sets errMsg to 成功. IncorrectArgument with exactly the empty-token
        /// message gives "30000" and 请先登录. Any other value gives its number plus 41000 (7 gives
        /// "41007") and keeps errMsg as the call set it.
        /// </summary>
        private static string GetErrorStr(ErrorCode errCode,ref string errMsg)
        {
            string code;
            switch (errCode)
            {
                case ErrorCode.OK:
                    code = "10000";
                    errMsg = "成功";
                    break;
                case ErrorCode.IncorrectArgument:
                    if (errMsg == "身份令牌不能为空！")
                    {
                        code = "30000";
                        errMsg = "请先登录";
                    }
                    else
                        code = ((int)errCode + 41000).ToString();
                    break;
                default:
                    code = ((int)errCode + 41000).ToString();
                    break;
            }
            return code;
        }



        /// <summary>
        /// Log name used by ini and getVer when they record exceptions.
        /// </summary>
        private static string LogFileName = "pelteria_fpdk";



        /// <summary>
        /// Retries InnerError3 and InnerError4 after a 500 ms pause, lowering retry each time, so
        /// retry 2 means at most three calls and about one second of blocking sleep. getVer runs on
        /// every attempt, but it makes no request once a version is cached.
        /// </summary>
        private static ErrorCode InvokeFun(string funName, string reqStr,out string respStr,out string errMsg,int retry)
        {
            var dll = pelteria_fpdk_x86.GetIns(getVer(reqStr));
            var error = dll.DynamicInvoke(funName, reqStr, out respStr, out errMsg);
            if (retry>0 && new[] { ErrorCode.InnerError3, ErrorCode.InnerError4 }.Contains(error))
            {
                System.Threading.Thread.Sleep(500);
                return InvokeFun(funName, reqStr, out respStr, out errMsg, --retry);
            }
            return error;
        }

        /// <summary>
        /// Reads key name from section v_ixratra of config.ini in the application base directory; a
        /// missing file or a read error (logged) yields the default.
        /// </summary>
        private static string ini(string name, string defule)
        {
            try
            {
                var ipath = AppDomain.CurrentDomain.BaseDirectory + "config.ini";
                if (System.IO.File.Exists(ipath))
                {
                    var ini = new FaPiaoService.PellaTix.CommonBase.Config.IniFile(ipath);
                    return ini.ReadString("v_ixratra", name, defule);
                }
            }
            catch (Exception e)
            {
                FaPiaoService.PellaTix.CommonBase.LogHelper.Log(LogFileName, e.ToString());
            }
            return defule;
        }
        static string v_ixratra_ = "";
        /// <summary>
        /// Resolved once, from the ver key or the built-in default when that is empty; the result
        /// is then never empty, so config.ini is not read again.
        /// </summary>
        static string v_ixratra {
            get
            {
                var defule = "https://v.invoice-config.example/fapiaoProject";
                if (string.IsNullOrEmpty(v_ixratra_))
                {
                    v_ixratra_ = ini("ver", defule);
                }
                if (string.IsNullOrEmpty(v_ixratra_))
                    v_ixratra_ = defule;
                return v_ixratra_;
            }
        }

        /// <summary>
        /// Holds the cached version; an empty value means not yet resolved, so a failed lookup is
        /// retried on the next call.
        /// </summary>
        static string Ver_ = "";
        /// <summary>
        /// POSTs the request's dqbm to the configuration service and takes data.zfbbh. If that
        /// value is absent, a second endpoint is queried and key3 is cut at its last dot, so
        /// "3.1.7" becomes "3.1". Returns "" when dqbm is missing, a request fails, or key3 is
        /// absent or has no dot. A failed first request skips the second endpoint.
        /// </summary>
        private static string getVer(string reqStr)
        {
            if (!string.IsNullOrEmpty(Ver_))
            {
                return Ver_;
            }
            try
            {
                var obj = JObject.Parse(reqStr);
                var dqbm = obj["dqbm"].ToString();
                var pt_url = v_ixratra + "/service/config/getZfConfigInfo";
                HttpWebRequest ptHttpWebRequest = (HttpWebRequest)HttpWebRequest.Create(pt_url);
                ptHttpWebRequest.Method = "POST";
                ptHttpWebRequest.Timeout = 180000;
                ptHttpWebRequest.ContentType = "application/json;charset=UTF-8";
                ptHttpWebRequest.WriteRequestStreamString("{\"dqbm\": \"" + dqbm + "\"}");
                // 获取响应的信息
                string ptHtml;
                using (HttpWebResponse ptHttpWebResponse = (HttpWebResponse)ptHttpWebRequest.GetResponseSwitch())
                using (var ptReader = new StreamReader(ptHttpWebResponse.GetResponseStream(), Encoding.GetEncoding(string.IsNullOrEmpty(ptHttpWebResponse.CharacterSet) ? "utf-8" : ptHttpWebResponse.CharacterSet)))
                {
                    ptHtml = ptReader.ReadToEnd();
                }
                JObject jObj;
                try {
                    jObj = JObject.Parse(ptHtml);
                    Ver_ = jObj["data"]["zfbbh"].ToString();
                    return Ver_;
                    
                }
                catch { }
                ptHttpWebRequest = (HttpWebRequest)HttpWebRequest.Create("https://fpdk.hebei.chinatax.gov.cn/NSbsqWW/test.do?id=testenv");
                ptHttpWebRequest.Method = "get";
                ptHttpWebRequest.Timeout = 180000;
                using (HttpWebResponse ptHttpWebResponse = (HttpWebResponse)ptHttpWebRequest.GetResponseSwitch())
                using (var ptReader = new StreamReader(ptHttpWebResponse.GetResponseStream(), Encoding.GetEncoding(string.IsNullOrEmpty(ptHttpWebResponse.CharacterSet) ? "utf-8" : ptHttpWebResponse.CharacterSet)))
                {
                    ptHtml = ptReader.ReadToEnd();
                }
                try
                {
                    jObj = JObject.Parse(ptHtml);
                    Ver_ = jObj["key3"]==null?"": jObj["key3"].ToString().Remove(jObj["key3"].ToString().LastIndexOf('.'));

                    return Ver_;

                }
                catch { }
                
                return "";
            }
            catch (Exception ee)
            {
                LogHelper.Log(LogFileName, ee.ToString());
                return "";
            }
        }
    }
}
