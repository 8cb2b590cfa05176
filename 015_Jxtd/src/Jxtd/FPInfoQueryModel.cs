using System.Data.OleDb;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SolteMex.DxCheck;
namespace Jxtd
{
    public class FPInfoQueryModel
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        public string InvoiceCode { get; set; }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// 发票金额(价税合计)
        /// </summary>
        public string InvoiceAmount { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string InvoiceType { get; set; }
        /// <summary>
        /// 发票税额
        /// </summary>
        public string TaxAmount { get; set; }
        /// <summary>
        /// 发票状态
        /// </summary>
        public string InvoiceStatus { get; set; }
        /// <summary>
        /// 关联状态
        /// </summary>
        public string ManageStatus { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string UpdateTime { get; set; }
        /// <summary>
        /// 更新状态
        /// </summary>
        public string UpdateStatus { get; set; }
        /// <summary>
        /// 开票日期
        /// </summary>
        public string IssueDate { get; set; }
        /// <summary>
        /// 受票方纳税人识别号
        /// </summary>
        public string TaxpayerId { get; set; }
        /// <summary>
        /// 认证类型
        /// </summary>
        public string CertifyType { get; set; }
        /// <summary>
        /// 认证状态
        /// </summary>
        public string CertifyStatus { get; set; }
        /// <summary>
        /// 销方纳税人名称
        /// </summary>
        public string SellerName { get; set; }
        /// <summary>
        /// 销方识别号
        /// </summary>
        public string SellerId { get; set; }
        /// <summary>
        /// 信息来源
        /// </summary>
        public string InfoSource { get; set; }
        /// <summary>
        /// 有效税额
        /// </summary>
        public string ValidTaxAmount { get; set; }
   
        public string TaxPeriod { get; set; }
    }
}
