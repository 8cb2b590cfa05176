/*
 * Wraps a native PKCS#7 library for two operations on certificate files read from disk: signing
 * and enveloping a UTF-8 string into Base64, and unpacking an enveloped message back into UTF-8
 * text. Each native entry point is called twice, first with no output buffer to learn the needed
 * length, then with a buffer of that size. A nonzero native result makes the method return false
 * with a message built from the native last-error code, while errors from file reading and Base64
 * decoding still throw.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Common
{
    ///////////////////////////////////////////////////可选功能调用c/c++加密
    class CaEncrypt
    {
        ///////////////////////////////////////////////////可选功能调用c/c++加密
        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern static Int32 alritec_PKCS7_signedAndEnvelopedMulti(string pB64Trusts,
    string pEncB64Cert,
    byte[] pSigPfx, Int32 iSigPfxLen, string pPasswd,
    byte[] pInData, Int32 iInDataLen,
    byte[] pOutData, ref Int32 pIOutDataLen);

        ///////////////////////////////////////////////////可选功能调用c/c++解密
        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern static Int32 alritec_PKCS7_unpackMulti(string pB64Trusts, byte[] pDecPfx,
    Int32 iDecPfxLen, string pPasswd,
    byte[] pInData, Int32 iInDataLen,
    byte[] pSigCert, ref Int32 pISigCertLen, byte[] pOutData,
    ref Int32 pIOutDataLen, byte[] pSubject,
    ref Int32 pISubjectLen, byte[] pSerial, ref Int32 pISerialLen);

        ///////////////////////////////////////////////////返回错误信息
        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern static Int32 alritec_PKCS7_getLastError();
        /// <summary>
        /// Reads the native library's last error code and turns it into a message: codes 1100 to
        /// 1114 have fixed texts, and any other code, say 1200, yields the unknown-code text
        /// followed by 1200.
        /// </summary>
        static string GetLastError()
        {
            string err; Int32 errcode = alritec_PKCS7_getLastError();
            switch (errcode)
            {
                case (1100):
                    err = "未知错误";
                    break;
                case (1101):
                    err = "参数错误";
                    break;
                case (1102):
                    err = "信任链错误";
                    break;
                case (1103):
                    err = "证书错误";
                    break;
                case (1104):
                    err = "证书验证错误";
                    break;
                case (1105):
                    err = "内存错误";
                    break;
                case (1106):
                    err = "数字信封错误";
                    break;
                case (1107):
                    err = "未初始化";
                    break;
                case (1108):
                    err = "私钥口令错误";
                    break;
                case (1109):
                    err = "私钥文件";
                    break;
                case (1110):
                    err = "加密错误";
                    break;
                case (1111):
                    err = "解密错误";
                    break;
                case (1112):
                    err = "签名错误";
                    break;
                case (1113):
                    err = "验证错误";
                    break;
                case (1114):
                    err = "算法错误";
                    break;
                default:
                    err = "未知错误代码:" + errcode;
                    break;
            }
            return err;
        }
        ///////////////////////////////////////CAEncrypt字符串签名加密明文--文件路径
        public static bool CAEncrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText)
        {
            // Created first so that the out parameter always ends up holding either the result or
            // an error message, never null.
            rltText = new StringBuilder();
            // The trust file is decoded with the system ANSI code page and the certificate file as
            // UTF-8; if either file is missing, the file read throws before any native call.
            string pB64Trusts = Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));
            string pEncB64Cert = Encoding.UTF8.GetString(FileHelper.szReadFile(PublicFile));
            byte[] pSigPfx = FileHelper.szReadFile(PrivateFile);
            Int32 iSigPfxLen = pSigPfx.Length;
            string pPasswd =PrivatePwd;
            byte[] pInData = Encoding.UTF8.GetBytes(textSrc);
            Int32 iInDataLen = pInData.Length;
            byte[] pOutData = null;
            Int32 pIOutDataLen = 0;
            // Sizing call: the output buffer is null, so the only use of this call is the required
            // length it reports through pIOutDataLen.
            Int32 rlt = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd, pInData, iInDataLen, pOutData, ref pIOutDataLen);
            bool bSucc = rlt == 0;
            if (!bSucc)
            {
                rltText.Append(GetLastError());
                return false;
            }

            // The buffer is exactly the length reported by the first call, and the whole buffer is
            // Base64-encoded after the second call succeeds.
            pOutData = new byte[pIOutDataLen];
            rlt = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd, pInData, iInDataLen, pOutData, ref pIOutDataLen);
            bSucc = rlt == 0;
            if (!bSucc)
            {
                rltText.Append(GetLastError());
                return false;

            }
            rltText.Append((Convert.ToBase64String(pOutData)));
            return true;
        }

        /////////////////////////////////////////////CADecrytp字符串签名解密--文件路径
        public static bool CADecrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText, bool UnZip = false, bool Check = false)
        {
            rltText = new StringBuilder();
            string pB64Trusts = Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));
            byte[] pDecPfx = FileHelper.szReadFile(PrivateFile);
            Int32 iDecPfxLen = pDecPfx.Length;
            string pPasswd = PrivatePwd;
            
            //对方为明文时应解压、解base64，对方为隐文则不解压直接解base64
            byte[] pInData = UnZip ? ZipHelper.GZipDecompressString(textSrc) : Convert.FromBase64String(textSrc);
            Int32 iInDataLen = pInData.Length;

            //是否校验public公钥
            byte[] pSigCert = Check ? FileHelper.szReadFile(PublicFile) : new byte[1024 * 20]; //不校验需为大于0的长度传入
            int pISigCertLen = pSigCert.Length;
            byte[] pOutData = null;
            Int32 pIOutDataLen = 0;
            // The subject and serial buffers, 20480 bytes each, receive native output but are
            // never returned to the caller.
            byte[] pSubject = new byte[1024 * 20];
            Int32 pISubjectLen = pSubject.Length;
            byte[] pSerial = new byte[1024 * 20];
            Int32 pISerialLen = pSerial.Length;
            // Same two-call sizing as encryption: a null output buffer here yields the plaintext
            // length in pIOutDataLen, and all length variables go into the second call as this
            // call left them.
            Int32 rlt = alritec_PKCS7_unpackMulti(pB64Trusts, pDecPfx, iDecPfxLen, pPasswd, pInData, iInDataLen, pSigCert, ref pISigCertLen, pOutData, ref pIOutDataLen, pSubject, ref pISubjectLen, pSerial, ref pISerialLen);
            bool bSucc = rlt == 0;
            if (!bSucc)
            {
                rltText.Append(GetLastError());
                return false;
            }

            pOutData = new byte[pIOutDataLen];
            rlt = alritec_PKCS7_unpackMulti(pB64Trusts, pDecPfx, iDecPfxLen, pPasswd, pInData, iInDataLen, pSigCert, ref pISigCertLen, pOutData, ref pIOutDataLen, pSubject, ref pISubjectLen, pSerial, ref pISerialLen);
            bSucc = rlt == 0;
            if (!bSucc)
            {
                rltText.Append(GetLastError());
                return false;

            }
            // The plaintext is decoded as UTF-8 over the full buffer that the first call sized.
            rltText.Append((Encoding.UTF8.GetString(pOutData)));
            return true;
        }
    }
}
