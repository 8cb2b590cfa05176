/*
 * Gives the date range for a payment record query; the results come back as jkjlcx_res items. The
 * bounds are unchecked strings, so start after end is not rejected here.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class PaymentRecordQueryRequest
    {
        [JsonProperty("jkrqz")]
        public string PaymentDateEnd = ""; // 缴款日期止
        [JsonProperty("jkrqq")]
        public string PaymentDateStart = ""; // 缴款日期起 
    }
}
