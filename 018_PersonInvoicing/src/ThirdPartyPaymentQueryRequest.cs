/*
 * Queries third-party payments for several declarations at once, with their sequence numbers sent
 * as the array "sbxhs". Elements are typed object and are written as given.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class ThirdPartyPaymentQueryRequest
    {
        [JsonProperty("sbxhs")]
        public List<object> DeclarationSeqNos = new List<object>(); // 申报序号列表 
    }
}
