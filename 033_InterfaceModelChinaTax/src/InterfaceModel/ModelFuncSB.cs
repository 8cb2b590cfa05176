using PublicInterface.InterfaceModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace InterfaceModel
{
    public partial class ModelFuncSB
    {
        /// <summary>
        /// YSPGJ and swukey device data are converted in ModelFuncSB.YSPGJAndSwukey.cs, the rest of this class.
        /// </summary>
        static partial void changeToSBXX(string t, string name, ref List<SBXX> SBCX);

        public static List<SBXX> add(List<SBXX> src, List<SBXX> newSBXX)
        {
            List<SBXX> srcSBXX;
            foreach(SBXX nsbxx in newSBXX)
            {
                srcSBXX = src.Select(t => t).Where(t => t.nsrsbh == nsbxx.nsrsbh && t.fjh == nsbxx.fjh).ToList();
                if (srcSBXX.Count > 0)
                {
                    src[src.FindIndex(t => t.nsrsbh == nsbxx.nsrsbh && t.fjh == nsbxx.fjh)] = add(srcSBXX[0], nsbxx);
                }
                else
                {
                    src.Add(nsbxx);
                }
            }
            return src;
        }
        public static SBXX add(SBXX src,SBXX newSBXX)
        {
            src = addmain(src, newSBXX);
            List<pzsqxx> srcpzsqxx;
            foreach(pzsqxx p in newSBXX.pzsqxx)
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
        public static SBXX addmain(SBXX src, SBXX newSBXX)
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
        public static pzsqxx MergeApplication(pzsqxx src, pzsqxx newSBXX)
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
            List<string> ysl = new List<string>(src.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (string nsl in newSBXX.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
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
            List<SBXX> SBCX = new List<SBXX>();
            try
            {
                switch (name)
                {
                    case "ChinaTax":
                        break;
                    case "Saas":
                        TaxControlInfo Tax = JsonConvert.DeserializeObject<TaxControlInfo>(t);
                        SBCX = SaasToSBXX(Tax);
                        break;
                    case "FPCY":
                        break;
                    case "JX":
                        break;
                    case "nono":
                        nono.pzxxdata device1 = JsonConvert.DeserializeObject<nono.pzxxdata>(t);
                        SBCX = nonoToSBXX(device1);
                        break;
                    default:
                        changeToSBXX(t, name, ref SBCX);
                        break;
                }
            }
            catch { }
            return JsonConvert.SerializeObject(SBCX);
        }

        static List<SBXX> SaasToSBXX(TaxControlInfo Tax)
        {
            List<SBXX> ret = new List<SBXX>();
            SBXX newsbxx;
            pzsqxx pzsqxx;
            foreach (SKXX skxx in Tax.skxx)
            {
                newsbxx = new SBXX();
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
                newsbxx.qylx = ModelFunc.qylxToFPXX(skxx.qylx, "", "Saas");
                newsbxx.sbrl = "";
                newsbxx.jsplx = "";
                newsbxx.sqjzrq = skxx.sqjzrq.PadRight(8, '0');
                newsbxx.qtkzxx = "";
                newsbxx.gxsj = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                foreach (PZSQXX p in skxx.pzsqxx)
                {
                    pzsqxx = new pzsqxx();
                    pzsqxx.nsrsbh = newsbxx.nsrsbh;
                    pzsqxx.fjh = newsbxx.fjh;
                    pzsqxx.fpzl_dm = ModelFunc.fpzlToFPXX(p.fpzl_dm, "", "Saas");
                    pzsqxx.fpzl_mc = ModelFunc.DictFpzl(pzsqxx.fpzl_dm, "FPXX");
                    pzsqxx.ssrq = p.ssrq.PadRight(8, '0');
                    pzsqxx.dzkpxe = ModelFunc.jeToFPXX(p.dzkpxe);
                    pzsqxx.scjzrq = p.scjzrq;
                    pzsqxx.lxsx = p.lxsx;
                    pzsqxx.lxxe = ModelFunc.jeToFPXX(p.lxxe);
                    pzsqxx.lxsyje = ModelFunc.jeToFPXX(p.lxsyje);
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
                    pzsqxx.cbzt = pzsqxx.qkzt == "1" || getDate(pzsqxx.scbsrq) > getPrevMonthEnd(newsbxx.dqsz) ? "1" : "0";
                    newsbxx.pzsqxx.Add(pzsqxx);
                }
                ret.Add(newsbxx);
            }
            return ret;
        }
        static List<SBXX> nonoToSBXX(nono.pzxxdata nono)
        {
            List<SBXX> ret = new List<SBXX>();
            SBXX newsbxx;
            pzsqxx pzsqxx;
            foreach (nono.pzxxlist pl in nono.list)
            {
                newsbxx = new SBXX();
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
                foreach (nono.reportTaxClearCardVoList p in pl.reportTaxClearCardVoList)
                {
                    pzsqxx = new pzsqxx();
                    pzsqxx.nsrsbh = newsbxx.nsrsbh;
                    pzsqxx.fjh = newsbxx.fjh;
                    pzsqxx.fpzl_dm = ModelFunc.fpzlToFPXX("", p.invoiceLineName, "nono");
                    pzsqxx.fpzl_mc = ModelFunc.DictFpzl(pzsqxx.fpzl_dm, "FPXX");
                    pzsqxx.ssrq = p.lockDate.Replace("-","");
                    pzsqxx.dzkpxe = ModelFunc.jeToFPXX(p.singleBillingLimit);
                    pzsqxx.scjzrq = "";
                    pzsqxx.lxsx = p.offlineTime;
                    pzsqxx.lxxe = ModelFunc.jeToFPXX(p.offlineAmount);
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
                    List<SQSLXX> sSQSL = JsonConvert.DeserializeObject<List<SQSLXX>>(t);
                    foreach (SQSLXX SQSL in sSQSL)
                    {
                        ret += ModelFunc.slToFPXX(SQSL.sl) + ",";
                    }
                    break;
                case "FPCY":
                    break;
                case "swukey":
                    string[] swSQSL = JsonConvert.DeserializeObject<string[]>(t);
                    foreach (string SQSL in swSQSL)
                    {
                        ret += ModelFunc.slToFPXX(SQSL) + ",";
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

        /// <summary>
        /// The last day of the month before date's month (getDate's time of day kept), or MinValue when
        /// date does not parse, which has no month before it.
        /// </summary>
        private static DateTime getPrevMonthEnd(string date)
        {
            DateTime d = getDate(date);
            return d == DateTime.MinValue ? d : d.AddDays(-d.Day);
        }
    }
}
