using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.ExternalUse.Saas
{
    class SaasSave
    {
    }
}
