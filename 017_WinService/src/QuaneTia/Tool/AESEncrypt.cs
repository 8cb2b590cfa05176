/*
 * Encrypts and decrypts strings with RijndaelManaged in CBC mode with PKCS7 padding, taking key
 * and IV as UTF-8 strings. AesEncrypt returns Base64 ciphertext, and AesDecrypt turns that Base64
 * back into UTF-8 text. The two reverse each other only when called with the same key and IV.
 */
using System;
using System.Security.Cryptography;
using System.Text;


namespace QuaneTia.Tool
{
    public static class AESEncrypt
    {
        /// <summary>
        /// AES加密密码，此处使用16位密码
        /// </summary>
        public static String pubkey = "YOUR_AES_KEY_16B";
        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="str">需要加密的字符串</param>
        /// <param name="key">密钥</param>
        /// <returns></returns>
        public static string AesEncrypt(string str, string key,string iv)
        {
            // Null or empty input returns null rather than a ciphertext, and AesDecrypt does the
            // same, so an empty string never makes a round trip.
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);
            // The UTF-8 byte length of key sets the key size: 16, 24 or 32 bytes are accepted and
            // any other length throws. With the default 128-bit block, the IV must be exactly 16
            // bytes.
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(iv)
            };
            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);//返回加密后的字符串              
        }

        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="str">需要解密的字符串</param>
        /// <param name="key">密钥</param>
        /// <returns>解密后的字符串</returns>
        public static string AesDecrypt(string str, string key,string iv)
        {
            if (string.IsNullOrEmpty(str)) return null ;
            // A string that isn't valid Base64 throws FormatException here, before any decryption.
            Byte[] toEncryptArray = Convert.FromBase64String(str);
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(iv)
            };
            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }
    }
}
