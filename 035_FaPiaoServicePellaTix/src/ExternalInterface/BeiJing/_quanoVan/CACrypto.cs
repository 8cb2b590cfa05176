/*
 * Signs-and-envelopes and unpacks PKCS#7 data through native functions in SOFC.dll. The static
 * Encrypt and Decrypt each call their native function twice. The first call passes a null output
 * buffer with length 0, and the length written back sizes the buffer for the second call. An
 * instance loads the trust chain and certificate as UTF-8 text and the PFX as bytes in its
 * constructor. Its methods pass these, with the password, to the static calls and add Base64
 * conversion. Every call returns the native status, where 0 is success, and on failure also
 * returns a message mapped from the library's error code.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;



namespace FaPiaoService.PellaTix.ExternalInterface.BeiJing._quanoVan
{
    class CACrypto
    {
        /// <summary>
        /// Set once by the constructor and reused by every instance call: trust and cer hold file
        /// text, pfx holds the raw key file bytes, and pwd holds its password.
        /// </summary>
        private string trust;
        private string cer;
        private byte[] pfx;
        private string pwd;
        /// <summary>
        /// String arguments are marshalled as ANSI char pointers with the cdecl convention. Byte
        /// arrays are passed as buffers, and ref ints carry lengths in both directions.
        /// </summary>
        [DllImport("SOFC.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int alritec_PKCS7_signedAndEnvelopedMulti(string pB64Trusts, string pEncB64Cert, Byte[] pSigPfx, int iSigPfxLen, string pPasswd, Byte[] pInData, int iInDataLen, Byte[] pOutData, ref int pIOutDataLen);
        [DllImport("SOFC.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int alritec_PKCS7_unpackMulti(string pB64Trusts, Byte[] pDecPfx, int iDecPfxLen, string pPasswd, Byte[] pInData, int iInDataLen, Byte[] pSigCert, ref int pISigCertLen, Byte[] pOutData, ref int pIOutDataLen, Byte[] pSubject, ref int pISubjectLen, Byte[] pSerial, ref int pISerialLen);
        [DllImport("SOFC.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int alritec_PKCS7_getLastError();

        /// <summary>
        /// Maps codes 1100 to 1114 to fixed messages and embeds any other code in the text. It is
        /// called only after a nonzero return.
        /// </summary>
        private static string GetLastError()
        {
            int errno = alritec_PKCS7_getLastError();
            string errMsg;
            switch (errno)
            {
                case 1100:
                    errMsg = "未知错误";
                    break;
                case 1101:
                    errMsg = "参数错误";
                    break;
                case 1102:
                    errMsg = "信任链错误";
                    break;
                case 1103:
                    errMsg = "证书错误";
                    break;
                case 1104:
                    errMsg = "证书验证错误";
                    break;
                case 1105:
                    errMsg = "内存错误";
                    break;
                case 1106:
                    errMsg = "数字信封错误";
                    break;
                case 1107:
                    errMsg = "未初始化";
                    break;
                case 1108:
                    errMsg = "私钥口令错误";
                    break;
                case 1109:
                    errMsg = "私钥文件";
                    break;
                case 1110:
                    errMsg = "加密错误";
                    break;
                case 1111:
                    errMsg = "解密错误";
                    break;
                case 1112:
                    errMsg = "签名错误";
                    break;
                case 1113:
                    errMsg = "验证错误";
                    break;
                case 1114:
                    errMsg = "算法错误";
                    break;
                default:
                    errMsg = "未知错误代码:" + errno;
                    break;
            }
            return errMsg;
        }

        public static int Encrypt(string pB64Trusts, string pEncB64Cert, byte[] pSigPfx, string pPasswd, byte[] pInData, out byte[] pOutData, out string errMsg)
        {
            pOutData = null;
            // A null pSigPfx or pInData throws here, before any native call.
            int iSigPfxLen = pSigPfx.Length;
            int iInDataLen = pInData.Length;
            // The first call passes a null buffer and a capacity of 0, so only the length written
            // back into iInIOutDataLen is used.
            int iInIOutDataLen = 0;
            int nRet = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd, pInData, iInDataLen, pOutData, ref iInIOutDataLen);
            // The buffer is allocated only when the sizing call succeeds. The second call's status
            // then decides the result.
            if (nRet == 0)
            {
                pOutData = new byte[iInIOutDataLen];
                // 再次调用加密, demo这样写的很巧妙
                nRet = alritec_PKCS7_signedAndEnvelopedMulti(pB64Trusts, pEncB64Cert, pSigPfx, iSigPfxLen, pPasswd, pInData, iInDataLen, pOutData, ref iInIOutDataLen);
            }
            // Success gives an empty errMsg rather than null.
            errMsg = nRet == 0 ? "" : GetLastError();
            return nRet;
        }

        public static int Decrypt(string pB64Trusts, byte[] pDecPfx, string pPasswd, byte[] pInData, byte[] pSigCert, out byte[] pOutData, out string errMsg)
        {
            pOutData = null;
            // The subject and serial buffers are 512 bytes each, and their lengths go in as
            // capacities. What the library writes into them is not passed back to the caller.
            byte[] pSubject = new byte[512];
            byte[] pSerial = new byte[512];
            int iDecPfxLen = pDecPfx.Length;
            int iInDataLen = pInData.Length;
            // The full length of pSigCert is passed as its capacity and may be updated by either
            // call.
            int iSigCertLen = pSigCert.Length;
            int iOutDataLen = 0;
            int iSubjectLen = pSubject.Length;
            int iSerialLen = pSerial.Length;
            int nRet = alritec_PKCS7_unpackMulti(pB64Trusts, pDecPfx, iDecPfxLen, pPasswd, pInData, iInDataLen, pSigCert, ref iSigCertLen, pOutData, ref iOutDataLen, pSubject, ref iSubjectLen, pSerial, ref iSerialLen);
            if (nRet == 0)
            {
                pOutData = new byte[iOutDataLen];
                nRet = alritec_PKCS7_unpackMulti(pB64Trusts, pDecPfx, iDecPfxLen, pPasswd, pInData, iInDataLen, pSigCert, ref iSigCertLen, pOutData, ref iOutDataLen, pSubject, ref iSubjectLen, pSerial, ref iSerialLen);
            }
            errMsg = nRet == 0 ? "" : GetLastError();
            return nRet;
        }

        /// <summary>
        /// All four files are read right away, so a missing or unreadable file makes the
        /// constructor throw instead of failing later.
        /// </summary>
        public CACrypto(string TrustFile, string PublicFile, string PrivateFile,string PrivatePwd)
        {
            trust = File.ReadAllText(TrustFile,Encoding.UTF8);
            cer = File.ReadAllText(PublicFile, Encoding.UTF8);
            pfx = File.ReadAllBytes(PrivateFile);
            pwd = PrivatePwd;
        }
        // 加密
        public int Encrypt(byte[] inData, out byte[] outData, out string errMsg)
        {
            return CACrypto.Encrypt(trust,cer,pfx,pwd,inData,out outData,out errMsg);
        }

        public int Encrypt(byte[] inData, out string outBase64Data, out string errMsg)
        {
            // The out parameter type selects the static byte-array overload.
            int nRet = this.Encrypt(inData, out byte[] outData, out errMsg);
            if (nRet == 0)
            {
                // Base64 text is produced only on success; on failure the caller gets "".
                outBase64Data = Convert.ToBase64String(outData);
            }
            else
            {
                outBase64Data = "";
            }
            return nRet;
        }

        public int Decrypt(byte[] inData, out byte[] outData, out string errMsg,bool check = false)
        {
            // With check set, the loaded certificate's UTF-8 bytes are passed as pSigCert.
            // Otherwise a zero-filled 20480-byte buffer is passed with its full length.
            return CACrypto.Decrypt(trust, pfx, pwd, inData, check ? Encoding.UTF8.GetBytes(cer) : new byte[20480], out outData, out errMsg);
        }

        public int Decrypt(string inBase64Data, out byte[] outData, out string errMsg, bool check = false)
        {
            // Input that is not valid Base64 throws FormatException before the native library is
            // called.
            byte[] outPutData = Convert.FromBase64String(inBase64Data);
            return this.Decrypt(outPutData, out outData, out errMsg, check);
        }
    }
}
