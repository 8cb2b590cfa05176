/*
 * This machine's identity as the platform logins and the device report send it: the MAC addresses
 * of the network cards and the BIOS serial number; GetComputerInfo adds the machine's name, system
 * and processors for the user's computer record.
 */
using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS
{
    static class ComputerInfoClass
    {
        /// <summary>
        /// The MAC addresses of the cards that have one, as AA-BB-..., joined by '、'.
        /// </summary>
        public static string GetMac()
        {
            try
            {
                return string.Join("、", NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => string.Join("-", n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))))
                    .Where(m => m != ""));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Win32_BIOS SerialNumber; "" where WMI doesn't answer.
        /// </summary>
        public static string GetBIOSSerialNumber()
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BIOS"))
                {
                    foreach (ManagementObject mo in searcher.Get())
                        return Convert.ToString(mo["SerialNumber"]).Trim();
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// The computer record of user userid as JSON.
        /// </summary>
        public static string GetComputerInfo(string userid)
        {
            return JsonConvert.SerializeObject(new
            {
                userid,
                computerName = Environment.MachineName,
                userName = Environment.UserName,
                os = Environment.OSVersion.VersionString,
                is64Bit = Environment.Is64BitOperatingSystem,
                processorCount = Environment.ProcessorCount,
                mac = GetMac(),
                biosSerialNumber = GetBIOSSerialNumber()
            });
        }
    }
}
