/*
 * Gives the tax period for a record query whose rows come back as queryQySbjl_res.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class queryQySbjl_req
    {
        [JsonProperty("skssqz")]
        public string TaxPeriodEnd = ""; // 税款所属期止
        [JsonProperty("skssqq")]
        public string TaxPeriodStart = ""; // 税款所属期起
    }
}
