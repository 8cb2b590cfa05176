using System.Text;

namespace WinService
{
    partial class Funs
    {
        /// <summary>
        /// 32位小写MD5（UTF-8）
        /// </summary>
        static class MD5
        {
            public static string the32MD5(string text)
            {
                return LANVIREX.Common.MD5Helper.EncryptMD5(text, Encoding.UTF8);
            }
        }
    }
}
