/*
 * Wraps a native PKCS#7 library to sign and envelope plaintext, and to unpack such envelopes with
 * optional signer checking. Certificates, trust lists and private keys are read from files through
 * FileHelper. Each public method calls its native function twice: first with a null output buffer,
 * which the code then reads back as a required length through the ref argument, and then with a
 * buffer of that size. Any non-zero return puts a message from GetLastError into the out
 * StringBuilder and returns false. On success the builder holds the result instead.
 */
using System;
using System.Linq;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;

namespace Common
{
    internal class CaEncrypt
    {
        /// <summary>
        /// The callers treat a return of 0 as success and read pIOutDataLen back as the needed
        /// output size.
        /// </summary>
        [DllImport("SOFC.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private extern static int alritec_PKCS7_signedAndEnvelopedMulti(string pB64Trusts, string pEncB64Cert, byte[] pSigPfx, int iSigPfxLen, string pPasswd, byte[] pInData, int iInDataLen, byte[] pOutData, ref int pIOutDataLen);

        [DllImport("SOFC.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private extern static int alritec_PKCS7_unpackMulti(string pB64Trusts, byte[] pDecPfx, int iDecPfxLen, string pPasswd, byte[] pInData, int iInDataLen, byte[] pSigCert, ref int pISigCertLen, byte[] pOutData, ref int pIOutDataLen, byte[] pSubject, ref int pISubjectLen, byte[] pSerial, ref int pISerialLen);

        [DllImport("SOFC.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private extern static int alritec_PKCS7_getLastError();

        /// <summary>
        /// Must be called directly after a failed native call, because it reads the library's
        /// last-error state. Codes 1100 to 1114 map to fixed messages. Any other code, such as 42,
        /// becomes the prefix followed by "42".
        /// </summary>
        private static string GetLastError()
        {
            int iError = alritec_PKCS7_getLastError();
            string strError;
            switch (iError)
            {
                case 1100: strError = "未知错误"; break;
                case 1101: strError = "参数错误"; break;
                case 1102: strError = "信任链错误"; break;
                case 1103: strError = "证书错误"; break;
                case 1104: strError = "证书验证错误"; break;
                case 1105: strError = "内存错误"; break;
                case 1106: strError = "数字信封错误"; break;
                case 1107: strError = "未初始化"; break;
                case 1108: strError = "私钥口令错误"; break;
                case 1109: strError = "私钥文件"; break;
                case 1110: strError = "加密错误"; break;
                case 1111: strError = "解密错误"; break;
                case 1112: strError = "签名错误"; break;
                case 1113: strError = "验证错误"; break;
                case 1114: strError = "算法错误"; break;

                default:
                    strError = "未知错误代码:" + iError.ToString();
                    break;

            }
            return strError;
        }

        #region CA加解密

        /// <summary>
        /// CA加密
        /// </summary>
        /// <param name="TrustFile">信任列表路径</param>
        /// <param name="PublicFile">加密证书路径</param>
        /// <param name="PrivateFile">签名证书路径</param>
        /// <param name="PrivatePwd">签名证书口令</param>
        /// <param name="textSrc">待加密明文</param>
        /// <param name="rltText">加密文件密文</param>
        public static bool CAEncrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText)
        {
            rltText = new StringBuilder();
            //信任列表
            string pB64Trusts = System.Text.Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));
            //accre.cert
            string pEncB64Cert = System.Text.Encoding.UTF8.GetString(FileHelper.szReadFile(PublicFile));

            // 签名证书
            byte[] pSigPfx = FileHelper.szReadFile(PrivateFile);
            // The PFX is passed as raw bytes together with its explicit length.
            int iSigPfxLen = pSigPfx.Length;
            string pPasswd = PrivatePwd;

            byte[] pInData = System.Text.Encoding.UTF8.GetBytes(textSrc);
            int iInDataLen = pInData.Length;

            // A null buffer with length 0 makes the first call a size query.
            byte[] pOutData = null;
            int iOutDataLen = 0;
            int iRet = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd, pInData, iInDataLen, pOutData, ref iOutDataLen);
            if (iRet != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            else
            {
                // The second call repeats the same inputs into a buffer of exactly the reported
                // size.
                pOutData = new byte[iOutDataLen];
                iRet = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd, pInData, iInDataLen, pOutData, ref iOutDataLen);
                if (iRet != 0)
                {
                    rltText.Append(GetLastError());
                    return false;
                }
                else
                {
                    // On success, the envelope bytes are returned to the caller as Base64.
                    rltText.Append(Convert.ToBase64String(pOutData));
                    return true;
                }
            }
        }


        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="TrustFile">信任列表路径</param>
        /// <param name="PublicFile">验章证书路径</param>
        /// <param name="PrivateFile">解密私钥</param>
        /// <param name="PrivatePwd">解密私钥口令</param>
        /// <param name="textSrc">待解密密文</param>
        /// <param name="rltText">解密文件明文</param>
        /// <param name="UnZip">密文是否压缩</param>
        /// <param name="Check">是否验章</param>
        public static bool CADecrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText,bool UnZip = false,bool Check = false)
        {
            rltText = new StringBuilder();

            // This is the same default-encoding read of the trust list that CAEncrytp performs.
            string pB64Trusts = System.Text.Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));

            byte[] pDecPfx = FileHelper.szReadFile(PrivateFile);
            int iDecPfxLen = pDecPfx.Length;
            string pPasswd = PrivatePwd;

            // UnZip selects how textSrc becomes bytes: through ZipHelper.GZipDecompressString, or
            // otherwise by plain Base64 decoding. Invalid Base64 throws here and is not caught.
            byte[] pInData = UnZip ? ZipHelper.GZipDecompressString(textSrc) : Convert.FromBase64String(textSrc);
            int iInDataLen = pInData.Length;

            // When Check is set, the signer certificate file contents are passed in. Otherwise a
            // 20480-byte scratch buffer is passed, and its length goes in as the capacity.
            byte[] pSigCert = Check ? FileHelper.szReadFile(PublicFile) : new byte[20480];
            int iSigCertLen = pSigCert.Length;

            byte[] pOutData = null;
            int iOutDataLen = 0;

            // Subject and serial are output buffers; their capacity is passed by ref.
            byte[] pSubject = new byte[20480];
            int iSubjectLen = pSubject.Length;

            byte[] pSerial = new byte[20480];
            int iSerialLen = pSerial.Length;

            // First pass: the null pOutData makes this a size query, as in CAEncrytp.
            int iRet = alritec_PKCS7_unpackMulti(pB64Trusts, pDecPfx, iDecPfxLen, pPasswd, pInData, iInDataLen, pSigCert, ref iSigCertLen, pOutData, ref iOutDataLen, pSubject, ref iSubjectLen, pSerial, ref iSerialLen);
            if (iRet != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }

            // Allocates the reported size and runs the unpack again with the same inputs.
            pOutData = new byte[iOutDataLen];
            iRet = alritec_PKCS7_unpackMulti(pB64Trusts, pDecPfx, iDecPfxLen, pPasswd, pInData, iInDataLen, pSigCert, ref iSigCertLen, pOutData, ref iOutDataLen, pSubject, ref iSubjectLen, pSerial, ref iSerialLen);
            if (iRet != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            // Decodes the plaintext as UTF-8, matching how CAEncrytp encoded its input.
            rltText.Append(System.Text.Encoding.UTF8.GetString(pOutData));

            return true;
        }
        #endregion
    }
}
