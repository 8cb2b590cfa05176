/*
 * Maps the program's FPKJXX invoice records to and from calls on nuonuo.Business. FPKJ_Submit
 * turns one record into an nnkpxx order with detail lines, submits it, and writes the returned
 * serial number back to the record. OrderStatus_Query polls status in rounds with growing pauses
 * and fills an FPKJXXBack. FPZF_Submit voids an invoice along one of two paths and then runs a
 * single status round. GetSingleFPXX and InvoiceData_Query page through querykp results 20 at a
 * time: the first looks for one invoice, and the second hands each converted page to a callback.
 * The methods keep no shared state; the fpqqlsh serial number passed through ref and out
 * parameters ties submit, query and void together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PublicInterface.InterfaceModel;

namespace NuoNuo_Http_Interface.NuoNuo_Http
{
    class Nuo_Invoice
    {

        /// <summary>
        /// Returns false with error set when the seller address and phone are missing or cannot be
        /// split. fpjk.fpqqlsh is overwritten only when kp reports success.
        /// </summary>
        public static bool FPKJ_Submit( ref PublicInterface.InterfaceModel.FPKJXX fpjk, out string error)
        {
            error = "";

            var kp = new InterfaceModel.nono.nnkpxx();
            kp.kptype = fpjk.kplx;
            kp.payee = fpjk.sky;
            kp.checker = fpjk.fhr;
            kp.clerk = fpjk.kpy;
            kp.qdbz = fpjk.qd_bz;
            // Uses the local current time, with Chinese year, month and day markers in the format.
            kp.kprq = DateTime.Now.ToString("yyyy年MM月dd日");

            var imbalance = fpjk.fpkjmx.Where(x => string.IsNullOrEmpty(x.kce) ? false : Convert.ToDouble(x.kce) > 0);
            kp.imbalance = imbalance.Count() > 0 ? imbalance.FirstOrDefault().kce : "0";

            kp.invoiceLine = PublicVar.ChangeFPZLLetter(fpjk.fpzl_dm);
            kp.buyername = fpjk.ghfmc;
            kp.taxnum = fpjk.ghf_nsrsbh;
            kp.address = fpjk.ghf_dzdh;
            kp.account = fpjk.ghf_yhzh;
            // Buyer phone and email are copied only for fpzl_dm "51" or "52"; for other types they
            // stay unset.
            if (fpjk.fpzl_dm == "51" || fpjk.fpzl_dm == "52")
            {
                kp.phone = fpjk.ghf_sj;
                kp.email = fpjk.ghf_email;
            }
                
            kp.salename = fpjk.xhfmc;
            kp.saletaxnum = fpjk.xhf_nsrsbh;
            kp.surveyAnswerType = fpjk.sslkjly;
            if (string.IsNullOrWhiteSpace(fpjk.xhf_dzdh))
            {
                  error = "销售方地址电话不能为空！";
                  return false;
            }
            // Splits at the last space. For example, "No.1 Road Bldg 2 0571-888" gives address
            // "No.1 Road Bldg 2" and phone "0571-888". No space (-1) or a leading-only space (0)
            // falls to the else error, and a trailing space leaves the phone empty, which is also
            // rejected.
            var lastindex = fpjk.xhf_dzdh.LastIndexOf(' ');
            if (lastindex>0)
            {
                var address = fpjk.xhf_dzdh.Substring(0, lastindex).Trim();
                var phone = fpjk.xhf_dzdh.Substring(lastindex, fpjk.xhf_dzdh.Length-lastindex).Trim();
                if (string.IsNullOrWhiteSpace(address))
                {
                    error = "销售方地址不能为空！";
                    return false;
                }
                if (string.IsNullOrWhiteSpace(phone))
                {
                    error = "销售方电话不能为空！";
                    return false;
                }
                kp.saleaddress = address;
                kp.salephone = phone;
            }
            else
            {
                error = "销售方地址电话解析失败，地址和电话之间请用空格隔开！";
                return false;
            }
            kp.saleaccount = fpjk.xhf_yhzh;
            kp.message = fpjk.bz;

            #region 推送方式判断赋值
            // tsfs stays -1 for any type other than 51 or 52. It is 2 when both phone and email
            // are present, 1 for phone only and 0 for email only. Inside the else branch at most
            // one of the two is set, so the order of the two checks cannot clash.
            int tsfs = -1;
            if (fpjk.fpzl_dm == "51" || fpjk.fpzl_dm == "52")
            {
                if (!string.IsNullOrEmpty(fpjk.ghf_sj) && !string.IsNullOrEmpty(fpjk.ghf_email))
                {
                    tsfs = 2;
                }
                else
                {
                    if (!string.IsNullOrEmpty(fpjk.ghf_sj))
                    {
                        tsfs = 1;
                    }
                    if (!string.IsNullOrEmpty(fpjk.ghf_email))
                    {
                        tsfs = 0;
                    }
                }
                    
            }
            kp.tsfs = tsfs;
            #endregion

            #region 处理诺金额问题
            // Totals are passed through unchanged as strings, with no recalculation from the
            // detail lines.
            kp.bhtaxtotal = fpjk.hjbhsje;
            kp.ordertotal = fpjk.kphjje;
            kp.taxtotal = fpjk.hjse;
            #endregion

            // Type "41" sets taxStatus here, and the same test sets hsbz to 1 on every detail
            // line. That makes price come from hsdj instead of xmdj.
            kp.taxStatus = fpjk.fpzl_dm == "41";
            kp.equipId = "";

            kp.fpdm = fpjk.yfp_dm;
            kp.fphm = fpjk.yfp_hm;

            var kpmx = new List<InterfaceModel.nono.nnkpdetail>();
            foreach (var mx in fpjk.fpkjmx)
            {
                var kpd = new InterfaceModel.nono.nnkpdetail();
                // Convert.ToInt32 throws on non-numeric fphxz, so one bad detail line aborts the
                // whole submit with an exception rather than a false return.
                kpd.fphxz = Convert.ToInt32(mx.fphxz);
                kpd.goodsname = mx.xmmc;
                kpd.unit = mx.xmdw;
                kpd.spec = mx.ggxh;
                kpd.num = mx.xmsl;
                kpd.hsbz = fpjk.fpzl_dm == "41" ? 1 : 0;
                kpd.price = kpd.hsbz == 1 ? mx.hsdj : mx.xmdj;
                kpd.spbm = mx.spbm;
                // An empty or null yhzcbs becomes 0; any other non-numeric text throws.
                kpd.yhzcbs = Convert.ToInt32(string.IsNullOrEmpty(mx.yhzcbs) ? "0" : mx.yhzcbs);
                kpd.lslbs = mx.lslbs;
                kpd.zzstsgl = mx.zzstsgl;
                kpd.taxfreeamt = mx.xmje;
                kpd.taxamt = mx.hsje;
                kpd.taxrate = mx.sl;
                kpd.tax = mx.se;
                kpd.kce = mx.kce;
                kpmx.Add(kpd);
            }
            kp.detail = kpmx;

            string InvoiceSeriaNo = "";
            // The tax number is passed separately from the order, and InvoiceSeriaNo is filled by
            // kp through ref. error may also be filled by kp on failure.
            bool IsTure = nuonuo.Business.nnkp.kp(fpjk.nsrsbh, ref error, kp, ref InvoiceSeriaNo);
            if (IsTure)
                fpjk.fpqqlsh = InvoiceSeriaNo;

            return IsTure;


        }
        /// <summary>
        /// This overload never produces a result object: fpkjBack is always null, and only the bool
        /// and error from the ref version are returned.
        /// </summary>
        public static bool FPKJ_Submit(PublicInterface.InterfaceModel.FPKJXX fpjk, out PublicInterface.InterfaceModel.FPKJXXBack  fpkjBack, out string error)
        {
            fpkjBack = null;
            return FPKJ_Submit( ref fpjk, out error);
        }

        /// <summary>
        /// Maps issuing-status text to the codes also used by the void branch of OrderStatus_Query:
        /// 1001 in progress, 4000 done, 2100 failed, and "0000" for any other text.
        /// </summary>
        private static string TransCode(string status)
        {
            switch (status)
            {
                case "开票中"://开票中
                    return "1001";
                case "开票完成"://开票完成
                    return "4000";
                case "开票失败"://开票失败
                    return "2100";
                default:
                    return "0000";
            }
        }

        /// <summary>
        /// n is the number of polling rounds, and at least one round always runs. A round that does
        /// not break increments index before sleeping, so the pauses run 5, 10, 30, 120, 120, 300,
        /// 86400, 86400 seconds, then wrap to index 0 (3 s) and repeat. With n = 1 and no break,
        /// the method still sleeps 5 s before returning.
        /// </summary>
        public static bool OrderStatus_Query(ref PublicInterface.InterfaceModel.FPKJXXBack fpkjBack, int n, out string error)
        {
            error = "";

            // Pause lengths in seconds; the two last entries are 24 * 60 * 60 = 86400.
            var TimeArray = new[] { 3, 5, 10, 30, 120, 120, 300, 24 * 60 * 60, 24 * 60 * 60 };

            int index = 0;
            bool IsTure = false;
            do
            {
                // kplx 3, 4 and 5 are looked up as void records through GetSingleFPXX on the
                // single date kprq. For "3" the code and number are blanked, so only the serial
                // number can match.
                if (fpkjBack.kplx == "3" || fpkjBack.kplx=="4"|| fpkjBack.kplx=="5")
                {
                    var ddDetail = new InterfaceModel.nono.nnkpreslist();
                    IsTure = GetSingleFPXX(fpkjBack.nsrsbh, fpkjBack.kprq, fpkjBack.kprq, fpkjBack.kplx == "3" ? "" : fpkjBack.fp_dm, fpkjBack.kplx == "3" ? "" : fpkjBack.fp_hm, PublicVar.ChangeFPZLLetter(fpkjBack.fpzl_dm), fpkjBack.fpqqlsh, out ddDetail);
                    if (!IsTure) break;
                    // Any status other than the three listed gives code "0000" with an empty
                    // message.
                    switch (ddDetail.c_status)
                    {
                        case "作废中":
                            fpkjBack.ddzt_code = "1001";
                            fpkjBack.ddzt_msg = "作废中";
                            break;
                        case "已作废":
                            fpkjBack.ddzt_code = "4000";
                            fpkjBack.ddzt_msg = "作废成功";
                            break;
                        case "作废失败":
                            fpkjBack.ddzt_code = "2100";
                            fpkjBack.ddzt_msg = "作废失败";
                            break;
                        default:
                            fpkjBack.ddzt_code = "0000";
                            fpkjBack.ddzt_msg = "";
                            break;
                    }
                    // The update time is fetched only after a confirmed void; a failed detail
                    // fetch leaves gxsj as it was.
                    if(fpkjBack.ddzt_code == "4000")
                    {
                        var det = new InterfaceModel.nono.detaildata();
                        if (nuonuo.Business.InvoiceQueryService.getGoodsdetail(fpkjBack.nsrsbh, ddDetail.c_fpqqlsh, ref error, ref det))
                            fpkjBack.gxsj = det.invoice.updateTime;
                    }
                    // Any status except "作废中" ends polling; an in-progress void goes on to the
                    // next round.
                    if (IsTure && ddDetail.c_status != "作废中")
                        break;
                }
                else
                {
                    var orderStatus = new InterfaceModel.nono.kpjgdata();
                    // Other kplx values query the issuing result by serial number; a failed call
                    // ends the loop and returns false.
                    IsTure = nuonuo.Business.nnkp.kpjg(fpkjBack.nsrsbh, ref error, fpkjBack.fpqqlsh, ref orderStatus);

                    if (!IsTure) break;

                    // fp_dm, fp_hm and fpqqlsh are replaced by the values the service returns, so
                    // later calls in this round use them.
                    fpkjBack.ddzt_code = TransCode(orderStatus.status);
                    fpkjBack.fp_dm = orderStatus.fpdm;
                    fpkjBack.fp_hm = orderStatus.fphm;
                    fpkjBack.fpqqlsh = orderStatus.fpqqlsh;
                    var det = new InterfaceModel.nono.detaildata();
                    // When the detail fetch fails, the round is not ended and polling continues
                    // after the pause.
                    if (nuonuo.Business.InvoiceQueryService.getGoodsdetail(fpkjBack.nsrsbh, fpkjBack.fpqqlsh, ref error, ref det))
                    {
                        fpkjBack.kplx = det.invoice.invoiceType;
                        fpkjBack.pdf_url = det.invoice.pdfUrl;
                        fpkjBack.fpzl_dm = PublicVar.ChangeFPZLDM(det.invoice.invoiceLine);
                        fpkjBack.gxsj = det.invoice.updateTime;
                        // Any final status ends the loop, but kprq is refreshed only on
                        // completion. The GetSingleFPXX lookup that follows only sets ddzt_msg to
                        // the invoice_exception text and cannot change the return value.
                        if (orderStatus.status != "开票中")
                        {
                            if (orderStatus.status == "开票完成")
                                fpkjBack.kprq = det.invoice.invoiceDate;


                            var query = new InterfaceModel.nono.querynnkp();
                            query.buyerName = det.invoice.buyerName;
                            query.dateStart = det.invoice.addTime.Substring(0, 10);
                            query.dateEnd= det.invoice.addTime.Substring(0, 10);
                            query.invoiceLine = det.invoice.invoiceLine;
                            query.pCount = "100";
                            var ddxx = new InterfaceModel.nono.nnkpreslist();
                            if(GetSingleFPXX(fpkjBack.nsrsbh, fpkjBack.kprq, fpkjBack.kprq,fpkjBack.fp_dm,fpkjBack.fp_hm, PublicVar.ChangeFPZLLetter(fpkjBack.fpzl_dm), fpkjBack.fpqqlsh,out ddxx))
                                fpkjBack.ddzt_msg = ddxx.invoice_exception;
                            break;
                        }
                    }

                }
                // Wraps after index 9 % 9 == 0, so the tenth pause reuses TimeArray[0].
                index++;
                if (index % TimeArray.Length == 0)
                    index = 0;
                n--;
                System.Threading.Thread.Sleep(TimeArray[index] * 1000);
            }
            while (n > 0);
           

            // Reflects only the last service call. It can be true after n rounds even if the
            // invoice is still in progress, so callers must check ddzt_code.
            return IsTure;
        }

        /// <summary>
        /// kplx "3" takes the path that looks up the next code and number and calls kbzf; any other
        /// value finds the issued invoice and calls ykzf. The four outputs stay empty unless the
        /// follow-up status round succeeds.
        /// </summary>
        public static bool FPZF_Submit(PublicInterface.InterfaceModel.FPZFXX fpzf, out string kplx, out string zfsj, out string ddztCode,out string ddztMsg)
        {
            kplx = "";zfsj = "";ddztCode = "";ddztMsg = "";
            bool IsTure = false;
            if (fpzf.kplx == "3")
            {
                // An fjh longer than 5 characters is matched against machineCode, otherwise
                // against extNum. For example, "12345" is compared with extNum.
                var ddkpxx = PublicVar.PZXX_Data.FirstOrDefault(x => (fpzf.fjh.Length > 5 ? x.machineCode == fpzf.fjh : x.extNum == fpzf.fjh));
                if (ddkpxx == null)
                {
                    ddztMsg = "未找到对应的开票机号配置";
                    return false;
                }
                var DistrictCode = ddkpxx.kpServerOs;

                var TaxClearCardVoList = ddkpxx.reportTaxClearCardVoList.FirstOrDefault(x => x.invoiceLine == PublicVar.ChangeFPZLLetter(fpzf.fpzl_dm));


                var getfphmResult = new List<InterfaceModel.nono.getfphmdata>();
                nuonuo.Business.nnkp.getfphm(fpzf.nsrsbh,ref ddztMsg,ddkpxx.extNum, TaxClearCardVoList.machineCode, TaxClearCardVoList.invoiceLine, DistrictCode, ref getfphmResult);

                List<InterfaceModel.nono.queryfphmdata> queryfphmResult = new List<InterfaceModel.nono.queryfphmdata>();
                IsTure = nuonuo.Business.nnkp.queryfphm(fpzf.nsrsbh, ref ddztMsg, ddkpxx.extNum, TaxClearCardVoList.machineCode, TaxClearCardVoList.invoiceLine, ref queryfphmResult);
                // The last entry returned by queryfphm is the one handed to kbzf.
                var q = queryfphmResult.LastOrDefault();
                if (!IsTure) return IsTure;

                var serialNo = "";
                IsTure = nuonuo.Business.nnkp.kbzf(fpzf.nsrsbh, ref ddztMsg,q, ref serialNo);

                if (IsTure)
                {
                    var fpqqlsh = serialNo;
                    var fpdm = "";
                    var fphm = "";
                    // Starts from the kbzf serial number, and fpqqlsh, fpdm and fphm may come back
                    // changed through ref.
                    IsTure = nuonuo.Business.nnkp.kbzfcx(fpzf.nsrsbh,ref fpdm,ref  fpqqlsh, ref fphm);
                    if (IsTure)
                    {
                        var fpkjBack = new PublicInterface.InterfaceModel.FPKJXXBack();
                        fpkjBack.kplx =fpzf.kplx;
                        fpkjBack.nsrsbh= fpzf.nsrsbh;
                        // Today's date and kplx "3" send OrderStatus_Query down its void branch,
                        // which searches by serial number alone.
                        fpkjBack.kprq= DateTime.Now.ToString("yyyy-MM-dd");
                        fpkjBack.fpqqlsh = fpqqlsh;
                        if (OrderStatus_Query(ref fpkjBack, 1,out ddztMsg))
                        {
                            kplx = fpzf.kplx;
                            zfsj = fpkjBack.gxsj;
                            ddztCode = fpkjBack.ddzt_code;
                            ddztMsg = fpkjBack.ddzt_msg;
                        }
                    }
                    // On kbzf success this replaces whatever the status round wrote. For example,
                    // serial "A1", code "044" and number "0001" give "A1-044-0001".
                    ddztMsg = serialNo+"-"+ q.nextInvoiceCode+"-"+q.nextInvoiceNum;
                }
            }
            else
            {
                var fpInfo = new InterfaceModel.nono.nnkpreslist();
                // Looks up the issued invoice by code and number, or by serial number, on the
                // given date; the found record is what ykzf receives.
                IsTure = GetSingleFPXX(fpzf.nsrsbh, fpzf.kprq, fpzf.kprq, fpzf.fp_dm, fpzf.fp_hm, PublicVar.ChangeFPZLLetter(fpzf.fpzl_dm), fpzf.fpqqlsh, out fpInfo);
                if (IsTure)
                {
                    string serialNumber = "";
                    IsTure = nuonuo.Business.nnkp.ykzf(fpzf.nsrsbh, ref ddztMsg,fpInfo, ref serialNumber);
                    if (IsTure)
                    {
                       
                        var fpkjBack = new PublicInterface.InterfaceModel.FPKJXXBack();
                        fpkjBack.nsrsbh = fpzf.nsrsbh;
                        fpkjBack.fp_dm = fpzf.fp_dm;
                        fpkjBack.fp_hm = fpzf.fp_hm;
                        fpkjBack.kplx = fpzf.kplx;
                        // The status round searches on the found invoice's own time, and kplx
                        // decides which branch of OrderStatus_Query runs.
                        fpkjBack.kprq = fpInfo.invoice_time;
                        fpkjBack.fpzl_dm = fpzf.fpzl_dm;
                        fpkjBack.fpqqlsh = fpzf.fpqqlsh;
                        if (OrderStatus_Query(ref fpkjBack, 1, out ddztMsg))
                        {
                            kplx = fpzf.kplx;
                            zfsj = fpkjBack.gxsj;
                            ddztCode = fpkjBack.ddzt_code;
                            ddztMsg = fpkjBack.ddzt_msg;
                        }
                    }
                }
                else
                {
                    ddztMsg = "未成功获取到发票信息";
                    IsTure = false;
                }
            }
            return IsTure;
        }

        /// <summary>
        /// Pages querykp results 20 at a time over the date range, narrowed by fphmStart and
        /// invoice line. The loop stops on a match, a failed call, or once current * pCount reaches
        /// aCount. For example, aCount 45 reads pages 1 (20), 2 (40) and 3 (60 ≥ 45). If nothing
        /// matches, it returns false and ddxx stays a fresh empty object.
        /// </summary>
        private static bool GetSingleFPXX(string nsrsbh,string datestart, string dateend, string fpdm, string fphm, string fpzldm,string fpqqlsh,out InterfaceModel.nono.nnkpreslist ddxx)
        {
            ddxx = new InterfaceModel.nono.nnkpreslist();
            var iscontin = true;
            var IsTure = false;
            string error = "";
           
            int current = 1;int pCount = 20;

            do
            {
                var query = new InterfaceModel.nono.querynnkp();
                query.time_type = "1";
                query.dateStart = datestart;
                query.dateEnd = dateend;
                query.fphmStart = fphm;
                query.invoiceLine = PublicVar.ChangeFPZLLetter(fpzldm);
                query.pCount = pCount.ToString();
                query.current = current.ToString();
                var Uo = new InterfaceModel.nono.nnkpresdata();

                var tar = new InterfaceModel.nono.nnkpreslist();


                if (nuonuo.Business.InvoiceQueryService.querykp(nsrsbh, query,ref error, ref Uo))
                {
                    // A non-empty fpqqlsh wins because its result overwrites the code-and-number
                    // match. If neither is given, tar keeps its fresh instance, which is not null,
                    // so the first successful page returns true with an empty record.
                    if (!string.IsNullOrEmpty(fpdm) && !string.IsNullOrEmpty(fphm))
                        tar = Uo.list.FirstOrDefault(x => x.fpdm == fpdm && x.fphm == fphm);
                    if (!string.IsNullOrEmpty(fpqqlsh))
                        tar = Uo.list.FirstOrDefault(x => x.c_fpqqlsh == fpqqlsh);
                    if (tar != null)
                    {
                        ddxx = tar;
                        IsTure = true;
                        break;
                    }
                    // int.Parse throws when aCount is null or not numeric.
                    if (int.Parse(Uo.aCount) <= current * pCount)
                        iscontin = false;
                }
                else
                    iscontin = false;
                current++;
            }
            while (iscontin);

            return IsTure;
        }

        /// <summary>
        /// 调用诺诺网发票中台的发票查询接口查询发票信息
        /// </summary>
        /// <param name="nsrsbh">纳税人税号</param>
        /// <returns></returns>
        public static bool InvoiceData_Query(string nsrsbh, string fjh, string fp_dm, string fp_hm, string fpzl_dm, DateTime kprqq, DateTime kprqz, Func<int, int, List<FPKJXX>, int> func, out string error)
        {
            // Pages 20 invoices per querykp call. Only list items whose invoiceLine is in
            // FPZLListNuo and whose goods detail loads are converted to FPKJXX; the rest are
            // dropped. A failed querykp returns false at once, even after earlier pages reached
            // the callback.
            var IsTure = false;
            bool IsContinue = false;
            error = "";

            var current = 1;
            var pCount = 20;
            do
            {
                var query = new InterfaceModel.nono.querynnkp();
                query.time_type = "1";
                query.dateStart = kprqq.ToString("yyyy-MM-dd");
                query.dateEnd = kprqz.ToString("yyyy-MM-dd");
                query.pCount = pCount.ToString();
                query.current = current.ToString();
                var Uo = new InterfaceModel.nono.nnkpresdata();
                IsTure = nuonuo.Business.InvoiceQueryService.querykp(nsrsbh, query,ref error, ref Uo);
                if (IsTure)
                {
                    IsContinue = true;
                    var PageQueryList = new List<PublicInterface.InterfaceModel.FPKJXX>();
                    foreach (var ddfp in Uo.list)
                    {
                        if (PublicVar.FPZLListNuo.Contains(ddfp.invoiceLine))
                        {
                            var det = new InterfaceModel.nono.detaildata();
                            if (nuonuo.Business.InvoiceQueryService.getGoodsdetail(nsrsbh, ddfp.c_fpqqlsh,ref error, ref det))
                            {
                                var ddmx = det.invoice;
                                var fp = new PublicInterface.InterfaceModel.FPKJXX();
                                fp.fpqqlsh = ddfp.c_fpqqlsh;
                                fp.hzfpxxbbh = "";
                                fp.nsrmc = "";
                                fp.nsrsbh = nsrsbh;
                                fp.fjh = fjh;
                                fp.sgbz = "";
                                fp.bmb_bbh = "";
                                fp.xhfmc = ddmx.saleName;
                                fp.xhf_nsrsbh = ddmx.sellerTaxNo;
                                fp.xhf_dzdh = ddmx.sellerAddress;
                                fp.xhf_yhzh = ddmx.sellerBandAccount;
                                fp.ghfmc = ddmx.buyerName;
                                fp.ghf_nsrsbh = ddmx.taxNo;
                                fp.ghf_dzdh = ddmx.address;
                                fp.ghf_yhzh = ddmx.bankAccount;
                                fp.ghf_email = ddmx.notifyEmail;
                                fp.ghf_sj = ddmx.phone;
                                fp.kpy = ddmx.clerk;
                                fp.sky = ddmx.payee;
                                fp.fhr = ddmx.checker;
                                fp.kplx = ddmx.invoiceType;
                                fp.fpzl_dm = PublicVar.ChangeFPZLDM(ddmx.invoiceLine);
                                fp.yfp_dm = "";
                                fp.yfp_hm = "";
                                // The list flag is "1" only for lines "s" or "c" with more than 8
                                // detail rows; for example, 9 rows on "s" give "1".
                                fp.qd_bz = (ddmx.invoiceLine == "s" || ddmx.invoiceLine == "c") && ddmx.details.Count > 8 ? "1" : "0";
                                fp.kphjje = ddmx.orderAmount;
                                fp.hjbhsje = ddmx.excludingTaxAmount;
                                fp.hjse = ddmx.taxAmount;
                                fp.bz = ddmx.remark;
                                fp.fp_dm = ddmx.invoiceCode;
                                fp.fp_hm = ddmx.invoiceNumber;
                                fp.kprq = ddmx.invoiceTime;
                                fp.zfsj = ddmx.updateTime;
                                // chbz is "0" only for invoiceType "2"; every other type gives
                                // "1".
                                fp.chbz = ddmx.invoiceType == "2" ? "0" : "1";
                                fp.ychje = ddmx.excludingTaxAmount;
                                fp.pdf_url = ddmx.pdfUrl;
                                fp.jym = "";

                                // Valid status "3" means success and "-1" failure with the
                                // service's exception text; anything else is reported as still
                                // being processed.
                                if (ddfp.invoiceValidStatus == "3")
                                {
                                    fp.ddzt_code = "4000";
                                    fp.ddzt_msg = "开具成功";
                                }
                                else if (ddfp.invoiceValidStatus == "-1")
                                {
                                    fp.ddzt_code = "2100";
                                    fp.ddzt_msg = ddfp.invoice_exception;
                                }
                                else
                                {
                                    fp.ddzt_code = "1001";
                                    fp.ddzt_msg = "正在受理";
                                }
                                fp.SYH = "";
                                fp.SCBZ = "";

                                var mxList = new List<PublicInterface.InterfaceModel.FPKJMX>();
                                // For invoice line "r", unit price and amount take the
                                // tax-inclusive values; other lines use the tax-free ones.
                                foreach (var mx in ddmx.details)
                                    mxList.Add(new PublicInterface.InterfaceModel.FPKJMX()
                                    {
                                        fphxz = "",
                                        xmmc = mx.goodsName,
                                        xmdw = mx.unit,
                                        ggxh = mx.specAndTypes,
                                        xmsl = mx.number,
                                        xmdj =ddmx.invoiceLine == "r"? mx.price: mx.taxFreePrice,
                                        spbm = "",
                                        yhzcbs = "",
                                        lslbs = mx.zeroTaxRateFlag,
                                        zzstsgl = "",
                                        xmje =ddmx.invoiceLine == "r"? mx.taxAmount:mx.taxFreeAmount,
                                        sl = mx.taxRate,
                                        se = mx.tax,
                                        hsdj = mx.price,
                                        hsje = mx.taxAmount,
                                        kce = mx.deductions
                                    });
                                fp.fpkjmx = mxList;


                                PageQueryList.Add(fp);
                            }
                        }

                    }

                    // When both code and number are given, the page shrinks to that one match or
                    // to nothing. The callback still runs, so it can see 0 items alongside the
                    // full aCount.
                    if (!string.IsNullOrEmpty(fp_dm)&&!string.IsNullOrEmpty(fp_hm))
                    {
                        var ddfp = PageQueryList.FirstOrDefault(x => x.fp_dm == fp_dm && x.fp_hm == fp_hm);
                        PageQueryList.Clear();
                        if(ddfp!=null)
                            PageQueryList.Add(ddfp);
                    }


                    // A return of -1 from the callback stops paging, and the method returns true
                    // because this page succeeded.
                    var iscon = func(int.Parse(Uo.aCount), PageQueryList.Count, PageQueryList);
                    if (iscon == -1)
                        break;

                }
                else
                    return false;
                // Stops once the pages read exceed aCount. For example, aCount 45 reads pages 1, 2
                // and 3 (60 > 45), while aCount 40 also asks for page 3 because 40 is not greater
                // than 40.
                if (current*pCount > int.Parse(Uo.aCount))
                    break;
                current++;
            }
            while (IsTure);

            return IsContinue;

        }

    }
}
