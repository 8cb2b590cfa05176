/*
 * Returns one person's registration result: a code and message, the person's name and ID, the
 * country code, the taxpayer ID and archive number, and verification statuses with a rejection
 * reason. Its "sfzjhm" key matches the one in PersonInfoItem, so results can be matched back to
 * the people sent.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class zrrAbCj_res
    {
        /// <summary>
        /// These two fields have no attributes, so the reply keys are "code" and "message" as
        /// written. A missing key leaves "".
        /// </summary>
        public string code = ""; // 返回代码
        public string message = ""; // 返回信息
        [JsonProperty("xm")]
        public string PersonName = ""; // 姓名
        [JsonProperty("sfzjlxDm")]
        public string IdTypeCode = ""; // 身份证件类型代码
        [JsonProperty("sfzjhm")]
        public string IdNumber = ""; // 身份证件号码
        [JsonProperty("gjhdqszDm")]
        public string CountryRegionCode = ""; // 国籍或地区代码
        [JsonProperty("nsrsbh")]
        public string TaxpayerId = ""; // 纳税人识别号
        [JsonProperty("zrrdah")]
        public string PersonArchiveNo = ""; // 自然人档案号
        [JsonProperty("sfyzzt")]
        public string IsVerifiedStatus = "";
        [JsonProperty("yhkyzzt")]
        public string BankCardVerifyStatus = ""; // 银行账户验证结果
        [JsonProperty("btgyy")]
        public string RejectReason = ""; // 不通过原因
    }
}
