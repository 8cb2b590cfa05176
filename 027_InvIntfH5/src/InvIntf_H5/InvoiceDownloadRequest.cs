/*
 * Plain string property bags for two request payloads: invoice download filters with paging, and a
 * signed-file query that carries one taxpayer identifier and a list of per-invoice entries. No
 * field has a default or validation, so any property left unset stays null.
 */
using System.Collections.Generic;
using System.Web;

namespace InvIntf_H5
{
    public class InvoiceDownloadRequest
    {
        public string TaxpayerId { get; set; }
        public string MachineNo { get; set; }
        public string InvoiceType { get; set; }
        public string TaxDeviceNo { get; set; }
        public string InvoiceStatus { get; set; }
        public string RefundDateFrom { get; set; }
        public string RefundDateTo { get; set; }
        public string BuyerTaxId { get; set; }
        public string SellerTaxId { get; set; }
        public string InfoTableNo { get; set; }
        public string InfoTableScope { get; set; }
        /// <summary>
        /// Paging values are strings like every other field, so a caller must format the numbers
        /// itself.
        /// </summary>
        public string pageno { get; set; }
        public string pagesize { get; set; }
    }

    public class SignFileQuery
    {
        public string NSRSBH { get; set; }
        /// <summary>
        /// The list is null until it is assigned, because the class never creates it.
        /// </summary>
        public List<SignFileQueryList> FPXX { get; set; }
    }

    public class SignFileQueryList
    {
        public string FPDM { get; set; }
        public string FPHM { get; set; }
        public string FPZL_DM { get; set; }
        public string GFMC { get; set; }
        public string GFSH { get; set; }
        public string HJSE { get; set; }
        public string KPHJJE { get; set; }
        public string KPLX { get; set; }
        public string KPRQ { get; set; }
    }
}
