/*
 * Holds the JSON shapes exchanged with the tax service: a company record with computed aliases, a
 * paged list wrapper and accounting-period records. It also holds a generic code/result/message
 * envelope, declaration forms with formula details, and tax report cells grouped by table.
 * Newtonsoft.Json maps the short keys to readable property names through JsonProperty attributes.
 * CustomTaxInfo keeps raw company fields and exposes read-only views over them, so filling the raw
 * fields is what sets the aliases.
 */
using FaPiaoService.PellaTix.CommonBase.Crypto;
using FaPiaoService.PellaTix.ExternalInterface.HeBei;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace FaPiaoService.PellaTix.InternalInterface.YqdzGS.PTaxYunZhangFang
{
    /// <summary>
    /// The raw fields (taxlayerNo, companyId, areaId and the rest) are the settable source. The
    /// getter-only members are computed from them and have no setter, so Json.NET writes them out
    /// but skips them when reading. TaxNumber and TaxpayerId both return taxlayerNo, under the keys
    /// taxNo and nsrsbh. RegionCode returns the first four characters of areaId ("123400" gives
    /// "1234") and throws if areaId is null or shorter than four.
    /// </summary>
    public class CustomTaxInfo
    {
        /// <summary>
        /// 纳税人识别号（就是一般意义上的纳税人识别号。）
        /// </summary>
        [JsonProperty("taxNo")]
        public string TaxNumber { get { return taxlayerNo; } }
        /// <summary>
        /// 企业ID
        /// </summary>
        [JsonProperty("qyid")]
        public string EnterpriseId { get { return companyId; } }
        /// <summary>
        /// 企业的纳税人识别号（当前选中纳税人的纳税人识别号）
        /// </summary>
        [JsonProperty("nsrsbh")]
        public string TaxpayerId { get { return taxlayerNo; } }
        /// <summary>
        /// 企业代码
        /// </summary>
        public string qyCode { get { return companyCode; } }
        /// <summary>
        /// 企业名称
        /// </summary>
        public string qyName { get { return companyName; } }
        /// <summary>
        /// 地区编码(税务机关)
        /// </summary>
        [JsonProperty("dqbm")]
        public string RegionCode { get { return areaId.Substring(0, 4); } }
        /// <summary>
        /// 地区编码(它是在地区编码后，加了“00”)
        /// </summary>
        [JsonProperty("dqbmqx")]
        public string RegionCodeFull { get { return areaId; } }
        /// <summary>
        /// 纳税人资格代码（就是：纳税人类型（一般|小规模）。）
        /// </summary>
        [JsonProperty("nsrzgdm")]
        public string TaxpayerQualificationCode { get { return taxlayerType; } }
        /// <summary>
        /// 账套代码
        /// </summary>
        [JsonProperty("ztdm")]
        public string AccountBookCode { get; set; }
        /// <summary>
        /// 会计年份（多年时使用）
        /// </summary>
        [JsonProperty("kjnd")]
        public string AccountingYear { get; set; }
        /// <summary>
        /// 会计期间
        /// </summary>
        [JsonProperty("kjqj")]
        public string AccountingPeriod { get; set; }
        /// <summary>
        /// 纳税人有效ID
        /// </summary>
        public string taxlayerNo { get; set; }
        /// <summary>
        /// 企业ID
        /// </summary>
        public string companyId { get; set; }
        /// <summary>
        /// 企业代码
        /// 例：01
        /// </summary>
        public string companyCode { get; set; }
        /// <summary>
        /// 企业名称
        /// </summary>
        public string companyName { get; set; }
        /// <summary>
        /// 地区ID
        /// </summary>
        public string areaId { get; set; }
        /// <summary>
        /// 纳税人类型（一般|小规模）
        /// 例：0
        /// </summary>
        public string taxlayerType { get; set; }
    }

    /// <summary>
    /// One page of company records; total arrives as text, while page and size are integers.
    /// </summary>
    class CustomListResult
    {
        public int page { get; set; }
        public int size { get; set; }
        public string total { get; set; }
        public List<CustomTaxInfo> data { get; set; }
    }

    /// <summary>
    /// An accounting period record; the keys kjnd, kjqj, ndjz, zt and ztdm map to these properties,
    /// and every field but the book code is read as an integer.
    /// </summary>
    public class AccountBookPeriodInfo
    {
        [JsonProperty("kjnd")]
        public int AccountingYear { get; set; }
        [JsonProperty("kjqj")]
        public int AccountingPeriod { get; set; }
        [JsonProperty("ndjz")]
        public int YearCarryForward { get; set; }
        [JsonProperty("zt")]
        public int Status { get; set; }
        [JsonProperty("ztdm")]
        public string AccountBookCode { get; set; }
    }


    /// <summary>
    /// A generic reply envelope: code and message are text, result is typed by T, and cause stays
    /// an untyped object.
    /// </summary>
    class CommonResponse<T>
    {
        public string code { get; set; }
        public T result { get; set; }
        public string message { get; set; }
        public object cause { get; set; }
    }

    //申报信息
    public class taxDetail
    {
        /// <summary>
        /// Pairs a formula name with its value, both kept as text.
        /// </summary>
        public string formulaName { get; set; }

        public string formulaValue { get; set; }
    }

    /// <summary>
    /// A declaration form entry. kjnd and kjqj keep their raw key names as integers, while gdsbz,
    /// nsqxdm, sbszId and szId are renamed through attributes.
    /// </summary>
    public class ReportForm
    {
        public string areaCode { get; set; }

        public string boxId { get; set; }

        public string declareShortDesc { get; set; }

        public int declareStatusCode { get; set; }
        public string declareTime { get; set; }
        [JsonProperty("gdsbz")]
        public string DeclarationFlag { get; set; }
        public string id { get; set; }
        public int kjnd { get; set; }
        public int kjqj { get; set; }
        [JsonProperty("nsqxdm")]
        public string TaxAuthorityCode { get; set; }
        public string qyId { get; set; }
        public string reportId { get; set; }
        public string reportName { get; set; }
        [JsonProperty("sbszId")]
        public string DeclarationSettingId { get; set; }
        [JsonProperty("szId")]
        public string SettingId { get; set; }
        /// <summary>
        /// The formula detail lines of this form; null when the reply omits them, since no default
        /// list is set.
        /// </summary>
        public List<taxDetail> taxDetailDTOS { get; set; }
    }


    //个税小计
    class GzxjReport
    {

    }
    /// <summary>
    /// One report cell: row and col give its grid position, floatIndex is an integer, and value is
    /// kept as text whatever it holds.
    /// </summary>
    public class CellInfo
    {
        public int col { get; set; }
        public object domainLanguage { get; set; }
        public int floatIndex { get; set; }
        public string location { get; set; }
        public int row { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// Cell lists per report table, each bound to its short JSON key. Every list starts empty, so a
    /// table missing from the reply leaves an empty list rather than null. When the key is present,
    /// Json.NET adds the cells into the existing list.
    /// </summary>
    public class GzxjRptCellResult
    {
        [JsonProperty("ryxx")]
        public List<CellInfo> PersonnelInfo = new List<CellInfo>();
        [JsonProperty("qnycxjj")]
        public List<CellInfo> AnnualEnterpriseItems = new List<CellInfo>();
        [JsonProperty("zykcdjzfb")]
        public List<CellInfo> ResourceDeductionTable = new List<CellInfo>();
        [JsonProperty("jmsxfb")]
        public List<CellInfo> ReliefItemsTable = new List<CellInfo>();
        [JsonProperty("lwbc")]
        public List<CellInfo> LaborRemuneration = new List<CellInfo>();
        [JsonProperty("lwbcbxyxy")]
        public List<CellInfo> LaborRemunerationInsuranceNotes = new List<CellInfo>();
        [JsonProperty("zcryxz")]
        public List<CellInfo> AssetPersonnelCategory = new List<CellInfo>();
        [JsonProperty("gcsd")]
        public List<CellInfo> ProjectDetails = new List<CellInfo>();
        [JsonProperty("jcldhtycxbcj")]
        public List<CellInfo> BasicLaborContractRecords = new List<CellInfo>();
        [JsonProperty("syylbxfb")]
        public List<CellInfo> UnemploymentInsuranceTable = new List<CellInfo>();
        [JsonProperty("syjkbxfb")]
        public List<CellInfo> MedicalInsuranceTable = new List<CellInfo>();
        /// <summary>
        /// 个人所得税扣缴申报表（葫芦岛）——无住房租金
        /// </summary>
        [JsonProperty("scjysdnssbb")]
        public List<CellInfo> ProductionBusinessIncomeTaxReturn = new List<CellInfo>();
    }
}
