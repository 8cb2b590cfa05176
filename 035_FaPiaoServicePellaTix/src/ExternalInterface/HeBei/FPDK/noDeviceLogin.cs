/*
 * The HeBei deduction platform login without a device: the e-tax login ticket (DZSWJ_TGC) is posted
 * to the bureau's jump into the platform (033 tokenadmin.EtaxHost, "<EtaxHost>fpdk/goto"), which
 * answers the platform token of the ticket's taxpayer.
 */
using FaPiaoService.PellaTix.CommonBase;
using InterfaceModel;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Text;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK
{
    class noDeviceLogin
    {
        private static string LogFileName = "noDeviceLogin";

        /// <summary>
        /// Posts body to EtaxHost + path with the ticket as the DZSWJ_TGC cookie; null when it fails.
        /// </summary>
        public static JObject post(string path, string body, string dzswjTgc, ref string errMsg)
        {
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json;charset=UTF-8";
                    client.Headers[HttpRequestHeader.Cookie] = "DZSWJ_TGC=" + dzswjTgc;
                    JObject back = JObject.Parse(client.UploadString(tokenadmin.EtaxHost + path, body));
                    if ((bool?)back["success"] == true) return back;
                    errMsg = (string)back["message"] ?? "登录失败";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
                errMsg = "访问电子税务局失败";
            }
            return null;
        }

        public static bool login_hebei(string dzswjTgc, ref string errMsg, out string token)
        {
            JObject back = post("fpdk/goto", "{}", dzswjTgc, ref errMsg);
            token = back == null ? "" : (string)back["value"]["token"] ?? "";
            return token != "";
        }
    }
}
