/*
 * Signs and envelopes text, and unpacks and verifies such envelopes, through a native PKCS#7
 * library, reading the trust chain, certificates and PFX private keys from files. Each public
 * method calls its native function twice: first with a null output buffer, then with a buffer
 * sized from the length the first call wrote back. After any nonzero return, GetLastError turns
 * the library's last error code into a message, which is placed in rltText, and the method returns
 * false. Encryption turns UTF-8 text into a Base64 envelope, and decryption turns such Base64 back
 * into UTF-8 text.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;


namespace Common
{
    class CaEncrypt
    {

        //多证书签名数字信封
        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_signedAndEnvelopedMulti(string pB64Trusts, string pEncB64Cert, byte[] pSigPfx, int iSigPfxLen, string pPasswd, byte[] pInData, int iInDataLen, byte[] pOutData, ref int pIOutDataLen);

        //多证书解密验签
        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_unpackMulti(string pB64Trusts, byte[] pDecPfx, int iDecPfxLen, string pPasswd, byte[] pInData, int iInDataLen, byte[] pSigCert, ref int pISigCertLen, byte[] pOutData, ref int pIOutDataLen, byte[] pSubject, ref int pISubjectLen, byte[] pSerial, ref int pISerialLen);

        //获取错误信息
        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int alritec_PKCS7_getLastError();

        /// <summary>
        /// Reads the library's last error code, so it must be called right after the failing native
        /// call. Codes 1100 to 1114 map to fixed messages, and any other value gives a message that
        /// includes the number, e.g. 1200 gives the unknown-code text followed by 1200.
        /// </summary>
        private static string GetLastError()
        {
            string msg;
            int retCode = alritec_PKCS7_getLastError();
            switch (retCode)
            {
                case 1100:
                    msg = "未知错误";
                    break;
                case 1101:
                    msg = "参数错误";
                    break;
                case 1102:
                    msg = "信任链错误";
                    break;
                case 1103:
                    msg = "证书错误";
                    break;
                case 1104:
                    msg = "证书验证错误";
                    break;
                case 1105:
                    msg = "内存错误";
                    break;
                case 1106:
                    msg = "数字信封错误";
                    break;
                case 1107:
                    msg = "未初始化";
                    break;
                case 1108:
                    msg = "私钥口令错误";
                    break;
                case 1109:
                    msg = "私钥文件";
                    break;
                case 1110:
                    msg = "加密错误";
                    break;
                case 1111:
                    msg = "解密错误";
                    break;
                case 1112:
                    msg = "签名错误";
                    break;
                case 1113:
                    msg = "验证错误";
                    break;
                case 1114:
                    msg = "算法错误";
                    break;
                
                default:
                    msg = "未知错误代码:" + retCode;
                    break; 
            }
            return msg;
        }

        /// <summary>
        /// Returns true with Base64 ciphertext in rltText, or false with an error message in
        /// rltText. File read errors are not caught here and propagate to the caller.
        /// </summary>
        public static bool CAEncrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out System.Text.StringBuilder rltText)
        {
            rltText = new System.Text.StringBuilder("");

            // The trust file is decoded with the platform default encoding and the encryption
            // certificate as UTF-8. Both are then marshalled to the library as ANSI strings.
            string pB64Trusts = Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));
            string pEncB64Cert = Encoding.UTF8.GetString(FileHelper.szReadFile(PublicFile));
            byte[] pSigPfx = FileHelper.szReadFile(PrivateFile);
            int iSigPfxLen = pSigPfx.Length;
            string pPasswd = PrivatePwd;
            // The plaintext is encoded as UTF-8, which matches the UTF-8 decoding at the end of
            // CADecrytp.
            byte[] pInData = Encoding.UTF8.GetBytes(textSrc);
            int iInDataLen = pInData.Length;
            byte[] pOutData = null;
            int pIOutDataLen = 0;

            // First pass with a null output buffer. It is expected to report the needed size
            // through pIOutDataLen.
            int result = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd,
                pInData, iInDataLen, pOutData, ref pIOutDataLen);

            if (result != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
    
            // The buffer is sized exactly to the length reported by the first pass.
            pOutData = new byte[pIOutDataLen];

            result = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd,
                pInData, iInDataLen, pOutData, ref pIOutDataLen);

            if (result != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            else
            {
                // The whole buffer is encoded, so the Base64 covers exactly the length reported by
                // the first pass.
                rltText.Append(Convert.ToBase64String(pOutData));
                return true;
            }
        }

        /// <summary>
        /// textSrc must be valid Base64, or Convert.FromBase64String throws a FormatException,
        /// which is not caught. Returns true with UTF-8 plaintext in rltText, or false with an
        /// error message.
        /// </summary>
        public static bool CADecrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out System.Text.StringBuilder rltText, bool UnZip=false, bool Check=false)
        {
            rltText = new System.Text.StringBuilder("");

            string pB64Trusts = Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));
            byte[] pDecPfx = FileHelper.szReadFile(PrivateFile);//接收方ca私钥
            int iDecPfxLen = pDecPfx.Length;
            string pPasswd = PrivatePwd;
            byte[] pInData = Convert.FromBase64String(textSrc);
            int iInDataLen = pInData.Length;
            // When Check is true, the signer certificate buffer holds the contents of PublicFile.
            // Otherwise it is an empty 20480-byte buffer for the library to write into.
            byte[] pSigCert = Check ? FileHelper.szReadFile(PublicFile) : new byte[20 * 1024];
            int pISigCertLen = pSigCert.Length;
            byte[] pOutData = null;
            int pIOutDataLen = 0;
            // The subject and serial buffers are 20480 bytes each, and their lengths are passed by
            // reference to both passes.
            byte[] pSubject = new byte[20 * 1024];
            int pISubjectLen = pSubject.Length;
            byte[] pSerial = new byte[20 * 1024];
            int pISerialLen = pSerial.Length;

            int result = alritec_PKCS7_unpackMulti(pB64Trusts, pDecPfx, iDecPfxLen, pPasswd, pInData,
            iInDataLen, pSigCert, ref pISigCertLen, pOutData, ref pIOutDataLen, pSubject,
            ref pISubjectLen, pSerial, ref pISerialLen);
            if (result != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }

            // Sized from the plaintext length reported by the first pass, as in CAEncrytp.
            pOutData = new byte[pIOutDataLen];

            result = alritec_PKCS7_unpackMulti(pB64Trusts, pDecPfx, iDecPfxLen, pPasswd, pInData,
            iInDataLen, pSigCert, ref pISigCertLen, pOutData, ref pIOutDataLen, pSubject,
            ref pISubjectLen, pSerial, ref pISerialLen);

            if (result != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }

            // The whole output buffer is decoded as UTF-8.
            rltText.Append(Encoding.UTF8.GetString(pOutData));
            return true;
        }
    }
}
