/*
 * Hashes text with MD5 after turning it into bytes with the encoding the caller gives. It returns
 * the digest as lowercase hex, two characters per byte, 32 in all.
 */
using System.Text;

namespace Common
{
    class MD5Helper
    {
        /// <summary>
        /// 通过MD5算法对文本内容加密
        /// </summary>
        /// <param name="sText">待加密的文本内容</param>
        /// <param name="encoding">编码</param>
        /// <returns>加密之后的text字符串</returns>
        public static string EncryptMD5(string sText, Encoding encoding)
        {
            //将待加密字符串转为byte[]
            byte[] bytes = encoding.GetBytes(sText);

            //利用.NET的类库对此byte[]进行MD5哈希加密
            byte[] hashedBytes;
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                hashedBytes = md5.ComputeHash(bytes);

            // The result starts as null; appending to null in C# yields a string, so a byte 0x0A
            // adds "0a".
            string md5hashed = null;
            //将加密之后的byte[]结果转为string
            for (int i = 0; i < hashedBytes.Length; i++)
            {
                //每个字节转为两位十六进制。
                md5hashed += hashedBytes[i].ToString("x2");
            }
            return md5hashed;
        }
    }
}
