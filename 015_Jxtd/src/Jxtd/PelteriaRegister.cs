/*
 * Registration of the company (its tax number as the authorisation code) with the service at
 * [JxHBToken] HbServiceUrl of JxConfig.ini: checked once a day, kept in PelteriaKhzcinfoMgr.dll;
 * only the service's answer "0" registers.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Common;

namespace Jxtd
{
    class PelteriaRegister
    {
        public static bool MyUserRegister(PublicVar PublicVar)
        {
            IniFile local = new IniFile(PublicVar.AppPath + "PelteriaKhzcinfoMgr.dll");
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            if (local.ReadString(PublicVar.G_Qysh, "DQSJ", "") == today) return true;
            string url = new IniFile(AppDomain.CurrentDomain.BaseDirectory + @"JxFile\JxConfig.ini").ReadString("JxHBToken", "HbServiceUrl", "");
            if (string.IsNullOrEmpty(url)) return false;
            string sqm = PublicVar.G_Qysh;
            if (Post(url + "hbRegisterVerify", "{\"qymc\":\"" + PublicVar.G_Qymc + "\",\"sqm\":\"" + sqm + "\"}") == "0"
                || Post(url + "hbRegisterAuthority", "{\"qymc\":\"" + PublicVar.G_Qymc + "\",\"sqm\":\"" + sqm + "\",\"jzsj\":\"" + DateTime.Now.AddYears(1).ToString("yyyy-MM-dd HH:mm:ss") + "\"}") == "0")
            {
                local.WriteString(PublicVar.G_Qysh, "DQSJ", today);
                return true;
            }
            return false;
        }

        static string Post(string url, string json)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    return Encoding.UTF8.GetString(client.UploadData(url, Encoding.UTF8.GetBytes(json)));
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("PelteriaRegister:" + url + "," + ex.Message);
                return "";
            }
        }
    }
}
