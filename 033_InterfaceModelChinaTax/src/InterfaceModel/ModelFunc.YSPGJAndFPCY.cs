/*
 * The rest of ModelFunc: conversions of the YSPGJ (XFPXXSelectBack), FPCY (CheckModel), IXTADOR
 * (saveInvoice) and FPC (InvoiceItem) models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using InterfaceModel.FPCModel;
using InterfaceModel.IXTADOR;
using InterfaceModel.YSPGJ;
using FPCY_Interface;

namespace InterfaceModel
{
    public partial class ModelFunc
    {
        static partial void changeToFPXX(string t, string name, string jxxbs, ref FPXX result)
        {
            switch (name)
            {
                    case "YSPGJ":// 预示平台
                        XFPXXSelectBack XFPXXSelectBack = JsonConvert.DeserializeObject<XFPXXSelectBack>(t);
                        result = XFPXXSelectBackToFPXX(XFPXXSelectBack, jxxbs);
                        break;
                    case "FPCY":
                        CheckModel pInnerData = JsonConvert.DeserializeObject<CheckModel>(t);
                        result = CheckModelToFPXX(pInnerData, jxxbs);
                        break;
            }
        }

        static partial void FPXXTochange(FPXX FPXX, string name, ref string result)
        {
            switch (name)
            {
                case "IXTADOR":
                    List<saveInvoice> result_saveInvoice = FPXXTosaveInvoice(FPXX);
                    result = JsonConvert.SerializeObject(result_saveInvoice);
                    break;
            }
        }

        /// <summary>
        /// 根据发票代码号码 查找对应的fpxx 集合
        /// </summary>
        /// <param name="FPXX"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static FPXX searchMx(FPXX FPXX, List<InvoiceItem> data, string name)
        {
            data = data.Where(t => t.mxzt != "1").ToList();

            //筛出发票明细对应的发票
            switch (name)
            {
                case "FPC":
                    var FPXX_FPC = new List<fpxx>();
                    foreach (InvoiceItem fp in data)
                    {
                        var fptemp = FPXX.FPC.fpxx.Where(t => t.fpdm == fp.fpdm && t.fphm == fp.fphm).ToList();
                        if (fptemp.Count > 0)
                            FPXX_FPC.Add(fptemp[0]);
                    }
                    FPXX.FPC.fpxx = FPXX_FPC;
                    break;
                case "HYFPC":
                    var FPXX_HYFPC = new List<hyfp>();
                    foreach (InvoiceItem fp in data)
                    {
                        var fptemp = FPXX.HYFPC.fpxx.Where(t => t.fpdm == fp.fpdm && t.fphm == fp.fphm).ToList();
                        if (fptemp.Count > 0)
                            FPXX_HYFPC.Add(fptemp[0]);
                    }
                    FPXX.HYFPC.fpxx = FPXX_HYFPC;
                    break;
            }
            return FPXX;
        }

        //重要
        /// <summary>
        /// 外部数据转换为内部数据(预示平台)
        /// </summary>
        /// <param name="XFPXXSelectBack"></param>
        /// <param name="jxxbs"></param>
        /// <returns></returns>
        private static FPXX XFPXXSelectBackToFPXX(XFPXXSelectBack XFPXXSelectBack, string jxxbs)
        {
            var result = new FPXX();
            if (XFPXXSelectBack.fpxx != null)
            {
                foreach (var item in XFPXXSelectBack.fpxx)
                {
                    switch (item.fpzl_dm)
                    {
                        case "12":// 机动车票
                            var jdcf = new jdcfp();
                            jdcf.fpdm = item.fp_dm;
                            jdcf.fphm = item.fp_hm;
                            jdcf.jxxbs = jxxbs;
                            jdcf.kplx = kplxToFPXX(item.zfzt == "1", item.hjje);
                            jdcf.scbz = item.bszt == "1" ? "1" : "0";
                            jdcf.kprq = rqToFPXX(item.kpsj, "YSPGJ");
                            jdcf.fjh = item.fjh;
                            jdcf.jqbh = "";
                            jdcf.skm = item.skm;
                            jdcf.gfmc = item.ghfmc;
                            jdcf.gfdm = item.sfzhm;
                            jdcf.gfsh = item.ghf_nsrsbh;
                            jdcf.scqymc = item.sccjmc;
                            jdcf.cllx = item.cllx;
                            jdcf.cpxh = item.cpxh;
                            jdcf.cd = item.cd;
                            jdcf.hgzh = item.hgzh;
                            jdcf.jkzmsh = item.jkzmsh;
                            jdcf.sjdh = item.sjdh;
                            jdcf.fdjhm = item.fdjhm;
                            jdcf.clsbdh = item.clsbdh;
                            jdcf.jshj = jshjToFPXX(item.hjje, item.hjse);
                            jdcf.xhdwmc = item.xhfmc;
                            jdcf.dh = item.xfdh;
                            jdcf.xhdwsbh = item.xhf_nsrsbh;
                            jdcf.zh = item.xfzh;
                            jdcf.dz = item.xfdz;
                            jdcf.khyh = item.xfyh;
                            jdcf.zzssl = slToFPXX(item.fpslv);
                            jdcf.zzsse = jeToFPXX(item.hjse);
                            jdcf.swjgdm = item.swjg_dm;
                            jdcf.swjgmc = item.swjgmc;
                            jdcf.bhsj = jeToFPXX(item.hjje);
                            jdcf.wspzhm = "";
                            jdcf.dw = item.dw;
                            jdcf.xcrs = item.xcrs;
                            jdcf.bmbbbh = item.bmb_bbh;
                            jdcf.spbm = item.spbm;
                            jdcf.zxbm = item.qyzbm;
                            jdcf.yhzcbs = item.yhzcbs;
                            jdcf.lslbs = lslbsToFPXX(item.lslbs, "YSPGJ");
                            jdcf.zzstsgl = item.zzstsgl;
                            jdcf.kpr = item.kpy;
                            jdcf.bz = item.bz;
                            jdcf.yfpdm = "";
                            jdcf.yfphm = "";
                            jdcf.zfrq = rqToFPXX(item.zfsj, "YSPGJ");
                            jdcf.zfr = "";
                            jdcf.qmz = item.qpmqm;
                            jdcf.ychje = "";
                            jdcf.ewm = "";
                            jdcf.ptlx = "";
                            jdcf.ptxh = "";
                            jdcf.ssyf = "";
                            jdcf.yxse = "";
                            jdcf.fpzt = "";
                            jdcf.gxzt = "";
                            jdcf.gxsj = "";
                            jdcf.rzzt = "";
                            jdcf.rzlx = "";
                            jdcf.xxly = "";
                            jdcf.glzt = "";
                            jdcf.fwlxdm = "";
                            jdcf.fwjsbz = "";
                            jdcf.yclb = "";
                            result.JDCFPC.fpxx.Add(jdcf);
                            break;
                        case "42":// 二手车票
                            var escf = new escfp();
                            escf.fpdm = item.fp_dm;
                            escf.fphm = item.fp_hm;
                            escf.jxxbs = jxxbs;
                            escf.kplx = kplxToFPXX(item.zfzt == "1", item.hjje);
                            escf.scbz = item.bszt == "1" ? "1" : "0";
                            escf.kprq = rqToFPXX(item.kpsj, "YSPGJ");
                            escf.fjh = item.fjh;
                            escf.jqbh = "";
                            escf.skm = item.skm;
                            escf.gfmc = item.ghfmc;
                            escf.gfdm = item.sfzhm;
                            escf.gfdz = item.gfdz;
                            escf.gfdh = item.gfdh;
                            escf.kpflx = "";
                            escf.xfmc = item.xhfmc;
                            escf.xfdm = "";
                            escf.xfdz = item.xfdz;
                            escf.xfdh = item.xfdh;
                            escf.cpzh = item.cpzh;
                            escf.djzh = item.djzh;
                            escf.cllx = item.cllx;
                            escf.clsbdh = item.clsbdh;
                            escf.cpxh = item.cpxh;
                            escf.zrdclglsmc = item.cgsmc;
                            escf.jypmdwmc = item.jypmmc;
                            escf.jypmdwdz = item.jypmdz;
                            escf.jypmdwsbh = item.jypmsh;
                            escf.jypmdwyhzh = item.jypmyhzh;
                            escf.jypmdwdh = item.jypmdh;
                            escf.escscmc = item.scmc;
                            escf.escscsbh = item.scsh;
                            escf.escscdz = item.scdz;
                            escf.escscyhzh = item.scyhzh;
                            escf.escscdh = item.scdh;
                            escf.cjhj = jshjToFPXX(item.hjje, item.hjse);
                            escf.hjse = jeToFPXX(item.hjse);
                            escf.kpr = item.kpy;
                            escf.bz = item.bz;
                            escf.cgswspzhm = item.ddh;
                            escf.kpbs = "";
                            escf.zzsbz = item.zzsbz;
                            escf.ykfpdm = item.ykfpdm;
                            escf.ykfphm = item.ykfphm;
                            escf.ykpxse = item.ykpxse;
                            escf.ykpsl = item.ykpsl;
                            escf.ykpse = item.ykpse;
                            escf.kjwszmbs = "";
                            escf.zzswspzhm = "";
                            escf.wspzxse = "";
                            escf.wspzsl = "";
                            escf.wspzse = "";
                            escf.bmbbbh = "";
                            escf.spbm = item.spbm;
                            escf.zxbm = item.qyzbm;
                            escf.yhzcbs = item.yhzcbs;
                            escf.lslbs = item.lslbs;
                            escf.zzstsgl = item.zzstsgl;
                            escf.yfpdm = "";
                            escf.yfphm = "";
                            escf.zfrq = rqToFPXX(item.zfsj, "YSPGJ");
                            escf.zfr = "";
                            escf.qmz = item.qpmqm;
                            escf.ychje = "";
                            escf.ewm = "";
                            escf.ptlx = "";
                            escf.ptxh = "";
                            escf.ssyf = "";
                            escf.yxse = "";
                            escf.fpzt = "";
                            escf.gxzt = "";
                            escf.gxsj = "";
                            escf.rzzt = "";
                            escf.rzlx = "";
                            escf.xxly = "";
                            escf.glzt = "";
                            escf.fwlxdm = "";
                            escf.fwjsbz = "";
                            escf.yclb = "";
                            result.ESCFPC.fpxx.Add(escf);
                            break;
                        default:// 其他发票
                            var fp = new fpxx();
                            fp.fpdm = item.fp_dm;
                            fp.fphm = item.fp_hm;
                            fp.jxxbs = jxxbs;
                            fp.kprq = rqToFPXX(item.kpsj, "YSPGJ");
                            fp.kplx = kplxToFPXX(item.zfzt == "1", item.hjje);
                            fp.scbz = item.bszt == "1" ? "1" : "0";
                            fp.xfsh = item.xhf_nsrsbh;
                            fp.xfmc = item.xhfmc;
                            fp.xfdzdh = item.xhf_dzdh;
                            fp.gfmc = item.ghfmc;
                            fp.fpzl = fpzlToFPXX(item.fpzl_dm, "", "YSPGJ");
                            fp.tspz = "";
                            fp.hsslbs = "";
                            fp.kce = "";
                            fp.skm = item.skm;
                            fp.jym = item.jym;
                            fp.ewm = "";
                            fp.pdfurl = "";
                            fp.xfyhzh = item.xhf_yhzh;
                            fp.gfsh = item.ghf_nsrsbh;
                            fp.gfdzdh = item.ghf_dzdh;
                            fp.gfyhzh = item.ghf_yhzh;
                            fp.zhsl = "";
                            fp.hjje = jeToFPXX(item.hjje);
                            fp.hjse = jeToFPXX(item.hjse);
                            fp.jshj = jshjToFPXX(item.hjje, item.hjse);
                            fp.bz = item.bz;
                            fp.kpr = item.kpy;
                            fp.skr = item.sky;
                            fp.fhr = item.fhr;
                            fp.yfpdm = "";
                            fp.yfphm = "";
                            fp.xxbbh = "";
                            fp.zfrq = rqToFPXX(item.zfsj, "YSPGJ");
                            fp.zfr = "";
                            fp.ychje = "";
                            fp.qdbz = "";
                            fp.bmbbbh = "";
                            fp.fppy = "";
                            fp.kpfsh = "";
                            fp.fjh = item.fjh;
                            fp.jqbh = "";
                            fp.kpfmc = "";
                            fp.swjgdm = "";
                            fp.swjgmc = "";
                            fp.dkbz = "";
                            fp.kpxm = item.zyspmc;
                            fp.spsm = "";
                            fp.ssyf = "";
                            fp.tqm = "";
                            fp.ptlx = "";
                            fp.ptxh = "";
                            fp.qmz = item.qpmqm;
                            fp.yxse = "";
                            fp.fpzt = "";
                            fp.gxzt = "";
                            fp.gxsj = "";
                            fp.rzzt = "";
                            fp.rzlx = "";
                            fp.xxly = "";
                            fp.glzt = "";
                            fp.rzsj = "";
                            fp.fwlxdm = "";
                            fp.fwjsbz = "";
                            fp.yclb = "";
                            var ggxh_id = 1;
                            if (item.mxs != null)
                            {
                                foreach (var mx in item.mxs.mx)
                                {
                                    if (mx.xmmc.Contains("详见销货清单") || mx.xmmc.Contains("原价合计") || mx.xmmc.Contains("折扣额合计"))
                                    {
                                        continue;
                                    }
                                    var jdmx = new mxs();
                                    jdmx.xh = ggxh_id.ToString();
                                    jdmx.fphxz = fphxzToFPXX(mx.fphxz, "YSPGJ");
                                    jdmx.xmmc = mx.xmmc;
                                    jdmx.xmsm = "";
                                    jdmx.xmdw = mx.xmdw;
                                    jdmx.ggxh = mx.ggxh;
                                    jdmx.xmsl = mx.xmsl;
                                    jdmx.hsbz = mx.hsbz;
                                    jdmx.sl = slToFPXX(mx.slv);
                                    jdmx.se = seToFPXX(mx.se);
                                    jdmx.bhsdj = jdmx.hsbz == "0" ? jeToFPXX(mx.xmdj) : "";
                                    jdmx.bhsje = jeToFPXX(mx.xmje);
                                    jdmx.hsdj = jdmx.hsbz == "1" ? jeToFPXX(mx.xmdj) : "";
                                    jdmx.hsje = (double.Parse(jeToFPXX(mx.xmje == "" ? "0" : mx.xmje)) + double.Parse(jdmx.se == "" ? "0" : jdmx.se)).ToString("#0.00");
                                    jdmx.spbm = mx.spbm;
                                    jdmx.zxbm = "";
                                    jdmx.zzstsgl = mx.zzstsgl;
                                    jdmx.lslbs = lslbsToFPXX(mx.lslbs, "YSPGJ");
                                    jdmx.yhzcbs = jdmx.lslbs == "0" || jdmx.lslbs == "1" || jdmx.lslbs == "2" ? "1" : "0";
                                    jdmx.fyxm = "";
                                    jdmx.cph = "";
                                    jdmx.lx = "";
                                    jdmx.txrqq = "";
                                    jdmx.txrqz = "";
                                    fp.mxs.Add(ge_shi_hua(jdmx, fp.kplx));
                                    ggxh_id++;
                                }
                            }

                            if (item.qds != null)
                            {
                                foreach (var mx in item.qds.qd)
                                {
                                    if (mx.xmmc.Contains("详见销货清单") || mx.xmmc.Contains("原价合计") || mx.xmmc.Contains("折扣额合计"))
                                    {
                                        continue;
                                    }
                                    var jdmx = new mxs();
                                    jdmx.xh = ggxh_id.ToString();
                                    jdmx.fphxz = fphxzToFPXX(mx.fphxz, "YSPGJ");
                                    jdmx.xmmc = mx.xmmc;
                                    jdmx.xmsm = "";
                                    jdmx.xmdw = mx.xmdw;
                                    jdmx.ggxh = mx.ggxh;
                                    jdmx.xmsl = mx.xmsl;
                                    jdmx.hsbz = mx.hsbz;
                                    jdmx.sl = slToFPXX(mx.slv);
                                    jdmx.se = seToFPXX(mx.se);
                                    jdmx.bhsdj = jdmx.hsbz == "0" ? mx.xmdj : "";
                                    jdmx.bhsje = jdmx.hsbz == "0" ? jeToFPXX(mx.xmje) : (double.Parse(jeToFPXX(mx.xmje == "" ? "0" : mx.xmje)) - double.Parse(jdmx.se == "" ? "0" : jdmx.se)).ToString("#0.00");
                                    jdmx.hsdj = jdmx.hsbz == "1" ? mx.xmdj : "";
                                    jdmx.hsje = jdmx.hsbz == "1" ? jeToFPXX(mx.xmje) : (double.Parse(jeToFPXX(mx.xmje == "" ? "0" : mx.xmje)) + double.Parse(jdmx.se == "" ? "0" : jdmx.se)).ToString("#0.00");
                                    jdmx.spbm = mx.spbm;
                                    jdmx.zxbm = "";
                                    jdmx.zzstsgl = mx.zzstsgl;
                                    jdmx.lslbs = lslbsToFPXX(mx.lslbs, "YSPGJ");
                                    jdmx.yhzcbs = jdmx.lslbs == "0" || jdmx.lslbs == "1" || jdmx.lslbs == "2" ? "1" : "0";
                                    jdmx.fyxm = "";
                                    jdmx.cph = "";
                                    jdmx.lx = "";
                                    jdmx.txrqq = "";
                                    jdmx.txrqz = "";
                                    fp.mxs.Add(ge_shi_hua(jdmx, fp.kplx));
                                    ggxh_id++;
                                }
                            }
                            result.FPC.fpxx.Add(SetInvoiceTaxRate(fp));
                            break;
                    }
                }
            }

            return ge_shi_hua(result);
        }

        private static FPXX CheckModelToFPXX(CheckModel pInnerData, string jxxbs)
        {
            var result = new FPXX();
            if (pInnerData.invoiceList != null)
            {
                foreach (var item in pInnerData.invoiceList)
                {
                    var invoiceInfo = item.invoiceInfo;
                    switch (invoiceInfo.invoiceType)
                    {
                        case "02":
                            var hyfp = new hyfp();
                            hyfp.fpdm = invoiceInfo.invoiceCode;
                            hyfp.fphm = invoiceInfo.invoiceNo;
                            hyfp.jxxbs = jxxbs;
                            hyfp.kprq = rqToFPXX(invoiceInfo.invoiceDate, "FPCY");
                            hyfp.kplx = kplxToFPXX(invoiceInfo.cancellationMark == "Y", invoiceInfo.totalAmount);
                            hyfp.scbz = "1";
                            hyfp.xfsh = invoiceInfo.salerTaxNo;
                            hyfp.xfmc = invoiceInfo.salerName;
                            hyfp.xfdzdh = invoiceInfo.salerAddressPhone;
                            hyfp.gfmc = invoiceInfo.buyerName;
                            hyfp.tspz = "";
                            hyfp.hsslbs = "";
                            hyfp.kce = "";
                            hyfp.skm = "";
                            hyfp.jym = invoiceInfo.checkCode;
                            hyfp.ewm = "";
                            hyfp.pdfurl = invoiceInfo.pdfUrl;
                            hyfp.xfyhzh = invoiceInfo.salerBankName;
                            hyfp.gfsh = invoiceInfo.buyerTaxNo;
                            hyfp.gfdzdh = invoiceInfo.buyerAddressPhone;
                            hyfp.gfyhzh = invoiceInfo.buyerAccount;
                            hyfp.zhsl = "";
                            hyfp.hjje = jeToFPXX(invoiceInfo.invoiceAmount);
                            hyfp.hjse = jeToFPXX(invoiceInfo.taxAmount);
                            hyfp.jshj = jeToFPXX(invoiceInfo.totalAmount);
                            hyfp.bz = invoiceInfo.remark;
                            hyfp.kpr = invoiceInfo.drawer;
                            hyfp.skr = invoiceInfo.payee;
                            hyfp.fhr = invoiceInfo.reviewer;
                            hyfp.yfpdm = "";
                            hyfp.yfphm = "";
                            hyfp.xxbbh = "";
                            hyfp.zfrq = "";
                            hyfp.zfr = "";
                            hyfp.ychje = "";
                            hyfp.qdbz = "";
                            hyfp.bmbbbh = "";
                            hyfp.fppy = "";
                            hyfp.kpfsh = "";
                            hyfp.fjh = "";
                            hyfp.jqbh = invoiceInfo.machineNo;
                            hyfp.kpfmc = "";
                            hyfp.swjgdm = "";
                            hyfp.swjgmc = "";
                            hyfp.dkbz = "";
                            hyfp.kpxm = "";
                            hyfp.spsm = "";
                            hyfp.ssyf = "";
                            hyfp.tqm = "";
                            hyfp.ptlx = "";
                            hyfp.ptxh = "";
                            hyfp.qmz = "";

                            hyfp.cyrmc = invoiceInfo.carrierName;
                            hyfp.cyrsbh = invoiceInfo.carrierTaxNo;
                            hyfp.spfmc = invoiceInfo.draweeName;
                            hyfp.spfsbh = invoiceInfo.draweeTaxNo;
                            hyfp.shrmc = invoiceInfo.receiveName;
                            hyfp.shrsbh = invoiceInfo.receiveTaxNo;
                            hyfp.fhrmc = invoiceInfo.consignorName;
                            hyfp.fhrsbh = invoiceInfo.consignorTaxNo;
                            hyfp.yshwxx = invoiceInfo.transportGoodsInfo;
                            hyfp.qyjydd = invoiceInfo.throughAddress;
                            hyfp.skph = invoiceInfo.taxDiskNumber;
                            hyfp.czch = invoiceInfo.carNumber;
                            hyfp.ccdw = invoiceInfo.vehicleTonnage;
                            hyfp.yxse = "";
                            hyfp.fpzt = "";
                            hyfp.gxzt = "";
                            hyfp.gxsj = "";
                            hyfp.rzzt = "";
                            hyfp.rzlx = "";
                            hyfp.xxly = "";
                            hyfp.glzt = "";
                            hyfp.fwlxdm = "";
                            hyfp.fwjsbz = "";
                            hyfp.yclb = "";
                            var ggxh_id = 1;
                            if (invoiceInfo.detailList != null)
                            {
                                foreach (var mx in invoiceInfo.detailList)
                                {
                                    var d = mx;
                                    if (d.goodsName.Contains("详见销货清单") || d.goodsName.Contains("原价合计") || d.goodsName.Contains("折扣额合计"))
                                    {
                                        continue;
                                    }
                                    var jdmx = new mxs();
                                    jdmx.xh = ggxh_id.ToString();
                                    jdmx.fphxz = "0";
                                    jdmx.xmmc = d.goodsName;
                                    jdmx.xmsm = "";
                                    jdmx.xmdw = d.unit;
                                    jdmx.ggxh = d.specificationModel;
                                    jdmx.xmsl = d.num;
                                    jdmx.hsbz = "";
                                    jdmx.bhsdj = d.unitPrice;
                                    jdmx.bhsje = jeToFPXX(d.detailAmount);
                                    jdmx.hsdj = d.taxUnitPrice;
                                    jdmx.hsje = jeToFPXX(d.taxDetailAmount);
                                    jdmx.sl = slToFPXX(d.taxRate);
                                    jdmx.se = seToFPXX(d.taxAmount);
                                    jdmx.spbm = "";
                                    jdmx.zxbm = "";
                                    jdmx.zzstsgl = "";
                                    jdmx.lslbs = "";
                                    jdmx.yhzcbs = "";
                                    jdmx.fyxm = d.expenseItem;
                                    jdmx.cph = d.plateNo;
                                    jdmx.lx = d.type;
                                    jdmx.txrqq = d.trafficDateStart;
                                    jdmx.txrqz = d.trafficDateEnd;
                                    hyfp.mxs.Add(ge_shi_hua(jdmx, hyfp.kplx));
                                    ggxh_id++;
                                }
                            }
                            result.HYFPC.fpxx.Add(SetFreightTaxRate(hyfp));
                            break;
                        case "03":
                            var jdcf = new jdcfp();
                            jdcf.fpdm = invoiceInfo.invoiceCode;
                            jdcf.fphm = invoiceInfo.invoiceNo;
                            jdcf.jxxbs = jxxbs;
                            jdcf.kprq = rqToFPXX(invoiceInfo.invoiceDate, "FPCY");
                            jdcf.kplx = kplxToFPXX(invoiceInfo.cancellationMark == "Y", invoiceInfo.totalAmount);
                            jdcf.scbz = "1";
                            jdcf.fjh = "";
                            jdcf.jqbh = invoiceInfo.machineNo;
                            jdcf.skm = "";
                            jdcf.gfmc = invoiceInfo.buyerUnitOrIndividual;
                            jdcf.gfdm = invoiceInfo.idNo;
                            jdcf.gfsh = invoiceInfo.buyerTaxNo;
                            jdcf.scqymc = "";
                            jdcf.cllx = invoiceInfo.vehicleType;
                            jdcf.cpxh = invoiceInfo.bandModel;
                            jdcf.cd = invoiceInfo.produceArea;
                            jdcf.hgzh = invoiceInfo.qualifiedNo;
                            jdcf.jkzmsh = invoiceInfo.certificateOfImport;
                            jdcf.sjdh = invoiceInfo.commodityInspectionNo;
                            jdcf.fdjhm = invoiceInfo.engineNo;
                            jdcf.clsbdh = invoiceInfo.vehicleIdentificationNo;
                            jdcf.jshj = jeToFPXX(invoiceInfo.totalAmount);
                            jdcf.xhdwmc = invoiceInfo.salerName;
                            jdcf.dh = invoiceInfo.salerPhone;
                            jdcf.xhdwsbh = invoiceInfo.salerTaxNo;
                            jdcf.zh = invoiceInfo.salerBankAccount;
                            jdcf.dz = invoiceInfo.salerAddress;
                            jdcf.khyh = invoiceInfo.salerBankName;
                            jdcf.zzssl = slToFPXX(invoiceInfo.taxRate);
                            jdcf.zzsse = jeToFPXX(invoiceInfo.taxAmount);
                            jdcf.swjgdm = invoiceInfo.taxAuthorityCode;
                            jdcf.swjgmc = invoiceInfo.taxAuthorityName;
                            jdcf.bhsj = jeToFPXX(invoiceInfo.invoiceAmount);
                            jdcf.wspzhm = invoiceInfo.taxPaymentCertificateNo;
                            jdcf.dw = invoiceInfo.tonnage;
                            jdcf.xcrs = invoiceInfo.limitedPeopleCount;
                            jdcf.bmbbbh = "";
                            jdcf.spbm = "";
                            jdcf.zxbm = "";
                            jdcf.yhzcbs = "";
                            jdcf.lslbs = lslbsToFPXX(invoiceInfo.zeroTaxRateFlag, "FPCY");
                            jdcf.zzstsgl = "";
                            jdcf.kpr = invoiceInfo.drawer;
                            jdcf.bz = invoiceInfo.remark;
                            jdcf.yfpdm = "";
                            jdcf.yfphm = "";
                            jdcf.zfrq = "";
                            jdcf.zfr = "";
                            jdcf.qmz = "";
                            jdcf.ychje = "";
                            jdcf.ewm = "";
                            jdcf.ptlx = "";
                            jdcf.ptxh = "";
                            jdcf.ssyf = "";
                            jdcf.yxse = "";
                            jdcf.fpzt = "";
                            jdcf.gxzt = "";
                            jdcf.gxsj = "";
                            jdcf.rzzt = "";
                            jdcf.rzlx = "";
                            jdcf.xxly = "";
                            jdcf.glzt = "";
                            jdcf.fwlxdm = "";
                            jdcf.fwjsbz = "";
                            jdcf.yclb = "";
                            result.JDCFPC.fpxx.Add(jdcf);
                            break;
                        case "15":// 二手车发票
                            var escf = new escfp();
                            escf.fpdm = invoiceInfo.invoiceCode;
                            escf.fphm = invoiceInfo.invoiceNo;
                            escf.jxxbs = jxxbs;
                            escf.kprq = rqToFPXX(invoiceInfo.invoiceDate, "FPCY");
                            escf.kplx = kplxToFPXX(invoiceInfo.cancellationMark == "Y", invoiceInfo.totalAmount);
                            escf.scbz = "1";
                            escf.fjh = "";
                            escf.jqbh = invoiceInfo.machineNo;
                            escf.skm = "";
                            escf.gfmc = invoiceInfo.buyerUnitOrIndividual;
                            escf.gfdm = invoiceInfo.buyerUnitCodeOrIdNo;
                            escf.gfdz = invoiceInfo.buyerUnitOrIndividualAddress;
                            escf.gfdh = invoiceInfo.buyerPhone;
                            escf.kpflx = "";
                            escf.xfmc = invoiceInfo.sellerUnitOrIndividual;
                            escf.xfdm = invoiceInfo.sellerUnitCodeOrIdNo;
                            escf.xfdz = invoiceInfo.sellerUnitOrIndividualAddress;
                            escf.xfdh = invoiceInfo.sellerPhone;
                            escf.cpzh = invoiceInfo.licensePlate;
                            escf.djzh = invoiceInfo.registrationNo;
                            escf.cllx = invoiceInfo.vehicleType;
                            escf.clsbdh = invoiceInfo.vehicleIdentificationNo;
                            escf.cpxh = invoiceInfo.bandModel;
                            escf.zrdclglsmc = invoiceInfo.transferredVehicleOffice;
                            escf.jypmdwmc = invoiceInfo.businessUnit;
                            escf.jypmdwdz = invoiceInfo.businessUnitAddress;
                            escf.jypmdwsbh = invoiceInfo.businessUnitTaxNo;
                            escf.jypmdwyhzh = invoiceInfo.businessUnitBankAndAccount;
                            escf.jypmdwdh = invoiceInfo.businessUnitPhone;
                            escf.escscmc = invoiceInfo.lemonMarket;
                            escf.escscsbh = invoiceInfo.lemonMarketTaxNo;
                            escf.escscdz = invoiceInfo.lemonMarketAddress;
                            escf.escscyhzh = invoiceInfo.lemonMarketBankAndAccount;
                            escf.escscdh = invoiceInfo.lemonMarketPhone;
                            escf.cjhj = jeToFPXX(invoiceInfo.carPrice);
                            escf.hjse = jeToFPXX(invoiceInfo.taxAmount);
                            escf.kpr = invoiceInfo.drawer;
                            escf.bz = invoiceInfo.remark;
                            escf.cgswspzhm = invoiceInfo.taxPaymentCertificateNo;
                            escf.kpbs = "";
                            escf.zzsbz = "";
                            escf.ykfpdm = "";
                            escf.ykfphm = "";
                            escf.ykpxse = "";
                            escf.ykpsl = "";
                            escf.ykpse = "";
                            escf.kjwszmbs = "";
                            escf.zzswspzhm = "";
                            escf.wspzxse = "";
                            escf.wspzsl = "";
                            escf.wspzse = "";
                            escf.bmbbbh = "";
                            escf.spbm = "";
                            escf.zxbm = "";
                            escf.yhzcbs = "";
                            escf.lslbs = invoiceInfo.zeroTaxRateFlag;
                            escf.zzstsgl = "";
                            escf.yfpdm = "";
                            escf.yfphm = "";
                            escf.zfrq = "";
                            escf.zfr = "";
                            escf.qmz = "";
                            escf.ychje = "";
                            escf.ewm = "";
                            escf.ptlx = "";
                            escf.ptxh = "";
                            escf.ssyf = "";
                            escf.yxse = "";
                            escf.fpzt = "";
                            escf.gxzt = "";
                            escf.gxsj = "";
                            escf.rzzt = "";
                            escf.rzlx = "";
                            escf.xxly = "";
                            escf.glzt = "";
                            escf.fwlxdm = "";
                            escf.fwjsbz = "";
                            escf.yclb = "";
                            result.ESCFPC.fpxx.Add(escf);
                            break;
                        default:// 其他发票
                            var fp = new fpxx();
                            fp.fpdm = invoiceInfo.invoiceCode;
                            fp.fphm = invoiceInfo.invoiceNo;
                            fp.jxxbs = jxxbs;
                            fp.kprq = rqToFPXX(invoiceInfo.invoiceDate, "FPCY");
                            fp.kplx = kplxToFPXX(invoiceInfo.cancellationMark == "Y", invoiceInfo.totalAmount);
                            fp.scbz = "1";
                            fp.xfsh = invoiceInfo.salerTaxNo;
                            fp.xfmc = invoiceInfo.salerName;
                            fp.xfdzdh = invoiceInfo.salerAddressPhone;
                            fp.gfmc = invoiceInfo.buyerName;
                            fp.fpzl = fpzlToFPXX(invoiceInfo.invoiceType, "", "FPCY");
                            fp.tspz = "";
                            fp.hsslbs = "";
                            fp.kce = "";
                            fp.skm = "";
                            fp.jym = invoiceInfo.checkCode;
                            fp.ewm = "";
                            fp.pdfurl = invoiceInfo.pdfUrl;
                            fp.xfyhzh = invoiceInfo.salerBankName;
                            fp.gfsh = invoiceInfo.buyerTaxNo;
                            fp.gfdzdh = invoiceInfo.buyerAddressPhone;
                            fp.gfyhzh = invoiceInfo.buyerAccount;
                            fp.zhsl = "";
                            fp.hjje = jeToFPXX(invoiceInfo.invoiceAmount);
                            fp.hjse = jeToFPXX(invoiceInfo.taxAmount);
                            fp.jshj = jeToFPXX(invoiceInfo.totalAmount);
                            fp.bz = invoiceInfo.remark;
                            fp.kpr = invoiceInfo.drawer;
                            fp.skr = invoiceInfo.payee;
                            fp.fhr = invoiceInfo.reviewer;
                            fp.yfpdm = "";
                            fp.yfphm = "";
                            fp.xxbbh = "";
                            fp.zfrq = "";
                            fp.zfr = "";
                            fp.ychje = "";
                            fp.qdbz = "";
                            fp.bmbbbh = "";
                            fp.fppy = "";
                            fp.kpfsh = "";
                            fp.fjh = "";
                            fp.jqbh = invoiceInfo.machineNo;
                            fp.kpfmc = "";
                            fp.swjgdm = "";
                            fp.swjgmc = "";
                            fp.dkbz = "";
                            fp.kpxm = "";
                            fp.spsm = "";
                            fp.ssyf = "";
                            fp.tqm = "";
                            fp.ptlx = "";
                            fp.ptxh = "";
                            fp.qmz = "";
                            fp.yxse = "";
                            fp.fpzt = "";
                            fp.gxzt = "";
                            fp.gxsj = "";
                            fp.rzzt = "";
                            fp.rzlx = "";
                            fp.xxly = "";
                            fp.glzt = "";
                            fp.rzsj = "";
                            fp.fwlxdm = "";
                            fp.fwjsbz = "";
                            fp.yclb = "";
                            ggxh_id = 1;
                            if (invoiceInfo.detailList != null)
                            {
                                foreach (var mx in invoiceInfo.detailList)
                                {
                                    var d = mx;
                                    if (d.goodsName.Contains("详见销货清单") || d.goodsName.Contains("原价合计") || d.goodsName.Contains("折扣额合计"))
                                    {
                                        continue;
                                    }
                                    var jdmx = new mxs();
                                    jdmx.xh = ggxh_id.ToString();
                                    jdmx.fphxz = "0";
                                    jdmx.xmmc = d.goodsName;
                                    jdmx.xmsm = "";
                                    jdmx.xmdw = d.unit;
                                    jdmx.ggxh = d.specificationModel;
                                    jdmx.xmsl = d.num;
                                    jdmx.hsbz = "";
                                    jdmx.bhsdj = d.unitPrice;
                                    jdmx.bhsje = jeToFPXX(d.detailAmount);
                                    jdmx.hsdj = d.taxUnitPrice;
                                    jdmx.hsje = jeToFPXX(d.taxDetailAmount);
                                    jdmx.sl = slToFPXX(d.taxRate);
                                    jdmx.se = seToFPXX(d.taxAmount);
                                    jdmx.spbm = "";
                                    jdmx.zxbm = "";
                                    jdmx.zzstsgl = "";
                                    jdmx.lslbs = "";
                                    jdmx.yhzcbs = "";
                                    jdmx.fyxm = d.expenseItem;
                                    jdmx.cph = d.plateNo;
                                    jdmx.lx = d.type;
                                    jdmx.txrqq = d.trafficDateStart;
                                    jdmx.txrqz = d.trafficDateEnd;
                                    fp.mxs.Add(ge_shi_hua(jdmx, fp.kplx));
                                    ggxh_id++;
                                }
                            }
                            result.FPC.fpxx.Add(SetInvoiceTaxRate(fp));
                            break;
                    }
                }
            }
            return ge_shi_hua(result);
        }

        private static List<saveInvoice> FPXXTosaveInvoice(FPXX FPXX)
        {
            List<saveInvoice> result = new List<saveInvoice>();
            if (FPXX.ESCFPC.fpxx.Count > 0)
            {

            }
            if (FPXX.HYFPC.fpxx.Count > 0)
            {

            }
            if (FPXX.JDCFPC.fpxx.Count > 0)
            {
                foreach (var item in FPXX.JDCFPC.fpxx)
                {
                    var p = new saveInvoice();
                    p.month = item.ssyf.Length == 6 ? item.ssyf.Substring(0, 4) + "-" + item.ssyf.Substring(4, 2) : "";
                    p.type = "03";
                    p.date = item.kprq.Substring(0, 4) + "-" + item.kprq.Substring(4, 2) + "-" + item.kprq.Substring(6, 2);
                    p.code = item.fpdm;
                    p.number = item.fphm;
                    p.buyName = item.gfmc;
                    p.buyTaxId = item.gfsh;
                    p.saleName = item.xhdwmc;
                    p.saleTaxId = item.xhdwsbh;
                    p.noTaxMoney = item.bhsj;
                    p.taxMoney = item.zzsse;
                    p.status = item.kplx == "0" || item.kplx == "1" ? "1" : "2";
                    p.authStatus = "";
                    p.invoiceStatus = p.status == "2" ? "3" : (double.Parse(item.bhsj) > 0 ? "1" : "2");
                    p.remark = item.bz;
                    p.checkCode = item.skm;
                    var _saveInvoiceInvoiceDetails = new invoiceDetails();
                    _saveInvoiceInvoiceDetails.goodsName = "机动车";
                    _saveInvoiceInvoiceDetails.model = "";
                    _saveInvoiceInvoiceDetails.unit = "";
                    _saveInvoiceInvoiceDetails.price = "";
                    _saveInvoiceInvoiceDetails.number = "";
                    _saveInvoiceInvoiceDetails.money = item.bhsj;
                    _saveInvoiceInvoiceDetails.taxRate = item.zzssl;
                    _saveInvoiceInvoiceDetails.taxMoney = item.zzsse;
                    _saveInvoiceInvoiceDetails.line = (p.invoiceDetails.Count + 1).ToString();
                    _saveInvoiceInvoiceDetails.cardNo = "";
                    _saveInvoiceInvoiceDetails.type = "";
                    _saveInvoiceInvoiceDetails.startDate = "";
                    _saveInvoiceInvoiceDetails.endDate = "";
                    _saveInvoiceInvoiceDetails.cardType = item.cllx;
                    _saveInvoiceInvoiceDetails.factoryModel = item.cpxh;
                    _saveInvoiceInvoiceDetails.cardIdNo = item.clsbdh;
                    p.invoiceDetails.Add(_saveInvoiceInvoiceDetails);
                    result.Add(p);
                }
            }
            if (FPXX.FPC.fpxx.Count > 0)
            {
                foreach (var item in FPXX.FPC.fpxx)
                {
                    var p = new saveInvoice();
                    switch (item.fpzl)
                    {
                        case "1":
                            p.type = "01";
                            break;
                        case "4":
                            p.type = "04";
                            break;
                        case "11":
                            p.type = "11";
                            break;
                        case "10":
                            p.type = "10";
                            break;
                        case "3":
                            p.type = "03";
                            break;
                    }
                    p.month = item.ssyf.Length == 6 ? item.ssyf.Substring(0, 4) + "-" + item.ssyf.Substring(4, 2) : "";
                    p.date = item.kprq.Substring(0, 4) + "-" + item.kprq.Substring(4, 2) + "-" + item.kprq.Substring(6, 2);
                    p.code = item.fpdm;
                    p.number = item.fphm;
                    p.buyName = item.gfmc;
                    p.buyTaxId = item.gfsh;
                    p.saleName = item.xfmc;
                    p.saleTaxId = item.xfsh;
                    p.noTaxMoney = item.hjje;
                    p.taxMoney = item.hjse;
                    p.status = item.kplx == "0" || item.kplx == "1" ? "1" : "2";
                    p.authStatus = "";
                    p.invoiceStatus = p.status == "2" ? "3" : (double.Parse(item.hjje) > 0 ? "1" : "2");
                    p.remark = item.bz;
                    p.checkCode = item.jym;
                    if (item.mxs != null)
                    {
                        foreach (var jdmx in item.mxs)
                        {
                            var _saveInvoiceInvoiceDetails = new invoiceDetails();
                            _saveInvoiceInvoiceDetails.goodsName = jdmx.xmmc;
                            _saveInvoiceInvoiceDetails.model = jdmx.ggxh;
                            _saveInvoiceInvoiceDetails.unit = jdmx.xmdw;
                            _saveInvoiceInvoiceDetails.price = string.IsNullOrEmpty(jdmx.bhsdj) ? jdmx.hsdj : jdmx.bhsdj;
                            _saveInvoiceInvoiceDetails.number = jdmx.xmsl;
                            _saveInvoiceInvoiceDetails.money = string.IsNullOrEmpty(jdmx.bhsje) ? jdmx.hsje : jdmx.bhsje;
                            _saveInvoiceInvoiceDetails.taxRate = jdmx.sl;
                            _saveInvoiceInvoiceDetails.taxMoney = jdmx.se;
                            _saveInvoiceInvoiceDetails.line = (p.invoiceDetails.Count + 1).ToString();
                            p.invoiceDetails.Add(_saveInvoiceInvoiceDetails);
                        }
                    }
                    result.Add(p);
                }
            }
            return result;
        }
    }
}
