/*
 * Plain field-only classes that Newtonsoft.Json fills from and writes back to the tax service's
 * messages. TaxQueryResponse and dkxx_detail wrap a payload with message, success and code fields.
 * jkzt_value carries lists of tax payment rows, while the buyer, deduction and goods line classes
 * each mirror a single JSON object. Fields marked with JsonProperty are matched to the service's
 * short keys and the rest by their own names, so renaming an unmarked field changes the wire
 * format. Every string starts empty, so a key absent from a message leaves the field as an empty
 * string.
 */
using System.Collections.Generic;
using System.Web;
using System.Management;
using Newtonsoft.Json;
using InterfaceModel;
using InterfaceModel.ChinaTax;




namespace FaPiaoService.PellaTix.ExternalUse.HBEtax
{
    public class TaxQueryResponse
    {
        /// <summary>
        /// Unmarked fields use their own names as JSON keys, and success is kept as text here,
        /// unlike the bool in imgcheck.
        /// </summary>
        public string message = "";
        /// <summary>
        /// Created up front so that reading value.result does not hit null when the payload key is
        /// absent.
        /// </summary>
        public jkzt_value value = new jkzt_value();
        public string success = "";
        public string msgCode = "";
        public string msgParams = "";
        /// <summary>
        /// The service's jylsh key maps to this readable name, and dkxx_detail repeats the same
        /// mapping.
        /// </summary>
        [JsonProperty("jylsh")]
        public string TransactionSerialNo = "";
    }

    public class jkzt_value
    {
        /// <summary>
        /// Both result and value hold the same row type, so rows arrive under whichever key the
        /// message uses. Newtonsoft.Json adds to these pre-created lists rather than replacing
        /// them, so deserializing into a reused instance appends rows.
        /// </summary>
        public List<jkzt_value_result>  result = new List<jkzt_value_result>();
        /// <summary>
        /// total is text, not a number, so any count comparison must parse it first.
        /// </summary>
        public string total = "";

        public List<jkzt_value_result> value = new List<jkzt_value_result>();
    }

    public class jkzt_value_result
    {
        /// <summary>
        /// Period bounds, amounts and dates all stay as the strings sent, so no date or numeric
        /// parsing happens in this class.
        /// </summary>
        [JsonProperty("skssqQ")]
        public string TaxPeriodStart = "";
        [JsonProperty("skssqZ")]
        public string TaxPeriodEnd = "";
        [JsonProperty("zsxmDm")]
        public string TaxItemCode = "";
        [JsonProperty("zsxmMc")]
        public string TaxItemName = "";  // --税种
        [JsonProperty("zspmDm")]
        public string TaxGoodsCode = "";  //--税目
        [JsonProperty("zspmMc")]
        public string TaxGoodsName = "";  // --税目
        [JsonProperty("skzlDm")]
        public string TaxTypeCode = "";
        [JsonProperty("skzlMc")]
        public string TaxTypeName = "";
        [JsonProperty("sksxDm")]
        public string TaxCategoryCode = "";
        [JsonProperty("sksxMc")]
        public string TaxCategoryName = "";
        [JsonProperty("skzt")]
        public string TaxStatus = "";  //纳税状态
        [JsonProperty("sjje")]
        public string ActualAmount = "";
        [JsonProperty("sk")]
        public string Payment = "";  //税款
        [JsonProperty("sjrq1")]
        public string ActualDate = "";
        [JsonProperty("rkrq")]
        public string EntryDate = "";
        [JsonProperty("pzzlDm")]
        public string VoucherTypeCode = "";  //凭证种类
        [JsonProperty("pzzgDm")]
        public string VoucherAuthorityCode = "";  //凭证字轨
        [JsonProperty("pzhm")]
        public string VoucherNo = ""; //凭证号码
        [JsonProperty("dzsphm")]
        public string ElectronicInvoiceNo = "";
        [JsonProperty("se")]
        public string TaxAmount = "";  //税额
    }

    public class InvoiceDeductionSummaryDto
    {
        [JsonProperty("tjlx")]
        public string StatisticsType = "";
        [JsonProperty("dkcs")]
        public string DeductionCount = "";
        [JsonProperty("dkje")]
        public string DeductionAmount = "";
        /// <summary>
        /// dkse, compareBhsJe and dayBjZzs carry no JsonProperty, so their JSON keys are these
        /// exact names and renaming them breaks the match.
        /// </summary>
        public string dkse = "";
        public string compareBhsJe = "";
        [JsonProperty("nsqxDm")]
        public string TaxpayerTypeCode = "";
        [JsonProperty("zspmDm")]
        public string TaxGoodsCode = "";
        [JsonProperty("zsl")]
        public string TaxRate = "";
        [JsonProperty("dkxse")]
        public string DeductibleTaxAmount = "";
        public string dayBjZzs = "";
    }


