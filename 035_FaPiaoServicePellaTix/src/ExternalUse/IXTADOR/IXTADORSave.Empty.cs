using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.ExternalUse.IXTADOR
{
    partial class IXTADORSave
    {
    }
}
