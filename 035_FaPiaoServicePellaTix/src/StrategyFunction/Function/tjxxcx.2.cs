/*
 * Statistics queries over issued amounts, invoice totals and line-item totals. Each takes a JSON
 * array of requests and returns a JSON string built from a newly constructed response. kpjetj
 * serializes its response object directly. fpxxtj and spxxtj first serialize the response, parse
 * the text into a JObject and serialize that, which gives the same fields as a direct
 * serialization.
 */
using System.Collections.Generic;
using FaPiaoService.PellaTix.Common.BLL;
using FaPiaoService.PellaTix.Common.Model;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;
using FaPiaoService.PellaTix.InternalInterface.OutApi;
using FaPiaoService.PellaTix.Common;
using SimpleLogger;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
  internal class tjxxcx
  {
    public string kpjetj(string data) 
    {
      kpjetj_res returnObj = new kpjetj_res();
      // Because the input is deserialized before the return, malformed JSON throws a Newtonsoft
      // exception instead of producing a response.
      List<kpjetj_req> reqObj = JsonConvert.DeserializeObject<List<kpjetj_req>>(data);
      return JsonConvert.SerializeObject(returnObj);
    }

    public string fpxxtj(string data)
    {
      var returnObj = JObject.Parse(JsonConvert.SerializeObject(new fpxxtj_res()));

      List<fpxxtj_req> reqObj = JsonConvert.DeserializeObject<List<fpxxtj_req>>(data);
      return JsonConvert.SerializeObject(returnObj);
    }

    public string spxxtj(string data)
    {
      var returnObj = JObject.Parse(JsonConvert.SerializeObject(new spxxtj_res()));

      List<spxxtj_req> reqObj = JsonConvert.DeserializeObject<List<spxxtj_req>>(data);
      return JsonConvert.SerializeObject(returnObj);
    }

    class kpjetj_req
    {
      public string qysh = "";
      public string fjh = "";
    }
    class kpjetj_res : ModelBase
    {
      public List<kpjetj_data> data = new List<kpjetj_data>();
    }
    /// <summary>
    /// One issued-amount row. Every amount is carried as a string that starts empty, not as a
    /// number.
    /// </summary>
    class kpjetj_data
    {
      public string qysh = "";
      public string fjh = "";
      public string bykpje = "";
      public string bnkpje = "";
      public string bjdkpje = "";
      public string bykpse = "";
      public string bnkpse = "";
      public string bjdkpse = "";
      public string gxsj = "";
    }

    /// <summary>
    /// fpxxtj filters take single values for gxzt and rzlx, which default to -99 when omitted,
    /// whereas spxxtj_req takes arrays for those and for jxbs.
    /// </summary>
    class fpxxtj_req
    {
      public string jxbs;
      public string qysh;
      public string rqq;
      public string rqz;
      public string ssyf;
      public int gxzt = -99;
      public int rzlx = -99;
      public int[] fpzl = new int[] { };
      public string[] flfs = new string[] { };
    }
    class fpxxtj_res : ModelBase
    {
      public List<fpxxtj_data> data = new List<fpxxtj_data>();
    }
    class fpxxtj_data
    {
      public string qysh = "";
      public int zcfs = 0;
      public int zffs = 0;
      public string je = "";
      public string se = "";
      public string yxse = "";
      public string jshj = "";
      public string gxsj = "";
      public int zfs = 0;
    }

    class spxxtj_req
    {
      public string qysh;
      public string rqq;
      public string rqz;
      public string fpzl;
      public int[] jxbs = new int[] { };
      public int[] gxzt = new int[] { };
      public int[] rzlx = new int[] { };
      public string[] flfs = new string[] { };
    }
    class spxxtj_res : ModelBase
    {
      public List<spxxtj_data> data = new List<spxxtj_data>();
    }
    /// <summary>
    /// Line-item totals row. The counts zfs and zcfs are ints starting at 0, while zffs and every
    /// amount are strings starting empty.
    /// </summary>
    class spxxtj_data
    {
      public string sl = "";
      public int zfs = 0;
      public string hjje = "";
      public string hjse = "";
      public string jshj = "";
      public int zcfs = 0;
      public string zffs = "";
      public string zsje = "";
      public string zfje = "";
      public string fsje = "";
      public string ffje = "";
      public string zsse = "";
      public string zfse = "";
      public string fsse = "";
      public string ffse = "";
    }



  }
}
