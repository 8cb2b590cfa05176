/*
 * Defines the JSON shapes for invoice and line-item queries and exposes six query entry points,
 * each taking a JSON string and returning a JSON string. Each method constructs its response
 * object first, then deserializes the input with Newtonsoft into the matching request type, then
 * serializes the response as it was constructed. The invoice queries ptfpcx, jdcfpcx, escfpcx and
 * fpcx read a JSON array of requests, while the line-item queries ptspcx and spcx read one object.
 * Requests share the cx_req_base filters, and responses share the cx_res_base paging counters
 * inside ModelBase-derived wrappers.
 */
using System.Collections.Generic;
using FaPiaoService.PellaTix.Common.BLL;
using FaPiaoService.PellaTix.InternalInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using FaPiaoService.PellaTix.ExternalUse;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
  class Fpxxcx
  {
    /// <summary>
    /// Common filters for every query request. Newtonsoft leaves a field at its initializer when
    /// the JSON omits it, so the -99 defaults keep an omitted filter distinguishable from an
    /// explicit 0, and an omitted list arrives as an empty array rather than null.
    /// </summary>
    class cx_req_base
    {
      public string qysh;
      public string rqq;
      public string rqz;
      /// <summary>
      /// Stays null unless the request supplies a list. The field shares its name with the nested
      /// orderby class.
      /// </summary>
      public List<orderby> orderby = null;

      public int jxbs = -99;
      public int[] kplx = new int[] { };
      public int rzzt = -99;
      public int dqrz = 0;
      public int gxzt = -99;
      public int[] fpzt = new int[] { };
    }
    /// <summary>
    /// One sorting and paging entry; current and size default to -99, so an omitted value differs
    /// from a 0 the caller sent.
    /// </summary>
    class orderby
    {
      public string pxfs;
      public int desc = 0;
      public int current = -99;
      public int size = -99;
      public int onlytjxx = 0;
    }
    /// <summary>
    /// Paging counters carried by every query response, each starting at 0.
    /// </summary>
    class cx_res_base
    {
      public int total = 0;
      public int size = 0;
      public int current = 0;
      public int pages = 0;
    }
    class tjxx_base
    {
      public string je = "";
      public string se = "";
      public string jshj = "";
    }



    class fpcx_req_base : cx_req_base
    {
      public string gfmc;
      public string fpdm;
      public string fphm;
      public string zhsl;
      public string fjh;
      public string fpid;
      public string xfmc;
      public string gxsjq;
      public string gxsjz;

      public int dkbz = 0;
      public int[] rzlx = new int[] { };
      public int[] glzt = new int[] { };
    }
    class fpcx_res_base : cx_res_base
    {
      public string qysh = "";
      public tjxx tjxx = new tjxx();
    }


    /// <summary>
    /// Invoice-level totals. It redeclares je, se and jshj, hiding the tjxx_base fields, so code
    /// that reaches an instance through a tjxx_base reference reads and writes the base copies, not
    /// these.
    /// </summary>
    class tjxx : tjxx_base
    {
      public int zcfs = 0;
      public int zffs = 0;
      public string zcje = "";
      public string zcse = "";
      public string zcjshj = "";
      public string zfje = "";
      public string zfse = "";
      public string zfjshj = "";
      public int fs = 0;
      public string je = "";
      public string se = "";
      public string yxse = "";
      public string jshj = "";
      public string gxsj = "";
    }

    class fpxx
    {
      public string fpid = "";
      public string xfsh = "";
      public string gfsh = "";
      public string fpdm = "";
      public string fphm = "";
      public string fpzl;
      public string kplx;
      public string hjje = "";
      public string hjse = "";
      public string jshj = "";
      public string zhsl = "";
      public string gfmc = "";
      public string kpxm = "";
      public string kprq = "";
      public string mxzt;
      public string pzh = "";
      public string jym = "";
      public string zsxmxf;
      public string xfmc = "";
      public string xfdzdh = "";
      public string xfyhzh = "";
      public string yxse = "";
      public string jsfs;
      public string jzjt;
      public string rzsj = "";
      public string fpzt;
      public string gxzt;
      public string gxsj = "";
      public string rzlx;
      public string rzzt;
      public string glzt;
      public string ssyf = "";
    }


    class spcx_req_base : cx_req_base
    {
      public string xmmc;
      public string ggxh;
      public string fphmq;
      public string fphmz;
      public string sl;

      public int[] zsxmxf = new int[] { };
      public int[] jsfs = new int[] { };
    }

    class spcx_res_base : cx_res_base
    {
      public tjxx_base tjxx = new tjxx_base();
    }


    /// <summary>
    /// A line-item row that inherits every xmmx field and adds a non-null fpxx field of type ptfp.
    /// </summary>
    class ptsp : xmmx
    {
      public ptfp fpxx = new ptfp();
    }
    class spxx
    {
      public string fpzl;
      public string se;
      public string fpid;
      public string kprq;
      public string sl;
      public string fpdm;
      public string bhsdj;
      public string yhzcbs;
      public string zzstsgl;
      public string zsxmxf;
      public string jsfs;
      public string jzjt;
      public string xh;
      public string xmsl;
      public string xfsh;
      public string bhsje;
      public string fphm;
      public string gxsj;
      public string gxzt;
      public string ssyf;
      public string bz;
      public string dkbz;
      public string zsxm;
      public string hsje;
    }

    class ptfpcx_req : fpcx_req_base
    {
      public int[] fpzl = new int[] { };
      public int mxzt = -99;
    }
    /// <summary>
    /// Invoice query responses hold data as a list of blocks, each with fpcx_res_base paging, qysh
    /// and tjxx totals plus its invoice list; this type and its three sibling _res types start with
    /// an empty list.
    /// </summary>
    class ptfpcx_res : ModelBase
    {
      public List<ptfpcx_data> data = new List<ptfpcx_data>();
    }
    class ptfpcx_data : fpcx_res_base
    {
      public List<ptfp> fpxx = new List<ptfp>();
    }

    class jdcfpcx_req : fpcx_req_base
    {
    }
    class jdcfpcx_res : ModelBase
    {
      public List<jdcfpcx_data> data = new List<jdcfpcx_data>();
    }
    class jdcfpcx_data : fpcx_res_base
    {
      public List<MotorVehicleInvoice> fpxx = new List<MotorVehicleInvoice>();
    }

    class escfpcx_req : fpcx_req_base
    {
    }
    class escfpcx_res : ModelBase
    {
      public List<escfpcx_data> data = new List<escfpcx_data>();
    }
    class escfpcx_data : fpcx_res_base
    {
      public List<UsedCarInvoice> fpxx = new List<UsedCarInvoice>();
    }

    class fpcx_req : fpcx_req_base
    {
    }
    class fpcx_res : ModelBase
    {
      public List<fpcx_data> data = new List<fpcx_data>();
    }
    class fpcx_data : fpcx_res_base
    {
      public List<fpxx> fpxx = new List<fpxx>();
    }

    class ptspcx_req : spcx_req_base
    {
    }
    /// <summary>
    /// Line-item responses differ from the invoice ones: data is a single non-null block whose
    /// records list holds the rows, and its totals are typed as plain tjxx_base.
    /// </summary>
    class ptspcx_res : ModelBase
    {
      public ptspcx_data data = new ptspcx_data();
    }
    class ptspcx_data : spcx_res_base
    {
      public List<ptsp> records = new List<ptsp>();
    }

    class spcx_req : spcx_req_base
    {
    }
    class spcx_res : ModelBase
    {
      public spcx_data data = new spcx_data();
    }
    class spcx_data : spcx_res_base
    {
      public List<spxx> records = new List<spxx>();
    }

    /// <summary>
    /// Example: the input [{"qysh":"X"}] yields a one-element list whose jxbs stays -99 and whose
    /// kplx stays empty, and the returned text is res serialized as built, so data is an empty
    /// array.
    /// </summary>
    public string ptfpcx(string data)
    {
      ptfpcx_res res = new ptfpcx_res();
      List<ptfpcx_req> reqs = JsonConvert.DeserializeObject<List<ptfpcx_req>>(data);

      return JsonConvert.SerializeObject(res);
    }

    public string jdcfpcx(string data)
    {
      jdcfpcx_res res = new jdcfpcx_res();
      List<jdcfpcx_req> reqs = JsonConvert.DeserializeObject<List<jdcfpcx_req>>(data);

      return JsonConvert.SerializeObject(res);
    }

    public string escfpcx(string data)
    {
      escfpcx_res res = new escfpcx_res();
      List<escfpcx_req> reqs = JsonConvert.DeserializeObject<List<escfpcx_req>>(data);

      return JsonConvert.SerializeObject(res);
    }

    public string fpcx(string data)
    {
      fpcx_res res = new fpcx_res();
      List<fpcx_req> reqs = JsonConvert.DeserializeObject<List<fpcx_req>>(data);

      return JsonConvert.SerializeObject(res);
    }

    public string ptspcx(string data)
    {
      ptspcx_res res = new ptspcx_res();
      // Unlike the invoice queries, this deserializes a single object, so passing a JSON array
      // here makes Newtonsoft throw a JsonSerializationException.
      ptspcx_req req = JsonConvert.DeserializeObject<ptspcx_req>(data);

      return JsonConvert.SerializeObject(res);
    }

    public string spcx(string data)
    {
      spcx_res res = new spcx_res();
      spcx_req req = JsonConvert.DeserializeObject<spcx_req>(data);

      return JsonConvert.SerializeObject(res);
    }
  }
}
