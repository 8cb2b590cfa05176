/*
 * Detects the JSP device driver and installs it silently when it is missing. The driver counts as
 * present if any one of five registry or process checks passes. Otherwise the base
 * download_install fetches the package into the application's temp folder.
 */
using System;
using Microsoft.Win32;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device.Driver
{
    internal class Driver_JSP : Driver_Device
    {
        private static string url = "https://inv-veri.chinatax.gov.cn/download/zhfwpt/%E9%87%91%E6%8A%A5%E7%A8%8E%E7%9B%98%E7%A8%8E%E5%8A%A1%E6%95%B0%E5%AD%97%E8%AF%81%E4%B9%A6%E9%A9%B1%E5%8A%A82.3.0.13.zip";
        /// <summary>
        /// The installer is written to a temp subfolder of the application base directory, so the
        /// location does not depend on the current working directory.
        /// </summary>
        private static string path = AppDomain.CurrentDomain.BaseDirectory + "temp\\AlritecCSP.exe";
        private static readonly object _lock = new Object();

        public override bool CheckDriverExists()
        {
            string subKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\szzskey.exe";
            bool a = RegEditHelper.KeyExist(Registry.LocalMachine, subKey);

            bool b = ProcessHelper.AppExists("ServiceIoApi");
            bool c = ProcessHelper.AppExists("wtautoreg");
            bool d = ProcessHelper.AppExists("usautoreg");

            subKey = @"SYSTEM\CurrentControlSet\Services\Alritec jsp shuikong";
            bool e = RegEditHelper.KeyExist(Registry.LocalMachine, subKey);
            // A leftover service key alone does not count: the file named by its ImagePath must
            // still exist, and a missing value makes File.Exists return false.
            if (e)
            {
                string imagePath = RegEditHelper.ReadValue(Registry.LocalMachine, subKey, "ImagePath");
                e = System.IO.File.Exists(imagePath);
            }
            return a || b || c || d || e;
        }

        public override bool SetupDriverSilent()
        {
            return download_install(path, url);
        }
    }
}
