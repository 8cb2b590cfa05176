/*
 * Wraps every platform call in one round trip. The inner JSON is encrypted into a datagram,
 * compressed when long, and placed in an outer envelope signed with HMAC-SHA256. That envelope is
 * posted to the platform URL plus the interface code, and the reply is checked, decrypted and
 * handed back. PackRequest and GetDatagram build the outgoing side, ParseResponse and
 * ParseDatagram undo it, and Lanvirex_Common_Http ties them together, logs both sides per interface
 * code and retries once after a token refresh. Certificates, passwords, token and signing key all
 * come from _51CaToken.
 */
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PublicInterface;
using System;
using System.Linq;
using System.Text;

namespace InvIntf_H5
{
    #region 请求报文结构

    /// <summary>
    /// 请求报文
    /// </summary>
    class _51InvReqParams
    {
        /// <summary>发票接口代码</summary>
        public string interfaceCode { get; set; }

        /// <summary>压缩形式</summary>
        public string zipCode { get; set; }

        /// <summary>加密方式</summary>
        public string encryptCode { get; set; }

        /// <summary>令牌</summary>
        public string access_token { get; set; }

        /// <summary>信封</summary>
        public string datagram { get; set; }

        /// <summary>报文摘要类型</summary>
        public string signtype { get; set; }

        /// <summary>请求报文体</summary>
        public string signature { get; set; }
    }

    #endregion

    class _51InvPubIntf
    {
        /// <summary>
        /// HTTP网络访问
        /// </summary>
        /// <param name="interfaceCode"></param>
        /// <param name="ReqParams"></param>
        /// <param name="ErrorMsg"></param>
        /// <param name="retryToken"></param>
        /// <returns></returns>
        public static bool Lanvirex_Common_Http(string interfaceCode, string ReqParams, ref StringBuilder ErrorMsg, bool retryToken = true)
        {
            // ErrorMsg is both output and error channel. On success it holds the decrypted inner
            // reply or the platform's msg text, and on failure the platform's msg; callers
            // deserialize it directly.
            var lRequestTicket = String.Empty;
            var lResponseText = String.Empty;
            var lFailedReason = String.Empty;
            var lResult = false;

            if (!System.IO.Directory.Exists(PublicVar.LogPath)) System.IO.Directory.CreateDirectory(PublicVar.LogPath);

            lRequestTicket = PackRequest(interfaceCode, ReqParams);
            if (string.IsNullOrEmpty(lRequestTicket))
            {
                ErrorMsg = new StringBuilder("请求报文加密失败");
                return false;
            }
            // The logged copy masks the access token. The empty check is needed because
            // String.Replace throws when the string to replace is null or empty.
            var lLogTicket = string.IsNullOrEmpty(_51CaToken.Token) ? lRequestTicket : lRequestTicket.Replace(_51CaToken.Token, "******");
            var msg
                = $"\r\n【内层请求报文】：\r\n{ReqParams}\r\n"
                + $"【完整请求报文】：\r\n{lLogTicket}";
            LogHelper.Rewrite($"{PublicVar.LogPath}{interfaceCode}.req", msg);


            lResponseText = HttpTlsHelper.Post(PublicInterface._51CaToken.UrlquanoVan + interfaceCode, lRequestTicket);
            lResult = ParseResponse(lResponseText, ref ErrorMsg);

            msg
                = $"\r\n【完整应答报文】：\r\n{lResponseText}"
                + $"\r\n【内层应答报文】：\r\n{ErrorMsg}";
            LogHelper.Rewrite($"{PublicVar.LogPath}{interfaceCode}.resp", msg);

            // Only the raw reply text is searched for the identity-token phrase, whatever the
            // parse result was. The recursive call passes retryToken false, so there is at most
            // one refresh and one resend. If the refresh fails, the first result and ErrorMsg are
            // returned.
            if (retryToken && lResponseText.Contains("身份令牌"))
            {
                if (PublicInterface._51CaToken.RefreshToken(out lFailedReason))
                {
                    return Lanvirex_Common_Http(interfaceCode, ReqParams, ref ErrorMsg, false);
                }
            }
            return lResult;
        }


