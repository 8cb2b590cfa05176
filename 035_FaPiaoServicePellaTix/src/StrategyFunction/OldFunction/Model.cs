using System.Collections.Generic;
using FaPiaoService.PellaTix.StrategyFunction;
using FaPiaoService.PellaTix.StrategyFunction.Function;
using FaPiaoService.PellaTix.InternalInterface.OutApi;
namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction
{
  public class qyjxtj : stateRtn
  {
    public string qysh = "";
    public string ssq = "";
    public string updatetime = "";
    public tjxx wgx = new tjxx();
    public tjxx dkygx = new tjxx();
    public tjxx bdkygx = new tjxx();
    public string tjFlag = "";
    public string qmFlag = "";
    public string workstate = "";
    public string sqtjsj = "";
    public string tjwcsj = "";
    public string qrqmsj = "";
    public string qxFlag = "";
    public string qylx = "";
  }
  public class tjxx
  {
    public int fs = 0;
    public string je = "0.00";
    public string se = "0.00";
    public string jshj = "0.00";
  };
  public class getfpxx : stateRtn
  {
    public List<EnterpriseInvoices> qy = new List<EnterpriseInvoices>();
  }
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
  public class openAlritecC51
  {
    public string qysh = "";
    public string fjh = "";
    public string userId = "";
    public string entId = "";
    public string Equip_Pwd = "";
    public string openkey = "";
    public string hide = "0";
  }
  public class getpzxx_data
  {
    public string runmodel = "0";
    public List<getpzxx_qy> qy = new List<getpzxx_qy>();
  }
  public class getpzxx_qy
  {
    public string progress = "";
    public string qysh = "";
    public string qymc = "";
    public string userId = "";
    public string entId = "";
    public string nnacount = "";
    public string nnpwd = "";
    public string saasaccount = "";
    public string saaspwd = "";
    public List<SkSb> sksb = new List<SkSb>();
  }
  public class SkSb : stateRtn
  {
    public string sbbh = "";
    public string fjh = "";
    public string sblx = "";
    public List<fpzlxx> fpzlxx = new List<fpzlxx>();
    public string bykpje = "";
    public string bnkpje = "";
    public string cbzt = "";
    public string qkzt = "";
    public string updatetime = "";
    public string nnonline = "";
    public string saasonline = "";
  }
  public class fpzlxx
  {
    public string fpzldm = "";
    public string fpzlmc = "";
    public string fpxe = "";
    public string kcsl = "";
    public string lxxe = "";
  }
  public class getpzxx : stateRtn
  {
    public List<getpzxx_qy> qyxx = new List<getpzxx_qy>();
  }
  public class getprogress : stateRtn
  {
    public getprogressdata data = new getprogressdata();
  }
  public class getprogressdata
  {
    public string percent = "";
    public string remark = "";
    public string date = "";
    public string error = "";
    public List<errorcode> errorcode = new List<errorcode>();
  }
  public class errorcode
  {
    public string code;
    public string msg;
    public string type;
  }
  public class devicecheck
  {
    public string qysh = "";
    public string pwd = "";
    public string fjh = "";
    public string sblx = "";
    public string sbbh = "";
  }
  public class fpcy
   {
      public List<fpcy_fp> fps = new List<fpcy_fp>();
  }
  public class fpcy_fp
  {
    public string fpzl = "";
    public string fpdm = "";
    public string fphm = "";
    public string kprq = "";
    public string qysh = "";
    public string fpje = "";
    public string jym = "";
    public string ssyf = "";
    public string error = "";
  }
  public class fpcyRtn : stateRtn
  {
    public fpcy data = new fpcy();
  }
  public class Tax_ControlInfo : stateRtn
  {
    public ExternalUse.Saas.TaxControlInfo TaxControlInfo  = new ExternalUse.Saas.TaxControlInfo();
  }
  public class SurplusStockInvoiceInfo
  {
    public string dqfpdm { get; set; }
    public string dqfphm { get; set; }
    public string fpzl_dm { get; set; }
    public string zsyfs { get; set; }
  }
  public class SurplusStockQuery : stateRtn
  {
    public List<SurplusStockInvoiceInfo> SurplusStockInvoiceInfo = new List<SurplusStockInvoiceInfo>();
  }
  public class FPKJ : stateRtn
  {
    public FPKJXX data = new FPKJXX();
  }
  public class FPKJXXBack
  {
    public string ddzt_code { get; set; }
    public string ddzt_msg { get; set; }
    public string fjh { get; set; }
    public string fp_dm { get; set; }
    public string fp_hm { get; set; }
    public string fpqqlsh { get; set; }
    public string fpzl_dm { get; set; }
    public string gxsj { get; set; }
    public string jym { get; set; }
    public string kplx { get; set; }
    public string kprq { get; set; }
    public string nsrsbh { get; set; }
    public string pdf_url { get; set; }
    public string SYH { get; set; }
  }

  public class OrderStatus_Query : stateRtn
  {
    public FPKJXXBack FPKJXXBack = new FPKJXXBack();
    public int counts = 1;
  }
  public class Compute : stateRtn
  {
    public PriceTax PriceTax = default(PriceTax);
  }
  public class Qyxx
  {
    public bool local;
    public string qymc;
    public string qysh;
  }
  public class GetQyxxList : stateRtn
  {
    public List<Qyxx> qyxxs = new List<Qyxx>();
  }
  public class QyxxMx : Qyxx
  {
    public bool changed;
    public string dzdh;
    public string email;
    public string qyzxbm;
    public string sj;
    public string yhzh;
  }

  public class GetQyxxMx : stateRtn
  {
    public QyxxMx QyxxMx = new QyxxMx();
  }

  public class BmInfo {
    public string name { set; get; }
    public string prob { set; get; }
    public string spbm { set; get; }
  }

  public class GetSpxxList : stateRtn
  {
    public BmInfo[] bmInfos;
  }

  public class PLFPGX_qysh
  {
    public string qysh = "";
    public string progress = "";
  }

  internal class progress_list
  {
    public string name = "";
    public float progress = 0;
    public string downloadstate = "";
  }

}
