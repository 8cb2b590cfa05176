/*
 * Wraps TripleDESCryptoServiceProvider in layered overloads. String overloads encode text, key and
 * IV with a named encoding and use Base64 for the ciphertext. Byte overloads configure a provider,
 * and the innermost overloads run one TransformFinalBlock. The IV is assigned for every mode
 * except ECB, and the string overloads pass a null IV when iv is blank, which only works with ECB.
 * Under PaddingMode.Zeros, encryption first extends the input to a multiple of 16 bytes itself.
 */
using System;
using System.Linq;
using System.Text;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace FaPiaoService.PellaTix.CommonBase.Crypto
{
    class TripleDESHelper
    {
        #region 加密,注意 密钥必须为 64 位(8 个字节) ,每一个密钥的第 8 位作为奇偶校验位, 如果不正确则会抛出一个异常
        public static byte[] Encrypt(byte[] yw, TripleDESCryptoServiceProvider rm)
        {
            using (ICryptoTransform ict = rm.CreateEncryptor())
            {
                // Pads to the next multiple of 16 rather than of the 8-byte block. Example: 20
                // bytes get 12 zeros and encrypt to 32 bytes, where the provider alone would give
                // 24. A length already divisible by 16, including 0, is left as is.
                if (rm.Padding == System.Security.Cryptography.PaddingMode.Zeros)
                {
                    //以16倍数不补16,不同16倍数补16
                    //估计是.NET TripleDESCryptoServiceProvider类的BUG
                    int i = 16 - yw.Length % 16;
                    if (i != 16)
                    {
                       var ss=yw.Concat(new byte[i]);
                        yw = ss.ToArray();
                    }
                }
                return ict.TransformFinalBlock(yw, 0, yw.Length);
            }
        }
        /// <summary>
        /// The key must be 16 or 24 bytes. The IV, when assigned, must be 8 bytes, and assigning
        /// null throws, so a blank iv needs ECB.
        /// </summary>
        public static byte[] Encrypt(byte[] yw, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            // 加密
            {
                using (TripleDESCryptoServiceProvider rm = new TripleDESCryptoServiceProvider())
                {
                    rm.Key = key;
                    //CBC、CFB 用到IV,所以要给对象赋值
                    //ECB 没有用到IV,所以避免引起"cipherMode has to be cbc or cfb"错误
                    rm.Mode = cm;
                    rm.Padding = pm;
                    // Any mode other than ECB, not only CBC and CFB, takes the IV here.
                    if (cm != System.Security.Cryptography.CipherMode.ECB)
                    {
                        rm.IV = iv;
                    }
                    return Encrypt(yw, rm);
                }
            }
        }

        /// <summary>
        /// 加密后转为base64
        /// </summary>
        /// <param name="yw">需要加密内容:字节序列</param>
        /// <param name="key">密钥:字节序列</param>
        /// <param name="iv"></param>
        /// <param name="cm"></param>
        /// <param name="pm"></param>
        /// <returns></returns>
        public static string EncryptWithBase64(byte[] yw, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            return Convert.ToBase64String(Encrypt(yw, key, iv, cm, pm));
        }

        public static string EncryptWithBase64(string yw, string key, string iv, string encode = "UTF-8", System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            // A blank or whitespace iv becomes null, which lets ECB calls skip it entirely.
            return Convert.ToBase64String(Encrypt(Encoding.GetEncoding(encode).GetBytes(yw), Encoding.GetEncoding(encode).GetBytes(key), String.IsNullOrWhiteSpace(iv) ? null : Encoding.GetEncoding(encode).GetBytes(iv), cm, pm));
        }
        #endregion

        #region 解密
        /// <summary>
        /// 解密
        /// </summary>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] mw, TripleDESCryptoServiceProvider rm)
        {
            {
                // No lock is taken, unlike AESHelper.Decrypt.
                using (ICryptoTransform ict = rm.CreateDecryptor())
                {
                    return ict.TransformFinalBlock(mw, 0, mw.Length);
                }
            }
        }
        /// <summary>
        /// With PaddingMode.Zeros the padding bytes are not removed, so the plaintext comes back
        /// with its trailing zeros; for example, 20 bytes in give 32 bytes out.
        /// </summary>
        public static byte[] Decrypt(byte[] mw, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            // 解密
            {
                using (TripleDESCryptoServiceProvider rm = new TripleDESCryptoServiceProvider())
                {
                    rm.Key = key;
                    if (cm != System.Security.Cryptography.CipherMode.ECB)
                        rm.IV = iv;//CBC、CFB 用到IV,所以要给对象赋值
                    rm.Mode = cm;
                    rm.Padding = pm;
                    return Decrypt(mw, rm);
                }
            }
        }
        public static byte[] DecryptWithBase64(string mw, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            return Decrypt(Convert.FromBase64String(mw), key, iv, cm, pm);
        }

        public static string DecryptWithBase64(string mw, string key, string iv, string encode = "UTF-8", System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            // With Zeros padding the decoded string can end in NUL characters left from the
            // padding. The encoding must match the one used for the key, IV and plaintext.
            return Encoding.GetEncoding(encode).GetString(Decrypt(Convert.FromBase64String(mw), Encoding.GetEncoding(encode).GetBytes(key), String.IsNullOrWhiteSpace(iv) ? null : Encoding.GetEncoding(encode).GetBytes(iv), cm, pm));
        }
        #endregion
    }
}
