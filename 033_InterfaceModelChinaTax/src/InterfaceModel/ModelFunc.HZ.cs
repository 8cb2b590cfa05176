/*
 * The monthly summaries that the FPC upload (SelteNia FPCService.addFphz) sends: the sales rows per
 * tax number, month and invoice kind (HZxx), and the purchase rows per month, selection state,
 * certification kind and state (HZjx). Moved here from 035 OutApi FPCApiHelp.2.cs
 * (BuildXxSummary/BuildJxSummary), where both 009 and 035 FPCApi reach them.
 */
using System.Collections.Generic;
using System.Linq;
using InterfaceModel.FPCModel;

namespace InterfaceModel
{
    public partial class ModelFunc
    {
        public static List<SummaryXxRow> HZxx(FPXX src, string qysh_src, List<string> ssyfs, SBXX sbxx = null)
        {
            var result = new List<SummaryXxRow>();
            var list = new List<SummaryXxRow>();
            src = ModelFunc.find(src, "2");
            foreach (var item in src.FPC.fpxx)
            {
                SummaryXxRow hzxx = new SummaryXxRow();
                hzxx.qysh = item.xfsh;
                hzxx.ssyf = string.IsNullOrEmpty(item.kprq) || item.kprq.Length != 14 ? "" : item.kprq.Substring(0, 4) + "-" + item.kprq.Substring(4, 2);
                hzxx.fpzl = item.fpzl;
                hzxx.je = item.hjje;
                hzxx.se = item.hjse;
                hzxx.jshj = item.jshj;
                hzxx.zcfs = item.kplx;
                list.Add(hzxx);
            }

            foreach (var item in src.JDCFPC.fpxx)
            {
                SummaryXxRow hzxx = new SummaryXxRow();
                hzxx.qysh = item.xhdwsbh;
                hzxx.ssyf = string.IsNullOrEmpty(item.kprq) || item.kprq.Length != 14 ? "" : item.kprq.Substring(0, 4) + "-" + item.kprq.Substring(4, 2);
                hzxx.fpzl = item.fpzl;
                hzxx.je = item.bhsj;
                hzxx.se = item.zzsse;
                hzxx.jshj = item.jshj;
                hzxx.zcfs = item.kplx;
                list.Add(hzxx);
            }
            foreach (var item in src.ESCFPC.fpxx)
            {
                SummaryXxRow hzxx = new SummaryXxRow();
                hzxx.qysh = item.xfdm;
                hzxx.ssyf = string.IsNullOrEmpty(item.kprq) || item.kprq.Length != 14 ? "" : item.kprq.Substring(0, 4) + "-" + item.kprq.Substring(4, 2);
                hzxx.fpzl = item.fpzl;
                hzxx.je = item.cjhj;
                hzxx.se = "0";
                hzxx.jshj = item.cjhj;
                hzxx.zcfs = item.kplx;
                list.Add(hzxx);
            }
            foreach (var item in src.HYFPC.fpxx)
            {
                SummaryXxRow hzxx = new SummaryXxRow();
                hzxx.qysh = item.xfsh;
                hzxx.ssyf = string.IsNullOrEmpty(item.kprq) || item.kprq.Length != 14 ? "" : item.kprq.Substring(0, 4) + "-" + item.kprq.Substring(4, 2);
                hzxx.fpzl = item.fpzl;
                hzxx.je = item.hjje;
                hzxx.se = item.hjse;
                hzxx.jshj = item.jshj;
                hzxx.zcfs = item.kplx;
                list.Add(hzxx);
            }



            if (sbxx != null && sbxx.pzsqxx.Count > 0)
            {
                foreach (var ssyf in ssyfs)
                {
                    foreach (var pz in sbxx.pzsqxx)
                    {
                        var hzfpxx = list.Where(t => t.fpzl == pz.fpzl_dm && t.ssyf == ssyf).ToList();
                        var hzfpxx1 = hzfpxx.Where(t => (t.qysh == qysh_src && t.zcfs == "0") || t.zcfs == "1").ToList();



                        SummaryXxRow hzxx = new SummaryXxRow();
                        hzxx.qysh = qysh_src;
                        hzxx.ssyf = ssyf;
                        hzxx.fpzl = pz.fpzl_dm;
                        hzxx.zcfs = hzfpxx1.Count().ToString();
                        hzxx.zffs = hzfpxx.Where(t => t.zcfs == "2" || t.zcfs == "3" || t.zcfs == "4").ToList().Count().ToString();
                        hzxx.je = hzfpxx1.Sum(t => ModelFunc.jeToDouble(t.je)).ToString("#0.00");
                        hzxx.se = hzfpxx1.Sum(t => ModelFunc.jeToDouble(t.se)).ToString("#0.00");
                        hzxx.jshj = hzfpxx1.Sum(t => ModelFunc.jeToDouble(t.jshj)).ToString("#0.00");
                        result.Add(hzxx);
                    }
                }
            }
            else
            {
                foreach (var ssyf in ssyfs)
                {
                    var hzfpxx = list.Where(t => t.qysh == qysh_src && t.ssyf == ssyf).GroupBy(t => t.fpzl).ToList();
                    foreach (var item in hzfpxx)
                    {
                        var hzfpxx1 = item.Where(t => (t.zcfs == "0" || t.zcfs == "1")).ToList();

                        SummaryXxRow hzxx = new SummaryXxRow();
                        hzxx.qysh = qysh_src;
                        hzxx.ssyf = ssyf;
                        hzxx.fpzl = item.Key;
                        hzxx.zcfs = hzfpxx1.Count().ToString();
                        hzxx.zffs = item.Where(t => t.zcfs == "2" || t.zcfs == "3" || t.zcfs == "4").ToList().Count().ToString();
                        hzxx.je = hzfpxx1.Sum(t => ModelFunc.jeToDouble(t.je)).ToString("#0.00");
                        hzxx.se = hzfpxx1.Sum(t => ModelFunc.jeToDouble(t.se)).ToString("#0.00");
                        hzxx.jshj = hzfpxx1.Sum(t => ModelFunc.jeToDouble(t.jshj)).ToString("#0.00");
                        result.Add(hzxx);
                    }
                }
            }
            if (result.Count == 0)
            {
                foreach (var ssyf in ssyfs)
                {
                    SummaryXxRow hzxx = new SummaryXxRow();
                    hzxx.qysh = qysh_src;
                    hzxx.ssyf = ssyf;
                    hzxx.fpzl = "";
                    hzxx.zcfs = "0";
                    hzxx.zffs = "0";
                    hzxx.je = "0.00";
                    hzxx.se = "0.00";
                    hzxx.jshj = "0.00";
                    result.Add(hzxx);
                }
            }
            return result;
        }

