/*
 * Mutable value record for one line's price and tax figures: quantity, unit prices and amounts
 * with and without tax, rate, deduction and tax amount. As a struct it is copied on assignment,
 * and every double starts at 0, TaxInclusiveFlag at null and change at 0. No code here keeps the
 * figures consistent.
 */
namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction
{
    public struct PriceTax
    {
        /// <summary>
        /// 含税价标志
        /// </summary>
        public string TaxInclusiveFlag;
        /// <summary>
        /// 数量
        /// </summary>
        public double Quantity;
        /// <summary>
        /// 不含税单价
        /// </summary>
        public double UnitPriceExclTax;
        /// <summary>
        /// 不含税金额
        /// </summary>
        public double AmountExclTax;
        /// <summary>
        /// 含税单价
        /// </summary>
        public double UnitPriceInclTax;
        /// <summary>
        /// 含税金额
        /// </summary>
        public double AmountInclTax;
        /// <summary>
        /// 税率
        /// </summary>
        public double TaxRate;
        /// <summary>
        /// 扣除额
        /// </summary>
        public double Deduction;
        /// <summary>
        /// 税额
        /// </summary>
        public double TaxAmount;
        /// <summary>
        /// 改变标识
        /// </summary>
        public int change;
    }
}
