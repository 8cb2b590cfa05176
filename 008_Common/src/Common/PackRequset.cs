/*
 * Builds a signed query-string request and reads the JSON reply. Pack_EN365 first refreshes the
 * user, private key and version from configuration through ref parameters. It then signs the
 * plaintext parameters with an uppercased MD5 over a fixed field order ending in the private key.
 * Last, it AES-encrypts and URL-encodes those parameters for the request. AnalyzeResp reports
 * success when code is "0".
 */
using System;
using Common;
using System.Text;
using System.Web.Security;
using Newtonsoft.Json.Linq;

namespace Common
{
    static class PackRequset
    {
        static string En365Prikey = "YOUR_API_PRIVATE_KEY";
        static string En365Pubkey = "YOUR_AES_KEY_16B";
        static string Version_En365 = "1.0.0";
        static string En365ApiUser = "YOUR_API_USER";


        public static string Pack_EN365(string FuncName, string Params)
        {
            //读取文件验签数据
            FenteRio.PublicVar.GetTeltaVanAPICfg(ref En365Prikey, ref En365ApiUser, ref Version_En365);
            //组装公共参数
            string apiNo = currentTimeMillis().ToString();
            string time = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            // The checksum covers the plaintext Params, not the encrypted P, and appends the
            // private key, which is left out of the request that is sent.
            string ss = "apiNo=" + apiNo + "&apiUser=" + En365ApiUser + "&method=" + FuncName + "&p=" + Params + "&time=" + time + "&version=" + Version_En365 + "&key=" + En365Prikey;
            string checkSum = MD5Helper.EncryptMD5(ss, Encoding.UTF8).ToUpper();

            string P = AESHelper.AesEncrypt(Params, En365Pubkey);
            P = Common.UrlEncode.urlEncode(P);
            string ReqContent = "apiNo=" + apiNo + "&apiUser=" + En365ApiUser + "&checkSum=" + checkSum + "&method=" + FuncName + "&p=" + P + "&time=" + time + "&version=" + Version_En365;
            return ReqContent;
        }

        public static long currentTimeMillis()
        {
            // DateTime.Now is local time, so the result differs from true Unix milliseconds by the
            // local UTC offset.
            return (long)(DateTime.Now - Jan1st1970).TotalMilliseconds;
        }

        public static bool AnalyzeResp(string resp, ref string code, ref string errormsg, ref string data)
        {
            if (resp == "") return false;
            JObject jResp;
            jResp = JObject.Parse(resp);
            code = jResp["code"].ToString();
            errormsg = jResp["msg"].ToString();
            if (code == "0")  data = jResp["data"].ToString();
            return code == "0";

        }

        private static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0);
    }
}
