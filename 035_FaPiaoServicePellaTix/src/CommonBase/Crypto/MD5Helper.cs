/*
 * Produces MD5 hashes of UTF-8 text or of a file's contents through one shared static MD5
 * instance.
 */
using System.Text;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace FaPiaoService.PellaTix.CommonBase.Crypto
{
    class MD5Helper
    {

        /// <summary>
        /// A HashAlgorithm instance is not safe for concurrent use, so each use of this shared one
        /// holds AESHelper.lock_Cryptography.
        /// </summary>
        static MD5 md5 = new MD5CryptoServiceProvider();
        /// <summary>
        /// 计算文本的MD5(Hex)
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public static string ComputeUTF8HashHex(string sText)
        {
            lock (AESHelper.lock_Cryptography)
            {
                return System.Security.Cryptography.MD5Extension.ComputeHashHex(md5, Encoding.UTF8.GetBytes(sText));
            }
        }

        public static string ComputeFileHashHex(string fileName)
        {
            lock (AESHelper.lock_Cryptography)
            {
                // The whole file is hashed while the lock is held, so a large file stalls other
                // hashing and AES decryption until it finishes.
                using (FileStream fs = File.OpenRead(fileName))
                {
                    return System.Security.Cryptography.MD5Extension.ComputeHashHex(md5, fs);
                }
            }
        }
    }
}
