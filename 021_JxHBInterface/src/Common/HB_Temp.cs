/*
 * Wraps the native SOFC.dll PKCS#7 routines to sign and envelope outgoing text and to unpack
 * incoming envelopes, and adds a GZip plus Base64 string codec. Both native calls follow a
 * two-pass pattern: a first call with no output buffer reports the needed length, the method
 * allocates that many bytes, and a second identical call fills them. Any nonzero return is turned
 * into a readable message by GetLastError, which reads the library's last error code, so it is
 * called right after the failing call. The certificate files are read from disk again on every
 * call.
 */
using InterfaceModel;
using JxPublicInterface;
using JxPublicInterface.InterfaceModel;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Common
{
    internal class CaEncrypt
    {
        /// <summary>
        /// Strings are marshalled as ANSI and the caller cleans the stack (Cdecl); byte arrays go
        /// over as pointers with explicit lengths beside them.
        /// </summary>
        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern int alritec_PKCS7_signedAndEnvelopedMulti(
            string pB64Trusts,
            string pEncB64Cert,
            byte[] pSigPfx,
             int iSigPfxLen,
            string pPasswd,
            byte[] pInData,
            int iInDataLen,
            byte[] pOutData,
            ref int pIOutDataLen);

        /// <summary>
        /// Besides the plain output, unpack fills caller-supplied buffers for the signer
        /// certificate, subject and serial, each paired with a length passed by ref.
        /// </summary>
        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern int alritec_PKCS7_unpackMulti(
            string pB64Trusts,
             byte[] pDecPfx,
             int iDecPfxLen,
            string pPasswd,
            byte[] pInData,
            int iInDataLen,
            byte[] pSigCert,
            ref int pISigCertLen,
            byte[] pOutData,
            ref int pIOutDataLen,
            byte[] pSubject,
            ref int pISubjectLen,
            byte[] pSerial,
            ref int pISerialLen);

        [DllImport("SOFC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern int alritec_PKCS7_getLastError();

        /// <summary>
        /// Maps codes 1100 to 1114 to fixed messages; any other code yields the unknown-code text
        /// with the number appended, for example 1200 gives 未知错误代码:1200.
        /// </summary>
        private static string GetLastError()
        {
            string sRet;
            int iRet = alritec_PKCS7_getLastError();
            switch (iRet)
            {
                case 1100:
                    sRet = "未知错误";
                    break;
                case 1101:
                    sRet = "参数错误";
                    break;
                case 1102:
                    sRet = "信任链错误";
                    break;
                case 1103:
                    sRet = "证书错误";
                    break;
                case 1104:
                    sRet = "证书验证错误";
                    break;
                case 1105:
                    sRet = "内存错误";
                    break;
                case 1106:
                    sRet = "数字信封错误";
                    break;
                case 1107:
                    sRet = "未初始化";
                    break;
                case 1108:
                    sRet = "私钥口令错误";
                    break;
                case 1109:
                    sRet = "私钥文件";
                    break;
                case 1110:
                    sRet = "加密错误";
                    break;
                case 1111:
                    sRet = "解密错误";
                    break;
                case 1112:
                    sRet = "签名错误";
                    break;
                case 1113:
                    sRet = "验证错误";
                    break;
                case 1114:
                    sRet = "算法错误";
                    break;
                default:
                    sRet = "未知错误代码:" + iRet.ToString();
                    break;
            }
            return sRet;
        }

        #region JAVA平台加密
        public static bool CAEncrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText)
        {
            // The trust chain is decoded with Encoding.Default, the system ANSI code page, while
            // the public certificate is decoded as UTF-8; the private-key file goes over as raw
            // bytes with its length.
            rltText = new StringBuilder();
            //证书链地址
            string pB64Trusts = System.Text.Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));
            //公钥证书、公钥证书长度
            string pEncB64Cert = System.Text.Encoding.UTF8.GetString(FileHelper.szReadFile(PublicFile));
            //私钥证书内容、证书大小
            byte[] pSigPfx = FileHelper.szReadFile(PrivateFile);
            int iSigPfxLen = pSigPfx.Length;
            //私钥密直、密直长度i
            string pPasswd = PrivatePwd;
            // The plain text is sent as UTF-8 bytes, matching the UTF-8 decoding CADecrytp applies
            // to its output.
            byte[] pInData = System.Text.Encoding.UTF8.GetBytes(textSrc);
            int iInDataLen = pInData.Length;
            //第2次调用时的输出数据
            byte[] pOutData = null;
            //在第一次调用时表示预期的输出长度，第二次调用时表示实际输出的数据长度。
            int pIOutDataLen = 0;
            //获取加密后的数据长度
            int nRet = alritec_PKCS7_signedAndEnvelopedMulti(
                            pB64Trusts,
                            pEncB64Cert,
                            pSigPfx,
                            iSigPfxLen,
                            pPasswd,
                            pInData,
                            iInDataLen,
                            pOutData,
                            ref pIOutDataLen);

            // Failure text goes into rltText, the same builder that otherwise holds the result, so
            // callers must check the return value before using its contents.
            if (nRet != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            // The second pass repeats the first call with identical inputs; only the output
            // buffer, now sized from the first pass, differs.
            pOutData = new byte[pIOutDataLen];
            //获取加密后的输出
            nRet = alritec_PKCS7_signedAndEnvelopedMulti(
                          pB64Trusts,
                          pEncB64Cert,
                          pSigPfx,
                          iSigPfxLen,
                          pPasswd,
                          pInData,
                          iInDataLen,
                          pOutData,
                          ref pIOutDataLen);

            if (nRet != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }

            // The envelope is returned as Base64 text, which CADecrytp accepts directly when UnZip
            // is false.
            rltText.Append(Convert.ToBase64String(pOutData));
            return true;

        }

        public static bool CADecrytp(string TrustFile, string PublicFile, string PrivateFile, string PrivatePwd, string textSrc, out StringBuilder rltText, bool UnZip = false, bool Check = false)
        {
            rltText = new StringBuilder();
            string pB64Trusts = System.Text.Encoding.Default.GetString(FileHelper.szReadFile(TrustFile));
            byte[] pDecPfx = FileHelper.szReadFile(PrivateFile);
            int iDecPfxLen = pDecPfx.Length;
            string pPasswd = PrivatePwd;
            // With UnZip the input bytes come from ZipHelper.GZipDecompressString; otherwise
            // textSrc must be valid Base64, or Convert.FromBase64String throws FormatException
            // before any native call.
            byte[] pInData = UnZip ? ZipHelper.GZipDecompressString(textSrc) : Convert.FromBase64String(textSrc);
            int iInDataLen = pInData.Length;

            //公钥证书（校验公钥签名用）
            byte[] pSigCert = Check ? FileHelper.szReadFile(PublicFile) : new byte[1024 * 20];
            // With Check, the public certificate file is handed over for verifying the signer;
            // without it a 20 KB empty buffer is supplied and PublicFile is never read.
            int pISigCertLen = pSigCert.Length;
            byte[] pOutData = null;
            int pIOutDataLen = 0;
            // Subject and serial get 20 KB buffers each, with their lengths passed by ref; their
            // contents are not returned to the caller.
            byte[] pSubject = new byte[1024 * 20];
            int pISubjectLen = pSubject.Length;
            byte[] pSerial = new byte[1024 * 20];
            int pISerialLen = pSerial.Length;

            int nRet = alritec_PKCS7_unpackMulti(
                           pB64Trusts,
                           pDecPfx,
                           iDecPfxLen,
                           pPasswd,
                           pInData,
                           iInDataLen,
                           pSigCert,   //两个公钥证书可以用相同的。(用于验证公钥签名)
                           ref pISigCertLen,
                           pOutData,
                           ref pIOutDataLen,
                           pSubject,
                           ref pISubjectLen,
                           pSerial,
                           ref pISerialLen);
            if (nRet != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }
            //重新申请数据长度
            pOutData = new byte[pIOutDataLen];
            // The second pass uses the output length learned from the first and otherwise repeats
            // the call.
            nRet = alritec_PKCS7_unpackMulti(
                        pB64Trusts,
                        pDecPfx,
                        iDecPfxLen,
                        pPasswd,
                        pInData,
                        iInDataLen,
                        pSigCert,   //两个公钥证书可以用相同的。(用于验证公钥签名)
                        ref pISigCertLen,
                        pOutData,
                        ref pIOutDataLen,
                        pSubject,
                        ref pISubjectLen,
                        pSerial,
                        ref pISerialLen);
            if (nRet != 0)
            {
                rltText.Append(GetLastError());
                return false;
            }

            // The decrypted bytes are decoded as UTF-8, mirroring the encoding CAEncrytp applies
            // before enveloping.
            rltText.Append(Encoding.UTF8.GetString(pOutData, 0, pIOutDataLen));
            return true;
        }
        #endregion


    }
    /// <summary>
    /// CompressString and DecompressString are inverses, UTF-8 bytes to GZip to Base64 and back, so
    /// DecompressString(CompressString(s)) returns s.
    /// </summary>
    class ZipHelper2
    {
        //字符串压缩
        public static string CompressString(string str)
        {
            //以UTF-8格式读取字符串 转为byte[]
            byte[] buffer = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(str);
            //GZIP压缩
            byte[] buffer2 = Compress(buffer);
            //压缩结果转为Base64
            string str2 = Convert.ToBase64String(buffer2);
            return str2;
        }

        /// <summary>
        /// 字符串解压缩
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string DecompressString(string str)
        {
            //Base64转为byte[]
            byte[] buffer2 = Convert.FromBase64String(str);
            //解压
            byte[] buffer = Decompress(buffer2);
            //以UTF-8格式编码 转为string
            string str2 = System.Text.Encoding.GetEncoding("UTF-8").GetString(buffer);
            return str2;
        }

        /// <summary>
        /// Byte Array Compress  压缩
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] Compress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream();//新建Stream内存流对象
                //GZIP压缩对象
                System.IO.Compression.GZipStream compressedzipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true);
                compressedzipStream.Write(data, 0, data.Length);//对ms内指定的字节进行压缩
                // The GZipStream was opened with leaveOpen true and must be closed before ms is
                // read: closing writes the GZip trailer, and leaving ms open lets its bytes be
                // copied out afterwards.
                compressedzipStream.Close();//应该对压缩编码的字节刷新，关闭对字节流操作的任何文件I/O，解压缩对象 

                // The buffer is sized to ms.Length and Position is reset from the end to 0, so the
                // single Read copies the whole compressed stream.
                byte[] bytes = new byte[ms.Length];//建立一个与MS内存大小一样的字节数组
                ms.Position = 0;
                ms.Read(bytes, 0, bytes.Length); //读取压缩流，压缩字节流
                ms.Close();
                return bytes;//返回进过压缩后的任意byte类型
            }
            catch (Exception ex)
            {
                // Any failure reaches the caller as a plain Exception carrying only the original
                // message, so catching a specific type such as InvalidDataException will not
                // match.
                throw new Exception(ex.Message);

            }
        }


        /// <summary>
        ///  Byte Array Decompress 解压
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] Decompress(byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream(data);//建立一个内存流对象，可进行压缩和解压缩操作
                //GZIP解压缩对象
                System.IO.Compression.GZipStream decompressedzipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress, true);

                MemoryStream ms3 = new MemoryStream();//解压完后的输出数据流
                // Output is collected in 4096-byte reads until Read returns 0, so the decompressed
                // size need not be known in advance.
                byte[] bytes2 = new byte[4096];//每次解压出来数据为4096字节
                while (true)
                {
                    int length = decompressedzipStream.Read(bytes2, 0, bytes2.Length);
                    if (length > 0)//当解压出来有数据时，输出
                    {
                        ms3.Write(bytes2, 0, length);
                    }
                    else//当解压完毕无数据时，退出
                    {
                        break;
                    }
                }
                //关闭操作项，应该对压缩的字节刷新，关闭对字节流操作的任何I/O操作
                decompressedzipStream.Close();
                ms.Close();

                //内存流位置跳转为0
                ms3.Position = 0;
                // ToArray returns the full contents regardless of Position.
                bytes2 = ms3.ToArray();
                ms3.Close();
                return bytes2;//返回被解压缩过了的数据流
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);

            }
        }


    }
}