    /// <summary>
    /// Same envelope as TaxQueryResponse, but with a different payload type, so the two parse alike
    /// apart from value.
    /// </summary>
    public class dkxx_detail
    {
        public string message = "";
        public dkxx_detail_value value = new dkxx_detail_value();
        public string success = "";
        public string msgCode = "";
        public string msgParams = "";
        [JsonProperty("jylsh")]
        public string TransactionSerialNo = "";
    }

    public class BuyerInfoDto
    {
        [JsonProperty("ghfdjxh")]
        public string BuyerRegistrationNo = "";
        /// <summary>
        /// A seller key sits among the buyer keys, so both registration numbers are read from the
        /// same JSON object.
        /// </summary>
        [JsonProperty("xhfdjxh")]
        public string SellerRegistrationNo = "";
        [JsonProperty("ghfnsrsbh")]
        public string BuyerTaxpayerId = "";
        [JsonProperty("ghfnsrmc")]
        public string BuyerName = "";
        [JsonProperty("ghfyhzh")]
        public string BuyerBankAccount = "";
        [JsonProperty("ghfkhyhDm")]
        public string BuyerBankCode = "";
        [JsonProperty("ghfkhyhMc")]
        public string BuyerBankName = "";
        [JsonProperty("ghfdz")]
        public string BuyerAddress = "";
        [JsonProperty("ghfyhyywdmc")]
        public string BuyerBankBusinessName = "";
        [JsonProperty("ghflxdh")]
        public string BuyerPhone = "";
        [JsonProperty("ghflx")]
        public string BuyerType = "";
        [JsonProperty("ghfsfzjlxdm")]
        public string BuyerIdTypeCode = "";
        [JsonProperty("ghfZgswjDm")]
        public string BuyerTaxAuthorityCode = "";


    }

    public class hlmxPageDtoList
    {
        /// <summary>
        /// The field name doubles as its JSON key, hwlwxxDtoList. jexj and sexj are read as sent
        /// and are not summed from the lines here.
        /// </summary>
        public List<hwlwxxDtoList> hwlwxxDtoList = new List<hwlwxxDtoList>();
        [JsonProperty("jexj")]
        public string TotalAmountExclTax = "";
        [JsonProperty("sexj")]
        public string TotalTaxAmount = "";
    }

    public class hwlwxxDtoList
    {
        [JsonProperty("slv")]
        public string TaxRate = "";
        [JsonProperty("hwlwmc")]
        public string GoodsName = "";
        [JsonProperty("dwsldm")]
        public string UnitCode = "";
        [JsonProperty("dwslmc")]
        public string UnitName = "";
        /// <summary>
        /// dwsldmText has no JsonProperty, so it is read and written under its own name beside the
        /// mapped unit code.
        /// </summary>
        public string dwsldmText = "";
        [JsonProperty("hlsl")]
        public string Quantity = "";
        [JsonProperty("hldj")]
        public string UnitPrice = "";
        /// <summary>
        /// hldj and dj fill separate price fields, and je, xse and kce fill separate amounts; none
        /// is derived from the others.
        /// </summary>
        [JsonProperty("dj")]
        public string Price = "";
        [JsonProperty("je")]
        public string Amount = "";
        [JsonProperty("xse")]
        public string SalesAmount = "";
        [JsonProperty("se")]
        public string TaxAmount = "";
        [JsonProperty("kce")]
        public string DeductibleAmount = "";
        [JsonProperty("ggxh")]
        public string Specification = "";
        [JsonProperty("jldwmc")]
        public string MeasureUnitName = "";
        [JsonProperty("spbm")]
        public string GoodsCode = "";
        [JsonProperty("spmc")]
        public string ProductName = "";
        [JsonProperty("fpdm")]
        public string InvoiceCode = "";
        [JsonProperty("fphm")]
        public string InvoiceNo = "";
        [JsonProperty("pzBz")]
        public string VoucherRemark = "";
    }

    public class imgcheck
    {
        public string message = "";
        public string value = "";
        /// <summary>
        /// Defaults to false, so a reply without a success key reads as a failure.
        /// </summary>
        public bool success = false;
    }

    /// <summary>
    /// Same total-plus-result layout as jkzt_value, but without its second list.
    /// </summary>
    public class value
    {
        public List<result> result = new List<result>();
        public string total = "";
    }
}
