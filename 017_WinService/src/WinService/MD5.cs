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
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                        sb.Append(b.ToString("x2"));
                    return sb.ToString();
                }
            }
        }
    }
}
