using System;
using System.Runtime.InteropServices;

namespace PublicInterface.Common
{
    class RSAHelper
    {
        /// <summary>
        /// 使用公钥进行加密，返回Base64密文（openssl.dll）
        /// </summary>
        [DllImport("openssl.dll", EntryPoint = "RSAEncryptByPublicKey", CharSet = CharSet.Ansi)]
        public extern static IntPtr RSAEncryptByPublicKey(string data, string PublicKey);
    }
}
