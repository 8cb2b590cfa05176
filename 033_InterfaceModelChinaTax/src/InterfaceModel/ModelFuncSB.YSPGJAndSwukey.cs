/*
 * The rest of ModelFuncSB: device data of the YSPGJ platform (jsdisk) and of the tax UKey
 * (devicequery).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using InterfaceModel.YSPGJ;

namespace InterfaceModel
{
    public partial class ModelFuncSB
    {
        static partial void changeToSBXX(string t, string name, ref List<SBXX> SBCX)
        {
            switch (name)
            {
                    case "YSPGJ":
                        YSPGJ.jsdisk jsdisk = JsonConvert.DeserializeObject<YSPGJ.jsdisk>(t);
                        SBCX = YSPGJToSBXX(jsdisk);
                        break;
                    case "swukey":
                        devicequery device = JsonConvert.DeserializeObject<devicequery>(t);
                        SBCX = swukeyToSBXX(device);
                        break;
            }
        }

        static List<SBXX> YSPGJToSBXX(YSPGJ.jsdisk jsdisk)
        {
            List<SBXX> ret = new List<SBXX>();
            SBXX newsbxx = new SBXX();
            newsbxx.nsrsbh = jsdisk.TaxInfo.TaxpayerId;
            newsbxx.sbbh = jsdisk.TaxInfo.DiskNumber;
            newsbxx.sblx = "0";
            newsbxx.fjh = jsdisk.TaxInfo.MachineNumber;
            newsbxx.cplx = "";
            newsbxx.nsrmc = "";
            newsbxx.swjgdm = "";
            newsbxx.swjgmc = "";
            newsbxx.fxdqbh = jsdisk.TaxInfo.TaxBureauCode;
            newsbxx.dqsz = jsdisk.TaxInfo.jssbdqrq.PadRight(14, '0');
            newsbxx.qysj = jsdisk.TaxInfo.dyzlxfpkjsj.Length > 8 ? jsdisk.TaxInfo.dyzlxfpkjsj.Substring(0, 8) : jsdisk.TaxInfo.dyzlxfpkjsj;
            newsbxx.bbh = jsdisk.OtherInfo.IssueVersion;
            newsbxx.qylx = ModelFunc.qylxToFPXX(jsdisk.TaxInfo.TaxpayerType, "", "YSPGJ");
            newsbxx.sbrl = "";
            newsbxx.jsplx = "";
            newsbxx.sqjzrq = "";
            newsbxx.qtkzxx = "";
            newsbxx.gxsj = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if(!string.IsNullOrEmpty(jsdisk.ElectronicInvoice.lxxe) && double.Parse(jsdisk.ElectronicInvoice.lxxe) > 0) newsbxx.pzsqxx.Add(YSPGJpzxx(jsdisk.ElectronicInvoice, jsdisk.TaxInfo, "10"));
            if (!string.IsNullOrEmpty(jsdisk.VehicleSpecialInvoice.lxxe) && double.Parse(jsdisk.VehicleSpecialInvoice.lxxe) > 0) newsbxx.pzsqxx.Add(YSPGJpzxx(jsdisk.VehicleSpecialInvoice, jsdisk.TaxInfo, "3"));
            if (!string.IsNullOrEmpty(jsdisk.TaxInvoice.lxxe) && double.Parse(jsdisk.TaxInvoice.lxxe) > 0) newsbxx.pzsqxx.Add(YSPGJpzxx(jsdisk.TaxInvoice, jsdisk.TaxInfo, "11"));
            if (!string.IsNullOrEmpty(jsdisk.VatGeneralInvoice.lxxe) && double.Parse(jsdisk.VatGeneralInvoice.lxxe) > 0) newsbxx.pzsqxx.Add(YSPGJpzxx(jsdisk.VatGeneralInvoice, jsdisk.TaxInfo, "4"));
            if (!string.IsNullOrEmpty(jsdisk.VatSpecialInvoice.lxxe) && double.Parse(jsdisk.VatSpecialInvoice.lxxe) > 0) newsbxx.pzsqxx.Add(YSPGJpzxx(jsdisk.VatSpecialInvoice, jsdisk.TaxInfo, "1"));
            ret.Add(newsbxx);
            return ret;
        }

        static pzsqxx YSPGJpzxx(YSPGJ.InvoiceTypeInfo p,TaxInfo skxx, string fpzl_dm)
        {
            pzsqxx pzxx = new pzsqxx();
            pzxx.nsrsbh = skxx.TaxpayerId;
            pzxx.fjh = skxx.MachineNumber;
            pzxx.fpzl_dm = fpzl_dm;
            pzxx.fpzl_mc = ModelFunc.DictFpzl(pzxx.fpzl_dm, "FPXX");
            pzxx.ssrq = p.ssrq.PadRight(8, '0');
            pzxx.dzkpxe = ModelFunc.jeToFPXX(p.dzkpxe);
            pzxx.scjzrq = "";
            pzxx.lxsx = skxx.lxsx;
            pzxx.lxxe = ModelFunc.jeToFPXX(p.lxxe);
            pzxx.lxsyje = ModelFunc.jeToFPXX(p.lxsyje);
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
            pzxx.cbzt = pzxx.qkzt == "1" || getDate(pzxx.scbsrq) > getPrevMonthEnd(skxx.jssbdqrq) ? "1" : "0";
            return pzxx;
        }

        static List<SBXX> swukeyToSBXX(devicequery SBCX)
        {
            List<SBXX> ret = new List<SBXX>();
            SBXX newsbxx = new SBXX();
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
            newsbxx.qylx = ModelFunc.qylxToFPXX("", SBCX.qylx, "swukey");
            newsbxx.sbrl = "";
            newsbxx.jsplx = "";
            newsbxx.sqjzrq = "";
            newsbxx.qtkzxx = "";
            newsbxx.gxsj = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            pzsqxx pzsqxx;
            foreach (device_fplx fplx in SBCX.fplx)
            {
                pzsqxx = new pzsqxx();
                pzsqxx.nsrsbh = newsbxx.nsrsbh;
                pzsqxx.fjh = newsbxx.fjh;
                pzsqxx.fpzl_dm = ModelFunc.fpzlToFPXX("", fplx.fplxmc, "swukey");
                pzsqxx.fpzl_mc = ModelFunc.DictFpzl(pzsqxx.fpzl_dm, "FPXX");
                pzsqxx.ssrq = fplx.kpjzrq.PadRight(8, '0');
                pzsqxx.dzkpxe = ModelFunc.jeToFPXX(fplx.dzkpxe);
                pzsqxx.scjzrq = "";
                pzsqxx.lxsx = fplx.lxkpsc;
                pzsqxx.lxxe = ModelFunc.jeToFPXX(fplx.lxxe);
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
                pzsqxx.cbzt = pzsqxx.qkzt == "1" || getDate(pzsqxx.scbsrq) > getPrevMonthEnd(newsbxx.dqsz) ? "1" : "0";
                newsbxx.pzsqxx.Add(pzsqxx);
            }
            ret.Add(newsbxx);
            return ret;
        }
    }
}
