/*
 * Defines JSON request and response shapes for an input-invoice selection workflow: login,
 * work-state query, invoice selection query, confirm and cancel selection, statistics,
 * confirmation and its pre-check, and tax-period refresh. Each public method takes a JSON string
 * and parses it into its private request class. It then returns a newly constructed response
 * object serialized back to JSON. Nested data objects and lists are created by field initializers,
 * so a response serializes them as objects and empty arrays rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.StrategyFunction.Function
{
    class InputInvoiceService
    {

        /// <summary>
        /// Fields missing from the incoming JSON keep their initializers: qysh stays "", and etax
        /// and sksb stay non-null.
        /// </summary>
        private class JXlogin_req
        {
            public string qysh = "";
            public etax_req etax = new etax_req();
            public sksb_req sksb = new sksb_req();
        }
        /// <summary>
        /// 江西国密双向验签接口
        /// </summary>
        /// <param name="data"></param>
        public string JXlogin(string data)
        {
            ModelBase res = new ModelBase();
            // Malformed JSON makes JsonConvert throw out of the method; nothing here catches it.
            JXlogin_req req = JsonConvert.DeserializeObject<JXlogin_req>(data);
            // Serialized with ModelBase's initial values, since nothing is assigned to res.
            return JsonConvert.SerializeObject(res);
        }

        private class WorkStateQuery_req
        {
            public string qysh = "";
        }

        /// <summary>
        /// 江西国密工作状态查询接口
        /// </summary>
        /// <param name="data"></param>
        public string WorkStateQuery(string data)
        {
            WorkStateQuery_res res = new WorkStateQuery_res();
            WorkStateQuery_req req = JsonConvert.DeserializeObject<WorkStateQuery_req>(data);
            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// Adds a data member to the ModelBase fields, so the JSON has the base fields plus a
        /// nested data object.
        /// </summary>
        private class WorkStateQuery_res : ModelBase
        {
            public WorkStateQuery_data data = new WorkStateQuery_data();
        }

        /// <summary>
        /// Dates and flags are kept as strings. workstate is an int, so it serializes as 0 until
        /// set.
        /// </summary>
        private class WorkStateQuery_data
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
            public int workstate;
            /// <summary>
            /// Both statistics lists start empty and serialize as [].
            /// </summary>
            public List<StatResult> tjjg = new List<StatResult>();
            public List<QrqmStatResult> qrqmtjjg = new List<QrqmStatResult>();

        }
        /// <summary>
        /// 票种统计
        /// </summary>
        private class StatResult
        {
            /// <summary>
            /// 发票类型
            /// </summary>
            public string fplx;
            /// <summary>
            /// 抵扣发票份数
            /// </summary>
            public int dkfpfs;
            /// <summary>
            /// 抵扣金额
            /// </summary>
            public string dkzje;
            /// <summary>
            /// 抵扣税额
            /// </summary>
            public string dkzyxse;
            /// <summary>
            /// 不抵扣发票份数
            /// </summary>
            public int bdkfpfs;
            /// <summary>
            /// 不抵扣发票金额
            /// </summary>
            public string bdkzje;
            /// <summary>
            /// 不抵扣发票税额
            /// </summary>
            public string bdkzyxse;
        }
        /// <summary>
        /// 统计结果
        /// </summary>
        private class QrqmStatResult
        {
            /// <summary>
            /// 发票类型
            /// </summary>
            public string fplx;
            /// <summary>
            /// 发票份数
            /// </summary>
            public string fpfs;
            /// <summary>
            /// 金额
            /// </summary>
            public string zje;
            /// <summary>
            /// 税额
            /// </summary>
            public string zyxse;
        }
        /// <summary>
        /// 勾选，取消勾选信息的基础信息
        /// </summary>
        private class gxfp_base
        {
            /// <summary>
            /// Shared by InvoiceInfo2 (query results) and GxFpItem (items to select or unselect);
            /// every field is a string.
            /// </summary>
            public string fplx;
            public string fpdm;
            public string fphm;
            public string kprq;
            public string yxse;
            public string gxzt;
        }
        /// <summary>
        /// 江西国密发票勾选查询req
        /// </summary>
        private class FPGXCX_req
        {
            /// <summary>
            /// 勾选状态：1已勾选  0 未勾选
            /// </summary>
            public int gxzt;
            /// <summary>
            /// 当前页
            /// </summary>
            public string page;
            /// <summary>
            /// 每页条数
            /// </summary>
            public string pageNums;
            /// <summary>
            /// 企业税号
            /// </summary>
            public string qysh;
            /// <summary>
            /// 数据类型 0发票列表
            /// </summary>
            public int sjlx;
            /// <summary>
            /// 发票状态
            /// </summary>
            public int fpzt;
            /// <summary>
            /// 发票代码
            /// </summary>
            public string fpdm;
            /// <summary>
            /// 发票号码
            /// </summary>
            public string fphm;
            /// <summary>
            /// 开票日期起
            /// </summary>
            public string kprqq;
            /// <summary>
            /// 开票日期止
            /// </summary>
            public string kprqz;
            /// <summary>
            /// 销方税号
            /// </summary>
            public string xfsh;
            /// <summary>
            /// 发票类型
            /// </summary>
            public string fplx;
            /// <summary>
            /// 管理状态
            /// </summary>
            public int glzt;
        }
        /// <summary>
        /// 江西国密发票勾选查询res
        /// </summary>
        private class FPGXCX_res : ModelBase
        {
            public FPGXCX_data data = new FPGXCX_data();
        }
        private class FPGXCX_data
        {
            /// <summary>
            /// Holds a count plus one InvoiceInfo2 object rather than a list; TotalNumber
            /// serializes as 0 until set.
            /// </summary>
            public int TotalNumber = 0;
            public InvoiceInfo2 fpxx = new InvoiceInfo2();
        }
        /// <summary>
        /// Amounts stay strings, while status and source codes are ints that serialize as 0 when
        /// unset.
        /// </summary>
        private class InvoiceInfo2 : gxfp_base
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
        /// <summary>
        /// 江西国密发票勾选查询
        /// </summary>
        /// <param name="data"></param>
        public string FPGXCX(string data)
        {
            FPGXCX_res res = new FPGXCX_res();
            // The request's int fields (gxzt, sjlx, fpzt, glzt) read as 0 when absent from the
            // JSON.
            FPGXCX_req req = JsonConvert.DeserializeObject<FPGXCX_req>(data);
            return JsonConvert.SerializeObject(res);
        }

        private class GX_req
        {
            /// <summary>
            /// Both QRGX and QXGX parse into this type. A missing GxFp key leaves the empty list
            /// rather than null.
            /// </summary>
            public List<GxFpItem> GxFp = new List<GxFpItem>();
        }
        /// <summary>
        /// Adds fpse to the shared base fields for each invoice being selected or unselected.
        /// </summary>
        private class GxFpItem : gxfp_base
        {
            public string fpse;
        }
        /// <summary>
        /// 确认勾选
        /// </summary>
        /// <param name="data"></param>
        public string QRGX(string data)
        {
            ModelBase res = new ModelBase();
            // Same request type as QXGX; only the method called tells a selection from a
            // cancellation.
            GX_req req = JsonConvert.DeserializeObject<GX_req>(data);

            return JsonConvert.SerializeObject(res);
        }
        /// <summary>
        /// 取消勾选
        /// </summary>
        /// <param name="data"></param>
        public string QXGX(string data)
        {
            ModelBase res = new ModelBase();
            // Parses the same GxFp list shape as QRGX.
            GX_req req = JsonConvert.DeserializeObject<GX_req>(data);

            return JsonConvert.SerializeObject(res);
        }

        private class TJ_req
        {
            /// <summary>
            /// tjbz is an int and reads as 0 when absent.
            /// </summary>
            public int tjbz;
            public string qysh = "";
        }
        /// <summary>
        /// 统计
        /// </summary>
        /// <param name="data"></param>
        public string TJ(string data)
        {
            TJ_res res = new TJ_res();
            TJ_req req = JsonConvert.DeserializeObject<TJ_req>(data);

            return JsonConvert.SerializeObject(res);
        }
        private class TJ_res : ModelBase
        {
            public TJ_data data = new TJ_data();
        }
        /// <summary>
        /// sqtjsj is a string; both statistics lists start empty.
        /// </summary>
        private class TJ_data
        {
            public string sqtjsj;
            public List<StatResult> tjjg = new List<StatResult>();
            public List<QrqmStatResult> qrqmtjjg = new List<QrqmStatResult>();
        }

        private class QRQM_req
        {
            /// <summary>
            /// Carried in the request JSON as a plain string field, next to qysh and the statistics
            /// the confirmation covers.
            /// </summary>
            public string password;
            public string qysh = "";
            public List<QrqmStatResult> qrqmtjjg = new List<QrqmStatResult>();
        }
        /// <summary>
        /// 发票勾选确认
        /// </summary>
        /// <param name="data"></param>
        public string QRQM(string data)
        {
            ModelBase res = new ModelBase();
            // The qrqmtjjg entries reuse QrqmStatResult, where counts and amounts are strings.
            QRQM_req req = JsonConvert.DeserializeObject<QRQM_req>(data);

            return JsonConvert.SerializeObject(res);
        }
        private class QRQMIsSet_req
        {
            public string qysh = "";
            public etax_req etax = new etax_req();
        }
        /// <summary>
        /// 发票勾选确认前置
        /// 该接口用于发票勾选确认接口调用之前，由前置系统单击调用，以确认发票勾选前置系统信息已维护或已配置。
        /// </summary>
        /// <param name="data"></param>
        public string QRQMIsSet(string data)
        {
            ModelBase res = new ModelBase();
            // etax stays non-null even when the JSON omits it, because of its initializer.
            QRQMIsSet_req req = JsonConvert.DeserializeObject<QRQMIsSet_req>(data);

            return JsonConvert.SerializeObject(res);
        }

        private class UPssq_req
        {
            public string qysh = "";
        }
        private class UPssq_res: ModelBase
        {
            public UPssq_data data = new UPssq_data();
        }
        /// <summary>
        /// Tax period and range fields are all strings and serialize as null until set.
        /// </summary>
        private class UPssq_data
        {
            public string ssq;
            public string dqjzrq;
            public string gxfwq;
            public string gxfwz;
        }
        /// <summary>
        /// 刷新税款所属期
        /// </summary>
        /// <param name="data"></param>
        public string UPssq(string data)
        {
            // An empty qysh stays "" from its initializer when the JSON omits it.
            UPssq_res res = new UPssq_res();
            UPssq_req req = JsonConvert.DeserializeObject<UPssq_req>(data);

            return JsonConvert.SerializeObject(res);
        }
    }
}
