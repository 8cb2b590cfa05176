/*
 * Wraps DESCryptoServiceProvider in the same overload layers as AESHelper. String overloads encode
 * text, key and IV with a named encoding and use Base64 for the ciphertext. Byte overloads build
 * and configure the provider, and the innermost overloads run one TransformFinalBlock over the
 * whole buffer. Neither direction takes a lock. The IV is always assigned, so it must be 8 bytes
 * even in ECB.
 */
using System;
using System.Text;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace FaPiaoService.PellaTix.CommonBase.Crypto
{
    class DESHelper
    {
        #region 加密,注意 密钥必须为 64 位(8 个字节) ,每一个密钥的第 8 位作为奇偶校验位, 如果不正确则会抛出一个异常
        /// <summary>
        /// Pads and encrypts in one call. With PKCS7 a 10-byte input becomes 16 bytes, and an input
        /// that is already a multiple of 8 gains a full extra 8-byte block.
        /// </summary>
        public static byte[] Encrypt(byte[] yw, DESCryptoServiceProvider rm)
        {
            using (ICryptoTransform ict = rm.CreateEncryptor())
            {
                return ict.TransformFinalBlock(yw, 0, yw.Length);
            }
        }
        /// <summary>
        /// Key and IV must both be 8 bytes; otherwise the setters throw before any data is touched.
        /// </summary>
        public static byte[] Encrypt(byte[] yw, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            // 加密
            {
                using (DESCryptoServiceProvider rm = new DESCryptoServiceProvider())
                {
                    rm.Key = key;
                    rm.IV = iv;
                    rm.Mode = cm;
                    rm.Padding = pm;
                    return Encrypt(yw, rm);
                }
            }
        }
        public static string EncryptWithBase64(byte[] yw, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            {
                return Convert.ToBase64String(Encrypt(yw, key, iv, cm, pm));
            }
        }

        /// <summary>
        /// With UTF-8, an 8-character ASCII key and IV give the required 8 bytes; a multibyte
        /// character makes them too long and the call throws.
        /// </summary>
        public static string EncryptWithBase64(string yw, string key, string iv, string encode = "UTF-8", System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            return Convert.ToBase64String(Encrypt(Encoding.GetEncoding(encode).GetBytes(yw), Encoding.GetEncoding(encode).GetBytes(key), Encoding.GetEncoding(encode).GetBytes(iv), cm, pm));
        }
        #endregion

        #region 解密
        /// <summary>
        /// 解密
        /// </summary>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] mw, DESCryptoServiceProvider rm)
        {
            {
                using (ICryptoTransform ict = rm.CreateDecryptor())
                {
                    return ict.TransformFinalBlock(mw, 0, mw.Length);
                }
            }
        }
        /// <summary>
        /// Settings must equal those used to encrypt; with PKCS7 a mismatch usually throws while
        /// the padding is removed.
        /// </summary>
        public static byte[] Decrypt(byte[] mw, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            // 解密
            {
                using (DESCryptoServiceProvider rm = new DESCryptoServiceProvider())
                {
                    rm.Key = key;
                    rm.IV = iv;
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
        /// <summary>
        /// Input must be valid Base64, or FromBase64String throws before any decryption. The result
        /// is decoded with the same encoding used for the key and IV.
        /// </summary>
        public static string DecryptWithBase64(string mw, string key, string iv, string encode = "UTF-8", System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            return Encoding.GetEncoding(encode).GetString(Decrypt(Convert.FromBase64String(mw), Encoding.GetEncoding(encode).GetBytes(key), Encoding.GetEncoding(encode).GetBytes(iv), cm, pm));
        }
        #endregion
    }

}
