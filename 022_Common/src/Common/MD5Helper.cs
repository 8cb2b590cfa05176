/*
 * Hashes a string with MD5 after encoding it with the given encoding and returns 32 lowercase hex
 * characters. The same text under different encodings gives different hashes.
 */
using System.Text;

namespace Common
{
    class MD5Helper
    {
        public static string EncryptMD5(string sText, Encoding encoding)
        {
            byte[] byteSource = encoding.GetBytes(sText);

            byte[] byteMD5;
            using (System.Security.Cryptography.MD5 md5 =
                 System.Security.Cryptography.MD5.Create())
                byteMD5 = md5.ComputeHash(byteSource);

            string sMD5 = null;
            for (int i = 0; i < byteMD5.Length; i++)
            {
                sMD5 += byteMD5[i].ToString("x2");
            }

            return sMD5;
        }
    }
}
