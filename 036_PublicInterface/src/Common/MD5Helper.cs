/*
 * Hashes text, encoded with the caller's encoding, using MD5 and returns the digest as lowercase
 * hexadecimal.
 */
using System.Text;
using System.Security.Cryptography;
namespace Common
{
    class MD5Helper
    {
        /// <summary>  
        /// 将普通字符转换（MD5加密后）为字符串  
        /// </summary>  
        /// <param name="sText">欲加密的字符串</param>  

        public static string EncryptMD5(string sText, Encoding encoding)
        {
            byte[] SorceByteArray = encoding.GetBytes(sText);

            byte[] DestinationByteArray;
            using (MD5 md5 = MD5.Create())
                DestinationByteArray = md5.ComputeHash(SorceByteArray);

            string DestinationString = null;

            // Each of the 16 digest bytes becomes two hex digits, e.g. 0x0A gives "0a", so the
            // result is always 32 characters.
            for (int i = 0; i < DestinationByteArray.Length; i++)
            {
                //x2表示格式化成16进制
                DestinationString += DestinationByteArray[i].ToString("x2");
            }

            return DestinationString;
        }
    }
}
