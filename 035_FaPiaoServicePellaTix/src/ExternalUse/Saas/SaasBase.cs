/*
 * Declares SaasBase, an internal class with no members, in the Saas namespace.
 */
namespace FaPiaoService.PellaTix.ExternalUse.Saas
{
    class SaasBase
    {
    }
}
