/*
 * MD5 digest as lowercase hex text, as PackRequset signs its request checksum.
 */
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    class MD5Helper
    {
        public static string EncryptMD5(string sText, Encoding encoding)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create()) hash = md5.ComputeHash(encoding.GetBytes(sText));
            StringBuilder result = new StringBuilder();
            foreach (byte b in hash) result.Append(b.ToString("x2"));
            return result.ToString();
        }
    }
}
