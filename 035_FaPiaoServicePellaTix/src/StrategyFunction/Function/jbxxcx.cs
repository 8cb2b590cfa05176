/*
 * Defines the JSON shapes for an enterprise lookup and one handler, qyxxcx, that reads a request
 * string and answers with a default response. The request lists qyxxcx_qy entries, each an
 * enterprise id paired with an sksb_req device block. The result shape nests qyxxcx_data, then
 * skxx rows, then pzsqxx rows. The handler builds its response before parsing, and the returned
 * JSON never depends on the request content.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    class jbxxcx
    {
        class qyxxcx_req
        {
            List<qyxxcx_qy> qy = new List<qyxxcx_qy>();
        }
        class qyxxcx_qy
        {
            public string qysh = "";
            /// <summary>
            /// sksb_req comes from ModelBase.cs, so an omitted sksb object keeps its initializer
            /// defaults: sblx 1 and empty strings.
            /// </summary>
            public sksb_req sksb = new sksb_req();
        }
        class qyxxcx_res : ModelBase
        {
            List<qyxxcx_qy> qy = new List<qyxxcx_qy>();
        }

        class qyxxcx_data
        {
            public string id = "";
            public string qysh = "";

            public string qymc = "";

            public string ssyf = "";

            /// <summary>
            /// Fields without an initializer, such as qylx, stay null and serialize as null, while
            /// fields set to "" serialize as empty strings.
            /// </summary>
            public string qylx;
            public string jxzt = "";

            public string gxsj = "";

            public List<skxx> skxx = new List<skxx>();
        }

        class skxx
        {
            public string skxx_id = "";
            public string fjh = "";
            public string sblx;
            public string cplx = "";
            public string jsplx;
            public string sbbh = "";
            public string swjgdm = "";
            public string swjgmc = "";
            public string fxdqbh = "";
            public string dqsz = "";
            public string qysj = "";
            public string bbh = "";
            public string sbrl = "";
            public string sqjzrq = "";
            public string cbzt;
            public string qtkzxx = "";
            public string sfdssq;
            public string gxsj = "";
            public string zkzt;

            /// <summary>
            /// Each skxx row owns its own pzsqxx list, so the data is three levels deep:
            /// enterprise, then skxx, then pzsqxx.
            /// </summary>
            public List<pzsqxx> pzsqxx = new List<pzsqxx>();
        }


        class pzsqxx
        {
            public string ssrq = "";
            public string fpzl_dm;
            public string lxsx;
            public string dzkpxe = "";
            public string scjzrq = "";
            public string lxxe = "";
            public string sfdbsq;
            public string sfdssq;
            public string lxsyje = "";
            public string lxkzxx = "";
            public string bszl;
            public string sqslxx = "";
            public string scbsrq = "";
            public string csqsrq = "";
            public string grfpxx;
            public string thfpxx;
            public string gxsj = "";
            public string fpkc;
            public string cbzt;
            public string qkzt;
            public string online;
        }

        public string qyxxcx(string data)
        {
            qyxxcx_res res = new qyxxcx_res();
            // Malformed JSON makes DeserializeObject throw before the return, so the caller gets
            // an exception rather than a JSON body. The parsed req is not copied into res.
            qyxxcx_req req = JsonConvert.DeserializeObject<qyxxcx_req>(data);
            return JsonConvert.SerializeObject(res);
        }
    }
}
