/*
 * Receives a declaration result: serial and sequence numbers, a result, feedback text, the period
 * and the business type. Its "sbxh" value is the sequence number that the payment requests in this
 * folder take.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class kjsbjgHq_res
    {
        [JsonProperty("sblsh")]
        public string DeclarationSerialNo = ""; // 申报流水号
        [JsonProperty("sbxh")]
        public string DeclarationSeqNo = ""; // 申报序号
        [JsonProperty("sbjg")]
        public string DeclarationResult = ""; // 申报结果
        [JsonProperty("fkxx")]
        public string FeedbackInfo = ""; // 返回信息
        [JsonProperty("skssqq")]
        public string TaxPeriodStart = ""; // 税款所属期起
        [JsonProperty("skssqz")]
        public string TaxPeriodEnd = ""; // 税款所属期止
        /// <summary>
        /// Holds a string flag for whether payment is required; its text is compared as given, not
        /// as a bool.
        /// </summary>
        [JsonProperty("sfxyjk")]
        public string IsPaymentRequired = ""; // 是否需要缴款
        [JsonProperty("ywlxDm")]
        public string BusinessTypeCode = ""; // 业务类型代码
    }
}
