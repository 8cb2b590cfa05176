/*
 * The internal invoice set (FPXX) that every source is converted into by ModelFunc: plain invoices
 * (FPC), motor-vehicle (JDCFPC), used-car (ESCFPC) and freight (HYFPC) invoices, each group with
 * its input-query state (jxdq). All fields are text and start empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace InterfaceModel
{
  public class FPXX
  {
    public FPC FPC = new FPC();
    public JDCFPC JDCFPC = new JDCFPC();
    public ESCFPC ESCFPC = new ESCFPC();
    public HYFPC HYFPC = new HYFPC();
    /// <summary>已核对入账状态的发票（ModelFunc.getPP/put），不随接口数据传出</summary>
    [JsonIgnore]
    public List<fpxx> fpxx = new List<fpxx>();
  }

  public class FPC
  {
    public string pz = "1";
    public List<fpxx> fpxx = new List<fpxx>();
    public jxdq jxdq = new jxdq();
  }

  public class fpxx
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
    public string cpybs = "";
    public string djh = "";
    public string fpztdm = "";
    [JsonIgnore] public string fptype { get { return jxxbs; } set { jxxbs = value; } }
    [JsonIgnore] public string gfsbh { get { return gfsh; } set { gfsh = value; } }
    [JsonIgnore] public string je { get { return hjje; } set { hjje = value; } }
    [JsonIgnore] public string se { get { return hjse; } set { hjse = value; } }
    public List<mxs> mxs = new List<mxs>();
  }

  public class mxs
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
    public List<jdcfp> fpxx = new List<jdcfp>();
    public jxdq jxdq = new jxdq();
  }
  public class ESCFPC
  {
    public string pz = "3";
    public List<escfp> fpxx = new List<escfp>();
    public jxdq jxdq = new jxdq();
  }

  public class HYFPC
  {
    public string pz = "4";
    public List<hyfp> fpxx = new List<hyfp>();
    public jxdq jxdq = new jxdq();
  }

  /// <summary>
  /// 进项查询状态：dqbz当前标志，qysh企业税号，fpzt/gxzt/rzlx为逗号分隔的查询条件
  /// </summary>
  public class jxdq
  {
    public string dqbz = "0";
    public string gxzt = "";
    public string rzlx = "";
    public string fpzt = "";
    public string qysh = "";
  }

  public class jdcfp
  {
    public string bhsj = "";
    public string bmbbbh = "";
    public string bz = "";
    public string cd = "";
    public string cllx = "";
    public string clsbdh = "";
    public string cpxh = "";
    public string dh = "";
    public string dw = "";
    public string dz = "";
    public string ewm = "";
    public string fdjhm = "";
    public string fjh = "";
    public string fpdm = "";
    public string fphm = "";
    public string fpzt = "";
    public string fwjsbz = "";
    public string fwlxdm = "";
    public string gfdh = "";
    public string gfdm = "";
    public string gfdz = "";
    public string gfmc = "";
    public string gfsh = "";
    public string glzt = "";
    public string gxsj = "";
    public string gxzt = "";
    public string hgzh = "";
    public string jkzmsh = "";
    public string jqbh = "";
    public string jshj = "";
    public string jxxbs = "";
    public string khyh = "";
    public string kplx = "";
    public string kpr = "";
    public string kprq = "";
    public string lslbs = "";
    public string ptlx = "";
    public string ptxh = "";
    public string qmz = "";
    public string rzlx = "";
    public string rzzt = "";
    public string scbz = "";
    public string scqymc = "";
    public string sjdh = "";
    public string skm = "";
    public string spbm = "";
    public string ssyf = "";
    public string swjgdm = "";
    public string swjgmc = "";
    public string wspzhm = "";
    public string xcrs = "";
    public string xhdwmc = "";
    public string xhdwsbh = "";
    public string xxly = "";
    public string ychje = "";
    public string yclb = "";
    public string yfpdm = "";
    public string yfphm = "";
    public string yhzcbs = "";
    public string yxse = "";
    public string zfr = "";
    public string zfrq = "";
    public string zh = "";
    public string zxbm = "";
    public string zzsse = "";
    public string zzssl = "";
    public string zzstsgl = "";
    public string fpzl = "3";
  }

  public class escfp
  {
    public string bmbbbh = "";
    public string bz = "";
    public string cgswspzhm = "";
    public string cjhj = "";
    public string cllx = "";
    public string clsbdh = "";
    public string cpxh = "";
    public string cpzh = "";
    public string djzh = "";
    public string escscdh = "";
    public string escscdz = "";
    public string escscmc = "";
    public string escscsbh = "";
    public string escscyhzh = "";
    public string ewm = "";
    public string fjh = "";
    public string fpdm = "";
    public string fphm = "";
    public string fpzt = "";
    public string fwjsbz = "";
    public string fwlxdm = "";
    public string gfdh = "";
    public string gfdm = "";
    public string gfdz = "";
    public string gfmc = "";
    public string glzt = "";
    public string gxsj = "";
    public string gxzt = "";
    public string hjse = "";
    public string jqbh = "";
    public string jxxbs = "";
    public string jypmdwdh = "";
    public string jypmdwdz = "";
    public string jypmdwmc = "";
    public string jypmdwsbh = "";
    public string jypmdwyhzh = "";
    public string kjwszmbs = "";
    public string kpbs = "";
    public string kpflx = "";
    public string kplx = "";
    public string kpr = "";
    public string kprq = "";
    public string lslbs = "";
    public string ptlx = "";
    public string ptxh = "";
    public string qmz = "";
    public string rzlx = "";
    public string rzzt = "";
    public string scbz = "";
    public string skm = "";
    public string spbm = "";
    public string ssyf = "";
    public string wspzse = "";
    public string wspzsl = "";
    public string wspzxse = "";
    public string xfdh = "";
    public string xfdm = "";
    public string xfdz = "";
    public string xfmc = "";
    public string xxly = "";
    public string ychje = "";
    public string yclb = "";
    public string yfpdm = "";
    public string yfphm = "";
    public string yhzcbs = "";
    public string ykfpdm = "";
    public string ykfphm = "";
    public string ykpse = "";
    public string ykpsl = "";
    public string ykpxse = "";
    public string yxse = "";
    public string zfr = "";
    public string zfrq = "";
    public string zrdclglsmc = "";
    public string zxbm = "";
    public string zzsbz = "";
    public string zzstsgl = "";
    public string zzswspzhm = "";
    public string fpzl = "15";
  }

  public class hyfp
  {
    public string bmbbbh = "";
    public string bz = "";
    public string ccdw = "";
    public string cyrmc = "";
    public string cyrsbh = "";
    public string czch = "";
    public string dkbz = "";
    public string ewm = "";
    public string fhr = "";
    public string fhrmc = "";
    public string fhrsbh = "";
    public string fjh = "";
    public string fpdm = "";
    public string fphm = "";
    public string fppy = "";
    public string fpzl = "2";
    public string fpzt = "";
    public string fwjsbz = "";
    public string fwlxdm = "";
    public string gfdzdh = "";
    public string gfmc = "";
    public string gfsh = "";
    public string gfyhzh = "";
    public string glzt = "";
    public string gxsj = "";
    public string gxzt = "";
    public string hjje = "";
    public string hjse = "";
    public string hsslbs = "";
    public string jqbh = "";
    public string jshj = "";
    public string jxxbs = "";
    public string jym = "";
    public string kce = "";
    public string kpfmc = "";
    public string kpfsh = "";
    public string kplx = "";
    public string kpr = "";
    public string kprq = "";
    public string kpxm = "";
    public string pdfurl = "";
    public string ptlx = "";
    public string ptxh = "";
    public string qdbz = "";
    public string qmz = "";
    public string qyjydd = "";
    public string rzlx = "";
    public string rzzt = "";
    public string scbz = "";
    public string shrmc = "";
    public string shrsbh = "";
    public string skm = "";
    public string skph = "";
    public string skr = "";
    public string spfmc = "";
    public string spfsbh = "";
    public string spsm = "";
    public string ssyf = "";
    public string swjgdm = "";
    public string swjgmc = "";
    public string tqm = "";
    public string tspz = "";
    public string xfdzdh = "";
    public string xfmc = "";
    public string xfsh = "";
    public string xfyhzh = "";
    public string xxbbh = "";
    public string xxly = "";
    public string ychje = "";
    public string yclb = "";
    public string yfpdm = "";
    public string yfphm = "";
    public string yshwxx = "";
    public string yxse = "";
    public string zfr = "";
    public string zfrq = "";
    public string zhsl = "";
    public List<mxs> mxs = new List<mxs>();
    public List<mxs> qds = new List<mxs>();
  }
}
