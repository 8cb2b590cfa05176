using System;
using System.Security.Cryptography;
using System.Text;

namespace FaPiaoService.PellaTix.CommonBase.Crypto
{
    class DESHelper
    {
        /// <summary>
        /// DES加密
        /// </summary>
        public static byte[] Encrypt(byte[] yw, DESCryptoServiceProvider rm)
        {
            using (ICryptoTransform m_ICT = rm.CreateEncryptor())
            {
                return m_ICT.TransformFinalBlock(yw, 0, yw.Length);
            }
        }

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="cm">加密模式</param>
        /// <param name="pm">填充模式</param>
        public static byte[] Encrypt(byte[] yw, byte[] key, byte[] iv, CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            using (DESCryptoServiceProvider rm = new DESCryptoServiceProvider() { Key = key, IV = iv, Mode = cm, Padding = pm })
            {
                return Encrypt(yw, rm);
            }
        }

        /// <summary>
        /// DES加密，返回Base64加密字符串
        /// </summary>
        /// <param name="cm">加密模式</param>
        /// <param name="pm">填充模式</param>
        public static string EncryptWithBase64(byte[] yw, byte[] key, byte[] iv, CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            return Convert.ToBase64String(Encrypt(yw, key, iv, cm, pm));
        }

        /// <summary>
        /// DES加密，返回Base64加密字符串
        /// </summary>
        /// <param name="encode">编码</param>
        /// <param name="cm">加密模式</param>
        /// <param name="pm">填充模式</param>
        public static string EncryptWithBase64(string yw, string key, string iv, string encode = "UTF-8", CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            return Convert.ToBase64String(Encrypt(Encoding.GetEncoding(encode).GetBytes(yw), Encoding.GetEncoding(encode).GetBytes(key), Encoding.GetEncoding(encode).GetBytes(iv), cm, pm));
        }

        /// <summary>
        /// DES解密
        /// </summary>
        public static byte[] Decrypt(byte[] mw, DESCryptoServiceProvider rm)
        {
            using (ICryptoTransform m_ICT = rm.CreateDecryptor())
            {
                return m_ICT.TransformFinalBlock(mw, 0, mw.Length);
            }
        }

        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="cm">加密模式</param>
        /// <param name="pm">填充模式</param>
        public static byte[] Decrypt(byte[] mw, byte[] key, byte[] iv, CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            using (DESCryptoServiceProvider rm = new DESCryptoServiceProvider() { Key = key, IV = iv, Mode = cm, Padding = pm })
            {
                return Decrypt(mw, rm);
            }
        }

        /// <summary>
        /// DES解密，Base64字符串
        /// </summary>
        /// <param name="cm">加密模式</param>
        /// <param name="pm">填充模式</param>
        public static byte[] DecryptWithBase64(string mw, byte[] key, byte[] iv, CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            return Decrypt(Convert.FromBase64String(mw), key, iv, cm, pm);
        }

        /// <summary>
        /// DES解密，Base64字符串
        /// </summary>
        /// <param name="encode">编码</param>
        /// <param name="cm">加密模式</param>
        /// <param name="pm">填充模式</param>
        public static string DecryptWithBase64(string mw, string key, string iv, string encode = "UTF-8", CipherMode cm = CipherMode.CBC, PaddingMode pm = PaddingMode.PKCS7)
        {
            return Encoding.GetEncoding(encode).GetString(Decrypt(Convert.FromBase64String(mw), Encoding.GetEncoding(encode).GetBytes(key), Encoding.GetEncoding(encode).GetBytes(iv), cm, pm));
        }
    }
}
