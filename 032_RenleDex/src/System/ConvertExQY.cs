/*
 * Converts byte arrays to uppercase hex text with no separators, and converts hex text back to
 * bytes; the two static methods undo each other for even-length hex.
 */
using System;

namespace System
{
    class ConvertExQY
    {
        public static string BytesToHexQY(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", "");
        }

        public static byte[] HexToBytesQY(string hex)
        {
            // An odd length would leave half a byte, so it is rejected before any parsing.
            if (hex.Length % 2 != 0)
            {
                throw new ArgumentException("参数长度不正确");
            }
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                // Pair i is characters 2i and 2i+1, so "0aFF" yields 0x0A, 0xFF.
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return data;
        }

    }
}
