/*
 * Wraps the invoice push and feedback calls of TALSABEX_Invoice_Drawback_Req, building request
 * objects from fixed filters and turning JSON responses into TSFPInfoQueryModel lists. Three query
 * methods page through results in blocks of 2000 rows. They differ only in the period flag qt and
 * the confirmation filter qrzt. Their date range and statistics month come from the shared
 * QyxxInfo values, which must be set before any call. TSFPGX sends a whole list of check-state
 * results in one request, and TSFPQR sends a single month value. Each method returns success as a
 * bool and, when a request fails, puts the raw response text in error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile;
using Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51JsonModel;
using Newtonsoft.Json;
using JxPublicInterface.InterfaceModel;

namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK
{
    /// <summary>
    /// Holds only static methods and keeps no state, so each call builds its own requests.
    /// </summary>
    class TALSABEX_Invoice_Drawback
    {
         /// <summary>
         /// 1.1.4.1 推送待确认发票查询接口
         /// </summary>
         /// <param name="fpResp"></param>
         /// <param name="error"></param>
         /// <returns></returns>
        public static bool TSDQWQRFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error)
        {
            // fpResp is created before any request, so after a failed page the caller still holds
            // the rows from the pages that succeeded before it.
            fpResp = new List<TSFPInfoQueryModel>();
            error = "";
            bool Isres=false;
            // Each request asks for count rows beginning at start.
            int count = 2000;
            int start = 0;
            do
            {
                TSFPQuery tsfpquery = new TSFPQuery();
                // All three query methods use service code "20", while TSFPGX uses "21".
                tsfpquery.typeOfService = "20";
                TSFPQueryItem item = new TSFPQueryItem();
                item.qt = "dq";//参数说明：dq:当前期,wq:往期
                item.fpdm = "";//发票代码
                item.fphm = "";//发票号码
                // The QyxxInfo dates and Ssq are read again for every page, so they must not
                // change while paging.
                item.rqq = QyxxInfo.GxFpStart.ToString("yyyy-MM-dd");//开票时间(起)
                item.rqz = QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd");//开票时间(止)
                item.tjyf = QyxxInfo.Ssq;//统计月份
                item.xfsbh = "";//销方税号
                // Asking for unconfirmed invoices is the only difference between this query and
                // TSDQYQRFPQuery, which sends "1".
                item.qrzt = "0";//确认状态（0未确认 1已确认 2无需确认）
                item.gxzt = "-1";//勾选状态 （0未勾选、1已勾选、2已过期、3已撤销）
                item.fpzt = "-1";//发票状态 （0正常、1作废、2红冲、3异常）
                item.glzt = "-1";//关联状态 （0未关联，1已关联）
                item.fplx = "-1";//发票类型（-1全部、3普通发票，4专用发票，14电子普通发票，15电子专用发票）
                // startRow advances by count on each pass: 0, 2000, 4000, and so on.
                item.startRow = start.ToString();
                item.contentRows = count.ToString();
                tsfpquery.data = item;
                StringBuilder backstr = new StringBuilder();
                Isres = TALSABEX_Invoice_Drawback_Req.TSFPQeury(tsfpquery, out backstr);
                if (Isres)
                {
                    // Deserialization is not guarded, so a malformed response throws to the caller
                    // instead of setting error.
                    TSFPQueryBack dtback = JsonConvert.DeserializeObject<TSFPQueryBack>(backstr.ToString());
                    TSFPQueryBackList datalist = dtback.sendParameter;
                    List<TSFPQueryBackItem> fporderlist = datalist.invoice;
                    int recount = Convert.ToInt32(datalist.returnRecords);
                    // The loop ends only on a page that reports zero records, not on a page
                    // shorter than count. Example: 4500 matches come back as pages of 2000, 2000
                    // and 500. A fourth request at startRow 6000 returns 0 and ends the loop with
                    // Isres true.
                    if (recount == 0)
                    {
                        break;
                    }
                    else
                    {
                        // Each response item is copied field by field into a new
                        // TSFPInfoQueryModel. A field added to the models must be copied here and
                        // in the two other query methods.
                        foreach (TSFPQueryBackItem childitem in fporderlist)
                        {
                            TSFPInfoQueryModel fpinfo = new TSFPInfoQueryModel();
                            fpinfo.fpdm = childitem.fpdm;
                            fpinfo.fphm = childitem.fphm;
                            fpinfo.kprq = childitem.kprq;
                            fpinfo.xfnsrmc = childitem.xfnsrmc;
                            fpinfo.fpje = childitem.fpje;
                            fpinfo.fpse = childitem.fpse;
                            fpinfo.fpzt = childitem.fpzt;
                            fpinfo.rzfs = childitem.rzfs;
                            fpinfo.fplx = childitem.fplx;
                            fpinfo.xxly = childitem.xxly;
                            fpinfo.gxzt = childitem.gxzt;
                            fpinfo.gxsj = childitem.gxsj;
                            fpinfo.qrzt = childitem.qrzt;
                            fpinfo.qrsj = childitem.qrsj;
                            fpinfo.glzt = childitem.glzt;
                            fpinfo.xfsbh = childitem.xfsbh;
                            fpinfo.nsrsbh = childitem.nsrsbh;
                            fpResp.Add(fpinfo);
                        }
                    }
                }
                else
                {
                    // On failure the raw response text becomes error, paging stops, and false is
                    // returned.
                    error = backstr.ToString();
                    break;
                }
                start = start + count;
            } while (Isres);
            // Returns true after a zero-record page, and false only when a request failed.
            return Isres;
        }

        /// <summary>
        /// 1.1.4.2 推送待勾选发票查询接口
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool TSDQYQRFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error)
        {
            // Runs the same paging loop as TSDQWQRFPQuery, but sends qrzt "1" for the current
            // period instead of "0".
            fpResp = new List<TSFPInfoQueryModel>();
            error = "";
            bool Isres = false;
            int count = 2000;
            int start = 0;
            do
            {
                TSFPQuery tsfpquery = new TSFPQuery();
                tsfpquery.typeOfService = "20";
                TSFPQueryItem item = new TSFPQueryItem();
                item.qt = "dq";//参数说明：dq:当前期,wq:往期
                item.fpdm = "";//发票代码
                item.fphm = "";//发票号码
                item.rqq = QyxxInfo.GxFpStart.ToString("yyyy-MM-dd");//开票时间(起)
                item.rqz = QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd");//开票时间(止)
                item.tjyf = QyxxInfo.Ssq;//统计月份
                item.xfsbh = "";//销方税号
                item.qrzt = "1";//确认状态（0未确认 1已确认 2无需确认）
                item.gxzt = "-1";//勾选状态 （0未勾选、1已勾选、2已过期、3已撤销）
                item.fpzt = "-1";//发票状态 （0正常、1作废、2红冲、3异常）
                item.glzt = "-1";//关联状态 （0未关联，1已关联）
                item.fplx = "-1";//发票类型（-1全部、3普通发票，4专用发票，14电子普通发票，15电子专用发票）
                item.startRow = start.ToString();
                item.contentRows = count.ToString();
                tsfpquery.data = item;
                StringBuilder backstr = new StringBuilder();
                // A failed page ends the loop with error set, exactly as in TSDQWQRFPQuery.
                Isres = TALSABEX_Invoice_Drawback_Req.TSFPQeury(tsfpquery, out backstr);
                if (Isres)
                {
                    TSFPQueryBack dtback = JsonConvert.DeserializeObject<TSFPQueryBack>(backstr.ToString());
                    TSFPQueryBackList datalist = dtback.sendParameter;
                    List<TSFPQueryBackItem> fporderlist = datalist.invoice;
                    // A page reporting zero records is the only normal exit, so one extra request
                    // is always made after the last full or partial page.
                    int recount = Convert.ToInt32(datalist.returnRecords);
                    if (recount == 0)
                    {
                        break;
                    }
                    else
                    {
                        foreach (TSFPQueryBackItem childitem in fporderlist)
                        {
                            TSFPInfoQueryModel fpinfo = new TSFPInfoQueryModel();
                            fpinfo.fpdm = childitem.fpdm;
                            fpinfo.fphm = childitem.fphm;
                            fpinfo.kprq = childitem.kprq;
                            fpinfo.xfnsrmc = childitem.xfnsrmc;
                            fpinfo.fpje = childitem.fpje;
                            fpinfo.fpse = childitem.fpse;
                            fpinfo.fpzt = childitem.fpzt;
                            fpinfo.rzfs = childitem.rzfs;
                            fpinfo.fplx = childitem.fplx;
                            fpinfo.xxly = childitem.xxly;
                            fpinfo.gxzt = childitem.gxzt;
                            fpinfo.gxsj = childitem.gxsj;
                            fpinfo.qrzt = childitem.qrzt;
                            fpinfo.qrsj = childitem.qrsj;
                            fpinfo.glzt = childitem.glzt;
                            fpinfo.xfsbh = childitem.xfsbh;
                            fpinfo.nsrsbh = childitem.nsrsbh;
                            fpResp.Add(fpinfo);
                        }
                    }
                }
                else
                {
                    error = backstr.ToString();
                    break;
                }
                start = start + count;
            } while (Isres);
            return Isres;
        }

        /// <summary>
        /// 1.1.4.3 推送往期待勾选发票查询接口
        /// </summary>
        /// <param name="fpResp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool TSWQFPQuery(out List<TSFPInfoQueryModel> fpResp, out string error)
        {
            // Runs the same loop as TSDQYQRFPQuery. The only change is qt "wq", which asks for the
            // prior period instead of the current one.
            fpResp = new List<TSFPInfoQueryModel>();
            error = "";
            bool Isres = false;
            int count = 2000;
            int start = 0;
            do
            {
                TSFPQuery tsfpquery = new TSFPQuery();
                tsfpquery.typeOfService = "20";
                TSFPQueryItem item = new TSFPQueryItem();
                item.qt = "wq";//参数说明：dq:当前期,wq:往期
                item.fpdm = "";//发票代码
                item.fphm = "";//发票号码
                // Sends the same QyxxInfo date range and month as the current-period queries.
                item.rqq = QyxxInfo.GxFpStart.ToString("yyyy-MM-dd");//开票时间(起)
                item.rqz = QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd");//开票时间(止)
                item.tjyf = QyxxInfo.Ssq;//统计月份
                item.xfsbh = "";//销方税号
                item.qrzt = "1";//确认状态（0未确认 1已确认 2无需确认）
                item.gxzt = "-1";//勾选状态 （0未勾选、1已勾选、2已过期、3已撤销）
                item.fpzt = "-1";//发票状态 （0正常、1作废、2红冲、3异常）
                item.glzt = "-1";//关联状态 （0未关联，1已关联）
                item.fplx = "-1";//发票类型（-1全部、3普通发票，4专用发票，14电子普通发票，15电子专用发票）
                item.startRow = start.ToString();
                item.contentRows = count.ToString();
                tsfpquery.data = item;
                StringBuilder backstr = new StringBuilder();
                Isres = TALSABEX_Invoice_Drawback_Req.TSFPQeury(tsfpquery, out backstr);
                if (Isres)
                {
                    TSFPQueryBack dtback = JsonConvert.DeserializeObject<TSFPQueryBack>(backstr.ToString());
                    TSFPQueryBackList datalist = dtback.sendParameter;
                    List<TSFPQueryBackItem> fporderlist = datalist.invoice;
                    int recount = Convert.ToInt32(datalist.returnRecords);
                    if (recount == 0)
                    {
                        break;
                    }
                    else
                    {
                        foreach (TSFPQueryBackItem childitem in fporderlist)
                        {
                            TSFPInfoQueryModel fpinfo = new TSFPInfoQueryModel();
                            fpinfo.fpdm = childitem.fpdm;
                            fpinfo.fphm = childitem.fphm;
                            fpinfo.kprq = childitem.kprq;
                            fpinfo.xfnsrmc = childitem.xfnsrmc;
                            fpinfo.fpje = childitem.fpje;
                            fpinfo.fpse = childitem.fpse;
                            fpinfo.fpzt = childitem.fpzt;
                            fpinfo.rzfs = childitem.rzfs;
                            fpinfo.fplx = childitem.fplx;
                            fpinfo.xxly = childitem.xxly;
                            fpinfo.gxzt = childitem.gxzt;
                            fpinfo.gxsj = childitem.gxsj;
                            fpinfo.qrzt = childitem.qrzt;
                            fpinfo.qrsj = childitem.qrsj;
                            fpinfo.glzt = childitem.glzt;
                            fpinfo.xfsbh = childitem.xfsbh;
                            fpinfo.nsrsbh = childitem.nsrsbh;
                            fpResp.Add(fpinfo);
                        }
                    }
                }
                else
                {
                    error = backstr.ToString();
                    break;
                }
                // The offset moves on only after a successful page. A failure has already left the
                // loop through break.
                start = start + count;
            } while (Isres);
            return Isres;
        }

        /// <summary>
        /// 1.1.4.4企业推送业务进项发票勾选反馈状态接口
        /// </summary>
        /// <param name="GxFp"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool TSFPGX(List<TSFPGXReqModel> GxFp, out string error)
        {
            error = "";
            TSFPGX tfgx = new TSFPGX();
            // Service code "21" marks a check-state feedback request, unlike the "20" used by the
            // query methods.
            tfgx.typeOfService = "21";
            // The array keeps the list's order, with one item per entry. An empty list sends an
            // empty array, and a null list throws here.
            TSFPGXItem[] GxArray = new TSFPGXItem[GxFp.Count];
            for (int i=0;i< GxFp.Count;i++)
            {
                TSFPGXItem gxitem = new TSFPGXItem();
                // Only the invoice code, number, issue date and check state of each entry are
                // sent.
                gxitem.fpdm = GxFp[i].fpdm;
                gxitem.fphm = GxFp[i].fphm;
                gxitem.kprq = GxFp[i].kprq;
                gxitem.gxzt = GxFp[i].gxzt;//0 未勾选，不属于规则返回的内容，在该接口调用前发票勾选狀态的默认值 1 已勾选，表示经勾选环节系统获取到的发票勾选状态结果为已勾选 2 已过期，表示经勾选环节系统获取到的发票勾选状态结果为已过期 3 已作废，表示经勾选环节系统获取到的发票勾选状态结果为已作废
                GxArray[i] = gxitem;
            }
            tfgx.data = GxArray;
            StringBuilder backstr = new StringBuilder();
            // The whole list goes in one request, so one success flag covers every entry.
            bool Isres = TALSABEX_Invoice_Drawback_Req.TSFPGX(tfgx, out backstr);
            if (!Isres)
            {
                // error gets the raw response text only on failure and stays empty on success.
                error = backstr.ToString();
            }
            return Isres;
        }
        /// <summary>
        /// 1.1.4.5 企业推送发票入账入库确认反馈状态接口
        /// </summary>
        /// <returns></returns>
        public static bool TSFPQR(string rzyf, out string error)
        {
            error = "";
            StringBuilder backstr = new StringBuilder();
            // rzyf is passed through unchanged, and TALSABEX_Invoice_Drawback_Req.TSFPQR builds
            // the request from it.
            bool Isres = TALSABEX_Invoice_Drawback_Req.TSFPQR(rzyf, out backstr);
            if (!Isres)
            {
                error = backstr.ToString();
            }
            return Isres;
        }
    }
}
