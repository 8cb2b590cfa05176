/*
 * Describes one person for the registration request zrrAbCj_req, which sends a list of these under
 * "ryxxLb". Each scalar field is a string that Newtonsoft.Json writes under its short attribute
 * key, and the two lists are written under their own field names. Nothing here validates input:
 * fields marked as required still go out as "" when unset, and dates, amounts, ratios and flags
 * keep whatever text the caller puts in. Region data comes in parallel sets for household,
 * residence and contact, each with its own codes and a free-text address.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PersonInvoicing
{
    public class PersonInfoItem
    {
        /// <summary>
        /// The household set is split across county, city and prefecture codes here, with the
        /// street code and detail address further down. Each level is its own key, so filling one
        /// level does not fill the others.
        /// </summary>
        [JsonProperty("hjszdqxxzqhszDm")]
        public string HouseholdRegionCode = ""; // 户籍所在地区县级行政区划代码
        [JsonProperty("hjszdsjxzqhszDm")]
        public string HouseholdCityCode = ""; // 户籍所在地市级行政区划代码
        [JsonProperty("hjszddsxzqhszDm")]
        public string HouseholdPrefectureCode = ""; // 户籍所在地地市级行政区划代码
        [JsonProperty("khhsfxzqhszdm")]
        public string BankRegionCode = ""; // 开户行省份行政区划代码
        /// <summary>
        /// Residence and contact codes follow the same county, city, prefecture and street layout
        /// as the household set. Their detail addresses are separate keys too, so the same address
        /// has to be copied into each set it applies to.
        /// </summary>
        [JsonProperty("jzdqxxzqhszDm")]
        public string ResidenceRegionCode = ""; // 居住地区县级行政区划代码
        [JsonProperty("lxdqxxzqhszDm")]
        public string ContactRegionCode = ""; // 联系地区县级行政区划代码
        [JsonProperty("jzdsjxzqhszDm")]
        public string ResidenceCityCode = ""; // 居住地市级行政区划代码
        [JsonProperty("lxdsjxzqhszDm")]
        public string ContactCityCode = ""; // 联系地市级行政区划代码
        [JsonProperty("dljgjbrzyzjhm")]
        public string AgentHandlerIdNumber = ""; // 代理机构经办人执业证件号码
        [JsonProperty("jzddsxzqhszDm")]
        public string ResidencePrefectureCode = ""; // 居住地地市级行政区划代码
        [JsonProperty("lxddsxzqhszDm")]
        public string ContactPrefectureCode = ""; // 联系地地市级行政区划代码
        [JsonProperty("csdgjhdqszDm")]
        public string BirthCountryCode = ""; // 出生地国家/地区代码
        [JsonProperty("hjszdjdxzDm")]
        public string HouseholdStreetCode = ""; // 户籍所在地街道乡镇代码
        /// <summary>
        /// Has no attribute, so it is keyed "fzzjxxList". Each entry repeats the
        /// "sfzjlxDm"/"sfzjhm" key pair used for this person's own ID fields. An empty list
        /// serializes as [].
        /// </summary>
        public List<fzzjxxList> fzzjxxList = new List<fzzjxxList>(); // 辅助证件信息列表
        [JsonProperty("rzndjyqxDm")]
        public string EmploymentTermCode = ""; // 任职年度经营期限代码
        [JsonProperty("rzsgcylxDm")]
        public string EmploymentTypeCode = "";
        /// <summary>
        /// Has no attribute, so it is keyed "sssyDmList". Its element type is object, so anything
        /// the caller adds is written as given, and JSON objects read back become untyped tokens.
        /// </summary>
        public List<object> sssyDmList = new List<object>();
        [JsonProperty("hjszdxxdz")]
        public string HouseholdDetailAddress = ""; // 户籍所在地详细地址
        /// <summary>
        /// Holds a flag as a string, not a bool, so the caller supplies the exact text value. The
        /// same applies to the other flag fields in this class.
        /// </summary>
        [JsonProperty("sfjnwzsgr")]
        public string IsDomesticNonResident = "";
        [JsonProperty("jwzfggbdq")]
        public string OverseasPaymentRegion = "";
        [JsonProperty("dljgjbrxm")]
        public string AgentHandlerName = ""; // 代理机构经办人姓名
        [JsonProperty("jzdjdxzDm")]
        public string ResidenceStreetCode = ""; // 居住地街道乡镇代码
        [JsonProperty("lxdjdxzDm")]
        public string ContactStreetCode = ""; // 联系地街道乡镇代码
        [JsonProperty("gjhdqszDm")]
        public string CountryRegionCode = ""; // 国家和地区代码 必填
        [JsonProperty("jwnsrsbh")]
        public string OverseasTaxpayerId = ""; // 境外纳税人识别号
        /// <summary>
        /// This amount, the personal investment amount and the investment ratio are held as text.
        /// Any arithmetic on them needs a parse by the caller, and an unset value is "" rather than
        /// zero.
        /// </summary>
        [JsonProperty("gszbgbze")]
        public string CompanyHoldingAmount = ""; // 公司注册资本或股本总额
        [JsonProperty("sfkcjcfy")]
        public string IsDeductionFeeFlag = ""; // 是否扣除附加费用
        [JsonProperty("lxfslxDm")]
        public string ContactMethodType = ""; // 联系方式类型代码
        [JsonProperty("sfzjlxDm")]
        public string IdTypeCode = ""; // 身份证件类型代码 必填
        [JsonProperty("slswjgDm")]
        public string AcceptingTaxOfficeCode = ""; // 受理税务机关代码 必填
        [JsonProperty("jzdxxdz")]
        public string ResidenceDetailAddress = ""; // 居住地详细地址
        [JsonProperty("lxdxxdz")]
        public string ContactDetailAddress = ""; // 联系地详细地址
        [JsonProperty("grtzgbe")]
        public string PersonalInvestmentAmount = ""; // 个人投资股本额
        [JsonProperty("fddbrxm")]
        public string LegalRepresentativeName = ""; // 法定代表人(负责人)姓名
        /// <summary>
        /// This start date is stored as free text, and so are the leave, birth, entry, departure,
        /// filing, acceptance and fill dates below; no format is enforced here.
        /// </summary>
        [JsonProperty("rzsgrq")]
        public string EmploymentStartDate = "";
        [JsonProperty("lszjhm")]
        public string TemporaryIdNumber = ""; // 临时证件号码
        [JsonProperty("yjljsj")]
        public string ExpectedDepartureDate = ""; // 预计离境时间
        /// <summary>
        /// Uses the same "sfzjhm" key as the ID number in each fzzjxxList entry, but this one is
        /// the top-level value for the person.
        /// </summary>
        [JsonProperty("sfzjhm")]
        public string IdNumber = ""; // 身份证件号码 必填
        [JsonProperty("nsrsbh")]
        public string TaxpayerId = ""; // 纳税人识别号
        [JsonProperty("scrjsj")]
        public string FirstEntryDate = ""; // 首次入境时间
        [JsonProperty("zrrdah")]
        public string PersonArchiveNo = ""; // 自然人档案号
        [JsonProperty("bnrjsj")]
        public string CurrentYearEntryDate = ""; // 本年入境时间
        [JsonProperty("dlsbrq")]
        public string AgentFilingDate = ""; // 代理申报日期
        [JsonProperty("cjzjhm")]
        public string ExitIdNumber = "";
        [JsonProperty("dljgmc")]
        public string AgentOrgName = ""; // 代理机构名称
        [JsonProperty("jyqdDm")]
        public string TransactionChannelCode = "";
        [JsonProperty("khyhDm")]
        public string BankCode = ""; // 开户银行代码
        [JsonProperty("jbrxm")]
        public string HandlerName = ""; // 经办人姓名
        [JsonProperty("slrDm")]
        public string AcceptorCode = ""; // 受理人代码
        [JsonProperty("zwxm")]
        public string ChineseName = ""; // 中文姓名 必填
        [JsonProperty("rzqx")]
        public string EmploymentPeriod = "";
        [JsonProperty("ywxm")]
        public string EnglishName = ""; // 英文姓名 必填
        [JsonProperty("jwzw")]
        public string OverseasPosition = ""; // 境外职务 必填
        [JsonProperty("jnzw")]
        public string DomesticPosition = ""; // 境内职务
        [JsonProperty("lzrq")]
        public string LeaveDate = ""; // 离职日期
        [JsonProperty("yhzh")]
        public string BankAccount = ""; // 银行账号
        [JsonProperty("slrq")]
        public string AcceptDate = ""; // 受理日期
        [JsonProperty("lxfs")]
        public string ContactInfo = ""; // 联系方式
        [JsonProperty("tzbl")]
        public string InvestmentRatio = ""; // 投资比例
        [JsonProperty("lsbz")]
        public string HistoryFlag = "";
        [JsonProperty("csrq")]
        public string BirthDate = ""; // 出生日期 必填
        [JsonProperty("tbrq")]
        public string FillDate = ""; // 填表日期
        [JsonProperty("sjhm")]
        public string MobileNumber = ""; // 手机号
        [JsonProperty("glbz")]
        public string RelationFlag = ""; // 关联标识
        /// <summary>
        /// Uses the "djxh" key shared by most request and response types here, so a registration
        /// number from one reply can be copied straight into the next request.
        /// </summary>
        [JsonProperty("djxh")]
        public string RegistrationNo = ""; // 登记序号
        [JsonProperty("cjbz")]
        public string CollectFlag = "";
        [JsonProperty("zyDm")]
        public string OccupationCode = ""; // 职业代码 必填
        [JsonProperty("xlDm")]
        public string EducationCode = ""; // 学历代码 必填
        [JsonProperty("xbDm")]
        public string GenderCode = ""; // 性别代码 必填
        [JsonProperty("zfd")]
        public string PaymentPoint = "";
        [JsonProperty("bz")]
        public string Remark = ""; // 备注
    }
}
