/*
 * Holds one invoice detail line as a flat set of public string fields. Every field starts as an
 * empty string, so an unset field never reads as null. Nothing here computes or cross-checks
 * quantity, price, amount or tax; that is left to whoever fills or reads the object.
 */
namespace FaPiaoService.PellaTix.InternalInterface.OutApi {
 /// <summary>
 /// Numeric values such as ItemQuantity, UnitPrice, ItemAmount, TaxRate and TaxAmount are kept as
 /// text, so callers must parse them, and an empty string is what remains when nothing was
 /// assigned.
 /// </summary>
 public class InvoiceLineItem
 {
     /// <summary>
     /// 发票请求流水号
     /// </summary>
     public string RequestSerialNo = "";
     /// <summary>
     /// 明细折扣行
     /// </summary>
     public string RedLetterFlag = "";
     /// <summary>
     /// 发票明细序号
     /// </summary>
     public string LineItemNo = "";
     /// <summary>
     /// 项目名称
     /// </summary>
     public string ItemName = "";
     /// <summary>
     /// 单位
     /// </summary>
     public string ItemUnit = "";
     /// <summary>
     /// 规格型号
     /// </summary>
     public string Specification = "";
     /// <summary>
     /// 数量
     /// </summary>
     public string ItemQuantity = "";
     /// <summary>
     /// 含税标志
     /// </summary>
     public string TaxIncludedFlag = "";
     /// <summary>
     /// 单价
     /// </summary>
     public string UnitPrice = "";
     /// <summary>
     /// 商品编码
     /// </summary>
     public string GoodsCode = "";
     /// <summary>
     /// 自行编码
     /// </summary>
     public string SpecialCode = "";
     /// <summary>
     /// 优惠政策标识
     /// </summary>
     public string PreferentialFlag = "";
     /// <summary>
     /// 零税率标识
     /// </summary>
     public string TaxFreeFlag = "";
     /// <summary>
     /// 增值税特殊管理
     /// </summary>
     public string VatPolicyType = "";
     /// <summary>
     /// 金额
     /// </summary>
     public string ItemAmount = "";
     /// <summary>
     /// 税率
     /// </summary>
     public string TaxRate = "";
     /// <summary>
     /// 税额
     /// </summary>
     public string TaxAmount = "";
     /// <summary>
     /// 扣除额
     /// </summary>
     public string DeductionAmount = "";
 }
}
