/*
 * Plain data classes that Newtonsoft.Json fills from the online declaration service's JSON and
 * writes back to it; none of them holds logic or validation. Properties with no attribute use
 * their own name as the JSON key, and JsonProperty maps the others to the service's short keys.
 * CustomerInfo nests a CustomerDetailInfo for its tax authorization. PackageData<T> wraps any
 * result type with a code and a fixed product type. The employee and declaration packs each carry
 * one customer's or sub-task's records.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS
{
    /// <summary>
    /// Tax authorization details; dates, states and flags stay as raw strings, so any parsing or
    /// comparing is left to the caller.
    /// </summary>
    public class CustomerDetailInfo
    {
        public string businessHotline { get; set; }
        public string isRenewalArea { get; set; }
        public string isNewArea { get; set; }
        public string authState { get; set; }
        public string serviceName { get; set; }
        /// <summary>
        /// The JSON key "nsrsbh" fills TaxpayerId, so the property can be renamed freely, but
        /// changing the attribute text breaks the mapping.
        /// </summary>
        [JsonProperty("nsrsbh")]
        public string TaxpayerId { get; set; }
        public string saasId { get; set; }
        [JsonProperty("cpbMc")]
        public string ProductPackageName { get; set; }
        [JsonProperty("cpbId")]
        public string ProductPackageId { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public string msg { get; set; }
        public string authAreaCode { get; set; }
    }

    public class CustomerInfo
    {
        public string customerId { get; set; }
        public string customerName { get; set; }
        public string customerNo { get; set; }
        public string taxNo { get; set; }
        public string completed { get; set; }
        public string registered { get; set; }
        public string addedTaxType { get; set; }
        public string provincialCode { get; set; }
        public string areaCode { get; set; }
        public string isPoi { get; set; }
        public string declarationMode { get; set; }
        /// <summary>
        /// Typed as object, so Newtonsoft fills each entry with a JToken, such as a JObject for a
        /// JSON object, rather than a typed class.
        /// </summary>
        public List<object> declarationList { get; set; }
        /// <summary>
        /// Stays null when the JSON has no "iitAuthDetail" key.
        /// </summary>
        public CustomerDetailInfo iitAuthDetail { get; set; }
    }

    /// <summary>
    /// The caller picks T when deserializing, for example PackageData&lt;YuanGongPack&gt; for an
    /// employee roster.
    /// </summary>
    public class PackageData<T>
    {
        /// <summary>
        /// A public field rather than a property, which Newtonsoft still serializes. Every outgoing
        /// package carries this value unless it is changed, and incoming JSON with this key
        /// overwrites it.
        /// </summary>
        public string productType = "yqdz";
        public string code { get; set; }
        public T result { get; set; }
    }

    /// <summary>
    /// Employee roster for one customer and task, read from the "ygjcxx" key.
    /// </summary>
    public class YuanGongPack
    {
        public string customerName { get; set; }
        public string taxNo { get; set; }
        public string taskId { get; set; }
        [JsonProperty("ygjcxx")]
        public List<YuanGong> Employees { get; set; }
    }

    /// <summary>
    /// Salary-income result for one sub-task, read from the "qysh" and "gzxj" keys.
    /// </summary>
    public class ZongHeSuoDePack
    {
        public string taskSubId { get; set; }
        [JsonProperty("qysh")]
        public string EnterpriseCode { get; set; }
        [JsonProperty("gzxj")]
        public ZongHeSuoDe SalaryIncome { get; set; }

    }

    /// <summary>
    /// Business-income counterpart of ZongHeSuoDePack, which reads "scjy" where that class reads
    /// "gzxj".
    /// </summary>
    public class ShengChanJingYingPack
    {
        public string taskSubId { get; set; }
        [JsonProperty("qysh")]
        public string EnterpriseCode { get; set; }
        [JsonProperty("scjy")]
        public JingYingSuoDe OperatingDetail { get; set; }

    }

    public class YuanGong
    {
        public string employeeNumber { get; set; }
        public string name { get; set; }
        public string licenseTypeCode { get; set; }
        public string licenseTypeName { get; set; }
        public string licenseNumber { get; set; }
        public string nationalityCode { get; set; }
        public string nationalityName { get; set; }
        public string phone { get; set; }
        public string employedDate { get; set; }
        public string resignDate { get; set; }
        public string gender { get; set; }
        public string birthday { get; set; }
        public string state { get; set; }
        public string employmentType { get; set; }
        public string isMartyr { get; set; }
        public string isBereavedGaffer { get; set; }
        public string isDeductDeduction { get; set; }
        public string submissionState { get; set; }
        public string authenticationState { get; set; }
        public string educationType { get; set; }
        /// <summary>
        /// Typed as object, so a JSON number arrives as long or double and a JSON string as string;
        /// callers must check the type before using it.
        /// </summary>
        public Object personInvestment { get; set; }
        public Object personInvestmentRatio { get; set; }
        public string taxNo { get; set; }
        public string registrationNumber { get; set; }
        public string archiveNumber { get; set; }
        public string remark { get; set; }
    }

    /// <summary>
    /// Declaration summary for one period; income is a double, so amounts can pick up
    /// floating-point rounding.
    /// </summary>
    public class ZongHeSuoDe
    {
        public string period { get; set; }
        public string declarationShowType { get; set; }
        public string declarationState { get; set; }
        public int taxCount { get; set; }
        public string declarationChannel { get; set; }
        public string declarationKind { get; set; }
        public double income { get; set; }
        public int refundTax { get; set; }
        public Object actualTax { get; set; }
        public string correctDeclarationType { get; set; }
        public string correctDeclarationCode { get; set; }
        public string invalidDeclarationCode { get; set; }
        public string declarationTime { get; set; }
        public string declarationSerialNumber { get; set; }
        public string declarationStreamNumber { get; set; }
        /// <summary>
        /// This list and the next are filled from separate JSON keys, and each has its own item
        /// type.
        /// </summary>
        public List<ZongHeSuoDe1> declarationIncomeList { get; set; }
        public List<ZongHeSuode2> declarationIncomeLwbcList { get; set; }
    }

}
