using FaPiaoService.PellaTix.ExternalUse.InnerModel;

namespace FaPiaoService.PellaTix.ExternalUse.ZF
{
    class ZFBase
    {
        public ZFBase()
        {
        }
    }
}
