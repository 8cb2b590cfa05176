/*
 * Stand-ins for remote invoice platforms that the program reaches and that are not rebuilt here:
 * the HuBei postal tax platform (HBPT, skytb), the ISV SaaS ledger (isv_saas) and the BaiWan
 * special-invoice entry state (Funs.BaiWan). Each answers that the platform is not connected:
 * no invoices, and an empty entry state, so getfpxx_list runs on with its other sources.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using InterfaceModel;

namespace WinService
{
    static class HBPT
    {
        public static bool isZalverel()
        {
            return false;
        }
    }

    static class skytb
    {
        public static FPXX getDkfp(string kssj, string jssj, string dayonly, DateTime Jssj, string fpzls, ref string error)
        {
            error = "税邮通未接入";
            return new FPXX();
        }

        public static FPXX getXxfp(string qysh, string kssj, string jssj, ref string error)
        {
            error = "税邮通未接入";
            return new FPXX();
        }
    }

    static class isv_saas
    {
        public static FPXX getAllSaasFPXX(string kssj, string jssj, string fpzls, ref string error)
        {
            error = "全量底账平台未接入";
            return new FPXX();
        }
    }

    partial class Funs
    {
        public static string BaiWan(Dictionary<string, string> param, string url)
        {
            return JsonConvert.SerializeObject(new { code = "1", msg = "百旺平台未接入", YLZD2 = "", cpybs = "" });
        }
    }
}
