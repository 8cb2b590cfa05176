/*
 * Installs, uninstalls, starts and stops Windows services, and logs each outcome through
 * System.LogHelper under the "Service" log name. Install and uninstall run the installers in a
 * service assembly file through AssemblyInstaller, while start and stop go through
 * ServiceController. UninstallService, ServiceStart and ServiceStop first look the service up by
 * case-insensitive name and skip the work when it is not installed. UninService stops the service
 * before uninstalling it.
 */
using System.Configuration.Install;
using System.ServiceProcess;
using System.IO;

namespace main_func
{
    public class Service
    {
        //LogFileName
        private static string LogFileName = "Service";

        /// <summary>
        /// service 卸载
        /// serviceName 卸载服务名称
        /// </summary>
        public static void UninService(string serviceName, string serviceFilePath)
        {
            // The success text is kept unless an exception replaces it with its full text, so each
            // call that reaches the try logs one line.
            string str = "卸载成功";
            // This call sits outside the try, so an exception while stopping reaches the caller
            // and the uninstall is not attempted.
            ServiceStop(serviceName);
            try
            {
                using (AssemblyInstaller installer = new AssemblyInstaller())
                {
                    //指定服务文件路径
                    installer.UseNewContext = true;
                    // UseNewContext gives this run a fresh installer context, and Path names the
                    // assembly file whose installers are run.
                    installer.Path = serviceFilePath;

                    //执行卸载
                    installer.Uninstall(null);

                }
            }
            catch (System.Exception ex)
            {
                str = ex.ToString();
            }

            System.LogHelper.Log(LogFileName, str);
        }
        
        // 是否存在服务
        public static bool IsServiceExisted(string serviceName)
        {
            // 获取已安装的服务
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController sc in services)
            {
                // Both names are lowercased, so "MySvc" matches "mysvc".
                if (sc.ServiceName.ToLower() == serviceName.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        // 安装服务
        public static void InstallService(string serviceFilePath)
        {
            try
            {
                using (AssemblyInstaller assemblyInstaller = new AssemblyInstaller())
                {
                    assemblyInstaller.UseNewContext = true;
                    assemblyInstaller.Path = serviceFilePath;
                    // Install records its state in this dictionary, and Commit gets the same
                    // instance so it can finish from what Install saved.
                    System.Collections.IDictionary savedSattle = new System.Collections.Hashtable();
                    assemblyInstaller.Install(savedSattle);
                    assemblyInstaller.Commit(savedSattle);
                }
                System.LogHelper.Log(LogFileName, "服务安装成功");
            }
            catch (System.Exception ex)
            {
                // A failure while loading, installing or committing is logged with its stack trace
                // and not rethrown.
                System.LogHelper.Log(LogFileName, "安装服务失败：" + ex.ToString());            }
        }
   
        //卸载服务
        public static void UninstallService(string serviceName, string serviceFilePath)
        {
            try
            {
                // When the service is not installed, nothing runs and nothing is logged.
                if (IsServiceExisted(serviceName))
                {
                    using (AssemblyInstaller assemblyInstaller = new AssemblyInstaller())
                    {
                        assemblyInstaller.UseNewContext = true;
                        assemblyInstaller.Path = serviceFilePath;
                        System.Collections.IDictionary savedSattle = new System.Collections.Hashtable();
                        assemblyInstaller.Uninstall(savedSattle);
                        assemblyInstaller.Dispose();
                    }
                    System.LogHelper.Log(LogFileName, "卸载服务成功");
                }
            }
            catch (System.Exception ex)
            {
                System.LogHelper.Log(LogFileName, "卸载服务失败：" + ex.ToString());
            }
        }

        //启动服务
        public static void ServiceStart(string serviceName)
        {
            try
            { 
                if (IsServiceExisted(serviceName))
                {
                    using (ServiceController controller = new ServiceController(serviceName))
                    {
                        // Start is requested only from the Stopped state, and a running or pending
                        // service is left alone. The success line below is logged either way, and
                        // Start returns without waiting for the Running state.
                        if (controller.Status == ServiceControllerStatus.Stopped)
                        {
                            controller.Start();
                        }
                    }
                    System.LogHelper.Log(LogFileName, "启动服务成功");
                }
            }
            catch(System.Exception ex)
            {
                System.LogHelper.Log(LogFileName, "启动服务失败：" + ex.ToString());
            }
        }
 
        //停止服务
        public static void ServiceStop(string serviceName)
        {
            if (IsServiceExisted(serviceName))
            {
                using (ServiceController controller = new ServiceController(serviceName))
                {
                    // Stop is sent only when the service is Running, but the log line below is
                    // written whenever the service exists.
                    if (controller.Status == ServiceControllerStatus.Running)
                    {
                        controller.Stop();
                    }
                    System.LogHelper.Log(LogFileName,"停止服务"); 
                }
            }
        }

    }
}
