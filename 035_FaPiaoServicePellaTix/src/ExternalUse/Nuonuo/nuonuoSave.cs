/*
 * Declares nuonuoSave, an internal class with no members, in the Nuonuo namespace.
 */
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.ExternalUse.Nuonuo
{
    partial class nuonuoSave
    {
    }

}
