/*
 * The platform request cipher: the envelope each request body travels in (GetStreamString: the
 * zip and cipher codes, the datagram, the time and an HMAC-SHA256 signature with the session's
 * key) and the datagram cipher (J4_E/J4_D: AES-ECB with the session's hex key, base64), plus the
 * random device number (Sr).
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.InternalInterface.QDPT
{
    public static class tool
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// The request envelope, signed with privateKey
        /// </summary>
        public static string GetStreamString(string zipCode, string encryptCode, string datagram, string timestamp, string privateKey)
        {
            string signature = HMacSHA256Helper.ComputeHashHex(zipCode + encryptCode + datagram + timestamp, privateKey);
            return JsonConvert.SerializeObject(new { zipCode, encryptCode, datagram, timestamp, signtype = "HMAC-SHA256", signature });
        }

        /// <summary>
        /// The envelope of a datagram already enciphered by J4_E
        /// </summary>
        public static string GetStreamString2(string zipCode, string encryptCode, string datagram, string timestamp, string privateKey)
        {
            return GetStreamString(zipCode, encryptCode, datagram, timestamp, privateKey);
        }

        private static byte[] hex_key(string key)
        {
            return Enumerable.Range(0, key.Length / 2).Select(i => Convert.ToByte(key.Substring(i * 2, 2), 16)).ToArray();
        }

        public static string J4_E(string text, string key)
        {
            byte[] k = hex_key(key);
            return AESHelper.EncryptWithBase64(Encoding.UTF8.GetBytes(text), k, k, CipherMode.ECB);
        }

        public static string J4_D(string text, string key)
        {
            byte[] k = hex_key(key);
            return Encoding.UTF8.GetString(AESHelper.DecryptWithBase64(text, k, k, CipherMode.ECB));
        }

        /// <summary>
        /// A random string of n hex digits
        /// </summary>
        public static string Sr(int n)
        {
            lock (random) return new string(Enumerable.Range(0, n).Select(i => "0123456789abcdef"[random.Next(16)]).ToArray());
        }
    }
}
