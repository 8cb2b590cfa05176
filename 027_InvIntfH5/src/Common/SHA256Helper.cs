/*
 * Computes SHA-256 digests and HMAC-SHA256 signatures over UTF-8 text; PackRequest signs request
 * envelopes with the uppercase hex form.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Common
{
    /// <summary>
    /// 安全散列算法(如SHA-256)
    /// </summary>
    class SHA256Helper
    {
        public static string SHA256(string str)
        {
            byte[] SHA256Data = Encoding.UTF8.GetBytes(str);
            SHA256Managed Sha256 = new SHA256Managed();
            byte[] Result = Sha256.ComputeHash(SHA256Data);
            // The 32-byte digest becomes 11 Base64 groups of 4 characters, with the last group
            // padded by one =.
            return Convert.ToBase64String(Result);  //返回长度为44字节的字符串
        }



        /// <summary>
        /// HmacSHA256签名(Base64)
        /// </summary>
        /// <param name="secret">去签名的原文</param>
        /// <param name="signKey">密钥</param>
        /// <returns></returns>
        public static string HmacSHA256(string secret, string signKey)
        {
            string signRet = string.Empty;
            // Key and message are both encoded as UTF-8, so a signature made elsewhere matches
            // only if the same bytes are used.
            using (HMACSHA256 mac = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
            {
                byte[] hash = mac.ComputeHash(Encoding.UTF8.GetBytes(secret));
                signRet = Convert.ToBase64String(hash);
            }
            return signRet;
        }

        /// <summary>
        /// HmacSHA256签名(十六进制大写)
        /// </summary>
        /// <param name="secret">去签名的原文</param>
        /// <param name="signKey">密钥</param>
        /// <returns></returns>
        public static string HmacSHA256Hex(string secret, string signKey)
        {
            string signRet = string.Empty;
            using (HMACSHA256 mac = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
            {
                byte[] hash = mac.ComputeHash(Encoding.UTF8.GetBytes(secret));
                // The 32-byte MAC becomes 64 uppercase hex characters.
                signRet = ToHexString(hash).ToString();
            }
            return signRet;
        }

        private static string ToHexString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                // X2 pads each byte to two uppercase digits, so 10 becomes 0A rather than A and
                // the length is always twice the byte count.
                sb.AppendFormat("{0:X2}", b);
            }
            return sb.ToString();
        }
    }
}
