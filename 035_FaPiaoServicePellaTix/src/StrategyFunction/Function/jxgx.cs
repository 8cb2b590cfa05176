/*
 * Holds the request and response shapes for an input-invoice selection flow, along with the
 * handlers that accept them. These cover login, work-state and invoice queries, two selection
 * handlers that share one request, statistics, the QRQM steps and the tax-period lookup. Every
 * handler follows the same steps: create a default response, deserialize the string into its own
 * request type, then serialize the untouched response. Responses with extra content derive from
 * ModelBase and add a data object; the others return a bare ModelBase. No handler reads state left
 * by another, so the code imposes no call order.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    class jxgx
    {
        /// <summary>
        /// Carries both an etax_req and an sksb_req block. Either may be left out of the JSON, and
        /// then its initializer defaults remain.
        /// </summary>
        class JXlogin_req
        {
            public string qysh = "";
            public etax_req etax = new etax_req();
            public sksb_req sksb = new sksb_req();
        }

        /// <summary>
        /// Shared by fpxx and GxFp, so a field added here appears both in the query result shape
        /// and in the selection request shape.
        /// </summary>
        class gxfp_base
        {
            public string fplx;
            public string fpdm;
            public string fphm;
            public string kprq;
            public string yxse;
            public string gxzt;
        }

        class WorkStateQuery_req
        {
            public string qysh = "";
        }

        class WorkStateQuery_res : ModelBase
        {
            /// <summary>
            /// This public data hides ModelBase's string data. Code holding the object as
            /// WorkStateQuery_res sees this object, while code holding it as ModelBase sees the
            /// base string.
            /// </summary>
            public WorkStateQuery_data data = new WorkStateQuery_data();
        }

        class WorkStateQuery_data
        {
            public string tjFlag;
            public string qmFlag;
            public string sqtjsj;
            public string tjwcsj;
            public string qrqmsj;
            public string qxFlag;
            public string ssq;
            public string dqjzrq;
            public string kpqsrq;
            public string kpjzrq;
            /// <summary>
            /// workstate is an int, so it reads as 0 when missing from the input, and a non-numeric
            /// value makes deserialization throw.
            /// </summary>
            public int workstate;
            /// <summary>
            /// Both lists start empty, so they serialize as [] rather than null when nothing is
            /// added.
            /// </summary>
            public List<tjjg> tjjg = new List<tjjg>();
            public List<qrqmtjjg> qrqmtjjg = new List<qrqmtjjg>();
        }

        class tjjg
        {
            public string fplx;
            /// <summary>
            /// dkfpfs and bdkfpfs are ints that default to 0, while the rest are strings left null.
            /// An unset row therefore serializes with a mix of 0 and null values.
            /// </summary>
            public int dkfpfs;
            public string dkzje;
            public string dkzyxse;
            public int bdkfpfs;
            public string bdkzje;
            public string bdkzyxse;
        }

        class qrqmtjjg
        {
            public string fplx;
            public string fpfs;
            public string zje;
            public string zyxse;
        }

        class FPGXCX_req
        {
            /// <summary>
            /// The int filters gxzt, sjlx, fpzt and glzt become 0 when absent, so an omitted filter
            /// and an explicit 0 deserialize the same way. page and pageNums are strings and stay
            /// null.
            /// </summary>
            public int gxzt;
            public string page;
            public string pageNums;
            public string qysh;
            public int sjlx;
            public int fpzt;
            public string fpdm;
            public string fphm;
            public string kprqq;
            public string kprqz;
            public string xfsh;
            public string fplx;
            public int glzt;
        }

        /// <summary>
        /// Inside jxgx this nested fpxx shadows the public fpxx class of fpxx.cs, so the simple
        /// name fpxx here always resolves to this one.
        /// </summary>
        class fpxx : gxfp_base
        {
            public string fpje;
            public string fpse;
            public int fpzt;
            public int glzt;
            public string gxsj;
            public string nsrsbh;
            public int rzlx;
            public int rzzt;
            public string xfnsrmc;
            public string xfsbh;
            public int xxly;
        }

        class FPGXCX_data
        {
            public int TotalNumber = 0;
            /// <summary>
            /// Holds one fpxx object beside the TotalNumber count, which stays 0 unless it is set.
            /// </summary>
            public fpxx fpxx = new fpxx();
        }

        class FPGXCX_res : ModelBase
        {
            public FPGXCX_data data = new FPGXCX_data();
        }

        class GX_req
        {
            /// <summary>
            /// The JSON key for this list is GxFp, the same text as its element type name.
            /// </summary>
            public List<GxFp> GxFp = new List<GxFp>();
        }

        class GxFp : gxfp_base
        {
            public string fpse;
        }

        class TJ_req
        {
            public int tjbz;
            public string qysh = "";
        }

        class TJ_res : ModelBase
        {
            public TJ_data data = new TJ_data();
        }

        class TJ_data
        {
            public string sqtjsj;
            public List<tjjg> tjjg = new List<tjjg>();
            public List<qrqmtjjg> qrqmtjjg = new List<qrqmtjjg>();
        }

        class QRQM_req
        {
            public string password;
            public string qysh = "";
            /// <summary>
            /// Reuses qrqmtjjg, the same row type that WorkStateQuery_data and TJ_data return.
            /// </summary>
            public List<qrqmtjjg> qrqmtjjg = new List<qrqmtjjg>();
        }

        class QRQMIsSet_req
        {
            public string qysh = "";
            public etax_req etax = new etax_req();
        }

        class UPssq_req
        {
            public string qysh = "";
        }

        class UPssq_res : ModelBase
        {
            public UPssq_data data = new UPssq_data();
        }

        class UPssq_data
        {
            public string ssq;
            public string dqjzrq;
            public string gxfwq;
            public string gxfwz;
        }

        public string JXlogin(string data)
        {
            // With no field set, the reply is the bare ModelBase: msg "", code null and data "".
            ModelBase res = new ModelBase();
            JXlogin_req req = JsonConvert.DeserializeObject<JXlogin_req>(data);
            return JsonConvert.SerializeObject(res);
        }
        public string WorkStateQuery(string data)
        {
            WorkStateQuery_res res = new WorkStateQuery_res();
            WorkStateQuery_req req = JsonConvert.DeserializeObject<WorkStateQuery_req>(data);
            return JsonConvert.SerializeObject(res);
        }
        public string FPGXCX(string data)
        {
            FPGXCX_res res = new FPGXCX_res();
            FPGXCX_req req = JsonConvert.DeserializeObject<FPGXCX_req>(data);
            return JsonConvert.SerializeObject(res);
        }
        /// <summary>
        /// QRGX and QXGX parse the same GX_req. Both accept an object with a GxFp array whose
        /// entries hold the gxfp_base fields plus fpse.
        /// </summary>
        public string QRGX(string data)
        {
            ModelBase res = new ModelBase();
            GX_req req = JsonConvert.DeserializeObject<GX_req>(data);
            return JsonConvert.SerializeObject(res);
        }
        public string QXGX(string data)
        {
            ModelBase res = new ModelBase();
            GX_req req = JsonConvert.DeserializeObject<GX_req>(data);
            return JsonConvert.SerializeObject(res);
        }
        public string TJ(string data)
        {
            TJ_res res = new TJ_res();
            TJ_req req = JsonConvert.DeserializeObject<TJ_req>(data);
            return JsonConvert.SerializeObject(res);
        }
        public string QRQM(string data)
        {
            ModelBase res = new ModelBase();
            QRQM_req req = JsonConvert.DeserializeObject<QRQM_req>(data);
            return JsonConvert.SerializeObject(res);
        }
        public string QRQMIsSet(string data)
        {
            ModelBase res = new ModelBase();
            QRQMIsSet_req req = JsonConvert.DeserializeObject<QRQMIsSet_req>(data);
            return JsonConvert.SerializeObject(res);
        }
        //获取税款所属期
        public string UPssq(string data)
        {
            // UPssq_data fields are never assigned here, so the reply's data object carries ssq,
            // dqjzrq, gxfwq and gxfwz as null.
            UPssq_res res = new UPssq_res();
            UPssq_req req = JsonConvert.DeserializeObject<UPssq_req>(data);
            return JsonConvert.SerializeObject(res);
        }
    }
}
