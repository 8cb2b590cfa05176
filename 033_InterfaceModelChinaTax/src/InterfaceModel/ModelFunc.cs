using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PublicInterface.InterfaceModel;
using InterfaceModel.ChinaTax;
using InterfaceModel.swukey;

namespace InterfaceModel
{
    public partial class ModelFunc
    {
        /// <summary>
        /// The sources YSPGJ and FPCY (and IXTADOR, FPC and HYFPC out) are converted in
        /// ModelFunc.YSPGJAndFPCY.cs, the rest of this class.
        /// </summary>
        static partial void changeToFPXX(string t, string name, string jxxbs, ref FPXX result);
        static partial void FPXXTochange(FPXX FPXX, string name, ref string result);

        #region 增加

        public static FPXX add(FPXX src, FPXX newFPXX)
        {
            foreach (var item in newFPXX.FPC.fpxx)
            {
                var temp = src.FPC.fpxx.Select(t => t).Where(t => t.fpdm == item.fpdm && t.fphm == item.fphm).ToList();
                if (temp.Count > 0)
                {
                    var index = src.FPC.fpxx.FindIndex(t => t.fpdm == item.fpdm && t.fphm == item.fphm);
                    src.FPC.fpxx[index] = MergeInvoiceRecord(temp[0], item);
                }
                else
                {
                    src.FPC.fpxx.Add(item);
                }
            }
            foreach (var item in newFPXX.JDCFPC.fpxx)
            {
                var temp = src.JDCFPC.fpxx.Select(t => t).Where(t => t.fpdm == item.fpdm && t.fphm == item.fphm).ToList();
                if (temp.Count > 0)
                {
                    var index = src.JDCFPC.fpxx.FindIndex(t => t.fpdm == item.fpdm && t.fphm == item.fphm);
                    src.JDCFPC.fpxx[index] = MergeMotorVehicleRecord(temp[0], item);
                }
                else
                {
                    src.JDCFPC.fpxx.Add(item);
                }
            }
            foreach (var item in newFPXX.ESCFPC.fpxx)
            {
                var temp = src.ESCFPC.fpxx.Select(t => t).Where(t => t.fpdm == item.fpdm && t.fphm == item.fphm).ToList();
                if (temp.Count > 0)
                {
                    var index = src.ESCFPC.fpxx.FindIndex(t => t.fpdm == item.fpdm && t.fphm == item.fphm);
                    src.ESCFPC.fpxx[index] = MergeUsedCarRecord(temp[0], item);
                }
                else
                {
                    src.ESCFPC.fpxx.Add(item);
                }
            }
            foreach (var item in newFPXX.HYFPC.fpxx)
            {
                var temp = src.HYFPC.fpxx.Select(t => t).Where(t => t.fpdm == item.fpdm && t.fphm == item.fphm).ToList();
                if (temp.Count > 0)
                {
                    var index = src.HYFPC.fpxx.FindIndex(t => t.fpdm == item.fpdm && t.fphm == item.fphm);
                    src.HYFPC.fpxx[index] = MergeFreightRecord(temp[0], item);
                }
                else
                {
                    src.HYFPC.fpxx.Add(item);
                }
            }
            match(src, newFPXX);
            return src;
        }

        public static fpxx MergeInvoiceRecord(fpxx src, fpxx newFPXX)
        {
            add(ref src.fpdm, newFPXX.fpdm);
            add(ref src.fphm, newFPXX.fphm);
            add(ref src.kprq, newFPXX.kprq);
            add(ref src.kplx, newFPXX.kplx);
            add(ref src.fpzl, newFPXX.fpzl);
            add(ref src.tspz, newFPXX.tspz);
            add(ref src.hsslbs, newFPXX.hsslbs);
            add(ref src.kce, newFPXX.kce);
            add(ref src.scbz, newFPXX.scbz, "scbz");
            add(ref src.skm, newFPXX.skm);
            add(ref src.jym, newFPXX.jym);
            add(ref src.ewm, newFPXX.ewm);
            add(ref src.pdfurl, newFPXX.pdfurl);
            add(ref src.xfsh, newFPXX.xfsh);
            add(ref src.xfmc, newFPXX.xfmc);
            add(ref src.xfdzdh, newFPXX.xfdzdh);
            add(ref src.xfyhzh, newFPXX.xfyhzh);
            add(ref src.gfsh, newFPXX.gfsh);
            add(ref src.gfmc, newFPXX.gfmc);
            add(ref src.gfdzdh, newFPXX.gfdzdh);
            add(ref src.gfyhzh, newFPXX.gfyhzh);
            add(ref src.zhsl, newFPXX.zhsl);
            add(ref src.hjje, newFPXX.hjje);
            add(ref src.hjse, newFPXX.hjse);
            add(ref src.jshj, newFPXX.jshj);
            add(ref src.bz, newFPXX.bz);
            add(ref src.kpr, newFPXX.kpr);
            add(ref src.skr, newFPXX.skr);
            add(ref src.fhr, newFPXX.fhr);
            add(ref src.yfpdm, newFPXX.yfpdm);
            add(ref src.yfphm, newFPXX.yfphm);
            add(ref src.xxbbh, newFPXX.xxbbh);
            add(ref src.zfrq, newFPXX.zfrq);
            add(ref src.zfr, newFPXX.zfr);
            add(ref src.ychje, newFPXX.ychje);
            add(ref src.qdbz, newFPXX.qdbz);
            add(ref src.bmbbbh, newFPXX.bmbbbh);
            add(ref src.fppy, newFPXX.fppy);
            add(ref src.kpfsh, newFPXX.kpfsh);
            add(ref src.fjh, newFPXX.fjh);
            add(ref src.jqbh, newFPXX.jqbh);
            add(ref src.kpfmc, newFPXX.kpfmc);
            add(ref src.swjgdm, newFPXX.swjgdm);
            add(ref src.swjgmc, newFPXX.swjgmc);
            add(ref src.dkbz, newFPXX.dkbz);
            add(ref src.kpxm, newFPXX.kpxm);
            add(ref src.spsm, newFPXX.spsm);
            add(ref src.ssyf, newFPXX.ssyf);
            add(ref src.tqm, newFPXX.tqm);
            add(ref src.ptlx, newFPXX.ptlx);
            add(ref src.ptxh, newFPXX.ptxh);
            add(ref src.qmz, newFPXX.qmz);
            add(ref src.yxse, newFPXX.yxse);
            add(ref src.fpzt, newFPXX.fpzt);
            add(ref src.gxzt, newFPXX.gxzt);
            add(ref src.gxsj, newFPXX.gxsj);
            add(ref src.rzzt, newFPXX.rzzt);
            add(ref src.rzlx, newFPXX.rzlx);
            add(ref src.xxly, newFPXX.xxly);
            add(ref src.glzt, newFPXX.glzt);
            add(ref src.fwlxdm, newFPXX.fwlxdm);
            add(ref src.fwjsbz, newFPXX.fwjsbz);
            add(ref src.yclb, newFPXX.yclb);
            src.mxs = addmxs(src.mxs, newFPXX.mxs, 1);
            return src;
        }

        public static jdcfp MergeMotorVehicleRecord(jdcfp src, jdcfp newFPXX)
        {
            add(ref src.fpdm, newFPXX.fpdm);
            add(ref src.fphm, newFPXX.fphm);
            add(ref src.kplx, newFPXX.kplx);
            add(ref src.scbz, newFPXX.scbz, "scbz");
            add(ref src.kprq, newFPXX.kprq);
            add(ref src.fjh, newFPXX.fjh);
            add(ref src.jqbh, newFPXX.jqbh);
            add(ref src.skm, newFPXX.skm);

            add(ref src.gfmc, newFPXX.gfmc);
            add(ref src.gfdm, newFPXX.gfdm);
            add(ref src.gfsh, newFPXX.gfsh);
            add(ref src.scqymc, newFPXX.scqymc);
            add(ref src.cllx, newFPXX.cllx);
            add(ref src.cpxh, newFPXX.cpxh);
            add(ref src.cd, newFPXX.cd);
            add(ref src.hgzh, newFPXX.hgzh);
            add(ref src.jkzmsh, newFPXX.jkzmsh);
            add(ref src.sjdh, newFPXX.sjdh);
            add(ref src.fdjhm, newFPXX.fdjhm);
            add(ref src.clsbdh, newFPXX.clsbdh);

            add(ref src.jshj, newFPXX.jshj);

            add(ref src.xhdwmc, newFPXX.xhdwmc);
            add(ref src.dh, newFPXX.dh);
            add(ref src.xhdwsbh, newFPXX.xhdwsbh);
            add(ref src.zh, newFPXX.zh);
            add(ref src.dz, newFPXX.dz);
            add(ref src.khyh, newFPXX.khyh);
            add(ref src.zzssl, newFPXX.zzssl);
            add(ref src.zzsse, newFPXX.zzsse);
            add(ref src.swjgdm, newFPXX.swjgdm);
            add(ref src.swjgmc, newFPXX.swjgmc);
            add(ref src.bhsj, newFPXX.bhsj);
            add(ref src.wspzhm, newFPXX.wspzhm);
            add(ref src.dw, newFPXX.dw);
            add(ref src.xcrs, newFPXX.xcrs);
            add(ref src.bmbbbh, newFPXX.bmbbbh);
            add(ref src.spbm, newFPXX.spbm);
            add(ref src.zxbm, newFPXX.zxbm);
            add(ref src.yhzcbs, newFPXX.yhzcbs);
            add(ref src.lslbs, newFPXX.lslbs);
            add(ref src.zzstsgl, newFPXX.zzstsgl);
            add(ref src.kpr, newFPXX.kpr);
            add(ref src.bz, newFPXX.bz);
            add(ref src.yfpdm, newFPXX.yfpdm);
            add(ref src.yfphm, newFPXX.yfphm);
            add(ref src.zfrq, newFPXX.zfrq);
            add(ref src.zfr, newFPXX.zfr);
            add(ref src.qmz, newFPXX.qmz);
            add(ref src.ychje, newFPXX.ychje);
            add(ref src.ewm, newFPXX.ewm);
            add(ref src.ptlx, newFPXX.ptlx);
            add(ref src.ptxh, newFPXX.ptxh);
            add(ref src.ssyf, newFPXX.ssyf);
            add(ref src.yxse, newFPXX.yxse);
            add(ref src.fpzt, newFPXX.fpzt);
            add(ref src.gxzt, newFPXX.gxzt);
            add(ref src.gxsj, newFPXX.gxsj);
            add(ref src.rzzt, newFPXX.rzzt);
            add(ref src.rzlx, newFPXX.rzlx);
            add(ref src.xxly, newFPXX.xxly);
            add(ref src.glzt, newFPXX.glzt);
            add(ref src.fwlxdm, newFPXX.fwlxdm);
            add(ref src.fwjsbz, newFPXX.fwjsbz);
            add(ref src.yclb, newFPXX.yclb);
            return src;
        }

