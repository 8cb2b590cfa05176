/*
 * Produces GUIDs from the Windows sequential UUID call, falling back to a random GUID, and offers
 * a string form with the byte order reversed.
 */
using System;
using System.Runtime.InteropServices;

namespace IxmeLio
{
    public static class UuidHelper
    {
        [DllImport("rpcrt4.dll", SetLastError = true)]
        private static extern int UuidCreateSequential(out Guid guid);
        public static Guid NewUuid()
        {
            Guid guid;
            // The lock plus a 1 ms sleep serialises calls and spaces them apart.
            lock (typeof(UuidHelper))
            {
                int hr = UuidCreateSequential(out guid);
                if (hr != 0)
                    guid = Guid.NewGuid();
                System.Threading.Thread.Sleep(1);
            }
            return guid;
        }
        public static string NewUuidString()
        {
            Guid guid = NewUuid();
            // Swapping byte i with byte 15 - i reverses all 16 bytes before formatting.
            byte[] temp = guid.ToByteArray();
            for (int i = 0; i < 8; i++)
            {
                byte value = temp[15 - i];
                temp[15 - i] = temp[i];
                temp[i] = value;
            }
            return new Guid(temp).ToString();
        }
    }
}
