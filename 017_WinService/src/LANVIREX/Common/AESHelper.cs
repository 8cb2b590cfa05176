/*
 * Wraps AES through RijndaelManaged in string and byte helpers. Text becomes bytes through UTF-8,
 * or GB18030 in the ECB string pair, and the key and IV strings are also UTF-8 encoded. Their byte
 * counts must therefore fit AES: 16, 24 or 32 for keys and 16 for an IV. The CBC methods use PKCS7
 * padding and Base64 output, while the ECB string and hex methods use zero padding. Each call
 * builds its own RijndaelManaged, so calls share no cipher state.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace LANVIREX.Common
{
    /// <summary>
    /// AES加密
    /// </summary>
    class AESHelper
    {
        /// <summary>
        /// Key text kept on the class. It takes effect only where a caller passes it as a key
        /// argument, and its UTF-8 length must be a valid AES key size.
        /// </summary>
        public static string pubkey= "YOUR_AES_KEY_16B";

        /// <summary>
        /// AES（无偏移量）加密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string AesEncrypt(string str, string key)
        {
            // Reuses the key as the IV, so this overload needs a key of exactly 16 UTF-8 bytes,
            // the AES block size.
            return AesEncrypt(str, key, key);

        }
        /// <summary>
        /// AES（有偏移量）加密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <param name="IV"></param>
        /// <returns></returns>
        public static string AesEncrypt(string str, string key,string IV)
        {
            // Null or empty input yields null rather than an empty ciphertext.
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            // Setting Key or IV to a byte array of the wrong length throws CryptographicException
            // here.
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(IV),
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            // PKCS7 always adds padding: "hello" (5 bytes) becomes one 16-byte block, or 24 Base64
            // characters. Exactly 16 bytes of text grows to 32 bytes.
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// AES解密(无偏移量)
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string AesDecrypt(string str, string key)
        {
            // Same key-as-IV rule as the matching encrypt overload, so both sides must use the
            // same 16-byte key.
            return AesDecrypt(str, key, key);
        }

        /// <summary>
        /// AES解密(有偏移量)
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <param name="IV"></param>
        /// <returns></returns>
        public static string AesDecrypt(string str, string key,string IV)
        {
            if (string.IsNullOrEmpty(str)) return null;
            // Invalid Base64 throws FormatException. A wrong key or IV usually shows up as a
            // CryptographicException when the padding check fails.
            Byte[] toEncryptArray = Convert.FromBase64String(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(IV),
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// ECB byte form: no IV and no Base64, so the ciphertext comes back as raw bytes. A null
        /// array throws.
        /// </summary>
        public static byte[] AesEncrypt(byte[] data, string key)
        {
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            return cTransform.TransformFinalBlock(data, 0, data.Length);
        }

        /// <summary>
        /// Inverse of the byte encryptor. data must be a multiple of 16 bytes and end in valid
        /// PKCS7 padding.
        /// </summary>
        public static byte[] AesDecrypt(byte[] data, string key)
        {
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            return cTransform.TransformFinalBlock(data, 0, data.Length);
        }
        /// <summary>
        /// AES 加密，返回HEX加密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <param name="IV"></param>
        /// <returns></returns>
        public static string AesEncryptHex(string str, string key, string IV)
        {
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            // ECB does not use the IV, but the IV property still accepts only 16 bytes; any other
            // length makes the assignment throw.
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.Zeros,
                IV = Encoding.UTF8.GetBytes(IV),
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            // Zero padding fills only up to the next 16-byte boundary and adds nothing when the
            // input already ends on one.
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            // BitConverter gives uppercase byte pairs joined by dashes, such as "0A-FF-...". One
            // block gives 47 characters.
            return BitConverter.ToString(resultArray);
        }

        /// <summary>
        /// AES ECB加密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string AesEncryptECB(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return null;
            // GB18030 bytes are encrypted here, so the decryptor must use the same encoding. "abc"
            // is 3 bytes, pads to one block and gives 24 Base64 characters.
            Byte[] toEncryptArray = Encoding.GetEncoding("GB18030").GetBytes(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.Zeros,
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// AES ECB解密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string AesDecryptECB(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Convert.FromBase64String(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.Zeros,
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            // The decryptor cannot strip zero padding, so trailing NUL characters are trimmed
            // here. Text that itself ends in NUL loses those characters too.
            return Encoding.GetEncoding("GB18030").GetString(resultArray).TrimEnd('\0');
        }
    }
}