        public static escfp MergeUsedCarRecord(escfp src, escfp newFPXX)
        {
            add(ref src.fpdm, newFPXX.fpdm);
            add(ref src.fphm, newFPXX.fphm);
            add(ref src.kplx, newFPXX.kplx);
            add(ref src.scbz, newFPXX.scbz, "scbz");
            add(ref src.kprq, newFPXX.kprq);
            add(ref src.fjh, newFPXX.fjh);
            add(ref src.jqbh, newFPXX.jqbh);
            add(ref src.skm, newFPXX.skm);

            add(ref src.gfmc, newFPXX.gfmc);
            add(ref src.gfdm, newFPXX.gfdm);
            add(ref src.gfdz, newFPXX.gfdz);
            add(ref src.gfdh, newFPXX.gfdh);
            add(ref src.kpflx, newFPXX.kpflx);
            add(ref src.xfmc, newFPXX.xfmc);
            add(ref src.xfdm, newFPXX.xfdm);
            add(ref src.xfdz, newFPXX.xfdz);
            add(ref src.xfdh, newFPXX.xfdh);
            add(ref src.cpzh, newFPXX.cpzh);
            add(ref src.djzh, newFPXX.djzh);
            add(ref src.cllx, newFPXX.cllx);
            add(ref src.clsbdh, newFPXX.clsbdh);
            add(ref src.cpxh, newFPXX.cpxh);
            add(ref src.zrdclglsmc, newFPXX.zrdclglsmc);
            add(ref src.jypmdwmc, newFPXX.jypmdwmc);
            add(ref src.jypmdwdz, newFPXX.jypmdwdz);
            add(ref src.jypmdwsbh, newFPXX.jypmdwsbh);
            add(ref src.jypmdwyhzh, newFPXX.jypmdwyhzh);
            add(ref src.jypmdwdh, newFPXX.jypmdwdh);
            add(ref src.escscmc, newFPXX.escscmc);
            add(ref src.escscsbh, newFPXX.escscsbh);
            add(ref src.escscdz, newFPXX.escscdz);
            add(ref src.escscyhzh, newFPXX.escscyhzh);
            add(ref src.escscdh, newFPXX.escscdh);

            add(ref src.cjhj, newFPXX.cjhj);
            add(ref src.hjse, newFPXX.hjse);

            add(ref src.kpr, newFPXX.kpr);
            add(ref src.bz, newFPXX.bz);
            add(ref src.cgswspzhm, newFPXX.cgswspzhm);
            add(ref src.kpbs, newFPXX.kpbs);
            add(ref src.zzsbz, newFPXX.zzsbz);
            add(ref src.ykfpdm, newFPXX.ykfpdm);
            add(ref src.ykfphm, newFPXX.ykfphm);
            add(ref src.ykpxse, newFPXX.ykpxse);
            add(ref src.ykpsl, newFPXX.ykpsl);
            add(ref src.ykpse, newFPXX.ykpse);
            add(ref src.kjwszmbs, newFPXX.kjwszmbs);
            add(ref src.zzswspzhm, newFPXX.zzswspzhm);
            add(ref src.wspzxse, newFPXX.wspzxse);
            add(ref src.wspzsl, newFPXX.wspzsl);
            add(ref src.wspzse, newFPXX.wspzse);
            add(ref src.bmbbbh, newFPXX.bmbbbh);
            add(ref src.spbm, newFPXX.spbm);
            add(ref src.zxbm, newFPXX.zxbm);
            add(ref src.yhzcbs, newFPXX.yhzcbs);
            add(ref src.lslbs, newFPXX.lslbs);
            add(ref src.zzstsgl, newFPXX.zzstsgl);
            add(ref src.yfpdm, newFPXX.yfpdm);
            add(ref src.yfphm, newFPXX.yfphm);
            add(ref src.zfrq, newFPXX.zfrq);
            add(ref src.zfr, newFPXX.zfr);
            add(ref src.qmz, newFPXX.qmz);
            add(ref src.ychje, newFPXX.ychje);
            add(ref src.ewm, newFPXX.ewm);
            add(ref src.ptlx, newFPXX.ptlx);
            add(ref src.ptxh, newFPXX.ptxh);
            add(ref src.ssyf, newFPXX.ssyf);
            add(ref src.yxse, newFPXX.yxse);
            add(ref src.fpzt, newFPXX.fpzt);
            add(ref src.gxzt, newFPXX.gxzt);
            add(ref src.gxsj, newFPXX.gxsj);
            add(ref src.rzzt, newFPXX.rzzt);
            add(ref src.rzlx, newFPXX.rzlx);
            add(ref src.xxly, newFPXX.xxly);
            add(ref src.glzt, newFPXX.glzt);
            add(ref src.fwlxdm, newFPXX.fwlxdm);
            add(ref src.fwjsbz, newFPXX.fwjsbz);
            add(ref src.yclb, newFPXX.yclb);
            return src;
        }

        public static hyfp MergeFreightRecord(hyfp src, hyfp newFPXX)
        {
            add(ref src.fpdm, newFPXX.fpdm);
            add(ref src.fphm, newFPXX.fphm);
            add(ref src.kprq, newFPXX.kprq);
            add(ref src.kplx, newFPXX.kplx);
            add(ref src.scbz, newFPXX.scbz, "scbz");

            add(ref src.xfsh, newFPXX.xfsh);
            add(ref src.xfmc, newFPXX.xfmc);
            add(ref src.xfdzdh, newFPXX.xfdzdh);
            add(ref src.gfmc, newFPXX.gfmc);
            add(ref src.fpzl, newFPXX.fpzl);
            add(ref src.tspz, newFPXX.tspz);
            add(ref src.hsslbs, newFPXX.hsslbs);
            add(ref src.kce, newFPXX.kce);
            add(ref src.skm, newFPXX.skm);
            add(ref src.jym, newFPXX.jym);
            add(ref src.ewm, newFPXX.ewm);
            add(ref src.pdfurl, newFPXX.pdfurl);
            add(ref src.xfyhzh, newFPXX.xfyhzh);
            add(ref src.gfsh, newFPXX.gfsh);
            add(ref src.gfdzdh, newFPXX.gfdzdh);
            add(ref src.gfyhzh, newFPXX.gfyhzh);
            add(ref src.zhsl, newFPXX.zhsl);
            add(ref src.hjje, newFPXX.hjje);
            add(ref src.hjse, newFPXX.hjse);
            add(ref src.jshj, newFPXX.jshj);
            add(ref src.bz, newFPXX.bz);
            add(ref src.kpr, newFPXX.kpr);
            add(ref src.skr, newFPXX.skr);
            add(ref src.fhr, newFPXX.fhr);
            add(ref src.yfpdm, newFPXX.yfpdm);
            add(ref src.yfphm, newFPXX.yfphm);
            add(ref src.xxbbh, newFPXX.xxbbh);
            add(ref src.zfrq, newFPXX.zfrq);
            add(ref src.zfr, newFPXX.zfr);
            add(ref src.ychje, newFPXX.ychje);
            add(ref src.qdbz, newFPXX.qdbz);
            add(ref src.bmbbbh, newFPXX.bmbbbh);
            add(ref src.fppy, newFPXX.fppy);
            add(ref src.kpfsh, newFPXX.kpfsh);
            add(ref src.fjh, newFPXX.fjh);
            add(ref src.jqbh, newFPXX.jqbh);
            add(ref src.kpfmc, newFPXX.kpfmc);
            add(ref src.swjgdm, newFPXX.swjgdm);
            add(ref src.swjgmc, newFPXX.swjgmc);
            add(ref src.dkbz, newFPXX.dkbz);
            add(ref src.kpxm, newFPXX.kpxm);
            add(ref src.spsm, newFPXX.spsm);
            add(ref src.ssyf, newFPXX.ssyf);
            add(ref src.tqm, newFPXX.tqm);
            add(ref src.ptlx, newFPXX.ptlx);
            add(ref src.ptxh, newFPXX.ptxh);
            add(ref src.qmz, newFPXX.qmz);

            add(ref src.cyrmc, newFPXX.cyrmc);
            add(ref src.cyrsbh, newFPXX.cyrsbh);
            add(ref src.spfmc, newFPXX.spfmc);
            add(ref src.spfsbh, newFPXX.spfsbh);
            add(ref src.shrmc, newFPXX.shrmc);
            add(ref src.shrsbh, newFPXX.shrsbh);
            add(ref src.fhrmc, newFPXX.fhrmc);
            add(ref src.fhrsbh, newFPXX.fhrsbh);
            add(ref src.yshwxx, newFPXX.yshwxx);
            add(ref src.qyjydd, newFPXX.qyjydd);
            add(ref src.skph, newFPXX.skph);
            add(ref src.czch, newFPXX.czch);
            add(ref src.ccdw, newFPXX.ccdw);

            add(ref src.yxse, newFPXX.yxse);
            add(ref src.fpzt, newFPXX.fpzt);
            add(ref src.gxzt, newFPXX.gxzt);
            add(ref src.gxsj, newFPXX.gxsj);
            add(ref src.rzzt, newFPXX.rzzt);
            add(ref src.rzlx, newFPXX.rzlx);
            add(ref src.xxly, newFPXX.xxly);
            add(ref src.glzt, newFPXX.glzt);
            add(ref src.fwlxdm, newFPXX.fwlxdm);
            add(ref src.fwjsbz, newFPXX.fwjsbz);
            add(ref src.yclb, newFPXX.yclb);
            src.mxs = addmxs(src.mxs, newFPXX.mxs, 1);
            src.qds = addmxs(src.qds, newFPXX.qds, 2);
            return src;
        }

        /// <summary>
        /// 累加明细
        /// </summary>
        /// <param name="src"></param>
        /// <param name="mxs"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        private static List<mxs> addmxs(List<mxs> src, List<mxs> mxs, int start)
        {
            foreach (var item in mxs)
            {
                var msrc = src.Select(t => t).Where(t => t.xmmc == item.xmmc && t.se == item.se && t.sl == item.sl).ToList();
                if (msrc.Count > 1) { }
                else if (msrc.Count > 0)
                {
                    var index = src.FindIndex(t => t.xmmc == msrc[0].xmmc && t.se == msrc[0].se && t.sl == msrc[0].sl);
                    add(ref src[index].fphxz, item.fphxz);
                    add(ref src[index].xmmc, item.xmmc);
                    add(ref src[index].xmsm, item.xmsm);
                    add(ref src[index].xmdw, item.xmdw);
                    add(ref src[index].ggxh, item.ggxh);
                    add(ref src[index].xmsl, item.xmsl);
                    add(ref src[index].hsbz, item.hsbz);
                    add(ref src[index].bhsdj, item.bhsdj);
                    add(ref src[index].bhsje, item.bhsje);
                    add(ref src[index].hsdj, item.hsdj);
                    add(ref src[index].hsje, item.hsje);
                    add(ref src[index].sl, item.sl);
                    add(ref src[index].se, item.se);
                    add(ref src[index].spbm, item.spbm);
                    add(ref src[index].zxbm, item.zxbm);
                    add(ref src[index].yhzcbs, item.yhzcbs);
                    add(ref src[index].zzstsgl, item.zzstsgl);
                    add(ref src[index].lslbs, item.lslbs);
                    add(ref src[index].fyxm, item.fyxm);
                    add(ref src[index].cph, item.cph);
                    add(ref src[index].lx, item.lx);
                    add(ref src[index].txrqq, item.txrqq);
                    add(ref src[index].txrqz, item.txrqz);
                }
                else src.Add(item);
            }

            if (mxs.Count > 0 && src.Count != mxs.Count)
            {
                src = mxs;
            }

            //顺序重排
            for (int i = 0; i < src.Count; i++)
            {
                src[i].xh = (i + start).ToString();
            }
            return src;
        }

        /// <summary>
        /// 防止唯空出来数据
        /// </summary>
        /// <param name="src">目标字符</param>
        /// <param name="t">需要替换的字符</param>
        private static void add(ref string src, string t, string name = "")
        {
            switch (name)
            {
                case "scbz"://标志为空或新值为1时更新
                    if (string.IsNullOrEmpty(src) || t == "1") src = t;
                    break;
                default:
                    if (string.IsNullOrEmpty(src)) src = t;
                    break;
            }
        }

