/*
 * Holds the payment detail reply: two amounts as strings, plus a list of spList entries, one per
 * tax ticket.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class PaymentDetailStatusResponse
    {
        [JsonProperty("ybtse")]
        public string PayableTaxAmount = ""; // 应补退税额
        [JsonProperty("ybtye")]
        public string PayableBalance = ""; // 应补退余额
        /// <summary>
        /// Has no attribute, so its JSON key is "spList". It starts empty, so a reply without that
        /// key leaves an empty list rather than null.
        /// </summary>
        public List<spList> spList = new List<spList>();
    }
}
