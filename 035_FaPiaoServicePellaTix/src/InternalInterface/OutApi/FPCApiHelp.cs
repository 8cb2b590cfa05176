using FaPiaoService.PellaTix.ExternalUse;
using FaPiaoService.PellaTix.ExternalUse.InnerModel;
using FaPiaoService.PellaTix.ExternalUse.InnerModel.Change;
using System.Collections.Generic;
using System.Linq;

namespace FaPiaoService.PellaTix.InternalInterface.OutApi
{
    class FPCApiHelp
    {
        public static List<SalesInvoiceSummary> SummarizeSalesInvoices(FPXX src, string qysh_src, List<string> ssyfs, SBXX sbxx)
        {
            src = FPXXChange.find(src, "2");

            List<SalesInvoiceSummary> ret = new List<SalesInvoiceSummary>();

            List<SalesInvoiceSummary> fpxx = new List<SalesInvoiceSummary>();
            SalesInvoiceSummary model;
            //增值税发票对象(含普票专票)装载
            foreach (var f in src.FPC.fpxx)
            {
                model = new SalesInvoiceSummary();
                model.qysh = f.xfsh;
                model.ssyf = !(string.IsNullOrEmpty(f.kprq) || f.kprq.Length != 14) ? f.kprq.Substring(0, 4) + "-" + f.kprq.Substring(4, 2) : "";
                model.fpzl = f.fpzl;
                model.je = f.hjje;
                model.se = f.hjse;
                model.jshj = f.jshj;
                model.zcfs = f.kplx;

                fpxx.Add(model);
            }
            //机动车发票对象装载
            foreach (jdcfp f in src.JDCFPC.fpxx)
            {
                model = new SalesInvoiceSummary();
                model.qysh = f.xhdwsbh;
                model.ssyf = !(string.IsNullOrEmpty(f.kprq) || f.kprq.Length != 14) ? f.kprq.Substring(0, 4) + "-" + f.kprq.Substring(4, 2) : "";
                model.fpzl = f.fpzl;
                model.je = f.bhsj;
                model.se = f.zzsse;
                model.jshj = f.jshj;
                model.zcfs = f.kplx;

                fpxx.Add(model);
            }
            //二手车发票对象装载
            foreach (escfp f in src.ESCFPC.fpxx)
            {
                model = new SalesInvoiceSummary();
                model.qysh = f.xfdm;
                model.ssyf = !(string.IsNullOrEmpty(f.kprq) || f.kprq.Length != 14) ? f.kprq.Substring(0, 4) + "-" + f.kprq.Substring(4, 2) : "";
                model.fpzl = f.fpzl;
                model.je = f.cjhj;
                model.se = "0";
                model.jshj = f.cjhj;
                model.zcfs = f.kplx;

                fpxx.Add(model);
            }
            //海关专用付款单对象装载
            foreach (hyfp f in src.HYFPC.fpxx)
            {
                model = new SalesInvoiceSummary();
                model.qysh = f.xfsh;
                model.ssyf = !(string.IsNullOrEmpty(f.kprq) || f.kprq.Length != 14) ? f.kprq.Substring(0, 4) + "-" + f.kprq.Substring(4, 2) : "";
                model.fpzl = f.fpzl;
                model.je = f.hjje;
                model.se = f.hjse;
                model.jshj = f.jshj;
                model.zcfs = f.kplx;

                fpxx.Add(model);
            }

            if (sbxx.pzsqxx.Count > 0)
            {
                foreach (string o in ssyfs)
                {
                    foreach (FaPiaoService.PellaTix.ExternalUse.InnerModel.pzsqxx pz in sbxx.pzsqxx)
                    {
                        List<SalesInvoiceSummary> fpxx_temp = fpxx.Where(t => t.fpzl == pz.fpzl_dm && t.ssyf == o).ToList();

                        // 正常份数
                        List<SalesInvoiceSummary> zhc_sl = fpxx_temp.Where(t => (t.qysh == qysh_src && t.zcfs == "0") || t.zcfs == "1").ToList();

                        model = new SalesInvoiceSummary();
                        model.qysh = qysh_src;
                        model.ssyf = o;
                        model.fpzl = pz.fpzl_dm;
                        model.zcfs = zhc_sl.Count().ToString();
                        model.zffs = fpxx_temp.Where(t => t.zcfs == "2" || t.zcfs == "3" || t.zcfs == "4").ToList().Count().ToString();
                        model.je = zhc_sl.Sum(t => FPXXChange.jeToDouble(t.je)).ToString("#0.00");
                        model.se = zhc_sl.Sum(t => FPXXChange.jeToDouble(t.se)).ToString("#0.00");
                        model.jshj = zhc_sl.Sum(t => FPXXChange.jeToDouble(t.jshj)).ToString("#0.00");
                        ret.Add(model);
                    }
                }
            }
            else
            {
                foreach (string o in ssyfs)
                {
                    var fps = from f in fpxx
                              where (f.qysh == qysh_src && f.ssyf == o)
                              group f by f.fpzl;

                    foreach (IGrouping<string, SalesInvoiceSummary> fp in fps)
                    {
                        // 正常份数
                        List<SalesInvoiceSummary> zhc_sl = fp.Where(t => t.zcfs == "0" || t.zcfs == "1").ToList();

                        model = new SalesInvoiceSummary();
                        model.qysh = qysh_src;
                        model.ssyf = o;
                        model.fpzl = fp.Key;
                        model.zcfs = zhc_sl.Count().ToString();
                        model.zffs = fp.Where(t => t.zcfs == "2" || t.zcfs == "3" || t.zcfs == "4").ToList().Count().ToString();
                        model.je = zhc_sl.Sum(t => FPXXChange.jeToDouble(t.je)).ToString("#0.00");
                        model.se = zhc_sl.Sum(t => FPXXChange.jeToDouble(t.se)).ToString("#0.00");
                        model.jshj = zhc_sl.Sum(t => FPXXChange.jeToDouble(t.jshj)).ToString("#0.00");
                        ret.Add(model);
                    }
                }
            }

            if (ret.Count == 0)
            {
                foreach (string o in ssyfs)
                {
                    model = new SalesInvoiceSummary();
                    model.qysh = qysh_src;
                    model.ssyf = o;
                    model.fpzl = "";
                    model.zcfs = "0";
                    model.zffs = "0";
                    model.je = "0.00";
                    model.se = "0.00";
                    model.jshj = "0.00";
                    ret.Add(model);
                }

            }

            return ret;
        }

