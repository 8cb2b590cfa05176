/*
 * Hashes UTF-8 text in three ways: plain SHA-256 as Base64, HMAC-SHA256 as Base64, and HMAC-SHA256
 * as uppercase hex, the last being the form _51TaxCloudIntf uses to sign requests.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    class SHA256Helper
    {
        /// <summary>
        /// Encrypt SHA256
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string SHA256(string str)
        {
            byte[] SHA256Data = Encoding.UTF8.GetBytes(str);
            SHA256Managed Sha256 = new SHA256Managed();
            byte[] Result = Sha256.ComputeHash(SHA256Data);
            return Convert.ToBase64String(Result);  //返回长度为44字节的字符串
        }

        public static string HmacSHA256(string secret, string signKey)
        {
            string signRet = string.Empty;
            // Despite the names, signKey is the HMAC key and secret is the message being hashed.
            using (HMACSHA256 mac = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
            {
                byte[] hash = mac.ComputeHash(Encoding.UTF8.GetBytes(secret));
                signRet = Convert.ToBase64String(hash);
            }
            return signRet;
        }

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
            var sb = new StringBuilder();
            foreach (var b in bytes)
            {
                // X2 writes two uppercase digits per byte and keeps the leading zero, so 0x0A
                // gives "0A" and a 32-byte digest becomes 64 characters.
                sb.AppendFormat("{0:X2}", b);
            }
            return sb.ToString();
        }
    }
}
