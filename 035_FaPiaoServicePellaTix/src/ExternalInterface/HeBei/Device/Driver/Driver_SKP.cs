/*
 * Treats the SKP driver as installed only when its App Paths registry key exists under HKLM.
 * Otherwise it installs the driver silently through the base download_install, using this class's
 * package address and temp path.
 */
using System;
using Microsoft.Win32;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Driver
{
    internal class Driver_SKP : Driver_Device
    {
        private static string url = "https://inv-veri.chinatax.gov.cn/download/zhfwpt/%E7%A8%8E%E6%8E%A7%E7%9B%98%E7%A8%8E%E5%8A%A1%E6%95%B0%E5%AD%97%E8%AF%81%E4%B9%A6%E9%A9%B1%E5%8A%A8V1.0.8.7.1.zip";
        private static string path = AppDomain.CurrentDomain.BaseDirectory + "temp\\03.SkpQd.exe";
        private static readonly object _lock = new Object();

        public override bool CheckDriverExists()
        {
            string subKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\NISEC_Tool.exe";
            return RegEditHelper.KeyExist(Registry.LocalMachine, subKey);
        }

        public override bool SetupDriverSilent()
        {
            return download_install(path, url);
        }
    }
}
