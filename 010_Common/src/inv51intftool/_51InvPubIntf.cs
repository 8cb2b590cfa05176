/*
 * Builds, sends and reads the service's signed envelope. Lanvirex_Common_Http rereads system.ini into
 * the static fields on each call. PackRequest then encrypts the business JSON through GetDatagram,
 * compresses it when it is large, and signs the envelope fields with HMAC-SHA256. The envelope is
 * logged with the token masked and posted to the configured URL plus the interface code.
 * ParseResponse then checks the status code and decrypts the inner datagram into the caller's
 * StringBuilder. The configuration and certificate paths are static fields shared by all callers,
 * so concurrent calls overwrite the same values.
 */
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Text;

namespace inv51intftool
{
    /// <summary>
    /// Json.NET writes these properties under their own names, which are the envelope's field
    /// names; signature is set last and is computed over the other six.
    /// </summary>
    class _51InvReqParams
    {
        /// <summary>
        ///  接口编码
        /// </summary>
        public String interfaceCode { get; set; }

        /// <summary>
        ///  压缩，0：不压缩，1压缩，默认不压缩
        /// </summary>
        public String zipCode { get; set; }
        /// <summary>
        /// 加密方式，3为对称加密，2为国密非对称加密，1为SM4加密，默认2
        /// </summary>
        public String encryptCode { get; set; }
        /// <summary>
        /// 授权码
        /// </summary>
        public String access_token { get; set; }
        /// <summary>
        /// 内层加密数据
        /// </summary>
        public String datagram { get; set; }
        /// <summary>
        /// 签名算法，默认加密为HMacSHA256
        /// </summary>
        public String signtype { get; set; }
        /// <summary>
        ///  签名值，HMacSHA256编码生成的签名值：
        ///  对签名内容interfaceCode、zipCode、encryptCode、access_token、datagram、signtype按顺序拼接生成的字符串（其中，zipCode是字符串类型的，约定0为不压缩，1为压缩）；
        ///  拼接后的字符串做HMacSHA256编码，得到对应的值，密钥为51提供的签名秘钥，十六进制编码
        /// 
        /// SHA256编码生成的签名 
        ///  对签名内容interfaceCode、zipCode、encryptCode、access_token、datagram、signtype按顺序拼接生成的字符串；
        ///  拼接后的字符串做SHA256编码，得到最终值作为签名结果，十六进制编码
        /// </summary>
        public String signature { get; set; }
                                                    
    }





    class _51InvPubIntf
    {
        public static string DllPath = AppDomain.CurrentDomain.BaseDirectory;
        private static string LogPath = DllPath + "Log\\";
        /// <summary>
        /// The interface code is appended to this URL with no separator, so the configured Url must
        /// end with one.
        /// </summary>
        private static string SvrUrl = "";
        /// <summary>
        /// Key for the HMAC signature, read from the SPKH section of system.ini.
        /// </summary>
        private static string SHAPwd = "";
        private static string CAPath = "ca";

        /// <summary>
        /// The four CA values are passed unchanged to every CaEncrypt call, both for encryption and
        /// for decryption.
        /// </summary>
        private static string CATrustFile = "";
        private static string CAPublicFile = "";
        private static string CAPrivateFile = "";
        private static string CAPrivatePwd = "";


