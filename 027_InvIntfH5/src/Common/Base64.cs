/*
 * Converts between text and Base64 with a caller-chosen encoding, and returns the input string
 * when the step inside the try fails.
 */
using System;
using System.Text;
using System.Security;
using System.Data;
using Newtonsoft.Json;
using PublicInterface;

namespace Common
{
    /// <summary> 
    /// BASE64加密解密
    /// </summary>  
    class Base64
    {
        /// <summary>
        /// Base64(ASCII或UTF-8编码)加密
        /// </summary>
        /// <param name="code_type">编码格式(Encoding.ASCII和Encoding.UTF8) </param>
        /// <param name="code">编码字符串</param>
        /// <returns>加密后字符串</returns>
        public static string EncodeBase64(Encoding code_type, string code)
        {
            string encode = "";
            // GetBytes runs outside the try, so an encoding failure here reaches the caller; only
            // the Base64 step falls back to the input.
            byte[] bytes = code_type.GetBytes(code);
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
        /// Base64(ASCII或UTF-8编码)解密
        /// </summary>
        /// <param name="code_type">解码格式(Encoding.ASCII和Encoding.UTF8) </param>
        /// <param name="code">解码字符串</param>
        /// <returns>解密后字符串</returns>
        public static string DecodeBase64(Encoding code_type, string code)
        {
            string decode = "";
            try
            {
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
