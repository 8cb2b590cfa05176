using FaPiaoService.PellaTix.Common;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.Device;
using FaPiaoService.PellaTix.InternalInterface;
using Microsoft.Win32;

namespace FaPiaoService.PellaTix.Common
{
    public enum UpdataType
    {
        /// <summary>
        /// 无更新
        /// </summary>
        NoUpdate = 0,
        /// <summary>
        /// 启动前更新
        /// </summary>
        BeforeStart = 1,
        /// <summary>
        /// 启动后更新
        /// </summary>
        AfterStart = 2,
        /// <summary>
        /// 下次启动更新
        /// </summary>
        NextStart = 3
    }

    public enum DownloadType
    {
        /// <summary>
        /// 单文件
        /// </summary>
        SingleFile = 0,
        /// <summary>
        /// 安装包
        /// </summary>
        Setup = 1,
        /// <summary>
        /// 压缩包
        /// </summary>
        Zip = 2
    }
}
