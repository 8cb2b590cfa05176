/*
 * Detects attached tax devices from Windows device instance IDs. GetUsbInfo enumerates present
 * devices for an interface GUID through SetupAPI. GetTaxDeviceUsb first keeps disk-interface IDs
 * with three known USBSTOR prefixes as entries holding only UsbDiskInfo. It then walks
 * USB-interface IDs, attaching each recognised one to the first matching unpaired disk entry or
 * adding a USB-only entry. TaxDeviceUsbInfo.type classifies each entry by prefix, looking at the
 * disk ID before the USB ID. IsExistsYDSB separately looks for a DLL on CD-ROM drives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    class TaxDeviceRecognition
    {
        #region USB设备
        /// <summary>
        /// The out list is created before anything else, so a failed SetupDiGetClassDevs (it
        /// returns -1) still leaves the caller an empty list. DIGCF_PRESENT limits the result to
        /// currently attached devices.
        /// </summary>
        private static void GetUsbInfo(Guid guid, out List<string> infos)
        {
            infos = new List<string>();
            var deviceInfoSet = CommonBase.SetupApi.SetupDiGetClassDevs(ref guid, null, IntPtr.Zero,
                CommonBase.SetupApi.DIGCF.DIGCF_PRESENT | CommonBase.SetupApi.DIGCF.DIGCF_DEVICEINTERFACE);
            if (deviceInfoSet != new IntPtr(-1))
            {
                CommonBase.SetupApi.SP_DEVINFO_DATA devinfodata = CommonBase.SetupApi.SP_DEVINFO_DATA.Empty;
                uint ii = 0;
                // Indexes 0, 1, 2, … until SetupDiEnumDeviceInfo returns false at the end of the
                // set; the device info set is released after the loop.
                while (CommonBase.SetupApi.SetupDiEnumDeviceInfo(deviceInfoSet, ii++, ref devinfodata))
                {
                    StringBuilder sb = new StringBuilder(1024);
                    // An instance ID that cannot be read into the 1024-character buffer is skipped
                    // silently.
                    if (CommonBase.SetupApi.SetupDiGetDeviceInstanceId(deviceInfoSet, ref devinfodata, sb, sb.Capacity, IntPtr.Zero))
                    {
                        infos.Add(sb.ToString());
                    }
                }
                CommonBase.SetupApi.SetupDiDestroyDeviceInfoList(deviceInfoSet);
            }
        }
        /// <summary>
        /// 获取税盘信息
        /// </summary>
        /// <param name="infos"></param>
        public static void GetTaxDeviceUsb(out List<TaxDeviceUsbInfo> infos)
        {
            infos = new List<TaxDeviceUsbInfo>();
            List<string> usb;
            //UsbDisk
            GetUsbInfo(CommonBase.SetupApi.GUID_DEVINTERFACE_DISK, out usb);
            foreach (var item in usb)
            {
                // Disk entries must be collected before the USB pass, because that pass pairs USB
                // IDs with these entries; disks with other prefixes are ignored.
                if (item.StartsWith(TaxDeviceUsbInfo.USBDISK_JSP)
                   || item.StartsWith(TaxDeviceUsbInfo.USBDISK_SWUKEY)
                    || item.StartsWith(TaxDeviceUsbInfo.USBDISK_SKP))
                {
                    infos.Add(new TaxDeviceUsbInfo() { UsbDiskInfo = item });
                }
            }
            //UsbInfo
            GetUsbInfo(CommonBase.SetupApi.GUID_DEVINTERFACE_USB, out usb);
            foreach (var item in usb)
            {
                // A SWUKEY USB ID goes to the first SWUKEY disk entry without a UsbInfo. With two
                // such disks and one USB ID, the first disk is paired and the second stays
                // disk-only. With no free disk, a USB-only entry is added.
                if (item.StartsWith(TaxDeviceUsbInfo.USBINFO_SWUKEY))
                {
                    var infoNew = infos.Where(o => string.IsNullOrWhiteSpace(o.UsbInfo) && o.UsbDiskInfo.StartsWith(TaxDeviceUsbInfo.USBDISK_SWUKEY)).FirstOrDefault();
                    if (infoNew != null)
                    {
                        infoNew.UsbInfo = item;
                    }
                    else
                    {
                        infos.Add(new TaxDeviceUsbInfo() { UsbInfo = item });
                    }
                    continue;
                }
                if (item.StartsWith(TaxDeviceUsbInfo.USBINFO_Alritec))
                {
                    // The Alritec USB ID may pair with a JSP or SWUKEY disk. OrderBy puts JSP (key
                    // 0) ahead of SWUKEY (key 1) and keeps the original order within each group,
                    // so for [SWUKEY disk, JSP disk] the JSP entry is chosen. USB-only entries
                    // have UsbDiskInfo "", so they never match.
                    var infoNew = infos.Where(o => string.IsNullOrWhiteSpace(o.UsbInfo) && (o.UsbDiskInfo.StartsWith(TaxDeviceUsbInfo.USBDISK_JSP) || o.UsbDiskInfo.StartsWith(TaxDeviceUsbInfo.USBDISK_SWUKEY))).OrderBy(o => o.UsbDiskInfo.StartsWith(TaxDeviceUsbInfo.USBDISK_JSP) ? 0 : 1).FirstOrDefault();
                    if (infoNew != null)
                    {
                        infoNew.UsbInfo = item;
                    }
                    else
                    {
                        infos.Add(new TaxDeviceUsbInfo() { UsbInfo = item });
                    }
                    continue;
                }
                if (item.StartsWith(TaxDeviceUsbInfo.USBINFO_SKP))
                {
                    var infoNew = infos.Where(o => string.IsNullOrWhiteSpace(o.UsbInfo) && o.UsbDiskInfo.StartsWith(TaxDeviceUsbInfo.USBDISK_SKP)).FirstOrDefault();
                    if (infoNew != null)
                    {
                        infoNew.UsbInfo = item;
                    }
                    else
                    {
                        infos.Add(new TaxDeviceUsbInfo() { UsbInfo = item });
                    }
                    continue;
                }
                // USB IDs in the USBINFO_UKEY list are never paired with a disk; each becomes its
                // own entry. USB IDs matching no branch are dropped.
                if (TaxDeviceUsbInfo.USBINFO_UKEY.Exists(o => item.StartsWith(o)))
                {
                    infos.Add(new TaxDeviceUsbInfo() { UsbInfo = item });
                    continue;
                }
            }
        }
        #endregion

        #region 光驱

        /// <summary>
        /// 判断是否存在【一打双报】
        /// </summary>
        /// <returns></returns>
        public static bool IsExistsYDSB()
        {
            // Path.Combine with a drive root such as "E:\\" gives the file path at the disc root.
            // File.Exists returns false rather than throwing for a drive with no disc.
            var cds = System.IO.DriveInfo.GetDrives().Where(o => o.DriveType == System.IO.DriveType.CDRom && System.IO.File.Exists(System.IO.Path.Combine(o.Name, "AlritecJsbDll.dll"))).ToList();
            return cds.Count > 0;
        }
        #endregion
    }


    #region 设备
    /// <summary>
    /// Holds one detected device: a disk instance ID, a USB instance ID, or both once paired. It
    /// also holds the ID prefixes that the detection and the type property compare against.
    /// </summary>
    public class TaxDeviceUsbInfo
    {
        public const string USBINFO_SKP = "USB\\VID_1432&PID_07DC";
        public const string USBINFO_Alritec = "USB\\VID_101D&PID_0003";
        public const string USBINFO_SWUKEY = "USB\\VID_101D&PID_0005";

        public const string USBDISK_JSP = "USBSTOR\\DISK&VEN_ALRITEC&PROD_JSP_SHUIKONG";
        public const string USBDISK_SWUKEY = "USBSTOR\\DISK&VEN_CHINATAX&PROD_SWUKEY";
        public const string USBDISK_SKP = "USBSTOR\\DISK&VEN_NISEC&PROD_TCG-01";

        /// <summary>
        /// Both IDs default to "" rather than null, so the StartsWith calls in GetTaxDeviceUsb's
        /// pairing queries work on USB-only or disk-only entries.
        /// </summary>
        public string UsbInfo = "";
        public string UsbDiskInfo = "";
        public static List<string> USBINFO_UKEY = new List<string>() { "USB\\VID_1EA8&PID_C00D", "USB\\VID_1EA8&PID_D007", "USB\\VID_14D6&PID_3002", "USB\\VID_5448&PID_0004" };

        /// <summary>
        /// The disk ID decides first: an Alritec USB ID paired with a SWUKEY disk gives SWUKEY. A
        /// USB-only entry is checked against SWUKEY, then SKP, then the UKEY list, then Alritec,
        /// which maps to JSP. An entry with neither recognised ID gives UNKNOW.
        /// </summary>
        public DeviceType type
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(UsbDiskInfo))
                {
                    if (UsbDiskInfo.StartsWith(USBDISK_JSP))
                    {
                        return DeviceType.JSP;
                    }
                    if (UsbDiskInfo.StartsWith(USBDISK_SWUKEY))
                    {
                        return DeviceType.SWUKEY;
                    }
                    if (UsbDiskInfo.StartsWith(USBDISK_SKP))
                    {
                        return DeviceType.SKP;
                    }
                }
                if (!string.IsNullOrWhiteSpace(UsbInfo))
                {
                    if (UsbInfo.StartsWith(USBINFO_SWUKEY))
                    {
                        return DeviceType.SWUKEY;
                    }
                    if (UsbInfo.StartsWith(USBINFO_SKP))
                    {
                        return DeviceType.SKP;
                    }
                    if (USBINFO_UKEY.Exists(o => UsbInfo.StartsWith(o)))
                    {
                        return DeviceType.UKEY;
                    }
                    if (UsbInfo.StartsWith(USBINFO_Alritec))
                    {
                        return DeviceType.JSP;
                    }
                }
                return DeviceType.UNKNOW;
            }
        }
    }
    #endregion
}
