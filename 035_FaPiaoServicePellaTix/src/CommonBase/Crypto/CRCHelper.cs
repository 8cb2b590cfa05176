/*
 * Computes the reflected CRC-32 of a string's ASCII bytes using a 256-entry lookup table, which
 * GetCRC32Str rebuilds into the static Crc32Table on every call before using it.
 */
using System.Text;

namespace FaPiaoService.PellaTix.CommonBase.Crypto
{
    class CRCHelper
    {
        protected static ulong[] Crc32Table;

        public static void GetCRC32Table()
        {
            ulong[] table = new ulong[256];

            int i, j;
            ulong cs;
            for (i = 0; i < 256; i++)
            {
                cs = (ulong)i;
                for (j = 8; j > 0; j--)
                {
                    if ((cs & 1) == 1)
                        cs = (uint)((cs >> 1) ^ 0xEDB88320);
                    else
                        cs = cs >> 1;
                }
                table[i] = cs;
            }
            Crc32Table = table;
        }

        public static ulong GetCRC32Str(string sInputString)
        {
            GetCRC32Table();

            byte[] buffer = Encoding.ASCII.GetBytes(sInputString);
            ulong value = 0xFFFFFFFF;
            int len = buffer.Length;
            for (int i = 0; i < len; i++)
            {
                // Table-driven step: the low byte of the running value XOR the input byte picks
                // the entry, and the value shifts right one byte. Non-ASCII characters were
                // already turned into '?'.
                value = ((value >> 8) & 0x00FFFFFF) ^ Crc32Table[(value & 0xFF) ^ buffer[i]];
            }

            return (value ^ 0xFFFFFFFF);
        }
    }
}
