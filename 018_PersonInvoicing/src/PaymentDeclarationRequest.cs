/*
 * Builds a payment declaration request from a tax period, a business type, a tax office, a serial
 * number and a filing number, all held as plain strings. Newtonsoft.Json writes each field under
 * its short attribute key. No date format is checked here, so the caller must supply the period
 * bounds in the form the receiving service expects.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class PaymentDeclarationRequest
    {
        [JsonProperty("skssqz")]
        public string TaxPeriodEnd = ""; // 税款所属期止
        [JsonProperty("skssqq")]
        public string TaxPeriodStart = ""; // 税款所属期起
        [JsonProperty("ywlxDm")]
        public string BusinessTypeCode = ""; // 业务类型代码
        [JsonProperty("swjgDm")]
        public string TaxOfficeCode = ""; // 税务机关代码
        [JsonProperty("sblsh")]
        public string DeclarationSerialNo = ""; // 申报流水号
        [JsonProperty("bmbh")]
        public string ItemNumber = ""; // 备案编号
    }
}
