/*
 * application/x-www-form-urlencoded encoding in UTF-8 for the encrypted request parameter.
 */
namespace Common
{
    class UrlEncode
    {
        public static string urlEncode(string param)
        {
            return System.Web.HttpUtility.UrlEncode(param, System.Text.Encoding.UTF8);
        }
    }
}
