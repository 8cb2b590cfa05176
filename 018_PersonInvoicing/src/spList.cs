/*
 * Holds one tax ticket in PaymentDetailStatusResponse.spList: its number, status code, amount,
 * late fee, payment date and a quantity, all as strings.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class spList
    {
        [JsonProperty("dzsphm")]
        public string ElectronicTicketNo = ""; // 电子税票号码
        [JsonProperty("jsztDm")]
        public string SettlementStatusCode = ""; // 缴税状态代码
        /// <summary>
        /// Keyed "sjzje", not the "sjje" key used for the amount in jkjlcx_res, so the two types
        /// cannot share one mapping for it.
        /// </summary>
        [JsonProperty("sjzje")]
        public string ActualAmount = "";
        [JsonProperty("znj")]
        public string LateFee = ""; // 滞纳金
        [JsonProperty("jkrq")]
        public string PaymentDate = ""; // 缴款日期
        [JsonProperty("sbsl")]
        public string DeclaredQuantity = "";
    }
}
