/*
 * Symmetric encryption helpers: AES on strings in CBC mode with PKCS7 padding and Base64 output,
 * AES on raw bytes in ECB mode, and Triple DES with zero padding. Each method builds a fresh
 * cipher object per call, so calls share no state. The two-argument string overloads reuse the key
 * string as the IV. Key and IV strings are converted to bytes before use, so their byte length,
 * not their character count, must match what the cipher accepts.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Common
{
    internal class AESHelper
    {
        /// <summary>
        /// Starts empty; every method in this class takes its key as an argument instead of reading
        /// this field.
        /// </summary>
        public static string AESKey = "";

        public static string AesEncrypt(string str, string key)
        {
            // Because the key also becomes the IV, its UTF-8 form must be exactly 16 bytes, the
            // AES block size, or the IV setter throws.
            return AesEncrypt(str, key,key);
        }

        public static string AesEncrypt(string str, string key, string IV)
        {
            // Null or empty input returns null instead of producing a single padding-only block.
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            // With its default 128-bit block size, RijndaelManaged behaves as AES. The key must be
            // 16, 24 or 32 UTF-8 bytes and the IV 16 bytes, or assignment throws.
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = Encoding.UTF8.GetBytes(IV)
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            // PKCS7 always adds 1 to 16 bytes: 5 input bytes give one 16-byte block, and 16 input
            // bytes give 32.
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string AesDecrypt(string str, string key)
        {
            return AesDecrypt(str, key,key);
        }

        public static string AesDecrypt(string str, string key, string IV)
        {
            if (string.IsNullOrEmpty(str)) return null;
            // Non-Base64 input throws FormatException here. A wrong key or IV usually shows up as
            // a padding CryptographicException in TransformFinalBlock.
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

            // Decodes the result as UTF-8, the same encoding AesEncrypt uses for its input.
            return Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// ECB needs no IV, and each 16-byte block is encrypted on its own. Unlike the string
        /// overloads, there is no null check: null data throws.
        /// </summary>
        public static byte[] AesEncrypt(byte[] data, string key)
        {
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
            return cTransform.TransformFinalBlock(data, 0, data.Length);
        }

        /// <summary>
        /// 3des解密
        /// </summary>
        public static string Decrypt3Des(Encoding encode, string aStrString, string aStrKey, CipherMode mode = CipherMode.ECB, string iv = "12345678")
        {
            // Every exception, including bad Base64 or a bad key length, returns an empty string.
            // That is the same value an empty plaintext produces.
            try
            {
                TripleDESCryptoServiceProvider tc3 = new TripleDESCryptoServiceProvider();
                // A Triple DES key must be 16 or 24 bytes in the given encoding.
                tc3.Key = encode.GetBytes(aStrKey);

                tc3.Mode = mode;
                // Zero padding stores no pad length, so the padding bytes are removed by TrimEnd
                // after decryption.
                tc3.Padding = PaddingMode.Zeros;
                if (mode == CipherMode.CBC)
                {
                    // The IV is set only in CBC mode and must be 8 bytes in the given encoding.
                    tc3.IV = encode.GetBytes(iv);
                }

                ICryptoTransform ict = tc3.CreateDecryptor();/*此时ICryptoTransform与3DES解密匹配*/

                string rltStr = "";
                byte[] srcBytes = Convert.FromBase64String(aStrString);
                if (tc3.Padding == PaddingMode.Zeros)
                {
                    // Rounds the ciphertext up to the 8-byte block size. For example, 20 bytes
                    // gives 8 - 4 = 4 zero bytes, for 24 in total. A length that is already a
                    // multiple gives 8, so nothing is added.
                    int length = 8 - srcBytes.Length % 8;
                    if (length != 8)
                    {
                        srcBytes = srcBytes.Concat(new byte[length]).ToArray();
                    }
                }

                // TrimEnd removes zero padding, and it also removes any real trailing NUL
                // characters in the plaintext.
                rltStr = encode.GetString(ict.TransformFinalBlock(srcBytes, 0, srcBytes.Length)).TrimEnd('\0');

                return rltStr;
            }
            catch (Exception e)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 3DES 加密
        /// </summary>
        public static string Encrypt3Des(string aStrString, string aStrKey, CipherMode mode = CipherMode.ECB, string iv = "12345678")
        {
            // Unlike Decrypt3Des, this method rethrows exceptions unchanged instead of returning a
            // value.
            try
            {
                TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();

                DES.Key = System.Text.Encoding.UTF8.GetBytes(aStrKey);

                DES.Mode = mode;
                DES.Padding = PaddingMode.Zeros;
                if (mode == CipherMode.CBC)
                {
                    DES.IV = System.Text.Encoding.UTF8.GetBytes(iv);
                }

                ICryptoTransform DESEncrypt = DES.CreateEncryptor();/*此时ICryptoTransform与3DES加密匹配*/

                byte[] Buffer = System.Text.Encoding.UTF8.GetBytes(aStrString);
                if (DES.Padding == PaddingMode.Zeros)
                {
                    // Pads to a multiple of 16 bytes, which is two 3DES blocks. For example, 10
                    // bytes gets 6 zero bytes. An empty string gives 16 - 0 = 16, so it stays
                    // empty.
                    int length = 16 - Buffer.Length % 16;
                    if (length != 16)
                    {
                        Buffer = Buffer.Concat(new byte[length]).ToArray();
                    }
                }
                var strRlt = Convert.ToBase64String(DESEncrypt.TransformFinalBlock(Buffer, 0, Buffer.Length));

                return strRlt;
            }
            catch (Exception e)
            {
                throw;
            }
        }
    }
}
