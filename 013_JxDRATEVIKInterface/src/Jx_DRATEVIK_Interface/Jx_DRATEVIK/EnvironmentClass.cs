/*
 * Makes sure the local tax client service and several certificate and driver components are
 * present, restarting or installing them as needed. CheckTaxCloud picks a default install path
 * from the processor address width and prefers the path of a running MainExecuteS process. It then
 * uses VersionComparison to choose between RebootTaxCloud2 and DownLoadAndInstallTaxCloud. The
 * chosen path is kept in the static TaxCloudPath, which RebootTaxCloud2 reads, so CheckTaxCloud
 * has to run first. The static isdownloading flag is set when a background download-and-install
 * starts and cleared when it ends, and calls made in between return false. CheckEquipmentDriver
 * checks registry keys and processes, then launches bundled silent installers through ShellExecute
 * for whatever is missing.
 */
using Common;
using Microsoft.Win32;
using Newtonsoft.Json;
using Saas_H5_Interface.Comm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Threading;
using System.Runtime.InteropServices;

namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK
{
    class EnvironmentClass
    {
        /// <summary>
        /// These are process names without ".exe". RebootTaxCloud2 also swaps the S name for the M
        /// name inside the path.
        /// </summary>
        private static string TaxCloud_S = "MainExecuteS";
        private static string TaxCloud_M = "MainExecuteM";
        /// <summary>
        /// The "64" path points into Program Files (x86), where 32-bit programs are installed on
        /// 64-bit Windows. On 32-bit Windows the same program lives under Program Files.
        /// </summary>
        private static string TaxCloudPath64 = @"C:\Program Files (x86)\Alritec\TaxCloud\MainExecuteS.exe";
        private static string TaxCloudPath32 = @"C:\Program Files\Alritec\TaxCloud\MainExecuteS.exe";
        /// <summary>
        /// Set by CheckTaxCloud and read by RebootTaxCloud2. It stays empty until CheckTaxCloud has
        /// run.
        /// </summary>
        private static string TaxCloudPath = "";
        /// <summary>
        /// True while the worker thread of DownLoadAndInstallTaxCloud is running. The worker resets
        /// it at its end, whether or not the install worked.
        /// </summary>
        public static bool isdownloading = false;
        /// <summary>
        /// 调用ShellExcute函数
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="lpOperation"></param>
        /// <param name="lpFile"></param>
        /// <param name="lpParameters"></param>
        /// <param name="lpDirectory"></param>
        /// <param name="nShowCmd"></param>
        /// <returns></returns>
        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        /// <summary>
        /// 检查是否装有税控服务
        /// </summary>
        public static void CheckTaxCloud()
        {
            // Distinguish64or32System returns an empty string on failure, which falls into the
            // else branch and selects the 32-bit path.
            if (Distinguish64or32System() == "64")
                TaxCloudPath = TaxCloudPath64;
            else
                TaxCloudPath = TaxCloudPath32;

            //获取已经打开的服务进城
            Process[] p_s = Process.GetProcessesByName(TaxCloud_S);
            Process[] p_m = Process.GetProcessesByName(TaxCloud_M);
            // 2.其次利用路径：C: \ Program Files(x86)\Alritec\TaxCloud\MainExecuteS.exe 判断 是否安装了税务接口服务
            if (p_s.Length > 0)
            {
                // The running process's own executable path overrides the default, so an install
                // in another folder is still found and restarted in place.
                TaxCloudPath = p_s[0].MainModule.FileName;
                // True means the local file is at least as new as the online release, so only a
                // restart is needed. False, which also covers any failure to compare, leads to a
                // fresh download and install.
                if (VersionComparison(TaxCloudPath))
                {
                    RebootTaxCloud2();
                }
                else
                {
                    DownLoadAndInstallTaxCloud();
                }
            }
            else
            {
                // The && checks File.Exists first, so VersionComparison is never called for a
                // missing file. Either a missing file or an older version leads to installing.
                if (File.Exists(TaxCloudPath)&& VersionComparison(TaxCloudPath))
                {
                    RebootTaxCloud2();
                }
                else
                {
                    DownLoadAndInstallTaxCloud();
                }
            }
        }

        /// <summary>
        /// 重启服务（新方式，免CMD）
        /// </summary>
        public static void RebootTaxCloud2()
        {
            try
            {
                // Every listed client process is killed, not only the one that was found, before
                // anything is started again.
                List<string> taxclient = new List<string>();
                taxclient.Add("MainExecuteM");
                taxclient.Add("MainExecuteS");
                taxclient.Add("MainExecuteX");
                taxclient.Add("MainExecuteT");
                foreach (string temp in taxclient)
                {
                    ProcHelper.Kill(temp);
                }
                // This short pause between killing and starting gives the killed processes time to
                // exit.
                Thread.Sleep(200);
                // Example: C:\X\MainExecuteS.exe becomes C:\X\MainExecuteM.exe, so the M program
                // is started from the folder where S was found.
                string fullpath = TaxCloudPath.Replace(TaxCloud_S, TaxCloud_M);
                //启动MainExecuteM
                ProcHelper.StartProcess(fullpath, "");
                LogHelper.WriteLine("云税票管家重启成功");
            }
            catch (Exception e)
            {
                // Failures are only logged, and the caller gets no sign that the restart failed.
                LogHelper.WriteLine("重启云税票管家失败：" + e.ToString());
            }

        }

        /// <summary>
        /// 判断当前系统是32位还是64位
        /// </summary>
        /// <returns></returns>
        public static string Distinguish64or32System()
        {
            try
            {
                var addressWidth = string.Empty;
                var connectionOptions = new ConnectionOptions();
                var managementScope = new ManagementScope("\\\\localhost", connectionOptions);
                // AddressWidth is the address width the running operating system uses, normally
                // "32" or "64", which is why callers compare the result with "64".
                var objectQuery = new ObjectQuery("select AddressWidth from Win32_Processor");
                var managementObjectSearcher = new ManagementObjectSearcher(managementScope, objectQuery);
                var managementObjectCollection = managementObjectSearcher.Get();
                foreach (ManagementObject managementObject in managementObjectCollection)
                {
                    // If there are several processor entries, the last one read wins. No rows at
                    // all leaves the empty string.
                    addressWidth = managementObject["AddressWidth"].ToString();
                }
                return addressWidth;
            }
            catch (Exception ex)
            {
                // On failure the error goes to the console and an empty string is returned, which
                // CheckTaxCloud treats as not 64-bit.
                Console.WriteLine(ex.ToString());
                return string.Empty;
            }
        }


        /// <summary>
        /// Shape of the JSON returned by the update-check service. VersionComparison and
        /// DownLoadAndInstallTaxCloud read only DownloadAddress, which arrives Base64-encoded.
        /// </summary>
        public class TaxClientServiceBack
        {
            /// <summary>
            /// 最新版本
            /// </summary>
            public string LastestVersion { get; set; }
            /// <summary>
            /// 发布日期
            /// </summary>
            public string PublishDate { get; set; }
            /// <summary>
            /// 说明
            /// </summary>
            public string Description { get; set; }
            public string Alias { get; set; }
            /// <summary>
            /// 文件大小
            /// </summary>
            public string Size { get; set; }
            public string Silent { get; set; }
            /// <summary>
            /// 下载链接
            /// </summary>
            public string DownloadAddress { get; set; }
            /// <summary>
            /// md5
            /// </summary>
            public string Md5 { get; set; }

        }
        /// <summary>
        /// 版本比较
        /// </summary>
        /// <returns>true:本地版本更高（保持当前版本）false 在线版本高（更新到新版）</returns>
        public static bool VersionComparison(string fullpath)
        {
            try
            {
                //比较版本
                FileVersionInfo version = FileVersionInfo.GetVersionInfo(fullpath);
                string urlVersion = version.FileVersion;
                // Parsing throws if the file has no usable version string, and the catch then
                // returns false.
                Version fileVersion = new Version(urlVersion);

                //获取40模块版本
                string url = "https://tax.quanovan.cn/clientservice/client/update/check";
                // The service is called on every comparison, so without network access the call
                // throws and the method returns false.
                string temp = HttpTlsHelper.Get(url);
                TaxClientServiceBack tcsback = JsonConvert.DeserializeObject<TaxClientServiceBack>(temp);
                //DownloadAddress base64解密
                string DownloadAddress = tcsback.DownloadAddress;
                string urlfilename = Base64.DecodeBase64(Encoding.UTF8, DownloadAddress);

                // The file name is everything after the last slash of the decoded address.
                int indexstr = urlfilename.LastIndexOf("/") + 1;
                string filename = urlfilename.Substring(indexstr, urlfilename.Length - indexstr);
                string regExp = "\\d{1,}.\\d{1,}.\\d{1,}.\\d{1,}";
                Match match = Regex.Match(filename, regExp);
                Version urlFileVersion = new Version(match.Value);
                if (fileVersion >= urlFileVersion)
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// 下载最新版，并安装
        /// </summary>
        public static bool DownLoadAndInstallTaxCloud()
        {
            // A call made while the flag is set returns false at once and starts no second
            // download.
            if (!isdownloading)
            {
                bool result = false;
                isdownloading = true;
                // The download and install run on a separate thread, so the caller is not blocked
                // by them.
                Thread th = new Thread(() =>   
                {
                    try
                    {
                        string url = "https://tax.quanovan.cn/clientservice/client/update/check";
                        string temp = HttpTlsHelper.Get(url);
                        TaxClientServiceBack tcsback = JsonConvert.DeserializeObject<TaxClientServiceBack>(temp);
                        //DownloadAddress base64解密
                        string DownloadAddress = tcsback.DownloadAddress;
                        string urlfilename = Base64.DecodeBase64(Encoding.UTF8, DownloadAddress);

                        int indexstr = urlfilename.LastIndexOf("/") + 1;
                        string filename = urlfilename.Substring(indexstr, urlfilename.Length - indexstr);
                        string regExp = "\\d{1,}.\\d{1,}.\\d{1,}.\\d{1,}";
                        Match match = Regex.Match(filename, regExp);
                        string downedfilename = "";
                        string newpath = "";
                        // The version text from the file name goes in, and downedfilename comes
                        // back as the name under PublicVar.AppHJJC that is later run and deleted.
                        HttpTlsHelper.UrlFileName(match.Value, out downedfilename, out newpath);
                        HttpTlsHelper.LoadFile(urlfilename, PublicVar.AppHJJC);
                        string urlnewpath = PublicVar.AppHJJC + downedfilename;
                        //执行下载文件
                        ProcHelper.RunSync(PublicVar.AppHJJC + downedfilename, "");
                        // Waits up to five seconds, checking once a second for a MainExecuteS
                        // process. Finding one sets result to true.
                        for (int i = 0; i < 5; i++)
                        {
                            System.Threading.Thread.Sleep(1000);
                            if (ProcHelper.AppExists(TaxCloud_S))
                            {
                                result = true;
                                break;
                            }
                        }
                        // The downloaded installer is deleted whether or not the service came up.
                        if (File.Exists(urlnewpath))
                        {
                            File.Delete(urlnewpath);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLine("下载安装云税票管家失败：" + ex.ToString());
                    }
                    // The flag is cleared after the try/catch, so a failed attempt does not block
                    // later ones.
                    isdownloading = false;
                });
                th.Start();
                // This returns right after starting the thread without waiting for it. The worker
                // sets result to true only after the download, the install and at least one second
                // of polling.
                return result;
            }
            return false;
        }

        /// <summary>
        /// 检查发票扫描驱动
        /// </summary>
        public static void CheckEquipmentDriver()
        {
            //先检查esc_nt3key_win32证书 -调用AisinoCSP2.0.exe(要传参/S)，提升安装过程的静默度

            if (!CheckJspInstalled())
            {
                // ShellExecute starts the installer and returns without waiting, so up to three
                // installers may run at once. Its return value is not checked.
                EnvironmentClass.ShellExecute(IntPtr.Zero, "open", PublicVar.AppHJJC + "AlritecCSP2.0.exe", @" /S", "", ShowCommands.SW_SHOWNORMAL);
            }

            //检查瑞电通真伪查验卡驱动
            if (!CheckSkpInstalled())
            {
                EnvironmentClass.ShellExecute(IntPtr.Zero, "open", PublicVar.AppHJJC + "03.SkpQd.v1.0.8.7.exe", @" /S", "", ShowCommands.SW_SHOWNORMAL);
            }

            //检查金税盘、各省专票查验控件（用这个EXE：02.base_driver.exe）
            if (!CheckSWZSInstalled())
            {
                // This installer takes different silent switches from the other two.
                EnvironmentClass.ShellExecute(IntPtr.Zero, "open", PublicVar.AppHJJC + "02.base_driver.exe", @" /verysilent /suppressmsgboxes /norestart", "", ShowCommands.SW_SHOWNORMAL);
            }
        }

        /// <summary>
        /// 检查是否安装了金税盘通用认证控件标准版V2.0、金税盘通用认证控件标准版V2.0、各省专票验证工具
        /// </summary>
        public static Boolean CheckJspInstalled()
        {
            string regpath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\szzskey.exe";
            bool regHaveInstall = RegEdit.KeyExist(Registry.LocalMachine, regpath);
            bool sererHaveInstall = ProcHelper.AppExists("ServiceIoApi");
            bool hwinstall = ProcHelper.AppExists("wtautoreg");
            bool dzinstall = ProcHelper.AppExists("usautoreg");
            // Any one of four signs counts as installed: the App Paths registry key, or one of
            // three running processes.
            if (regHaveInstall || sererHaveInstall || hwinstall || dzinstall)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查证书驱动是否存在：瑞电通检测
        /// </summary>
        /// <returns></returns>
        public static Boolean CheckSkpInstalled()
        {
            string dogPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\NISEC_Tool.exe";
            // Only the App Paths registry key is checked. A running process does not count.
            bool dogHaveInstall = RegEdit.KeyExist(Registry.LocalMachine, dogPath);
            if (dogHaveInstall)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 松韦证书控件判断
        /// </summary>
        /// <returns></returns>
        public static Boolean CheckSWZSInstalled()
        {
            // If this service registration key exists, the component counts as installed.
            string regpath = @"SYSTEM\CurrentControlSet\Services\CHINATAX_CRYPT";
            bool regHaveInstall = RegEdit.KeyExist(Registry.LocalMachine, regpath);
            return regHaveInstall;
        }

        /// <summary>
        /// 窗口显示方式
        /// </summary>
        public enum ShowCommands : int
        {
            /// <summary>
            /// Values passed as nShowCmd to ShellExecute, matching the Win32 SW_ constants. Some
            /// names share a value, such as SW_NORMAL and SW_SHOWNORMAL (1) or SW_MAX and
            /// SW_FORCEMINIMIZE (11).
            /// </summary>
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11,
        }

    }
}
