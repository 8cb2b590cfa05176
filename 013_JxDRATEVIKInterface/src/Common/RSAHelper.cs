/*
 * Declares four RSA entry points in a native openssl.dll. Each takes data and a key as ANSI
 * strings and returns a raw native pointer, so turning the result into a string is left to
 * callers.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Common
{
    class RSAHelper
    {
        [DllImport("openssl.dll", CharSet = CharSet.Ansi, EntryPoint = "RSAEncryptByPublicKey")]
        public static extern IntPtr RSAEncryptByPublicKey(string data, string PublicKey);

        [DllImport("openssl.dll", CharSet = CharSet.Ansi, EntryPoint = "RSADecryptByPrivateKey")]
        public static extern IntPtr RSADecryptByPrivateKey(string data, string PrivateKey);

        [DllImport("openssl.dll", CharSet = CharSet.Ansi, EntryPoint = "RSAEncryptByPrivateKey")]
        public static extern IntPtr RSAEncryptByPrivateKey(string data, string PrivateKey);

        [DllImport("openssl.dll", CharSet = CharSet.Ansi, EntryPoint = "RSADecryptByPublicKey")]
        public static extern IntPtr RSADecryptByPublicKey(string data, string PublicKey);
    }
}
