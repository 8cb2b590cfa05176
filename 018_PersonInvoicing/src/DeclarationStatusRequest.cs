/*
 * Identifies one declaration for a status query by three strings sent as "sblsh", "djxh" and
 * "bmbh". Any value left unset is sent as an empty string, not omitted, because every field starts
 * as "".
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class DeclarationStatusRequest
    {
        [JsonProperty("sblsh")]
        public string DeclarationSerialNo = ""; // 申报流水号
        [JsonProperty("djxh")]
        public string RegistrationNo = ""; // 登记序号
        [JsonProperty("bmbh")]
        public string ItemNumber = ""; // 备案编号
    }
}