        public static List<SummaryJxRow> HZjx(FPXX src, string qysh_src, List<string> ssyfs, string ssq = "")
        {
            var result = new List<SummaryJxRow>();
            var list = new List<SummaryJxRow>();
            src = ModelFunc.find(src, "1");
            foreach (var item in src.FPC.fpxx)
            {
                SummaryJxRow hzxx = new SummaryJxRow();
                hzxx.qysh = item.gfsh;
                hzxx.ssyf = string.IsNullOrEmpty(item.ssyf) || item.ssyf.Length != 6 ? "" : item.ssyf.Substring(0, 4) + "-" + item.ssyf.Substring(4, 2);
                hzxx.rzlx = string.IsNullOrEmpty(item.rzlx) ? "" : item.rzlx;
                hzxx.gxzt = !string.IsNullOrEmpty(hzxx.rzlx) ? "1" : string.IsNullOrEmpty(item.gxzt) ? "0" : item.gxzt;
                hzxx.rzzt = hzxx.gxzt == "0" ? "0" : string.IsNullOrEmpty(item.rzzt) ? "0" : item.rzzt;
                hzxx.je = item.hjje;
                hzxx.se = item.hjse;
                hzxx.yxse = item.yxse;
                hzxx.jshj = item.jshj;
                list.Add(hzxx);
            }
            foreach (var item in src.JDCFPC.fpxx)
            {
                SummaryJxRow hzxx = new SummaryJxRow();
                hzxx.qysh = item.gfsh;
                hzxx.ssyf = string.IsNullOrEmpty(item.ssyf) || item.ssyf.Length != 6 ? "" : item.ssyf.Substring(0, 4) + "-" + item.ssyf.Substring(4, 2);
                hzxx.rzlx = string.IsNullOrEmpty(item.rzlx) ? "" : item.rzlx;
                hzxx.gxzt = !string.IsNullOrEmpty(hzxx.rzlx) ? "1" : string.IsNullOrEmpty(item.gxzt) ? "0" : item.gxzt;
                hzxx.rzzt = hzxx.gxzt == "0" ? "0" : string.IsNullOrEmpty(item.rzzt) ? "0" : item.rzzt;
                hzxx.je = item.bhsj;
                hzxx.se = item.zzsse;
                hzxx.yxse = item.yxse;
                hzxx.jshj = item.jshj;
                list.Add(hzxx);
            }
            foreach (var item in src.ESCFPC.fpxx)
            {
                SummaryJxRow hzxx = new SummaryJxRow();
                hzxx.qysh = item.gfdm;
                hzxx.ssyf = string.IsNullOrEmpty(item.ssyf) || item.ssyf.Length != 6 ? "" : item.ssyf.Substring(0, 4) + "-" + item.ssyf.Substring(4, 2);
                hzxx.rzlx = string.IsNullOrEmpty(item.rzlx) ? "" : item.rzlx;
                hzxx.gxzt = !string.IsNullOrEmpty(hzxx.rzlx) ? "1" : string.IsNullOrEmpty(item.gxzt) ? "0" : item.gxzt;
                hzxx.rzzt = hzxx.gxzt == "0" ? "0" : string.IsNullOrEmpty(item.rzzt) ? "0" : item.rzzt;
                hzxx.je = item.cjhj;
                hzxx.se = "0";
                hzxx.yxse = item.yxse;
                hzxx.jshj = item.cjhj;
                list.Add(hzxx);
            }
            foreach (var item in src.HYFPC.fpxx)
            {
                SummaryJxRow hzxx = new SummaryJxRow();
                hzxx.qysh = item.gfsh;
                hzxx.ssyf = string.IsNullOrEmpty(item.ssyf) || item.ssyf.Length != 6 ? "" : item.ssyf.Substring(0, 4) + "-" + item.ssyf.Substring(4, 2);
                hzxx.rzlx = string.IsNullOrEmpty(item.rzlx) ? "" : item.rzlx;
                hzxx.gxzt = !string.IsNullOrEmpty(hzxx.rzlx) ? "1" : string.IsNullOrEmpty(item.gxzt) ? "0" : item.gxzt;
                hzxx.rzzt = hzxx.gxzt == "0" ? "0" : string.IsNullOrEmpty(item.rzzt) ? "0" : item.rzzt;
                hzxx.je = item.hjje;
                hzxx.se = item.hjse;
                hzxx.yxse = item.yxse;
                hzxx.jshj = item.jshj;
                list.Add(hzxx);
            }
            if (!string.IsNullOrEmpty(ssq))
            {
                for (int i = 0; i < ssyfs.Count; i++)
                {
                    if (ssyfs[i].Replace("-", "") == ssq)
                        ssyfs[i] = "";
                }
            }
            if (ssyfs.Count == 0) ssyfs.Add("");
            var rzlxs = new List<string>() { "1", "2", "3" };
            var gxzts = new List<string>() { "0", "1" };
            var rzzts = new List<string>() { "0", "1" };

            foreach (var ssyf in ssyfs)
            {
                var xxx = new List<SummaryJxRow>();
                foreach (var gxzt in gxzts)
                {

                    if (gxzt == "1")
                    {
                        foreach (var rzlx in rzlxs)
                        {
                            foreach (var rzzt in rzzts)
                            {
                                xxx = list.Where(t => t.qysh == qysh_src && t.ssyf == ssyf && t.gxzt == gxzt && t.rzzt == rzzt && t.rzlx == rzlx).ToList();
                                SummaryJxRow hzxx = new SummaryJxRow();
                                hzxx.qysh = qysh_src;
                                hzxx.ssyf = ssyf;
                                hzxx.gxzt = gxzt;
                                hzxx.rzlx = rzlx;
                                hzxx.rzzt = rzzt;
                                hzxx.fs = xxx.Count().ToString();
                                hzxx.je = xxx.Sum(t => ModelFunc.jeToDouble(t.je)).ToString("#0.00");
                                hzxx.se = xxx.Sum(t => ModelFunc.jeToDouble(t.se)).ToString("#0.00");
                                hzxx.yxse = xxx.Sum(t => ModelFunc.jeToDouble(t.yxse)).ToString("#0.00");
                                hzxx.jshj = xxx.Sum(t => ModelFunc.jeToDouble(t.jshj)).ToString("#0.00");
                                result.Add(hzxx);
                            }
                        }
                    }
                    else
                    {
                        xxx = list.Where(t => t.qysh == qysh_src && t.ssyf == ssyf && t.gxzt == gxzt).ToList();
                        SummaryJxRow hzxx = new SummaryJxRow();
                        hzxx.qysh = qysh_src;
                        hzxx.ssyf = ssyf;
                        hzxx.gxzt = gxzt;
                        hzxx.rzlx = "";
                        hzxx.rzzt = "0";
                        hzxx.fs = xxx.Count().ToString();
                        hzxx.je = xxx.Sum(t => ModelFunc.jeToDouble(t.je)).ToString("#0.00");
                        hzxx.se = xxx.Sum(t => ModelFunc.jeToDouble(t.se)).ToString("#0.00");
                        hzxx.yxse = xxx.Sum(t => ModelFunc.jeToDouble(t.yxse)).ToString("#0.00");
                        hzxx.jshj = xxx.Sum(t => ModelFunc.jeToDouble(t.jshj)).ToString("#0.00");
                        result.Add(hzxx);
                    }
                }
            }
            return result;
        }
    }
}
