/*
 * Part of the deduction platform stand-in (Server.cs): the tax bureau's invoice list of a taxpayer
 * (swszzh_cx: zzhlx 0 the invoices it bought, 1 those it sold, of the given types, between rq_q and
 * rq_z, one page of pagNums from page) and one invoice's detail (fpxz_fpcx, by fpdm and fphm; sjlx 1
 * bought, 2 sold), both from the invoices of platform.txt; and the e-tax ledgers of a ticket's taxpayer:
 * nsrfp/query/fplbxx (cxsf 00 sold, 01 bought, 02 both; fplb 00 all VAT kinds, 3 e-special, 4 e-plain;
 * kprqq..kprqz, fpdm, fphm, page pageIndex of pageSize), fpdk/query/dkxx (the invoices the tax office
 * issued on its behalf, sqrqq..sqrqz), fpdk/query/dkxxmx (one of them by its dksquuid, the buyer from
 * platform.txt qy) and nsrxx/query/pzhd (its approved invoice kinds, platform.txt pzhd).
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

        static readonly string[] Ledgers = { "/nsrfp/query/fplbxx", "/fpdk/query/dkxx", "/fpdk/query/dkxxmx", "/nsrxx/query/pzhd", "/sbjk/query/jkzt" };
        static readonly Dictionary<string, string[]> Kinds = new Dictionary<string, string[]>
        {
            ["00"] = new[] { "01", "04", "08", "10" }, ["3"] = new[] { "08" }, ["4"] = new[] { "10" }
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
                    "jshj", i.Jshj(), "fpzt", "正常", "glzt", "正常");
                return new JObject { ["fpxx"] = fpxx };
            }
            string rq_q = p["rq_q"] ?? "", rq_z = p["rq_z"] ?? "";
            var found = Traded(nsrsbh, p["zzhlx"] == "0").Select(b => b.Value).Where(i => (p["fpzt"] == "-1" || p["fpzt"] == "0")
                && (string.IsNullOrEmpty(p["fplxs"]) || p["fplxs"].Split(',').Contains(i.fplx))
                && string.CompareOrdinal(i.kprq, rq_q) >= 0 && string.CompareOrdinal(i.kprq, rq_z) <= 0
                && (string.IsNullOrEmpty(p["fpdm"]) || i.fpdm == p["fpdm"]) && (string.IsNullOrEmpty(p["fphm"]) || i.fphm == p["fphm"])).ToList();
            int size = int.Parse(p["pagNums"]), page = int.Parse(p["page"]);
            JArray rows = new JArray(found.Skip(page * size).Take(size).Select(i => new JArray(i.fpdm, i.fphm, i.kprq, i.xfmc, i.je, i.se, "正常",
                Name(i.fplx), "0")));
            return Ok("key3", new JObject { ["iTotalRecords"] = found.Count, ["iTotalDisplayRecords"] = rows.Count, ["aaData"] = rows });
        }

        static string Name(string fplx)
        {
            return TypeNames.TryGetValue(fplx, out string type) ? type : fplx;
        }

        static bool Between(string date, JObject req, string from, string to)
        {
            return string.CompareOrdinal(date, (string)req[from] ?? "") >= 0 && (string.IsNullOrEmpty((string)req[to]) || string.CompareOrdinal(date, (string)req[to]) <= 0);
        }

        /// <summary>the e-tax ledgers of the ticket's taxpayer, in the e-tax envelope (success, message, value)</summary>
        JObject Ledger(string path, string nsrsbh, JObject req)
        {
            JToken value;
            if (path == "/nsrxx/query/pzhd")
                value = new JArray(Of(nsrsbh).pzhd.Select(k => new JObject { ["fpzlmc"] = Name(k[1]), ["pzrq"] = k[2], ["dffpzgkpxe"] = k[3] }));
            else if (path == "/fpdk/query/dkxx")
                value = new JArray(Traded(nsrsbh, false).Where(b => b.Value.dk && Between(b.Value.kprq, req, "sqrqq", "sqrqz")).Select(b => new JObject
                {
                    ["dksquuid"] = b.Value.fpdm + b.Value.fphm, ["dkfplbmc"] = Name(b.Value.fplx), ["fpdm"] = b.Value.fpdm, ["fphm"] = b.Value.fphm,
                    ["xfsh"] = nsrsbh, ["sqrxm"] = b.Value.xfmc, ["ghfnsrsbh"] = b.Key, ["ghfnsrmc"] = "",
                    ["kpje"] = b.Value.Jshj(), ["ybsfe"] = b.Value.se, ["sqrq"] = b.Value.kprq, ["sqzt"] = "08"
                }));
            else if (path == "/sbjk/query/jkzt")
            {
                // the VAT paid on the invoices the tax office issued for the taxpayer, in their month
                JArray paid = new JArray(Traded(nsrsbh, false).Where(b => b.Value.dk && Between(b.Value.kprq, req, "skssqq", "skssqz")).Select(b => new JObject
                {
                    ["skssqQ"] = b.Value.kprq, ["skssqZ"] = b.Value.kprq, ["zsxmMc"] = "增值税", ["zspmMc"] = "增值税", ["sjje"] = b.Value.se
                }));
                value = new JObject { ["result"] = paid, ["total"] = paid.Count.ToString() };
            }
            else if (path == "/fpdk/query/dkxxmx")
            {
                var one = Traded(nsrsbh, false).Where(b => b.Value.dk && b.Value.fpdm + b.Value.fphm == (string)req["dksquuid"]).ToList();
                if (one.Count == 0)
                    return new JObject { ["success"] = false, ["message"] = "代开申请不存在", ["value"] = null };
                Invoice i = one[0].Value;
                string[] buyer = companies.FirstOrDefault(c => c[0] == one[0].Key) ?? new[] { one[0].Key, "", "", "" };
                value = new JObject
                {
                    ["dksquuid"] = i.fpdm + i.fphm, ["dkfplbmc"] = Name(i.fplx), ["lzfpdm"] = i.fpdm, ["lzfphm"] = i.fphm, ["kjrq"] = i.kprq, ["sqzt"] = "08",
                    ["xhfnsrsbh"] = nsrsbh, ["xhfnsrmc"] = i.xfmc, ["jehj"] = i.je, ["sehj"] = i.se, ["jshj"] = i.Jshj(), ["bz"] = "",
                    ["ghfxxDto"] = new JObject { ["ghfnsrsbh"] = buyer[0], ["ghfnsrmc"] = buyer[1], ["ghfdz"] = buyer[2], ["ghfyhyywdmc"] = buyer[3] }
                };
            }
            else
            {
                string cxsf = (string)req["cxsf"] ?? "", fplb = (string)req["fplb"] ?? "", fpdm = (string)req["fpdm"] ?? "", fphm = (string)req["fphm"] ?? "";
                var found = (cxsf == "01" ? Traded(nsrsbh, true) : cxsf == "00" ? Traded(nsrsbh, false) : Traded(nsrsbh, true).Concat(Traded(nsrsbh, false)))
                    .Where(b => (fplb == "" || Kinds.TryGetValue(fplb, out string[] kinds) && kinds.Contains(b.Value.fplx)) && Between(b.Value.kprq, req, "kprqq", "kprqz")
                        && (fpdm == "" || b.Value.fpdm == fpdm) && (fphm == "" || b.Value.fphm == fphm)).ToList();
                int size = int.TryParse((string)req["pageSize"], out int n) && n > 0 ? n : 10, page = int.TryParse((string)req["pageIndex"], out n) && n > 0 ? n : 1;
                JArray rows = new JArray(found.Skip((page - 1) * size).Take(size).Select(b => new JObject
                {
                    ["fpdm"] = b.Value.fpdm, ["fphm"] = b.Value.fphm, ["kprq"] = b.Value.kprq, ["fpzlmc"] = Name(b.Value.fplx), ["fpzt"] = "正常",
                    ["xfmc"] = b.Value.xfmc, ["xfsbh"] = b.Value.xfsh, ["gfsbh"] = b.Key, ["je"] = b.Value.je, ["se"] = b.Value.se,
                    ["jshj"] = b.Value.Jshj(),
                    ["slv"] = decimal.Parse(b.Value.je) == 0 ? "0" : (decimal.Parse(b.Value.se) / decimal.Parse(b.Value.je)).ToString("0.##")
                }));
                value = new JObject { ["result"] = rows, ["total"] = found.Count.ToString() };
            }
            return new JObject { ["success"] = true, ["message"] = "", ["value"] = value };
        }
    }
}
