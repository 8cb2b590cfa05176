using FaPiaoService.PellaTix.Common;
using FaPiaoService.PellaTix.Common.BLL;
using FaPiaoService.PellaTix.Common.Model;
using FaPiaoService.PellaTix.StrategyFunction.OldFunction;
using System.Timers;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.StrategyFunction.AlritecFactory.Command;
using FaPiaoService.PellaTix.StrategyFunction.AlritecFactory;
using FaPiaoService.PellaTix.StrategyFunction.Operate.Perform;
using FaPiaoService.PellaTix.StrategyFunction;
using FaPiaoService.PellaTix.StrategyFunction.AlritecFactory.Convert;
using FaPiaoService.PellaTix.StrategyFunction.AlritecFactory.Convert.CommImpl.Model;
using FaPiaoService.PellaTix.StrategyFunction.Feature;
using FaPiaoService.PellaTix.StrategyFunction.Function;
using FaPiaoService.PellaTix.InternalInterface;
using FaPiaoService.PellaTix.ExternalUse;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;
using FaPiaoService.PellaTix.InternalInterface.Interface.FJGL;
using FaPiaoService.FPCZ;
using SimpleLogger;

namespace FaPiaoService.PellaTix.ExternalUse.swukey
{
  class swukeySave
  {
  }
}
