/*
 * Converts strings to and from Base64 under an encoding the caller chooses. When decoding fails,
 * the input comes back unchanged, so callers cannot tell decoded text from a pass-through.
 */
using System;
using System.Text;

namespace Common
{
    class Base64
    {
        public static string EncodeBase64(Encoding code_type, string code)
        {
            string encode = "";
            // This call sits outside the try, so a null input throws instead of being returned.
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
