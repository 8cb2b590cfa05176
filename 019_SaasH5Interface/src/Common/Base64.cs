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
