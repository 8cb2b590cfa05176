/*
 * Every method returns false regardless of system state, so callers see the driver as neither
 * installed nor present, and setup and download as failed.
 */
using System.ServiceProcess;

namespace FaPiaoService.PellaTix.ExternalInterface.BeiJing
{
    class AlritecPrinter
    {

        /// <summary>
        /// 检查85%驱动是否安装
        /// </summary>
        /// <returns></returns>
        public static bool IsSetup()
        {
            return false;
        }

        /// <summary>
        /// 检查85%驱动是否存在
        /// </summary>
        /// <returns></returns>
        public static bool IsDownload()
        {
            return false;
        }

        public static bool Setup()
        {
            return false;
        }

        public static bool Download()
        {
            return false;
        }
    }
}
