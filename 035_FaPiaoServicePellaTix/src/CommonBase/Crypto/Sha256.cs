/*
 * Returns SHA-256 digests and HMAC-SHA256 values of UTF-8 text as 64-character lowercase hex
 * strings.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace FaPiaoService.PellaTix.CommonBase.Crypto
{
    class Sha256
    {
        public static String Sha256EncryptString(String data)
        {
            byte[] sor = Encoding.UTF8.GetBytes(data);

            byte[] result = SHA256.Create().ComputeHash(sor);
            // "x2" writes each of the 32 bytes as two lowercase hex digits, so the result is
            // always 64 characters; for example, byte 10 becomes "0a".
            StringBuilder strBul = new StringBuilder();
            for (Int32 i = 0; i < result.Length; i++)
            {
                strBul.Append(result[i].ToString("x2"));
            }
            return strBul.ToString();
        }

        /// <summary>
        /// https://rosettacode.org/wiki/SHA-256_HMAC#C.23
        /// </summary>
        /// <param name="message"></param>
        /// <param name="secret"></param>
        /// <returns></returns>
        public static String HmacSha256(String message, String secret)
        {
            // A null secret becomes an empty key instead of throwing, but a null message still
            // makes GetBytes throw.
            secret = secret ?? "";
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] keyByte = encoding.GetBytes(secret);
            Byte[] messageBytes = encoding.GetBytes(message);
            using (HMACSHA256 hmacsha256 = new HMACSHA256(keyByte))
            {
                Byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
                StringBuilder strBul = new StringBuilder();
                for (Int32 i = 0; i < hashmessage.Length; i++)
                {
                    strBul.Append(hashmessage[i].ToString("x2"));
                }
                return strBul.ToString();
            }
        }
    }
}
