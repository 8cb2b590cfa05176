using System.IO;
using System.Text;

namespace System.Security.Cryptography
{
    public static class MD5Extension
    {
        public static string ComputeHashHex(this MD5 md5, byte[] buffer)
        {
            return ToHex(md5.ComputeHash(buffer));
        }

        public static string ComputeHashHex(this MD5 md5, Stream inputStream)
        {
            return ToHex(md5.ComputeHash(inputStream));
        }

        private static string ToHex(byte[] hash)
        {
            var sb = new StringBuilder();
            foreach (var b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
