/*
 * Hands out a progress id for an invoice-information request: getfpxx asks
 * ProgressAdmin.progressAdmin.add() for a new id, passes it back through the out parameter and
 * returns true, so the caller gets the id together with a success flag.
 */
using System.Windows.Forms;
using Newtonsoft.Json;

using FaPiaoService.PellaTix.Common.BLL;
using FaPiaoService.PellaTix.Common.Model;

using FaPiaoService.WebserviceClient;
using FaPiaoService.PellaTix.StrategyFunction.OldFunction;
using FaPiaoService.PellaTix.ExternalUse;
using FaPiaoService.FPCZ;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;
using FaPiaoService.PellaTix.InternalInterface.PLFPGX;
using FaPiaoService.PellaTix.InternalInterface.Interface.FPXXCX;
using FaPiaoService.PellaTix.InternalInterface.Interface.DBCX;
using FaPiaoService.PellaTix.InternalInterface.Interface.DBWX;
using FaPiaoService.PellaTix.InternalInterface.Interface.YJTJ;
using FaPiaoService.PellaTix.InternalInterface.Interface.QYGL;
using FaPiaoService.PellaTix.InternalInterface.Interface.XTPZ;
using FaPiaoService.PellaTix.InternalInterface.Interface.QYXX;
using FaPiaoService.PellaTix.StrategyFunction;
using FaPiaoService.PellaTix.StrategyFunction.Function;
using FaPiaoService.PellaTix.StrategyFunction.Feature;
using SimpleLogger;

namespace FaPiaoService.PellaTix.InternalInterface
{
  class Main
  {
    /// <summary>
    /// The out parameter is assigned before the return, as C# requires on every path, and the
    /// result is true whenever add() returns without throwing.
    /// </summary>
    public bool getfpxx(FaPiaoService.PellaTix.StrategyFunction.Function.fpxx.getfpxx_req req, out string progressid)
    {
      progressid = ProgressAdmin.progressAdmin.add();
      return true;
    }

  }
}
