/*
 * Obtains the access token for the checking service. GetToken returns at once if a cached token
 * exists and a fresh one was not requested. Otherwise HttpResponseData wraps the AES-encrypted
 * credentials with PackRequest and posts them through HttpTlsHelper.TokenPost. ParseResponse then
 * decrypts the reply and extracts the token. A successful token is kept in PublicVar.AccessToken
 * and written to the ini file under section FPCYToken, key Token. A failed attempt is repeated
 * once.
 */
using Common;
using Newtonsoft.Json.Linq;
using System;

namespace FPCY_Interface.FPCheck.CheckHttpFile
{
    /// <summary>
    /// Token获取报文
    /// </summary>
    class Zt_Token_Req
    {
        /// <summary>
        /// Token 获取
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="passwd"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool GetToken(string appid, string passwd, bool tokenIsReq,out string error)
        {
            error = "";    
            try
            {
                // Passing tokenIsReq as true forces a new request even when a token is already
                // cached.
                if (!tokenIsReq && !string.IsNullOrEmpty(PublicVar.AccessToken))
                    return true;

                string ReqParams = "{\"appid\":\"" + appid + "\",\"passwd\":\"" + passwd + "\"}";
              

                bool blnSucceed = HttpResponseData(PublicVar.Url + "middleground/gateway2/auth/v1.0/auth-bin/token/get", ReqParams, out error);

                return blnSucceed;
            }
            catch (Exception except)
            {
                // Exceptions are logged and turned into false. In that case no message is set in
                // error.
                LogHelper.WriteLine("Zt_Token_Req.cs-GetToken()," + except.Message);
                return false;
            }
        }

        /// <summary>
        /// 返回报文
        /// </summary>
        /// <param name="ResponseText"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool HttpResponseData(string HostAddress, string ReqParams,out string error, bool resultToken = true)
        {
            error = "";
            string ReqText = PackRequest(ReqParams);
            LogHelper.WriteLineHide("Toekn请求报文：" + HostAddress + "，密文：" + ReqText);

            string ResponseText = HttpTlsHelper.TokenPost(HostAddress, ReqText);
            string Code = "", Token = "";
            // ParseResponse reuses its Token output: it holds the token on success and the failure
            // message otherwise.
            bool blnSucceed = ParseResponse(ResponseText, out Code, out Token);
            LogHelper.WriteLineHide("Token返回报文：" + HostAddress + "，密文：" + ResponseText + "，明文：" + Code);
            if (blnSucceed)
            {
                PublicVar.AccessToken = Token;
                //将获取到的Token保存到本地
                PublicVar.Ini.WriteString("FPCYToken", "Token", Token);
            }
            else
            {
                // On failure, the message from ParseResponse becomes the error text.
                error = Token;

                if (resultToken)
                {
                    // The retry passes resultToken as false, so there are at most two requests in
                    // total. The retry's error replaces this attempt's error.
                    blnSucceed = HttpResponseData(HostAddress, ReqParams, out error, false);
                }
            }
            return blnSucceed;
        }

        /// <summary>
        /// 密文
        /// </summary>
        /// <param name="ReqParams"></param>
        /// <returns></returns>
        public static string PackRequest(string Params)
        {
            //进行AES加密,界面固定入参
            string aesText = AESHelper.AesEncrypt(Params, "<aes-key>", "<aes-iv>");
            //请求数据串　
            aesText = "{\"params\":\"" + aesText + "\"}";
            // The body is a JSON object whose single params member holds the ciphertext. The reply
            // is expected as ciphertext under the same key and IV.
            return aesText;
        }

        /// <summary>
        /// 获取返回值后进行解析
        /// </summary>
        /// <param name="ResponseText"></param>
        /// <param name="Token"></param>
        /// <returns></returns>
        public static bool ParseResponse(string ResponseText, out string Code, out string Token)
        {
            Code = "";
            Token = "";
            // An empty or null reply counts as a failure, so HttpResponseData still makes its one
            // retry.
            if (string.IsNullOrEmpty(ResponseText))
            {
                Token = "网络连接失败，数据获取为空";
                return false;
            }

            // The whole reply is decrypted before JSON parsing. A malformed result throws, and the
            // exception is caught in GetToken.
            ResponseText = AESHelper.AesDecrypt(ResponseText, "<aes-key>", "<aes-iv>");

            JObject oJson = JObject.Parse(ResponseText);

            //状态码码
            Code = oJson["code"].ToString();

            // Only the string "200" counts as success, and the token is read from data.token. Any
            // other code returns the msg text in Token.
            if (Code == "200")
            {
                Token = ((JObject)oJson["data"])["token"].ToString();

                return true;
            }
            else
            {
                Token = oJson["msg"].ToString();
                return false;
            }
        }

    }
}
