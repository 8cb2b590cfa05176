/*
 * Describes one payable declaration returned by the third-party payment query. It carries the
 * "sbxh" sequence number that ThirdPartyInvoiceOrderRequest and PaymentDetailStatusRequest take,
 * along with its period, deadline, amounts, late-fee figures, tax office, treasury and
 * registration type. Every scalar is a string, so amounts and dates need parsing before any
 * comparison or sum.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class ThirdPartyPaymentQueryResponse
    {
        [JsonProperty("sblsh")]
        public string DeclarationSerialNo = ""; // 申报流水号
        [JsonProperty("sbxh")]
        public string DeclarationSeqNo = ""; // 申报序号
        [JsonProperty("sbrq")]
        public string DeclarationDate = ""; // 申报日期
        [JsonProperty("yzpzzlDm")]
        public string InvoiceTypeCode = ""; // 凭证种类代码
        [JsonProperty("yzpzzlmc")]
        public string InvoiceTypeName = ""; // 凭证种类名称
        [JsonProperty("skssqq")]
        public string TaxPeriodStart = ""; // 申报期起
        [JsonProperty("skssqz")]
        public string TaxPeriodEnd = ""; // 申报期止
        /// <summary>
        /// The payment deadline is stored as free text; comparing it with today's date needs a
        /// parse first.
        /// </summary>
        [JsonProperty("jkqx")]
        public string PaymentDeadline = ""; // 缴款期限
        /// <summary>
        /// The payable tax and the balance are separate keys, so one can be present while the other
        /// is "".
        /// </summary>
        [JsonProperty("ybtse")]
        public string PayableTaxAmount = ""; // 应补退税额
        [JsonProperty("ybtye")]
        public string PayableBalance = ""; // 应补退余额
        /// <summary>
        /// Has no comment of its own and is sent under "xnZnj". It is a string like the other
        /// late-fee figures, so "" means absent, not zero.
        /// </summary>
        [JsonProperty("xnZnj")]
        public string NewLateFee = "";
        [JsonProperty("znts")]
        public string LateDays = ""; // 滞纳天数
        [JsonProperty("znjzsl")]
        public string LateFeeRate = ""; // 滞纳金折算率
        [JsonProperty("skssswjgDm")]
        public string TaxCollectorCode = ""; // 税款所属税务机关代码
        [JsonProperty("skssswjgmc")]
        public string TaxCollectorName = ""; // 税款所属税务机关名称
        [JsonProperty("skgkDm")]
        public string TreasuryCode = ""; // 税款国库代码
        [JsonProperty("skgkmc")]
        public string TreasuryName = ""; // 税款国库名称
        [JsonProperty("djzclxDm")]
        public string RegistrationTypeCode = ""; // 登记注册类型代码
        [JsonProperty("djzclxmc")]
        public string RegistrationTypeName = ""; // 登记注册类型名称
        /// <summary>
        /// Keyed "sbbStZnjDjskDTOs". Its elements are typed object, so each detail arrives as an
        /// untyped JSON token rather than a model class.
        /// </summary>
        [JsonProperty("sbbStZnjDjskDTOs")]
        public List<object> LateFeeDetails = new List<object>();
    }
}
