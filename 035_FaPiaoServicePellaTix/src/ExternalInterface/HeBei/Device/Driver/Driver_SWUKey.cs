/*
 * Detects the SWUKey driver by its uninstall registry entry and otherwise installs it silently
 * through the base download_install.
 */
using System;
using Microsoft.Win32;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Driver
{
    internal class Driver_SWUKey:Driver_Device
    {
        private static string url = "https://inv-veri.chinatax.gov.cn/download/zhfwpt/swukeyinstaller-V1.0.0.4.zip";
        private static string path = AppDomain.CurrentDomain.BaseDirectory + "temp\\swukeyinstaller-V1.0.0.4.exe";
        private static readonly object _lock = new Object();

        public override bool CheckDriverExists()
        {
            // The explicit WOW6432Node path reads the 32-bit uninstall view of HKLM on 64-bit
            // Windows, so an entry written only to the 64-bit view is not found.
            string subKey = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SWUKey_SafeToolkit";
            return RegEditHelper.KeyExist(Registry.LocalMachine, subKey);
        }

        public override bool SetupDriverSilent()
        {
            return download_install(path, url);
        }
    }
}
