/*
 * Produces MD5 digests through ComputeHashHex, either for a string's UTF-8 bytes or for a file's
 * contents, with every call sharing one static hasher.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ComonBase
{
    public class MD5Helper
    {
        /// <summary>
        /// One hasher is shared by all callers, so each use locks on it.
        /// </summary>
        private static readonly MD5 md5 = new MD5CryptoServiceProvider();

        public static string ComputeUTF8HashHex(string sText)
        {
            lock (md5) return md5.ComputeHashHex(Encoding.UTF8.GetBytes(sText));
        }

        public static string ComputeFileHashHex(string fileName)
        {
            using (var file = File.OpenRead(fileName))
            {
                // The file is opened outside the lock, and the stream is read while the lock is
                // held.
                lock (md5) return md5.ComputeHashHex(file);
            }
        }
    }
}
