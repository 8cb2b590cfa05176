using FaPiaoService.PellaTix.Common;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.FPC;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.InternalInterface
{
    enum TaxDeviceInserted
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unkown = 0,
        /// <summary>
        /// 已插入
        /// </summary>
        Inserted = 1,
        /// <summary>
        /// 未插入
        /// </summary>
        NotInserted = 2
    }
}