        /// <summary>
        /// 查找与发票信息 对应的接信信息 通过接口标识接口标识号、id查找
        /// </summary>
        /// <param name="src"></param>
        /// <param name="jxxbs"></param>
        /// <returns></returns>
        public static FPXX find(FPXX src, string jxxbs)
        {
            return new FPXX
            {
                FPC = { fpxx = src.FPC.fpxx.Select(t => t).Where(t => t.jxxbs == jxxbs).ToList(), jxdq = src.FPC.jxdq },
                JDCFPC = { fpxx = src.JDCFPC.fpxx.Select(t => t).Where(t => t.jxxbs == jxxbs).ToList(), jxdq = src.FPC.jxdq },
                ESCFPC = { fpxx = src.ESCFPC.fpxx.Select(t => t).Where(t => t.jxxbs == jxxbs).ToList(), jxdq = src.FPC.jxdq },
                HYFPC = { fpxx = src.HYFPC.fpxx.Select(t => t).Where(t => t.jxxbs == jxxbs).ToList(), jxdq = src.FPC.jxdq }
            };
        }

        /// <summary>
        /// 修改入账状态（JX)
        /// </summary>
        /// <param name="fpdm"></param>
        /// <param name="fphm"></param>
        /// <param name="FPXX"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static FPXX FPXXAddValue(string fpdm, string fphm, FPXX FPXX, Dictionary<string, string> param)
        {
            if (!string.IsNullOrEmpty(fpdm) && !string.IsNullOrEmpty(fphm))
            {
                if (FPXX.FPC.fpxx.Count > 0)
                {
                    var item = FPXX.FPC.fpxx.Select(t => t).Where(t => t.fpdm == fpdm && t.fphm == fphm).ToList();
                    if (item.Count > 0)
                    {
                        var index = FPXX.FPC.fpxx.FindIndex(t => t.fpdm == fpdm && t.fphm == fphm);
                        foreach (var p in param)
                        {
                            switch (p.Key)
                            {
                                case "ssyf":
                                    FPXX.FPC.fpxx[index].ssyf = p.Value;
                                    break;
                                case "rzzt":
                                    FPXX.FPC.fpxx[index].rzzt = p.Value;
                                    if (p.Value == "1") FPXX.FPC.fpxx[index].gxzt = "1";
                                    break;
                                case "rzlx":
                                    FPXX.FPC.fpxx[index].rzlx = p.Value;
                                    break;
                                case "gxsj":
                                    FPXX.FPC.fpxx[index].gxsj = p.Value;
                                    break;
                                case "gfsh":
                                    FPXX.FPC.fpxx[index].gfsh = p.Value;
                                    break;
                            }
                        }
                        return FPXX;
                    }
                }

                if (FPXX.JDCFPC.fpxx.Count > 0)
                {
                    var item = FPXX.JDCFPC.fpxx.Select(t => t).Where(t => t.fpdm == fpdm && t.fphm == fphm).ToList();
                    if (item.Count > 0)
                    {
                        var index = FPXX.JDCFPC.fpxx.FindIndex(t => t.fpdm == fpdm && t.fphm == fphm);
                        foreach (var p in param)
                        {
                            switch (p.Key)
                            {
                                case "ssyf":
                                    FPXX.JDCFPC.fpxx[index].ssyf = p.Value;
                                    break;
                                case "rzzt":
                                    FPXX.JDCFPC.fpxx[index].rzzt = p.Value;
                                    if (p.Value == "1") FPXX.JDCFPC.fpxx[index].gxzt = "1";
                                    break;
                                case "rzlx":
                                    FPXX.JDCFPC.fpxx[index].rzlx = p.Value;
                                    break;
                                case "gxsj":
                                    FPXX.JDCFPC.fpxx[index].gxsj = p.Value;
                                    break;
                                case "gfsh":
                                    FPXX.JDCFPC.fpxx[index].gfsh = p.Value;
                                    break;
                            }
                        }
                        return FPXX;
                    }
                }

                if (FPXX.ESCFPC.fpxx.Count > 0)
                {
                    var item = FPXX.ESCFPC.fpxx.Select(t => t).Where(t => t.fpdm == fpdm && t.fphm == fphm).ToList();
                    if (item.Count > 0)
                    {
                        var index = FPXX.ESCFPC.fpxx.FindIndex(t => t.fpdm == fpdm && t.fphm == fphm);
                        foreach (var p in param)
                        {
                            switch (p.Key)
                            {
                                case "ssyf":
                                    FPXX.ESCFPC.fpxx[index].ssyf = p.Value;
                                    break;
                                case "rzzt":
                                    FPXX.ESCFPC.fpxx[index].rzzt = p.Value;
                                    if (p.Value == "1") FPXX.ESCFPC.fpxx[index].gxzt = "1";
                                    break;
                                case "rzlx":
                                    FPXX.ESCFPC.fpxx[index].rzlx = p.Value;
                                    break;
                                case "gxsj":
                                    FPXX.ESCFPC.fpxx[index].gxsj = p.Value;
                                    break;
                            }
                        }
                        return FPXX;
                    }
                }

                if (FPXX.HYFPC.fpxx.Count > 0)
                {
                    var item = FPXX.HYFPC.fpxx.Select(t => t).Where(t => t.fpdm == fpdm && t.fphm == fphm).ToList();
                    if (item.Count > 0)
                    {
                        var index = FPXX.HYFPC.fpxx.FindIndex(t => t.fpdm == fpdm && t.fphm == fphm);
                        foreach (var p in param)
                        {
                            switch (p.Key)
                            {
                                case "ssyf":
                                    FPXX.HYFPC.fpxx[index].ssyf = p.Value;
                                    break;
                                case "rzzt":
                                    FPXX.HYFPC.fpxx[index].rzzt = p.Value;
                                    if (p.Value == "1") FPXX.HYFPC.fpxx[index].gxzt = "1";
                                    break;
                                case "rzlx":
                                    FPXX.HYFPC.fpxx[index].rzlx = p.Value;
                                    break;
                                case "gxsj":
                                    FPXX.HYFPC.fpxx[index].gxsj = p.Value;
                                    break;
                                case "gfsh":
                                    FPXX.HYFPC.fpxx[index].gfsh = p.Value;
                                    break;
                            }
                        }
                        return FPXX;
                    }
                }
            }
            return FPXX;
        }

        /// <summary>
        /// 设置税收分类名称
        /// </summary>
        /// <param name="FPXX"></param>
        /// <param name="jkzt"></param>
        /// <returns></returns>
        public static FPXX setSsflmc(FPXX FPXX, jkzt jkzt)
        {
            foreach (var item in FPXX.FPC.fpxx)
            {
                if (item.mxs.Count > 0)
                {
                    var jktemp = jkzt.value.result.Where(t => item.kprq.Substring(0, 6) == rqToFPXX(t.skssqQ, "ChinaTax").Substring(0, 6) && item.hjse == jeToFPXX(t.sjje)).ToList();
                    if (jktemp.Count > 0)
                    {
                        foreach (var mx in item.mxs)
                        {
                            mx.ssflmc = jktemp[0].zspmMc.Split('（')[0];
                        }
                    }
                }
            }
            return FPXX;
        }

        /// <summary>
        /// 设置进项查询状态
        /// </summary>
        public static FPXX setDQ(FPXX FPXX, jxdq jxdq)
        {
            jxdq.fpzt = jxdq.fpzt.TrimEnd(',');
            jxdq.gxzt = jxdq.gxzt.TrimEnd(',');
            jxdq.rzlx = jxdq.rzlx.TrimEnd(',');

            FPXX.FPC.jxdq = jxdq;
            FPXX.ESCFPC.jxdq = jxdq;
            FPXX.JDCFPC.jxdq = jxdq;
            FPXX.HYFPC.jxdq = jxdq;
            return FPXX;
        }

        #endregion

        #region 内部数据转换 外部数据

        /// <summary>
        /// 将外部数据（多种可能）转换为内部数据
        /// </summary>
        /// <param name="t"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string changeToFPXX(string t, string name, string jxxbs)
        {
            FPXX result = new FPXX();
            try
            {
                switch (name)
                {
                    case "ChinaTax":
                        List<fpxxcx> fps = JsonConvert.DeserializeObject<List<fpxxcx>>(t);
                        result = fpxxcxToFPXX(fps, jxxbs);
                        break;
                    case "ChinaTaxless":
                        fplbxx fplbxx = JsonConvert.DeserializeObject<fplbxx>(t);
                        result = fplbxxToFPXX(fplbxx, jxxbs);
                        break;
                    case "ChinaTax_dkxx":
                        List<dkxx_detail> dkxx_detailfps = JsonConvert.DeserializeObject<List<dkxx_detail>>(t);
                        result = dkxx_detailToFPXX(dkxx_detailfps, jxxbs);
                        break;
                    case "ChinaTax_dkxxless":
                        dkxx dkxxfps = JsonConvert.DeserializeObject<dkxx>(t);
                        result = dkxxToFPXX(dkxxfps, jxxbs);
                        break;
                    case "Saas":// saas
                        List<FPKJXX> FPKJXX = JsonConvert.DeserializeObject<List<FPKJXX>>(t);
                        result = FPKJXXToFPXX(FPKJXX, jxxbs);
                        break;
                    case "swukey":
                        FPCX pInnerData2 = JsonConvert.DeserializeObject<FPCX>(t);
                        result = swukeyToFPXX(pInnerData2, jxxbs);
                        break;
                    case "JX":// JX数据不需要转
                        break;
                    default:
                        changeToFPXX(t, name, jxxbs, ref result);
                        break;
                }
            }
            catch (Exception)
            {
            }
            return JsonConvert.SerializeObject(result);
        }

