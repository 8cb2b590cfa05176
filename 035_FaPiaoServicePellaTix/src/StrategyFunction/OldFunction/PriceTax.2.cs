/*
 * Value-type record of one line's quantity, tax-exclusive and tax-inclusive prices and amounts,
 * tax rate, deductible and tax amounts, plus a flag and change field.
 */
namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction
{
    public struct PriceTax
    {
        public string TaxIncludedFlag;
        public double Quantity;
        public double PriceExcludingTax;
        public double AmountExcludingTax;
        public double PriceIncludingTax;
        public double AmountIncludingTax;
        public double TaxRate;
        public double DeductibleAmount;
        public double TaxAmount;
        public int change;
    };
}
