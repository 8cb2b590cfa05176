/*
 * Declares nuonuoSave, an internal class with no members, in the Nuonuo namespace.
 */
using Newtonsoft.Json;
using Sybase.DataWindow;

namespace FaPiaoService.PellaTix.ExternalUse.Nuonuo
{
    class nuonuoSave
    {
    }

}
