using Newtonsoft.Json;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace FaPiaoService.PellaTix.InternalInterface.OutApi
{
    class LANVIREXApi
    {
        public static string LogPath = AppDomain.CurrentDomain.BaseDirectory + "Log\\LANVIREXApi";
        static string Kp_key = "YOUR_AES_KEY_16B";
        public static string GetBackSvrUrl(string port)
        {
            IniFile inifile = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "SelteNia.ini");
            string url = inifile.ReadString("config", port, "");
            return url;
        }
        static string urlBase=null;
        static string jzkpUrl = null;
        public static string urlbase 
        { 
            get 
            {
                if (string.IsNullOrEmpty(urlBase))
                {
                    urlBase = GetBackSvrUrl("fpcurl");
                }
                return urlBase;
            }
            set
            {
                urlBase = value;
            }
        }
        public static string JzkpUrl
        {
            get
            {
                if (string.IsNullOrEmpty(jzkpUrl))
                {
                    jzkpUrl = GetBackSvrUrl("jzkpurl");
                }
                return jzkpUrl;
            }
            set
            {
                jzkpUrl = value;
            }
        }

        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="str">需要加密的字符串</param>
        /// <param name="key">密钥</param>
        /// <returns>加密后的字符串</returns>
        public static string AesEncrypt(string str, string key, string iv)
        {
            if (string.IsNullOrEmpty(str)) return null;
            byte[] k = AESHelper.Encrypt(Encoding.UTF8.GetBytes(str), Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7);
            return Convert.ToBase64String(k, 0, k.Length);
            
        }
       
        public static bool UploadInvoice(string kpxx,string cplx,string savemodel,string id, string resultMsg, out string error)
        {
            string url = JzkpUrl + "jzkp/webkp/addInvoiceinfo";
            string responseFromServer = "";
            error = "";
            string data = AesEncrypt(JsonConvert.SerializeObject(SaasFuncs.FPKJXX_FPCkpxx(kpxx,cplx,savemodel,id,resultMsg)), LANVIREXApi.Kp_key, LANVIREXApi.Kp_key);
            responseFromServer = HttpPost(url, "{\"data\":\"" + (UrlEncode(data)) + "\"}","","",900000,true);
            if (!string.IsNullOrEmpty(responseFromServer))
            {
                ApiResponse result= JsonConvert.DeserializeObject<ApiResponse>(responseFromServer);
                if(result.code=="200")return true;
                error = "开票信息上传失败:"+ result.message+";";
            }
            else
            {
                
                error = "开票信息上传失败:网络异常;";
            }
            return false;
        }
        public static bool UpdateInvoice(string kpxx, out string error)
        {
            string url = JzkpUrl + "jzkp/webkp/updateInvoiceinfo";
            string responseFromServer = "";
            error = "";
            string data = AesEncrypt(JsonConvert.SerializeObject(SaasFuncs.FPKJXXBack_FPCkpxx(kpxx)), LANVIREXApi.Kp_key, LANVIREXApi.Kp_key);
            responseFromServer = HttpPost(url, "{\"data\":\"" + (UrlEncode(data)) + "\"}", "", "", 900000, true);
            if (!string.IsNullOrEmpty(responseFromServer))
            {
                ApiResponse result = JsonConvert.DeserializeObject<ApiResponse>(responseFromServer);
                if (result.code == "200") return true;
                error = "开票信息更新失败:" + result.message + ";";
            }
            else
            {
                error = "开票信息更新失败:网络异常;";
            }
            return false;
        }

        /// <summary>
        /// 纳税人模糊查询
        /// </summary>
        /// <param name="mhcx"></param>
        /// <param name="qys"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool QueryEnterprises(string qysh, string mhcx, out List<bdEntMessage> qys, out string error)
        {
            qys = new List<bdEntMessage>();
            string url = JzkpUrl + "jzkp/appXxkp/bdEntMessage";
            string responseFromServer = "";
            error = "";
            try
            {
                string data = AesEncrypt(JsonConvert.SerializeObject(new { qysh = qysh ?? "", qymc = mhcx ?? "" }), LANVIREXApi.Kp_key, LANVIREXApi.Kp_key);
                responseFromServer = HttpPost(url, "{\"data\":\"" + (UrlEncode(data)) + "\"}", "", "", 900000, true);
                if (!string.IsNullOrEmpty(responseFromServer))
                {
                    qys = JsonConvert.DeserializeObject<List<bdEntMessage>>(responseFromServer);
                    return true;
                }
                else
                {
                    error = "查询失败:网络异常;";
                    return false;
                }
            }
            catch
            {
                error = "查询失败:网络异常;";
                return false;
            }

        }
        #region 对字符串进行URLEncode转码操作
        /// <summary>

        /// 实现URLEncode编码操作

        /// </summary>

        /// <param name="str">参数字符</param>

        /// <returns>返回已编码的参考字符</returns>

        private static string UrlEncode(string str)
        {
            StringBuilder strResult = new StringBuilder();
            byte[] temp = System.Text.Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < temp.Length; i++)
            {
                strResult.Append("%" + Convert.ToString(temp[i], 16));

            }
            return strResult.ToString();//小写的16进制
        }
        #endregion
        public static string HttpPost(string Url, string postDataStr,string token,string qysh="",int Timeout=900000, bool fpc=true)
        {
            return "";
        }
    }
    /// <summary>
    /// 企业信息
    /// </summary>
    public class bdEntMessage
    {
        [JsonProperty("qysh")]
        public string TaxpayerId;//纳税人识别号
        [JsonProperty("qymc")]
        public string EnterpriseName;//企业名称
        [JsonProperty("dzdh")]
        public string AddressPhone;//地址电话
        [JsonProperty("yhzh")]
        public string BankAccount;//银行账号
    }
}
