/*
 * Part of the deduction platform stand-in (Server.cs): the remote platforms that 017 RemotePlatforms.cs asks,
 * from the invoices of platform.txt. The HB platform's registration (hbRegisterVerify, hbRegisterAuthority) is an
 * authorisation: always refused. The postal tax platform (skytb/getDkfp: the invoices a company bought of the kinds
 * fpzls; skytb/getXxfp: those it sold) and the SaaS full ledger (saas/getAllSaasFPXX: bought, of the kinds fpzls)
 * answer the invoices of the months kssj..jssj as an FPXX (fpzl as the program keeps it: 1, 4, 10, 11) in
 * {"code":"200","msg","data"}; a company platform.txt doesn't name is refused. BaiWan's entry-state service
 * (baiwan: gfsbh, fpdm, fphm of a bought invoice) answers {code, msg, YLZD2: the invoice's selection state (gxzt),
 * cpybs: 0, for platform.txt holds no refined oil}.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace DeductionPlatform
{
    public partial class Server
    {
        static readonly string[] RemoteCalls = { "/hbRegisterVerify", "/hbRegisterAuthority", "/skytb/getDkfp", "/skytb/getXxfp", "/saas/getAllSaasFPXX", "/baiwan" };

        string Remote(string path, string body)
        {
            Records.Add(path.Substring(1) + " " + body);
            if (path.StartsWith("/hbRegister"))
                return "1";
            JObject req = JObject.Parse(body);
            if (path == "/baiwan")
            {
                Invoice one = Traded((string)req["gfsbh"] ?? "", true).Select(b => b.Value).FirstOrDefault(i => i.fpdm == (string)req["fpdm"] && i.fphm == (string)req["fphm"]);
                if (one == null)
                    return new JObject { ["code"] = "1", ["msg"] = "发票不存在", ["YLZD2"] = "", ["cpybs"] = "" }.ToString();
                return new JObject { ["code"] = "0", ["msg"] = "", ["YLZD2"] = one.gxzt, ["cpybs"] = "0" }.ToString();
            }
            string nsrsbh = (string)req["nsrsbh"] ?? "", kssj = (string)req["kssj"] ?? "", jssj = (string)req["jssj"] ?? "";
            if (!taxpayers.ContainsKey(nsrsbh) && !Traded(nsrsbh, false).Any())
                return new JObject { ["code"] = "404", ["msg"] = "企业未注册" }.ToString();
            bool bought = path != "/skytb/getXxfp";
            string[] kinds = ((string)req["fpzls"] ?? "").Split(';', ',');
            JArray rows = new JArray(Traded(nsrsbh, bought).Where(b => (!bought || kinds.Contains(b.Value.fplx))
                && string.CompareOrdinal(b.Value.kprq, kssj) >= 0 && string.CompareOrdinal(b.Value.kprq.Substring(0, 7), jssj.Length > 7 ? jssj.Substring(0, 7) : jssj) <= 0)
                .Select(b => new JObject
                {
                    ["fpdm"] = b.Value.fpdm, ["fphm"] = b.Value.fphm, ["kprq"] = DateTime.Parse(b.Value.kprq).ToString("yyyyMMddHHmmss"), ["fpzl"] = b.Value.fplx.TrimStart('0'),
                    ["xfsh"] = b.Value.xfsh, ["xfmc"] = b.Value.xfmc, ["gfsh"] = b.Key, ["hjje"] = b.Value.je, ["hjse"] = b.Value.se, ["jshj"] = b.Value.Jshj(),
                    ["fpzt"] = "0", ["jxxbs"] = bought ? "1" : "2"
                }));
            return new JObject { ["code"] = "200", ["msg"] = "", ["data"] = new JObject { ["FPC"] = new JObject { ["fpxx"] = rows } } }.ToString();
        }
    }
}
