using FaPiaoService.PellaTix.CommonBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.ExternalUse.Saas
{
    partial class SaasSave
    {
    }
}