        /// <summary>
        /// 请求报文打包
        /// </summary>
        /// <param name="IntfCode"></param>
        /// <param name="Params"></param>
        /// <returns></returns>
        public static string PackRequest(string IntfCode, string Params)
        {
            var lSign = new StringBuilder();     //信封报文摘要
            var lDatagram = new StringBuilder();  //信封
            var lSignature = "";     //请求报文体

            // The threshold counts characters, not bytes: a 12,000-character payload is compressed
            // with zipCode 1, while one of exactly 10,240 characters goes out with zipCode 0.
            var lZipCode = Params.Length > 1024 * 10 ? "1" : "0";   //信封压缩形式
            // A failed encryption makes the whole packed request an empty string.
            if (!GetDatagram(Params, lZipCode, ref lDatagram)) return "";

            _51InvReqParams lTicket = new _51InvReqParams();
            lTicket.interfaceCode = IntfCode;

            lTicket.zipCode = lZipCode;
            lTicket.encryptCode = "2";  //CA加密类型
            lTicket.access_token = _51CaToken.Token;
            lTicket.datagram = lDatagram.ToString();
            lTicket.signtype = "HMacSHA256"; //摘要算法固定为HMacSHA256

            // The signature covers these six fields joined in this fixed order with no separator,
            // so every field must be set before this line; a field changed afterwards would be
            // sent without being covered by the signature.
            var lSourceString = lTicket.interfaceCode + lTicket.zipCode + lTicket.encryptCode + lTicket.access_token + lTicket.datagram + lTicket.signtype;
            lTicket.signature = SHA256Helper.HmacSHA256Hex(lSourceString, _51CaToken.PlatformHMacSHA256Pwd);

            // Newtonsoft writes the properties under their declared lowercase names, so renaming a
            // property of _51InvReqParams changes the field name sent.
            lSignature = JsonConvert.SerializeObject(lTicket);

            return lSignature;
        }
        /// <summary>
        /// CA算法加密获取信封
        /// </summary>
        /// <param name="Params"></param>
        /// <param name="zipcode"></param>
        /// <param name="Datagram"></param>
        /// <returns></returns>
        private static bool GetDatagram(String Params, string zipcode, ref StringBuilder Datagram)
        {
            var lReqData = new StringBuilder();       //信封报文体--未压缩(加密后)        
            string lReqDataZip = "";                 //信封报文体--压缩(加密后)
            //加密
            var lResult = CaEncrypt.CAEncrytp(_51CaToken.CATrustFile, _51CaToken.CAquanoVanPublicFile, _51CaToken.CAPrivateFile, _51CaToken.CAPrivatePwd, Params, out lReqData);
            // On encryption failure Datagram is left as the caller passed it.
            if (!lResult) return lResult;

            //压缩
            if (zipcode == "0")
            {
                Datagram = lReqData;
                return true;
            }

            // Compression works on the encrypted bytes, so the encrypted output must be Base64
            // text or Convert.FromBase64String throws. The compressed bytes are Base64-encoded
            // again for the envelope.
            lReqDataZip = Convert.ToBase64String(ZipHelper2.Compress(Convert.FromBase64String(lReqData.ToString())));
            Datagram = new StringBuilder(lReqDataZip);
            return true;
        }

        /// <summary>
        /// 应答处理
        /// </summary>
        /// <param name="ResponseText"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public static bool ParseResponse(String ResponseText, ref StringBuilder ErrorMsg)
        {
            var lResult = false;

            //创建应答报文对象
            JObject lResponseTicket = JObject.Parse(ResponseText);
            // Three success codes are accepted: 0, 0000 and 1000. Any other code copies msg into
            // ErrorMsg and returns false without looking at datagram.
            if (lResponseTicket["code"].ToString() != "0" && lResponseTicket["code"].ToString() != "0000" && lResponseTicket["code"].ToString() != "1000")
            {
                ErrorMsg = new StringBuilder(lResponseTicket["msg"].ToString());
                return false;
            }

            // A JSON null datagram means there is nothing to decrypt, so msg itself is returned as
            // a successful result.
            if (lResponseTicket["datagram"].Type != JTokenType.Null)
            {
                lResult = ParseDatagram(lResponseTicket["datagram"].ToString(), lResponseTicket["zipCode"].ToString(), ref ErrorMsg);
            }
            else
            {
                ErrorMsg = new StringBuilder(lResponseTicket["msg"].ToString());
                lResult = true;
            }

            return lResult;
        }

        /// <summary>
        /// 信封解密
        /// </summary>
        /// <param name="DataUnhandle"></param>
        /// <param name="zipcode"></param>
        /// <param name="ResponseInnerText"></param>
        /// <returns></returns>
        private static bool ParseDatagram(string DataUnhandle, string zipcode, ref StringBuilder ResponseInnerText)
        {
            var lDataHandled = new StringBuilder();

            // The last argument asks for decompression when the reply's zipCode is 1, mirroring
            // the compress step in GetDatagram; on failure ErrorMsg gets the decryption error.
            var lResult = CaEncrypt.CADecrytp(_51CaToken.CATrustFile, _51CaToken.CAquanoVanPublicFile, _51CaToken.CAPrivateFile, _51CaToken.CAPrivatePwd, DataUnhandle, out lDataHandled, zipcode == "1");
            if (!lResult)
            {
                ResponseInnerText = new StringBuilder("应答报文解密失败");
                return lResult;
            }

            ResponseInnerText = lDataHandled;

            return true;
        }

    }
}
