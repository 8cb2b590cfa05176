/*
 * Maps red invoice application data (FPRedXX and its line items) onto SaaS JSON request models and
 * calls SaaSHttpFile.H5_Invoice_Red_Req to submit, upload, cancel or download. Each method returns
 * the HTTP helper's bool, and on failure copies the helper's message into the out error. The first
 * InvoiceRed_Submit chains three steps: submit, upload, then a result query through
 * Tax_Control_Req.TaxControlOperationResult, keyed by the ywlsh read from the upload's JSON reply.
 * InvoiceRed_Download ends with the same query. The second submit overload and InvoiceRed_Update
 * expose submit and upload as separate calls, in the order the chained version uses.
 */
using Newtonsoft.Json.Linq;
using PublicInterface;
using PublicInterface.InterfaceModel;
using System.Text;

namespace Saas_H5_Interface.H5_Saas
{
    class H5_Invoice_Red
    {
        /// <summary>
        /// taxResult stays null unless both submit and upload succeed. After that point, error
        /// comes from TaxControlOperationResult instead of from msg.
        /// </summary>
        public static bool InvoiceRed_Submit(FPRedXX redXXItem, out TaxControlOperation taxResult, out string error)
        {
            taxResult = null;
            error = "";

            var redReqItem = new SaaSJsonModel.H5_RedInvoice_Submit();
            // The header is copied field by field from redXXItem. czlx is fixed to "0", and byzd1
            // and byzd2 are sent blank.
            var redItem = new SaaSJsonModel.H5_RedInvoice_SubmitItem
            {
                nsrsbh = redXXItem.nsrsbh,
                fjh = redXXItem.fjh,
                fpzl = redXXItem.fpzl,
                xxblsh = redXXItem.xxblsh,
                xxblx = redXXItem.xxblx,
                yfpdm = redXXItem.yfpdm,
                yfphm = redXXItem.yfphm,
                szlb = redXXItem.szlb,
                kprq = redXXItem.kprq,
                date = redXXItem.date,
                xfsh = redXXItem.xfsh,
                xfmc = redXXItem.xfmc,
                gfsh = redXXItem.gfsh,
                gfmc = redXXItem.gfmc,
                hjje = redXXItem.hjje,
                hjse = redXXItem.hjse,
                reqmemo = redXXItem.reqmemo,
                bmbbh = redXXItem.bmbbh,
                yysbz = redXXItem.yysbz,
                jbr = redXXItem.jbr,

                czlx = "0",
                byzd1 = string.Empty,
                byzd2 = string.Empty,
            };
            redReqItem.hzzpsqb_txx = redItem;

            // Creates one detail entry per element of redXXItem.redItem. The array must be
            // non-null; an empty array sends an empty detail list.
            redReqItem.hzzpsqb_mx = new SaaSJsonModel.H5_RedInvoice_SubmitMX[redXXItem.redItem.Length];
            for (int i = 0; i < redXXItem.redItem.Length; i++)
            {
                redReqItem.hzzpsqb_mx[i] = new SaaSJsonModel.H5_RedInvoice_SubmitMX
                {
                    xmmc = redXXItem.redItem[i].xmmc,
                    jldw = redXXItem.redItem[i].jldw,
                    ggxh = redXXItem.redItem[i].ggxh,
                    xmsl = redXXItem.redItem[i].xmsl,
                    xmdj = redXXItem.redItem[i].xmdj,
                    spbm = redXXItem.redItem[i].spbm,
                    qyzxbm = redXXItem.redItem[i].qyzxbm,
                    sfyhzc = redXXItem.redItem[i].sfyhzc,
                    yhzcnr = redXXItem.redItem[i].yhzcnr,
                    xmje = redXXItem.redItem[i].xmje,
                    lslbs = redXXItem.redItem[i].lslbs,
                    kce = redXXItem.redItem[i].kce,
                    sl = redXXItem.redItem[i].sl,
                    se = redXXItem.redItem[i].se
                };
            }
            StringBuilder msg = new StringBuilder();

            // msg is an out argument, so the helper supplies the builder that is read afterwards.
            bool result = SaaSHttpFile.H5_Invoice_Red_Req.RedInvoiceApplication_Submit(redReqItem, out msg);

            if (result)
            {
                // Upload reuses the header's nsrsbh, fjh and xxblsh, with an empty fourth
                // argument.
                result = SaaSHttpFile.H5_Invoice_Red_Req.RedInvoiceApplication_Upload(redXXItem.nsrsbh, redXXItem.fjh, redXXItem.xxblsh, "", out msg);
                if (result)
                {
                    // The reply must be a JSON object with a ywlsh property. A parse failure or a
                    // missing property throws out of this method instead of being reported through
                    // error.
                    JObject rlt = Newtonsoft.Json.Linq.JObject.Parse(msg.ToString());

                    TaxControlOperation taxinfo = new TaxControlOperation();
                    taxinfo.nsrsbh = redXXItem.nsrsbh;
                    taxinfo.fjh = redXXItem.fjh;
                    taxinfo.ywlsh = rlt["ywlsh"].ToString();

                    taxResult = taxinfo;

                    // taxResult is passed by ref, so the caller receives whatever this call leaves
                    // in it, and the call's bool becomes the method's result.
                    result = SaaSHttpFile.Tax_Control_Req.TaxControlOperationResult(ref taxResult, 1, out error);
                }
                else
                {
                    error = msg.ToString();
                }
            }
            else
            {
                error = msg.ToString();
            }

            return result;
        }
        /// <summary>
        /// On success, ywlsh is read from the JSON reply. On failure it stays "" and error holds
        /// the helper's message.
        /// </summary>
        public static bool InvoiceRed_Cancel(string nsrsbh, string fjh, string xxblsh, string xxbbh, out string ywlsh, out string error)
        {
            ywlsh = "";
            error = "";

            StringBuilder msg = new StringBuilder();
            bool result = SaaSHttpFile.H5_Invoice_Red_Req.RedInvoiceApplication_Cancel(nsrsbh, fjh, xxblsh, xxbbh, out msg);

            if (result)
            {
                JObject rlt = JObject.Parse(msg.ToString());
                ywlsh = rlt["ywlsh"].ToString();
            }
            else
            {
                error = msg.ToString();
            }

            return result;
        }
        /// <summary>
        /// Queries downloaded applications, then resolves the returned ywlsh through the same
        /// TaxControlOperationResult call as the chained submit.
        /// </summary>
        public static bool InvoiceRed_DownLoad(FPRedXXDownLoadInfo downReq, out TaxControlOperation taxResult, out string error)
        {
            taxResult = null;
            error = "";
            bool result = false;
            // These are the fallbacks when the request leaves paging blank or whitespace. For
            // example, pagesize "" becomes "10", while "20" is kept.
            int pageNo = 1, pageSize = 10;
            var redReqItem = new SaaSJsonModel.H5_RedInvoice_Download
            {
                nsrsbh = downReq.nsrsbh,
                fjh = downReq.fjh,
                fpzl = downReq.fpzl,
                jspbh = downReq.jspbh,
                yqzt = downReq.yqzt,
                tkrq_q = downReq.tkrq_q,
                tkrq_z = downReq.tkrq_z,
                gfsh = downReq.gfsh,
                xfsh = downReq.xfsh,
                xxbbh = downReq.xxbbh,
                xxbfw = downReq.xxbfw,
                pageno = (string.IsNullOrWhiteSpace(downReq.pageno) ? pageNo.ToString() : downReq.pageno),
                pagesize = (string.IsNullOrWhiteSpace(downReq.pagesize) ? pageSize.ToString() : downReq.pagesize)
            };
            StringBuilder msg = new StringBuilder();

            result = SaaSHttpFile.H5_Invoice_Red_Req.RedInvoiceApplication_Download(redReqItem, out msg);
            if (result)
            {
                JObject rlt = JObject.Parse(msg.ToString());

                TaxControlOperation taxinfo = new TaxControlOperation();
                taxinfo.nsrsbh = downReq.nsrsbh;
                taxinfo.fjh = downReq.fjh;
                // This has the same JSON requirement as the submit flow: a reply without ywlsh
                // throws here.
                taxinfo.ywlsh = rlt["ywlsh"].ToString();

                taxResult = taxinfo;
                result = SaaSHttpFile.Tax_Control_Req.TaxControlOperationResult(ref taxResult, 1, out error);
            }
            else
            {
                error = msg.ToString();
            }

            return result;
        }

