/*
 * Wraps a remote H5 invoicing service. It maps local invoice records (FPKJXX, FPZFXX) onto request
 * models, submits issue or void requests through H5_Invoice_Req, and polls order status with
 * growing sleeps until a final code appears or the attempt limit runs out. The three-argument
 * FPKJ_Submit chains submission and one status poll, using the serial number the ref overload
 * fills in. InvoiceData_Query pages through issued invoices 50 at a time and maps them back to
 * FPKJXX. BackState_Query runs an endless background loop over the shared
 * BackStateInfo.PublicBackState list, querying each pending item on its own schedule and reporting
 * results through a callback.
 */
using PublicInterface.InterfaceModel;
using Saas_H5_Interface.H5_Saas.SaaSHttpFile;
using Saas_H5_Interface.H5_Saas.SaaSJsonModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using PublicInterface;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Saas_H5_Interface.H5_Saas
{
    class H5_Invoice
    {
        /// <summary>
        /// 获取发票流水号
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <returns>发票流水号=纳税人识别号后八位+32位流水（去除-）</returns>
        public static string NewFpqqlsh(string nsrsbh = "")
        {
            // Keeps at most the last 8 characters of nsrsbh and appends a 32-digit hex GUID
            // without hyphens. An 18-character nsrsbh gives 8 + 32 = 40 characters, and the
            // default empty string gives only the 32 GUID digits.
            return (nsrsbh.Length > 8 ? nsrsbh.Substring(nsrsbh.Length - 8, 8) : nsrsbh) + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// 提交发票
        /// </summary>
        /// <param name="fpjk">发票申请容器</param>
        /// <param name="error">返回error</param>
        /// <returns></returns>
        public static bool FPKJ_Submit(ref FPKJXX fpjk, out string error)
        {
            // For red-letter invoices (kplx "2") whose fjh has at most 5 characters, CHYY.txt is
            // written into the local client's per-taxpayer folder first. Errors there are
            // swallowed and do not stop submission.
            if (fpjk.kplx == "2" && fpjk.fjh.Length <= 5)
                UpdateJspChyy(fpjk.nsrsbh, fpjk.fjh);
            error = "";
            // A serial number supplied by the caller is kept. Otherwise a new one is generated and
            // written back through ref, which the other overload relies on to poll the same order.
            fpjk.fpqqlsh = string.IsNullOrWhiteSpace(fpjk.fpqqlsh) ? NewFpqqlsh(fpjk.nsrsbh) : fpjk.fpqqlsh;

            H5_Invoice_IssueItem invoice = new H5_Invoice_IssueItem();
            invoice.fpqqlsh = fpjk.fpqqlsh;
            // The order number is the local time to the second, so two submissions within the same
            // second share a ddh.
            invoice.ddh = DateTime.Now.ToString("yyyyMMddHHmmss");
            invoice.cplx = "0"; //产品类型 0：企业标准版
            // Only types 51 and 52 get jffs "1". The same pair also selects the Invoice_Issue path
            // below and changes tschbz.
            invoice.jffs = fpjk.fpzl_dm == "51" || fpjk.fpzl_dm == "52" ? "1" : "0"; //缴费方式 0后付 1预付

            #region 发票公共内容

            invoice.hzfpxxbbh = fpjk.hzfpxxbbh;
            invoice.nsrmc = fpjk.nsrmc;
            invoice.nsrsbh = fpjk.nsrsbh;
            invoice.fjh = fpjk.fjh;
            invoice.dkbz = "0";
            // An sgbz of "2" is sent as empty; any other value passes through unchanged.
            invoice.sgbz = fpjk.sgbz == "2" ? "" : fpjk.sgbz;
            invoice.pydm = "000001";
            // Uses the first detail line's name, so fpkjmx needs at least one item or this indexer
            // throws.
            invoice.kpxm = fpjk.fpkjmx[0].xmmc;
            invoice.bmb_bbh = fpjk.bmb_bbh;
            invoice.xhfmc = fpjk.xhfmc;
            invoice.xhf_nsrsbh = fpjk.xhf_nsrsbh;
            invoice.xhf_dzdh = fpjk.xhf_dzdh;
            invoice.xhf_yhzh = fpjk.xhf_yhzh;
            // Buyer type is "03" when the buyer tax number is blank or the buyer name has 4 or
            // fewer characters, otherwise "01". For example, a 3-character name still yields "03"
            // even when a tax number is present.
            invoice.ghfqylx = string.IsNullOrWhiteSpace(fpjk.ghf_nsrsbh) || fpjk.ghfmc.Length <= 4 ? "03" : "01";
            // For type 41 the buyer name is cut to 80 characters, alongside the 40-character cut
            // on item names below.
            invoice.ghfmc = fpjk.fpzl_dm == "41" && fpjk.ghfmc.Length > 80 ? fpjk.ghfmc.Substring(0, 80) : fpjk.ghfmc;
            invoice.ghf_nsrsbh = fpjk.ghf_nsrsbh;
            invoice.ghf_dzdh = fpjk.ghf_dzdh;
            invoice.ghf_yhzh = fpjk.ghf_yhzh;
            invoice.ghf_email = fpjk.ghf_email;
            invoice.ghf_sj = fpjk.ghf_sj;
            invoice.kpy = fpjk.kpy;
            invoice.sky = fpjk.sky;
            invoice.fhr = fpjk.fhr;
            invoice.kplx = fpjk.kplx;
            invoice.fpzl_dm = fpjk.fpzl_dm;
            invoice.yfp_dm = fpjk.yfp_dm;   //原发票代码（开票类型=2 红票时传）
            invoice.yfp_hm = fpjk.yfp_hm;   //原发票号码（开票类型=2 红票时传）
            invoice.qd_bz = fpjk.qd_bz;     //清单标志
            invoice.chyy = fpjk.kplx == "2" ? "1" : "";   // 填开红字发票：1
            // Set to "1" only for red invoices outside types 51 and 52. Red invoices of 51 or 52,
            // and all blue invoices, send "0".
            invoice.tschbz = fpjk.kplx == "2" && fpjk.fpzl_dm != "51" && fpjk.fpzl_dm != "52" ? "1" : "0";  //填开红字发票必填，1：填开时无法关联蓝票
            invoice.kphjje = fpjk.kphjje;
            invoice.hjbhsje = fpjk.hjbhsje;
            invoice.hjse = fpjk.hjse;
            invoice.bz = fpjk.bz;
            invoice.dybz = "0";
            invoice.cxkpbz = "0";
            invoice.sslkjly = fpjk.sslkjly ?? "";
            #endregion
            #region 发票商品明细
            List<H5_Invoice_GoodsList> xmxxs = new List<H5_Invoice_GoodsList>();
            foreach (var item in fpjk.fpkjmx)
            {
                H5_Invoice_GoodsList goods = new H5_Invoice_GoodsList();
                goods.fphxz = item.fphxz;
                goods.xmmc = fpjk.fpzl_dm == "41" && item.xmmc.Length > 40 ? item.xmmc.Substring(0, 40) : item.xmmc;
                goods.xmdw = item.xmdw;
                goods.ggxh = item.ggxh;
                goods.xmsl = item.xmsl;
                // Type 41 lines are sent tax-inclusive: hsbz "1" selects hsdj and hsje as price
                // and amount. All other types send the tax-exclusive xmdj and xmje.
                goods.hsbz = fpjk.fpzl_dm == "41" ? "1" : "0";  //1：含税，0：不含税
                goods.xmdj = goods.hsbz == "1" ? item.hsdj : item.xmdj;
                goods.spbm = item.spbm;
                goods.yhzcbs = item.yhzcbs;
                goods.lslbs = item.lslbs;
                goods.zzstsgl = item.zzstsgl;
                goods.xmje = goods.hsbz == "1" ? item.hsje : item.xmje;
                goods.sl = item.sl;
                goods.se = item.se;
                // A deduction of "0" is sent as empty.
                goods.kce = item.kce == "0" ? "" : item.kce;
                xmxxs.Add(goods);
            }
            #endregion
            #region 发票开具提交
            StringBuilder result = new StringBuilder();
            bool issubmit;
            if (fpjk.fpzl_dm == "51" || fpjk.fpzl_dm == "52") //数电专发票
            {
                H5_Invoice_IssueE issueE = new H5_Invoice_IssueE();
                // Only the 51/52 request sets spbmjc_bz, on the header object before it is
                // attached.
                invoice.spbmjc_bz = "1";
                issueE.hddz = "";
                issueE.fpkjxx_fptxx = invoice;
                issueE.fpkjxx_xmxxs = xmxxs;

                issubmit = H5_Invoice_Req.Invoice_Issue(issueE, out result);
            }
            else
            {
                H5_Invoice_Issue issue = new H5_Invoice_Issue();
                issue.hddz = "";
                issue.fpkjxx_fptxx = invoice;
                issue.fpkjxx_xmxxs = xmxxs;

                issubmit = H5_Invoice_Req.Invoice_Issue_Paper(issue, out result);
            }
            // On failure the service's response text becomes the error; on success error stays
            // empty.
            if (!issubmit)
                error = result.ToString();
            #endregion
            return issubmit;
        }

        /// <summary>
        /// 提交发票
        /// </summary>
        /// <param name="fpjk">发票申请容器</param>
        /// <param name="fpkjBack">发票提交返回结果容器</param>
        /// <param name="error">返回error</param>
        /// <returns></returns>
        public static bool FPKJ_Submit(FPKJXX fpjk, out FPKJXXBack fpkjBack, out string error)
        {
            fpkjBack = null;
            // Passing the local parameter by ref lets the generated fpqqlsh reach the status query
            // below.
            bool issubmit = FPKJ_Submit(ref fpjk, out error);
            if (issubmit) //开票提交
            {
                // Polls only once (n = 1) after a successful submit, so fpkjBack holds whatever
                // status that single query returned, final or not.
                issubmit = OrderStatus_Query(fpjk.fpqqlsh, fpjk.nsrsbh, fpjk.fjh, 1, out fpkjBack, out error);
            }
            return issubmit;
        }

        /// <summary>
        /// 订单状态查询
        /// </summary>
        /// <param name="fpqqlsh"></param>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="n">查询次数</param>
        /// <param name="fpkjBack"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool OrderStatus_Query(string fpqqlsh, string nsrsbh, string fjh, int n, out FPKJXXBack fpkjBack, out string error)
        {
            fpkjBack = null;
            error = "";
            StringBuilder stringBuilder = new StringBuilder();
            // Sleep intervals in seconds. The index is advanced before sleeping, so the first wait
            // is 5 s, then 10, 30, 120 and so on. After the second 86400 entry the index wraps to
            // 0 and the 3 s entry is used.
            int[] st = new int[] { 3, 5, 10, 30, 120, 120, 300, 86400, 86400 };     //查询间隔时间
            bool issubmit = false;
            int s = 0;
            // This is a do-while, so at least one query runs even when n is 0 or less.
            do
            {
                issubmit = H5_Invoice_Req.OrderStatus_Query(fpqqlsh, nsrsbh, fjh, out stringBuilder);
                if (issubmit)
                {
                    fpkjBack = JsonConvert.DeserializeObject<FPKJXXBack>(stringBuilder.ToString());
                    // Codes 4000, 2100 and 3001 end polling early; any other code counts as still
                    // pending.
                    if (fpkjBack.ddzt_code == "4000" || fpkjBack.ddzt_code == "2100" || fpkjBack.ddzt_code == "3001")
                        break;
                }
                else
                {
                    // A failed request stops polling and returns false with the response text as
                    // the error. fpkjBack keeps the last successful parse, or null.
                    error = stringBuilder.ToString();
                    break;
                }
                s++;
                if (s % st.Length == 0)
                    s = 0;
                n--;
                // The sleep also runs after the last attempt. With n = 3 and no final code, the
                // queries are 5 s and 10 s apart, and a further 30 s passes before the method
                // returns true with the pending status.
                Thread.Sleep(st[s] * 1000);
            } while (n > 0);
               
            // True means the last request succeeded, not that the order reached a final state; the
            // caller has to check fpkjBack.ddzt_code.
            return issubmit;
        }
        /// <summary>
        /// 发票作废
        /// </summary>
        /// <param name="fpzf">作废容器</param>
        /// <param name="kplx">返回开票类型</param>
        /// <param name="zfsj">返回作废时间</param>
        /// <param name="ddztCode">返回订单状态</param>
        /// <param name="ddztMsg">返回订单描述</param>
        /// <returns></returns>
        public static bool FPZF_Submit(FPZFXX fpzf, out string kplx, out string zfsj, out string ddztCode, out string ddztMsg)
        {
            // Outputs start empty so that every exit path leaves them defined.
            kplx = "";
            zfsj = "";
            ddztCode = "";
            ddztMsg = "";
            H5_InvoiceVoid_Accept accept = new H5_InvoiceVoid_Accept();
            accept.fpqqlsh = fpzf.fpqqlsh;
            accept.ptsbm = _51CaToken.PlatformCode;
            accept.ddh = fpzf.ddh;
            accept.nsrsbh = fpzf.nsrsbh;
            accept.fjh = fpzf.fjh;
            accept.nsrmc = fpzf.nsrmc;
            accept.bmb_bbh = fpzf.bmb_bbh;
            accept.xhf_nsrsbh = fpzf.xhf_nsrsbh;
            accept.xhfmc = fpzf.xhfmc;
            accept.xhf_dzdh = fpzf.xhf_dzdh;
            accept.xhf_yhzh = fpzf.xhf_yhzh;
            accept.kpy = fpzf.kpy;
            accept.sky = fpzf.sky;
            accept.fhr = fpzf.fhr;
            accept.kplx = fpzf.kplx;
            accept.fpzl_dm = fpzf.fpzl_dm;
            accept.fp_dm = fpzf.fp_dm;
            accept.fp_hm = fpzf.fp_hm;
            StringBuilder result = new StringBuilder();
            // An accepted void request is followed by up to three status polls, about 45 s of
            // sleeps when no final code appears, before the outputs are filled.
            bool reqVoid = H5_Invoice_Req.FPZF_Submit(accept, out result);
            if (reqVoid)
            {
                FPKJXXBack fPKJXXBack;
                // If polling fails, its error text lands in ddztMsg and the other outputs stay
                // empty.
                reqVoid = OrderStatus_Query(fpzf.fpqqlsh, fpzf.nsrsbh, fpzf.fjh, 3, out fPKJXXBack, out ddztMsg);
                if (reqVoid)
                {
                    kplx = fPKJXXBack.kplx;
                    zfsj = fPKJXXBack.gxsj;
                    ddztCode = fPKJXXBack.ddzt_code;
                    ddztMsg = fPKJXXBack.ddzt_msg;
                }
            }
            else
            {
                ddztMsg = result.ToString();
            }
            return reqVoid;
        }

        /// <summary>
        /// 发票请求查询
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">分机号</param>
        /// <param name="fp_dm">发票代码</param>
        /// <param name="fp_hm">发票号码</param>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <param name="kprqq">开票日期起</param>
        /// <param name="kprqz">开票日期止</param>
        /// <param name="fpxx">发票数据</param>
        /// <param name="error">返回error</param>
        /// <returns></returns>
        public static bool InvoiceData_Query(string nsrsbh, string fjh, string fp_dm, string fp_hm,
            string fpzl_dm, DateTime kprqq, DateTime kprqz,
            Func<int, int, bool> func, out List<FPKJXX> fpxx, out string error)
        {
            // Results build up across pages. When a page fails or the callback aborts, the out
            // list still holds the earlier pages.
            fpxx = new List<FPKJXX>();
            error = "";
            StringBuilder stringBuilder = new StringBuilder();
            int index = 0;
            // index is the offset of the next page and size the page length. index is advanced
            // right after each request, so it equals the number of rows requested so far.
            int size = 50;
            bool status = false;
            do
            {
                status = H5_Invoice_Req.InvoiceData_Query(nsrsbh, fjh, fpzl_dm, kprqq.ToString("yyyyMMddHHmmss"), kprqz.ToString("yyyyMMddHHmmss"), index, size, out stringBuilder);
                index += size;
                if (status)
                {
                    H5_Invoice_Query query = JsonConvert.DeserializeObject<H5_Invoice_Query>(stringBuilder.ToString());
                    string fpzs = query.fpzs;
                    int iFnum = 0;
                    // fpzs is the total count reported by the service. An unparsable value leaves
                    // 0, which ends the loop after the first page.
                    Int32.TryParse(fpzs, out iFnum);
                    foreach (var queue in query.fpxx)
                    {
                        FPKJXX fp = new FPKJXX();
                        fp.fpqqlsh = queue.fpqqlsh;
                        fp.kprq = queue.kprq;
                        fp.fjh = queue.fjh;

                        fp.xhfmc = queue.xhfmc;
                        fp.xhf_nsrsbh = queue.xhf_nsrsbh;
                        fp.xhf_dzdh = queue.xhf_dzdh;
                        fp.xhf_yhzh = queue.xhf_yhzh;

                        fp.ghfmc = queue.ghfmc;
                        fp.ghf_nsrsbh = queue.ghf_nsrsbh;
                        fp.ghf_dzdh = queue.ghf_dzdh;
                        fp.ghf_yhzh = queue.ghf_yhzh;
                        fp.ghf_email = queue.ghf_email;
                        fp.ghf_sj = queue.ghf_sj;

                        fp.kpy = queue.kpy;
                        fp.sky = queue.sky;
                        fp.fhr = queue.fhr;

                        fp.yfp_dm = queue.yfp_dm;
                        fp.yfp_hm = queue.yfp_hm;

                        fp.fpzl_dm = queue.fpzl_dm;
                        fp.kplx = queue.kplx;
                        fp.qd_bz = queue.qd_bz;

                        fp.nsrmc = queue.nsrmc;
                        fp.nsrsbh = queue.nsrsbh;

                        fp.bz = queue.bz;
                        fp.kphjje = queue.kphjje;
                        fp.hjbhsje = queue.hjbhsje;
                        fp.hjse = queue.hjse;

                        fp.zfsj = queue.zfsj;

                        fp.fp_dm = queue.fp_dm;
                        fp.fp_hm = queue.fp_hm;
                        fp.chbz = queue.chbz;
                        fp.ychje = queue.ychje;
                        fp.pdf_url = queue.pdf_url;
                        // The local status fields take the query's fpkj_zt and fpzt_ms values.
                        fp.ddzt_code = queue.fpkj_zt;
                        fp.ddzt_msg = queue.fpzt_ms;
                        fp.jym = queue.jym;
                        fp.bmb_bbh = queue.bmb_bbh;
                        fp.sgbz = queue.sgbz;
                        List<FPKJMX> fpkjMx = new List<FPKJMX>();
                        foreach (var xmxx in queue.fpkj_xmxxs)
                        {
                            FPKJMX mx = new FPKJMX();
                            mx.fphxz = xmxx.fphxz;
                            mx.ggxh = xmxx.ggxh;
                            mx.kce = xmxx.kce;
                            mx.lslbs = xmxx.lslbs;
                            mx.se = xmxx.se;
                            mx.sl = xmxx.sl;
                            mx.spbm = xmxx.spbm;
                            mx.xmdj = xmxx.xmdj;
                            mx.xmdw = xmxx.xmdw;
                            mx.xmje = xmxx.xmje;
                            mx.xmmc = xmxx.xmmc;
                            mx.xmsl = xmxx.xmsl;
                            mx.zzstsgl = xmxx.zzstsgl;
                            fpkjMx.Add(mx);
                        }
                        fp.fpkjmx = fpkjMx;
                        fpxx.Add(fp);
                    }
                    // The progress callback receives (offset after this page, total); e.g. with
                    // fpzs "120" it is called with (50,120), (100,120) and (150,120). Returning
                    // false aborts with "操作已停止".
                    if (func != null)
                    {
                        bool iscontinue = func.Invoke(index, iFnum);
                        if (!iscontinue)
                        {
                            error = "操作已停止";
                            return false;
                        }
                    }
                    // Paging stops once the offset reaches the reported total. The loop condition
                    // never ends the loop, because status is always true at this point.
                    if (index >= iFnum) break;
                }
                else
                {
                    error = stringBuilder.ToString();
                    return false;
                }
            } while (status);
            // fp_dm and fp_hm are not sent to the service. When both are given, the full
            // date-range result is narrowed locally to the first match, or emptied when nothing
            // matches.
            if (!string.IsNullOrEmpty(fp_dm) && !string.IsNullOrEmpty(fp_hm))
            {
                var newxx = fpxx.FirstOrDefault(x => x.fp_dm == fp_dm && x.fp_hm == fp_hm);
                fpxx.Clear();
                if (newxx != null)
                {
                    fpxx.Add(newxx);
                }
            }
            // An empty result is reported as failure with a default message, unless an error is
            // already set.
            if (fpxx.Count > 0) return true;
            else
            {
                if (string.IsNullOrEmpty(error))
                {
                    error = "查询条件下无发票数据";
                }
                return false;
            }
        }
        /// <summary>
        /// 手动控税并发送智能云服务后台状态查询
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">分机号</param>
        /// <param name="backInput">前次返回的结果明细</param>
        /// <param name="ActionMethod">返回结果后执行的回调函数，主要用于信息回写</param>
        public static void BackState_Query(string nsrsbh, string fjh, BackStateInput backInput = null, Action<BackStateTaxOutput> ActionMethod = null)
        {
            // A supplied backInput replaces the whole shared pending list. Without it, the loop
            // works on whatever BackStateInfo.PublicBackState already holds.
            if (backInput != null)
            {
                BackStateInfo.PublicBackState = backInput.mx;
            }
            // Each call starts a new background task that loops forever, so repeated calls run
            // several loops over the same shared list.
            Task task = new Task(() =>
            {
                while (true)
                {
                    // onError is reassigned for each item, so the catch block reschedules
                    // whichever item was being handled when an exception escaped.
                    Action onError = null;
                    try
                    {
                        foreach (var item in BackStateInfo.PublicBackState)
                        {
                            onError = () => { item.cxsj = DateTime.Now; item.cxcs++; };
                            if (item.ywlx == "1" || item.ywlx == "2")
                            {
                                //发票订单查询执行间隔（单位：秒）
                                int[] js = new[] { 3, 5, 10, 30, 120, 120, 300, 86400, 86400 };
                                // The wait depends on how many queries the item has already had,
                                // capped at the last entry. For example, cxcs 0 waits 3 s after
                                // cxsj, cxcs 4 waits 120 s, and cxcs 8 or more waits 86400 s.
                                int s = js[item.cxcs >= js.Length ? js.Length - 1 : item.cxcs];
                                if (DateTime.Now < item.cxsj.AddSeconds(s)) continue;
                                StringBuilder stringBuilder = new StringBuilder();
                                bool issuccess = H5_Invoice_Req.OrderStatus_Query(item.ywlsh, nsrsbh, fjh, out stringBuilder);
                                if (issuccess)
                                {
                                    JObject ob = (JObject)JsonConvert.DeserializeObject(stringBuilder.ToString());
                                    BackStateTaxOutput trt = new BackStateTaxOutput();
                                    trt.ywlx = item.ywlx;
                                    trt.ywlsh = item.ywlsh;
                                    trt.ywjgdm = ob["ddzt_code"].ToString();
                                    // For order queries ywjgms carries the full raw JSON response,
                                    // while the other branch copies only the response's ywjgms
                                    // field.
                                    trt.ywjgms = stringBuilder.ToString();
                                    trt.cxsj = DateTime.Now;
                                    // This is a post-increment: trt.cxcs gets the count before
                                    // this query (e.g. 2) while the item moves to 3.
                                    trt.cxcs = item.cxcs++;
                                    //调用回调函数
                                    ActionMethod?.Invoke(trt);
                                    //去除已查询的发票通知
                                    BackStateInfo.PublicBackState.Remove(item);
                                }
                                else
                                {
                                    // A failed request reschedules the item. Resetting cxsj and
                                    // raising cxcs makes the next attempt wait for the next,
                                    // longer interval.
                                    item.cxsj = DateTime.Now;
                                    item.cxcs++;
                                }
                            }
                            else
                            {
                                // Non-order items use a shorter table: waits of 3, 5 and 10 s,
                                // then every 30 s once cxcs reaches 3.
                                int[] js = new[] { 3, 5, 10, 30 };
                                int s = js[item.cxcs >= js.Length ? js.Length - 1 : item.cxcs];
                                if (DateTime.Now < item.cxsj.AddSeconds(s)) continue;
                                StringBuilder stringBuilder = new StringBuilder();
                                // The request body is built by string concatenation from nsrsbh,
                                // fjh and the item's ywlsh.
                                string msg = "{\"nsrsbh\":\"" + nsrsbh + "\",\"fjh\":\"" + fjh + "\",\"ywlsh\":\"" + item.ywlsh + "\"}";
                                bool issuccess = RequestHttpData.HttpResponseData("h5.taxControlOperationResult.query", msg, out stringBuilder, true);
                                if (issuccess)
                                {
                                    JObject ob = (JObject)JsonConvert.DeserializeObject(stringBuilder.ToString());
                                    BackStateTaxOutput trt = new BackStateTaxOutput();
                                    // Here the business type comes from the response instead of
                                    // the queued item.
                                    trt.ywlx = ob["ywlx"].ToString();
                                    trt.ywlsh = item.ywlsh;
                                    trt.ywjgdm = ob["ywjgdm"].ToString();
                                    trt.ywjgms = ob["ywjgms"].ToString();
                                    trt.cxsj = DateTime.Now;
                                    trt.cxcs = item.cxcs++;
                                    ActionMethod?.Invoke(trt);
                                    BackStateInfo.PublicBackState.Remove(item);
                                }
                                else
                                {
                                    item.cxsj = DateTime.Now;
                                    item.cxcs++;
                                }
                            }
                        }
                    }
                    catch
                    {
                        onError?.Invoke();
                    }
                    // Pauses 100 ms between passes over the list; items that are not yet due are
                    // skipped by the interval checks.
                    Thread.Sleep(100);
                }
            });

            task.Start();
        }
        
        /// <summary>
        /// 在开票软件目录下写入CHYY.txt（不存在时）
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        private static void UpdateJspChyy(string nsrsbh, string fjh)
        {
            // Any registry or file error is swallowed, so invoice submission continues regardless.
            try
            {
                // Does nothing unless the invoicing client's App Paths key exists under
                // HKEY_LOCAL_MACHINE.
                if (!Comm.RegEdit.KeyExist(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\alritec.skfp.exe"))
                {
                    return;
                }
                string skfpPath = Comm.RegEdit.ReadValue(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\alritec.skfp.exe", "Path");
                // The target folder is {Path}\Bin\{nsrsbh}.{fjh}, and nothing is written if that
                // folder is absent.
                skfpPath = string.Format(@"{0}\Bin\{1}.{2}", skfpPath, nsrsbh, fjh);
                if (!System.IO.Directory.Exists(skfpPath)) return;
                else
                {
                    skfpPath += @"\CHYY.txt";
                    // An existing CHYY.txt is left untouched; only a missing one is created,
                    // holding the single ASCII character 2.
                    if (!System.IO.File.Exists(skfpPath))
                    {
                        //创建文件并写值
                        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(skfpPath, false, Encoding.ASCII))
                        {
                            sw.Write("2");
                        }
                    }
                    return;
                }
            }
            catch { }
        }
    }
}
