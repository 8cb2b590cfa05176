/*
 * Wraps RijndaelManaged for AES encryption and decryption. The string overloads use CBC with PKCS7
 * padding and take UTF-8 text in and give Base64 out. The byte-array overloads use ECB with PKCS7
 * and no IV. Keys and IVs are the UTF-8 bytes of the given strings, so their byte lengths must be
 * valid, for example 16 bytes for a 128-bit key, or setting Key or IV throws. The two-argument
 * string overloads reuse the key as the IV.
 */
using System;

using System.Text;
using System.Security.Cryptography;

namespace JxPublicInterface.Tool
{
    class AESHelper
    {
        public static string AESKey = "0000000000000000";
        /// <summary>  
        /// AES加密与解密帮助类  
        /// </summary>  
        /// <param name="str">需要加密字符串</param>  
        /// <param name="key">加密密钥</param>  
        /// <returns>加密后字符串</returns>  
        public static string AesEncrypt(string str, string key)
        {
            return AesEncrypt(str, key, key);
        }
        /// <summary>  
        /// AES加密与解密帮助类  
        /// </summary>  
        /// <param name="str">需要加密字符串</param>  
        /// <param name="key">加密密钥</param>  
        /// <param name="IV">偏移量密钥</param>  
        /// <returns></returns>  
        public static string AesEncrypt(string str, string key, string IV)
        {
            // Null or empty input returns null rather than a ciphertext, so a round trip of ""
            // through AesEncrypt and AesDecrypt yields null.
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            // RijndaelManaged defaults to a 128-bit block, so the IV must be 16 bytes. A
            // 16-character ASCII key therefore also works as the IV when the two-argument overload
            // reuses it.
            var rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(IV)
            };

            var cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
            
        }
        /// <summary>  
        /// AES加密与解密帮助类  
        /// </summary>  
        /// <param name="str">需要解密字符串</param>  
        /// <param name="key">密钥</param>  
        /// <returns>解密后字符串</returns>  
        public static string AesDecrypt(string str, string key)
        {
            return AesDecrypt(str, key, key);
        }
        /// <summary>  
        /// AES加密与解密帮助类  
        /// </summary>  
        /// <param name="str">需要解密字符串</param>  
        /// <param name="key">密钥</param>  
        /// <param name="IV">偏移量密钥</param>  
        /// <returns>解密后字符串</returns>  
        public static string AesDecrypt(string str, string key, string IV)
        {
            if (string.IsNullOrEmpty(str)) return null;

            // The input must be valid Base64 or FromBase64String throws FormatException. A wrong
            // key or IV typically shows up as a CryptographicException during padding removal in
            // TransformFinalBlock.
            Byte[] toEncryptArray = Convert.FromBase64String(str);

            var rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(IV),
            };

            var cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            // Decodes as UTF-8, matching the encoding AesEncrypt used on the way in.
            return Encoding.UTF8.GetString(resultArray);
        }


        /// <summary>
        /// AES加密(无向量)
        /// </summary>
        /// <param name="data">被加密的原文</param>
        /// <param name="key">密钥</param>
        /// <returns>加密后的密文</returns>
        public static byte[] AesEncrypt(byte[] data, string key)
        {
            // ECB encrypts each 16-byte block on its own, so no IV is set. PKCS7 always adds 1 to
            // 16 bytes; for example, 20 bytes of data become 32 bytes of ciphertext.
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            var cTransform = rm.CreateEncryptor();
            return cTransform.TransformFinalBlock(data, 0, data.Length);
        }
        /// <summary>
        /// AES解密(无向量)
        /// </summary>
        /// <param name="data">被解密的密文</param>
        /// <param name="key">密钥</param>
        /// <returns>解密后的明文</returns>
        public static byte[] AesDecrypt(byte[] data, string key)
        {
            // Needs the same key that AesEncrypt(byte[], string) used. It returns the raw
            // plaintext bytes with the padding removed.
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            var cTransform = rm.CreateDecryptor();
            return cTransform.TransformFinalBlock(data, 0, data.Length);
        }  
    }
}
