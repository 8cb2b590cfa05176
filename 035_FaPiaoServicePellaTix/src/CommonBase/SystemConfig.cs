/*
 * Reads the Windows edition name from the Caption of the first WMI Win32_OperatingSystem row.
 */
using System.Management;

namespace FaPiaoService.PellaTix.CommonBase
{
    public class SystemConfig
    {
        public static string GetOSName()
        {
            try
            {
                using (ManagementObjectSearcher query = new ManagementObjectSearcher("root\\CIMV2", "SELECT Caption FROM Win32_OperatingSystem"))
                using (ManagementObjectCollection results = query.Get())
                foreach (ManagementObject result in results)
                {
                    return result["Caption"] as string;
                }
            }
            catch
            {
            }
            // Reached when the WMI query throws or returns no rows, so the caller still gets a
            // name.
            return "XP";
        }

        public SystemConfig()
        {
        }

    }
}
