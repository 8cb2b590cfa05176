/*
 * Hex text to bytes and back, for the device and HMAC helpers.
 */
namespace System
{
    static class ConvertEx
    {
        /// <summary>
        /// Upper-case hex, two digits a byte.
        /// </summary>
        public static string BytesToHex(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", "");
        }

        public static byte[] HexToBytes(string hex)
        {
            if (hex.Length % 2 != 0) throw new ArgumentException("参数长度不正确");
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++) data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return data;
        }
    }
}
