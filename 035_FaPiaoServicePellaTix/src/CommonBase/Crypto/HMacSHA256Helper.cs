/*
 * Computes HMAC-SHA256 from bytes or encoded strings, optionally as hex, and a Times33-style
 * string hash written in a 64-character alphabet.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace FaPiaoService.PellaTix.CommonBase.Crypto
{
    class HMacSHA256Helper
    {
        public static byte[] ComputeHash(byte[] data,byte[] key)
        {
            using (HMACSHA256 sHA256 = new HMACSHA256(key))
            {
                return sHA256.ComputeHash(data);
            }
        }
        public static byte[] ComputeHash(string data,string key,string encode="UTF-8")
        {
            using (HMACSHA256 sHA256 = new HMACSHA256(Encoding.GetEncoding(encode).GetBytes(key)))
            {
                return sHA256.ComputeHash(Encoding.GetEncoding(encode).GetBytes(data));
            }
        }
        public static string ComputeHashHex(string data, string key, string encode = "UTF-8")
        {
            return ConvertEx.BytesToHex(ComputeHash(data, key, encode));
        }

        /// <summary>
        /// Times33算法Etax专用
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string Times33Etax(string e)
        {
            int t = 5381;//这是一个初始值
            char[] o = e.ToCharArray();

            // Walks the string from its last character to its first, each step computing t*33 + c.
            // The sum wraps on int overflow in the default unchecked context.
            for (int i = e.Length - 1; i > -1; i--)
            {
                t = t + ((t << 5) + o[i]);
            }
            t &= 0x7fffffff;
            string r = "";
            string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_-";
            int endIndex;
            // Emits 6 bits at a time, least significant first, and the do-while always gives at
            // least one character. Example: empty input keeps t = 5381, which yields 5, 20 and 1,
            // so "FUB".
            do
            {
                r += chars[Convert.ToInt32(63 & t)];
                endIndex = t >> 6;
                t = endIndex;
            }
            while (endIndex > 0);
            return r;
        }
    }
}
