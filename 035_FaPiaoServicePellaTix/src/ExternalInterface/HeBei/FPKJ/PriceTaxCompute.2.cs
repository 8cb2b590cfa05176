/*
 * Validates a PriceTax record and fills in its missing price, quantity and amount fields, then its
 * tax. Compute branches on hsjbz: "0" treats bhsdj/bhsje as the input side and derives hsje, while
 * "1" treats hsdj/hsje as input and derives bhsje. Within each branch, change picks which of
 * price, quantity or amount to recompute before the other side is derived from slv and kce. Both
 * branches end with se = hsje − bhsje rounded to 2 decimals.
 */
using System;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.FPKJ
{
   public  class PriceTaxCompute
   {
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
       /// Results are written back through ref. On false, errMsg holds the reason, but pt may
       /// already be partly changed, because the step-1 recomputation runs before the kce and sign
       /// checks.
       /// </summary>
       public static bool Compute ( ref PriceTax pt, out string errMsg)
        {
			errMsg ="";
			// A negative slv is rejected before any field is touched.
			if(pt.slv<0)
			{
				errMsg ="税率不能小于零";
				return false;
			}
			
			switch (pt.hsjbz)
			{
				case "0":
				if(pt.bhsdj<0)
				{
					errMsg ="不含税单价不能小于零";
					return false;
				}
			
				switch(pt.change )
				{
					// change 1: with a nonzero price, the amount becomes price × sl, unrounded.
					// Otherwise the price is back-derived from the amount to 8 decimals, e.g.
					// bhsje 100, sl 3 → bhsdj 33.33333333.
					case 1:
					if(pt.bhsdj !=0)
					pt.bhsje =pt.bhsdj *pt.sl ;
					else
					{
						if(pt.bhsje !=0 && pt.sl !=0)
						pt.bhsdj =Math.Round(pt.bhsje/pt.sl ,8);
					}
				break  ;
						
				// change 2: with a nonzero quantity, the amount is recomputed. Otherwise sl is
				// derived from amount ÷ price to 15 decimals.
				case 2:
					if(pt.sl !=0)
					pt.bhsje =pt.bhsdj *pt.sl;
					else
					{
						if(pt.bhsje !=0 && pt.bhsdj !=0)
						pt.sl =Math.Round(pt.bhsje /pt.bhsdj,15);
					}
					break  ;
						
				// change 3 keeps the amount. If the amount is negative, the quantity absorbs the
				// sign, so the price stays non-negative: bhsje −50, bhsdj 10 → sl −5.
				case 3:
					if(pt.sl !=0 && pt.bhsdj !=0)
					{
						if(pt.bhsje >=0)
							pt.bhsdj =Math.Round(pt.bhsje/pt.sl ,8);
						else
							pt.sl =Math.Round(pt.bhsje/pt.bhsdj ,15);
					}
					else
					{
						if(pt.sl !=0)
							pt.bhsdj =Math.Round(pt.bhsje/pt.sl ,8);
						else if(pt.bhsdj!=0)
							pt.sl =Math.Round(pt.bhsje/pt.bhsdj ,15);
					}
					break  ;
				// Cases 4 and 5 leave price, quantity and amount as given and go straight to the
				// tax step.
				case 4:
				case 5:
					break ;
					default :
					errMsg ="未定义的修改类型："+pt.change ;
					return false; 
				}

                 // An exact double comparison. Only this slv value takes the fixed-ratio formula,
                 // e.g. bhsje 103.5 → 103.5 × 1.05 / 1.035 = 105.00.
                 if(pt.slv ==0.015)
                 {
                    if( pt.kce !=0)
                    {
                        errMsg = "1.5%税率不允许进行差额征收";
                        return false;
                    }
                     pt.hsje = Math.Round(pt.bhsje * 1.05 / 1.035, 2);
                 }
                 else
                 {
                     // A negative product means opposite signs. A zero on either side passes.
                     if (pt.bhsje * pt.kce < 0)
                     {
                         errMsg = "扣除额的符号跟不含税金额的符号不一致";
                         return false;
                     }

                     // When |kce| exceeds |bhsje|, hsje is 0. Otherwise bhsje 100, kce 20, slv
                     // 0.06 → 100 + 80 × 0.06 = 104.80.
                     if (Math.Abs(pt.bhsje) < Math.Abs(pt.kce))
                         pt.hsje = 0;
                     else
                         pt.hsje = Math.Round(pt.bhsje + (pt.bhsje - pt.kce) * pt.slv, 2);
                 }

                            pt.bhsje = Math.Round(pt.bhsje, 2);
                 			pt.hsdj = Math.Round(pt.hsje / pt.sl,8) ;
                            

                 			// hsdj comes from hsje ÷ sl when both are nonzero. Failing that, bhsdj
                 			// is scaled by the same factor used for the amount, and otherwise it
                 			// is 0.
                 			if(pt.sl !=0 && pt.hsje !=0)
                 				pt.hsdj =Math.Round(pt.hsje /pt.sl ,8);
                 			else if(pt.bhsdj !=0)
                                 if (pt.slv == 0.015)
                                     pt.hsdj = Math.Round(pt.bhsdj * 1.05 / 1.035, 8);
                                 else
                                     pt.hsdj = Math.Round(pt.bhsdj * (1 + pt.slv), 8);
                            else
                 				pt.hsdj =0; 
		break;

        
				case "1":
					if(pt.hsdj<0)
					{
						errMsg ="含税单价不能小于零";
						return false;
					}

					switch(pt.change )
                    {
                        case 1:
							if(pt.hsdj !=0)
							pt.hsje =pt.hsdj *pt.sl ;
							else
							{
								if(pt.hsje !=0 && pt.sl !=0)
								pt.hsdj =Math.Round(pt.hsje /pt.sl ,8);
							}
                            break;

                        case 2:
							if(pt.sl !=0)
							pt.hsje =pt.hsdj *pt.sl ;
							else
							{
								if(pt.hsje !=0 && pt.hsdj !=0)
								pt.sl =Math.Round(pt.hsje /pt.hsdj ,15);
							}
                            break;

                        case 3:
							if(pt.sl!=0 &&pt.hsdj !=0 )
							{
								if(pt.hsje >=0)
									pt.hsdj=Math.Round(pt.hsje/pt.sl,8);
								else
									pt.sl =Math.Round(pt.hsje/pt.hsdj ,15);
							}
							else
							{
								if(pt.sl !=0)
									pt.hsdj= Math.Round(pt.hsje/pt.sl,8) ;
								else if(pt.hsdj !=0)
									pt.sl =Math.Round( pt.hsje/pt.hsdj ,15);
							}
							break;
						case 4:
						case 5:
                            break;
						default :
                            errMsg = "未定义的修改类型：" + pt.change;
                            return false;  


                        
                    }
                    // This inverts the hsjbz "0" formula: hsje 105 → 105 × 1.035 / 1.05 = 103.50.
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

                        // This inverts the kce formula so that values round-trip: hsje 104.8, kce
                        // 20, slv 0.06 → (104.8 + 1.2) / 1.06 = 100.00.
                        if (Math.Abs(pt.hsje) < Math.Abs(pt.kce))
                            pt.bhsje = 0;
                        else
                            pt.bhsje = Math.Round((pt.hsje + pt.kce * pt.slv) / (1 + pt.slv), 2);

                    }

						 	pt.hsje =Math.Round(pt.hsje ,2) ;
							if(pt.sl !=0 && pt.bhsje !=0)
                                pt.bhsdj =  Math.Round(pt.bhsje / pt.sl, 8);

                            else if (pt.hsdj != 0)
                                if (pt.slv == 0.015)
                                    pt.bhsdj = Math.Round(pt.hsdj * 1.035 / 1.05, 8);
                                else
                                    pt.bhsdj = Math.Round(pt.hsdj / (1 + pt.slv), 8);
                            else
                                pt.bhsdj =0; 
						break;
                // Any other hsjbz, including null, ends here with no field changed.
                default :
                    errMsg = "含税价标志只能为0或1";
                    return false;  
				}

                // The rounded amounts are subtracted, so in the examples above 104.80 − 100.00
                // gives se 4.80.
                pt.se = Math.Round(pt.hsje - pt.bhsje, 2);
                return true;    
        }




    }
}
