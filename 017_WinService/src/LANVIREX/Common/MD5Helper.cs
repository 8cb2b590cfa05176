using System.Text;
using System.Security.Cryptography;

namespace LANVIREX.Common
{
    class MD5Helper
    {
        /// <summary>
        /// 与HTML或JS中的MD5加密结果一致
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public static string EncryptMD5(string sText, Encoding encoding)
        {
            byte[] bytes = encoding.GetBytes(sText);
            byte[] hash;
            using (MD5 md5 = MD5.Create())
                hash = md5.ComputeHash(bytes);
            string result = null;
            for (int i = 0; i < hash.Length; i++)
            {
                result += hash[i].ToString("x2");
            }
            return result;
        }
        /// <summary>
        /// 计算文件的MD5值
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static string EncryptFileMD5(string file)
        {
            byte[] bytes = System.IO.File.ReadAllBytes(file);

            byte[] hash;
            using (MD5 md5 = MD5.Create())
                hash = md5.ComputeHash(bytes);

            string result = null;
            for (int i = 0; i < hash.Length; i++)
            {
                result += hash[i].ToString("X2");
            }
            return result;
        }
    }
}
