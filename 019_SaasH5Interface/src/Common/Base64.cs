using System;

namespace Common
{
    class Base64
    {
        /// <summary>
        /// Base64解码
        /// </summary>
        public static string DecodeBase64(System.Text.Encoding code_type, string code)
        {
            string decode = "";
            byte[] bytes = Convert.FromBase64String(code);
            try
            {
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
