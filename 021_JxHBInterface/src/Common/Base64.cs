/*
 * Converts text to and from Base64 using an encoding the caller chooses; either direction returns
 * the input string unchanged if the conversion throws.
 */
using System;

namespace Common
{
    /// <summary> 
    /// Base64编码与解码 
    /// </summary> 
    class Base64
    {
        /// <summary> 
        /// Base64编码 
        /// </summary> 
        /// <param name="code_type">编码类型</param> 
        /// <param name="code">编码内容</param> 
        /// <returns></returns> 
        public static string EncodeBase64(System.Text.Encoding code_type, string code)
        {
            string encode = "";
            byte[] bytes = code_type.GetBytes(code);
            try
            {
                // For example, ASCII "Hi" gives bytes 72 and 105, which encode to "SGk=".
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
        /// <param name="code_type">解码类型</param> 
        /// <param name="code">解码内容</param> 
        /// <returns></returns> 
        public static string DecodeBase64(System.Text.Encoding code_type, string code)
        {
            string decode = "";
            try
            {
                // Input that is not valid Base64, such as a length that is not a multiple of four,
                // goes to the catch, so the result may be the original text.
                byte[] bytes = Convert.FromBase64String(code);
                decode = code_type.GetString(bytes);
            }
            catch
            {
                decode = code;
            }
            return decode;
        }
    }
}
