using System.Collections.Generic;

namespace FaPiaoService.PellaTix.ExternalUse
{
  public class FPXX
  {
    public FPC FPC = new FPC();
    public JDCFPC JDCFPC = new JDCFPC();
    public ESCFPC ESCFPC = new ESCFPC();
    public HYFPC HYFPC = new HYFPC();
  }

  public class FPC
  {
    public string pz = "1";
    public List<InvoiceRecord> fpxx = new List<InvoiceRecord>();
    public QueryStatus jxdq = new QueryStatus();
  }

  public class InvoiceRecord
  {
    public string fpdm = "";
    public string fphm = "";
    public string jxxbs = "";
    public string kprq = "";
    public string kplx = "";
    public string scbz = "";
    public string xfsh = "";
    public string xfmc = "";
    public string xfdzdh = "";
    public string gfmc = "";
    public string fpzl = "";
    public string tspz = "";
    public string hsslbs = "";
    public string kce = "";
    public string skm = "";
    public string jym = "";
    public string ewm = "";
    public string pdfurl = "";
    public string xfyhzh = "";
    public string gfsh = "";
    public string gfdzdh = "";
    public string gfyhzh = "";
    public string zhsl = "";
    public string hjje = "";
    public string hjse = "";
    public string jshj = "";
    public string bz = "";
    public string kpr = "";
    public string skr = "";
    public string fhr = "";
    public string yfpdm = "";
    public string yfphm = "";
    public string xxbbh = "";
    public string zfrq = "";
    public string zfr = "";
    public string ychje = "";
    public string qdbz = "";
    public string bmbbbh = "";
    public string fppy = "";
    public string kpfsh = "";
    public string fjh = "";
    public string jqbh = "";
    public string kpfmc = "";
    public string swjgdm = "";
    public string swjgmc = "";
    public string dkbz = "";
    public string kpxm = "";
    public string spsm = "";
    public string ssyf = "";
    public string tqm = "";
    public string ptlx = "";
    public string ptxh = "";
    public string qmz = "";
    public string yxse = "";
    public string fpzt = "";
    public string gxzt = "";
    public string gxsj = "";
    public string rzzt = "";
    public string rzlx = "";
    public string xxly = "";
    public string glzt = "";
    public string rzsj = "";
    public string fwlxdm = "";
    public string fwjsbz = "";
    public string yclb = "";
    public string fpid = "";
    public List<InvoiceLineItem> mxs = new List<InvoiceLineItem>();
  }

  public class InvoiceLineItem
  {
    public string xh = "";
    public string fphxz = "";
    public string xmmc = "";
    public string xmsm = "";
    public string xmdw = "";
    public string ggxh = "";
    public string xmsl = "";
    public string hsbz = "";
    public string bhsdj = "";
    public string bhsje = "";
    public string hsdj = "";
    public string hsje = "";
    public string sl = "";
    public string se = "";
    public string spbm = "";
    public string ssflmc = "";
    public string zxbm = "";
    public string yhzcbs = "";
    public string zzstsgl = "";
    public string lslbs = "";
    public string fyxm = "";
    public string cph = "";
    public string lx = "";
    public string txrqq = "";
    public string txrqz = "";
  }

  public class JDCFPC
  {
    public string pz = "2";
    public List<MotorVehicleInvoice> fpxx = new List<MotorVehicleInvoice>();
    public QueryStatus jxdq = new QueryStatus();
  }
}
