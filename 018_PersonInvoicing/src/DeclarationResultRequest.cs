/*
 * Carries the request for a declaration's result: the original serial number travels under the
 * JSON key "yblsh", because that field has no attribute, and the registration number travels under
 * "djxh".
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class DeclarationResultRequest
    {
        public string yblsh = ""; // 原申报流水号
        [JsonProperty("djxh")]
        public string RegistrationNo = ""; // 登记序号
    }
}
