/*
 * The program's clients of remote invoice platforms, each posting JSON to an address from a setting:
 * HBPT asks the HB platform (JxFile\JxConfig.ini [JxHBToken] HbServiceUrl, where 015's registration asks too)
 * whether a company is registered with it (hbRegisterVerify answers "0"); it is an authorisation and stays in force.
 * skytb, the postal tax platform (appSettings SkytbUrl), gives a company's bought (getDkfp) and sold (getXxfp)
 * invoices, isv_saas, the SaaS full ledger (appSettings SaasLedgerUrl), its bought ones (getAllSaasFPXX): each
 * answers {"code":"200","msg","data":FPXX}. Funs.BaiWan posts an invoice to BaiWan's entry-state service
 * (appSettings BaiWanUrl) and hands back its {code, msg, YLZD2 (the entry state), cpybs}.
 * An unset address, an unreachable platform or its refusal is answered as an error.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using InterfaceModel;

namespace WinService
{
    static class HBPT
    {
        public static bool isZalverel(string qysh)
        {
            string url = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "JxFile\\JxConfig.ini").ReadString("JxHBToken", "HbServiceUrl", "https://fpdk.hebei.chinatax.gov.cn/NSbsqWW/");
            return HttpHelper.HttpPost(url + "hbRegisterVerify", JsonConvert.SerializeObject(new { qymc = "", sqm = qysh })) == "0";
        }
    }

    static class skytb
    {
        public static string Url = ConfigurationManager.AppSettings["SkytbUrl"] ?? "";

        public static FPXX getDkfp(string qysh, string kssj, string jssj, string dayonly, DateTime Jssj, string fpzls, ref string error)
        {
            return RemotePlatform.Fpxx(Url, "税邮通", "getDkfp", new { nsrsbh = qysh, kssj, jssj, jzsj = Jssj.ToString("yyyy-MM-dd HH:mm:ss"), dayonly, fpzls }, ref error);
        }

        public static FPXX getXxfp(string qysh, string kssj, string jssj, ref string error)
        {
            return RemotePlatform.Fpxx(Url, "税邮通", "getXxfp", new { nsrsbh = qysh, kssj, jssj }, ref error);
        }
    }

    static class isv_saas
    {
        public static string Url = ConfigurationManager.AppSettings["SaasLedgerUrl"] ?? "";

        public static FPXX getAllSaasFPXX(string qysh, string kssj, string jssj, string fpzls, ref string error)
        {
            return RemotePlatform.Fpxx(Url, "全量底账平台", "getAllSaasFPXX", new { nsrsbh = qysh, kssj, jssj, fpzls }, ref error);
        }
    }

    static class RemotePlatform
    {
        /// <summary>posts body to url + func: the reply's FPXX when its code is 200, else an empty one and the reason in error</summary>
        public static FPXX Fpxx(string url, string name, string func, object body, ref string error)
        {
            if (string.IsNullOrEmpty(url))
            {
                error = name + "地址未设置";
                return new FPXX();
            }
            try
            {
                JObject reply = JObject.Parse(HttpHelper.HttpPost(url + func, JsonConvert.SerializeObject(body)));
                if ((string)reply["code"] == "200") return reply["data"].ToObject<FPXX>();
                error = name + ":" + reply["msg"];
            }
            catch (Exception)
            {
                error = name + "连接失败";
            }
            return new FPXX();
        }
    }

    partial class Funs
    {
        public static string BaiWanUrl = ConfigurationManager.AppSettings["BaiWanUrl"] ?? "";

        /// <summary>the entry state of an invoice at BaiWan (url, else BaiWanUrl); always with YLZD2 and cpybs, empty on a failure</summary>
        public static string BaiWan(Dictionary<string, string> param, string url)
        {
            url = string.IsNullOrEmpty(url) ? BaiWanUrl : url;
            string reply = string.IsNullOrEmpty(url) ? "" : HttpHelper.HttpPost(url, JsonConvert.SerializeObject(param));
            try
            {
                JObject o = JObject.Parse(reply);
                if (o["YLZD2"] != null && o["cpybs"] != null) return reply;
            }
            catch (Exception)
            {
            }
            return JsonConvert.SerializeObject(new { code = "1", msg = string.IsNullOrEmpty(url) ? "百旺平台地址未设置" : "百旺平台连接失败", YLZD2 = "", cpybs = "" });
        }
    }
}
