using System.Web;
using Newtonsoft.Json;

namespace InvIntf_H5
{
    /// <summary>
    /// 开票状态
    /// </summary>
    public class OrderStatus
    {
        /// <summary>
        /// 发票请求流水号
        /// </summary>
        [JsonProperty("fpqqlsh")]
        public string InvoiceRequestSerialNumber { set; get; }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        [JsonProperty("nsrsbh")]
        public string TaxpayerId { set; get; }
        /// <summary>
        /// 分机号
        /// </summary>
        [JsonProperty("fjh")]
        public string MachineNo { set; get; }
        /// <summary>
        /// 订单号
        /// </summary>
        [JsonProperty("ddh")]
        public string OrderNo { set; get; }
        /// <summary>
        /// 发票代码
        /// </summary>
        [JsonProperty("fp_dm")]
        public string InvoiceCode { set; get; }
        /// <summary>
        /// 发票号码
        /// </summary>
        [JsonProperty("fp_hm")]
        public string InvoiceNo { set; get; }
        /// <summary>
        /// 开票日期
        /// </summary>
        [JsonProperty("kprq")]
        public string BillingDate { set; get; }
        /// <summary>
        /// 开票类型
        /// </summary>
        [JsonProperty("kplx")]
        public string BillingType { set; get; }
        /// <summary>
        /// 合计金额(不含税)
        /// </summary>
        [JsonProperty("hjbhsje")]
        public string TotalAmountExcludingTax { set; get; }
        /// <summary>
        /// 合计税额
        /// </summary>
        [JsonProperty("kphjse")]
        public string TotalTax { set; get; }
        /// <summary>
        /// PDF流
        /// </summary>
        public string pdf_file { set; get; }
        /// <summary>
        /// 电子发票URL
        /// </summary>
        public string pdf_url { set; get; }
        /// <summary>
        /// 订单状态代码
        /// </summary>
        public string ddzt_code { set; get; }
        /// <summary>
        /// 订单状态说明
        /// </summary>
        [JsonProperty("ddzt_msg")]
        public string OrderStatusMessage { set; get; }
        /// <summary>
        /// 更新时间
        /// </summary>
        [JsonProperty("gxsj")]
        public string UpdateTime { set; get; }
        /// <summary>
        /// 发票种类代码
        /// </summary>
        [JsonProperty("fpzl_dm")]
        public string InvoiceTypeCode { set; get; }
        /// <summary>
        /// 校验码
        /// </summary>
        [JsonProperty("jym")]
        public string VerificationCode { set; get; }
        /// <summary>
        /// 备用字段1
        /// </summary>
        [JsonProperty("byzd1")]
        public string ReservedField1 { set; get; }
        /// <summary>
        /// 备用字段2
        /// </summary>
        [JsonProperty("byzd2")]
        public string ReservedField2 { set; get; }
        /// <summary>
        /// 备用字段3
        /// </summary>
        [JsonProperty("byzd3")]
        public string ReservedField3 { set; get; }
    }
    /// <summary>
    /// 发票种类授权信息节点
    /// </summary>
    public class InvTpyeInfo
    {
        /// <summary>
        /// 发票种类代码
        /// </summary>
        [JsonProperty("fpzl_dm")]
        public string InvoiceTypeCode { set; get; }
        /// <summary>
        /// 生效日期
        /// </summary>
        [JsonProperty("ssrq")]
        public string EffectiveDate { set; get; }
        /// <summary>
        /// 单张开票限额
        /// </summary>
        [JsonProperty("dzkpxe")]
        public string ElectronicAmountLimit { set; get; }
        /// <summary>
        /// 最后开票日期
        /// </summary>
        [JsonProperty("scjzrq")]
        public string CutoffDate { set; get; }
        /// <summary>
        /// 累计数量
        /// </summary>
        [JsonProperty("lxsx")]
        public string LimitUpper { set; get; }
        /// <summary>
        /// 累计限额
        /// </summary>
        [JsonProperty("lxxe")]
        public string LimitLower { set; get; }
        /// <summary>
        /// 备用字段1
        /// </summary>
        [JsonProperty("byzd1")]
        public string ReservedField1 { set; get; }
        /// <summary>
        /// 备用字段2
        /// </summary>
        [JsonProperty("byzd2")]
        public string ReservedField2 { set; get; }
        /// <summary>
        /// 备用字段3
        /// </summary>
        [JsonProperty("byzd3")]
        public string ReservedField3 { set; get; }
        /// <summary>
        /// 备用字段4
        /// </summary>
        [JsonProperty("byzd4")]
        public string ReservedField4 { set; get; }
        /// <summary>
        /// 备用字段5
        /// </summary>
        [JsonProperty("byzd5")]
        public string ReservedField5 { set; get; }
     }
    /// <summary>
    /// 企业发票授权信息
    /// </summary>
    public class InvTypeSqInfo
    {
        /// <summary>
        ///  纳税人识别码
        /// </summary>
        [JsonProperty("nsrsbh")]
        public string TaxpayerId { set; get; }
        /// <summary>
        /// 分机号
        /// </summary>
        [JsonProperty("fjh")]
        public string MachineNo { set; get; }
        /// <summary>
        ///  授权种类信息
        /// </summary>
        [JsonProperty("pzsqxx")]
        public InvTpyeInfo[] InvoiceTypeList { set; get; }
    }
    /// <summary>
    /// 查询企业发票授权种类响应数据
    /// </summary>
    public class InvTypeResp
    {
        /// <summary>
        /// 授权信息
        /// </summary>
        [JsonProperty("skxx")]
        public InvTypeSqInfo[] TaxDeviceInfo { set; get; }
    }
}
