/*
 * Wraps RijndaelManaged for symmetric encryption and decryption. Overloads take a ready cipher
 * object, raw key and IV bytes, or text key and IV encoded with a named encoding, and Base64
 * wrappers handle the ciphertext. Each byte overload creates and disposes its own cipher, and the
 * defaults are CBC with PKCS7 padding.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Management;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using System.ServiceProcess;
using Microsoft.Win32;

namespace FaPiaoService.PellaTix.CommonBase.Crypto
{
    class AESHelper
    {
        /// <summary>
        /// The caller keeps ownership of rm, and only the transform made from it is disposed here.
        /// With PKCS7 and the default 16-byte block, output is padded to the next whole block, so
        /// 20 bytes give 32 and exactly 16 bytes also give 32.
        /// </summary>
        public static byte[] Encrypt(byte[] yw, RijndaelManaged rm)
        {
            using (ICryptoTransform ct = rm.CreateEncryptor())
            {
                return ct.TransformFinalBlock(yw, 0, yw.Length);
            }
        }
        public static byte[] Encrypt(byte[] yw, byte[] key, byte[] iv, CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            // The key must be 16, 24 or 32 bytes and the IV must match the block size, or setting
            // them throws.
            using (RijndaelManaged rm = new RijndaelManaged()
            {
                Key = key,
                IV = iv,
                Mode = cm,
                Padding = pm,
            })
            {
                return Encrypt(yw, rm);
            }
        }
        public static string EncryptWithBase64(byte[] yw, byte[] key, byte[] iv, CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            byte[] data = Encrypt(yw, key, iv, cm, pm);
            string result = Convert.ToBase64String(data);
            return result;
        }
        public static string EncryptWithBase64(string yw, string key, string iv, string encode = "UTF-8", CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            // Key and IV are the encoded bytes of the text. A 16-character ASCII key under UTF-8
            // gives 16 bytes and AES-128, while non-ASCII characters take several bytes each.
            byte[] data = Encrypt(Encoding.GetEncoding(encode).GetBytes(yw), Encoding.GetEncoding(encode).GetBytes(key), Encoding.GetEncoding(encode).GetBytes(iv), cm, pm);
            string result = Convert.ToBase64String(data);
            return result;
        }
        public static byte[] Decrypt(byte[] mw, RijndaelManaged rm)
        {
            using (ICryptoTransform ct = rm.CreateDecryptor())
            {
                return ct.TransformFinalBlock(mw, 0, mw.Length);
            }
        }
        public static byte[] Decrypt(byte[] mw, byte[] key, byte[] iv, CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            using (RijndaelManaged rm = new RijndaelManaged()
            {
                Key = key,
                IV = iv,
                Mode = cm,
                Padding = pm,
            })
            {
                return Decrypt(mw, rm);
            }
        }
        public static byte[] DecryptWithBase64(string mw, byte[] key, byte[] iv, CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            byte[] rawData = Convert.FromBase64String(mw);
            return Decrypt(rawData, key, iv, cm, pm);
        }
        /// <summary>
        /// Reverses the text EncryptWithBase64: it Base64-decodes the ciphertext, decrypts with the
        /// encoded key and IV, and decodes the plaintext with the same encoding. A wrong key
        /// usually shows up as a padding CryptographicException.
        /// </summary>
        public static string DecryptWithBase64(string mw, string key, string iv, string encode = "UTF-8", CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            byte[] rawData = Decrypt(Convert.FromBase64String(mw), Encoding.GetEncoding(encode).GetBytes(key), Encoding.GetEncoding(encode).GetBytes(iv), cm, pm);
            string result = Encoding.GetEncoding(encode).GetString(rawData);
            return result;
        }
    }
}
