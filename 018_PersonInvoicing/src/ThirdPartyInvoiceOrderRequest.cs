/*
 * Places a third-party payment order for one declaration, identified by its "sbxh" sequence number
 * and tax collector code. The tax and late fee amounts are strings, so the caller must format them
 * before setting them, and an unset required field is sent as "".
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class ThirdPartyInvoiceOrderRequest
    {
        [JsonProperty("skssswjgDm")]
        public string TaxCollectorCode = ""; // 税务机关代码 必填
        [JsonProperty("sbxh")]
        public string DeclarationSeqNo = ""; // 申报序号 必填
        [JsonProperty("znj")]
        public string LateFee = ""; // 滞纳金 必填
        [JsonProperty("se")]
        public string TaxAmount = ""; // 税额 必填
    }
}
