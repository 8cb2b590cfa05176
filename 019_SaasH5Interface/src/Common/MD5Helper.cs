/*
 * Hashes text with MD5 after turning it into bytes with the encoding the caller picks, and returns
 * the digest as a lowercase hexadecimal string.
 */
using System.Text;
using System.Security.Cryptography;

namespace Common
{
    class MD5Helper
    {
        /// <summary>
        /// 加密
        /// 生成的字符串为小写
        /// </summary>
        /// <param name="sText"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string EncryptMD5(string sText, Encoding encoding)
        {
            byte[] data = encoding.GetBytes(sText);

            byte[] result;
            using (MD5 md5 = MD5.Create())
                result = md5.ComputeHash(data);

            string str = null;
            for (int i = 0; i < result.Length; i++)
            {
                // Each of the 16 digest bytes becomes two lowercase hex digits, so the result is
                // always 32 characters long.
                str += result[i].ToString("x2");
            }

            return str;
        }
    }
}
