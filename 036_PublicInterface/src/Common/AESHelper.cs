/*
 * Turns strings or byte arrays into ciphertext and back with .NET symmetric ciphers. String AES
 * calls use CBC with PKCS7 and Base64 text, the byte-array AES calls use ECB with no IV, and the
 * 3DES pair pads with zeros itself and turns any exception into an empty string. Each call builds
 * its own cipher from its arguments.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Common
{
    class AESHelper
    {
        public static String AESKey = "";
        /// <summary>
        /// The key doubles as the IV, so it must encode to exactly 16 UTF-8 bytes or setting the IV
        /// throws.
        /// </summary>
        public static string AesEncrypt(string str, string key)
        {
            return AesEncrypt(str, key, key);
        }

        public static string AesEncrypt(string str, string key,string IV)
        {
            // Null or empty input returns null, not an empty Base64 string.
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            // Key bytes must number 16, 24 or 32; other lengths throw here and are not caught.
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(IV)
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            // PKCS7 always adds 1 to 16 bytes: 5 input bytes become one 16-byte block, and 16
            // become 32.
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string AesDecrypt(string str, string key)
        {
           return AesDecrypt(str, key,key);
        }

        public static string AesDecrypt(string str, string key,string IV)
        {
            if (string.IsNullOrEmpty(str)) return null;
            // Non-Base64 input throws FormatException; nothing in this method catches errors.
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
        /// ECB uses no IV, so only the key length matters; a null array throws when its length is
        /// read.
        /// </summary>
        public static byte[] AesEncrypt(byte[] data, string key)
        {
            RijndaelManaged rm = new RijndaelManaged()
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
            RijndaelManaged rm = new RijndaelManaged()
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            ICryptoTransform cTransform = rm.CreateDecryptor();
            return cTransform.TransformFinalBlock(data, 0, data.Length);
        }

        /// <summary>
        /// 3des解密
        /// </summary>
        /// <param name="aStrString">要解密的字符串</param>        
        /// <param name="aStrKey">秘钥</param>
        /// <param name="mode">加密模式</param>
        /// <param name="iv">向量（仅CBC模式下使用）</param>
        /// <returns></returns>
        public static String Decrypt3Des(Encoding encode, string aStrString, string aStrKey, CipherMode mode = CipherMode.ECB, string iv = "12345678")
        {
            try
            {
                TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
                // The key uses the caller's encoding and must come to 16 or 24 bytes; any other
                // length ends in the catch.
                DES.Key = encode.GetBytes(aStrKey);
                DES.Mode = mode;
                DES.Padding = PaddingMode.Zeros;
                if (mode == CipherMode.CBC)
                {
                    DES.IV = encode.GetBytes(iv);
                }
                ICryptoTransform DESDecrypt = DES.CreateDecryptor();
                string result = "";
                var buffer = Convert.FromBase64String(aStrString);
                if (DES.Padding == PaddingMode.Zeros)
                {
                    // A 20-byte buffer gives 20 % 8 = 4, so 4 zero bytes bring it to 24; an
                    // aligned buffer gives 8 and is left as is.
                    int add = 8 - buffer.Length % 8;
                    if (add != 8)
                    {
                        buffer = buffer.Concat(new byte[add]).ToArray();
                    }
                }
                // The decryptor keeps zero padding, so trailing NULs are trimmed here, including
                // any the plaintext really ended with.
                result = encode.GetString(DESDecrypt.TransformFinalBlock(buffer, 0, buffer.Length)).TrimEnd('\0');
                return result;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        ///  3des加密
        /// </summary>
        /// <param name="aStrString">要加密的字符串</param>
        /// <param name="aStrKey">秘钥</param>
        /// <param name="mode">加密模式</param>
        /// <param name="iv">向量（仅CBC模式下使用）</param>
        /// <returns></returns>
        public static string Encrypt3Des(String aStrString, string aStrKey, CipherMode mode = CipherMode.ECB, string iv = "12345678")
        {
            try
            {
                TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
                // Key, IV and text are always UTF-8 here, while Decrypt3Des takes an encoding.
                DES.Key = Encoding.UTF8.GetBytes(aStrKey);
                DES.Mode = mode;
                DES.Padding = PaddingMode.Zeros;

                if (mode == CipherMode.CBC)
                {
                    DES.IV = Encoding.UTF8.GetBytes(iv);
                }
                ICryptoTransform DESEncrypt = DES.CreateEncryptor();
                var buffer = Encoding.UTF8.GetBytes(aStrString);
                if (DES.Padding == PaddingMode.Zeros)
                {
                    // 16 is a multiple of the 8-byte block: 20 bytes give 16 - 4 = 12 zeros to
                    // reach 32, while 16 or 32 bytes stay unchanged.
                    int add = 16 - buffer.Length % 16;
                    if (add != 16)
                    {
                        buffer = buffer.Concat(new byte[add]).ToArray();
                    }
                }
                return Convert.ToBase64String(DESEncrypt.TransformFinalBlock(buffer, 0, buffer.Length));
            }
            catch (Exception ex)
            {
                // A null string or bad key length also returns empty, matching Decrypt3Des.
                return string.Empty;
            }
        }
    }
}
