/*
 * Declares native entry points in openssl.dll for RSA encryption and decryption with either a
 * public or a private key. Strings are marshalled as ANSI, and each call returns an unmanaged
 * pointer that the caller must convert to a string itself.
 */
using System;
using System.Runtime.InteropServices;

namespace Common
{
    class RSAHelper
    {
        #region C++/CLI
        [DllImport("openssl.dll", CharSet = CharSet.Ansi, ExactSpelling = false)]
        public static extern IntPtr RSAEncryptByPublicKey(string data, string PublicKey);


        [DllImport("openssl.dll", CharSet = CharSet.Ansi, ExactSpelling = false)]
        public static extern IntPtr RSADecryptByPrivateKey(string data, string PrivateKey);


        [DllImport("openssl.dll", CharSet = CharSet.Ansi, ExactSpelling = false)]
        public static extern IntPtr RSAEncryptByPrivateKey(string data, string PrivateKey);


        [DllImport("openssl.dll", CharSet = CharSet.Ansi, ExactSpelling = false)]
        public static extern IntPtr RSADecryptByPublicKey(string data, string PublicKey);
        #endregion
    }
}
