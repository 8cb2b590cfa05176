/*
 * Response models built on stateRtn: EnterpriseInvoices pairs a qysh with an issued summary (xx)
 * and a received summary (jx), while getprogress and FPKJ each wrap a data object. Every nested
 * object starts non-null, and every summary value is a string that starts empty.
 */
using System.Collections.Generic;
using FaPiaoService.PellaTix.StrategyFunction;
using FaPiaoService.PellaTix.StrategyFunction.Function;
using PublicInterface.InterfaceModel;
namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction
{
  public class EnterpriseInvoices : stateRtn
  {
    public string qysh = "";
    public IssuedSummary xx = new IssuedSummary();
    public ReceivedSummary jx = new ReceivedSummary();
  }
  public class IssuedSummary
  {
    public string zcsl = "";
    public string je = "";
    public string se = "";
    public string zf = "";
  }
  public class ReceivedSummary
  {
    public string yrzsl = "";
    public string je = "";
    public string se = "";
    public string wrzsl = "";
  }
  public class getprogress : stateRtn
  {
    public getprogressdata data = new getprogressdata();
  }
  public class FPKJ : stateRtn
  {
    public FPKJXX data = new FPKJXX();
  }
}
