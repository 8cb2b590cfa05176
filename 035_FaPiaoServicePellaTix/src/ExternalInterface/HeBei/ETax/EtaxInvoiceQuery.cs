/*
 * Two static methods post a JSON-serialized request object with a login ticket to the tax service
 * and retry the post up to three times until a reply that is not empty arrives. They then parse
 * the JSON reply into the nested data classes below. Both report success through a bool return and
 * a failure reason through an out error string. Each sets its out object to a fresh empty instance
 * before any request, so the out object is assigned even when the call fails. SummaryQuery and
 * InvoiceDetailQuery are the objects sent, while getHzxx and DetailResponse, both built on the
 * shared Base envelope, are the replies received. The only state shared between calls is the fixed
 * base address and the log file name.
 */
using System;
using System.Collections.Generic;
using FaPiaoService.PellaTix.CommonBase;
namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.ETax
{
    class EtaxInvoiceQuery
    {
        /// <summary>
        /// Name passed to LogHelper.Log when a reply cannot be parsed; the exception text and the
        /// raw reply are written under it.
        /// </summary>
        private static string LogFileName = "dkfpxxcs";
        /// <summary>
        /// Base address to which each method appends its endpoint path; the trailing slash is
        /// needed because the paths are joined by plain string concatenation.
        /// </summary>
        static string url = "https://etax.hebei.chinatax.gov.cn/yhs-web/api/";
        /// <summary>
        /// 获取发票列表
        /// </summary>
        public static bool GetInvoiceSummary(string qysh, string dzswjTgc, SummaryQuery Hzxx, out string error, out InvoiceDetail fp)
        {
            // The out values are set first so every return path leaves them assigned, with fp an
            // empty InvoiceDetail whenever the call fails.
            error = ""; fp = new InvoiceDetail();
            string sUrlQuery = "";
            // Up to three posts in a row, with no pause between them; the loop stops at the first
            // reply that is not empty, so a reply carrying a service error still ends the retries
            // and is handled below rather than retried.
            for (int j = 0; j < 3; j++)
            {
                sUrlQuery = ETaxTool.HttpPost_Tgc(url + "fp/fphz/getHzxx", Newtonsoft.Json.JsonConvert.SerializeObject(Hzxx), dzswjTgc, 20000);
                if (!string.IsNullOrEmpty(sUrlQuery))
                {
                    break;
                }
            }
            // Reached with an empty reply only when all three attempts returned nothing, which is
            // reported as the busy-network message rather than as a parse error.
            if (string.IsNullOrEmpty(sUrlQuery)) { error = "网络繁忙，请稍后再试"; return false; }
            try
            {
                // Any exception from here on, such as malformed JSON or a null model or value,
                // lands in the catch block below.
                getHzxx model = Newtonsoft.Json.JsonConvert.DeserializeObject<getHzxx>(sUrlQuery);
                if (model.success)
                {
                    // fpmxxx carries JSON as text inside the reply, so it is parsed a second time
                    // into a list of InvoiceDetail.
                    List<InvoiceDetail> fp_list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<InvoiceDetail>>(model.value.fpmxxx);
                    // Only the first entry is returned; an empty list throws
                    // ArgumentOutOfRangeException, which the catch block turns into the parse
                    // error.
                    fp = fp_list[0];
                }
                else
                {
                    // The service's own message is passed back unchanged, and fp stays the empty
                    // instance set at the start.
                    error = model.message;
                    return false;
                }

            }
            catch (Exception err)
            {
                // The full exception and the raw reply go to the log, while the caller sees only
                // the generic parse message.
                LogHelper.Log(LogFileName, err.ToString() + ",sUrlQuery:" + sUrlQuery);
                error = "解析异常"; return false;
            }
            return true;

        }
        /// <summary>
        /// 获取发票明细
        /// </summary>
        public static bool GetInvoiceDetails(string qysh, string dzswjTgc, InvoiceDetailQuery fpzthmx, out string error, out result_mx fp)
        {
            // Follows the same retry, empty-reply and parse-error handling as GetInvoiceSummary,
            // but returns the reply's value.result object directly with no second parse.
            error = ""; fp = new result_mx();
            string sUrlQuery = "";
            for (int j = 0; j < 3; j++)
            {
                sUrlQuery = ETaxTool.HttpPost_Tgc(url + "nsrfp/query/fpzthmxcx",
                    Newtonsoft.Json.JsonConvert.SerializeObject(fpzthmx), dzswjTgc, 20000);
                if (!string.IsNullOrEmpty(sUrlQuery))
                {
                    break;
                }
            }
            if (string.IsNullOrEmpty(sUrlQuery))
            {
                error = "网络繁忙，请稍后再试";
                return false;
            }
            try
            {
                DetailResponse model = Newtonsoft.Json.JsonConvert.DeserializeObject<DetailResponse>(sUrlQuery);
                if (model.success)
                {
                    // fp takes the deserialized result as it is, replacing the empty instance set
                    // at the start.
                    fp = model.value.result;
                }
                else
                {
                    error = model.message;
                    return false;
                }
            }

            catch (Exception err)
            {
                LogHelper.Log(LogFileName, err.ToString() + ",sUrlQuery:" + sUrlQuery);
                error = "解析异常";
                return false;
            }
            return true;
        }
        //创建请求model
        public class SummaryQuery
        {
            /// <summary>
            /// This get-only property is still written by Newtonsoft on serialization, so every
            /// summary request carries this fixed value and callers cannot change it.
            /// </summary>
            public string czlxDm { get { return "01"; } }  
            /// <summary>
            /// Every public field is serialized under its exact name, so renaming one changes the
            /// key sent to the service; fields the caller leaves alone go out with these defaults,
            /// empty strings included.
            /// </summary>
            public string dkbz = "N";
            public string fpdm = "";
            public string fphm = "";
            public string fplb = "";
            public string fplx = "00";
            public string fply = "";
            public string fpzt = "";
            public string kpyfQ = "";
            public string kpyfZ = "";
            /// <summary>
            /// The request asks for page 1 with a page size of 50 unless the caller sets these
            /// before the call.
            /// </summary>
            public int pageIndex = 1;
            public int pageSize = 50;
            public string rzzt = "";

        }
        /// <summary>
        /// 基础公共基类
        /// </summary>
        public class Base
        {
            /// <summary>
            /// success stays false when the reply omits it, so such a reply is treated as a service
            /// failure and its message is returned.
            /// </summary>
            public bool success;

            public string message = "";

            public string msgCode = "";

            public string msgParams = "";

            public resultMap resultMap;

            public string jylsh = "";
        }
        /// <summary>
        /// 发票汇总信息返回model
        /// </summary>
        public class getHzxx : Base
        {
            /// <summary>
            /// This nesting matches the reply path value.fpmxxx that GetInvoiceSummary reads.
            /// </summary>
            public value_hz value;
        }
        /// <summary>
        ///  发票汇总value
        /// </summary>
        public class value_hz
        {
            public List<SummaryItem> fphzxx = new List<SummaryItem>();

            /// <summary>
            /// Holds a JSON array as a string rather than as objects, which is why
            /// GetInvoiceSummary deserializes it separately.
            /// </summary>
            public string fpmxxx = "";

            public string fpxx = "";

            public string czlxDm = "";

            public string jgwcbz = "";

            public string fpqd = "";

            public string message = "";
        }
        public class SummaryItem
        {
            public string fplb = "";

            public string fpsl = "";

            public string tspz = "";

        }
        public class resultMap
        {
            public string sl = "";

            public string je = "";

            public string se = "";
        }
        /// <summary>
        /// 发票明细 具体信息
        /// </summary>
        public class InvoiceDetail
        {
            /// <summary>
            /// InvoiceDetail is both the out type of GetInvoiceSummary and the element type of the
            /// list parsed from fpmxxx.
            /// </summary>
            public string fplb = "";

            public List<InvoiceInfo> fpxx = new List<InvoiceInfo>();
            
        }
        /// <summary>
        /// Keys missing from the reply keep their empty-string defaults, and unknown keys are
        /// skipped under Newtonsoft's default settings; amounts and dates stay as strings and are
        /// not parsed.
        /// </summary>
        public class InvoiceInfo
        {
            public string bsfs = "";

            public string bz = "";

            public string cslxDm = "";

            public string dkXsfmc = "";

            public string dkXsfsbh = "";

            public string dkbdbs = "";

            public string fhr = "";

            public string fpbbDm = "";

            public string fpdm = "";

            public string fphm = "";

            public string fpzlmc = "";

            public string fpztBz = "";

            public string fpztDm = "";

            public string fpztWhsj = "";

            public string gfmc = "";

            public string gfsbh = "";

            public string glztDm = "";

            public string gmfdzdh = "";

            public string gmfyhzh = "";

            public string gxsj = "";

            public string hsslbz = "";

            public string hxytDm = "";

            public string je = "";

            public string jshj = "";

            public string jym = "";

            public string kjlx = "";

            public string kpjh = "";

            public string kpr = "";

            public string kprq = "";

            public string kpyf = "";

            public string mxts = "";

            /// <summary>
            /// Each invoice's line items start as an empty list, so the list is not null when the
            /// reply leaves this key out.
            /// </summary>
            public List<DetailItem> mxxx = new List<DetailItem>();

            public string rksj = "";

            public string sblxDm = "";

            public string se = "";

            public string sjjcsj = "";

            public string skm = "";

            public string skr = "";

            public string slv = "";

            public string syslbs = "";

            public string tspzDm = "";

            public string xfmc = "";

            public string xfsbh = "";

            public string xhqdBz = "";

            public string xsfdzdh = "";

            public string xsfyhzh = "";

            public string yddk = "";

            public string ydfpbz = "";

            public string yfpdm = "";

            public string yfphm = "";

            public string yxdkSe = "";

            public string zfrq = "";

        }
        /// <summary>
        /// Shape of each entry in InvoiceInfo.mxxx, likewise matched by key name and kept entirely
        /// as strings.
        /// </summary>
        public class DetailItem
        {
            public string dj = "";

            public string fpdm = "";

            public string fphm = "";

            public string ggxh = "";

            public string je = "";

            public string jkshm = "";

            public string jldw = "";

            public string kprq = "";

            public string kpyf = "";

            public string lslbs = "";

            public string mc = "";

            public string mxxh = "";

            public string qdbz = "";

            public string se = "";

            public string sjjcsj = "";

            public string sl = "";

            public string slv = "";

            public string spbm = "";

            public string wfqfbzXf = "";

            public string ydfpbz = "";

            public string yhzcbs = "";
        }
        ////发票明细查询请求参数
        public class InvoiceDetailQuery
        {
            /// <summary>
            /// Like czlxDm in SummaryQuery, this fixed value is serialized with every detail
            /// request; the fields below are sent empty unless the caller fills them.
            /// </summary>
            public string cxsf { get { return "00"; } }
            public string dkbz = "";
            public string fpdm = "";
            public string fphm = "";
            public string fplb = "";
        }
        /// <summary>
        /// Together with value_mx and result_mx, this class matches the reply path value.result
        /// that GetInvoiceDetails reads.
        /// </summary>
        public class DetailResponse : Base
        {

            public value_mx value;
        }
        public class value_mx
        {
            public result_mx result;
        }
        public class result_mx
        {
            /// <summary>
            /// hwmx starts as an empty list, but fpzt has no default and stays null if the reply
            /// lacks it.
            /// </summary>
            public InvoiceStatus fpzt;
            public List<GoodsDetail> hwmx = new List<GoodsDetail>();
        }
        public class InvoiceStatus
        {
            /// <summary>
            /// A flat mirror of the header object's keys, with every value held as a string, page
            /// numbers and amounts included.
            /// </summary>
            public string pageIndex = "";
            public string pageSize = "";
            public string yzm = "";
            public string rqq = "";
            public string rqz = "";
            public string nsrsbh = "";
            public string nsrmc = "";
            public string shxydm = "";
            public string djxh = "";
            public string dsDjxh = "";
            public string rq = "";
            public string kprq = "";
            public string fpdm = "";
            public string fphm = "";
            public string je = "";
            public string se = "";
            public string kpr = "";
            //购方名称
            public string gfmc = "";
            public string gfsbh = "";
            public string fpztdm = "";
            public string fpzt = "";
            public string fplb = "";
            public string gfdzdh = "";
            public string gfyhzh = "";
            //销方名称
            public string xfmc = "";
            public string xfsbh = "";
            public string xfdzdh = "";
            public string xfyhzh = "";
            public string jshj = "";
            public string bz = "";
            public string skm = "";
            public string fpzlDm = "";
            public string dkbz = "";
            public string dkfplbdm = "";
            public string dksquuid = "";
            public string fpzlmc = "";
            public string jym = "";
            public string lgrmc = "";
            public string fplymxuuid = "";
            public string fpme = "";
            public string ftyfp = "";
            public string lgrnsrsbh = "";
            public string slrq = "";
            public string base64pic = "";
            public string imgFileName = "";
            public string swjgmc = "";
            public string swjgdm = "";
            public string sfzhm = "";
            public string sbbh = "";
            public string gfdm = "";
            public string gfdz = "";
            public string gfdh = "";
            public string xfdm = "";
            public string xfdz = "";
            public string xfdh = "";
            public string cphm = "";
            public string djzh = "";
            public string cllx = "";
            public string clsbh = "";
            public string cpxh = "";
            public string zrdclglsmc = "";
            public string cjhj = "";
            public string jypmmc = "";
            public string jypmdz = "";
            public string jypmsbh = "";
            public string jypmdh = "";
            public string jypmyhzh = "";
            public string escyhzh = "";
            public string escdh = "";
            public string escmc = "";
            public string escsbh = "";
            public string escdz = "";
            public string kpfsbh = "";
            public string hwmc = "";
            public string ggxh = "";
            public string dw = "";
            public string hwsl = "";
            public string dj = "";
            public string hwje = "";
            public string slv = "";
            public string hwse = "";
        }
        public class GoodsDetail
        {
            //货物or劳务名称
            public string hwmc = "";
            //规格型号
            public string ggxh = "";
            //单位
            public string dw = "";
            //数量
            public string sl = "";
            //单价
            public string dj = "";
            //金额
            public string je = "";
            //税率
            public string slv = "";
            //税额
            public string se = "";
            //发票代码
            public string fpdm = "";
            //发票号码
            public string fphm = "";
            //开票日期
            public string kprq = "";
            /// <summary>
            /// The remaining keys carry no comments; like the others, they are matched by name and
            /// default to empty strings.
            /// </summary>
            public string skph = "";
            public string ghdw = "";
            public string sfzhm = "";
            public string cllx = "";
            public string cpxh = "";
            public string cd = "";
            public string hgzs = "";
            public string jkzmsh = "";
            public string sjdh = "";
            public string fdjhm = "";
            public string cjhm = "";
            public string jshj = "";
            public string xhdwmc = "";
            public string dh = "";
            public string nsrsbh = "";
            public string zh = "";
            public string dz = "";
            public string khyh = "";
            public string zzssl = "";
            public string zzsse = "";
            public string swjgdmmc = "";
            public string bhsj = "";
            public string xcrs = "";
            public string kpr = "";
        }
    }
}
