/*
 * Builds signed GET URLs for two HTTP APIs. Each method encodes the Params payload, stamps the
 * call with a millisecond apiNo and a second-precision time, and signs the query fields plus a
 * secret key with uppercase MD5. It returns the full action URL with that signature as checkSum,
 * and the key itself is never put into the URL. Pack_EN365 first reloads its endpoint settings
 * from configuration.
 */
using System;
using System.Text;

namespace LANVIREX.Common
{
    public static class PackRequset
    {
        private static string prikey = "YOUR_PRIVATE_KEY";
        private static string pubkey = "YOUR_PUBLIC_KEY";
        private static string urlApi = "http://pay.example/yhsapi/";
        private static string apiUser = "YOUR_API_USER";
        private static string Version = "1.0.0";
        private static string ApiInterFace = "api/app/";

        private static string En365Prikey = "YOUR_EN365_PRIVATE_KEY";
        private static string En365Pubkey = "YOUR_EN365_PUBLIC_KEY";
        private static string urlApi_En365 = "http://center.example:30015/apiCenter";
        private static string Version_En365 = "1.0.0";
        private static string ApiInterFace_En365 = "api/h51ykp/";
        private static string En365ApiUser = "YOUR_EN365_API_USER";

        /// <summary>
        /// YHS网址封装
        /// </summary>
        public static string Pack_Yhs(string FuncName, string Params, int iType = 0)
        {
            string currentDir = System.Environment.CurrentDirectory;

            string stUpload = Base64.EncodeBase64(Encoding.UTF8, Params); //base64加密                
            string stHeadAdd = urlApi;
            if (!stHeadAdd[stHeadAdd.Length - 1].Equals('/')) stHeadAdd += "/";
            string apiNo = DateTimeHelper.currentTimeMillis().ToString();
            string datetime = DateTime.Now.ToString("yyyyMMddHHmmss");
            // The signed string lists its fields in alphabetical key order and uses the raw Params
            // rather than the Base64 form sent in p, so the checksum covers the decoded payload.
            string md5Str = string.Format("apiNo={0}&apiUser={1}&method={2}&p={3}&time={4}&version={5}&key={6}", apiNo, apiUser, FuncName, Params, datetime, Version, prikey);
            string md5CheckSum = MD5Helper.EncryptMD5(md5Str, Encoding.UTF8).ToUpper();
            // The Base64 payload is URL-encoded here because Base64 output can contain +, / and =
            // characters, which would otherwise be altered in a query string.
            string url = stHeadAdd + ApiInterFace + string.Format("action?apiNo={0}&apiUser={1}&checkSum={2}&method={3}&p={4}&time={5}&version={6}", apiNo, apiUser, md5CheckSum, FuncName, UrlEncode.urlEncode(stUpload), datetime, Version);
            return url;
        }

        /// <summary>
        /// TeltavanCenter365网址封装
        /// </summary>
        public static string Pack_EN365(string FuncName, string Params, int iType = 0)
        {
            string currentDir = System.Environment.CurrentDirectory;
            // The static fields are passed by ref so configured values can replace them, and
            // whatever is loaded stays in those fields for later calls.
            IniFileOpt.GetTeltaVanAPICfg(ref urlApi_En365, ref En365Prikey, ref En365ApiUser, ref Version_En365);
            //取公钥加密
            string aesStr = AESHelper.AesEncrypt(Params, En365Pubkey);
            aesStr = UrlEncode.urlEncode(aesStr); //url编码
            string stHeadAdd = urlApi_En365;
            if (!stHeadAdd.EndsWith("/")) stHeadAdd += "/";
            string apiNo = DateTimeHelper.currentTimeMillis().ToString();
            string datetime = DateTime.Now.ToString("yyyyMMddHHmmss");
            string md5Str = string.Format("apiNo={0}&apiUser={1}&method={2}&p={3}&time={4}&version={5}&key={6}", apiNo, En365ApiUser, FuncName, Params, datetime, Version_En365, En365Prikey);
            string md5CheckSum = MD5Helper.EncryptMD5(md5Str, Encoding.UTF8).ToUpper();
            string url = stHeadAdd + ApiInterFace_En365 + string.Format("action?apiNo={0}&apiUser={1}&checkSum={2}&method={3}&p={4}&time={5}&version={6}", apiNo, En365ApiUser, md5CheckSum, FuncName, aesStr, datetime, Version_En365);
            return url;
        }
    }
}
