/*
 * Calls native PKCS7 routines to sign and envelope text into Base64, and to unpack that Base64
 * back to text, loading the trust chain, certificate and key files through FileHelper. Both public
 * methods call the native routine twice. The first call reports the output size through a ref
 * length; a buffer of that size is then allocated and the call is repeated. Any nonzero native
 * result stops the method, puts the text from GetLastError into rltText, and returns false. On
 * success rltText holds the result.
 */
using System;
using System.Linq;
using System.Text;

using System.Runtime.InteropServices;


namespace Common
{
    class CaEncrypt
    {
        /// <summary>
        /// Uses Cdecl with ANSI marshaling, so string arguments are passed as single-byte code-page
        /// strings. pIOutDataLen is read back after the call as the output size.
        /// </summary>
        [DllImport(@"SOFC.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int alritec_PKCS7_signedAndEnvelopedMulti(string pB64Trusts, string pEncB64Cert, byte[] pSigPfx, int iSigPfxLen, string pPasswd, byte[] pInData, int iInDataLen, byte[] pOutData, ref int pIOutDataLen);


        [DllImport(@"SOFC.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int alritec_PKCS7_unpackMulti(string pB64Trusts, byte[] pDecPfx, int iDecPfxLen, string pPasswd, byte[] pInData, int iInDataLen, byte[] pSigCert, ref int pISigCertLen, byte[] pOutData, ref int pIOutDataLen, byte[] pSubject, ref int pISubjectLen, byte[] pSerial, ref int pISerialLen);


        [DllImport(@"SOFC.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int alritec_PKCS7_getLastError();

        /// <summary>
        /// Reads the library's last error code and maps codes 1100 through 1114 to fixed messages;
        /// any other code yields a message with the number appended. Both public methods read it
        /// straight after a failing native call.
        /// </summary>
        private static string GetLastError()
        {
            string strerr;
            int err = alritec_PKCS7_getLastError();

            switch (err)
            {
                case 1100:
                    strerr = "未知错误";
                    break;
                case 1101:
                    strerr = "参数错误";
                    break;
                case 1102:
                    strerr = "信任链错误";
                    break;
                case 1103:
                    strerr = "证书错误";
                    break;
                case 1104:
                    strerr = "证书验证错误";
                    break;
                case 1105:
                    strerr = "内存错误";
                    break;
                case 1106:
                    strerr = "数字信封错误";
                    break;
                case 1107:
                    strerr = "未初始化";
                    break;
                case 1108:
                    strerr = "私钥口令错误";
                    break;
                case 1109:
                    strerr = "私钥文件";
                    break;
                case 1110:
                    strerr = "加密错误";
                    break;
                case 1111:
                    strerr = "解密错误";
                    break;
                case 1112:
                    strerr = "签名错误";
                    break;
                case 1113:
                    strerr = "验证错误";
                    break;
                case 1114:
                    strerr = "算法错误";
                    break;
                default:
                    strerr = "未知错误代码:" + err.ToString();
                    break;
            }
            return strerr;

        }


        /// <summary>
        /// The trust file is decoded with the system default code page, the certificate with UTF-8,
        /// and the private key is passed as raw bytes with its length. textSrc is encoded as UTF-8
        /// before signing.
        /// </summary>
        public static bool CAEncrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText)
        {
            rltText = new StringBuilder();

            #region 证书文件

            string Trust = Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));

            string Public = Encoding.UTF8.GetString(FileHelper.szReadFile(PublicFile));

            byte[] Private = FileHelper.szReadFile(PrivateFile);
            int PrivateLen = Private.Length;

            #endregion



            string pB64Trusts = Trust;

            string pEncB64Cert = Public;

            byte[] pSigPfx = Private;
            int iSigPfxLen = PrivateLen;
            string pPasswd = PrivatePwd;

            byte[] pInData = System.Text.Encoding.UTF8.GetBytes(textSrc);
            int iInDataLen = pInData.Length;

            // The sizing call passes a null output buffer. A zero return is taken as success, and
            // pIOutDataLen is taken as the needed size.
            byte[] pOutData = null;
            int pIOutDataLen = 0;
     

            int lierr_encmulti = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd, pInData, iInDataLen, pOutData, ref pIOutDataLen);
            if (lierr_encmulti != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            else
            {
                // The second call passes a buffer of the reported size for the library to fill,
                // and pIOutDataLen comes back by ref again.
                pOutData = new byte[pIOutDataLen];
                lierr_encmulti = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd,
                pInData, iInDataLen,
                pOutData, ref pIOutDataLen);
            }


            if (lierr_encmulti != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }

            // The envelope is returned as Base64, which is the form CADecrytp decodes from its
            // textSrc.
            string hex = System.Convert.ToBase64String(pOutData);
            rltText.Append(hex);

            return true;

        }

        /// <returns>成功返回true失败返回false</returns>
        /// <param name="TrustFile">证书信任链文件 </param>
        /// <param name="PublicFile">公钥文件</param>
        /// <param name="PrivateFile">密钥文件</param>
        /// <param name="PrivatePwd">密钥口令</param>
        /// <param name="textSrc">待解密串</param>
        /// <param name="rltText">解密结果</param>
        /// <param name="Check">校验签名</param>
        public static bool CADecrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText, bool UnZip = false, bool Check = false)
        {
            rltText = new StringBuilder();

            #region 获取参数


            // Only the trust chain and private key are read on every call; PublicFile is read only
            // when Check is true.
            string Trust = Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));