        public static List<PurchaseInvoiceSummary> SummarizePurchaseInvoices(FPXX src, string qysh_src, List<string> ssyfs, string ssq)
        {
            src = FPXXChange.find(src, "1");
            List<PurchaseInvoiceSummary> ret = new List<PurchaseInvoiceSummary>();

            List<PurchaseInvoiceSummary> fpxx = new List<PurchaseInvoiceSummary>();

            PurchaseInvoiceSummary model;

            //增值税发票对象(含普票专票)装载
            foreach (var f in src.FPC.fpxx)
            {
                model = new PurchaseInvoiceSummary();
                model.qysh = f.gfsh;
                model.ssyf = !(string.IsNullOrEmpty(f.ssyf) || f.ssyf.Length != 6) ? f.ssyf.Substring(0, 4) + "-" + f.ssyf.Substring(4, 2) : "";
                model.rzlx = string.IsNullOrEmpty(f.rzlx) ? "" : f.rzlx;
                model.gxzt = !string.IsNullOrEmpty(model.rzlx) ? "1" : (string.IsNullOrEmpty(f.gxzt) ? "0" : f.gxzt);
                model.rzzt = model.gxzt == "0" ? "0" : (string.IsNullOrEmpty(f.rzzt) ? "0" : f.rzzt);
                model.je = f.hjje;
                model.se = f.hjse;
                model.yxse = f.yxse;
                model.jshj = f.jshj;

                fpxx.Add(model);
            }
            //机动车
            foreach (jdcfp f in src.JDCFPC.fpxx)
            {
                model = new PurchaseInvoiceSummary();
                model.qysh = f.gfsh;
                model.ssyf = !(string.IsNullOrEmpty(f.ssyf) || f.ssyf.Length != 6) ? f.ssyf.Substring(0, 4) + "-" + f.ssyf.Substring(4, 2) : "";
                model.rzlx = string.IsNullOrEmpty(f.rzlx) ? "" : f.rzlx;
                model.gxzt = !string.IsNullOrEmpty(model.rzlx) ? "1" : (string.IsNullOrEmpty(f.gxzt) ? "0" : f.gxzt);
                model.rzzt = model.gxzt == "0" ? "0" : (string.IsNullOrEmpty(f.rzzt) ? "0" : f.rzzt);
                model.je = f.bhsj;
                model.se = f.zzsse;
                model.yxse = f.yxse;
                model.jshj = f.jshj;

                fpxx.Add(model);
            }

            //二手车发票对象装载
            foreach (escfp f in src.ESCFPC.fpxx)
            {
                model = new PurchaseInvoiceSummary();
                model.qysh = f.gfdm;
                model.ssyf = !(string.IsNullOrEmpty(f.ssyf) || f.ssyf.Length != 6) ? f.ssyf.Substring(0, 4) + "-" + f.ssyf.Substring(4, 2) : "";
                model.rzlx = string.IsNullOrEmpty(f.rzlx) ? "" : f.rzlx;
                model.gxzt = !string.IsNullOrEmpty(model.rzlx) ? "1" : (string.IsNullOrEmpty(f.gxzt) ? "0" : f.gxzt);
                model.rzzt = model.gxzt == "0" ? "0" : (string.IsNullOrEmpty(f.rzzt) ? "0" : f.rzzt);
                model.je = f.cjhj;
                model.se = "0";
                model.yxse = f.yxse;
                model.jshj = f.cjhj;

                fpxx.Add(model);
            }

            //海关专用付款单对象装载
            foreach (hyfp f in src.HYFPC.fpxx)
            {
                model = new PurchaseInvoiceSummary();
                model.qysh = f.gfsh;
                model.ssyf = !(string.IsNullOrEmpty(f.ssyf) || f.ssyf.Length != 6) ? f.ssyf.Substring(0, 4) + "-" + f.ssyf.Substring(4, 2) : "";
                model.rzlx = string.IsNullOrEmpty(f.rzlx) ? "" : f.rzlx;
                model.gxzt = !string.IsNullOrEmpty(model.rzlx) ? "1" : (string.IsNullOrEmpty(f.gxzt) ? "0" : f.gxzt);
                model.rzzt = model.gxzt == "0" ? "0" : (string.IsNullOrEmpty(f.rzzt) ? "0" : f.rzzt);
                model.je = f.hjje;
                model.se = f.hjse;
                model.yxse = f.yxse;
                model.jshj = f.jshj;

                fpxx.Add(model);
            }

            //匹配所属期 去归属期名称
            if (!string.IsNullOrEmpty(ssq))
            {
                for (int i = 0; i < ssyfs.Count; i++)
                {
                    if (ssyfs[i].Replace("-", "") == ssq) ssyfs[i] = "";
                }
            }
            //所属期数量为0时，返回一个数量为1的
            if (ssyfs.Count == 0) ssyfs.Add("");
            var rzlxs = new List<string> {"1", "2", "3" };

            var gxzts = new List<string>() { "0", "1" };
            var rzzts = new List<string>() { "0", "1" };
            foreach (string s in ssyfs)
            {
                List<PurchaseInvoiceSummary> temp1 = new List<PurchaseInvoiceSummary>();
                foreach (string gxzt in gxzts)
                {
                    if (gxzt == "1")
                    {
                        foreach (var rzlx in rzlxs)
                        {
                            foreach (var rzzt in rzzts)
                            {
                                temp1 = fpxx.Where(t => t.qysh == qysh_src && t.ssyf == s && t.gxzt == gxzt && t.rzzt == rzzt && t.rzlx == rzlx).ToList();

                                model = new PurchaseInvoiceSummary();
                                model.qysh = qysh_src;
                                model.ssyf = s;
                                model.gxzt = gxzt;
                                model.rzlx = rzlx;
                                model.rzzt = rzzt;
                                model.fs = temp1.Count().ToString();
                                model.je = temp1.Sum(t => FPXXChange.jeToDouble(t.je)).ToString("#0.00");
                                model.se = temp1.Sum(t => FPXXChange.jeToDouble(t.se)).ToString("#0.00");
                                model.yxse = temp1.Sum(t => FPXXChange.jeToDouble(t.yxse)).ToString("#0.00");
                                model.jshj = temp1.Sum(t => FPXXChange.jeToDouble(t.jshj)).ToString("#0.00");
                                ret.Add(model);
                            }
                        }
                    }
                    else
                    {
                        temp1 = fpxx.Where(t => t.qysh == qysh_src && t.ssyf == s && t.gxzt == gxzt).ToList();

                        model = new PurchaseInvoiceSummary();
                        model.qysh = qysh_src;
                        model.ssyf = s;
                        model.gxzt = gxzt;
                        model.rzlx = "";
                        model.rzzt = "0";
                        model.fs = temp1.Count().ToString();
                        model.je = temp1.Sum(t => FPXXChange.jeToDouble(t.je)).ToString("#0.00");
                        model.se = temp1.Sum(t => FPXXChange.jeToDouble(t.se)).ToString("#0.00");
                        model.yxse = temp1.Sum(t => FPXXChange.jeToDouble(t.yxse)).ToString("#0.00");
                        model.jshj = temp1.Sum(t => FPXXChange.jeToDouble(t.jshj)).ToString("#0.00");
                        ret.Add(model);
                    }

                }
            }

            return ret;
        }
    }
}
