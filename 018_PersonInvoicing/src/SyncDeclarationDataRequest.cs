using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    /// <summary>
    /// Requests a sync of declaration data for a tax period, a registration number and a filing
    /// number, plus a string flag sent as "sftshqqtbmsj".
    /// </summary>
    public class SyncDeclarationDataRequest
    {
        [JsonProperty("sftshqqtbmsj")]
        public string IsFetchPriorDeclarationFlag = "";
        [JsonProperty("skssqz")]
        public string TaxPeriodEnd = ""; // 税款所属期止
        [JsonProperty("skssqq")]
        public string TaxPeriodStart = ""; // 税款所属期起
        /// <summary>
        /// Has no attribute, so this serial number is sent under the key "yblsh" itself.
        /// </summary>
        public string yblsh = ""; // 申报流水号
        [JsonProperty("djxh")]
        public string RegistrationNo = ""; // 登记序号
        [JsonProperty("bmbh")]
        public string ItemNumber = ""; // 备案编号
    }
}
