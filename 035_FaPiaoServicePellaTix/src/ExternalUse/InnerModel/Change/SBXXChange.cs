using FaPiaoService.PellaTix.ExternalUse.YSPGJ;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FaPiaoService.PellaTix.ExternalUse.InnerModel.Change
{
    class SBXXChange
    {
        public static List<DeclarationInfo> MergeDeclarations(List<DeclarationInfo> src, List<DeclarationInfo> newSBXX)
        {
            List<DeclarationInfo> srcSBXX;
            foreach(DeclarationInfo nsbxx in newSBXX)
            {
                srcSBXX = src.Select(t => t).Where(t => t.nsrsbh == nsbxx.nsrsbh && t.fjh == nsbxx.fjh).ToList();
                if (srcSBXX.Count > 0)
                {
                    src[src.FindIndex(t => t.nsrsbh == nsbxx.nsrsbh && t.fjh == nsbxx.fjh)] = MergeDeclaration(srcSBXX[0], nsbxx);
                }
                else
                {
                    src.Add(nsbxx);
                }
            }
            return src;
        }
        public static DeclarationInfo MergeDeclaration(DeclarationInfo src,DeclarationInfo newSBXX)
        {
            src = addmain(src, newSBXX);
            List<InvoiceApplication> srcpzsqxx;
            foreach(InvoiceApplication p in newSBXX.pzsqxx)
            {
                srcpzsqxx = src.pzsqxx.Select(t => t).Where(t => t.fpzl_dm == p.fpzl_dm).ToList();
                if(srcpzsqxx.Count > 0)
                {
                    src.pzsqxx[src.pzsqxx.FindIndex(t => t.fpzl_dm == p.fpzl_dm)] = MergeApplication(srcpzsqxx[0],p);
                }
                else
                {
                    src.pzsqxx.Add(p);
                }
            }
            return src;
        }
        public static DeclarationInfo addmain(DeclarationInfo src, DeclarationInfo newSBXX)
        {
            add(ref src.nsrsbh, newSBXX.nsrsbh);
            add(ref src.fjh, newSBXX.fjh);
            add(ref src.cplx, newSBXX.cplx);
            add(ref src.sbbh, newSBXX.sbbh);
            add(ref src.nsrmc, newSBXX.nsrmc);
            add(ref src.swjgdm, newSBXX.swjgdm);
            add(ref src.swjgmc, newSBXX.swjgmc);
            add(ref src.fxdqbh, newSBXX.fxdqbh);
            add(ref src.dqsz, newSBXX.dqsz);
            add(ref src.qysj, newSBXX.qysj);
            add(ref src.bbh, newSBXX.bbh);
            add(ref src.qylx, newSBXX.qylx);
            add(ref src.sbrl, newSBXX.sbrl);
            add(ref src.jsplx, newSBXX.jsplx);
            add(ref src.sqjzrq, newSBXX.sqjzrq);
            add(ref src.qtkzxx, newSBXX.qtkzxx);
            add(ref src.gxsj, newSBXX.gxsj);
            add(ref src.sblx, newSBXX.sblx);
            return src;
        }
        public static InvoiceApplication MergeApplication(InvoiceApplication src, InvoiceApplication newSBXX)
        {
            add(ref src.nsrsbh, newSBXX.nsrsbh);
            add(ref src.fjh, newSBXX.fjh);
            add(ref src.fpzl_dm, newSBXX.fpzl_dm);
            add(ref src.fpzl_mc, newSBXX.fpzl_mc);
            add(ref src.ssrq, newSBXX.ssrq);
            add(ref src.dzkpxe, newSBXX.dzkpxe);
            add(ref src.scjzrq, newSBXX.scjzrq);
            add(ref src.lxsx, newSBXX.lxsx);
            add(ref src.lxxe, newSBXX.lxxe);
            add(ref src.lxsyje, newSBXX.lxsyje);
            add(ref src.lxkzxx, newSBXX.lxkzxx);
            src.sqslxx = addsl(src.sqslxx,newSBXX.sqslxx);
            add(ref src.scbsrq, newSBXX.scbsrq);
            add(ref src.csqsrq, newSBXX.csqsrq);
            add(ref src.sfdbsq, newSBXX.sfdbsq);
            add(ref src.sfdssq, newSBXX.sfdssq);
            add(ref src.bszl, newSBXX.bszl);
            add(ref src.grfpxx, newSBXX.grfpxx);
            add(ref src.thfpxx, newSBXX.thfpxx);
            add(ref src.fpkc, newSBXX.fpkc);
            add(ref src.cbzt, newSBXX.cbzt);
            add(ref src.qkzt, newSBXX.qkzt);
            return src;
        }
        public static string addsl(string src, string newSBXX)
        {
            List<string> ysl = new List<string>(src.Split(','));
            foreach (string nsl in newSBXX.Split(','))
            {
                if (!ysl.Contains(nsl)) ysl.Add(nsl);
            }
            return String.Join(",", ysl);
        }
        static void add(ref string src, string t, string name = "")
        {
            if (string.IsNullOrEmpty(src)) src = t;
        }
        public static string changeToSBXX(string t, string name)
        {
            List<DeclarationInfo> SBCX = new List<DeclarationInfo>();
            try
            {
                switch (name)
                {
                    case "ChinaTax":
                        break;
                    case "Saas":
                        Saas.TaxControlInfo Tax = JsonConvert.DeserializeObject<Saas.TaxControlInfo>(t);
                        SBCX = SaasToSBXX(Tax);
                        break;
                    case "YSPGJ":
                        YSPGJ.jsdisk jsdisk = JsonConvert.DeserializeObject<YSPGJ.jsdisk>(t);
                        SBCX = YSPGJToSBXX(jsdisk);
                        break;
                    case "FPCY":
                        break;
                    case "swukey":
                        StrategyFunction.OldFunction.devicequery device = JsonConvert.DeserializeObject<StrategyFunction.OldFunction.devicequery>(t);
                        SBCX = swukeyToSBXX(device);
                        break;
                    case "JX":
                        break;
                    case "nono":
                        Nono.pzxxdata device1 = JsonConvert.DeserializeObject<Nono.pzxxdata>(t);
                        SBCX = nonoToSBXX(device1);
                        break;
                    default:
                        break;
                }
            }
            catch { }
            return JsonConvert.SerializeObject(SBCX);
        }

        static List<DeclarationInfo> SaasToSBXX(Saas.TaxControlInfo Tax)
        {
            List<DeclarationInfo> ret = new List<DeclarationInfo>();
            DeclarationInfo newsbxx;
            InvoiceApplication pzsqxx;
            foreach (Saas.SKXX skxx in Tax.skxx)
            {
                newsbxx = new DeclarationInfo();
                newsbxx.nsrsbh = skxx.nsrsbh;
                newsbxx.sbbh = skxx.sbbh;
                newsbxx.fjh = skxx.fjh;
                newsbxx.sblx = newsbxx.sbbh == newsbxx.fjh ? "4" : "0";
                newsbxx.cplx = "";
                newsbxx.nsrmc = skxx.nsrmc;
                newsbxx.swjgdm = skxx.swjgdm;
                newsbxx.swjgmc = skxx.swjgmc;
                newsbxx.fxdqbh = skxx.fxdqbh;
                newsbxx.dqsz = skxx.dqsz.PadRight(14, '0');
                newsbxx.qysj = skxx.qysj;
                newsbxx.bbh = skxx.bbh;
                newsbxx.qylx = FPXXChange.qylxToFPXX(skxx.qylx, "", "Saas");
                newsbxx.sbrl = "";
                newsbxx.jsplx = "";
                newsbxx.sqjzrq = skxx.sqjzrq.PadRight(8, '0');
                newsbxx.qtkzxx = "";
                newsbxx.gxsj = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                foreach (Saas.PZSQXX p in skxx.pzsqxx)
                {
                    pzsqxx = new InvoiceApplication();
                    pzsqxx.nsrsbh = newsbxx.nsrsbh;
                    pzsqxx.fjh = newsbxx.fjh;
                    pzsqxx.fpzl_dm = FPXXChange.fpzlToFPXX(p.fpzl_dm, "", "Saas");
                    pzsqxx.fpzl_mc = FPXXChange.DictFpzl(pzsqxx.fpzl_dm, "FPXX");
                    pzsqxx.ssrq = p.ssrq.PadRight(8, '0');
                    pzsqxx.dzkpxe = FPXXChange.jeToFPXX(p.dzkpxe);
                    pzsqxx.scjzrq = p.scjzrq;
                    pzsqxx.lxsx = p.lxsx;
                    pzsqxx.lxxe = FPXXChange.jeToFPXX(p.lxxe);
                    pzsqxx.lxsyje = FPXXChange.jeToFPXX(p.lxsyje);
                    pzsqxx.lxkzxx = p.lxkzxx;
                    pzsqxx.sqslxx = sqslxxToSBXX(JsonConvert.SerializeObject(p.sqslxx), "Saas"); ;
                    pzsqxx.scbsrq = p.scbsrq.PadRight(14, '0');
                    pzsqxx.csqsrq = p.csqsrq.PadRight(8, '0');
                    pzsqxx.sfdbsq = p.sfdbsq;
                    pzsqxx.sfdssq = p.sfdssq;
                    pzsqxx.bszl = p.bszl;
                    pzsqxx.grfpxx = p.grfpxx;
                    pzsqxx.thfpxx = p.thfpxx;
                    pzsqxx.fpkc = "";
                    pzsqxx.qkzt = getDate(pzsqxx.ssrq).ToString("yyyyMM") == getDate(newsbxx.dqsz).AddMonths(1).ToString("yyyyMM") ? "1" : "0";
                    pzsqxx.cbzt = pzsqxx.qkzt == "1" || getDate(pzsqxx.scbsrq) > getDate(newsbxx.dqsz).AddDays(-getDate(newsbxx.dqsz).Day) ? "1" : "0";
                    newsbxx.pzsqxx.Add(pzsqxx);
                }
                ret.Add(newsbxx);
            }
            return ret;
        }

        static List<DeclarationInfo> YSPGJToSBXX(YSPGJ.jsdisk jsdisk)
        {
            List<DeclarationInfo> ret = new List<DeclarationInfo>();
            DeclarationInfo newsbxx = new DeclarationInfo();
            newsbxx.nsrsbh = jsdisk.TaxControlData.nsrsbh;
            newsbxx.sbbh = jsdisk.TaxControlData.jspbh;
            newsbxx.sblx = "0";
            newsbxx.fjh = jsdisk.TaxControlData.fjh;
            newsbxx.cplx = "";
            newsbxx.nsrmc = "";
            newsbxx.swjgdm = "";
            newsbxx.swjgmc = "";
            newsbxx.fxdqbh = jsdisk.TaxControlData.fxdqbh;
            newsbxx.dqsz = jsdisk.TaxControlData.jssbdqrq.PadRight(14, '0');
            newsbxx.qysj = jsdisk.TaxControlData.dyzlxfpkjsj.Length > 8 ? jsdisk.TaxControlData.dyzlxfpkjsj.Substring(0, 8) : jsdisk.TaxControlData.dyzlxfpkjsj;
            newsbxx.bbh = jsdisk.OtherData.kpbb;
            newsbxx.qylx = FPXXChange.qylxToFPXX(jsdisk.TaxControlData.nsrxz, "", "YSPGJ");
            newsbxx.sbrl = "";
            newsbxx.jsplx = "";
            newsbxx.sqjzrq = "";
            newsbxx.qtkzxx = "";
            newsbxx.gxsj = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if(!string.IsNullOrEmpty(jsdisk.ElectronicInvoice.lxxe) && double.Parse(jsdisk.ElectronicInvoice.lxxe) > 0) newsbxx.pzsqxx.Add(YSPGJpzxx(jsdisk.ElectronicInvoice, jsdisk.TaxControlData, "10"));
            if (!string.IsNullOrEmpty(jsdisk.VehicleInvoice.lxxe) && double.Parse(jsdisk.VehicleInvoice.lxxe) > 0) newsbxx.pzsqxx.Add(YSPGJpzxx(jsdisk.VehicleInvoice, jsdisk.TaxControlData, "3"));
            if (!string.IsNullOrEmpty(jsdisk.GeneralInvoice.lxxe) && double.Parse(jsdisk.GeneralInvoice.lxxe) > 0) newsbxx.pzsqxx.Add(YSPGJpzxx(jsdisk.GeneralInvoice, jsdisk.TaxControlData, "11"));
            if (!string.IsNullOrEmpty(jsdisk.VatGeneralInvoice.lxxe) && double.Parse(jsdisk.VatGeneralInvoice.lxxe) > 0) newsbxx.pzsqxx.Add(YSPGJpzxx(jsdisk.VatGeneralInvoice, jsdisk.TaxControlData, "4"));
            if (!string.IsNullOrEmpty(jsdisk.VatSpecialInvoice.lxxe) && double.Parse(jsdisk.VatSpecialInvoice.lxxe) > 0) newsbxx.pzsqxx.Add(YSPGJpzxx(jsdisk.VatSpecialInvoice, jsdisk.TaxControlData, "1"));
            ret.Add(newsbxx);
            return ret;
        }

        static InvoiceApplication YSPGJpzxx(YSPGJ.InvoiceTypeInfo p,TaxControlInfo2 skxx, string fpzl_dm)
        {
            InvoiceApplication pzxx = new InvoiceApplication();
            pzxx.nsrsbh = skxx.nsrsbh;
            pzxx.fjh = skxx.fjh;
            pzxx.fpzl_dm = fpzl_dm;
            pzxx.fpzl_mc = FPXXChange.DictFpzl(pzxx.fpzl_dm, "FPXX");
            pzxx.ssrq = p.ssrq.PadRight(8, '0');
            pzxx.dzkpxe = FPXXChange.jeToFPXX(p.dzkpxe);
            pzxx.scjzrq = "";
            pzxx.lxsx = skxx.lxsx;
            pzxx.lxxe = FPXXChange.jeToFPXX(p.lxxe);
            pzxx.lxsyje = FPXXChange.jeToFPXX(p.lxsyje);
            pzxx.lxkzxx = "";
            pzxx.sqslxx = "";
            pzxx.scbsrq = p.scbsrq.PadRight(14,'0');
            pzxx.csqsrq = p.csqsrq.PadRight(8,'0');
            pzxx.sfdbsq = p.sfdcsq;
            pzxx.sfdssq = p.sfdssq;
            pzxx.bszl = "";
            pzxx.grfpxx = "";
            pzxx.thfpxx = "";
            pzxx.fpkc = "";
            pzxx.qkzt = getDate(pzxx.ssrq).ToString("yyyyMM") == getDate(skxx.jssbdqrq).AddMonths(1).ToString("yyyyMM") ? "1" : "0";
            pzxx.cbzt = pzxx.qkzt == "1" || getDate(pzxx.scbsrq) > getDate(skxx.jssbdqrq).AddDays(-getDate(skxx.jssbdqrq).Day) ? "1" : "0";
            return pzxx;
        }

        static List<DeclarationInfo> swukeyToSBXX(StrategyFunction.OldFunction.devicequery SBCX)
        {
            List<DeclarationInfo> ret = new List<DeclarationInfo>();
            DeclarationInfo newsbxx = new DeclarationInfo();
            newsbxx.nsrsbh = SBCX.qysh;
            newsbxx.sbbh = SBCX.sbbh;
            newsbxx.sblx = SBCX.sblx;
            newsbxx.fjh = newsbxx.sblx == "4" ? newsbxx.sbbh : SBCX.fjh;
            newsbxx.cplx = "";
            newsbxx.nsrmc = "";
            newsbxx.swjgdm = "";
            newsbxx.swjgmc = "";
            newsbxx.fxdqbh = "";
            newsbxx.dqsz = SBCX.dqsz.PadRight(14, '0');
            newsbxx.qysj = "";
            newsbxx.bbh = "";
            newsbxx.qylx = FPXXChange.qylxToFPXX("", SBCX.qylx, "swukey");
            newsbxx.sbrl = "";
            newsbxx.jsplx = "";
            newsbxx.sqjzrq = "";
            newsbxx.qtkzxx = "";
            newsbxx.gxsj = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            InvoiceApplication pzsqxx;
            foreach (StrategyFunction.OldFunction.device_fplx fplx in SBCX.fplx)
            {
                pzsqxx = new InvoiceApplication();
                pzsqxx.nsrsbh = newsbxx.nsrsbh;
                pzsqxx.fjh = newsbxx.fjh;
                pzsqxx.fpzl_dm = FPXXChange.fpzlToFPXX("", fplx.fplxmc, "swukey");
                pzsqxx.fpzl_mc = FPXXChange.DictFpzl(pzsqxx.fpzl_dm, "FPXX");
                pzsqxx.ssrq = fplx.kpjzrq.PadRight(8, '0');
                pzsqxx.dzkpxe = FPXXChange.jeToFPXX(fplx.dzkpxe);
                pzsqxx.scjzrq = "";
                pzsqxx.lxsx = fplx.lxkpsc;
                pzsqxx.lxxe = FPXXChange.jeToFPXX(fplx.lxxe);
                pzsqxx.lxsyje = "";
                pzsqxx.lxkzxx = "";
                pzsqxx.sqslxx = sqslxxToSBXX(JsonConvert.SerializeObject(fplx.sl), "swukey");
                pzsqxx.scbsrq = fplx.zxbsrq.PadRight(14, '0');
                pzsqxx.csqsrq = fplx.bsqsrq.PadRight(8, '0');
                pzsqxx.sfdssq = getDate(pzsqxx.ssrq) > getDate(newsbxx.dqsz) ? "0" :"1";
                pzsqxx.sfdbsq = getDate(newsbxx.dqsz) > getDate(pzsqxx.csqsrq) ? "1" : "0";
                pzsqxx.bszl = "";
                pzsqxx.grfpxx = "";
                pzsqxx.thfpxx = "";
                pzsqxx.fpkc = "";
                pzsqxx.qkzt = getDate(pzsqxx.ssrq).ToString("yyyyMM") == getDate(newsbxx.dqsz).AddMonths(1).ToString("yyyyMM") ? "1" : "0";
                pzsqxx.cbzt = pzsqxx.qkzt == "1" || getDate(pzsqxx.scbsrq) > getDate(newsbxx.dqsz).AddDays(-getDate(newsbxx.dqsz).Day) ? "1" : "0";
                newsbxx.pzsqxx.Add(pzsqxx);
            }
            ret.Add(newsbxx);
            return ret;
        }
        static List<DeclarationInfo> nonoToSBXX(Nono.pzxxdata nono)
        {
            List<DeclarationInfo> ret = new List<DeclarationInfo>();
            DeclarationInfo newsbxx;
            InvoiceApplication pzsqxx;
            foreach (Nono.pzxxlist pl in nono.list)
            {
                newsbxx = new DeclarationInfo();
                newsbxx.nsrsbh = nono.qysh;
                newsbxx.sbbh = pl.machineCode;
                newsbxx.sblx = "";
                newsbxx.fjh = pl.extNum;
                newsbxx.cplx = "";
                newsbxx.nsrmc = "";
                newsbxx.swjgdm = "";
                newsbxx.swjgmc = "";
                newsbxx.fxdqbh = "";
                newsbxx.dqsz = pl.reportTaxClearCardVoList.Count > 0 ? pl.reportTaxClearCardVoList[0].updatedTime.Replace("&nbsp;","").Replace("-","").Replace(":","") : "";
                newsbxx.qysj = "";
                newsbxx.bbh = "";
                newsbxx.qylx = "";
                newsbxx.sbrl = "";
                newsbxx.jsplx = "";
                newsbxx.sqjzrq = "";
                newsbxx.qtkzxx = "";
                newsbxx.gxsj = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                newsbxx.online = pl.onlineStatus;
                foreach (Nono.reportTaxClearCardVoList p in pl.reportTaxClearCardVoList)
                {
                    pzsqxx = new InvoiceApplication();
                    pzsqxx.nsrsbh = newsbxx.nsrsbh;
                    pzsqxx.fjh = newsbxx.fjh;
                    pzsqxx.fpzl_dm = FPXXChange.fpzlToFPXX("", p.invoiceLineName, "nono");
                    pzsqxx.fpzl_mc = FPXXChange.DictFpzl(pzsqxx.fpzl_dm, "FPXX");
                    pzsqxx.ssrq = p.lockDate.Replace("-","");
                    pzsqxx.dzkpxe = FPXXChange.jeToFPXX(p.singleBillingLimit);
                    pzsqxx.scjzrq = "";
                    pzsqxx.lxsx = p.offlineTime;
                    pzsqxx.lxxe = FPXXChange.jeToFPXX(p.offlineAmount);
                    pzsqxx.lxsyje = "";
                    pzsqxx.lxkzxx = "";
                    pzsqxx.sqslxx = "";
                    pzsqxx.scbsrq = "";
                    pzsqxx.csqsrq = "";
                    pzsqxx.sfdssq = getDate(pzsqxx.ssrq) > getDate(newsbxx.dqsz) ? "0" : "1";
                    pzsqxx.sfdbsq = "";
                    pzsqxx.bszl = "";
                    pzsqxx.grfpxx = "";
                    pzsqxx.thfpxx = "";
                    pzsqxx.fpkc = "";
                    pzsqxx.qkzt = p.clearCardStatus;
                    pzsqxx.cbzt = p.reportTaxStatus;
                    newsbxx.pzsqxx.Add(pzsqxx);
                }
                ret.Add(newsbxx);
            }
            return ret;
        }
        public static string sqslxxToSBXX(string t, string name)
        {
            string ret = "";
            switch (name)
            {
                case "ChinaTax":
                    break;
                case "YSPGJ":
                case "Saas":
                    List<Saas.SQSLXX> sSQSL = JsonConvert.DeserializeObject<List<Saas.SQSLXX>>(t);
                    foreach (Saas.SQSLXX SQSL in sSQSL)
                    {
                        ret += FPXXChange.slToFPXX(SQSL.sl) + ",";
                    }
                    break;
                case "FPCY":
                    break;
                case "swukey":
                    string[] swSQSL = JsonConvert.DeserializeObject<string[]>(t);
                    foreach (string SQSL in swSQSL)
                    {
                        ret += FPXXChange.slToFPXX(SQSL) + ",";
                    }
                    break;
                case "JX":
                    break;
                default:
                    break;
            }
            return ret.TrimEnd(',');
        }

        public static DateTime getDate(string date)
        {
            DateTime ret = DateTime.MinValue;
            if (date.Length == 8)
            {
                DateTime.TryParse(date.Substring(0, 4) + '-' + date.Substring(4, 2) + '-' + date.Substring(6, 2), out ret);
            }
            if (date.Length == 14)
            {
                DateTime.TryParse(date.Substring(0, 4) + '-' + date.Substring(4, 2) + '-' + date.Substring(6, 2) + ' ' + date.Substring(8, 2) + ':' + date.Substring(10, 2) + ':' + date.Substring(12, 2), out ret);
            }
            return ret;
        }
    }
}
