using System.Text;

namespace QuaneTia.Tool
{
    public class CRC_32
    {
        ///   <summary>    
        ///   Crc32初始化列表
        ///   </summary>    
        protected static ulong[] Crc32Table;

        /// <summary>
        /// GetCrc32Table 函数从Crc32初始化列表生成Crc32表，执行CRC初始化表必须执行一次该函数
        /// </summary>
        public static void GetCRC32Table()
        {
            ulong[] table = new ulong[256];
            ulong Crc;
            for (int i = 0; i < 256; i++)
            {
                Crc = (ulong)i;
                for (int j = 8; j > 0; j--)
                {
                    if ((Crc & 1) == 1)
                        Crc = (Crc >> 1) ^ 0xEDB88320;
                    else Crc >>= 1;
                }
                table[i] = Crc;
            }
            Crc32Table = table;
        }

        /// <summary>
        /// GetCRC32Str 函数计算字符串的CRC32校验码
        /// </summary>
        /// <param name="sInputString">需要计算的字符串</param>
        /// <returns>计算得到的32位的CRC校验码</returns>
        public static ulong GetCRC32Str(string sInputString)
        {
            GetCRC32Table();//初始化factor          
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(sInputString);
            ulong reg = 0xFFFFFFFF;
            int len = buffer.Length;
            for (int i = 0; i < len; i++)
            {
                reg = (reg >> 8) ^ Crc32Table[(reg & 0xFF) ^ buffer[i]];
            }
            return reg ^ 0xFFFFFFFF;
        }
    }
}
