/*
 * Defines the shape of an invoice record to be saved. saveInvoice holds one invoice's header
 * values as strings and owns a list of invoiceDetails, one element per goods or card line. No
 * member has a JsonProperty attribute, so Newtonsoft.Json writes each key exactly as the field
 * name, keeping its lower camel case. Every string starts as "" and the list starts empty, so an
 * instance serializes with all keys present even before it is filled.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace InterfaceModel.IXTADOR
{
    /// <summary>
    /// 保存发票
    /// </summary>
    class saveInvoice
    {
        /// <summary>
        /// 开票机帐套ID（主键）
        /// </summary>
        public string bookId = "";
        /// <summary>
        /// 所属月份
        /// </summary>
        public string month = "";
        /// <summary>
        /// 发票种类
        /// </summary>
        public string kinds = "";
        /// <summary>
        /// 专票or普票
        /// </summary>
        public string type = "";
        /// <summary>
        /// 发票日期
        /// </summary>
        public string date = "";

        /// <summary>
        /// 发票代码
        /// </summary>
        public string code = "";

        /// <summary>
        /// 发票号码
        /// </summary>
        public string number = "";

        /// <summary>
        /// 购方名称
        /// </summary>
        public string buyName = "";
        /// <summary>
        /// 购方税号
        /// </summary>
        public string buyTaxId = "";
        /// <summary>
        /// 销方名称
        /// </summary>
        public string saleName = "";
        /// <summary>
        /// 销方税号
        /// </summary>
        public string saleTaxId = "";
        /// <summary>
        /// 不含税金额
        /// </summary>
        public string noTaxMoney = "";
        /// <summary>
        ///  发票税额
        /// </summary>
        public string taxMoney = "";
        /// <summary>
        /// 作废/红冲状态
        /// </summary>
        public string status = "";
        /// <summary>
        /// 认证状态
        /// </summary>
        public string authStatus = "";
        /// <summary>
        /// 发票状态
        /// </summary>
        public string invoiceStatus = "";
        /// <summary>
        /// 备注
        /// </summary>
        public string remark = "";
        /// <summary>
        /// 短校验码
        /// </summary>
        public string checkCode = "";

        /// <summary>
        /// 发票详情【类型为数组】
        /// </summary>
        public List<invoiceDetails> invoiceDetails = new List<invoiceDetails>();
    }
    /// <summary>
    /// Each element becomes one object in the invoiceDetails array of saveInvoice. Goods-line
    /// fields and card fields share this one flat type, so a line of either kind still writes every
    /// key, with "" for the keys it does not use. number here holds a quantity, while
    /// saveInvoice.number holds an invoice number, so the shared name must not be read as the same
    /// value. Amounts and rates are strings, so the caller does all formatting and rounding.
    /// </summary>
    class invoiceDetails
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string goodsName = "";
        /// <summary>
        /// 规格
        /// </summary>
        public string model = "";
        /// <summary>
        /// 单位
        /// </summary>
        public string unit = "";
        /// <summary>
        /// 单价
        /// </summary>
        public string price = "";

        /// <summary>
        /// 数量
        /// </summary>
        public string number = "";
        /// <summary>
        /// 金额
        /// </summary>
        public string money = "";
        /// <summary>
        /// 税率
        /// </summary>
        public string taxRate = "";
        /// <summary>
        /// 税额
        /// </summary>
        public string taxMoney = "";
        /// <summary>
        /// 行性质
        /// </summary>
        public string line = "";
        /// <summary>
        /// 卡编号
        /// </summary>
        public string cardNo = "";
        /// <summary>
        /// 类型
        /// </summary>
        public string type = "";
        /// <summary>
        /// 有效日期起
        /// </summary>
        public string startDate = "";
        /// <summary>
        /// 有效日期止
        /// </summary>
        public string endDate = "";
        /// <summary>
        /// 卡类型
        /// </summary>
        public string cardType = "";
        /// <summary>
        /// 出厂型号
        /// </summary>
        public string factoryModel = "";
        /// <summary>
        /// 卡标识号（卡识别号）
        /// </summary>
        public string cardIdNo = "";
    }
}
