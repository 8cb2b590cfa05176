/*
 * Declares swukeyBase, an internal class with no members, in the swukey namespace.
 */
namespace FaPiaoService.PellaTix.ExternalUse.swukey
{
    class swukeyBase
    {
    }
}
