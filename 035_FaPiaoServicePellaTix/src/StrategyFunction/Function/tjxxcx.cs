/*
 * Statistics request and response shapes with three handlers, each taking a JSON array of
 * requests. kpjetj serializes its typed response directly. fpxxtj and spxxtj serialize a default
 * response, parse it into a JObject and serialize that again. None of the handlers copies request
 * values into the reply, so each reply carries an empty data list.
 */
using FaPiaoService.PellaTix.CommonBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    class tjxxcx
    {
        class kpjetj_req
        {
            public string qysh = "";
            public string fjh = "";
        }
        class kpjetj_res : ModelBase
        {
            public List<kpjetj_data> data = new List<kpjetj_data>();

        }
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
        class fpxxtj_req
        {
            public string qysh;
            public string jxbs;
            public string rqq;
            public string rqz;
            public string ssyf;
            /// <summary>
            /// gxzt and rzlx start at -99, so an absent key can be told apart from an explicit 0.
            /// </summary>
            public int gxzt = -99;
            public int rzlx = -99;
            /// <summary>
            /// fpzl and flfs default to empty arrays, and arrays supplied in the JSON replace them.
            /// </summary>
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
            /// <summary>
            /// zcfs, zffs and zfs are ints starting at 0, while the other fields are strings
            /// starting empty.
            /// </summary>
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
            /// <summary>
            /// Unlike fpxxtj_req, fpzl here is a single string. jxbs, gxzt and rzlx are int arrays
            /// with empty defaults instead of -99 scalars.
            /// </summary>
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
        class spxxtj_data
        {
            public string sl = "";

            public int zfs = 0;
            public string hjje = "";
            public string hjse = "";
            public string jshj = "";
            public int zcfs = 0;//增加的正常发票份数
            /// <summary>
            /// zffs is a string while zcfs and zfs are ints, so an unset row serializes zcfs as 0
            /// but zffs as "".
            /// </summary>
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
        public string kpjetj(string data)
        {
            kpjetj_res res = new kpjetj_res();
            // The input must be a JSON array; a top-level object makes DeserializeObject throw.
            List<kpjetj_req> req = JsonConvert.DeserializeObject<List<kpjetj_req>>(data);
            return JsonConvert.SerializeObject(res);
        }
        public string fpxxtj(string data)
        {
            // The JObject round trip yields the same values the typed object would serialize to.
            JObject res = JObject.Parse(JsonConvert.SerializeObject(new fpxxtj_res()));
            var req = JsonConvert.DeserializeObject<List<fpxxtj_req>>(data);
            return JsonConvert.SerializeObject(res);
        }
        public string spxxtj(string data)
        {
            JObject res = JObject.Parse(JsonConvert.SerializeObject(new spxxtj_res()));
            // As in fpxxtj, the input must be an array of request objects, and malformed JSON
            // throws before the return.
            var req = JsonConvert.DeserializeObject<List<spxxtj_req>>(data);
            return JsonConvert.SerializeObject(res);
        }
    }
}
