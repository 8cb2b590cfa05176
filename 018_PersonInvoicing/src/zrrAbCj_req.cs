/*
 * Submits people for registration on behalf of one withholding agent. It carries the agent's
 * taxpayer ID, registration number and name, a taxpayer type, a filing number and a list of
 * PersonInfoItem. Each person comes back as a zrrAbCj_res.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class zrrAbCj_req
    {
        [JsonProperty("kjywrnsrsbh")]
        public string IssuerTaxpayerId = ""; // 扣缴义务人纳税人识别号
        [JsonProperty("kjywrdjxh")]
        public string IssuerRegistrationNo = ""; // 扣缴义务人登记序号
        [JsonProperty("kjywrmc")]
        public string IssuerName = ""; // 扣缴义务人名称
        [JsonProperty("nsrlxDm")]
        public string TaxpayerTypeCode = ""; // 纳税人类型
        /// <summary>
        /// Keyed "ryxxLb". It starts empty, so a request sent without adding anyone serializes as
        /// [].
        /// </summary>
        [JsonProperty("ryxxLb")]
        public List<PersonInfoItem> PersonInfoList = new List<PersonInfoItem>(); // 人员信息列表
        [JsonProperty("bmbh")]
        public string ItemNumber = ""; // 备案编号
    }
}
