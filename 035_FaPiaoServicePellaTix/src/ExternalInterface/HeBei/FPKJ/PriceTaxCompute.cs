/*
 * Recomputes one invoice line's quantity, unit prices, amounts and tax in place from whichever
 * values the caller edited, and returns false with a message instead of throwing on bad input.
 * Compute first checks the rate. hsjbz then picks the starting side: "0" works from bhsdj and
 * bhsje and derives hsje, and "1" works from hsdj and hsje and derives bhsje. On each side, change
 * picks which of price, quantity and amount is rebuilt from the other two, the opposite amount is
 * derived with slv and kce, the opposite unit price follows, and se is set last. Prices round to 8
 * places, quantities to 15, and amounts and tax to 2.
 */
using System;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPKJ
{
    public class PriceTaxCompute
    {
        /// <summary>
        /// Passed to Compute by ref, so any field may be rewritten and results are read back from
        /// the same struct. change must be 1 to 5 and hsjbz must be "0" or "1", or Compute fails.
        /// </summary>
        public struct PriceTax
        {
            public string hsjbz;
            public double sl;
            public double bhsdj;
            public double bhsje;
            public double hsdj;
            public double hsje;
            public double slv;
            public double kce;
            public double se;
            public int change;
        }
        /// <summary>
        /// errMsg is empty on success. On a false return, pt may already be partly updated, because
        /// the change step writes fields before the later kce checks run.
        /// </summary>
        public static bool Compute(ref PriceTax pt, out string errMsg)
        {
            errMsg = "";
            if (pt.slv < 0)
            {
                errMsg = "税率不能小于零";
                return false;
            }
            switch (pt.hsjbz)
            {
                case "0":
                    {
                        if (pt.bhsdj < 0)
                        {
                            errMsg = "不含税单价不能小于零";
                            return false;
                        }
                        // 1: a nonzero bhsdj wins and bhsje becomes bhsdj × sl; otherwise bhsdj is
                        // backed out as bhsje ÷ sl. 2: a nonzero sl gives bhsje = bhsdj × sl;
                        // otherwise sl = bhsje ÷ bhsdj. 3: bhsje is kept and the price or quantity
                        // is solved from it. 4 and 5 leave all three values as given.
                        switch (pt.change)
                        {
                            case 1:
                                if (pt.bhsdj != 0)
                                {
                                    pt.bhsje = pt.bhsdj * pt.sl;
                                }
                                else if (pt.bhsje != 0 && pt.sl != 0)
                                {
                                    pt.bhsdj = Math.Round((double)(pt.bhsje / pt.sl), 8);
                                }
                                break;
                            case 2:
                                if (pt.sl != 0)
                                {
                                    pt.bhsje = pt.bhsdj * pt.sl;
                                }
                                else if (pt.bhsje != 0 && pt.bhsdj != 0)
                                {
                                    pt.sl = Math.Round((double)(pt.bhsje / pt.bhsdj), 15);
                                }
                                break;
                            case 3:
                                // With both sl and bhsdj set, a non-negative bhsje is spread over
                                // the quantity to give a new price. A negative bhsje keeps the
                                // price, which was checked to be non-negative, and puts the sign
                                // on sl instead: bhsje -50 with bhsdj 10 gives sl -5.
                                if (pt.sl != 0 && pt.bhsdj != 0)
                                {
                                    if (pt.bhsje >= 0)
                                    {
                                        pt.bhsdj = Math.Round((double)(pt.bhsje / pt.sl), 8);

                                    }
                                    else
                                    {
                                        pt.sl = Math.Round((double)(pt.bhsje / pt.bhsdj), 15);
                                    }
                                }
                                else if (pt.sl != 0)
                                {
                                    pt.bhsdj = Math.Round((double)(pt.bhsje / pt.sl), 8);
                                }
                                else if (pt.bhsdj != 0)
                                {
                                    pt.sl = Math.Round((double)(pt.bhsje / pt.bhsdj), 15);
                                }
                                break;
                            case 4:
                                break;
                            case 5:
                                break;
                            default:
                                errMsg = "未定义的修改类型：" + pt.change.ToString();
                                return false;
                        }
                        // The 0.015 rate has its own formula and forbids any kce. For example,
                        // bhsje 100 gives hsje = round(100 × 1.05 / 1.035, 2) = 101.45.
                        if (pt.slv == 0.015)
                        {
                            if (pt.kce != 0)
                            {
                                errMsg = "1.5%税率不允许进行差额征收";
                                return false;
                            }
                            pt.hsje = Math.Round(pt.bhsje * 1.05 / 1.035, 2);
                        }
                        else
                        {
                            // A negative product means kce and bhsje have opposite signs; a zero
                            // kce always passes.
                            if (pt.bhsje * pt.kce < 0)
                            {
                                errMsg = "扣除额的符号跟不含税金额的符号不一致";
                                return false;
                            }
                            // When kce outweighs the amount, hsje is set to 0 rather than going
                            // below it. Otherwise tax applies only to bhsje − kce: bhsje 100, kce
                            // 20, slv 0.13 gives 100 + 80 × 0.13 = 110.4, and with kce 0 it gives
                            // 113.
                            if (Math.Abs(pt.bhsje) < Math.Abs(pt.kce))
                            {
                                pt.hsje = 0;
                            }
                            else
                            {
                                pt.hsje = Math.Round(pt.bhsje + (pt.bhsje - pt.kce) * pt.slv, 2);
                            }
                        }
                        // bhsje is rounded only here, after hsje was computed from the unrounded
                        // value.
                        pt.bhsje = Math.Round(pt.bhsje, 2);
                        pt.hsdj = Math.Round((double)(pt.hsje / pt.sl), 8);

                        // hsdj is hsje ÷ sl when both are nonzero. With no quantity or a zero
                        // amount, it is grossed up from bhsdj by the same rate rule, and it is 0
                        // when there is nothing to derive it from.
                        if (pt.sl != 0 && pt.hsje != 0)
                        {
                            pt.hsdj = Math.Round((double)(pt.hsje / pt.sl), 8);
                        }
                        else if (pt.bhsdj != 0)
                        {
                            if (pt.slv == 0.015)
                            {
                                pt.hsdj = Math.Round(pt.bhsdj * 1.05 / 1.035, 8);
                            }
                            else
                            {
                                pt.hsdj = Math.Round((double)(pt.bhsdj * (1.0 + pt.slv)), 8);
                            }
                        }
                        else
                        {
                            pt.hsdj = 0;
                        }
                    }
                    break;
                case "1":
                    {
                        if (pt.hsdj < 0)
                        {
                            errMsg = "含税单价不能小于零";
                            return false;
                        }
                        // The same change handling as the other side, applied to hsdj, sl and
                        // hsje. Under case 3 a negative hsje again moves the sign to sl.
                        switch (pt.change)
                        {
                            case 1:
                                if (pt.hsdj != 0)
                                {
                                    pt.hsje = pt.hsdj * pt.sl;
                                }
                                else if (pt.hsje != 0 && pt.sl != 0)
                                {
                                    pt.hsdj = Math.Round((double)(pt.hsje / pt.sl), 8);
                                }
                                break;
                            case 2:
                                if (pt.sl != 0)
                                {
                                    pt.hsje = pt.hsdj * pt.sl;
                                }
                                else if (pt.hsje != 0 && pt.hsdj != 0)
                                {
                                    pt.sl = Math.Round((double)(pt.hsje / pt.hsdj), 15);
                                }
                                break;
                            case 3:
                                if (pt.sl != 0 && pt.hsdj != 0)
                                {
                                    if (pt.hsje >= 0)
                                    {
                                        pt.hsdj = Math.Round((double)(pt.hsje / pt.sl), 8);

                                    }
                                    else
                                    {
                                        pt.sl = Math.Round((double)(pt.hsje / pt.hsdj), 15);
                                    }
                                }
                                else if (pt.sl != 0)
                                {
                                    pt.hsdj = Math.Round((double)(pt.hsje / pt.sl), 8);
                                }
                                else if (pt.hsdj != 0)
                                {
                                    pt.sl = Math.Round((double)(pt.hsje / pt.hsdj), 15);
                                }
                                break;
                            case 4:
                                break;
                            case 5:
                                break;
                            default:
                                errMsg = "未定义的修改类型：" + pt.change.ToString();
                                return false;
                        }
                        // The inverse of the "0" side. At 1.5%, bhsje = hsje × 1.035 / 1.05.
                        // Otherwise bhsje = (hsje + kce × slv) / (1 + slv), so hsje 110.4, kce 20
                        // and slv 0.13 give (110.4 + 2.6) / 1.13 = 100, which matches the forward
                        // example.
                        if (pt.slv == 0.015)
                        {
                            if (pt.kce != 0)
                            {
                                errMsg = "1.5%税率不允许进行差额征收";
                                return false;
                            }
                            pt.bhsje = Math.Round(pt.hsje * 1.035 / 1.05, 2);
                        }
                        else
                        {
                            if (pt.hsje * pt.kce < 0)
                            {
                                errMsg = "扣除额的符号跟含税金额的符号不一致";
                                return false;
                            }
                            // When hsje is smaller in size than kce, bhsje becomes 0 instead of a
                            // negative base.
                            if (Math.Abs(pt.hsje) < Math.Abs(pt.kce))
                            {
                                pt.bhsje = 0;
                            }
                            else
                            {
                                pt.bhsje = Math.Round((pt.hsje + pt.kce * pt.slv) / (1.0 + pt.slv), 2);
                            }
                        }
                        // hsje is rounded only after bhsje has been derived from its unrounded
                        // value.
                        pt.hsje = Math.Round(pt.hsje, 2);

                        // bhsdj comes from bhsje ÷ sl; otherwise it is backed out of hsdj with the
                        // rate rule; otherwise it is 0.
                        if (pt.sl != 0 && pt.bhsje != 0)
                        {
                            pt.bhsdj = Math.Round((double)(pt.bhsje / pt.sl), 8);
                        }
                        else if (pt.hsdj != 0)
                        {
                            if (pt.slv == 0.015)
                            {
                                pt.bhsdj = Math.Round(pt.hsdj * 1.035 / 1.05, 8);
                            }
                            else
                            {
                                pt.bhsdj = Math.Round((double)(pt.hsdj / (1.0 + pt.slv)), 8);
                            }
                        }
                        else
                        {
                            pt.bhsdj = 0;
                        }
                    }
                    break;
                default:
                    {
                        errMsg = "含税价标志只能为0或1";
                        return false;
                    }
            }
            // Tax is always the difference of the two rounded amounts, for example 113 − 100 = 13,
            // so the rate is not applied again here.
            pt.se = Math.Round(pt.hsje - pt.bhsje, 2);
            return true;
        }
    }
}
