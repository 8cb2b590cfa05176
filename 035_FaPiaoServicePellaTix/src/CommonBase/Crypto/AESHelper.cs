/*
 * Wraps RijndaelManaged in layered overloads for AES-style block encryption and decryption. String
 * overloads encode the text, key and IV with a named encoding and go through Base64. Byte
 * overloads build and configure a RijndaelManaged, and the innermost overloads run one
 * TransformFinalBlock over the whole buffer. The _EX variants differ only in assigning the IV just
 * for CBC and CFB. Decryption runs under lock_Cryptography, a static lock that MD5Helper also
 * takes, so AES decryption and MD5 hashing are serialized against each other; encryption takes no
 * lock.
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
    class AESHelper
    {
        /// <summary>
        /// 锁Lock(lock_Cryptography)
        /// </summary>
        public readonly static object lock_Cryptography = new object();

        #region AES 加密解密(分组密钥)
        /// <summary>
        /// Encrypts the whole buffer in one TransformFinalBlock call, so padding is added once at
        /// the end. Unlike Decrypt, no lock is taken.
        /// </summary>
        public static byte[] Encrypt(byte[] yw, RijndaelManaged rm)
        {
            using (ICryptoTransform ict = rm.CreateEncryptor())
            {
                return ict.TransformFinalBlock(yw, 0, yw.Length);
            }
        }
        /// <summary>
        /// Key length must be 16, 24 or 32 bytes and the IV 16 bytes (the default 128-bit block),
        /// or the setters throw. The IV is assigned even in ECB, where it is then unused. Example:
        /// 3 bytes in CBC/PKCS7 come out as one 16-byte block.
        /// </summary>
        public static byte[] Encrypt(byte[] yw, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            {
                using (RijndaelManaged rm = new RijndaelManaged())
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
        /// Text, key and IV all go through the same encoding, so the key string must encode to
        /// exactly 16, 24 or 32 bytes. With UTF-8, a 16-character ASCII key gives AES-128, but a
        /// non-ASCII character takes several bytes. "abc" encrypts to 16 bytes, which is 24 Base64
        /// characters.
        /// </summary>
        public static string EncryptWithBase64(string yw, string key, string iv, string encode = "UTF-8", System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            return Convert.ToBase64String(Encrypt(Encoding.GetEncoding(encode).GetBytes(yw), Encoding.GetEncoding(encode).GetBytes(key), Encoding.GetEncoding(encode).GetBytes(iv), cm, pm));
        }

        #endregion

        #region AES 解密(分组密钥)
        /// <summary>
        /// The lock serializes every decryption through this class with MD5 hashing. With PKCS7, a
        /// wrong key or IV usually shows up here as a CryptographicException while the padding is
        /// stripped.
        /// </summary>
        public static byte[] Decrypt(byte[] mw, RijndaelManaged rm)
        {
            lock (lock_Cryptography)
            {
                using (ICryptoTransform ict = rm.CreateDecryptor())
                {
                    return ict.TransformFinalBlock(mw, 0, mw.Length);
                }
            }
        }
        /// <summary>
        /// Mirror of the byte Encrypt overload: key, IV, mode and padding must match the ones used
        /// to encrypt, or the output is garbage or an exception.
        /// </summary>
        public static byte[] Decrypt(byte[] mw, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            {
                using (RijndaelManaged rm = new RijndaelManaged())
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
        public static string DecryptWithBase64(string mw, string key, string iv, string encode = "UTF-8", System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            // Decrypted bytes are decoded with the same encoding that encoded the key and IV, so
            // encode must also match how the plaintext was encoded before encryption.
            return Encoding.GetEncoding(encode).GetString(Decrypt(Convert.FromBase64String(mw), Encoding.GetEncoding(encode).GetBytes(key), Encoding.GetEncoding(encode).GetBytes(iv), cm, pm));
        }
        #endregion

        #region AES 加密解密_EX(分组密钥)
        public static byte[] Encrypt_EX(byte[] yw, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            {
                using (RijndaelManaged rm = new RijndaelManaged())
                {
                    rm.Key = key;
                    //CBC、CFB 用到IV,所以要给对象赋值
                    //ECB 没有用到IV,所以避免引起"cipherMode has to be cbc or cfb"错误
                    rm.Mode = cm;
                    rm.Padding = pm;
                    // Only CBC and CFB get the caller's IV; for other modes such as ECB, iv may be
                    // null or any length because it is never assigned.
                    if (cm == System.Security.Cryptography.CipherMode.CBC || cm == System.Security.Cryptography.CipherMode.CFB)
                    {
                        rm.IV = iv;
                    }
                    return Encrypt(yw, rm);
                }
            }
        }

        public static string EncryptWithBase64_EX(string yw, string key, string iv, string encode = "UTF-8", System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            return Convert.ToBase64String(Encrypt_EX(Encoding.GetEncoding(encode).GetBytes(yw), Encoding.GetEncoding(encode).GetBytes(key), Encoding.GetEncoding(encode).GetBytes(iv), cm, pm));
        }
        #endregion

        #region AES 解密_EX(分组密钥)
        public static byte[] Decrypt_EX(byte[] mw, byte[] key, byte[] iv, System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            {
                using (RijndaelManaged rm = new RijndaelManaged())
                {
                    rm.Key = key;
                    //CBC、CFB 用到IV,所以要给对象赋值
                    //ECB 没有用到IV,所以避免引起"cipherMode has to be cbc or cfb"错误
                    rm.Mode = cm;
                    rm.Padding = pm;
                    if (cm == System.Security.Cryptography.CipherMode.CBC || cm == System.Security.Cryptography.CipherMode.CFB)
                    {
                        rm.IV = iv;
                    }
                    return Decrypt(mw, rm);
                }
            }
        }

        public static string DecryptWithBase64_EX(string mw, string key, string iv, string encode = "UTF-8", System.Security.Cryptography.CipherMode cm = System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode pm = System.Security.Cryptography.PaddingMode.PKCS7)
        {
            return Encoding.GetEncoding(encode).GetString(Decrypt_EX(Convert.FromBase64String(mw), Encoding.GetEncoding(encode).GetBytes(key), Encoding.GetEncoding(encode).GetBytes(iv), cm, pm));
        }
        #endregion
    }
}