        /// <summary>
        /// Performs only the submit step, with the same field mapping as the first overload. The
        /// overloads differ only in their out parameter type.
        /// </summary>
        public static bool InvoiceRed_Submit(FPRedXX redXX, out FPRedXXUpdateInfo updateResultInfo, out string error)
        {
            error = "";
            updateResultInfo = new FPRedXXUpdateInfo();

            var msg = new StringBuilder();

            // redItem is the same object as redXX, not a copy.
            var redItem = redXX;
            var redReqItem = new SaaSJsonModel.H5_RedInvoice_Submit();
            var redReqItemData = new SaaSJsonModel.H5_RedInvoice_SubmitItem
            {
                nsrsbh = redXX.nsrsbh,
                fjh = redXX.fjh,
                fpzl = redXX.fpzl,
                xxblsh = redItem.xxblsh,
                xxblx = redItem.xxblx,
                yfpdm = redItem.yfpdm,
                yfphm = redItem.yfphm,
                szlb = redItem.szlb,
                kprq = redItem.kprq,
                date = redItem.date,
                xfsh = redItem.xfsh,
                xfmc = redItem.xfmc,
                gfsh = redItem.gfsh,
                gfmc = redItem.gfmc,
                hjje = redItem.hjje,
                hjse = redItem.hjse,
                reqmemo = redItem.reqmemo,
                bmbbh = redItem.bmbbh,
                yysbz = redItem.yysbz,
                jbr = redItem.jbr,

                czlx = "0",
                byzd1 = string.Empty,
                byzd2 = string.Empty,
            };
            redReqItem.hzzpsqb_txx = redReqItemData;
            // Sizing uses redItem.redItem.Length, so a null line-item array throws before any
            // request is sent.
            redReqItem.hzzpsqb_mx = new SaaSJsonModel.H5_RedInvoice_SubmitMX[redItem.redItem.Length];
            for (int i = 0; i < redItem.redItem.Length; i++)
            {
                var redReqItemDataMX = new SaaSJsonModel.H5_RedInvoice_SubmitMX
                {
                    xmmc = redItem.redItem[i].xmmc,
                    jldw = redItem.redItem[i].jldw,
                    ggxh = redItem.redItem[i].ggxh,
                    xmsl = redItem.redItem[i].xmsl,
                    xmdj = redItem.redItem[i].xmdj,
                    spbm = redItem.redItem[i].spbm,
                    qyzxbm = redItem.redItem[i].qyzxbm,
                    sfyhzc = redItem.redItem[i].sfyhzc,
                    yhzcnr = redItem.redItem[i].yhzcnr,
                    xmje = redItem.redItem[i].xmje,
                    lslbs = redItem.redItem[i].lslbs,
                    kce = redItem.redItem[i].kce,
                    sl = redItem.redItem[i].sl,
                    se = redItem.redItem[i].se,
                };
                redReqItem.hzzpsqb_mx[i] = redReqItemDataMX;
            }
            bool result = SaaSHttpFile.H5_Invoice_Red_Req.RedInvoiceApplication_Submit(redReqItem, out msg);
            if (!result)
            {
                error = msg.ToString();
            }

            return result;
        }
        /// <summary>
        /// Runs only the upload step for an application already submitted under xxblsh.
        /// </summary>
        public static bool InvoiceRed_Update(string nsrsbh, string fjh, string xxblsh, out string error)
        {
            error = "";
            StringBuilder msg = new StringBuilder();
            bool result = SaaSHttpFile.H5_Invoice_Red_Req.RedInvoiceApplication_Upload(nsrsbh, fjh, xxblsh, "", out msg);
            if (!result)
            {
                error = msg.ToString();
            }
            return result;
        }

        /// <summary>
        /// Cancels like the overload above, but does not parse the reply or return ywlsh.
        /// </summary>
        public static bool InvoiceRed_Cancel(string nsrsbh, string fjh, string xxblsh, string xxbbh, out string error)
        {
            error = "";
            StringBuilder msg = new StringBuilder();
            bool result = SaaSHttpFile.H5_Invoice_Red_Req.RedInvoiceApplication_Cancel(nsrsbh, fjh, xxblsh, xxbbh, out msg);
            if (!result)
            {
                error = msg.ToString();
            }
            return result;
        }
    }
}
