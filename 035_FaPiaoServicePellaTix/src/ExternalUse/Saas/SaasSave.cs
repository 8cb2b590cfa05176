using Newtonsoft.Json;
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.ExternalUse.Saas
{
    partial class SaasSave
    {
    }

}