            byte[] Private = FileHelper.szReadFile(PrivateFile);
            int PrivateLen = Private.Length;


            string pB64Trusts = Trust;
            byte[] pDecPfx = Private;
            int iDecPfxLen = PrivateLen;
            string pPasswd = PrivatePwd;

            // textSrc must be Base64; invalid input throws FormatException, which is not caught.
            byte[] pInData = System.Convert.FromBase64String(textSrc);
            int iInDataLen = pInData.Length;

            // With Check set, the certificate file's bytes are passed as pSigCert. Otherwise an
            // empty 0x5000 (20480) byte buffer is passed for the library to write into, with its
            // length passed by ref.
            byte[] pSigCert = Check ? FileHelper.szReadFile(PublicFile) : new byte[0x5000];
            int iSigCertLen = pSigCert.Length;

            byte[] pOutData = null;
            int pIOutDataLen = 0;

            // The subject and the serial each get their own 20480-byte buffer, with their lengths
            // passed by ref in the same way.
            byte[] pSubject = new byte[0x5000];
            int iSubjectLen = pSubject.Length;

            byte[] pSerial = new byte[0x5000];
            int iSerialLen = pSerial.Length;

            #endregion
            // As in CAEncrytp, the first call passes a null output buffer to learn the plaintext
            // size in pIOutDataLen.
            int Len = alritec_PKCS7_unpackMulti(pB64Trusts,
                                        pDecPfx, iDecPfxLen, pPasswd,
                                        pInData, iInDataLen,
                                        pSigCert, ref iSigCertLen,
                                        pOutData, ref pIOutDataLen,
                                        pSubject, ref iSubjectLen,
                                        pSerial, ref iSerialLen);

            if (Len != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            else
            {
                pOutData = new byte[pIOutDataLen];
                // Repeats the unpack with an output buffer of the reported size.
                Len = alritec_PKCS7_unpackMulti(pB64Trusts,
                                        pDecPfx, iDecPfxLen, pPasswd,
                                        pInData, iInDataLen,
                                        pSigCert, ref iSigCertLen,
                                        pOutData, ref pIOutDataLen,
                                        pSubject, ref iSubjectLen,
                                        pSerial, ref iSerialLen);
            }

            if (Len != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            else
            {
                // The plaintext bytes are decoded as UTF-8, matching the encoding CAEncrytp
                // applies to textSrc before signing.
                rltText.Append(System.Text.Encoding.UTF8.GetString(pOutData));
                return true;
            }
        }

    }
}
