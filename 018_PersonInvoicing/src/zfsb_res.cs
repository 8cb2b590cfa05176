/*
 * Receives the outcome for one declaration, keyed by "djxh" and "sblsh", with its result string
 * under "zfjg".
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class zfsb_res
    {
        [JsonProperty("djxh")]
        public string RegistrationNo = ""; // 登记序号
        [JsonProperty("sblsh")]
        public string DeclarationSerialNo = ""; // 申报流水号
        [JsonProperty("zfjg")]
        public string PaymentResult = ""; // 作废结果
    }
}
