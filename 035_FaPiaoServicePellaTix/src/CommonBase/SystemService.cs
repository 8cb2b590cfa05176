/*
 * Installs and starts a companion Windows service whose name is held in serviceName, and logs each
 * outcome through LogHelper under one log name. Service_Load is the entry point. It builds the
 * executable path from a folder prefix plus the service name, installs it with AssemblyInstaller
 * only when no installed service has that name, and then always tries to start it. Existence
 * checks compare names case-insensitively across every installed service, and they run again
 * inside start and stop. Install and start failures are logged instead of thrown, while stop lets
 * its exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Collections;
namespace FaPiaoService.PellaTix.CommonBase
{
    internal class SystemService
    {
        public static string serviceName = "FaPiaoProtectService";
        private static string LogFileName = "CommonBase";

        /// <summary>
        /// serviceFilePath:服务文件地址
        /// </summary>
        /// <param name="serviceFilePath"></param>
        public static bool Service_Load(string serviceFilePath)
        {
            // The prefix is joined without a separator, so it must end with one; for example
            // "C:\App\" gives "C:\App\FaPiaoProtectService.exe".
            string tServiceFilePath = serviceFilePath + serviceName + ".exe";
            
            //当服务不存在时
            if (!IsServiceExisted())
            {
                //当服务文件不存在时
                if (!File.Exists(tServiceFilePath))
                {
                    LogHelper.Log<SystemService>(LogFileName, "FaPiaoProtectService文件不存在，服务安装失败");
                    return false;
                }

                //安装服务
                InstallService(tServiceFilePath);
            }
            // Runs whether or not the install just attempted succeeded, because InstallService
            // swallows its errors. A true result therefore means only that the file existed or the
            // service was already registered, not that the service is running.
            ServiceStart();
            return true;

        }

        /// <summary>
        /// Stops the service first and then uninstalls with a null saved state. The final log line
        /// is either the success text or the exception text. Because ServiceStop is called before
        /// the try, an exception from it leaves this method.
        /// </summary>
        private static void UninService(string serviceFilePath)
        {
            string reStr = "卸载成功";
            ServiceStop();
            try
            {
                using (AssemblyInstaller tAssemblyInstaller = new AssemblyInstaller())
                {
                    tAssemblyInstaller.UseNewContext = true;
                    tAssemblyInstaller.Path = serviceFilePath;
                    tAssemblyInstaller.Uninstall(null);
                }
            }
            catch (Exception ex)
            {
                reStr = ex.ToString();
            }
            LogHelper.Log<SystemService>(LogFileName, reStr);

        }

        /// <summary>
        /// 判断服务是否存在
        /// </summary>
        /// <returns></returns>
        private static bool IsServiceExisted()
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController s in services)
            {
                // Lower-casing both sides makes the match case-insensitive, so
                // "faPiaoProtectService" also counts as existing.
                if (s.ServiceName.ToLower() == serviceName.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 安装服务
        /// </summary>
        /// <param name="serviceFilePath"></param>
        private static void InstallService(string serviceFilePath)
        {
            try
            {
                using (AssemblyInstaller tAssemblyInstaller = new AssemblyInstaller())
                {
                    tAssemblyInstaller.UseNewContext = true;
                    tAssemblyInstaller.Path = serviceFilePath;
                    // The one dictionary carries installer state from Install into Commit, so both
                    // calls must share it and Commit must come after Install.
                    IDictionary tIDictionary = new Hashtable();
                    tAssemblyInstaller.Install(tIDictionary);
                    tAssemblyInstaller.Commit(tIDictionary);
                }
                LogHelper.Log<SystemService>(LogFileName, "服务安装成功");
            }
            catch (Exception ex)
            {
                LogHelper.Log<SystemService>(LogFileName, "安装服务失败：" + ex.ToString());
            }
        }

        /// <summary>
        /// 卸载服务
        /// </summary>
        /// <param name="serviceFilePath"></param>
        private static void UninstallService(string serviceFilePath)
        {
            try
            {
                // Does nothing when the service is not registered, and any uninstall exception is
                // discarded without a log entry.
                if (IsServiceExisted())
                {
                    using (AssemblyInstaller tAssemblyInstaller = new AssemblyInstaller())
                    {
                        tAssemblyInstaller.UseNewContext = true;
                        tAssemblyInstaller.Path = serviceFilePath;
                        IDictionary tIDictionary = new Hashtable();
                        tAssemblyInstaller.Uninstall(tIDictionary);
                        tAssemblyInstaller.Dispose();
                    }
                    LogHelper.Log<SystemService>(LogFileName, "卸载服务成功");
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 启动服务
        /// </summary>
        private static void ServiceStart()
        {
            try
            {
                if (IsServiceExisted())
                {
                    using (ServiceController control = new ServiceController(serviceName))
                    {
                        // Only a Stopped service is started. Start does not wait for the service
                        // to come up, and the success line is logged only if the status read below
                        // is StartPending or Running; otherwise nothing is logged.
                        if (control.Status == ServiceControllerStatus.Stopped)
                        {
                            control.Start();
                        }
                        if (control.Status == ServiceControllerStatus.StartPending || control.Status == ServiceControllerStatus.Running)
                            LogHelper.Log<SystemService>(LogFileName, "启动服务成功");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log<SystemService>(LogFileName, "启动服务失败：" + ex.ToString());
            }
        }

        /// <summary>
        /// 停止服务
        /// </summary>
        public static void ServiceStop()
        {

            if (IsServiceExisted())
            {
                using (ServiceController control = new ServiceController(serviceName))
                {
                    // Only a Running service is asked to stop, but the log line is written
                    // whenever the service exists. Unlike start, exceptions here are not caught.
                    if (control.Status == ServiceControllerStatus.Running)
                    {
                        control.Stop();
                    }
                    LogHelper.Log<SystemService>(LogFileName, "停止服务");
                }
            }
        }
    }
}
