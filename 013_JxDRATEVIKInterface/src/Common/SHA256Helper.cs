/*
 * Hashes UTF-8 text with SHA-256, or signs it with HMAC-SHA256, and returns the 32-byte digest as
 * text. SHA256 and HmacSHA256 return it as Base64, while HmacSHA256Hex returns uppercase hex built
 * by ToHexString. The methods share no state.
 */
namespace Common
{
    using System;
    using System.Text;
    using System.Security.Cryptography;

    class SHA256Helper
    {
        /// <summary>
        /// sha256 的 Hash1
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string SHA256(string str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            SHA256Managed sha256 = new SHA256Managed();
            byte[] hash = sha256.ComputeHash(bytes);
            // A 32-byte digest always Base64-encodes to 44 characters ending in one '=' pad.
            return Convert.ToBase64String(hash);
        }

        public static string HmacSHA256(string secret, string signKey)
        {
            string signRet = string.Empty;
            // signKey, not secret, is the HMAC key, and secret is the message hashed below.
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(secret));
                signRet = Convert.ToBase64String(hash);
            }
            return signRet;
        }

        public static string HmacSHA256Hex(string secret, string signKey)
        {
            string signRet = string.Empty;
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(signKey)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(secret));
                signRet = ToHexString(hash);
            }
            return signRet;
        }

        private static string ToHexString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                // X2 gives two uppercase hex digits per byte, so byte 10 becomes "0A" and a
                // 32-byte digest gives 64 characters.
                sb.AppendFormat("{0:X2}", b);
            }
            return sb.ToString();
        }
    }
}
