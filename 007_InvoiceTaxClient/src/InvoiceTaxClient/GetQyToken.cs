/*
 * Gets an access token for a company tax number, and repairs the subscription first if the first
 * request fails. A failed request can return an item result listing items with codes. Items with
 * code 3000 go to OnlineRenewal and items with code 4000 go to OnlineOrdering. After that, the
 * token is requested a second time.
 */
using System;
using Newtonsoft.Json.Linq;
using HeTaxCloudToken;
using Newtonsoft.Json;

using Common;

namespace InvoiceTaxClient
{
    class GetQyToken
    {
        public static bool getQyTokenFun(string qysh, string xmbmCodes, string qymc, string dqbm, out string Token, out string errMsg)
        {
            Token ="";
            string Fkey = "";
            errMsg="";

            string itemCode ="";
            try
            {


                bool nberr = HeTaxCloudToken.TokenMgr.GetAccessToken_v2(ref Token, ref Fkey, qysh, xmbmCodes, ref errMsg,ref itemCode, true, true);

                // A failure with an empty itemCode has no item list to act on, so the false result
                // is returned as is, with errMsg as the library set it.
                if (!nberr && itemCode != "")
                {
                    JObject itemHlResultjO = JObject.Parse(itemCode);

                    foreach (JToken jt in itemHlResultjO["itemResult"])
                    {
                        
                        if (jt["itemResCode"].ToString() == "3000")
                        {
                            nberr = HeTaxCloudToken.TokenMgr.OnlineRenewal(qysh, jt["itemCode"].ToString(), ref errMsg);
                            if (!nberr)
                            {
                                LogHelper.WriteLine(qysh + "-" + jt["itemCode"].ToString() + " 续期失败：" + errMsg);
                                // The first renewal or ordering failure ends the whole call. The
                                // remaining items and the second token request are skipped.
                                return false;
                            }
                        }
                        else if (jt["itemResCode"].ToString() == "4000")
                        {
                            string pdfurl = "";
                            nberr = HeTaxCloudToken.TokenMgr.OnlineOrdering(qysh, qymc, dqbm, jt["itemCode"].ToString(), ref pdfurl, ref errMsg);
                            if (!nberr)
                            {
                                LogHelper.WriteLine(qysh + "-" + jt["itemCode"].ToString() + " 下单失败：" + errMsg);
                                return false;
                            }
                        }



                    }

                    //再次获取Token
                    nberr = HeTaxCloudToken.TokenMgr.GetAccessToken_v2(ref Token, ref Fkey, qysh, xmbmCodes, ref errMsg, ref itemCode, true, true);

                    if (!nberr)
                    {
                        return false;
                    }


                }

                // True here means that either the first request or the retry after handling the
                // items succeeded.
                return nberr;

            }
            catch (Exception ex)
            {
                // This also catches JSON errors, such as an item result without itemResult or
                // itemResCode. errMsg receives the full exception text, including the stack trace.
                errMsg = ex.ToString();
                return false;
            }
            
        }
    }
}
