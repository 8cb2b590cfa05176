/*
 * Hashes a string with MD5 after turning it into bytes in the caller's encoding, and returns the
 * 16-byte digest as 32 lowercase hex characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{

    internal class MD5Helper
    {
        public static string EncryptMD5(string sText, Encoding encoding)
        {
            Byte[] clearBytes = encoding.GetBytes(sText);//根据输入的编码类型来获得字节数组
                                                         
            Byte[] hashedBytes;
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                hashedBytes = md5.ComputeHash(clearBytes);
            }
            string hashedStr = null;
            for (int i = 0; i < hashedBytes.Length; i++)
            {
                // "x2" pads every byte to two digits, so 0x0A adds "0a"; starting from null works
                // because concatenation treats null as empty.
                hashedStr += hashedBytes[i].ToString("x2");
            }
            return hashedStr;
        }
    }
}
