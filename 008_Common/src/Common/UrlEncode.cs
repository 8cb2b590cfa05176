/*
 * Thin wrappers over HttpUtility.UrlEncode and UrlDecode with UTF-8. For example, "a b" encodes to
 * "a+b", and a non-ASCII character becomes lowercase %xx bytes. The catch blocks rethrow, so
 * exceptions reach callers.
 */
using System;
using System.Text;
using System.Web;

namespace Common
{
    class UrlEncode
    {
        /// <summary>
        /// URL编码
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string urlEncode(string param)
        {
            try
            {
                string s = HttpUtility.UrlEncode(param, Encoding.UTF8);
                return s;
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// URL解码
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string urlDecode(string param)
        {
            try
            {
                string s = HttpUtility.UrlDecode(param, Encoding.UTF8);
                return s;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
