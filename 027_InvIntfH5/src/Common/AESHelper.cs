/*
 * Wraps AES (RijndaelManaged) encryption of strings and byte arrays with PKCS7 padding. String
 * overloads UTF-8 encode the text, run CBC mode and return Base64, and the decrypt overloads
 * reverse this. The two-argument string overloads pass the key again as the IV. Byte-array
 * overloads use ECB mode with no IV and return raw bytes. Keys and IVs are always the UTF-8 bytes
 * of the given strings.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Common
{
    class AESHelper
    {
        /// <summary>
        /// Its UTF-8 bytes must be 16, 24 or 32 long to form a valid AES key, and exactly 16 long
        /// when the same string also serves as the IV.
        /// </summary>
        public static string pubkey = "YOUR_AES_KEY_16B";//公钥Key

        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="str">明文</param>
        /// <param name="key">密钥</param>
        /// <returns></returns>
        public static string AesEncrypt(string str, string key)
        {
            // The key doubles as the IV, so the key string must encode to exactly 16 UTF-8 bytes,
            // the AES block size, or setting IV throws.
            return AesEncrypt(str, key, key);
        }

        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="str">明文</param>
        /// <param name="key">密钥</param>
        /// <param name="IV">偏移向量</param>
        /// <returns></returns>
        public static string AesEncrypt(string str, string key, string IV)
        {
            // Null or empty text yields null rather than ciphertext, so callers must handle a null
            // result.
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
            // PKCS7 always adds 1 to 16 bytes of padding: the 5-byte text "hello" gains 11 bytes
            // to fill one 16-byte block, which Base64 then renders as 24 characters.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="str">密文</param>
        /// <param name="key">密钥</param>
        /// <returns></returns>
        public static string AesDecrypt(string str, string key)
        {
            return AesDecrypt(str, key, key);
        }

        /// <summary>
        ///  AES解密
        /// </summary>
        /// <param name="str">密文</param>
        /// <param name="key">密钥</param>
        /// <param name="IV">偏移向量</param>
        /// <returns></returns>
        public static string AesDecrypt(string str, string key, string IV)
        {
            // Null or empty input returns null. Anything else must be valid Base64 and must
            // decrypt with the same key and IV, or FromBase64String or the padding check throws.
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Convert.FromBase64String(str);
            
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(IV)
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// ECB mode encrypts each 16-byte block on its own and needs no IV. Output is the input
        /// rounded up to the next multiple of 16, plus a whole extra block when the input is
        /// already aligned.
        /// </summary>
        public static Byte[] AesEncrypt(Byte[] data, string key)
        {
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };


            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(data, 0, data.Length);

            return resultArray;
        }

        public static Byte[] AesDecrypt(Byte[] data, string key)
        {
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(data, 0, data.Length);

            return resultArray;
        }
    }
}
