/*
 * Declares an internal class that holds no state and whose constructor does nothing.
 */
using InterfaceModel;

namespace FaPiaoService.PellaTix.ExternalUse.ZF
{
    class ZFBase
    {
        public ZFBase()
        {
        }
    }
}