        /// <summary>
        /// 从配置文件中读取基本参数
        /// </summary>
        public static void ReadConfig(string inifile)
        {
            // Each key's current value is the fallback; DllPath, CAPath and a backslash are put in
            // front of each of the three file names read, and not again in front of a fallback.
            IniFile iniFile = new IniFile(inifile);
            Func<string, string, string> caFile = (key, current) =>
            {
                string name = iniFile.ReadString("SPKH", key, null);
                return name == null ? current : DllPath + CAPath + "\\" + name;
            };
            SvrUrl = iniFile.ReadString("W", "Url", SvrUrl);
            SHAPwd = iniFile.ReadString("SPKH", "p", SHAPwd);
            CAPath = iniFile.ReadString("SPKH", "Pa", CAPath);
            CATrustFile = caFile("TF", CATrustFile);
            CAPublicFile = caFile("Pb", CAPublicFile);
            CAPrivateFile = caFile("Pr", CAPrivateFile);
            CAPrivatePwd = iniFile.ReadString("SPKH", "PP", CAPrivatePwd);
        }
        /// <summary>
        /// 发送接口请求并解析应答报文
        /// </summary>
        /// <param name="token">授权码</param>
        /// <param name="interfaceCode">接口编码</param>
        /// <param name="ReqParams">业务请求参数</param>
        /// <param name="ErrorMsg">返回信息</param>
        /// <returns></returns>
        public static bool Lanvirex_Common_Http(string token, string interfaceCode, string ReqParams, ref StringBuilder ErrorMsg)
        {
            //日志目录不存在则新建
            if (!System.IO.Directory.Exists(LogPath))
                System.IO.Directory.CreateDirectory(LogPath);
            //读取配置
            ReadConfig(DllPath + "system.ini");
            //获取完整请求报文
            string RequestText = PackRequest(token, interfaceCode, ReqParams);
            if (RequestText == "")
            {
                ErrorMsg = new StringBuilder("请求报文加密失败");
                return false;
            }
            // Every occurrence of the token in the envelope is replaced by ****** for the log, and
            // an empty or null token skips the replace, which would otherwise throw on an empty
            // search string; the inner request is logged unmasked.
            string logstr = "\r\n【内层请求报文】：\r\n" + ReqParams + "\r\n【完整请求报文】：\r\n" + (string.IsNullOrEmpty(token) ? RequestText : RequestText.Replace(token, "******"));
            //记录到日志
            LogHelper.Rewrite(LogPath + interfaceCode + ".req", logstr);
            //发出请求并获取应答报文
            string ResponseText = HttpTlsHelper.Post(SvrUrl + interfaceCode, RequestText);
            //解析应答报文
            bool ret = ParseResponse(ResponseText, ref ErrorMsg);

            //记录到日志
            logstr = "\r\n【完整应答报文】：\r\n" + ResponseText + "\r\n【内层应答报文】：\r\n" + ErrorMsg.ToString();
            // ErrorMsg now holds either the decrypted inner reply or the service's msg text,
            // whichever ParseResponse set; each call overwrites the previous log for the same
            // interface code.
            LogHelper.Rewrite(LogPath + interfaceCode + ".resp", logstr);

            // True means that the service's status code was accepted and any datagram decrypted;
            // network and JSON errors surface as exceptions instead.
            return ret;
        }
        /// <summary>
        /// 构造请求报文
        /// </summary>
        /// <param name="token">授权码</param>
        /// <param name="IntfCode">接口编码</param>
        /// <param name="Params">Json业务请求参数以字符串方式</param>
        public static string PackRequest(string token, string IntfCode, string Params)
        {
            //是否压缩，超过10240字符时压缩
            string zipcode = (Params.Length > 10240) ? ("1") : ("0");
            //获取加密后的密文
            StringBuilder datagram = new StringBuilder();
            // Whether to compress is decided on the plain request length, but compression is
            // applied after encryption: 10241 characters give zipCode 1 and 10240 give 0.
            if (GetDatagram(Params, zipcode, ref datagram) == false)
                return "";
            //准备组包
            _51InvReqParams reqParams = new _51InvReqParams();
            reqParams.interfaceCode = IntfCode;
            reqParams.zipCode = zipcode;
            reqParams.encryptCode = "2";
            reqParams.access_token = token;
            reqParams.datagram = datagram.ToString();
            reqParams.signtype = "HMacSHA256";

            // No separators are inserted, and a null token adds nothing to this string while still
            // being serialized as null in the envelope.
            string fieldsSeq = reqParams.interfaceCode + reqParams.zipCode + reqParams.encryptCode + reqParams.access_token + reqParams.datagram + reqParams.signtype;

            //生成HMAC SHA256签名
            reqParams.signature = SHA256Helper.HmacSHA256Hex(fieldsSeq, SHAPwd);

            //组装完请求报文后返回
            string Requestext = JsonConvert.SerializeObject(reqParams);
            return Requestext;
        }