        //重要
        /// <summary>
        /// 外部数据转换为内部数据
        /// </summary>
        /// <param name="fps"></param>
        /// <param name="jxxbs"></param>
        /// <returns></returns>
        private static FPXX fpxxcxToFPXX(List<fpxxcx> fps, string jxxbs)
        {
            var result = new FPXX();
            foreach (var item in fps)
            {
                if (item.value != null && item.value.result != null && item.value.result.fpzt != null)
                {
                    var value = item.value.result;
                    var data = value.fpzt;
                    string fpzl = fpzlToFPXX("", data.fpzlmc, "ChinaTax");//引擎数据获取发票类型
                    switch (fpzl)
                    {
                        case "2":// 货运发票不处理
                            continue;
                        case "3":// 机动车
                            var jdcf = new jdcfp();
                            jdcf.fpdm = data.fpdm;
                            jdcf.fphm = data.fphm;
                            jdcf.jxxbs = jxxbs;
                            jdcf.kplx = kplxToFPXX(data.fpzt.Contains("废"), data.jshj);
                            jdcf.scbz = "1";
                            jdcf.kprq = rqToFPXX(data.kprq, "ChinaTax");
                            jdcf.fjh = "";
                            jdcf.jqbh = data.sbbh;
                            jdcf.skm = data.skm;
                            jdcf.gfmc = data.gfmc;
                            jdcf.gfdm = data.sfzhm;
                            jdcf.gfsh = data.gfsbh;
                            jdcf.scqymc = "";
                            jdcf.cllx = data.cllx;
                            jdcf.cpxh = data.cpxh;
                            jdcf.cd = "";
                            jdcf.hgzh = "";
                            jdcf.jkzmsh = "";
                            jdcf.sjdh = "";
                            jdcf.fdjhm = "";
                            jdcf.clsbdh = data.clsbh;
                            jdcf.jshj = jeToFPXX(data.jshj);
                            jdcf.xhdwmc = data.xfmc;
                            jdcf.dh = data.xfdh;
                            jdcf.xhdwsbh = data.xfsbh;
                            jdcf.zh = data.xfyhzh;
                            jdcf.dz = data.xfdz;
                            jdcf.khyh = "";
                            jdcf.zzssl = slToFPXX(data.slv);
                            jdcf.zzsse = jeToFPXX(data.se);
                            jdcf.swjgdm = data.swjgdm;
                            jdcf.swjgmc = data.swjgmc;
                            jdcf.bhsj = jeToFPXX(data.je);
                            jdcf.wspzhm = "";
                            jdcf.dw = data.dw;
                            jdcf.xcrs = "";
                            jdcf.bmbbbh = "";
                            jdcf.spbm = "";
                            jdcf.zxbm = "";
                            jdcf.yhzcbs = "";
                            jdcf.lslbs = "";
                            jdcf.zzstsgl = "";
                            jdcf.kpr = data.kpr;
                            jdcf.bz = data.bz;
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
                            jdcf.fpzt = fpztToFPXX(data.fpzt, "ChinaTax");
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
                            escf.fpdm = data.fpdm;
                            escf.fphm = data.fphm;
                            escf.jxxbs = jxxbs;
                            escf.kplx = kplxToFPXX(data.fpzt.Contains("废"), data.cjhj);
                            escf.scbz = "1";
                            escf.kprq = rqToFPXX(data.kprq, "ChinaTax");
                            escf.fjh = "";
                            escf.jqbh = data.sbbh;
                            escf.skm = data.skm;
                            escf.gfmc = data.gfmc;
                            escf.gfdm = data.gfdm;
                            escf.gfdz = data.gfdz;
                            escf.gfdh = data.gfdh;
                            escf.kpflx = "";
                            escf.xfmc = data.xfmc;
                            escf.xfdm = data.xfdm;
                            escf.xfdz = data.xfdz;
                            escf.xfdh = data.xfdh;
                            escf.cpzh = data.cphm;
                            escf.djzh = data.djzh;
                            escf.cllx = data.cllx;
                            escf.clsbdh = data.clsbh;
                            escf.cpxh = data.cpxh;
                            escf.zrdclglsmc = data.zrdclglsmc;
                            escf.jypmdwmc = data.jypmmc;
                            escf.jypmdwdz = data.jypmdz;
                            escf.jypmdwsbh = data.jypmsbh;
                            escf.jypmdwyhzh = data.jypmyhzh;
                            escf.jypmdwdh = data.jypmdh;
                            escf.escscmc = data.escmc;
                            escf.escscsbh = data.escsbh;
                            escf.escscdz = data.escdz;
                            escf.escscyhzh = data.escyhzh;
                            escf.escscdh = data.escdh;
                            escf.cjhj = jeToFPXX(data.cjhj);
                            escf.hjse = jeToFPXX(data.se);
                            escf.kpr = data.kpr;
                            escf.bz = data.bz;
                            escf.cgswspzhm = "";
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
                            escf.lslbs = "";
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
                            escf.fpzt = fpztToFPXX(data.fpzt, "ChinaTax");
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
                        default://其他发票
                            var fp = new fpxx();
                            fp.fpdm = data.fpdm;
                            fp.fphm = data.fphm;
                            fp.jxxbs = jxxbs;
                            fp.kprq = rqToFPXX(data.kprq, "ChinaTax");
                            fp.kplx = kplxToFPXX(data.fpzt.Contains("废"), data.je);
                            fp.scbz = "1";
                            fp.xfsh = data.xfsbh;
                            fp.xfmc = data.xfmc;
                            fp.gfmc = data.gfmc;
                            fp.xfdzdh = data.xfdzdh;
                            fp.fpzl = fpzlToFPXX("", data.fpzlmc, "ChinaTax");
                            fp.tspz = "";
                            fp.hsslbs = "";
                            fp.kce = "";
                            fp.skm = data.skm;
                            fp.jym = data.jym;
                            fp.ewm = "";
                            fp.pdfurl = "";
                            fp.xfyhzh = data.xfyhzh;
                            fp.gfsh = data.gfsbh;
                            fp.gfdzdh = data.gfdzdh;
                            fp.gfyhzh = data.gfyhzh;
                            fp.zhsl = "";
                            fp.hjje = jeToFPXX(data.je);
                            fp.hjse = jeToFPXX(data.se);
                            fp.jshj = jshjToFPXX(data.je, data.se);
                            fp.bz = data.bz;
                            fp.kpr = data.kpr;
                            fp.skr = "";
                            fp.fhr = "";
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
                            fp.jqbh = data.sbbh;
                            fp.kpfmc = "";
                            fp.swjgdm = data.swjgdm;
                            fp.swjgmc = data.swjgmc;
                            fp.dkbz = "";
                            fp.kpxm = "";
                            fp.spsm = "";
                            fp.ssyf = "";
                            fp.tqm = "";
                            fp.ptlx = "";
                            fp.ptxh = "";
                            fp.qmz = "";
                            fp.yxse = "";
                            fp.fpzt = fpztToFPXX(data.fpzt, "ChinaTax");
                            fp.gxzt = fp.fpzl == "4" || fp.fpzl == "10" ? "0" : "";
                            fp.gxsj = "";
                            fp.rzzt = fp.fpzl == "4" || fp.fpzl == "10" ? "0" : "";
                            fp.rzlx = "";
                            fp.xxly = "";
                            fp.glzt = "";
                            fp.rzsj = "";
                            fp.fwlxdm = "";
                            fp.fwjsbz = "";
                            fp.yclb = "";
                            var ggxh_id = 1;
                            if (value.hwmx != null)
                            {
                                foreach (var mx in value.hwmx)
                                {
                                    if (mx.hwmc.Contains("详见销货清单") || mx.hwmc.Contains("原价合计") || mx.hwmc.Contains("折扣额合计"))
                                    {
                                        continue;
                                    }
                                    var jdmx = new mxs();
                                    jdmx.xh = ggxh_id.ToString();
                                    jdmx.fphxz = "0";
                                    jdmx.xmmc = mx.hwmc;
                                    jdmx.xmsm = "";
                                    jdmx.xmdw = mx.dw;
                                    jdmx.ggxh = mx.ggxh;
                                    jdmx.xmsl = mx.sl;
                                    jdmx.se = seToFPXX(mx.se);
                                    jdmx.hsbz = "0";
                                    jdmx.bhsdj = jdmx.hsbz == "0" ? mx.dj : "";
                                    jdmx.bhsje = jdmx.hsbz == "0" ? jeToFPXX(mx.je) : (double.Parse(jeToFPXX(mx.je == "" ? "0" : mx.je)) - double.Parse(jdmx.se == "" ? "0" : jdmx.se)).ToString("#0.00");
                                    jdmx.hsdj = jdmx.hsbz == "1" ? mx.dj : "";
                                    jdmx.hsje = jdmx.hsbz == "1" ? jeToFPXX(mx.je) : (double.Parse(jeToFPXX(mx.je == "" ? "0" : mx.je)) + double.Parse(jdmx.se == "" ? "0" : jdmx.se)).ToString("#0.00");
                                    jdmx.sl = slToFPXX(mx.slv);
                                    jdmx.spbm = "";
                                    jdmx.zxbm = "";
                                    jdmx.zzstsgl = "";
                                    jdmx.lslbs = lslbsToFPXX(mx.slv, "ChinaTax");
                                    jdmx.yhzcbs = "";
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

        private static FPXX fplbxxToFPXX(fplbxx fps, string jxxbs)
        {
            var result = new FPXX();
            if (fps.value != null)
            {
                foreach (var item in fps.value.result)
                {
                    string fpzl = fpzlToFPXX("", item.fpzlmc, "ChinaTax");
                    switch (fpzl)
                    {
                        case "2":// 货运发票不处理
                            continue;
                        case "3":// 机动车
                            var jdcf = new jdcfp();
                            jdcf.fpdm = item.fpdm;
                            jdcf.fphm = item.fphm;
                            jdcf.jxxbs = jxxbs;
                            jdcf.kplx = kplxToFPXX(item.fpzt.Contains("废"), item.jshj);
                            jdcf.scbz = "1";
                            jdcf.kprq = rqToFPXX(item.kprq, "ChinaTax");
                            jdcf.fjh = "";
                            jdcf.jqbh = item.sbbh;
                            jdcf.skm = item.skm;
                            jdcf.gfmc = item.gfmc;
                            jdcf.gfdm = item.sfzhm;
                            jdcf.gfsh = item.gfsbh;
                            jdcf.scqymc = "";
                            jdcf.cllx = item.cllx;
                            jdcf.cpxh = item.cpxh;
                            jdcf.cd = "";
                            jdcf.hgzh = "";
                            jdcf.jkzmsh = "";
                            jdcf.sjdh = "";
                            jdcf.fdjhm = "";
                            jdcf.clsbdh = item.clsbh;
                            jdcf.jshj = jeToFPXX(item.jshj);
                            jdcf.xhdwmc = item.xfmc;
                            jdcf.dh = item.xfdh;
                            jdcf.xhdwsbh = item.xfsbh;
                            jdcf.zh = item.xfyhzh;
                            jdcf.dz = item.xfdz;
                            jdcf.khyh = "";
                            jdcf.zzssl = slToFPXX(item.slv);
                            jdcf.zzsse = jeToFPXX(item.se);
                            jdcf.swjgdm = item.swjgdm;
                            jdcf.swjgmc = item.swjgmc;
                            jdcf.bhsj = jeToFPXX(item.je);
                            jdcf.wspzhm = "";
                            jdcf.dw = item.dw;
                            jdcf.xcrs = "";
                            jdcf.bmbbbh = "";
                            jdcf.spbm = "";
                            jdcf.zxbm = "";
                            jdcf.yhzcbs = "";
                            jdcf.lslbs = "";
                            jdcf.zzstsgl = "";
                            jdcf.kpr = item.kpr;
                            jdcf.bz = item.bz;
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
                            jdcf.fpzt = fpztToFPXX(item.fpzt, "ChinaTax");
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
                            escf.fpdm = item.fpdm;
                            escf.fphm = item.fphm;
                            escf.jxxbs = jxxbs;
                            escf.kplx = kplxToFPXX(item.fpzt.Contains("废"), item.cjhj);
                            escf.scbz = "1";
                            escf.kprq = rqToFPXX(item.kprq, "ChinaTax");
                            escf.fjh = "";
                            escf.jqbh = item.sbbh;
                            escf.skm = item.skm;
                            escf.gfmc = item.gfmc;
                            escf.gfdm = item.gfdm;
                            escf.gfdz = item.gfdz;
                            escf.gfdh = item.gfdh;
                            escf.kpflx = "";
                            escf.xfmc = item.xfmc;
                            escf.xfdm = item.xfdm;
                            escf.xfdz = item.xfdz;
                            escf.xfdh = item.xfdh;
                            escf.cpzh = item.cphm;
                            escf.djzh = item.djzh;
                            escf.cllx = item.cllx;
                            escf.clsbdh = item.clsbh;
                            escf.cpxh = item.cpxh;
                            escf.zrdclglsmc = item.zrdclglsmc;
                            escf.jypmdwmc = item.jypmmc;
                            escf.jypmdwdz = item.jypmdz;
                            escf.jypmdwsbh = item.jypmsbh;
                            escf.jypmdwyhzh = item.jypmyhzh;
                            escf.jypmdwdh = item.jypmdh;
                            escf.escscmc = item.escmc;
                            escf.escscsbh = item.escsbh;
                            escf.escscdz = item.escdz;
                            escf.escscyhzh = item.escyhzh;
                            escf.escscdh = item.escdh;
                            escf.cjhj = jeToFPXX(item.cjhj);
                            escf.hjse = jeToFPXX(item.se);
                            escf.kpr = item.kpr;
                            escf.bz = item.bz;
                            escf.cgswspzhm = "";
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
                            escf.lslbs = "";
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
                            escf.fpzt = fpztToFPXX(item.fpzt, "ChinaTax");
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
                        default://其他发票
                            var fp = new fpxx();
                            fp.fpdm = item.fpdm;
                            fp.fphm = item.fphm;
                            fp.jxxbs = jxxbs;
                            fp.kprq = rqToFPXX(item.kprq, "ChinaTax");
                            fp.kplx = kplxToFPXX(item.fpzt.Contains("废"), item.je);
                            fp.scbz = "1";
                            fp.xfsh = item.xfsbh;
                            fp.xfmc = item.xfmc;
                            fp.gfmc = item.gfmc;
                            fp.xfdzdh = item.xfdzdh;
                            fp.fpzl = fpzlToFPXX("", item.fpzlmc, "ChinaTax");
                            fp.tspz = "";
                            fp.hsslbs = "";
                            fp.kce = "";
                            fp.skm = item.skm;
                            fp.jym = item.jym;
                            fp.ewm = "";
                            fp.pdfurl = "";
                            fp.xfyhzh = item.xfyhzh;
                            fp.gfsh = item.gfsbh;
                            fp.gfdzdh = item.gfdzdh;
                            fp.gfyhzh = item.gfyhzh;
                            fp.zhsl = "";
                            fp.hjje = jeToFPXX(item.je);
                            fp.hjse = jeToFPXX(item.se);
                            fp.jshj = jshjToFPXX(item.je, item.se);
                            fp.bz = item.bz;
                            fp.kpr = item.kpr;
                            fp.skr = "";
                            fp.fhr = "";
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
                            fp.jqbh = item.sbbh;
                            fp.kpfmc = "";
                            fp.swjgdm = item.swjgdm;
                            fp.swjgmc = item.swjgmc;
                            fp.dkbz = "";
                            fp.kpxm = "";
                            fp.spsm = "";
                            fp.ssyf = "";
                            fp.tqm = "";
                            fp.ptlx = "";
                            fp.ptxh = "";
                            fp.qmz = "";
                            fp.yxse = "";
                            fp.fpzt = fpztToFPXX(item.fpzt, "ChinaTax");
                            fp.gxzt = fp.fpzl == "4" ? "0" : "";
                            fp.gxsj = "";
                            fp.rzzt = "";
                            fp.rzlx = "";
                            fp.xxly = "";
                            fp.glzt = "";
                            fp.rzsj = "";
                            fp.fwlxdm = "";
                            fp.fwjsbz = "";
                            fp.yclb = "";
                            result.FPC.fpxx.Add(fp);
                            break;
                    }
                }
            }

            return ge_shi_hua(result);
        }

        /// <summary>
        /// 外部数据转换为内部数据(大类型的发票查询接口，货物一起返回)
        /// </summary>
        /// <param name="fps"></param>
        /// <param name="jxxbs"></param>
        /// <returns></returns>
        private static FPXX dkxx_detailToFPXX(List<dkxx_detail> fps, string jxxbs)
        {
            FPXX result = new FPXX();
            foreach (var item in fps)
            {
                if (item.value != null)
                {
                    var value = item.value;
                    string fpzl = fpzlToFPXX("", value.dkfplbmc, "ChinaTax");//引擎数据获取发票类型
                    switch (fpzl)
                    {
                        case "2":// 货运发票不处理
                            continue;
                        case "3":// 机动车
                            continue;
                        case "15":// 二手车发票
                            continue;
                        default://其他发票
                            var fp = new fpxx();
                            fp.fpid = value.dksquuid;
                            fp.fpdm = value.lzfpdm;
                            fp.fphm = value.lzfphm;
                            fp.jxxbs = jxxbs;
                            fp.kprq = rqToFPXX(value.kjrq, "ChinaTax");
                            fp.kplx = kplxToFPXX(value.sqzt != "08", value.jehj);
                            fp.scbz = "1";
                            fp.xfsh = value.xhfnsrsbh;
                            fp.xfmc = value.xhfnsrmc;
                            fp.gfmc = value.ghfxxDto.ghfnsrmc;
                            fp.xfdzdh = "";
                            fp.fpzl = fpzlToFPXX("", value.dkfplbmc, "ChinaTax");
                            fp.tspz = "";
                            fp.hsslbs = "";
                            fp.kce = "";
                            fp.skm = "";
                            fp.jym = "";
                            fp.ewm = "";
                            fp.pdfurl = "";
                            fp.xfyhzh = "";
                            fp.gfsh = value.ghfxxDto.ghfnsrsbh;
                            fp.gfdzdh = value.ghfxxDto.ghfdz;
                            fp.gfyhzh = value.ghfxxDto.ghfyhyywdmc;
                            fp.zhsl = "";
                            fp.hjje = jeToFPXX(value.jehj);
                            fp.hjse = jeToFPXX(value.sehj);
                            fp.jshj = jeToFPXX(value.jshj);
                            fp.bz = value.bz;
                            fp.kpr = "";
                            fp.skr = "";
                            fp.fhr = "";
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
                            fp.jqbh = "";
                            fp.kpfmc = "";
                            fp.swjgdm = "";
                            fp.swjgmc = "";
                            fp.dkbz = "1";
                            fp.kpxm = "";
                            fp.spsm = "";
                            fp.ssyf = "";
                            fp.tqm = "";
                            fp.ptlx = "";
                            fp.ptxh = "";
                            fp.qmz = "";
                            fp.yxse = "";
                            fp.fpzt = "";
                            fp.gxzt = fp.fpzl == "4" || fp.fpzl == "10" ? "0" : "";
                            fp.gxsj = "";
                            fp.rzzt = fp.fpzl == "4" || fp.fpzl == "10" ? "0" : "";
                            fp.rzlx = "";
                            fp.xxly = "";
                            fp.glzt = "";
                            fp.rzsj = "";
                            fp.fwlxdm = "";
                            fp.fwjsbz = "";
                            fp.yclb = "";
                            var ggxh_id = 1;
                            if (value.hwlwxxDtoList != null)
                            {
                                foreach (var mx in value.hwlwxxDtoList)
                                {
                                    if (mx.hwlwmc.Contains("详见销货清单") || mx.hwlwmc.Contains("原价合计") || mx.hwlwmc.Contains("折扣额合计"))
                                    {
                                        continue;
                                    }
                                    var jdmx = new mxs();
                                    jdmx.xh = ggxh_id.ToString();
                                    jdmx.fphxz = "0";
                                    jdmx.xmmc = mx.hwlwmc;
                                    jdmx.xmsm = "";
                                    jdmx.xmdw = mx.jldwmc;
                                    jdmx.ggxh = mx.ggxh;
                                    jdmx.xmsl = mx.hlsl;
                                    jdmx.se = seToFPXX(mx.se);
                                    jdmx.hsbz = "0";
                                    jdmx.bhsdj = jdmx.hsbz == "0" ? mx.dj : "";
                                    jdmx.bhsje = jdmx.hsbz == "0" ? jeToFPXX(mx.je) : (double.Parse(jeToFPXX(mx.je == "" ? "0" : mx.je)) - double.Parse(jdmx.se == "" ? "0" : jdmx.se)).ToString("#0.00");
                                    jdmx.hsdj = jdmx.hsbz == "1" ? mx.dj : "";
                                    jdmx.hsje = jdmx.hsbz == "1" ? jeToFPXX(mx.je) : (double.Parse(jeToFPXX(mx.je == "" ? "0" : mx.je)) + double.Parse(jdmx.se == "" ? "0" : jdmx.se)).ToString("#0.00");
                                    jdmx.sl = slToFPXX(mx.slv);
                                    jdmx.spbm = "";
                                    jdmx.zxbm = "";
                                    jdmx.zzstsgl = "";
                                    jdmx.lslbs = lslbsToFPXX(mx.slv, "ChinaTax");
                                    jdmx.yhzcbs = "";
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

        private static FPXX dkxxToFPXX(dkxx fps, string jxxbs)
        {
            var result = new FPXX();
            if (fps.value != null)
            {
                foreach (var item in fps.value)
                {
                    string fpzl = fpzlToFPXX("", item.dkfplbmc, "ChinaTax");//引擎数据获取发票类型
                    switch (fpzl)
                    {
                        case "2":// 货运发票不处理
                            continue;
                        case "3":// 机动车
                            continue;
                        case "15":// 二手车发票
                            continue;
                        default://其他发票
                            var fp = new fpxx();
                            fp.fpid = item.dksquuid;
                            fp.fpdm = item.fpdm;
                            fp.fphm = item.fphm;
                            fp.jxxbs = jxxbs;
                            fp.kprq = rqToFPXX(item.sqrq, "ChinaTax");
                            fp.kplx = kplxToFPXX(item.sqzt != "08", item.kpje);
                            fp.scbz = "1";
                            fp.xfsh = item.xfsh;
                            fp.xfmc = item.sqrxm;
                            fp.gfmc = item.ghfnsrmc;
                            fp.xfdzdh = "";
                            fp.fpzl = fpzlToFPXX("", item.dkfplbmc, "ChinaTax");
                            fp.tspz = "";
                            fp.hsslbs = "";
                            fp.kce = "";
                            fp.skm = "";
                            fp.jym = "";
                            fp.ewm = "";
                            fp.pdfurl = "";
                            fp.xfyhzh = "";
                            fp.gfsh = item.ghfnsrsbh;
                            fp.gfdzdh = "";
                            fp.gfyhzh = "";
                            fp.zhsl = "";
                            fp.hjje = jshjToFPXX(item.kpje, item.ybsfe, "jehs");
                            fp.hjse = jeToFPXX(item.ybsfe);
                            fp.jshj = jeToFPXX(item.kpje);
                            fp.bz = "";
                            fp.kpr = "";
                            fp.skr = "";
                            fp.fhr = "";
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
                            fp.jqbh = "";
                            fp.kpfmc = "";
                            fp.swjgdm = "";
                            fp.swjgmc = "";
                            fp.dkbz = "1";
                            fp.kpxm = "";
                            fp.spsm = "";
                            fp.ssyf = "";
                            fp.tqm = "";
                            fp.ptlx = "";
                            fp.ptxh = "";
                            fp.qmz = "";
                            fp.yxse = "";
                            fp.fpzt = "";
                            fp.gxzt = fp.fpzl == "4" || fp.fpzl == "10" ? "0" : "";
                            fp.gxsj = "";
                            fp.rzzt = fp.fpzl == "4" || fp.fpzl == "10" ? "0" : "";
                            fp.rzlx = "";
                            fp.xxly = "";
                            fp.glzt = "";
                            fp.rzsj = "";
                            fp.fwlxdm = "";
                            fp.fwjsbz = "";
                            fp.yclb = "";
                            result.FPC.fpxx.Add(SetInvoiceTaxRate(fp));
                            break;
                    }
                }
            }
            return ge_shi_hua(result);
        }

        //重要
        /// <summary>
        /// 外部数据转换为内部数据(SAAS)
        /// </summary>
        /// <param name="FPKJXX"></param>
        /// <param name="jxxbs"></param>
        /// <returns></returns>
        private static FPXX FPKJXXToFPXX(List<FPKJXX> FPKJXX, string jxxbs)
        {
            var result = new FPXX();
            foreach (var item in FPKJXX)
            {
                var fp = new fpxx();
                fp.fpdm = item.fp_dm;
                fp.fphm = item.fp_hm;
                fp.jxxbs = jxxbs;
                fp.kprq = rqToFPXX(item.kprq, "Saas");
                fp.kplx = fplxToFPXX(item.kplx, "Saas");
                fp.scbz = string.IsNullOrEmpty(item.SCBZ) ? "" : item.SCBZ == "1" ? "0" : "1";
                fp.xfsh = item.xhf_nsrsbh;
                fp.xfmc = item.xhfmc;
                fp.xfdzdh = item.xhf_dzdh;
                fp.gfmc = item.ghfmc;
                fp.fpzl = fpzlToFPXX(item.fpzl_dm, "", "Saas");
                fp.tspz = "";
                fp.hsslbs = "";
                fp.kce = "";
                fp.skm = "";
                fp.jym = item.jym;
                fp.ewm = "";
                fp.pdfurl = item.pdf_url;
                fp.xfyhzh = item.xhf_yhzh;
                fp.gfsh = item.ghf_nsrsbh;
                fp.gfdzdh = item.ghf_dzdh;
                fp.gfyhzh = item.ghf_yhzh;
                fp.zhsl = "";
                fp.hjje = jeToFPXX(item.hjbhsje);
                fp.hjse = jeToFPXX(item.hjse);
                fp.jshj = jeToFPXX(item.kphjje);
                fp.bz = item.bz;
                fp.kpr = item.kpy;
                fp.skr = item.sky;
                fp.fhr = item.fhr;
                fp.yfpdm = item.yfp_dm;
                fp.yfphm = item.yfp_hm;
                fp.xxbbh = "";
                fp.zfrq = rqToFPXX(item.zfsj, "Saas");
                fp.zfr = "";
                fp.ychje = jeToFPXX(item.ychje);
                fp.qdbz = item.qd_bz;
                fp.bmbbbh = "";
                fp.fppy = "";
                fp.kpfsh = item.nsrsbh;
                fp.fjh = item.fjh;
                fp.jqbh = "";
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
                var ggxh_id = 1;
                if (item.fpkjmx != null)
                {
                    foreach (var mx in item.fpkjmx)
                    {
                        if (mx.xmmc.Contains("详见销货清单") || mx.xmmc.Contains("原价合计") || mx.xmmc.Contains("折扣额合计"))
                        {
                            continue;
                        }
                        var jdmx = new mxs();
                        jdmx.xh = ggxh_id.ToString();
                        jdmx.fphxz = fphxzToFPXX(mx.fphxz, "Saas");
                        jdmx.xmmc = mx.xmmc;
                        jdmx.xmsm = "";
                        jdmx.xmdw = mx.xmdw;
                        jdmx.ggxh = mx.ggxh;
                        jdmx.xmsl = mx.xmsl;
                        jdmx.hsbz = string.IsNullOrEmpty(mx.lslbs) ? "1" : "0";// 零税率标识为空 含税
                        jdmx.bhsdj = mx.xmdj;
                        jdmx.bhsje = jeToFPXX(mx.xmje);
                        jdmx.hsdj = mx.hsdj;
                        jdmx.hsje = mx.hsje;
                        jdmx.sl = slToFPXX(mx.sl);
                        jdmx.se = seToFPXX(mx.se);
                        jdmx.spbm = mx.spbm;
                        jdmx.zxbm = "";
                        jdmx.zzstsgl = mx.zzstsgl;
                        jdmx.lslbs = lslbsToFPXX(mx.lslbs, "Saas");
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
            }

            return ge_shi_hua(result);
        }

        private static FPXX swukeyToFPXX(FPCX FPCX, string jxxbs)
        {
            var result = new FPXX();
            if (FPCX.fpxx != null)
            {
                foreach (var item in FPCX.fpxx)
                {
                    var fp = new fpxx();
                    string fpzl = fpzlToFPXX("", item.fplx, "swukey");
                    switch (fpzl)
                    {
                        case "2":// 货运发票不处理
                            continue;
                        case "3":// 机动车
                            continue;
                        case "15":// 二手车发票
                            continue;
                    }

                    fp.fpdm = item.fpdm;
                    fp.fphm = item.fphm;
                    fp.jxxbs = jxxbs;
                    fp.kprq = rqToFPXX(item.kprq, "swukey");
                    fp.kplx = kplxToFPXX(!string.IsNullOrEmpty(item.zfrq), item.hjje);
                    fp.scbz = item.scbz;
                    fp.xfsh = item.xhdwsbh;
                    fp.xfmc = item.xhdwmc;
                    fp.xfdzdh = item.xhdwdzdh;
                    fp.gfmc = item.ghdwmc;
                    fp.fpzl = fpzlToFPXX("", item.fplx, "swukey");
                    fp.tspz = item.tspz;
                    fp.hsslbs = item.hsslbs;
                    fp.kce = "";
                    fp.skm = item.skm;
                    fp.jym = "";
                    fp.ewm = "";
                    fp.pdfurl = "";
                    fp.xfyhzh = item.xhdwyhzh;
                    fp.gfsh = item.ghdwsbh;
                    fp.gfdzdh = item.ghdwdzdh;
                    fp.gfyhzh = item.ghdwyhzh;
                    fp.zhsl = "";
                    fp.hjje = jeToFPXX(item.hjje);
                    fp.hjse = jeToFPXX(item.hjse);
                    fp.jshj = jeToFPXX(item.jshj);
                    fp.bz = item.bz;
                    fp.kpr = item.kpr;
                    fp.skr = item.skr;
                    fp.fhr = item.fhr;
                    fp.yfpdm = item.yfpdm;
                    fp.yfphm = item.yfphm;
                    fp.xxbbh = item.tzdbh;
                    fp.zfrq = rqToFPXX(item.zfrq, "swukey");
                    fp.zfr = item.zfr;
                    fp.ychje = jeToFPXX(item.ykfsje);
                    fp.qdbz = item.qdbz;
                    fp.bmbbbh = item.bmbbbh;
                    fp.fppy = "";
                    fp.kpfsh = "";
                    fp.fjh = item.sksbbh;
                    fp.jqbh = item.sksbbh;
                    fp.kpfmc = "";
                    fp.swjgdm = "";
                    fp.swjgmc = "";
                    fp.dkbz = "";
                    fp.kpxm = item.zyspmc;
                    fp.spsm = item.spsm;
                    fp.ssyf = item.ssyf;
                    fp.tqm = item.tqm;
                    fp.ptlx = item.ptlx;
                    fp.ptxh = item.ptxh;
                    fp.qmz = item.qmz;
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
                    if (item.fyxm != null)
                    {
                        foreach (var mx in item.fyxm)
                        {
                            if (mx.fphxz == "3")
                            {
                                continue;
                            }
                            if (mx.spmc.Contains("详见销货清单") || mx.spmc.Contains("原价合计") || mx.spmc.Contains("折扣额合计"))
                            {
                                continue;
                            }
                            var jdmx = new mxs();
                            jdmx.xh = ggxh_id.ToString();
                            jdmx.fphxz = mx.fphxz;
                            jdmx.xmmc = mx.spmc;
                            jdmx.xmsm = mx.spsm;
                            jdmx.xmdw = mx.dw;
                            jdmx.ggxh = mx.ggxh;
                            jdmx.xmsl = mx.spsl;
                            jdmx.hsbz = mx.hsbz;
                            jdmx.sl = slToFPXX(mx.sl);
                            jdmx.se = seToFPXX(mx.se);
                            jdmx.bhsdj = jdmx.hsbz == "0" ? mx.dj : "";
                            jdmx.bhsje = jdmx.hsbz == "0" ? jeToFPXX(mx.je) : (double.Parse(jeToFPXX(mx.je == "" ? "0" : mx.je)) - double.Parse(jdmx.se == "" ? "0" : jdmx.se)).ToString("#0.00");
                            jdmx.hsdj = jdmx.hsbz == "1" ? mx.dj : "";
                            jdmx.hsje = jdmx.hsbz == "1" ? jeToFPXX(mx.je) : (double.Parse(jeToFPXX(mx.je == "" ? "0" : mx.je)) + double.Parse(jdmx.se == "" ? "0" : jdmx.se)).ToString("#0.00");
                            jdmx.spbm = mx.spbm;
                            jdmx.zxbm = mx.zxbm;
                            jdmx.zzstsgl = mx.zzstsgl;
                            jdmx.lslbs = lslbsToFPXX(mx.slbs, "swukey");
                            jdmx.yhzcbs = mx.yhzcbs;
                            jdmx.fyxm = "";
                            jdmx.cph = "";
                            jdmx.lx = "";
                            jdmx.txrqq = "";
                            jdmx.txrqz = "";
                            fp.mxs.Add(ge_shi_hua(jdmx, fp.kplx));
                            ggxh_id++;
                        }
                    }
                    if (item.qdxm != null)
                    {
                        foreach (var mx in item.qdxm)
                        {
                            if (mx.fphxz == "3")
                            {
                                continue;
                            }
                            if (mx.spmc.Contains("详见销货清单") || mx.spmc.Contains("原价合计") || mx.spmc.Contains("折扣额合计"))
                            {
                                continue;
                            }
                            var jdmx = new mxs();
                            jdmx.xh = ggxh_id.ToString();
                            jdmx.fphxz = mx.fphxz;
                            jdmx.xmmc = mx.spmc;
                            jdmx.xmsm = mx.spsm;
                            jdmx.xmdw = mx.dw;
                            jdmx.ggxh = mx.ggxh;
                            jdmx.xmsl = mx.spsl;
                            jdmx.hsbz = mx.hsbz;
                            jdmx.sl = slToFPXX(mx.sl);
                            jdmx.se = seToFPXX(mx.se);
                            jdmx.bhsdj = jdmx.hsbz == "0" ? mx.dj : "";
                            jdmx.bhsje = jdmx.hsbz == "0" ? jeToFPXX(mx.je) : (double.Parse(jeToFPXX(mx.je == "" ? "0" : mx.je)) - double.Parse(jdmx.se == "" ? "0" : jdmx.se)).ToString("#0.00");
                            jdmx.hsdj = jdmx.hsbz == "1" ? mx.dj : "";
                            jdmx.hsje = jdmx.hsbz == "1" ? jeToFPXX(mx.je) : (double.Parse(jeToFPXX(mx.je == "" ? "0" : mx.je)) + double.Parse(jdmx.se == "" ? "0" : jdmx.se)).ToString("#0.00");
                            jdmx.spbm = mx.spbm;
                            jdmx.zxbm = mx.zxbm;
                            jdmx.zzstsgl = mx.zzstsgl;
                            jdmx.lslbs = lslbsToFPXX(mx.slbs, "swukey");
                            jdmx.yhzcbs = mx.yhzcbs;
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
                }
            }
            return ge_shi_hua(result);
        }


        #endregion

        #region 外部类型转换

        /// <summary>
        /// 内部数据转换为外部数据
        /// </summary>
        /// <param name="t"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string FPXXTochange(string t, string name)
        {
            FPXX FPXX = JsonConvert.DeserializeObject<FPXX>(t);
            switch (name)
            {
                case "ChinaTax":
                    List<fpxxcx> result_fpxxcx = FPXXTofpxxcx(FPXX);
                    return JsonConvert.SerializeObject(result_fpxxcx);
            }
            string other = "";
            FPXXTochange(FPXX, name, ref other);
            return other;
        }
        private static List<fpxxcx> FPXXTofpxxcx(FPXX FPXX)
        {
            List<fpxxcx> result = new List<fpxxcx>();
            if (FPXX.ESCFPC.fpxx.Count > 0)
            {

            }
            if (FPXX.HYFPC.fpxx.Count > 0)
            {
                foreach (var item in FPXX.HYFPC.fpxx)
                {
                    var fpxxcx = new fpxxcx();
                    var fpzt = fpxxcx.value.result.fpzt;
                    fpzt.fpdm = item.fpdm;
                    fpzt.fphm = item.fphm;
                    fpzt.kprq = item.kprq.Substring(0, 4) + "-" + item.kprq.Substring(4, 2) + "-" + item.kprq.Substring(6, 2) + " " + item.kprq.Substring(8, 2) + ":" + item.kprq.Substring(10, 2) + ":" + item.kprq.Substring(12, 2);
                    fpzt.fpzt = item.kplx == "0" || item.kplx == "1" ? "正常发票" : "作废发票";
                    fpzt.xfsbh = item.xfsh;
                    fpzt.xfmc = item.xfmc;
                    fpzt.gfmc = item.gfmc;
                    fpzt.xfdzdh = item.xfdzdh;
                    switch (item.fpzl)
                    {
                        case "1":
                            fpzt.fpzlmc = "增值税专用发票";
                            break;
                        case "2":
                            fpzt.fpzlmc = "增值税货运专票";
                            break;
                        case "3":
                            fpzt.fpzlmc = "机动车销售统一发票";
                            break;
                        case "4":
                            fpzt.fpzlmc = "增值税普通发票";
                            break;
                        case "8":
                            fpzt.fpzlmc = "增值税电子专用发票";
                            break;
                        case "10":
                            fpzt.fpzlmc = "增值税电子普通发票";
                            break;
                        case "11":
                            fpzt.fpzlmc = "增值税普通发票（卷票）";
                            break;
                        case "14":
                            fpzt.fpzlmc = "增值税电子普通发票（通行费）";
                            break;
                        case "15":
                            fpzt.fpzlmc = "二手车销售统一发票";
                            break;
                        default:
                            fpzt.fpzlmc = "";
                            break;
                    }
                    fpzt.skm = item.skm;
                    fpzt.jym = item.jym;
                    fpzt.xfyhzh = item.xfyhzh;
                    fpzt.gfsbh = item.gfsh;
                    fpzt.gfdzdh = item.gfdzdh;
                    fpzt.gfyhzh = item.gfyhzh;
                    fpzt.je = item.hjje;
                    fpzt.se = item.hjse;
                    fpzt.bz = item.bz;
                    fpzt.kpr = item.kpr;
                    fpzt.sbbh = item.jqbh;
                    fpzt.swjgdm = item.swjgdm;
                    fpzt.swjgmc = item.swjgmc;
                    var id = 1;
                    if (item.mxs != null)
                    {
                        foreach (var jdmx in item.mxs)
                        {
                            var mx = jdmx;
                            var mx_Result = new hwmx();
                            mx_Result.hwmc = mx.xmmc;
                            mx_Result.dw = mx.xmdw;
                            mx_Result.ggxh = mx.ggxh;
                            mx_Result.sl = mx.xmsl;
                            mx_Result.se = mx.se;
                            mx_Result.dj = mx.hsbz == "0" ? mx.bhsdj : mx.hsdj;
                            mx_Result.je = mx.bhsje;
                            mx_Result.slv = mx.sl;
                            fpxxcx.value.result.hwmx.Add(mx_Result);
                            id = id + 1;
                        }
                    }
                    result.Add(fpxxcx);
                }
            }
            if (FPXX.JDCFPC.fpxx.Count > 0)
            {

            }
            if (FPXX.FPC.fpxx.Count > 0)
            {
                foreach (var item in FPXX.FPC.fpxx)
                {
                    var fpxxcx = new fpxxcx();
                    var fpzt = fpxxcx.value.result.fpzt;
                    fpzt.fpdm = item.fpdm;
                    fpzt.fphm = item.fphm;
                    fpzt.kprq = item.kprq.Substring(0, 4) + "-" + item.kprq.Substring(4, 2) + "-" + item.kprq.Substring(6, 2) + " " + item.kprq.Substring(8, 2) + ":" + item.kprq.Substring(10, 2) + ":" + item.kprq.Substring(12, 2);
                    switch (item.kplx)
                    {
                        case "0":
                            fpzt.fpzt = "正常发票";
                            break;
                        case "1":
                            fpzt.fpzt = "红字发票";
                            break;
                        case "2":
                            fpzt.fpzt = "空白作废";
                            break;
                        case "3":
                            fpzt.fpzt = "蓝票作废";
                            break;
                        case "4":
                            fpzt.fpzt = "红票作废";
                            break;
                        default:
                            fpzt.fpzt = "";
                            break;
                    }
                    fpzt.xfsbh = item.xfsh;
                    fpzt.xfmc = item.xfmc;
                    fpzt.gfmc = item.gfmc;
                    fpzt.xfdzdh = item.xfdzdh;
                    switch (item.fpzl)
                    {
                        case "1":
                            fpzt.fpzlmc = "增值税专用发票";
                            break;
                        case "2":
                            fpzt.fpzlmc = "增值税货运专票";
                            break;
                        case "3":
                            fpzt.fpzlmc = "机动车销售统一发票";
                            break;
                        case "4":
                            fpzt.fpzlmc = "增值税普通发票";
                            break;
                        case "8":
                            fpzt.fpzlmc = "增值税电子专用发票";
                            break;
                        case "10":
                            fpzt.fpzlmc = "增值税电子普通发票";
                            break;
                        case "11":
                            fpzt.fpzlmc = "增值税普通发票（卷票）";
                            break;
                        case "14":
                            fpzt.fpzlmc = "增值税电子普通发票（通行费）";
                            break;
                        case "15":
                            fpzt.fpzlmc = "二手车销售统一发票";
                            break;
                        default:
                            fpzt.fpzlmc = "";
                            break;
                    }
                    fpzt.skm = item.skm;
                    fpzt.jym = item.jym;
                    fpzt.xfyhzh = item.xfyhzh;
                    fpzt.gfsbh = item.gfsh;
                    fpzt.gfdzdh = item.gfdzdh;
                    fpzt.gfyhzh = item.gfyhzh;
                    fpzt.je = item.hjje;
                    fpzt.se = item.hjse;
                    fpzt.bz = item.bz;
                    fpzt.kpr = item.kpr;
                    fpzt.sbbh = item.jqbh;
                    fpzt.swjgdm = item.swjgdm;
                    fpzt.swjgmc = item.swjgmc;
                    var id = 1;
                    if (item.mxs != null)
                    {
                        foreach (var jdmx in item.mxs)
                        {
                            var mx = jdmx;
                            var mx_Result = new hwmx();
                            mx_Result.hwmc = mx.xmmc;
                            mx_Result.dw = mx.xmdw;
                            mx_Result.ggxh = mx.ggxh;
                            mx_Result.sl = mx.xmsl;
                            mx_Result.se = mx.se;
                            mx_Result.dj = mx.hsbz == "0" ? mx.bhsdj : mx.hsdj;
                            mx_Result.je = mx.bhsje;
                            mx_Result.slv = mx.sl;
                            fpxxcx.value.result.hwmx.Add(mx_Result);
                            id = id + 1;
                        }
                    }
                    result.Add(fpxxcx);
                }
            }
            return result;
        }

        #endregion

        #region 各种标识转换

        public static string lslbsToFPXX(string codename, string name)
        {
            switch (name)
            {
                case "YSPGJ":
                    if (codename.Contains("非零税率")) return "";
                    if (codename.Contains("出口退税")) return "0";
                    if (codename.Contains("免税")) return "1";
                    if (codename.Contains("不征收")) return "2";
                    if (codename.Contains("普通零税率")) return "3";
                    return codename;
                case "ChinaTax":
                    if (codename.Contains("非")) return "";
                    if (codename.Contains("出口")) return "0";
                    if (codename.Contains("免")) return "1";
                    if (codename.Contains("不")) return "2";
                    if (codename.Contains("普")) return "3";
                    return "";
                default:// 全类型匹配
                    if (codename.Contains("非")) return "";
                    if (codename.Contains("出口")) return "0";
                    if (codename.Contains("免")) return "1";
                    if (codename.Contains("不")) return "2";
                    if (codename.Contains("普")) return "3";
                    return codename;
            }
        }



        /// <summary>
        /// 转换价税合计
        /// </summary>
        /// <param name="dj"></param>
        public static string jshjToFPXX(string dj, string se, string func = "")
        {
            try
            {
                if (string.IsNullOrEmpty(dj)) dj = "0";
                if (string.IsNullOrEmpty(se)) se = "0";
                if (func == "jehs") return (double.Parse(dj) - double.Parse(se)).ToString("#0.00");
                else return (double.Parse(dj) + double.Parse(se)).ToString("#0.00");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 转换发票标志
        /// </summary>
        /// <param name="iszf"></param>
        /// <param name="hjje"></param>
        /// <returns></returns>
        public static string kplxToFPXX(bool iszf, string hjje)
        {
            double result = 0;
            if (string.IsNullOrEmpty(hjje)) hjje = "0";
            if (double.TryParse(hjje, out result))
            {
                if (iszf)
                {
                    if (result == 0) return "2";
                    if (result > 0) return "3";
                    else return "4";
                }
                else
                {
                    if (result >= 0) return "0";
                    else return "1";
                }
            }
            else return "";
        }

        public static string fplxToFPXX(string code, string name)
        {
            switch (name)
            {
                case "ChinaTax":
                case "YSPGJ":
                    return "";
                case "Saas":
                    switch (code)
                    {
                        case "1":
                            return "0";
                        case "2":
                            return "1";
                    }
                    return "";
            }
            return "";
        }



        /// <summary>
        /// 转换税率
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string slToFPXX(string code)
        {
            double result = 0;
            if (!string.IsNullOrEmpty(code))
            {
                code = code.Trim();
                if (code.Contains('%'))
                {
                    code = code.Replace("%", "");
                    if (double.TryParse(code, out result))
                    {
                        code = (result * 0.01).ToString("#0.0000");
                    }
                }

                if (double.TryParse(code, out result))
                {
                    if (result < 0.01 && result > 0) return result.ToString("#0.000");
                    else return result.ToString("#0.00");
                }
                else
                {
                    return "0.00";
                }
            }
            else return code;

        }



        /// <summary>
        /// 转换发票行性质
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string fphxzToFPXX(string code, string name)
        {
            switch (name)
            {
                case "ChinaTax":
                    return "";
                case "YSPGJ":
                    switch (code)
                    {
                        case "0":
                            return "0";
                        case "1":
                            return "3";
                        case "3":
                            return "2";
                        case "4":
                            return "1";
                        case "5":
                            return "3";
                        case "6":
                            return "3";
                    }
                    return "";
                case "Saas":
                    switch (code)
                    {
                        case "0":
                            return "0";
                        case "1":
                            return "1";
                        case "2":
                            return "2";
                        case "6":
                            return "1";
                    }
                    return "";
            }
            return "";
        }

        /// <summary>
        /// 转换日期格式
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string rqToFPXX(string date, string name)
        {
            if (string.IsNullOrEmpty(date)) return "";
            if (date.Length == 14)
            {
                return date;
            }
            DateTime time;
            switch (name)
            {
                case "JX":
                case "ChinaTax":
                case "YSPGJ":
                case "Saas":
                case "swszzh":
                    DateTime.TryParse(date, out time);
                    break;
                case "FPCY":
                case "swukey":
                    DateTime.TryParse(date.Substring(0, 4) + "-" + date.Substring(4, 2) + "-" + date.Substring(6, 2), out time);
                    break;
                case "JXgxsj": // 更新时间
                    DateTime.TryParse(date, out time);
                    return time.ToString("yyyy-MM-dd HH:mm:ss");
                default:
                    return "";
            }
            return time.ToString("yyyyMMddHHmmss");

        }

        /// <summary>
        /// 转换发票种类
        /// </summary>
        /// <param name="code"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string fpzlToFPXX(string code, string codename, string name)
        {
            switch (name)
            {
                case "ChinaTax":// 税局转换发票类型
                    if (string.IsNullOrEmpty(code))
                    {
                        if (codename.Contains("机动车")) return "3";
                        if (codename.Contains("二手车")) return "15";
                        if (codename.Contains("通行费")) return "14";
                        if (codename.Contains("货运")) return "2";
                        if (codename.Contains("通用机打")) return "11";
                        if (codename.Contains("电") && codename.Contains("专")) return "8";
                        if (codename.Contains("电") && codename.Contains("普")) return "10";
                        if (codename.Contains("专")) return "1";
                        if (codename.Contains("普")) return "4";
                    }
                    else
                    {
                        switch (code)
                        {
                            case "13":// 电子发票（增值税专用）
                                return "8";
                            case "1130":// 增值税专用发票
                                return "1";
                            case "04":// 增值税发票
                                return "4";
                            case "11":// 增值税电子普通发票
                                return "10";
                        }
                    }
                    return "";
                case "YSPGJ":// 预示平台
                case "Saas":
                    if (string.IsNullOrEmpty(code))
                    {
                        if (codename.Contains("专票")) return "1";
                        if (codename.Contains("普票")) return "4";
                        if (codename.Contains("卷")) return "11";
                        if (codename.Contains("电子票")) return "10";
                        if (codename.Contains("机动车销售统一发票")) return "3";
                    }
                    else
                    {
                        switch (code)
                        {
                            case "0":// 增值税专用发票
                                return "1";
                            case "2":// 增值税普通发票
                                return "4";
                            case "41":// 通用机打发票
                                return "11";
                            case "51":// 电子发票(普通发票)
                                return "10";
                            case "12":// 机动车销售统一发票
                                return "3";
                            case "52":
                                return "8";
                        }
                    }
                    return "";
                case "JX":
                    switch (code)
                    {
                        case "01": return "1";
                        case "02": return "2";
                        case "03": return "3";
                        case "04": return "4";
                        case "10": return "10";
                        case "11": return "11";
                        case "14": return "14";
                        case "15": return "15";
                        case "08": return "8";
                    }
                    if (code.Contains("机动车")) return "3";
                    if (code.Contains("二手车")) return "15";
                    if (code.Contains("通行费")) return "14";
                    if (code.Contains("货运")) return "2";
                    if (code.Contains("通用机打")) return "11";
                    if (code.Contains("电") && code.Contains("专")) return "8";
                    if (code.Contains("电") && code.Contains("普")) return "10";
                    if (code.Contains("专")) return "1";
                    if (code.Contains("普")) return "4";
                    return "";
                case "FPCY":
                    if (string.IsNullOrEmpty(code)) return "";
                    switch (code)
                    {
                        case "01":
                            return "1";
                        case "02":
                            return "2";
                        case "03":
                            return "3";
                        case "04":
                            return "4";
                        case "10":
                            return "10";
                        case "11":
                            return "11";
                        case "14":
                            return "14";
                        case "15":
                            return "15";
                        case "08":
                            return "8";
                    }
                    return "";
                case "swukey":
                case "nono":
                    if (string.IsNullOrEmpty(code))
                    {
                        if (codename.Contains("机动车")) return "3";
                        if (codename.Contains("二手车")) return "15";
                        if (codename.Contains("通行费")) return "14";
                        if (codename.Contains("货运")) return "2";
                        if (codename.Contains("卷")) return "11";
                        if (codename.Contains("电") && codename.Contains("专")) return "8";
                        if (codename.Contains("电") && codename.Contains("普")) return "10";
                        if (codename.Contains("专")) return "1";
                        if (codename.Contains("普")) return "4";
                    }
                    else
                    {
                        switch (code)
                        {
                            case "01":
                                return "1";
                            case "08":
                                return "8";
                            case "03":
                                return "3";
                            case "04":
                                return "4";
                            case "10":
                                return "10";
                            case "11":
                                return "11";
                            case "14":
                                return "14";
                            case "15":
                                return "15";
                        }
                    }
                    return "";
            }
            return "";
        }

        /// <summary>
        /// 发票种类换回请求用的类型代码（fpzlToFPXX 的 JX 反向）
        /// </summary>
        public static string FPXXTofpzl(string fpzl, string name)
        {
            switch (name)
            {
                case "swszzh":
                    switch (fpzl)
                    {
                        case "1": return "01";
                        case "2": return "02";
                        case "3": return "03";
                        case "4": return "04";
                        case "8": return "08";
                        case "10": return "10";
                        case "11": return "11";
                        case "14": return "14";
                        case "15": return "15";
                    }
                    return "";
            }
            return "";
        }

        /// <summary>
        /// 转换管理状态：正常 0，非正常 1
        /// </summary>
        public static string glztToFPXX(string code, string name)
        {
            switch (name)
            {
                case "swszzh":
                    if (code == "正常" || code == "0") return "0";
                    if (code == "非正常" || code == "1") return "1";
                    return "";
            }
            return "";
        }

        /// <summary>
        /// 转换发票状态
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string fpztToFPXX(string code, string name)
        {
            switch (name)
            {
                case "ChinaTax":
                case "YSPGJ":
                case "Saas":
                case "swszzh":
                    if (code.Contains("正")) return "0";
                    if (code.Contains("废")) return "2";
                    if (code.Contains("红")) return "3";
                    if (code.Contains("失")) return "1";
                    if (code.Contains("认") && code.Contains("异")) return "5";
                    if (code.Contains("异")) return "4";
                    break;
                default:
                    return "";
            }
            return "";
        }

        /// <summary>
        /// 转换税额
        /// </summary>
        /// <param name="se"></param>
        /// <returns></returns>
        public static string seToFPXX(string se)
        {
            if (string.IsNullOrEmpty(se)) return "0.00";
            double result = 0;
            if (double.TryParse(se, out result))
            {
                return result.ToString("#0.00");
            }
            return "0.00";
        }

        /// <summary>
        /// 转换金额
        /// </summary>
        /// <param name="je"></param>
        /// <returns></returns>
        public static string jeToFPXX(string je)
        {
            if (string.IsNullOrEmpty(je)) return "";
            double result = 0;
            if (double.TryParse(je, out result))
            {
                return result.ToString("#0.00");
            }
            return "";
        }

        public static double jeToDouble(string je)
        {
            if (string.IsNullOrEmpty(je)) return 0;
            double result = 0;
            if (double.TryParse(je, out result))
            {
                return result;
            }
            return 0;
        }

        public static hyfp SetFreightTaxRate(hyfp f)
        {
            if (f.mxs.Count > 0) f.zhsl = f.mxs[0].sl;
            return f;
        }

        public static string qylxToFPXX(string code, string codename, string name)
        {
            switch (name)
            {
                case "ChinaTax":
                case "swukey":
                    if (string.IsNullOrEmpty(code))
                    {
                        if (codename.Contains("一般")) return "0";
                        if (codename.Contains("转登记")) return "2";
                        if (codename.Contains("小规模")) return "1";
                        if (codename.Contains("代开")) return "3";
                    }
                    else
                    {
                        return "";
                    }
                    return "";
                case "YSPGJ":
                    if (string.IsNullOrEmpty(code)) return "";
                    switch (code)
                    {
                        case "2":
                            return "1";
                    }
                    return "";
                case "Saas":
                    if (string.IsNullOrEmpty(code)) return "";
                    switch (code)
                    {
                        case "0":
                            return "0";
                        case "1":
                            return "1";
                        case "2":
                            return "2";
                        case "3":
                            return "3";
                    }
                    return "";
            }
            return "";
        }




        public static string Dictlslbs(string code)
        {
            switch (code)
            {
                case (""): return "非零税率";
                case ("0"): return "出口退税";
                case ("1"): return "免税";
                case ("2"): return "不征收";
                case ("3"): return "普通零税率";
            }
            return "";
        }

        public static string DictFpzl(string code, string name)
        {
            switch (name)
            {
                case "FPXX":
                    switch (code)
                    {
                        case "1": return "增值税专用发票";
                        case "2": return "增值税货运专用发票";
                        case "3": return "增值税机动车发用发票";
                        case "4": return "增值税普通发票";
                        case "8": return "增值税电子专用发票";
                        case "10": return "增值税电子普通发票";
                        case "11": return "卷票";
                        case "14": return "通行费发票";
                        case "15": return "二手车发票";
                    }
                    return "";
            }
            return "";
        }

        public static string Getfpzl(string fapdm)
        {
            var arr = new string[] { "144031539110", "131001570151", "133011501118", "111001571071" };
            if (arr.Contains(fapdm))
            {
                return "10";
            }
            else
            {
                if (fapdm.Length == 12)
                {
                    if ((fapdm.Substring(0, 1) == "0") && (fapdm.Substring(10, 2) == "11"))
                    {
                        return "10";//电子发票（普通发票）
                    }
                    if ((fapdm.Substring(0, 1) == "0") && (fapdm.Substring(10, 2) == "12"))
                    {
                        return "2";//货运发票
                    }
                    if ((fapdm.Substring(0, 1) == "0") && ((fapdm.Substring(10, 2) == "04") || (fapdm.Substring(10, 2) == "05")))//04普票，05专票
                    {
                        return "4";//增值税普通发票
                    }
                    if ((fapdm.Substring(0, 1) == "0") && ((fapdm.Substring(10, 2) == "06") || (fapdm.Substring(10, 2) == "07")))
                    {
                        return "11";//通用机打发票
                    }
                    if ((fapdm.Substring(0, 1) == "0") && fapdm.Substring(10, 2) == "17")
                    {
                        return "15";//二手车销售
                    }
                    //特殊处理
                    if ((fapdm.Substring(0, 1) != "0") && fapdm.Substring(7, 1) == "2")
                    {
                        return "3";//机动车发票
                    }
                }

                if (fapdm.Length == 10)
                {
                    string isZFP = fapdm.Substring(7, 1);
                    if (isZFP == "1" || isZFP == "5")
                    {
                        return "1";
                    }
                    if (isZFP == "6" || isZFP == "3")
                    {
                        return "4";
                    }
                    if (isZFP == "7" || isZFP == "2")
                    {
                        return "2";
                    }
                }
                return "";
            }
        }

        #endregion






        public static fpxx SetInvoiceTaxRate(fpxx f)
        {
            if (f.mxs.Count > 0) f.zhsl = f.mxs[0].sl;
            if (f.kplx == "1" || f.kplx == "4")// 红字处理
            {
                f.hjse = sethp(f.hjse);
                f.hjje = sethp(f.hjje);
                f.jshj = sethp(f.jshj);
            }
            return f;
        }

        private static string sethp(string je)
        {
            try
            {
                if (!string.IsNullOrEmpty(je) && double.Parse(je) > 0) je = "-" + je;
            }
            catch { }
            return je;
        }

        public static mxs ge_shi_hua(mxs m, string kplx)
        {
            m.bhsje = detialje("bhsje", m.bhsje, m.hsje, m.se);
            m.hsje = detialje("hsje", m.bhsje, m.hsje, m.se);
            m.se = detialje("se", m.bhsje, m.hsje, m.se);
            if (kplx == "1" || kplx == "4")// 红字处理
            {
                m.bhsje = sethp(m.bhsje);
                m.hsje = sethp(m.hsje);
                m.se = sethp(m.se);
                m.xmsl = sethp(m.xmsl);
            }
            return m;
        }

        private static FPXX ge_shi_hua(FPXX fp)
        {
            foreach (var item in fp.FPC.fpxx)
            {
                if (string.IsNullOrEmpty(item.kpxm) && item.mxs.Count > 0) item.kpxm = item.mxs[0].xmmc;
            }
            foreach (var item in fp.HYFPC.fpxx)
            {
                if (string.IsNullOrEmpty(item.kpxm) && item.mxs.Count > 0) item.kpxm = item.mxs[0].xmmc;
            }
            return fp;
        }

        public static string detialje(string name, string bhsje, string hsje, string se)
        {
            double je, hsj, seje;
            double bh = 0;
            switch (name)
            {
                case "bhsje":
                    if (string.IsNullOrEmpty(bhsje) && double.TryParse(hsje, out hsj) && double.TryParse(se, out seje)) bh = hsj - seje;
                    else return bhsje;
                    break;
                case "hsje":
                    if (string.IsNullOrEmpty(hsje) && double.TryParse(bhsje, out je) && double.TryParse(se, out seje)) bh = je + seje;
                    else return hsje;
                    break;
                case "se":
                    if (string.IsNullOrEmpty(se) && double.TryParse(hsje, out hsj) && double.TryParse(bhsje, out je)) bh = (hsj - je);
                    else return se;
                    break;
            }
            return bh.ToString("#0.00");
        }
    }
}
