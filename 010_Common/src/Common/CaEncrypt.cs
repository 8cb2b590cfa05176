/*
 * Wraps a native PKCS#7 library to sign and envelope text, and to unpack such envelopes, using
 * trust chain, certificate and key material read from files through FileHelper. Encryption returns
 * the envelope as Base64 text. Decryption accepts that Base64 text, or Base64 gzip text decoded by
 * ZipHelper, and returns the UTF-8 plaintext. Each public method calls its native function twice:
 * the first call learns the output length, and the second fills a buffer of that size. On any
 * nonzero native return, the method turns the native last-error code into a message through
 * GetLastError.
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
        /// Returns 0 on success. Callers treat any other value as failure and then read
        /// GetLastError. pIOutDataLen goes in and comes back through ref.
        /// </summary>
        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_signedAndEnvelopedMulti(string pB64Trusts, string pEncB64Cert
           , byte[] pSigPfx, int iSigPfxLen, string pPasswd, byte[] pInData, int iInDataLen, byte[] pOutData, ref int pIOutDataLen);

        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_unpackMulti(string pB64Trusts, byte[] pDecPfx, int iDecPfxLen, string pPasswd
           , byte[] pInData, int iInDataLen, byte[] pSigCert, ref int pISigCertLen, byte[] pOutData, ref int pIOutDataLen
           , byte[] pSubject, ref int pISubjectLen, byte[] pSerial, ref int pISerialLen);
        /********************************
        * 加密，传入信任链、公私钥及私钥密码
        * PrivatePwd:私钥文件密码
        * textSrc:待加密字符串
        * rltText:传出参数,加密后的字符或错误信息
        * return:加密成功返回true，反之返回false;
        * ********************************/
        public static bool CAEncrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText)
        {
            rltText = new StringBuilder();
            // The trust file is decoded with the system default code page, while the certificate
            // file below is decoded as UTF-8. Both are then marshalled as ANSI strings.
            string pB64Trusts = Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));
            string pEncB64Cert = Encoding.UTF8.GetString(FileHelper.szReadFile(PublicFile));
            byte[] pSigPfx = FileHelper.szReadFile(PrivateFile);
            int iSigPfxLen = pSigPfx.Length;
            string pPasswd = PrivatePwd;
            // The plaintext is encoded as UTF-8, which CADecrytp reverses when it decodes its
            // output.
            byte[] pInData = Encoding.UTF8.GetBytes(textSrc);
            int iInDataLen = pInData.Length;
            // This is the sizing call: the output buffer is null and the length is 0, and
            // pIOutDataLen comes back with the length used to allocate the real buffer.
            byte[] pOutData = null; int pIOutDataLen = 0;
            int iRtn = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd, pInData, iInDataLen, pOutData, ref pIOutDataLen);
            if (iRtn != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            // The second call writes into a buffer exactly as large as the first call reported.
            // The resulting envelope bytes are returned as Base64.
            pOutData = new byte[pIOutDataLen];
            iRtn = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd, pInData, iInDataLen, pOutData, ref pIOutDataLen);
            if (iRtn != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            rltText.Append(Convert.ToBase64String(pOutData));
            return true;
        }

        /********************************
         * 解密
         * PrivatePwd:私钥文件密码
         * textSrc:待解密字符串
         * rltText:传出参数,解密后的字符或错误信息
         * return:解密成功返回true，反之返回false;
         * ********************************/
        public static bool CADecrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText, Boolean UnZip = false, Boolean Check = false)
        {
            rltText = new StringBuilder();
            string pB64Trusts = Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));
            byte[] pDecPfx = FileHelper.szReadFile(PrivateFile);
            int iDecPfxLen = pDecPfx.Length;
            string pPasswd = PrivatePwd;
            // With UnZip set, the text is Base64 of gzip data and is decompressed into the
            // envelope bytes. Otherwise it is the Base64 envelope that CAEncrytp produces.
            byte[] pInData = UnZip ? ZipHelper.GZipDecompressString(textSrc) : Convert.FromBase64String(textSrc);
            int iInDataLen = pInData.Length;
            // PublicFile is read only when Check is set. Otherwise an empty 20480-byte buffer is
            // passed, and its capacity goes in through pISigCertLen.
            byte[] pSigCert = Check ? FileHelper.szReadFile(PublicFile) : new byte[20480];
            int pISigCertLen = pSigCert.Length;
            // As in CAEncrytp, a null buffer with length 0 makes the first call report the
            // plaintext length.
            byte[] pOutData = null; int pIOutDataLen = 0;
            // The subject and serial buffers each get a 20480-byte capacity, passed with ref
            // lengths.
            byte[] pSubject = new byte[20480];
            int pISubjectLen = pSubject.Length;
            byte[] pSerial = new byte[20480];
            int pISerialLen = pSerial.Length;
            int iRtn = alritec_PKCS7_unpackMulti(pB64Trusts, pDecPfx, iDecPfxLen, pPasswd, pInData, iInDataLen, pSigCert, ref pISigCertLen, pOutData, ref pIOutDataLen, pSubject, ref pISubjectLen
                , pSerial, ref pISerialLen);
            if (iRtn != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            pOutData = new byte[pIOutDataLen];
            iRtn = alritec_PKCS7_unpackMulti(pB64Trusts, pDecPfx, iDecPfxLen, pPasswd, pInData, iInDataLen, pSigCert, ref pISigCertLen, pOutData, ref pIOutDataLen, pSubject, ref pISubjectLen
                , pSerial, ref pISerialLen);
            if (iRtn != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            // The output is decoded as UTF-8, matching how CAEncrytp encoded the plaintext.
            rltText.Append(Encoding.UTF8.GetString(pOutData));
            return true;
        }


        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_getLastError();
        /// <summary>
        /// 获取最后错误代码信息
        /// </summary>
        /// <returns></returns>
        private static string GetLastError()
        {
            string strErr;

            int iErr = alritec_PKCS7_getLastError();
            switch (iErr)
            {
                case 1100: strErr = "未知错误"; break;
                case 1101: strErr = "参数错误"; break;
                case 1102: strErr = "信任链错误"; break;
                case 1103: strErr = "证书错误"; break;
                case 1104: strErr = "证书验证错误"; break;
                case 1105: strErr = "内存错误"; break;
                case 1106: strErr = "数字信封错误"; break;
                case 1107: strErr = "未初始化"; break;
                case 1108: strErr = "私钥口令错误"; break;
                case 1109: strErr = "私钥文件"; break;
                case 1110: strErr = "加密错误"; break;
                case 1111: strErr = "解密错误"; break;
                case 1112: strErr = "签名错误"; break;
                case 1113: strErr = "验证错误"; break;
                case 1114: strErr = "算法错误"; break;
                default: strErr = "未知错误代码:" + iErr.ToString(); break;
            }
            return strErr;
        }
    }
}
