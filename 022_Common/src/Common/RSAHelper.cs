using System;
using System.Runtime.InteropServices;

namespace Common
{
    class RSAHelper
    {
        /// <summary>
        /// 公钥加密
        /// </summary>
        /// <param name="data">需要公钥加密的字符串</param>
        /// <param name="PublicKey">公钥Pk8</param>
        /// <returns>返回加密后的结果</returns>
        [DllImport("openssl.dll", CharSet = CharSet.Ansi, EntryPoint = "RSAEncryptByPublicKey")]
        public static extern IntPtr RSAEncryptByPublicKey(string data, string PublicKey);
        /// <summary>
        /// 私钥解密
        /// </summary>
        /// <param name="data">需要私钥解密的字符串</param>
        /// <param name="PrivateKey">私钥Pk8</param>
        /// <returns>返回解密后的结果</returns>
        [DllImport("openssl.dll", CharSet = CharSet.Ansi, EntryPoint = "RSADecryptByPrivateKey")]
        public static extern IntPtr RSADecryptByPrivateKey(string data, string PrivateKey);
        /// <summary>
        /// 私钥加密
        /// </summary>
        /// <param name="data">需要私钥加密的字符串</param>
        /// <param name="PrivateKey">私钥Pk8</param>
        /// <returns>返回加密后的结果</returns>
        [DllImport("openssl.dll", CharSet = CharSet.Ansi, EntryPoint = "RSAEncryptByPrivateKey")]
        public static extern IntPtr RSAEncryptByPrivateKey(string data, string PrivateKey);
        /// <summary>
        /// 公钥解密
        /// </summary>
        /// <param name="data">需要公钥解密的字符串</param>
        /// <param name="PublicKey">公钥Pk8</param>
        /// <returns>返回解密后的结果</returns>
        [DllImport("openssl.dll", CharSet = CharSet.Ansi, EntryPoint = "RSADecryptByPublicKey")]
        public static extern IntPtr RSADecryptByPublicKey(string data, string PublicKey);
    }
}
