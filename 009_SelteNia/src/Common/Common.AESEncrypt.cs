/*
 * Symmetric AES helpers (Rijndael in CBC mode with PKCS7 padding) turn a string into Base64
 * ciphertext and back. The key and IV strings are used as their raw UTF-8 bytes. A null or empty
 * input gives null from both methods, so callers must handle a null result.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    internal static class AESEncrypt
    {
        public static string AesEncrypt(string str, string key, string iv)
        {
            // The length is logged before the empty check, so even null and empty calls leave a
            // log line, with 0 for null.
            LogHelper.WriteLine("加密前：" + (str == null ? 0 : str.Length));
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            // The UTF-8 byte length of key must be 16, 24 or 32, and that of iv must be 16 to
            // match the 128-bit block, or setting them throws.
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(iv)//向量
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        public static string AesDecrypt(string str, string key, string iv)
        {
            if (string.IsNullOrEmpty(str)) return null;
            // The input must be Base64 from AesEncrypt with the same key and iv. Bad Base64 throws
            // FormatException, and a wrong key or iv usually fails the PKCS7 padding check and
            // throws.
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
