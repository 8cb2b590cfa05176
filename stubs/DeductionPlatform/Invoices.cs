/*
 * Part of the deduction platform stand-in (Server.cs): the tax bureau's invoice list of a taxpayer
 * (swszzh_cx: zzhlx 0 the invoices it bought, 1 those it sold, of the given types, between rq_q and
 * rq_z, one page of pagNums from page) and one invoice's detail (fpxz_fpcx, by fpdm and fphm; sjlx 1
 * bought, 2 sold), both from the invoices of platform.txt.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace DeductionPlatform
{
    public partial class Server
    {
        static readonly Dictionary<string, string> TypeNames = new Dictionary<string, string>
        {
            ["01"] = "增值税专用发票", ["04"] = "增值税普通发票", ["08"] = "增值税电子专用发票", ["10"] = "增值税普通发票（电子）"
        };

        /// <summary>the invoices with their buyer, bought (or sold) by nsrsbh</summary>
        IEnumerable<KeyValuePair<string, Invoice>> Traded(string nsrsbh, bool bought)
        {
            return taxpayers.SelectMany(t => t.Value.invoices.Select(i => new KeyValuePair<string, Invoice>(t.Key, i)))
                .Where(b => bought ? b.Key == nsrsbh : b.Value.xfsh == nsrsbh);
        }

        JObject Invoices(string name, string nsrsbh, NameValueCollection p)
        {
            if (name == "fpxz_fpcx")
            {
                var one = Traded(nsrsbh, p["sjlx"] != "2").Where(b => b.Value.fpdm == p["fpdm"] && b.Value.fphm == p["fphm"]).ToList();
                if (one.Count == 0)
                    return new JObject { ["fpxx"] = Refuse("发票不存在") };
                Invoice i = one[0].Value;
                JObject fpxx = Ok("fpdm", i.fpdm, "fphm", i.fphm, "kprq", i.kprq, "xfmc", i.xfmc, "xfsh", i.xfsh, "gfsh", one[0].Key, "je", i.je, "se", i.se,
                    "jshj", (decimal.Parse(i.je) + decimal.Parse(i.se)).ToString("0.00"), "fpzt", "正常", "glzt", "正常");
                return new JObject { ["fpxx"] = fpxx };
            }
            string rq_q = p["rq_q"] ?? "", rq_z = p["rq_z"] ?? "";
            var found = Traded(nsrsbh, p["zzhlx"] == "0").Select(b => b.Value).Where(i => (p["fpzt"] == "-1" || p["fpzt"] == "0")
                && (string.IsNullOrEmpty(p["fplxs"]) || p["fplxs"].Split(',').Contains(i.fplx))
                && string.CompareOrdinal(i.kprq, rq_q) >= 0 && string.CompareOrdinal(i.kprq, rq_z) <= 0
                && (string.IsNullOrEmpty(p["fpdm"]) || i.fpdm == p["fpdm"]) && (string.IsNullOrEmpty(p["fphm"]) || i.fphm == p["fphm"])).ToList();
            int size = int.Parse(p["pagNums"]), page = int.Parse(p["page"]);
            JArray rows = new JArray(found.Skip(page * size).Take(size).Select(i => new JArray(i.fpdm, i.fphm, i.kprq, i.xfmc, i.je, i.se, "正常",
                TypeNames.TryGetValue(i.fplx, out string type) ? type : i.fplx, "0")));
            return Ok("key3", new JObject { ["iTotalRecords"] = found.Count, ["iTotalDisplayRecords"] = rows.Count, ["aaData"] = rows });
        }
    }
}
