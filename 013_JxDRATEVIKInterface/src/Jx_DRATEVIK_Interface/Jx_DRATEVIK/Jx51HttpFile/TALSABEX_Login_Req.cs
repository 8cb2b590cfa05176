/*
 * Gets an access token for a taxpayer identifier and sends two kinds of login request.
 * GetAccessToken AES-encrypts and URL-encodes the identifier and fills it into QyxxInfo.UrlToken.
 * It fetches the reply with HttpTlsHelper.Get and Base64-decodes it to JSON. When the reply's code
 * is "200", it writes the token and expiry to PublicVar.Ini. DeviceLogin and NoDeviceLogin build a
 * JSON envelope by hand and pass it to RequestHttpData.HttpResponseData, and each returns a bool
 * with details in out parameters.
 */
using Common;
using Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51JsonModel;
using JxPublicInterface;
using JxPublicInterface.InterfaceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.Web;

namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile
{
    class TALSABEX_Login_Req
    {
        /// <summary>
        /// 在线和离线一样，获取之后都保存至本地
        /// </summary>
        public static bool GetAccessToken(string qysh, out string token, out string expirationtime, out string error)
        {
            token = "";
            expirationtime = "";
            error = "";

            try
            {
                string sign_qysh = AESHelper.AesEncrypt(qysh, "YOUR_AES_KEY_16B", "YOUR_AES_IV_16BY");
                // Any characters in the ciphertext that are reserved in a URL are escaped here,
                // before the value is formatted into the query string.
                string urlqysh = HttpUtility.UrlEncode(sign_qysh);

                string url = string.Format(QyxxInfo.UrlToken, urlqysh);

                string jsonBack = HttpTlsHelper.Get(url);
                if (string.IsNullOrEmpty(jsonBack))
                {
                    error = "Toekn数据获取为空";
                    return false;
                }
                // The reply body is treated as Base64-encoded UTF-8 text and decoded before it is
                // parsed as JSON.
                string jsonBK = Base64.DecodeBase64(Encoding.UTF8, jsonBack);

                JObject jbackToken = (JObject)JsonConvert.DeserializeObject(jsonBK);
                // If the JSON has no "code" key, the indexer yields null and ToString throws. The
                // catch then turns this into a false return with the exception text in error.
                if (jbackToken["code"].ToString() == "200")
                {
                    token = jbackToken["token"].ToString();
                    expirationtime = jbackToken["expirationtime"].ToString();
                    error = "";
                    // Token and expiry are cached in section JxYsToken with the identifier
                    // appended to each key. For example, qysh "A1" gives keys "TokenA1" and
                    // "TimeStampA1", so several identifiers are stored side by side. The write
                    // happens only on code "200".
                    PublicVar.Ini.WriteString("JxYsToken", "Token" + qysh, token);
                    PublicVar.Ini.WriteString("JxYsToken", "TimeStamp" + qysh, expirationtime);

                    return true;
                }
                else
                {
                    error = "获取Token失败，失败码：" + jbackToken["code"].ToString();
                    return false;
                }
            }
            catch (Exception e)
            {
                // error carries the full exception text, including the stack trace, not just the
                // message.
                error = "获取AccessToken失败:" + e.ToString();
                return false;
            }
        }

        /// <summary>
        /// 有盘登录
        /// </summary>
        public static bool DeviceLogin(string Pwd, out StringBuilder msg)
        {
            msg = new StringBuilder();

            // JsonConvert.ToString quotes and escapes the password, so a quote or backslash in it
            // cannot break the JSON. The area is fixed, and typeOfService is "01" here against
            // "14" in NoDeviceLogin.
            string _sendJson = "{\"area\":\"11300000000\",\"typeOfService\":\"01\",\"data\":{\"password\":" + JsonConvert.ToString(Pwd) + "}}";

            bool _s = RequestHttpData.HttpResponseData("jx/client/immed/login", _sendJson, out msg, false);

            return _s;
        }

        public static bool NoDeviceLogin(string account, string Pwd, out StringBuilder msg)
        {
            msg = new StringBuilder();
            // The envelope is the same as in DeviceLogin but with typeOfService "14" and an
            // escaped account next to the password. It goes to the noDisklogin endpoint.
            string _sendJson = "{\"area\":\"11300000000\",\"typeOfService\":\"14\",\"data\":{\"account\":" + JsonConvert.ToString(account) + ",\"password\":" + JsonConvert.ToString(Pwd) + "}}";

            bool _s = RequestHttpData.HttpResponseData("jx/client/immed/noDisklogin", _sendJson, out msg, false);

            return _s;
        }
    }
}
