/*
 * Wraps the request JSON in an AES-encrypted envelope, posts it, then decrypts and reads the
 * reply. When the reply code is 403, it forces a token refresh and retries once.
 */
using Common;
using Newtonsoft.Json.Linq;

namespace FPCY_Interface.FPCheck.CheckHttpFile
{
    class RequestHttpData
    {

        public static bool HttpResponseData(string HostAddress, string ReqParams, out string msg,bool resultToken=true)
        {
            string sendData = PackRequest(ReqParams);
            LogHelper.WriteLineHide("请求报文：" + HostAddress + "，明文：" + ReqParams);
            string response = HttpTlsHelper.Post(HostAddress, sendData);
            string result;
            bool rslt = ParseResponse(response, out result, out msg);
            LogHelper.WriteLineHide("返回报文：" + HostAddress + "，明文：" + result + "—" + msg);
            //code返回  403则token失效，需重新获取
            if (!rslt&&result== "403"&&resultToken)
            {
                if (Zt_Token_Req.GetToken(PublicVar.appid, PublicVar.passwd, true, out msg))
                {
                    return HttpResponseData(HostAddress, ReqParams, out msg, false);
                }
            }
            return rslt;
        }

        public static string PackRequest(string Params)
        {
            // Base64 output contains no quotes or backslashes, so it can go into the JSON string
            // without escaping.
            string encParams = AESHelper.AesEncrypt(Params, "AES_KEY_16_BYTES", "AES_IV_16_BYTES_");
            encParams = "{\"params\":\"" + encParams + "\"}";
            return encParams;

        }

        public static bool ParseResponse(string ResponseText, out string code, out string msg)
        {
            code = "";
            msg = "";
            if (string.IsNullOrEmpty(ResponseText))
            {
                msg="网络连接失败，数据获取为空";
                return false;
            }
            else
            {
                // Invalid Base64, a wrong key or non-JSON text throws here; HttpResponseData does
                // not catch it, so its callers must.
                ResponseText = AESHelper.AesDecrypt(ResponseText, "AES_KEY_16_BYTES", "AES_IV_16_BYTES_");
                JObject JSON = JObject.Parse(ResponseText);
                code = JSON["code"].ToString();
                // Only "200" counts as success. msg then carries the data field as text; otherwise
                // it carries the service's msg field.
                if (code == "200")
                {
                    msg = JSON["data"].ToString();
                    return true;
                }
                else
                {
                    msg= JSON["msg"].ToString();
                    return false;
                }
            }

        }
    }
}
