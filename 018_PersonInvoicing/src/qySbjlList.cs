/*
 * Is one nested record inside queryQySbjl_res.qySbjlList, with the same sixteen keys as its parent
 * but no further nesting.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class qySbjlList
    {
        [JsonProperty("skssqq")]
        public string TaxPeriodStart = ""; // 税款所属期起
        [JsonProperty("skssqz")]
        public string TaxPeriodEnd = ""; // 税款所属期止
        [JsonProperty("ywlxDm")]
        public string BusinessTypeCode = ""; // 业务类型代码
        [JsonProperty("sbbmc")]
        public string DeclarationFormName = ""; // 申报表名称
        [JsonProperty("sbrc")]
        public string DeclarantName = ""; // 人次
        /// <summary>
        /// The income total here and the tax total on the next key are strings; summing them across
        /// records needs a parse, and "" means the key was absent.
        /// </summary>
        [JsonProperty("bqsrhjhj")]
        public string CurrentPeriodIncomeTotal = ""; // 本期收入合计
        [JsonProperty("ybtsehj")]
        public string PayableTaxTotal = ""; // 应补退税额合计
        [JsonProperty("sblx")]
        public string DeclarationType = ""; // 申报类型
        [JsonProperty("sbsj")]
        public string DeclarationTime = ""; // 申报时间
        [JsonProperty("zcsbrq")]
        public string FirstDeclarationDate = "";
        [JsonProperty("jyqdDm")]
        public string TransactionChannelCode = "";
        [JsonProperty("jyqdmc")]
        public string TransactionChannelName = "";
        [JsonProperty("sblsh")]
        public string DeclarationSerialNo = ""; // 申报流水号
        [JsonProperty("sbxh")]
        public string DeclarationSeqNo = ""; // 申报序号
        [JsonProperty("sfyz")]
        public string IsValid = "";
        [JsonProperty("ywwym")]
        public string BusinessPageCode = "";
    }
}
