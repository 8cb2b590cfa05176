/*
 * Finds tax-control devices by listing present disk and USB device interfaces through SetupAPI and
 * keeping the instance IDs that begin with known prefixes. GetTaxDeviceUsb runs the disk pass
 * first, then the USB pass, so each USB match can be attached to a disk entry already in the list.
 * Each resulting TaxDeviceUsbInfo reports its kind through its type property, which reads the same
 * prefix constants. IsExistsYDSB separately checks CD-ROM drives for a driver file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;


namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    class TaxDeviceRecognition
    {        
        /// <summary>
        /// Returns the instance ID of every present device exposing the interface class guid, or an
        /// empty list if the device set cannot be opened.
        /// </summary>
        private static void GetUsbInfo(Guid guid, out List<String> infos)
        {
            infos = new List<String>();
            {
                IntPtr device_info_set = FaPiaoService.PellaTix.CommonBase.SetupApi.SetupDiGetClassDevs(ref guid, null, IntPtr.Zero, (FaPiaoService.PellaTix.CommonBase.SetupApi.DIGCF.DIGCF_PRESENT | FaPiaoService.PellaTix.CommonBase.SetupApi.DIGCF.DIGCF_DEVICEINTERFACE));

                // SetupDiGetClassDevs signals failure with INVALID_HANDLE_VALUE, which is -1.
                if (device_info_set != new IntPtr(-1))
                {
                    FaPiaoService.PellaTix.CommonBase.SetupApi.SP_DEVINFO_DATA device_info_data = FaPiaoService.PellaTix.CommonBase.SetupApi.SP_DEVINFO_DATA.Empty;

                    uint dindex = 0;
                    // The post-increment walks indexes 0, 1, 2, and so on; the loop ends when the
                    // API reports no item at the current index.
                    while (FaPiaoService.PellaTix.CommonBase.SetupApi.SetupDiEnumDeviceInfo(device_info_set, dindex++, ref device_info_data))
                    {
                        StringBuilder sb = new StringBuilder(1024);

                        // IDs that fail to fit the 1024-character buffer, or fail for any other
                        // reason, are skipped rather than stopping the walk.
                        if (FaPiaoService.PellaTix.CommonBase.SetupApi.SetupDiGetDeviceInstanceId(device_info_set, ref device_info_data, sb, sb.Capacity, IntPtr.Zero))
                        {
                            infos.Add(sb.ToString());
                        }
                    }
                    // Frees the device set; only reached when it was opened.
                    FaPiaoService.PellaTix.CommonBase.SetupApi.SetupDiDestroyDeviceInfoList(device_info_set);
                }
            }
        }

        /// <summary>
        /// Builds one entry per matched storage interface, then joins USB interfaces to those
        /// entries or adds them as USB-only entries.
        /// </summary>
        public static void GetTaxDeviceUsb(out List<TaxDeviceUsbInfo> infos)
        {
            infos = new List<TaxDeviceUsbInfo>();

            {
                List<String> diskInfo;
                GetUsbInfo(FaPiaoService.PellaTix.CommonBase.SetupApi.GUID_DEVINTERFACE_DISK, out diskInfo);
                foreach (String info in diskInfo)
                {
                    // Instance IDs carry a serial suffix after the prefix, so matching uses
                    // StartsWith rather than equality.
                    if (info.StartsWith(TaxDeviceUsbInfo.USBDISK_JSP)
                        || info.StartsWith(TaxDeviceUsbInfo.USBDISK_SWUKEY)
                        || info.StartsWith(TaxDeviceUsbInfo.USBDISK_SKP)
                        )
                    {
                        infos.Add(
                            new TaxDeviceUsbInfo()
                            {
                                UsbDiskInfo = info
                            }
                        );
                    }
                }
            }
            {
                List<String> usbInfo;
                GetUsbInfo(FaPiaoService.PellaTix.CommonBase.SetupApi.GUID_DEVINTERFACE_USB, out usbInfo);
                foreach (String info in usbInfo)
                {
                    // Pairing takes the first entry in list order that has no USB ID yet and a
                    // matching disk prefix; it does not check that both IDs belong to one physical
                    // device. Example: two SWUKEY disks and one SWUKEY USB ID give a paired first
                    // entry and a disk-only second.
                    if (info.StartsWith(TaxDeviceUsbInfo.USBINFO_SWUKEY))
                    {
                        // USB-only entries keep UsbDiskInfo as "", so StartsWith is false and they
                        // are never chosen here.
                        TaxDeviceUsbInfo item = infos.Where(o => string.IsNullOrWhiteSpace(o.UsbInfo) && o.UsbDiskInfo.StartsWith(TaxDeviceUsbInfo.USBDISK_SWUKEY)).FirstOrDefault();
                        if (item != null)
                        {
                            item.UsbInfo = info;
                        }
                        else
                        {
                            infos.Add(
                                new TaxDeviceUsbInfo()
                                {
                                    UsbInfo = info
                                }
                            );
                        }
                    }
                    else if (info.StartsWith(TaxDeviceUsbInfo.USBINFO_Alritec))
                    {
                        // This USB ID can pair with either a JSP disk or a SWUKEY disk; a free JSP disk comes first.
                        TaxDeviceUsbInfo item = infos.Where(o => string.IsNullOrWhiteSpace(o.UsbInfo) && (o.UsbDiskInfo.StartsWith(TaxDeviceUsbInfo.USBDISK_JSP) || o.UsbDiskInfo.StartsWith(TaxDeviceUsbInfo.USBDISK_SWUKEY))).OrderBy(o => o.UsbDiskInfo.StartsWith(TaxDeviceUsbInfo.USBDISK_JSP) ? 0 : 1).FirstOrDefault();
                        if (item != null)
                        {
                            item.UsbInfo = info;
                        }
                        else
                        {
                            infos.Add(
                                new TaxDeviceUsbInfo()
                                {
                                    UsbInfo = info
                                }
                            );
                        }
                    }
                    else if (info.StartsWith(TaxDeviceUsbInfo.USBINFO_SKP))
                    {
                        TaxDeviceUsbInfo item = infos.Where(o => string.IsNullOrWhiteSpace(o.UsbInfo) && o.UsbDiskInfo.StartsWith(TaxDeviceUsbInfo.USBDISK_SKP)).FirstOrDefault();
                        if (item != null)
                        {
                            item.UsbInfo = info;
                        }
                        else
                        {
                            infos.Add(
                                new TaxDeviceUsbInfo()
                                {
                                    UsbInfo = info
                                }
                            );
                        }
                    }
                    else if(TaxDeviceUsbInfo.USBINFO_UKEY.Exists(o=>info.StartsWith(o)))
                    {
                        infos.Add(
                                new TaxDeviceUsbInfo()
                                {
                                    UsbInfo = info
                                }
                            );
                    }
                }
            }
        }
        /// <summary>
        /// True when any CD-ROM drive has AlritecJsbDll.dll at its root; Name holds the root, for
        /// example "E:\", so the path becomes "E:\AlritecJsbDll.dll".
        /// </summary>
        public static bool IsExistsYDSB()
        {
            List<System.IO.DriveInfo> info;
            info = System.IO.DriveInfo.GetDrives()
                    .Where(o => (
                                    (o.DriveType == System.IO.DriveType.CDRom)
                                    && (System.IO.File.Exists(System.IO.Path.Combine(o.Name, "AlritecJsbDll.dll")))
                                )).ToList();
            return info.Count > 0;
        }
    }
    /// <summary>
    /// Holds one device's storage-interface and USB instance IDs; either may be "" when no match
    /// was found.
    /// </summary>
    public class TaxDeviceUsbInfo
    {
        public const String USBINFO_SKP = "USB\\VID_1432&PID_07DC";
        public const String USBINFO_Alritec = "USB\\VID_101D&PID_0003";
        public const String USBINFO_SWUKEY = "USB\\VID_101D&PID_0005";
        /// <summary>
        /// A static, mutable list shared by the type property and the USB pass.
        /// </summary>
        public static List<String> USBINFO_UKEY = new List<string>(new string[] 
        { 
            "USB\\VID_1EA8&PID_C00D",
            "USB\\VID_1EA8&PID_D007",
            "USB\\VID_14D6&PID_3002",
            "USB\\VID_5448&PID_0004",      
        });

        public const String USBDISK_JSP = "USBSTOR\\DISK&VEN_ALRITEC&PROD_JSP_SHUIKONG";
        public const String USBDISK_SWUKEY = "USBSTOR\\DISK&VEN_CHINATAX&PROD_SWUKEY";
        public const String USBDISK_SKP = "USBSTOR\\DISK&VEN_NISEC&PROD_TCG-01";


        /// <summary>
        /// The disk ID decides first and the USB ID is read only if it matches nothing. Example: a
        /// JSP disk paired with the Alritec USB ID gives JSP, and the Alritec USB ID alone also gives
        /// JSP.
        /// </summary>
        public DeviceType type
        {
            get
            {                
                if (!string.IsNullOrWhiteSpace(UsbDiskInfo))
                {
                    if (UsbDiskInfo.StartsWith(USBDISK_JSP)) { return DeviceType.JSP; }
                    if (UsbDiskInfo.StartsWith(USBDISK_SWUKEY)) { return DeviceType.SWUKEY; }
                    if (UsbDiskInfo.StartsWith(USBDISK_SKP)) { return DeviceType.SKP; }
                }
                if (!string.IsNullOrWhiteSpace(UsbInfo))
                {
                    if (UsbInfo.StartsWith(USBINFO_SWUKEY)) { return DeviceType.SWUKEY; }
                    if (UsbInfo.StartsWith(USBINFO_SKP)) { return DeviceType.SKP; }
                    if (USBINFO_UKEY.Exists(o=>UsbInfo.StartsWith(o))) { return DeviceType.UKEY; }
                    // Checked last, after the other USB prefixes have failed to match.
                    if (UsbInfo.StartsWith(USBINFO_Alritec)) { return DeviceType.JSP; }
                }                
                return DeviceType.UNKNOW;
            }
        }

        /// <summary>
        /// Both fields start as "", which lets the pairing lambdas call StartsWith on entries that
        /// have only one ID.
        /// </summary>
        public String UsbInfo = "";
        public String UsbDiskInfo = "";
    }
}
