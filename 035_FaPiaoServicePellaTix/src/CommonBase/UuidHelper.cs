/*
 * Produces sequential GUIDs from rpcrt4 UuidCreateSequential and falls back to a random Guid on a
 * nonzero status. It also offers a string form with the 16 bytes reversed.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
namespace FaPiaoService.PellaTix.CommonBase
{
    public static class UuidHelper
    {
        [DllImport("rpcrt4.dll", SetLastError = true)]
        private static extern int UuidCreateSequential(out Guid guid);

        public static Guid NewUuid()
        {
            Guid guid;
            lock (typeof(UuidHelper))
            {
                int hr = UuidCreateSequential(out guid);

                if (hr != 0)
                    guid = Guid.NewGuid();

                // Sleeping inside the lock serializes callers and spaces successive calls at least
                // a millisecond apart.
                Thread.Sleep(1);
            }

            return guid;
        }

        public static string NewUuidString()
        {
            Guid uuid = UuidHelper.NewUuid();
            Byte[] raw = uuid.ToByteArray();

            //UuidCreateSequential生成的结果字节顺序相反了,在此调整一下
            for (int i = 0; i < 8; i++)
            {
                // Swaps byte i with byte 15-i for i from 0 to 7, such as 0 with 15 and 7 with 8,
                // so the whole array ends up reversed.
                byte temp = raw[15 - i];
                raw[15 - i] = raw[i];
                raw[i] = temp;
            }

            return new Guid(raw).ToString();
        }
    }
}
