/*
 * Encrypts and decrypts with AES through RijndaelManaged in two forms. The string methods use CBC
 * with PKCS7 padding and carry the ciphertext as Base64. The byte-array methods use ECB and take
 * no IV. Key and IV strings are turned into bytes with UTF-8, so their lengths count in bytes: the
 * default 128-bit block needs a 16-byte IV, and the key must be 16, 24 or 32 bytes. Text decrypts
 * only with the same key, IV and overload family that encrypted it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    /// <summary>
    /// aes 加解密
    /// </summary>
    class AESHelper
    {
        public static string AESKey = "AES_KEY_16_BYTES";
        /// <summary>
        /// AES 加密
        /// </summary>
        /// <param name="str">明文（待加密）</param>
        /// <param name="key">密钥</param>
        public static string AesEncrypt(string str, string key)
        {
           // The key is passed as the IV as well, so here the key must be exactly 16 UTF-8 bytes.
           return AesEncrypt(str, key, key);
             }
        public static string AesEncrypt(string str, string key,string IV)
        {
            // Null or empty plaintext yields null rather than a ciphertext, so an empty string
            // does not round-trip.
            if (string.IsNullOrEmpty(str)) return null;
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(IV)
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            // TransformFinalBlock pads and encrypts everything at once; a 5-byte plaintext becomes
            // one 16-byte block, which is 24 Base64 characters.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// AES 解密
        /// </summary>
        /// <param name="str">密文（待解密）</param>
        /// <param name="key">密钥</param>
        public static string AesDecrypt(string str, string key)
        {
            return AesDecrypt(str, key, key);
        }
        public static string AesDecrypt(string str, string key,string IV)
        {
            if (string.IsNullOrEmpty(str)) return null;
            // Throws FormatException on invalid Base64; a wrong key or IV usually fails at padding
            // removal with CryptographicException.
            Byte[] toEncryptArray = Convert.FromBase64String(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV= Encoding.UTF8.GetBytes(IV)
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Encoding.UTF8.GetString(resultArray);
        }

        //AES加密
        public static byte[] AesEncrypt(byte[] data, string key)
        {
            RijndaelManaged rm = new RijndaelManaged();
            rm.Key = Encoding.UTF8.GetBytes(key);
            // ECB encrypts each 16-byte block on its own, which is why no IV is set.
            rm.Mode = CipherMode.ECB;
            rm.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rm.CreateEncryptor();
            return cTransform.TransformFinalBlock(data, 0, data.Length);
        }

        //AES解密
        public static byte[] AesDecrypt(byte[] data, string key)
        {
            RijndaelManaged rm = new RijndaelManaged();
            rm.Key = Encoding.UTF8.GetBytes(key);
            rm.Mode = CipherMode.ECB;
            rm.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rm.CreateDecryptor();
            return cTransform.TransformFinalBlock(data, 0, data.Length);
        }
    }
}
