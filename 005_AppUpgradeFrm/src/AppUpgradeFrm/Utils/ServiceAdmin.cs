using System;
using System.ServiceProcess;
using main_func;

namespace AppUpgradeFrm.Utils
{
    /// <summary>
    /// SoldeRioService 服务管理，以 main_func.Service 为体
    /// </summary>
    public class ServiceAdmin
    {
        public static string ServiceName = "SoldeRioService";

        /// <summary>
        /// 安装（未装时）并启动 path 下的 SoldeRioService.exe
        /// </summary>
        public static void Service_Load(string path)
        {
            try
            {
                if (!Service.IsServiceExisted(ServiceName))
                    Service.InstallService(path + ServiceName + ".exe");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
            }
            Service.ServiceStart(ServiceName);
        }

        public static bool ServiceIsRunning()
        {
            try
            {
                if (!Service.IsServiceExisted(ServiceName))
                    return false;
                using (ServiceController controller = new ServiceController(ServiceName))
                    return controller.Status == ServiceControllerStatus.Running;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void ServiceStop()
        {
            Service.ServiceStop(ServiceName);
        }

        public static void UninstallService(string path)
        {
            Service.UninstallService(ServiceName, path + ServiceName + ".exe");
        }
    }
}
