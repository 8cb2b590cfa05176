/*
 * The USB devices present, listed through the SetupAPI (the device interface class of USB devices);
 * EquipInfo tells the tax device kinds from their PNP device ids.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace GetDeviceMsg.Windows
{
    public class PORTS
    {
        public class PnPEntityInfo
        {
            public string PNPDeviceID;
        }

        public static class USB
        {
            [StructLayout(LayoutKind.Sequential)]
            private struct SP_DEVINFO_DATA
            {
                public int cbSize;
                public Guid ClassGuid;
                public int DevInst;
                public IntPtr Reserved;
            }

            [DllImport("setupapi.dll", CharSet = CharSet.Ansi)]
            private static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid, string Enumerator, IntPtr hwndParent, int Flags);

            [DllImport("setupapi.dll")]
            private static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, int MemberIndex, ref SP_DEVINFO_DATA DeviceInfoData);

            [DllImport("setupapi.dll", CharSet = CharSet.Ansi)]
            private static extern bool SetupDiGetDeviceInstanceId(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, StringBuilder DeviceInstanceId, int DeviceInstanceIdSize, out int RequiredSize);

            [DllImport("setupapi.dll")]
            private static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

            private static Guid GUID_DEVINTERFACE_USB_DEVICE = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");
            private const int DIGCF_PRESENT = 0x02, DIGCF_DEVICEINTERFACE = 0x10;

            public static PnPEntityInfo[] AllUsbDevices
            {
                get
                {
                    List<PnPEntityInfo> list = new List<PnPEntityInfo>();
                    IntPtr set = SetupDiGetClassDevs(ref GUID_DEVINTERFACE_USB_DEVICE, null, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);
                    if (set == IntPtr.Zero || set == new IntPtr(-1)) return list.ToArray();
                    try
                    {
                        SP_DEVINFO_DATA data = new SP_DEVINFO_DATA();
                        data.cbSize = Marshal.SizeOf(data);
                        for (int i = 0; SetupDiEnumDeviceInfo(set, i, ref data); i++)
                        {
                            StringBuilder id = new StringBuilder(512);
                            int size;
                            if (SetupDiGetDeviceInstanceId(set, ref data, id, id.Capacity, out size))
                                list.Add(new PnPEntityInfo { PNPDeviceID = id.ToString() });
                        }
                    }
                    finally
                    {
                        SetupDiDestroyDeviceInfoList(set);
                    }
                    return list.ToArray();
                }
            }
        }
    }
}
