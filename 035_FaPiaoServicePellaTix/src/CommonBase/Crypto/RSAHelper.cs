/*
 * Performs RSA through the OpenSSL.RSA call, which reports success as a bool and hands back the
 * result bytes. Encryption takes UTF-8 text and returns Base64; decryption takes Base64 and
 * returns UTF-8 text. Every method returns an empty string when OpenSSL.RSA reports failure.
 */
using System;
using System.Text;

namespace FaPiaoService.PellaTix.CommonBase.Crypto
{
    class RSAHelper
    {
        /// <summary>
        /// GS-公钥加密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public static string gs_EncryptByPublicKey(string data, string publicKey)
        {
            // Same steps as EncryptByPublicKey.
            byte[] bOut;

            if (!OpenSSL.RSA(out bOut, Encoding.UTF8.GetBytes(data), publicKey, OpenSSL.RsaType.RSA_public_encrypt))
                return "";

            return Convert.ToBase64String(bOut);
        }
        /// <summary>
        /// 公钥加密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public static string EncryptByPublicKey(string data, string publicKey)
        {
            byte[] bOut;

            if (!OpenSSL.RSA(out bOut, Encoding.UTF8.GetBytes(data), publicKey, OpenSSL.RsaType.RSA_public_encrypt))
                return "";

            return Convert.ToBase64String(bOut);
        }

        /// <summary>
        /// 私钥加密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="privateKey"></param>
        /// <returns></returns>
        public static string EncryptByPrivateKey(string data, string privateKey)
        {
            // By RSA's key pairing, output made with the private key is recovered with the
            // matching public key through DecryptByPublicKey.
            byte[] bOut;

            if (!OpenSSL.RSA(out bOut, Encoding.UTF8.GetBytes(data), privateKey, OpenSSL.RsaType.RSA_private_encrypt))
                return "";

            return Convert.ToBase64String(bOut);
        }

        /// <summary>
        /// 公钥解密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public static string DecryptByPublicKey(string data, string publicKey)
        {

            byte[] bOut;

            // Invalid Base64 throws FormatException here instead of returning an empty string,
            // because the conversion runs before OpenSSL.RSA is called.
            if (!OpenSSL.RSA(out bOut, Convert.FromBase64String(data), publicKey, OpenSSL.RsaType.RSA_public_decrypt))
                return "";

            return Encoding.UTF8.GetString(bOut);
        }

        /// <summary>
        /// 私钥解密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="privateKey"></param>
        /// <returns></returns>
        public static string DecryptByPrivateKey(string data, string privateKey)
        {
            byte[] bOut;

            // An empty result means either failure or an empty plaintext, and the return value
            // cannot tell the two apart.
            if (!OpenSSL.RSA(out bOut, Convert.FromBase64String(data), privateKey, OpenSSL.RsaType.RSA_private_decrypt))
                return "";

            return Encoding.UTF8.GetString(bOut);
        }
    }
}
