using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.ExternalInterface.TaxationBureau
{
    partial class JSPDomain
    {
    }
}
