using System;
using InterfaceModel.swukey;
using Newtonsoft.Json.Linq;
using SeldaVik;

namespace InvoiceTaxClient
{
    /// <summary>
    /// 税务UKey读盘：发票查询与统计，经 SwukeyFun 的数据库查询（SBSJKCX）读取UKey内的开票数据
    /// </summary>
    class SWUkeyReadCard
    {
        private static JObject query(string zskl, string sql, out string ReturnCode, out string resout)
        {
            string req = new JObject { ["business"] = "SBSJKCX", ["sksbkl"] = zskl, ["nsrsbh"] = PublicVar.TaxNumber, ["sql"] = sql }.ToString();
            resout = "";
            if (!SwukeyFun.doFun(req, ref resout))
            {
                ReturnCode = "-1";
                return null;
            }
            JObject back = JObject.Parse(resout);
            ReturnCode = back["returncode"].ToString();
            resout = back["returnmsg"].ToString();
            return ReturnCode == "0" ? back : null;
        }

        public static FPCX QueryInvoices(string zskl, DateTime kssj, DateTime jssj, string qysh, string qymc)
        {
            FPCX fpcx = new FPCX();
            JObject back = query(zskl, "select fpdm,fphm,kprq,hjje,se,jshj from zzs_fpkj", out string ReturnCode, out string resout);
            if (back == null)
            {
                Common.LogHelper.WriteLine("税务UKey发票查询失败：" + resout);
                return fpcx;
            }
            foreach (JToken row in back["table"])
            {
                DateTime kprq = DateTime.Parse(row["kprq"].ToString());
                if (kprq.Date < kssj.Date || kprq.Date > jssj.Date) continue;
                fpcx.fpxx.Add(new FPCXfp
                {
                    fpdm = row["fpdm"].ToString(),
                    fphm = row["fphm"].ToString(),
                    kprq = kprq.ToString("yyyyMMddHHmmss"),
                    xhdwsbh = qysh,
                    xhdwmc = qymc,
                    hjje = row["hjje"].ToString(),
                    hjse = row["se"].ToString(),
                    jshj = row["jshj"].ToString()
                });
            }
            return fpcx;
        }

        public static void QueryTaxInfo(string zskl, out int fpzs, out double hjhsje, out double hjse, out string ReturnCode, out string resout)
        {
            fpzs = 0;
            hjhsje = 0.0;
            hjse = 0.0;
            JObject back = query(zskl, "select count(*) fpzs,total(hjje) hjje,total(se) se from zzs_fpkj", out ReturnCode, out resout);
            if (back == null) return;
            JToken row = back["table"][0];
            fpzs = Convert.ToInt32(row["fpzs"].ToString());
            hjhsje = Convert.ToDouble(row["hjje"].ToString());
            hjse = Convert.ToDouble(row["se"].ToString());
        }
    }
}
