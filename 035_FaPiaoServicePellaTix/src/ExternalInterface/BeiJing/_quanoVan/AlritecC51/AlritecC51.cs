/*
 * Sends a request to a local invoice service over HTTP inside a layered envelope. The payload is
 * GB18030 text in Base64 inside FPXT_INPUT XML. Above 10240 bytes it is zlib-compressed, then
 * encrypted with TripleDES or a certificate, and placed in a JSON FirstPackReq. Call resolves the
 * access token and region code through Token51, then runs Pack, HttpPost and DePack in that order;
 * a failure at each stage maps to code 30001, 30002 or 30003. DePack reverses the layers: it
 * checks the JSON code, decrypts, decompresses, parses FPXT_OUTPUT and checks its CODE before
 * decoding DATA.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Compress;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace FaPiaoService.PellaTix.ExternalInterface.BeiJing._quanoVan.AlritecC51 {
    public static class Local {
        /// <summary>
        /// One certificate crypto object is shared by every call. It is built from files under the
        /// CA folder when the class is first initialised.
        /// </summary>
        private static CACrypto ca13 = new CACrypto(@"CA\trust.txt", @"CA\51FPZS02.cer", @"CA\HBPT0001.pfx", "PFX_PASSWORD_PLACEHOLDER");

        /// <summary>
        /// Returns the same shared instance for any region code, so dqbm does not change which
        /// certificate is used.
        /// </summary>
        private static CACrypto GetCa(string dqbm) {
                return ca13;
        }
        /// <summary>
        /// 5.1服务器Http接口使用的加密压缩流程
        /// </summary>
        /// <param name="dqbm">地区编码</param>
        /// <param name="access_token">access_token</param>
        /// <param name="id">接口ID</param>
        /// <param name="data">数据内容，Base64Java.base64ToString((String)object.get("DATA"))得到要发送或者接收的数据</param>
        /// <returns>加密压缩后的数据</returns>
        private static bool Pack(out string errMsg, out string outData, string dqbm, string access_token, string id, string data, string encryptCode = "2") {
            FirstPackReq req = new FirstPackReq();
            req.access_token = access_token;
            req.encryptCode = encryptCode;
            // The inner data is GB18030 bytes in Base64. The XML envelope around it is turned into
            // UTF-8 bytes, and DePack mirrors both encodings on the way back.
            byte[] tempData = Encoding.UTF8.GetBytes(
                      "<?xml version=\"1.0\" encoding=\"GBK\"?><FPXT_INPUT><ID>" + id + "</ID><DATA>" + Convert.ToBase64String(Encoding.GetEncoding("GB18030").GetBytes(data)) + "</DATA></FPXT_INPUT>");

            #region 10KB以上会开启压缩处理，不是10KB以上则不压缩。
            // The threshold applies to the UTF-8 size of the whole envelope. At 10241 bytes or
            // more, zipCode becomes "1" and originalLength records the size before compression; at
            // exactly 10240 bytes the data stays uncompressed.
            req.zipCode = tempData.Length > 10240 ? "1" : "0";
            string temp;
            if (req.zipCode == "1") {
                req.originalLength = tempData.Length.ToString();
                ZlibHelper.Compress(tempData, out temp);

                // The compressor returns a string, which is turned back into UTF-8 bytes, so
                // encryption works on that text rather than on raw zlib bytes.
                tempData = Encoding.UTF8.GetBytes(temp);
            }
            #endregion
            bool errCode = true;
            // With encryptCode "1" the TripleDES path reports no error status and errMsg is left
            // empty. Any other value, including the default "2", goes to the certificate; its
            // Encrypt returns 0 on success and writes datagram directly.
            if (req.encryptCode == "1") {
                errMsg = "";
                tempData = TripleDESHelper.Encrypt(tempData,
                    new TripleDESCryptoServiceProvider() { Key = Encoding.UTF8.GetBytes("REPLACE_WITH_24BYTE_KEY!") });
                req.datagram = Convert.ToBase64String(tempData);
            } else {
                errCode = GetCa(dqbm).Encrypt(tempData, out req.datagram, out errMsg) == 0;
            }

            // The JSON is produced even when encryption fails, so callers must check the return
            // value and not just outData.
            outData = JsonConvert.SerializeObject(req);
            return errCode;
        }
        private static bool DePack(out string errMsg, out string outData, string pack, string dqbm) {
            outData = "";
            FirstPackResp resp = JsonConvert.DeserializeObject<FirstPackResp>(pack);
            // The outer JSON code must be "100000" to continue. Otherwise errMsg is the code
            // immediately followed by msg, with no separator.
            if (resp.code != "100000") {
                errMsg = resp.code + resp.msg;
                return false;
            }

            byte[] tempData = Convert.FromBase64String(resp.datagram);
            bool errCode = true;
            // The server's own encryptCode picks the decryption path, regardless of which method
            // Pack used.
            if (resp.encryptCode == "1") {
                errMsg = "";
                tempData = TripleDESHelper.Decrypt(tempData,
                    new TripleDESCryptoServiceProvider() { Key = Encoding.UTF8.GetBytes("REPLACE_WITH_24BYTE_KEY!") });
            } else {
                errCode = GetCa(dqbm).Decrypt(tempData, out tempData, out errMsg, false) == 0;
            }
            if (errCode) {
                // The decrypted bytes are read as GB18030. When zipCode is "1", that string is
                // passed to the decompressor and its output is read as UTF-8 XML.
                outData = Encoding.GetEncoding("GB18030").GetString(tempData);
                if (resp.zipCode == "1") {
                    ZlibHelper.DeCompress(outData, out tempData);
                    outData = Encoding.UTF8.GetString(tempData);
                }
                FPXT_OUTPUT Output = XmlHelper.Deserialize<FPXT_OUTPUT>(outData);
                // This is the inner status: FPXT_OUTPUT CODE must be "000000", otherwise CODE and
                // MESS are joined into errMsg.
                if (Output.CODE != "000000") {
                    errMsg = Output.CODE + Output.MESS;
                    return false;
                }
                // DATA holds Base64 of GB18030 text, the reverse of the encoding Pack applied.
                outData = Encoding.GetEncoding("GB18030").GetString(Convert.FromBase64String(Output.DATA));
            }
            // If certificate decryption fails, outData stays empty and errMsg holds the message
            // from the decryptor.
            return errCode;
        }

        /// <summary>
        /// Http调用
        /// </summary>
        /// <param name="postDataStr">已经加密压缩后的数据。</param>
        /// <param name="jsonOrErr">返回的Json数据或者错误信息，根据方法返回值判断</param>
        /// <returns>调用是否成功</returns>
        private static bool HttpPost(string postDataStr, out string jsonOrErr) {
            try {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:9000/51fpzs/invoice/service");
                request.Method = "POST";
                request.ContentType = "application/json; Charset=UTF-8";
                byte[] postData = Encoding.GetEncoding("UTF-8").GetBytes(postDataStr);
                request.ContentLength = postData.Length;

                using (Stream requestStream = request.GetRequestStream()) {
                    requestStream.Write(postData, 0, postData.Length);
                    requestStream.Flush();
                }

                using (HttpWebResponse webresponse = (HttpWebResponse)request.GetResponse()) {
                    // The Content-Encoding header value is used as the name of the text encoding,
                    // with UTF-8 when the header is absent or empty.
                    string contentEncoding = webresponse.ContentEncoding;
                    if (contentEncoding == null || contentEncoding.Length < 1) {
                        contentEncoding = "UTF-8";
                    }
                    using (StreamReader responseStream = new StreamReader(webresponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding))) {
                        jsonOrErr = responseStream.ReadToEnd();
                    }
                }
                return true;
            } catch (Exception ex) {
                jsonOrErr = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// When qysh is given and already cached, empty request fields are filled from the cache
        /// and non-empty ones overwrite it. When qysh is not cached, a missing token is fetched
        /// through GetHbPtsToken and a supplied one is stored with SetToken. With an empty qysh,
        /// the request values are used as they are.
        /// </summary>
        public static bool Call(Request request, out Response response) {
            if (!string.IsNullOrWhiteSpace(request.qysh)) {
                if (Token51.tokenManager.ContainsKey(request.qysh)) {
                    if (string.IsNullOrWhiteSpace(request.dqbm)) {
                        request.dqbm = Token51.tokenManager[request.qysh].dqbm;
                    } else {
                        Token51.tokenManager[request.qysh].dqbm = request.dqbm;
                    }
                    if (string.IsNullOrWhiteSpace(request.access_token)) {
                        request.access_token = Token51.tokenManager[request.qysh].access_token;
                    } else {
                        Token51.tokenManager[request.qysh].access_token = request.access_token;
                    }
                } else {
                    if (string.IsNullOrWhiteSpace(request.access_token)) {
                        Token51.GetHbPtsToken(out request.access_token, request.qysh, "25100024,25100005,25100016");
                    } else {
                        Token51.SetToken(request.qysh, request.access_token, request.dqbm);
                    }
                }
            }
            response = new Response();
            string packed;
            // Pack is called with its default encryptCode "2", so outgoing data always goes
            // through the certificate path.
            if (!Pack(out response.msg, out packed, request.dqbm, request.access_token, request.func, request.data)) {
                response.code = "30001";
                return false;
            }

            string jsonOrErr;
            if (!HttpPost(packed, out jsonOrErr)) {
                response.code = "30002";
                response.msg = jsonOrErr;
                return false;
            }
            // On success, response.data is the decoded DATA text and response.code keeps its
            // default "10000".
            if (!DePack(out response.msg, out response.data, jsonOrErr, request.dqbm)) {
                response.code = "30003";
                return false;
            }

            return true;
        }
    }
    /// <summary>
    /// 第一级传输信息（包含PFX签名及富文本的加密）返回
    /// </summary>
    public class FirstPackResp {
        /// <summary>
        /// 错误代码。
        /// </summary>
        public string code;
        /// <summary>
        /// 错误代码描述。
        /// </summary>
        public string msg;

        /// <summary>
        /// 压缩标志 1压缩 0不压缩
        /// </summary>
        public string zipCode;

        /// <summary>
        /// 原始数据长度
        /// </summary>
        public string originalLength;

        /// <summary>
        /// 加密方式 1国密 2PFX证书
        /// </summary>
        public string encryptCode;
        /// <summary>
        /// 加密并Base64的数据报文
        /// </summary>
        public string datagram;
    }
    /// <summary>
    /// 第一级传输信息（包含PFX签名及富文本的加密）请求
    /// </summary>
    public class FirstPackReq {
        /// <summary>
        /// 压缩标志 1压缩 0不压缩
        /// </summary>
        public string zipCode = "0";
        /// <summary>
        /// 原始数据长度
        /// </summary>
        public string originalLength = "";
        /// <summary>
        /// 加密方式 1国密 2PFX证书
        /// </summary>
        public string encryptCode = "2";
        /// <summary>
        /// 当前access_token
        /// </summary>
        public string access_token = "";
        /// <summary>
        /// 加密并Base64的数据报文
        /// </summary>
        public string datagram = "";
    }

    /// <summary>
    /// XML shape that DePack expects back from the service; CODE and MESS carry the inner status,
    /// and DATA carries the Base64 payload.
    /// </summary>
    [XmlRoot("FPXT_OUTPUT")]
    public class FPXT_OUTPUT {
        private string m_ID;
        private string m_CODE;
        private string m_MESS;
        private string m_DATA;

        /// <summary>
        /// ID
        /// </summary>
        [XmlElement("ID")]
        public string ID {
            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// CODE
        /// </summary>
        [XmlElement("CODE")]
        public string CODE {
            get { return m_CODE; }
            set { m_CODE = value; }
        }

        /// <summary>
        /// MESS
        /// </summary>
        [XmlElement("MESS")]
        public string MESS {
            get { return m_MESS; }
            set { m_MESS = value; }
        }

        /// <summary>
        /// DATA
        /// </summary>
        [XmlElement("DATA")]
        public string DATA {
            get { return m_DATA; }
            set { m_DATA = value; }
        }
    }



    /// <summary>
    /// Input to Call: func becomes the FPXT_INPUT ID, data is the payload, and qysh is the key into
    /// the token cache.
    /// </summary>
    public class Request {
        public string func = "";
        public string dqbm = "";
        public string access_token = "";
        public string qysh="";
        public string data = "";
    }
    /// <summary>
    /// code keeps "10000" after a successful Call; Call sets 30001, 30002 or 30003 to show which
    /// stage failed.
    /// </summary>
    public class Response {
        public string code = "10000";
        public string msg = "成功";

        public string data;
    }
}
