/*
 * Encrypts and decrypts strings with AES in ECB mode using zero padding. Text passes through
 * GB18030 bytes and ciphertext passes through Base64. SwukeyFun.query uses the two methods as a
 * pair.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace GetDeviceMsg.Common
{
    class AES
    {
        public static string AesEncryptECB(string str, string key)
        {
            // Null or empty input returns null instead of an encrypted empty block. The key bytes
            // must number 16, 24 or 32, or setting Key throws.
            if (string.IsNullOrEmpty(str)) return null;
            byte[] toEncryptArray = Encoding.GetEncoding("GB18030").GetBytes(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                 Padding = PaddingMode.Zeros
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            // Zero padding rounds the output up to whole 16-byte blocks: 5 input bytes give 16,
            // and 16 input bytes give 16.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string AesDecryptECB(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return null;

            byte[] toEncryptArray = Convert.FromBase64String(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.GetEncoding("GB18030").GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.Zeros
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            // The ciphertext does not record zero padding, so trailing '\0' characters are
            // trimmed. Plaintext that itself ended in '\0' loses those characters too.
            return Encoding.GetEncoding("GB18030").GetString(resultArray).TrimEnd('\0');
        }
    }
}
