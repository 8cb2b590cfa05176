using System.Text;

namespace System.Runtime.InteropServices
{
    public static class MarshalExtension
    {
        /// <summary>
        /// dll返回的以0结尾的UTF-8字符串
        /// </summary>
        public static string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero) return "";
            int len = 0;
            while (Marshal.ReadByte(ptr, len) != 0) len++;
            byte[] bytes = new byte[len];
            Marshal.Copy(ptr, bytes, 0, len);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
