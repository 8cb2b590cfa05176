using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Compress;
using FaPiaoService.PellaTix.CommonBase.Excel;
using FaPiaoService.PellaTix.CommonBase.Pojo.Fwqzx;
using FaPiaoService.PellaTix.CommonBase.Pojo.Invoice;
using FaPiaoService.PellaTix.ExternalInterface.Common;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK;
using FaPiaoService.PellaTix.InternalInterface.QTPT;
using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;

namespace FaPiaoService.PellaTix.ExternalUse.ZF
{
    class ZFSave
    {
    }
}
