/*
 * Receives a declaration status, keyed by the same "djxh" and "sblsh" pair used in
 * DeclarationStatusRequest. Any key missing from the reply leaves its field at "".
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class DeclarationStatusResponse
    {
        [JsonProperty("djxh")]
        public string RegistrationNo = ""; // 登记序号
        [JsonProperty("sblsh")]
        public string DeclarationSerialNo = ""; // 申报流水号
        [JsonProperty("sbjlzt")]
        public string DeclarationRecordStatus = ""; // 申报记录状态
    }
}
