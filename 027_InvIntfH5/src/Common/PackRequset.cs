/*
 * Builds signed GET URLs for two invoicing endpoints. Each packer takes a method name and a
 * parameter string and encodes the parameters for the query. It computes an upper-cased MD5
 * checksum over the fields in a fixed order plus a private key, then appends everything to a base
 * address. Pack_Yhs Base64-encodes the parameters using fixed settings. Pack_EN365 first lets an
 * INI reader override its settings and then AES-encrypts the parameters. Both write the checksum
 * and the URL to a log file whose name starts with the current day as yyyyMMdd.
 */
using InvIntf_H5;
using System;
using System.Text;

namespace Common
{
    public static class PackRequset
    {
        static string prikey = "YOUR_PRIVATE_KEY";

        static string pubkey = "YOUR_AES_KEY_16B";
        static string urlApi = "http://invoice-api.example/yhsapi/";

        static string apiUser = "YOUR_API_USER";

        static string Version = "1.0.0";

        static string ApiInterFace = "api/app/";

         /// <summary>
         /// 易开票请求报文
         /// </summary>
         /// <param name="FuncName">方法名</param>
         /// <param name="Params">业务参数</param>
         /// <param name="iType">报文格式类型</param>
         /// <returns></returns>
        public static string Pack_Yhs(string FuncName, string Params, int iType = 0)
        {
            string dllPath = Environment.CurrentDirectory;
            string base64Params = UrlEncode.urlEncode(Base64.EncodeBase64(Encoding.UTF8, Params));
         
            //处理http地址的格式
            string url = urlApi;
            // Appends a trailing slash only when one is missing, so the interface path joins
            // cleanly. Indexing the last character requires a non-empty address.
            if (url[url.Length - 1] != '/')
                url += "/";
            
            //获取时间戳
            string apiNo = DateTimeHelper.currentTimeMillis().ToString();
            string time = DateTime.Now.ToString("yyyyMMddHHmmss");
            // The checksum covers the raw Params, not the encoded form sent as p. Fields are in
            // alphabetical order with the private key last, so changing the order, the separators
            // or which form of p is hashed changes the checksum.
            string _CheckSumParm = "apiNo=" + apiNo + "&apiUser=" + apiUser
                 + "&method=" + FuncName + "&p=" + Params
                 + "&time=" + time + "&version=" + Version
                 + "&key=" + prikey;
            string checkSum = MD5Helper.EncryptMD5(_CheckSumParm, Encoding.UTF8).ToUpper();
            LogHelper.WriteLine(DateTime.Now.ToString("yyyyMMdd") + "Pack.log", "checkSum>>" + checkSum);

            // apiNo and time are computed once and reused here, so the URL carries exactly the
            // values that were signed.
            string jkUrl = url + ApiInterFace + "action?apiNo=" + apiNo + "&apiUser=" + apiUser
                + "&checkSum=" + checkSum + "&method=" + FuncName + "&p=" + base64Params + "&time=" + time
                + "&version=" + Version;
            LogHelper.WriteLine(DateTime.Now.ToString("yyyyMMdd") + "Pack.log", "url>>" + jkUrl);
            LogHelper.WriteLine(DateTime.Now.ToString("yyyyMMdd") + "Pack.log", "");
            return jkUrl;
        }

        static string En365Prikey = "YOUR_PRIVATE_KEY";
        static string En365Pubkey = "YOUR_AES_KEY_16B";
        static string urlApi_En365 = "http://192.168.12.16:13005/teltavanCenter";
        
        static string Version_En365 = "1.0.0";
        static string ApiInterFace_En365 = "api/h51ykp/";
        static string En365ApiUser = "YOUR_API_USER";

        /// <summary>
        /// 365开票请求报文
        /// </summary>
        /// <param name="FuncName">方法名</param>
        /// <param name="Params">业务参数</param>
        /// <param name="iType">报文格式类型 </param>
        /// <returns></returns>
        public static string Pack_EN365 ( string FuncName, string Params, int iType = 0 )
        {
            string dllPath = Environment.CurrentDirectory;
            // 从ini读取接口配置
            IniFileOpt.GetTeltaVanAPICfg( ref urlApi_En365, ref En365Prikey, ref En365ApiUser, ref Version_En365 );
            // Settings are passed by ref to IniFileOpt.GetTeltaVanAPICfg just above, so that call
            // can replace the address, private key, user and version held in these static fields;
            // the AES key is not among them. The two-argument overload makes En365Pubkey both key
            // and IV in CBC mode.
            string base64Params = AESHelper.AesEncrypt( Params, En365Pubkey ); // 公钥加密            
            LogHelper.WriteLine( DateTime.Now.ToString("yyyyMMdd") + "Pack.log", "AES>>" + base64Params );
            // Base64 output can contain +, / and =, so it is URL-encoded before being placed in
            // the query string.
            base64Params = UrlEncode.urlEncode( base64Params );
            LogHelper.WriteLine( DateTime.Now.ToString("yyyyMMdd") + "Pack.log", "URL>>" + base64Params );

            //处理http地址的格式
            string url = urlApi_En365;

            // EndsWith returns false for an empty address instead of throwing, unlike the index
            // check in Pack_Yhs.
            if (!url.EndsWith( "/" ))
                url += "/";

            //获取时间戳
            string apiNo = DateTimeHelper.currentTimeMillis().ToString();
            string time = DateTime.Now.ToString("yyyyMMddHHmmss");
            // Signed the same way as Pack_Yhs: the checksum hashes the plain Params, not the
            // encrypted text sent as p.
            string _CheckSumParm = "apiNo=" + apiNo + "&apiUser=" + En365ApiUser
                 + "&method=" + FuncName + "&p=" + Params
                 + "&time=" + time + "&version=" + Version_En365
                 + "&key=" + En365Prikey;
            string checkSum = MD5Helper.EncryptMD5(_CheckSumParm, Encoding.UTF8).ToUpper();
            LogHelper.WriteLine(DateTime.Now.ToString("yyyyMMdd") + "Pack.log", "checkSum>>" + checkSum);

            string jkUrl = url + ApiInterFace_En365 + "action?apiNo=" + apiNo + "&apiUser=" + En365ApiUser
                + "&checkSum=" + checkSum + "&method=" + FuncName + "&p=" + base64Params + "&time=" + time
                + "&version=" + Version_En365;
            LogHelper.WriteLine(DateTime.Now.ToString("yyyyMMdd") + "Pack.log", "url>>" + jkUrl);
            LogHelper.WriteLine(DateTime.Now.ToString("yyyyMMdd") + "Pack.log", "");
            return jkUrl;
        }
    }
}
