/*
 * Builds a declaration submission: period bounds, taxpayer, business type, office, declaration
 * type, registration number and filing number. It also holds two serial-number fields and a
 * payload string sent as "ywbw". The reply is read as kjsbjgHq_res.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class kjsbbs_req
    {
        [JsonProperty("skssqz")]
        public string TaxPeriodEnd = ""; // 税款所属期止
        [JsonProperty("skssqq")]
        public string TaxPeriodStart = ""; // 税款所属期起
        /// <summary>
        /// Two serial-number fields exist here: "ysblsh", set here, and the unattributed yblsh
        /// below, which is sent under the key "yblsh". They are independent, so setting one does
        /// not fill the other.
        /// </summary>
        [JsonProperty("ysblsh")]
        public string OriginalSerialNo = ""; // 原申报流水号
        [JsonProperty("nsrsbh")]
        public string TaxpayerId = ""; // 投资方/自然人（扣缴义务）纳税人识别号
        [JsonProperty("ywlxDm")]
        public string BusinessTypeCode = ""; // 业务类型代码
        [JsonProperty("swjgDm")]
        public string TaxOfficeCode = ""; // 机构代码
        public string yblsh = "";
        /// <summary>
        /// The business payload travels as one string under "ywbw". Any nested content must already
        /// be serialized text, or it will not be embedded as JSON.
        /// </summary>
        [JsonProperty("ywbw")]
        public string BusinessSection = "";
        [JsonProperty("sblx")]
        public string DeclarationType = ""; // 申报类型代码
        [JsonProperty("djxh")]
        public string RegistrationNo = ""; // 登记序号
        [JsonProperty("bmbh")]
        public string ItemNumber = ""; // 备案编号
    }
}
