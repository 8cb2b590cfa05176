using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.ExternalInterface.TaxationBureau
{
    class JSPDomain
    {
    }
}
