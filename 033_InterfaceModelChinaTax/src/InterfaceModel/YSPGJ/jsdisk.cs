/*
 * Holds the JSON shape of a tax-disk status record. jsdisk groups one InvoiceTypeInfo per invoice
 * kind with an OtherInfo and a TaxInfo section. Newtonsoft.Json fills each member from the key
 * named in its JsonProperty attribute, or from the member's own name where no attribute is given.
 * Every string starts as "" and every nested object is created up front, so a reply that leaves
 * out a key or a whole section gives empty strings rather than null. Only an explicit JSON null
 * replaces these starting values.
 */
using Newtonsoft.Json;

namespace InterfaceModel.YSPGJ
{
    public class OtherInfo
    {
        /// <summary>
        /// Read from the key kpbb; the C# name plays no part in matching, so it can be renamed, but
        /// the attribute string cannot change without changing which key fills it.
        /// </summary>
        [JsonProperty("kpbb")]
        public string IssueVersion = "";
    }
    public class TaxInfo
    {
        /// <summary>
        /// 产品类型
        /// </summary>
        [JsonProperty("cplx")]
        public string ProductType = "";
        /// <summary>
        /// This field has no JsonProperty attribute, and neither do jssbdqrq and lxsx. Each is
        /// matched to the JSON key spelled like the field and is written back under exactly that
        /// name on serialization, so renaming any of them breaks the mapping.
        /// </summary>
        public string dyzlxfpkjsj = "";
        /// <summary>
        /// 分机号
        /// </summary>
        [JsonProperty("fjh")]
        public string MachineNumber = "";
        /// <summary>
        /// 发行地区编号
        /// </summary>
        [JsonProperty("fxdqbh")]
        public string TaxBureauCode = "";
        /// <summary>
        /// 金税盘编号
        /// </summary>
        [JsonProperty("jspbh")]
        public string DiskNumber = "";
        public string jssbdqrq = "";
        public string lxsx = "";
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        [JsonProperty("nsrsbh")]
        public string TaxpayerId = "";
        /// <summary>
        /// 纳税人性质
        /// </summary>
        [JsonProperty("nsrxz")]
        public string TaxpayerType = "";
    }
    public class InvoiceTypeInfo
    {
        /// <summary>
        /// None of these fields has an attribute, so each binds to the key of the same name. Every
        /// value is left as text for the reader to parse.
        /// </summary>
        public string cbqkzt = "";
        public string csqsrq = "";
        public string dzkpxe = "";
        public string lxsyje = "";
        public string lxxe = "";
        public string scbsrq = "";
        public string sfdcsq = "";
        public string sfdssq = "";
        public string ssrq = "";
    }
    /// <summary>
    /// Root object of the reply. Its five InvoiceTypeInfo members share one type and differ only in
    /// the key each one reads from.
    /// </summary>
    public partial class jsdisk
    {
        /// <summary>
        /// 电子发票
        /// </summary>
        [JsonProperty("dzfp")]
        public InvoiceTypeInfo ElectronicInvoice = new InvoiceTypeInfo();
        /// <summary>
        /// 机动车销售发票
        /// </summary>
        [JsonProperty("jdcxstyfp")]
        public InvoiceTypeInfo VehicleSpecialInvoice = new InvoiceTypeInfo();
        /// <summary>
        /// 卷式发票
        /// </summary>
        [JsonProperty("jsfp")]
        public InvoiceTypeInfo TaxInvoice = new InvoiceTypeInfo();

        /// <summary>
        /// 增值税普通发票
        /// </summary>
        [JsonProperty("zzsptfp")]
        public InvoiceTypeInfo VatGeneralInvoice = new InvoiceTypeInfo();
        /// <summary>
        /// 增值税专用发票
        /// </summary>
        [JsonProperty("zzszyfp")]
        public InvoiceTypeInfo VatSpecialInvoice = new InvoiceTypeInfo();

        /// <summary>
        /// 其他信息
        /// </summary>
        [JsonProperty("qtxx")]
        public OtherInfo OtherInfo = new OtherInfo();
        /// <summary>
        /// 税控信息
        /// </summary>
        [JsonProperty("skxx")]
        public TaxInfo TaxInfo = new TaxInfo();
    }
}
