/*
 * Declares IXTADORBase, an internal class with no members, in the IXTADOR namespace.
 */
namespace FaPiaoService.PellaTix.ExternalUse.IXTADOR
{
    class IXTADORBase
    {
    }
}
