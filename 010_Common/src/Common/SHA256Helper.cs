/*
 * Hashes text taken as UTF-8 with SHA-256 or HMAC-SHA256 and encodes the digest as Base64 or
 * uppercase hex; _51InvPubIntf signs each request envelope with the hex HMAC.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    class SHA256Helper
    {
        /// <summary>
        ///  SHA256加密
        /// </summary>
        /// <param name="str">加密前的数据</param>
        /// <returns></returns>
        public static string SHA256(string str)
        {
            byte[] SHA256Data = Encoding.UTF8.GetBytes(str);
            SHA256Managed Sha256 = new SHA256Managed();
            byte[] Result = Sha256.ComputeHash(SHA256Data);
            return Convert.ToBase64String(Result);  //返回长度为44字节的字符串
        }

        /// <summary>
        /// The first argument is the message and the second is the key, both taken as UTF-8; the
        /// 32-byte digest becomes 44 Base64 characters.
        /// </summary>
        public static string HmacSHA256(string secret, string signKey)
        {
            string signRet = string.Empty;
            using (HMACSHA256 mac = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
            {
                byte[] hash = mac.ComputeHash(Encoding.UTF8.GetBytes(secret));
                signRet = Convert.ToBase64String(hash);
            }
            return signRet;
        }

        /// <summary>
        /// Same HMAC as above but hex-encoded, so 32 digest bytes become 64 uppercase hex
        /// characters; this is the signature form PackRequest sends.
        /// </summary>
        public static string HmacSHA256Hex(string secret, string signKey)
        {
            string signRet = string.Empty;
            using (HMACSHA256 mac = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
            {
                byte[] hash = mac.ComputeHash(Encoding.UTF8.GetBytes(secret));
                signRet = ToHexString(hash);
            }
            return signRet;
        }

        private static string ToHexString(byte[] bytes)
        {
            StringBuilder hexRes = new StringBuilder();
            foreach (byte data in bytes)
            {
                // X2 writes each byte as two uppercase digits with a leading zero, so 10 becomes
                // 0A.
                hexRes.AppendFormat("{0:X2}", data);
            }
            return hexRes.ToString();
        }
    }
}
