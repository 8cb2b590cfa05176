using System;

namespace LANVIREX.Common
{
    class UrlEncode
    {
        /// <summary>
        /// C#进行type=application/x-www-form-urlencoded格式urlEncode编码
        /// </summary>
        public static string urlEncode(string param)
        {
            try
            {
                return System.Web.HttpUtility.UrlEncode(param, System.Text.Encoding.UTF8);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// C#进行type=application/x-www-form-urlencoded格式urlDecode解码
        /// </summary>
        public static string urlDecode(string param)
        {
            try
            {
                return System.Web.HttpUtility.UrlDecode(param, System.Text.Encoding.UTF8);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
