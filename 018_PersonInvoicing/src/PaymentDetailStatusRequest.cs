/*
 * Asks for the payment detail status of one declaration, picked by the "sbxh" sequence number that
 * kjsbjgHq_res and ThirdPartyPaymentQueryResponse return, together with counterparty, taxpayer
 * type and archive keys.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class PaymentDetailStatusRequest
    {
        [JsonProperty("btzdwdjxh")]
        public string CounterpartyRegistrationNo = ""; // 被投资单位登记序号
        [JsonProperty("nsrlxDm")]
        public string TaxpayerTypeCode = ""; // 纳税人类型代码
        [JsonProperty("nsrdah")]
        public string TaxpayerArchiveNo = ""; // 纳税人档案号
        [JsonProperty("sbxh")]
        public string DeclarationSeqNo = ""; // 申报序号
    }
}
