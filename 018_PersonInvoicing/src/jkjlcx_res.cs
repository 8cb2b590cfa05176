/*
 * Holds one payment record returned for a PaymentRecordQueryRequest date range. It covers the
 * declaration number and period, the voucher type, the payment date, the ticket number, the tax
 * type, the amount and the payment method, all as strings.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class jkjlcx_res
    {
        [JsonProperty("sbxh")]
        public string DeclarationSeqNo = ""; // 申报序号
        [JsonProperty("skssqq")]
        public string TaxPeriodStart = ""; // 税款所属期起
        [JsonProperty("skssqz")]
        public string TaxPeriodEnd = ""; // 税款所属期止
        [JsonProperty("yzpzzlDm")]
        public string InvoiceTypeCode = ""; // 原凭证种类代码
        /// <summary>
        /// This "zsYzpzzlDm" value and the "zsSbxh" value below form a second voucher type and
        /// sequence number pair. They sit beside the record's own "yzpzzlDm" and "sbxh", and the
        /// two pairs are separate keys.
        /// </summary>
        [JsonProperty("zsYzpzzlDm")]
        public string ReferenceInvoiceTypeCode = ""; // （主）原凭证种类代码
        [JsonProperty("jkrq")]
        public string PaymentDate = ""; // 缴款日期
        [JsonProperty("dzsphm")]
        public string ElectronicTicketNo = ""; // 电子税票号码
        [JsonProperty("skzlDm")]
        public string TaxTypeCode = ""; // 税款种类代码
        /// <summary>
        /// The amount is text; summing records needs a parse, and an absent key leaves "" rather
        /// than 0.
        /// </summary>
        [JsonProperty("sjje")]
        public string ActualAmount = ""; // 实际金额
        [JsonProperty("zsSbxh")]
        public string ReferenceDeclarationSeqNo = ""; // （主）申报序号
        [JsonProperty("skjnfsDm")]
        public string PaymentMethodCode = ""; // 税款缴纳方式代码
        [JsonProperty("skjnfsmc")]
        public string PaymentMethodName = ""; // 税款缴纳方式名称
    }
}
