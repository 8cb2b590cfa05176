/*
 * Converts text to and from Base64 under a character encoding named by the caller.
 */
using System;
using System.Text;

namespace HeTaxCloudToken.Common
{
    public static class Base64Encrypt
    {
        /// <summary>
        /// Base64编码
        /// </summary>
        public static string EncodeBase64(string code_type, string code)
        {
            string encode = "";
            // An unknown encoding name throws here, before the try, and reaches the caller; "hi"
            // under "utf-8" encodes to "aGk=".
            byte[] bytes = Encoding.GetEncoding(code_type).GetBytes(code);
            try
            {
                encode = Convert.ToBase64String(bytes);
            }
            catch
            {
                encode = code;
            }
            return encode;
        }
        /// <summary>
        /// Base64解码
        /// </summary>
        public static string DecodeBase64(string code_type, string code)
        {
            string decode = "";
            try
            {
                byte[] bytes = Convert.FromBase64String(code);
                decode = Encoding.GetEncoding(code_type).GetString(bytes);
            }
            catch
            {
                // Bad Base64 or an unknown encoding name hands back the input unchanged, so
                // callers cannot tell decoded text from untouched text.
                decode = code;
            }
            return decode;
        }

    }
}
