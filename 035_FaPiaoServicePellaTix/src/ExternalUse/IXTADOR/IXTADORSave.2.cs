using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Database;

namespace FaPiaoService.PellaTix.ExternalUse.IXTADOR
{
    class IXTADORSave
    {
    }
}
