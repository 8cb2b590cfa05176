/*
 * Wraps the framework HMACSHA256 to produce keyed SHA-256 digests, over raw bytes or over strings
 * encoded with a named encoding. One variant returns the 32-byte digest as hex text.
 */
using System.Security.Cryptography;
using System.Text;

namespace FaPiaoService.PellaTix.CommonBase.Crypto
{
    class HMacSHA256Helper
    {
        public static byte[] ComputeHash(byte[] data, byte[] key)
        {
            using (HMACSHA256 mac = new HMACSHA256(key))
            {
                return mac.ComputeHash(data);
            }
        }


        public static byte[] ComputeHash(string data, string key, string encode = "UTF-8")
        {
            // The key and the data are encoded with the same named encoding. An unknown name
            // throws from Encoding.GetEncoding before any hashing.
            using (HMACSHA256 mac = new HMACSHA256(Encoding.GetEncoding(encode).GetBytes(key)))
            {
                return mac.ComputeHash(Encoding.GetEncoding(encode).GetBytes(data));
            }
        }

        public static string ComputeHashHex(string data, string key, string encode = "UTF-8")
        {
            // The hex formatting is done by ConvertEx.BytesToHex on the 32-byte digest.
            return System.ConvertEx.BytesToHex(ComputeHash(data, key, encode));
        }

    }
}
