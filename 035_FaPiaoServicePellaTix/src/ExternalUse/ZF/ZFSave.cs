/*
 * Declares ZFSave, an empty class with no members, under using directives for compression, Excel,
 * JSON and interface namespaces.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Compress;
using FaPiaoService.PellaTix.CommonBase.Excel;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK;
using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;

namespace FaPiaoService.PellaTix.ExternalUse.ZF
{
    class ZFSave
    {
    }
}
