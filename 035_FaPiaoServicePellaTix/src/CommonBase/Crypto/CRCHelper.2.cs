/*
 * Computes a standard reflected CRC-32 over the ASCII bytes of a string. It first builds a
 * 256-entry lookup table from polynomial 0xEDB88320, then folds each byte through that table.
 * GetCRC32Str rebuilds the shared static table on every call, so the table is always filled before
 * it is read.
 */
using System.Text;

namespace FaPiaoService.PellaTix.CommonBase.Crypto
{
    class CRCHelper
    {
        /// <summary>
        /// CRC-32,ISO-HDLC
        /// </summary>

        protected static ulong[] Crc32Table;

        public static void GetCRC32Table()
        {
            ulong[] table = new ulong[256];

            for (int n = 0; n < 256; n++)
            {
                ulong temp = (ulong)n;
                // The pre-decrement runs the body eight times, with k going from 7 down to 0, once
                // for each bit of the byte.
                for (int k = 8; --k >= 0;)
                {
                    if ((temp & 1) == 1)
                        temp = ((temp >> 1) ^ 0xEDB88320);
                    else
                        temp >>= 1;
                }
                table[n] = temp;
            }
            Crc32Table = table;
        }


        //
        // 摘要:
        //     获得字符串的CRC32校验值(用ASCII编码)
        //
        // 参数:
        //   sInputString:
        //     要计算校验值的字符串
        //
        // 返回结果:
        //     返回的校验值
        //
        public static ulong GetCRC32Str(string sInputString)
        {
            GetCRC32Table();

            // Encoding.ASCII turns any non-ASCII character into '?', so different non-ASCII
            // strings of the same length can give the same checksum.
            byte[] bDataBuffer = Encoding.ASCII.GetBytes(sInputString);
            // The register starts as 0xFFFFFFFF. Table entries and right shifts never go past 32
            // bits, so the ulong never holds more than 32 significant bits.
            ulong num = uint.MaxValue;
            int num2 = bDataBuffer.Length;
            for (int i = 0; i < num2; i++)
            {
                num = ((num >> 8) ^ Crc32Table[(num & 0xFF) ^ bDataBuffer[i]]);
            }
            // The final inversion makes an empty string give 0xFFFFFFFF ^ 0xFFFFFFFF = 0.
            return num ^ 0xFFFFFFFF;
        }
    }
}
