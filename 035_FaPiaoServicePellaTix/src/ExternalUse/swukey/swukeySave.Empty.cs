using FaPiaoService.PellaTix.Common;
using FaPiaoService.PellaTix.StrategyFunction.OldFunction;
using System.Timers;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.StrategyFunction;
using FaPiaoService.PellaTix.StrategyFunction.Function;
using FaPiaoService.PellaTix.InternalInterface;
using FaPiaoService.PellaTix.ExternalUse;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;

namespace FaPiaoService.PellaTix.ExternalUse.swukey
{
  partial class swukeySave
  {
  }
}
