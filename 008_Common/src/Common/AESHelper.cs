/*
 * Encrypts and decrypts with RijndaelManaged at its default 128-bit block size, in two styles. The
 * string overloads use CBC with PKCS7, take key and IV as UTF-8 text and carry ciphertext as
 * Base64; the two-argument string forms pass the key as the IV too. The byte-array overloads use
 * ECB with PKCS7, take no IV and return raw bytes. Data is recovered only by the matching decrypt
 * overload with the same key.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    class AESHelper
    {
        public static string pubkey= "YOUR_AES_KEY_16B";


        #region Default AES encrypt
        public static string AesEncrypt(string str, string key)
        {
            // The key doubles as the IV, so its UTF-8 form must be exactly 16 bytes, the block
            // size; a 24- or 32-byte key is accepted as a key but rejected as an IV.
            return AesEncrypt(str, key, key);
        }

        public static string AesEncrypt(string str, string key, string IV)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            // The key must encode to 16, 24 or 32 bytes. PKCS7 always adds padding: 5 input bytes
            // become one 16-byte block, 16 bytes become two blocks, and 32 bytes of ciphertext
            // give 44 Base64 characters.
            RijndaelManaged aes = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(IV)
            };

            ICryptoTransform cTransform = aes.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        #endregion

        #region Default AES decrypt
        public static string AesDecrypt(string str, string key)
        {
            return AesDecrypt(str, key, key);
        }

        public static string AesDecrypt(string str, string key, string IV)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            // Malformed Base64 throws FormatException here; a wrong key or IV usually fails the
            // PKCS7 padding check with a CryptographicException.
            Byte[] toEncryptArray = Convert.FromBase64String(str);

            RijndaelManaged aes = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(IV)
            };
            ICryptoTransform cTransform = aes.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }


        public static byte[] AesEncrypt(byte[] data, string key)
        {
            // ECB needs no IV; the output is raw bytes with no Base64, its length being the input
            // rounded up to the next multiple of 16.
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            return cTransform.TransformFinalBlock(data, 0, data.Length);
        }


        public static byte[] AesDecrypt(byte[] data, string key)
        {
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            // The input length must be a multiple of 16 and the key must match the one used to
            // encrypt, or padding removal throws.
            return cTransform.TransformFinalBlock(data, 0, data.Length);
        }
        #endregion
    }
}
