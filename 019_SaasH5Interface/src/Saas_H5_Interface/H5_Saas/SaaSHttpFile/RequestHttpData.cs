/*
 * Sends one encrypted, signed request to a remote interface and returns the decrypted reply text.
 * HttpResponseData runs the round trip: it records the tax number found in the parameters, then
 * has PackRequest encrypt the parameters through GetDatagram, compress them if large and sign them
 * into a PublicOuterMessage JSON envelope. It posts that envelope to the configured base address
 * plus the interface code and passes the reply to ParseResponse, which checks the result code and
 * decrypts the datagram through ParseDatagram. Token, certificate settings and current tax number
 * are read from shared static settings, and one static lock makes every call run in turn.
 */
using Common;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;

namespace Saas_H5_Interface.H5_Saas.SaaSHttpFile
{
    class RequestHttpData
    {
        /// <summary>
        /// Shared by all callers; because Monitor locks are re-entrant, the repeat calls made from
        /// inside HttpResponseData take it again on the same thread without blocking.
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// 提交发送请求数据，返回结果字符串
        /// </summary>
        /// <param name="interfaceCode">接口租码</param>
        /// <param name="ReqParams">请求参数</param>
        /// <param name="Msg">返回结果数据</param>
        /// <param name="again">是否重试</param>
        /// <returns>结果true:成功，false:提交失败</returns>
        public static bool HttpResponseData(string interfaceCode, string ReqParams, out StringBuilder Msg, bool again = true)
        {
            lock (_lock)
            {
                try
                {
                    //基础数据中的企业税号判断需要
                    try
                    {
                        // Any failure in this scan is swallowed, so a malformed parameter string
                        // never stops the request itself.
                        int idx1 = ReqParams.IndexOf("\"nsrsbh\":\"");
                        if (idx1 > 0)
                        {
                            // 10 is the length of the search key with its quotes and colon; for
                            // {"nsrsbh":"ABC"} the key is found at 1, the value starts at 11, and
                            // the next quote ends it, yielding ABC.
                            idx1 = idx1 + 10;
                            int idx2 = ReqParams.IndexOf("\"", idx1);
                            if (idx2 > 0)
                            {
                                string value = ReqParams.Substring(idx1, idx2 - idx1);
                                if (value != PublicInterface._51CaToken.CurrentQysh)
                                {
                                    // Set only when it differs, so the current tax number follows
                                    // whatever the latest request carried.
                                    PublicInterface._51CaToken.SetCurrentQysh(value);
                                }
                            }
                        }
                    }
                    catch { }
                    string DatagramContent = RequestHttpData.PackRequest(interfaceCode, ReqParams);
                    // PackRequest returns an empty string when encryption fails, and that is
                    // reported here without any network call.
                    if (string.IsNullOrEmpty(DatagramContent))
                    {
                        Msg = new StringBuilder("请求数据加密失败");
                        PublicInterface.Common.LogHelper.WriteLine(interfaceCode, "接口名称:" + interfaceCode + "\r\n" + Msg.ToString());
                        return false;
                    }
                    PublicInterface.Common.LogHelper.WriteLine(interfaceCode, "接口地址:" + PublicInterface._51CaToken.UrlquanoVan + "\r\n接口名称:" + interfaceCode + "\r\n明文:" + ReqParams + "\r\n密文:" + DatagramContent);
                    // The target URL is the configured base address with the interface code
                    // appended.
                    string responseText = HttpHelper.Post(PublicInterface._51CaToken.UrlquanoVan + interfaceCode, DatagramContent);
                    bool flag = RequestHttpData.ParseResponse(responseText, out Msg);
                    PublicInterface.Common.LogHelper.WriteLine(interfaceCode, "返回密文:" + responseText + "\r\n返回明文:" + Msg.ToString());
                    // A reply mentioning the identity token triggers one re-registration with the
                    // current PublicVar values and a single repeat of the same request; passing
                    // false stops further repeats, and the repeat's result and Msg replace the
                    // first attempt's.
                    if (again && responseText.Contains("身份令牌"))
                    {
                        string err;
                        Token_Interface.IsRegister(PublicVar.Qysh, PublicVar.Type, PublicVar.Dqbm, out err);
                        //获得授权请求
                        return RequestHttpData.HttpResponseData(interfaceCode, ReqParams, out Msg, false);
                    }
                    return flag;
                }
                catch (Exception ex)
                {
                    PublicInterface.Common.LogHelper.WriteLine(interfaceCode, "数据获取异常:" + ex.Message);
                    // Exceptions, including a reply that JObject.Parse rejects, get the same
                    // single repeat; on the second failure the message is returned instead of
                    // thrown.
                    if (again)
                    {
                        return RequestHttpData.HttpResponseData(interfaceCode, ReqParams, out Msg, false);
                    }
                    else
                    {
                        Msg = new StringBuilder("数据获取异常:" + ex.Message);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// 返回加密后的密文
        /// </summary>
        /// <param name="IntfCode">接口编码</param>
        /// <param name="Params">接口参数</param>
        /// <returns></returns>
        public static string PackRequest(string IntfCode, string Params)
        {
            //zip算法 0否1是
            string zip_code = Params.Length > 10 * 1024 ? "1" : "0";
            // Parameters longer than 10240 characters are sent compressed with zipCode "1"; a
            // 12000-character payload is compressed, a 9000-character one is not.
            StringBuilder Datagram = new StringBuilder();
            if (!GetDatagram(Params, zip_code, ref Datagram))
                return "";
            var outermsg = new PublicOuterMessage();
            outermsg.interfaceCode = IntfCode;
            outermsg.zipCode = zip_code;
            outermsg.encryptCode = "2";
            outermsg.access_token = PublicInterface._51CaToken.Token;
            outermsg.datagram = Datagram.ToString();//内层的数据透传
            outermsg.signtype = "HMacSHA256";

            // The signed text is the six envelope fields joined in this fixed order with no
            // separators; signature is left out, and changing the order or the fields changes the
            // hex HMAC.
            var datagramsign = outermsg.interfaceCode +
                               outermsg.zipCode +
                               outermsg.encryptCode +
                               outermsg.access_token +
                               outermsg.datagram +
                               outermsg.signtype;
            outermsg.signature = SHA256Helper.HmacSHA256Hex(datagramsign, PublicInterface._51CaToken.PlatformHMacSHA256Pwd);
            var OuterMessage = Newtonsoft.Json.JsonConvert.SerializeObject(outermsg);
            return OuterMessage;
        }

        /// <summary>
        /// 返回解密数据
        /// </summary>
        /// <param name="ResponseText">返回数据密文</param>
        /// <param name="ErrorMsg">返回数据解密后的明文</param>
        /// <returns>成功</returns>
        public static bool ParseResponse(string ResponseText, out StringBuilder ErrorMsg)
        {
            ErrorMsg = new StringBuilder();
            if (string.IsNullOrEmpty(ResponseText))
            {
                ErrorMsg = new StringBuilder("网络连接失败，数据获取为空");
                return false;
            }
            var resultJson = JObject.Parse(ResponseText);
            // Codes 0, 0000 and 1000 are the only successes; any other code returns the reply's
            // msg as the error text.
            if (resultJson["code"].ToString() != "0" && resultJson["code"].ToString() != "0000" && resultJson["code"].ToString() != "1000")
            {
                ErrorMsg = new StringBuilder(resultJson["msg"].ToString());
                return false;
            }
            // A null datagram still counts as success with msg as the text; otherwise the datagram
            // is decrypted using the reply's own zipCode.
            if (resultJson["datagram"].Type != JTokenType.Null)
            {
                return ParseDatagram(resultJson["datagram"].ToString(), resultJson["zipCode"].ToString(), ref ErrorMsg);

            }
            else
            {
                ErrorMsg = new StringBuilder(resultJson["msg"].ToString());
                return true;
            }
        }

        #region 加密报文处理
        //处理请求数据报文，根据编码标识返回
        private static bool GetDatagram(string Params, string zipcode, ref StringBuilder Datagram)
        {
            StringBuilder outjson = new StringBuilder();
            // An encryption failure leaves Datagram unchanged and returns false.
            if (!CaEncrypt.CAEncrytp(PublicInterface._51CaToken.CATrustFile, PublicInterface._51CaToken.CAquanoVanPublicFile, PublicInterface._51CaToken.CAPrivateFile, PublicInterface._51CaToken.CAPrivatePwd, Params, out outjson))
                return false;
            if (zipcode == "0")
            {
                Datagram = outjson;
            }
            else
            {
                // Compression works on the raw bytes behind the encrypted Base64 text, and the
                // compressed bytes are encoded as Base64 again so the datagram stays a string.
                var zip_rs = Convert.ToBase64String(ZipHelper2.Compress(Convert.FromBase64String(outjson.ToString())));
                Datagram = new StringBuilder(zip_rs);
            }
            return true;
        }

        //解析响应数据报文，根据编码标识返回
        private static bool ParseDatagram(string DataUnhandle, string zipcode, ref StringBuilder ResponseInnerText)
        {
            StringBuilder jsonStr = new StringBuilder();
            // Only zipcode "1" is passed on as compressed; any other value is decrypted as is.
            if (!CaEncrypt.CADecrytp(PublicInterface._51CaToken.CATrustFile, PublicInterface._51CaToken.CAquanoVanPublicFile, PublicInterface._51CaToken.CAPrivateFile, PublicInterface._51CaToken.CAPrivatePwd, DataUnhandle, out jsonStr, zipcode == "1", false))
            {
                ResponseInnerText = new StringBuilder("返回数据解密失败");
                return false;
            }
            ResponseInnerText = jsonStr;
            return true;
        }
        #endregion
    }


    /// <summary>
    /// Outer JSON envelope; its property names are the field names sent as JSON, and signature
    /// covers the other six properties.
    /// </summary>
    class PublicOuterMessage
    {
        public string interfaceCode { get; set; }
        public string zipCode { get; set; }
        public string encryptCode { get; set; }
        public string access_token { get; set; }
        public string datagram { get; set; }
        public string signtype { get; set; }
        public string signature { get; set; }
    }
}