        /// <summary>
        /// 获取内层需要加密的数据内容
        /// </summary>
        /// <param name="Params">业务请求参数</param>
        /// <param name="zipcode">是否压缩，0：不压缩，1压缩</param>
        /// <param name="Datagram">返回密文</param>
        /// <returns></returns>
        private static bool GetDatagram(String Params, String zipcode, ref StringBuilder Datagram)
        {
            // Encryption always runs first; when compression is chosen, it works on the ciphertext
            // text and its Base64 output replaces that text.
            StringBuilder EncryptStr = new StringBuilder();

            //进行国密加密
            bool ret = CaEncrypt.CAEncrytp(CATrustFile, CAPublicFile, CAPrivateFile, CAPrivatePwd, Params, out EncryptStr);
            if (ret == false)
                return false;

            string zipdate;
            if (zipcode == "0")//不压缩
            {
                Datagram = EncryptStr;
                return true;
            }

            // ZipHelper2 GZip-compresses and Base64-encodes the ciphertext string, which matches
            // zipCode 1 in the envelope.
            zipdate = ZipHelper2.CompressString(EncryptStr.ToString());
            Datagram = new StringBuilder(zipdate);

            return true;
        }

        /// <summary>
        /// 解析应答报文
        /// </summary>
        /// <param name="ResponseText">完整应答报文</param>
        /// <param name="ErrorMsg">返回内层数据或错误信息</param>
        /// <returns></returns>
        public static bool ParseResponse(String ResponseText, ref StringBuilder ErrorMsg)
        {

            // Text that is not JSON throws here; the reply is read through its code, msg, datagram
            // and zipCode keys.
            JObject jsonRes = JObject.Parse(ResponseText);

            //解析公共返回状态：返回0、0000或1000时继续解析，否则返回错误信息
            if ((jsonRes["code"].ToString() != "0") && (jsonRes["code"].ToString() != "0000") && (jsonRes["code"].ToString() != "1000"))
            {
                // Any code other than 0, 0000 or 1000, compared as text, returns false with the
                // service's msg; a code of 1001, for example, takes this path.
                ErrorMsg = new StringBuilder(jsonRes["msg"].ToString());
                return false;
            }

            //解析内层返回数据
            if (jsonRes["datagram"].Type != JTokenType.Null)
            {
                if (ParseDatagram(jsonRes["datagram"].ToString(), jsonRes["zipCode"].ToString(), ref ErrorMsg) == false)
                {
                    ErrorMsg = new StringBuilder("应答报文解密失败");
                    return false;
                }
            }
            else
                ErrorMsg = new StringBuilder(jsonRes["msg"].ToString());
            // True is returned once the code is accepted and any datagram is decrypted; a null
            // datagram puts the msg text in ErrorMsg instead.
            return true;
        }

        private static bool ParseDatagram(string DataUnhandle, String zipcode, ref StringBuilder ResponseInnerText)
        {
            StringBuilder ResponseStr = new StringBuilder();

            // The reply's own zipCode, not the request's, sets the flag that tells CADecrytp
            // whether the datagram is compressed.
            bool ret = CaEncrypt.CADecrytp(CATrustFile, CAPublicFile, CAPrivateFile, CAPrivatePwd, DataUnhandle, out ResponseStr, zipcode == "1", false);
            if (ret == false)
                return false;

            ResponseInnerText = ResponseStr;
            return true;
        }
    }

}
