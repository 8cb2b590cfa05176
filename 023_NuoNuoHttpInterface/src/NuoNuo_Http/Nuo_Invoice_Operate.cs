/*
 * The class turns device stock and issued-invoice data, fetched through the nuonuo Business APIs,
 * into the program's own models. Both stock methods call QueryStockInfo once for the tax number.
 * Each takes the first device entry whose extNum or machineCode equals the extension number,
 * groups its stock records by invoiceLine, and maps each group through ChangeFPZLDM. Configured
 * kinds in PublicVar.FPZLListDic that produced no row are then padded with zero rows. The recovery
 * method first sums per-kind totals for PublicVar.FPZLListNuo, then pages through querykp, fetches
 * each invoice's detail and maps it to FPKJXX with FPKJMX lines. Each page goes to a caller
 * callback that can stop the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InterfaceModel.nono;
using NuoNuo_Http_Interface.Comm;
using PublicInterface.InterfaceModel;

namespace NuoNuo_Http_Interface.NuoNuo_Http
{
    /// <summary>
    /// All members are static and keep no state of their own; they read only the shared lists in
    /// PublicVar.
    /// </summary>
    class Nuo_Invoice_Operate
    {
        #region 金税盘库存信息查询
        /// <summary>
        /// 查询开票点发票剩余
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">分机号</param>
        public static bool SurplusStockQuery(string nsrsbh, string fjh, string fpzl_dm, out List<SurplusStockInvoiceInfo> stockInfo, out string error)
        {
            // The out values are set before the API call, so the caller always gets an empty list
            // and an empty error, never null, even when the query fails.
            stockInfo = new List<SurplusStockInvoiceInfo>();
            error = "";

            var queryResult = new kcxxdata();

            // On failure the API is left to fill error, and the false result falls through to the
            // final return with an empty stockInfo.
            var result = nuonuo.Business.DeviceMonitorApi.QueryStockInfo(nsrsbh, ref error, ref queryResult);
            if (result)
            {
                //分机号是机器编号，提供者是extnum
                var kcInfo = queryResult.list.FirstOrDefault(x => x.extNum == fjh || x.machineCode == fjh);
                // A match on either extNum or machineCode counts, and the first such entry wins;
                // no match is reported as a failure even though the API call itself succeeded.
                if (kcInfo != null)
                {
                    // Groups keep the source order of the records, which the LastOrDefault below
                    // relies on to pick the current batch.
                    var invoiceInfo = kcInfo.invoiceStockVos.GroupBy(x => x.invoiceLine);
                    foreach (var item in invoiceInfo)
                    {
                        // Lines that ChangeFPZLDM maps to blank are not known invoice kinds here
                        // and produce no row.
                        if (string.IsNullOrWhiteSpace(item.Key.ChangeFPZLDM()))
                        {
                            continue;
                        }

                        // An empty fpzl_dm means every known kind is returned; otherwise only the
                        // matching kind.
                        if (!string.IsNullOrEmpty(fpzl_dm) && item.Key.ChangeFPZLDM() != fpzl_dm)
                        {
                            continue;
                        }

                        // Code and start number come from the group's last record, while zsyfs
                        // sums invoiceRemainNum over all records of that line. For example,
                        // batches with 10 and 5 left give zsyfs "15" and the second batch's code.
                        // A non-numeric remain value makes Convert.ToInt32 throw.
                        var item2 = item.LastOrDefault();//挑出剩余发票数量
                        stockInfo.Add(new SurplusStockInvoiceInfo()
                        {
                            fpzl_dm = item2.invoiceLine.ChangeFPZLDM(),
                            dqfpdm = item2.typeCode,
                            dqfphm = item2.invoiceNumStart,
                            zsyfs = kcInfo.invoiceStockVos.Where(x => x.invoiceLine == item.Key).Sum(x => Convert.ToInt32(x.invoiceRemainNum)).ToString()
                        });

                    }
                    //不存在库存的发票种类补零
                    var fpzl_List = PublicVar.FPZLListDic[fjh];
                    // Padding ignores fpzl_dm, so with a filter set every other configured kind
                    // still gets a zero row with empty code and number.
                    if (fpzl_List.Count > stockInfo.Count)
                    {
                        foreach (var item in fpzl_List)
                        {
                            if (stockInfo.Count(x => x.fpzl_dm == item) == 0)
                            {
                                stockInfo.Add(new SurplusStockInvoiceInfo()
                                {
                                    fpzl_dm = item,
                                    dqfpdm = "",
                                    dqfphm = "",
                                    zsyfs = "0"
                                });
                            }
                        }
                    }
                }
                else
                {
                    error = "未成功获取该分机库存信息";
                    return false;
                }
            }

            // Reached only when the API failed or rows were built, so the API's own result is
            // returned.
            return result;
        }

        /// <summary>
        /// 查询开票点不同发票种类库存情况
        /// </summary>
        public static bool StockDetails_Query(string nsrsbh, string fjh, string fpzl_dm, out List<StockInvoiceInfo> stockInvoice, out string error)
        {
            stockInvoice = new List<StockInvoiceInfo>();
            error = "";

            var queryResult = new kcxxdata();
            // Same query as SurplusStockQuery; the failure handling matches it.
            var result = nuonuo.Business.DeviceMonitorApi.QueryStockInfo(nsrsbh, ref error, ref queryResult);
            if (result)
            {
                var kcxxList = queryResult.list.FirstOrDefault(x => x.extNum == fjh || x.machineCode == fjh);
                if (kcxxList != null)
                {
                    // Unlike the summary method, every record becomes its own row here rather than
                    // one row per kind.
                    var stockInfowith_Group = kcxxList.invoiceStockVos.GroupBy(x => x.invoiceLine).ToList();

                    foreach (var item in stockInfowith_Group)
                    {
                        if (string.IsNullOrWhiteSpace(item.Key.ChangeFPZLDM()))
                        {
                            continue;
                        }
                        if (!string.IsNullOrEmpty(fpzl_dm) && item.Key.ChangeFPZLDM() != fpzl_dm)
                        {
                            continue;
                        }

                        // fpjsxh is a 1-based sequence that restarts for each kind.
                        int i = 1;
                        foreach (var item2 in item)
                        {
                            // The last record of a group is flagged dqjbz "1" by id comparison.
                            // For a kind with three batches this gives fpjsxh 1,2,3 and dqjbz
                            // 0,0,1; records sharing the last id would all be flagged.
                            string jbz = item.LastOrDefault().id == item2.id ? "1" : "0";
                            stockInvoice.Add(new StockInvoiceInfo()
                            {
                                fpzl_dm = item2.invoiceLine.ChangeFPZLDM(),
                                fpjsxh = i.ToString(),
                                fpdm = item2.typeCode,
                                qshm = item2.invoiceNumStart,
                                fpfs = item2.receiveNum,
                                syfs = item2.invoiceRemainNum,
                                gmrq = item2.receiveDate,
                                gxsj = item2.updateTime,
                                dqjbz = jbz
                            });
                            i++;
                        }
                    }

                    //发票列表不存在情况库存情况
                    var fpzl_List = PublicVar.FPZLListDic[fjh];
                    // Each kind can have many rows, so the comparison is against the number of
                    // distinct kinds already emitted, not the row count.
                    if (fpzl_List.Count > stockInvoice.GroupBy(x => x.fpzl_dm).Count())
                    {
                        foreach (var item in fpzl_List)
                        {
                            if (stockInvoice.Count(x => x.fpzl_dm == item) == 0)
                            {
                                // The padded row uses fpjsxh "1" and dqjbz "1" so it reads as the
                                // only, current batch with zero stock.
                                stockInvoice.Add(new StockInvoiceInfo()
                                {
                                    fpzl_dm = item,
                                    fpjsxh = "1",
                                    fpdm = "",
                                    qshm = "",
                                    fpfs = "0",
                                    syfs = "0",
                                    gmrq = "",
                                    gxsj = "",
                                    dqjbz = "1"
                                });
                            }
                        }
                    }
                }
                else
                {
                    // Same outcome as in SurplusStockQuery: the API answered but held no entry for
                    // this extension.
                    error = "未成功获取该分机库存信息";
                    return false;
                }
            }

            return result;
        }
        #endregion

        #region 发票回填查询
        /// <summary>
        /// 回收已开发票回填
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">分机号</param>
        /// <param name="kprqq">开票日期起</param>
        /// <param name="kprqz">开票日期止</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fpqh">发票起号</param>
        /// <param name="fpzh">发票止号</param>
        /// <param name="func">回调：传入总数、已处理数与本页发票信息，返回-1时停止</param>
        /// <param name="error">错误信息</param>
        public static bool InvoiceRecovery_Submit(string nsrsbh, string fjh, DateTime kprqq, DateTime kprqz, string fpdm, string fpqh, string fpzh, Func<int, int, List<FPKJXX>, int> func, out string error)
        {
            // Becomes true once any page query succeeds, and stays true if the callback stops the
            // loop.
            bool result = false;
            bool querysuccess;
            error = "";
            int currentPage = 1;
            // Page size 20 for the data pass; the count pass below asks for a single row only.
            int pagecount = 20;

            // iCount is the running number of invoices passed to the callback; itotalCount is the
            // sum of per-kind totals reported by the API.
            int iCount = 0;
            int itotalCount = 0;

            //按发票种类统计总数
            foreach (var item in PublicVar.FPZLListNuo)
            {
                // Only aCount is read from this query, so one row per page is enough. currentPage
                // is still 1 here.
                var querycp = new querynnkp()
                {
                    time_type = "1",
                    dateStart = kprqq.ToString("yyyy-MM-dd"),
                    dateEnd = kprqz.ToString("yyyy-MM-dd"),
                    pCount = "1",
                    current = currentPage.ToString(),
                    fphmStart = fpqh,
                    fphmEnd = fpzh,
                    invoiceLine = item
                };

                var original = new nnkpresdata();
                querysuccess = nuonuo.Business.InvoiceQueryService.querykp(nsrsbh, querycp, ref error, ref original);
                if (!querysuccess)
                {
                    // Any failed count query aborts before the callback is ever called, with error
                    // holding the API message.
                    return false;
                }
                // int.Parse throws if aCount is not an integer string.
                itotalCount = itotalCount + int.Parse(original.aCount);
            }

            do
            {
                // No invoiceLine is set, so a page holds all kinds; rows of kinds outside
                // FPZLListNuo are dropped below.
                var query = new querynnkp()
                {
                    time_type = "1",
                    dateStart = kprqq.ToString("yyyy-MM-dd"),
                    dateEnd = kprqz.ToString("yyyy-MM-dd"),
                    pCount = pagecount.ToString(),
                    current = currentPage.ToString(),
                    fphmStart = fpqh,
                    fphmEnd = fpzh
                };
                var queryinfo = new nnkpresdata();
                querysuccess = nuonuo.Business.InvoiceQueryService.querykp(nsrsbh, query, ref error, ref queryinfo);
                if (querysuccess)
                {
                    result = true;
                    var invoiceInfoList = new List<FPKJXX>();
                    foreach (var item in queryinfo.list)
                    {
                        //如果非发票列表里的数据就排除掉
                        if (!PublicVar.FPZLListNuo.Contains(item.invoiceLine))
                        {
                            continue;
                        }

                        var dataResult = new detaildata();
                        // A failed detail fetch skips that invoice without stopping the loop; it
                        // is not counted and error may be left overwritten.
                        if (nuonuo.Business.InvoiceQueryService.getGoodsdetail(nsrsbh, item.c_fpqqlsh, ref error, ref dataResult))
                        {
                            var datadetail = dataResult.invoice;
                            var fpkjxx = new FPKJXX();

                            fpkjxx.fpqqlsh = item.c_fpqqlsh;
                            fpkjxx.ddh = item.c_orderno;
                            fpkjxx.hzfpxxbbh = "";
                            fpkjxx.nsrmc = "";
                            fpkjxx.nsrsbh = nsrsbh;
                            fpkjxx.fjh = fjh;
                            fpkjxx.sgbz = "";
                            fpkjxx.bmb_bbh = "";

                            fpkjxx.xhfmc = datadetail.saleName;
                            fpkjxx.xhf_nsrsbh = datadetail.sellerTaxNo;
                            fpkjxx.xhf_dzdh = datadetail.sellerAddress + " " + datadetail.sellerPhone;
                            fpkjxx.xhf_yhzh = datadetail.sellerBandAccount;
                            fpkjxx.ghfmc = datadetail.buyerName;
                            fpkjxx.ghf_nsrsbh = datadetail.taxNo;
                            fpkjxx.ghf_dzdh = datadetail.address;
                            fpkjxx.ghf_yhzh = datadetail.bankAccount;
                            fpkjxx.ghf_email = datadetail.notifyEmail;
                            fpkjxx.ghf_sj = datadetail.phone;
                            fpkjxx.kpy = datadetail.clerk;
                            fpkjxx.sky = datadetail.payee;
                            fpkjxx.fhr = datadetail.checker;
                            // Status "3" yields "3" without an order number, else "4" for
                            // invoiceType "1" and "5" otherwise; any other status passes
                            // invoiceType through. For example, status "3", order "A1", type "2"
                            // gives "5".
                            fpkjxx.kplx = (item.invoiceValidStatus == "3") ? ((string.IsNullOrEmpty(item.c_orderno)) ? "3" : (datadetail.invoiceType == "1") ? "4" : "5") : datadetail.invoiceType;
                            fpkjxx.fpzl_dm = datadetail.invoiceLine.ChangeFPZLDM();
                            string yfp_dm = "";
                            string yfp_hm = "";
                            // For invoiceType "2" the original code and number are parsed out of
                            // remark; the number is everything after the last colon, e.g.
                            // "x:y:789" gives "789", and with no colon the whole remark is taken.
                            if (datadetail.invoiceType == "2")
                            {
                                var remark = datadetail.remark;
                                yfp_dm = StringHelper.PosMid(remark, ":", "号");
                                yfp_hm = remark.Substring(remark.LastIndexOf(':') + 1, remark.Length - (remark.LastIndexOf(':') + 1));
                            }
                            fpkjxx.yfp_dm = yfp_dm;
                            fpkjxx.yfp_hm = yfp_hm;
                            // qd_bz is "1" only for lines "s" or "c" with more than eight detail
                            // items.
                            fpkjxx.qd_bz = ((datadetail.invoiceLine == "s" || datadetail.invoiceLine == "c") && datadetail.details.Count > 8) ? "1" : "0";
                            fpkjxx.kphjje = datadetail.orderAmount;
                            fpkjxx.hjbhsje = datadetail.excludingTaxAmount;
                            fpkjxx.hjse = datadetail.taxAmount;

                            fpkjxx.bz = datadetail.remark;
                            fpkjxx.fp_dm = datadetail.invoiceCode;
                            fpkjxx.fp_hm = datadetail.invoiceNumber;
                            fpkjxx.kprq = datadetail.invoiceTime;
                            fpkjxx.zfsj = datadetail.updateTime;
                            fpkjxx.chbz = (datadetail.invoiceType == "2") ? "1" : "0";
                            var ychje = "";
                            fpkjxx.ychje = ychje;
                            fpkjxx.pdf_url = datadetail.pdfUrl;
                            fpkjxx.jym = "";

                            // A failed status with empty exception text falls through to "4000",
                            // because the first branch needs both conditions.
                            if (!string.IsNullOrEmpty(item.invoice_exception) && item.c_status == "开票失败")
                            {
                                fpkjxx.ddzt_code = "2100";
                                fpkjxx.ddzt_msg = item.invoice_exception;
                            }
                            else if (item.c_status == "开票中" || item.c_status == "作废中")
                            {
                                fpkjxx.ddzt_code = "1001";
                                fpkjxx.ddzt_msg = "正在受理";
                            }
                            else
                            {
                                fpkjxx.ddzt_code = "4000";
                                fpkjxx.ddzt_msg = "开具成功";
                            }

                            fpkjxx.SYH = "";
                            fpkjxx.SCBZ = "";

                            var hz = new List<FPKJMX>();
                            foreach (var mx in datadetail.details)
                            {
                                // For invoiceLine "r" xmdj and xmje take the tax-inclusive price
                                // and amount, for other lines the tax-free ones; hsdj and hsje are
                                // always tax-inclusive. For example, abbreviation "A" and name "B"
                                // give xmmc "*A*B".
                                hz.Add(new FPKJMX()
                                {
                                    fphxz = "",
                                    xmmc = "*" + mx.goodsCodeAbb + "*" + mx.goodsName,
                                    xmdw = mx.unit,
                                    ggxh = mx.specAndTypes,
                                    xmsl = mx.number,
                                    xmdj = (datadetail.invoiceLine == "r") ? mx.price : mx.taxFreePrice,
                                    spbm = mx.goodsCode,
                                    yhzcbs = "",
                                    lslbs = mx.zeroTaxRateFlag,
                                    zzstsgl = "",
                                    xmje = (datadetail.invoiceLine == "r") ? mx.taxAmount : mx.taxFreeAmount,
                                    sl = mx.taxRate,
                                    se = mx.tax,
                                    hsdj = mx.price,
                                    hsje = mx.taxAmount,
                                    kce = mx.deductions
                                });
                            }
                            fpkjxx.fpkjmx = hz;
                            invoiceInfoList.Add(fpkjxx);
                        }
                    }

                    // The code filter runs after the detail calls, so filtered invoices still cost
                    // one call each and are left out of iCount.
                    if (!string.IsNullOrEmpty(fpdm))
                    {
                        invoiceInfoList.RemoveAll(x => x.fp_dm != fpdm);
                    }

                    // Because of the kind and code filters and skipped details, iCount can end
                    // below itotalCount.
                    iCount = iCount + invoiceInfoList.Count;
                    var funcReturn = func(itotalCount, iCount, invoiceInfoList);

                    // Returning -1 from the callback ends paging early with result still true.
                    if (funcReturn == -1)
                    {
                        break;//跳出循环
                    }
                }
                else
                {
                    // A failed page returns false even if earlier pages were already delivered to
                    // the callback.
                    return false;
                }

                // Paging stops once the pages cover aCount: with aCount 45, the check 60 >= 45
                // stops after page 3, and with aCount 0 it stops after page 1.
                if ((currentPage * pagecount) >= int.Parse(queryinfo.aCount))
                {
                    break;//说明查完了
                }

                currentPage++;
            } while (querysuccess);
            return result;
        }
        #endregion
    }
}
