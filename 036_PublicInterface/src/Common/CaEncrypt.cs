/*
 * Signs and envelopes outgoing text, and opens incoming envelopes, through the native PKCS#7
 * functions in SOFC.dll. Both public methods load the trust chain, certificate and private-key
 * files through FileHelper. They then call the native function twice: first with no output buffer
 * to learn the needed size, then into a buffer of that size. Any non-zero native result stops the
 * method, puts a readable message from GetLastError into rltText and returns false. On success
 * rltText holds Base64 envelope text or the UTF-8 plaintext.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;


namespace Common
{
    /// <summary>
    /// 签名辅助类
    /// </summary>
    class CaEncrypt
    {

        /// <summary>
        /// 对数据进行数字信封加密（包括签名）
        /// </summary>
        /// <param name="TrustFile">证书链，用于验签和加密操作验证</param>
        /// <param name="PublicFile">加密公钥</param>
        /// <param name="PrivateFile">签名私钥</param>
        /// <param name="PrivatePwd">签名证书密码</param>
        ///  <param name="textSrc">源数据</param>
        ///  <param name="rltText">加密后的数据</param>
        /// <returns></returns>
        public static bool CAEncrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText)
        {
            // rltText is created first so the out parameter is assigned before any early return.
            rltText = new StringBuilder();
            // The trust chain is decoded with the system ANSI code page, while the encryption
            // certificate is decoded as UTF-8. Both are then marshaled as ANSI strings by the
            // native declarations below.
            string B64Trust = Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));
            string EncCert = Encoding.UTF8.GetString(FileHelper.szReadFile(PublicFile));
            byte[] oSigPfx = FileHelper.szReadFile(PrivateFile);
            int iSigPfxLen = oSigPfx.Length;
            string Passwd = PrivatePwd;
            byte[] oInData = Encoding.UTF8.GetBytes(textSrc);
            int iInDataLen = oInData.Length;
            byte[] oMessage = null;
            int iMessageLen = 0;
            // This is the sizing pass. With a null output buffer and a length of 0, the code
            // relies on the native call writing the required envelope length into iMessageLen
            // through the ref argument.
            int rlt = alritec_PKCS7_signedAndEnvelopedMulti(B64Trust, EncCert, oSigPfx, iSigPfxLen, Passwd, 
                oInData, iInDataLen, oMessage, ref iMessageLen);
            if (0 != rlt)
            {
                rltText.Append(GetLastError());
                return false;
            }

            // The buffer gets exactly the reported length, and the second call with the same
            // inputs fills it. A failure here is reported the same way as in the sizing pass.
            oMessage = new byte[iMessageLen];
            rlt = alritec_PKCS7_signedAndEnvelopedMulti(B64Trust, EncCert, oSigPfx, iSigPfxLen, Passwd, oInData,
                iInDataLen, oMessage, ref iMessageLen);
            if (0 != rlt)
            {
                rltText.Append(GetLastError());
                return false;
            }
            // The binary envelope is returned to the caller as Base64 text.
            rltText.Append(Convert.ToBase64String(oMessage));
            return true;
        }

        /// <summary>
        /// Reverses CAEncrytp. When UnZip is true, textSrc is treated as compressed text and passed
        /// to ZipHelper.GZipDecompressString; otherwise it is Base64-decoded. When Check is true,
        /// the signer certificate from PublicFile is supplied. When Check is false, a blank buffer
        /// of 1024*20 = 20480 bytes is passed with its full length as capacity. The plaintext is
        /// decoded as UTF-8, matching the encoding CAEncrytp applies to its input.
        /// </summary>
        public static bool CADecrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText, bool UnZip = false, bool Check=false)
        {
            rltText = new StringBuilder();
            string B64Trust = Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));
            byte[] oDecPfx = FileHelper.szReadFile(PrivateFile);
            int iDecPfxLen = oDecPfx.Length;
            string Passwd = PrivatePwd;
            byte[] oMessage = UnZip ? ZipHelper.GZipDecompressString(textSrc) : Convert.FromBase64String(textSrc);
            int iMessageLen = oMessage.Length;
            byte[] oSigCert = Check ? FileHelper.szReadFile(PublicFile) : new byte[1024*20];
            int iSigCertLen = oSigCert.Length;
            byte[] oOutData = null;
            int iOutDataLen = 0;
            // The subject and serial buffers each offer 20480 bytes of capacity. Their lengths go
            // in by ref so the native call can report how much it wrote.
            byte[] subject = new byte[1024*20];
            int iSubjectLen = subject.Length;
            byte[] serial = new byte[1024*20];
            int iSerialLen = serial.Length;
            // Uses the same two-pass pattern as CAEncrytp: the first call with a null buffer sets
            // iOutDataLen, and the second fills a buffer of that length.
            int rlt = alritec_PKCS7_unpackMulti(B64Trust, oDecPfx, iDecPfxLen, Passwd, oMessage, iMessageLen, oSigCert,
                ref iSigCertLen, oOutData, ref iOutDataLen, subject, ref iSubjectLen, serial, ref iSerialLen);
            if (0 != rlt)
            {
                rltText.Append(GetLastError());
                return false;
            }

            oOutData = new byte[iOutDataLen];
            rlt = alritec_PKCS7_unpackMulti(B64Trust, oDecPfx, iDecPfxLen, Passwd, oMessage, iMessageLen, oSigCert,
                ref iSigCertLen, oOutData, ref iOutDataLen, subject, ref iSubjectLen, serial, ref iSerialLen);
            if (0 != rlt)
            {
                rltText.Append(GetLastError());
                return false;
            }
            rltText.Append(Encoding.UTF8.GetString(oOutData));
            return true;
        }

        /// <summary>
        /// Cdecl with ANSI marshaling, so every .NET string argument is converted to the system
        /// code page before it reaches the native code.
        /// </summary>
        [DllImport("SOFC.dll", EntryPoint = "alritec_PKCS7_signedAndEnvelopedMulti", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_signedAndEnvelopedMulti(string pB64Trusts, string pEncB64Cert,
            byte[] pSigPfx, int iSigPfxLen, string pPasswd, byte[] pInData, int iInDataLen, byte[] pOutData,
            ref int pIOutDataLen);

        [DllImport("SOFC.dll", EntryPoint = "alritec_PKCS7_unpackMulti", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_unpackMulti(string pB64Trusts, byte[] pDecPfx, int iDecPfxLen, string pPasswd, byte[] pInData, int iInDataLen,
            byte[] pSigCert, ref int pISigCertLen, byte[] pOutData, ref int pIOutDataLen, byte[] pSubject,
            ref int pISubjectLen, byte[] pSerial, ref int pISerialLen);

        [DllImport("SOFC.dll", EntryPoint = "alritec_PKCS7_getLastError", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_getLastError();

        /// <summary>
        /// Reads the native library's last error code, which is why both methods call it
        /// immediately after a failing native call. Codes 1100 to 1114 map to fixed Chinese
        /// messages. Any other code, for example 1200, yields the unknown-code prefix followed by
        /// the number.
        /// </summary>
        private static string GetLastError()
        {
            string sRlt;
            int iRlt = alritec_PKCS7_getLastError();
            switch (iRlt)
            {
                case 1100:
                    sRlt = "未知错误";
                    break;
                case 1101:
                    sRlt = "参数错误";
                    break;
                case 1102:
                    sRlt = "信任链错误";
                    break;
                case 1103:
                    sRlt = "证书错误";
                    break;
                case 1104:
                    sRlt = "证书验证错误";
                    break;
                case 1105:
                    sRlt = "内存错误";
                    break;
                case 1106:
                    sRlt = "数字信封错误";
                    break;
                case 1107:
                    sRlt = "未初始化";
                    break;
                case 1108:
                    sRlt = "私钥口令错误";
                    break;
                case 1109:
                    sRlt = "私钥文件";
                    break;
                case 1110:
                    sRlt = "加密错误";
                    break;
                case 1111:
                    sRlt = "解密错误";
                    break;
                case 1112:
                    sRlt = "签名错误";
                    break;
                case 1113:
                    sRlt = "验证错误";
                    break;
                case 1114:
                    sRlt = "算法错误";
                    break;
                default:
                    sRlt = "未知错误代码:" + iRlt.ToString();
                    break;
            }
            return sRlt;
        }
    }
}
