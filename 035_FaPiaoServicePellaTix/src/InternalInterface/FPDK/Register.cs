/*
 * The licence check of the deduction platform calls: is_sq asks the licence server (config.ini
 * [register] url beside the program) whether the authorisation code or device (sq) is licensed.
 * Without an address, an answer or a yes from the server it is not.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Text;

namespace FaPiaoService.PellaTix.InternalInterface.FPDK
{
    class Register
    {
        private static string LogFileName = "Register";

        public static bool is_sq(string respStr, string sq)
        {
            try
            {
                string ipath = AppDomain.CurrentDomain.BaseDirectory + "config.ini";
                string url = System.IO.File.Exists(ipath) ? new IniFile(ipath).ReadString("register", "url", "") : "";
                if (string.IsNullOrEmpty(url))
                    return false;
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json;charset=UTF-8";
                    JObject back = JObject.Parse(client.UploadString(url, JsonConvert.SerializeObject(new { sq = sq })));
                    return (string)back["code"] == "0" && (bool?)back["sq"] == true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                return false;
            }
        }
    }
}
