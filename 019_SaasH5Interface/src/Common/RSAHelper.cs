/*
 * Declares P/Invoke entry points into a native library for RSA encryption and decryption, covering
 * all four combinations of public or private key. The data and key are marshalled as ANSI strings.
 * Each function returns a raw native pointer, not a managed string, so the caller must read the
 * text from it and handle the native memory. No CallingConvention is given, so the platform
 * default for DllImport applies.
 */
using System;

namespace Common
{
    /// <summary>
    /// Holds no state. A missing library or entry point only surfaces as an exception on the first
    /// call.
    /// </summary>
    internal class RSAHelper
    {
        /// <summary>
        /// 使用公钥进行加密
        /// </summary>
        /// <param name="data">要加密的数据</param>
        /// <param name="PublicKey">公钥</param>
        /// <returns>string-加密数据</returns>
        [System.Runtime.InteropServices.DllImport("openssl.dll", EntryPoint = "RSAEncryptByPublicKey", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public extern static IntPtr RSAEncryptByPublicKey(string data, string PublicKey);

        /// <summary>
        /// 使用私钥进行解密
        /// </summary>
        /// <param name="data">要解密数据</param>
        /// <param name="PrivateKey">私钥</param>
        /// <returns>string-解密数据</returns>
        [System.Runtime.InteropServices.DllImport("openssl.dll", EntryPoint = "RSADecryptByPrivateKey", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public extern static IntPtr RSADecryptByPrivateKey(string data, string PrivateKey);


        /// <summary>
        /// 使用私钥进行加密
        /// </summary>
        /// <param name="data">要加密数据</param>
        /// <param name="PrivateKey">私钥</param>
        /// <returns>string-加密数据</returns>
        [System.Runtime.InteropServices.DllImport("openssl.dll", EntryPoint = "RSAEncryptByPrivateKey", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public extern static IntPtr RSAEncryptByPrivateKey(string data, string PrivateKey);

        /// <summary>
        /// 使用公钥进行解密
        /// </summary>
        /// <param name="data">要解密的数据</param>
        /// <param name="PublicKey">公钥</param>
        /// <returns>string-解密数据</returns>
        [System.Runtime.InteropServices.DllImport("openssl.dll", EntryPoint = "RSADecryptByPublicKey", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public extern static IntPtr RSADecryptByPublicKey(string data, string PublicKey);
    }
}
