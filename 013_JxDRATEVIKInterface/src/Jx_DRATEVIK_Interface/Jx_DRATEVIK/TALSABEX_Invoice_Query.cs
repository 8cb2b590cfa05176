/*
 * Fetches invoice lists from the remote service through TALSABEX_Invoice_Query_Req and copies each
 * returned record into an InterfaceModel.FPInfoQueryModel. Three of the four methods page through
 * results 2000 rows at a time, moving startRow forward by 2000 after each page. They stop on a
 * page that reports zero returnRecords or on a failed request. The other method fetches a single
 * page chosen by the caller. Default date ranges are read from the shared
 * InterfaceModel.QyxxInfo.GxFpStart and GxFpEnd at each request. A failure keeps the records
 * already gathered in fpResp and puts the response text in error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using InterfaceModel = JxPublicInterface.InterfaceModel;

using Newtonsoft.Json;
using Jx51Model = Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51JsonModel;
using Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile;


namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK
{
    class TALSABEX_Invoice_Query
    {
        /// <summary>
        /// 税务认证发票查询
        /// </summary>
        /// <param name="rzzt">认证状态：-1：全部认证失败 0：未认证 1：已认证 2：认证不成功，返回产品名称；3：认证中</param>
        /// <param name="fpzt">发票状态：1.未交付 2.已交付</param>
        /// <param name="fpResp">查询到的发票信息</param>
        /// <param name="error">错误信息</param>
        /// <param name="fpdm">发票代码 可为空</param>
        /// <param name="fphm">发票号码 可为空</param>
        /// <param name="xfsbh">销方识别号 可为空</param>
        /// <param name="fplx">发票类型	-1:全部 01：增值税专用发票;02:货物运输业增值税专用发票;04:增值税普通发票;10:增值税电子普通发票;61:增值税电子专用发票;11:增值税卷式发票;51:通用机打发票;15:二手车销售统一发票</param>
        /// <param name="glzt">关联状态  0：关联 1：有风险疑点 2：无风险关联 3：未关联</param>
        /// <returns>True 成功  False 失败</returns>
        public static bool SswrzFpQuery(string rzzt, string fpzt, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error,
            string fpdm = "", string fphm = "", string xfsbh = "", string fplx = "-1", string glzt = "-1", string rq_q = "", string rq_z = "")
        {
            // bResult becomes true only if the loop ends on an empty page with num at least
            // totalnum. A failed request leaves it false, even when earlier pages succeeded.
            bool bResult = false;
            fpResp = new List<InterfaceModel.FPInfoQueryModel>();
            error = "";
            int num = 0, totalnum = 0;
            bool bIsMore = false;
            Int32 nCount = 2000;
            Int32 st = 0;

            // The loop ends only through break, because a successful page leaves bIsMore true, so
            // one extra request is made past the last page. With totalRecords 4500, requests start
            // at rows 0, 2000, 4000 and 6000; the last one returns 0 records and breaks with num
            // 4500, so the result is true.
            do
            {
                Jx51Model.NrzFP nrzfp = new Jx51Model.NrzFP();
                nrzfp.typeOfService = "02";
                // When rq_z is empty, the end date is today for rzzt "1" and GxFpEnd otherwise. An
                // empty rq_q uses GxFpStart, and an empty fpzt is sent as "-1".
                Jx51Model.NrzFPItem item = new Jx51Model.NrzFPItem()
                {
                    fpdm = fpdm,
                    fphm = fphm,
                    rqq = string.IsNullOrEmpty(rq_q) ? InterfaceModel.QyxxInfo.GxFpStart.ToString("yyyy-MM-dd") : rq_q,
                    rqz = string.IsNullOrEmpty(rq_z) ? (rzzt == "1" ? DateTime.Now.ToString("yyyy-MM-dd") : InterfaceModel.QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd")) : rq_z,
                    xfsbh = xfsbh,
                    rzzt = rzzt,
                    glzt = glzt,
                    fpzt = string.IsNullOrEmpty(fpzt) ? "-1" : fpzt,
                    fplx = fplx,
                    startRow = st.ToString(),
                    contentRows = nCount.ToString()
                };
                nrzfp.data = item;
                StringBuilder msg = new StringBuilder();
                bIsMore = TALSABEX_Invoice_Query_Req.SswrzFpQuery(nrzfp, out msg);

                if (bIsMore)
                {
                    var resp = JsonConvert.DeserializeObject<Jx51Model.NrzFPBack>(msg.ToString());
                    var rfpEntity = resp.sendParameter;
                    var rfpList = rfpEntity.invoice;

                    // An empty page ends paging before totalnum is read. If the very first page is
                    // empty, num and totalnum both stay 0, and the method returns true with an
                    // empty list.
                    if (Convert.ToInt32(rfpEntity.returnRecords) == 0)
                    {
                        break;
                    }

                    //处理返回的发票信息
                    foreach (var item2 in rfpList)
                    {
                        // Records already marked rzzt "1" are left out of fpResp but are still
                        // counted in num through returnRecords, so the final num/totalnum check is
                        // unaffected.
                        if (item2.rzzt == "1") continue;
                        InterfaceModel.FPInfoQueryModel itemModel = new InterfaceModel.FPInfoQueryModel()
                        {
                            fpdm = item2.fpdm,
                            fphm = item2.fphm,
                            fplx = item2.fplx,
                            kprq = item2.kprq,
                            nsrsbh = item2.nsrsbh,
                            xfnsrmc = item2.xfnsrmc,
                            xfsbh = item2.xfsbh,
                            fpje = item2.fpje,
                            fpse = item2.fpse,
                            yxse = item2.yxse,
                            fpzt = item2.fpzt,
                            gxzt = item2.gxzt,
                            gxsj = item2.gxsj,
                            rzzt = item2.rzzt,
                            xxly = item2.xxly,
                            glzt = item2.glzt
                        };
                        fpResp.Add(itemModel);
                    }

                    // totalnum is overwritten by each page, so the value compared at the end is
                    // the one from the last non-empty page.
                    totalnum = Convert.ToInt32(rfpEntity.totalRecords);
                    num += Convert.ToInt32(rfpEntity.returnRecords);
                }
                else
                {
                    // The raw response text becomes the error, and fpResp keeps the records from
                    // earlier pages.
                    error = msg.ToString();
                    break;
                }
                st += nCount;

            } while (bIsMore);

            if (num >= totalnum && bIsMore) bResult = true;

            return bResult;
        }
        /// <summary>
        /// 总局指定条件下的税务认证发票查询接口
        /// </summary>
        /// <param name="rzzt"></param>
        /// <param name="startRow"></param>
        /// <param name="contentRows"></param>
        /// <param name="fpzt"></param>
        /// <param name="fpResp"></param>
        /// <param name="TotalNumber"></param>
        /// <param name="error"></param>
        /// <param name="fpdm"></param>
        /// <param name="fphm"></param>
        /// <param name="xfsbh"></param>
        /// <param name="fplx"></param>
        /// <param name="glzt"></param>
        /// <param name="rq_q"></param>
        /// <param name="rq_z"></param>
        /// <returns></returns>
        public static bool SswrzFpQuery(string rzzt, int startRow, int contentRows, string fpzt,
            out List<InterfaceModel.FPInfoQueryModel> fpResp, out int TotalNumber, out string error, 
            string fpdm = "", string fphm = "", string xfsbh = "", string fplx = "-1", string glzt = "-1", string rq_q = "", string rq_z = "")
        {
            // Fetches a single page. The caller supplies startRow and contentRows; for example,
            // startRow 2000 with contentRows 500 asks for 500 rows from row 2000. TotalNumber
            // reports the service's totalRecords so the caller can page on its own.
            bool bResult = false;
            fpResp = new List<InterfaceModel.FPInfoQueryModel>();
            error = "";
            int totalnum = 0;


            #region 请求参数

            Jx51Model.NrzFP nrzfp = new Jx51Model.NrzFP();
            nrzfp.typeOfService = "02";
            // Uses the same defaults as the paging overload: GxFpStart as the start date, today or
            // GxFpEnd as the end date depending on rzzt, and "-1" for an empty fpzt.
            Jx51Model.NrzFPItem item = new Jx51Model.NrzFPItem()
            {
                fpdm = fpdm,
                fphm = fphm,
                rqq = string.IsNullOrEmpty(rq_q) ? InterfaceModel.QyxxInfo.GxFpStart.ToString("yyyy-MM-dd") : rq_q,
                rqz = string.IsNullOrEmpty(rq_z) ? (rzzt == "1" ? DateTime.Now.ToString("yyyy-MM-dd") : InterfaceModel.QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd")) : rq_z,
                xfsbh = xfsbh,
                rzzt = rzzt,
                glzt = glzt,
                fpzt = string.IsNullOrEmpty(fpzt) ? "-1" : fpzt,
                fplx = fplx,
                startRow = startRow.ToString(),
                contentRows = contentRows.ToString()
            };

            #endregion

            nrzfp.data = item;
            StringBuilder msg = new StringBuilder();
            bResult = TALSABEX_Invoice_Query_Req.SswrzFpQuery(nrzfp, out msg);

            if (bResult)
            {
                var resp = JsonConvert.DeserializeObject<Jx51Model.NrzFPBack>(msg.ToString());
                var rfpEntity = resp.sendParameter;
                var rfpList = rfpEntity.invoice;

                //处理返回的发票信息
                foreach (var item2 in rfpList)
                {
                    // As in the paging overload, rzzt "1" records are skipped, so fpResp can hold
                    // fewer entries than the page returned.
                    if (item2.rzzt == "1") continue;
                    InterfaceModel.FPInfoQueryModel itemModel = new InterfaceModel.FPInfoQueryModel()
                    {
                        fpdm = item2.fpdm,
                        fphm = item2.fphm,
                        fplx = item2.fplx,
                        kprq = item2.kprq,
                        nsrsbh = item2.nsrsbh,
                        xfnsrmc = item2.xfnsrmc,
                        xfsbh = item2.xfsbh,
                        fpje = item2.fpje,
                        fpse = item2.fpse,
                        yxse = item2.yxse,
                        fpzt = item2.fpzt,
                        gxzt = item2.gxzt,
                        gxsj = item2.gxsj,
                        rzzt = item2.rzzt,
                        xxly = item2.xxly,
                        glzt = item2.glzt
                    };
                    fpResp.Add(itemModel);
                }

                totalnum = Convert.ToInt32(rfpEntity.totalRecords);
            }
            else
            {
                // On failure TotalNumber is set to 0, and the response text becomes the error.
                error = msg.ToString();
                totalnum = 0;
            }
            TotalNumber = totalnum;
            return bResult;
        }


        public static bool SsyrzFpQuery(string rzyf, string qt, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error, Action<int,int> NumberAction = null)
        {
            // Pages through the results for period rzyf (sent as tjyf) with typeOfService "03",
            // using the full GxFpStart to GxFpEnd range and fply "0". It returns true when paging
            // ends on an empty page and false on a failed request. Unlike the other pagers, it has
            // no num/totalnum check, keeps rzzt "1" records, and also copies rzlx.
            fpResp = new List<InterfaceModel.FPInfoQueryModel>();
            error = "";
            bool bResult = false;

            Int32 count = 2000;
            Int32 st = 0;

            // bResult stays true after each good page, so the loop ends only at the empty-page
            // break or on a failure.
            do
            {
                Jx51Model.YrzFP yrzfp = new Jx51Model.YrzFP();
                yrzfp.typeOfService = "03";
                Jx51Model.YrzFPItem item = new Jx51Model.YrzFPItem()
                {
                    fpdm = "",
                    fphm = "",
                    rqq = InterfaceModel.QyxxInfo.GxFpStart.ToString("yyyy-MM-dd"),
                    rqz = InterfaceModel.QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd"),
                    xfsbh = "",
                    fply = "0",
                    tjyf = rzyf,
                    qt = qt,
                    startRow = st.ToString(),
                    contentRows = count.ToString()
                };

                yrzfp.data = item;
                StringBuilder msg = new StringBuilder();
                bResult = TALSABEX_Invoice_Query_Req.SsyrzFpQuery(yrzfp, out msg);

                if (bResult)
                {
                    var resp = JsonConvert.DeserializeObject<Jx51Model.YrzFPBack>(msg.ToString());
                    var rfpEntity = resp.sendParameter;
                    var rfpList = rfpEntity.invoice;

                    if (Convert.ToInt32(rfpEntity.returnRecords) == 0)
                    {
                        break;
                    }

                    //处理返回的发票信息
                    foreach (var item2 in rfpList)
                    {
                        InterfaceModel.FPInfoQueryModel itemModel = new InterfaceModel.FPInfoQueryModel()
                        {
                            fpdm = item2.fpdm,
                            fphm = item2.fphm,
                            fplx = item2.fplx,
                            kprq = item2.kprq,
                            nsrsbh = item2.nsrsbh,
                            xfnsrmc = item2.xfnsrmc,
                            xfsbh = item2.xfsbh,
                            fpje = item2.fpje,
                            fpse = item2.fpse,
                            yxse = item2.yxse,
                            fpzt = item2.fpzt,
                            gxzt = item2.gxzt,
                            gxsj = item2.gxsj,
                            rzzt = item2.rzzt,
                            rzlx = item2.rzlx,
                            xxly = item2.xxly,
                            glzt = item2.glzt
                        };
                        fpResp.Add(itemModel);
                        // When NumberAction is given, it is called after every added record with
                        // the running count and the page's totalRecords. For totalRecords 4500,
                        // the first page reports (1, 4500) through (2000, 4500).
                        if (NumberAction != null)
                        {
                            //通知进度
                            NumberAction(fpResp.Count, Convert.ToInt32(rfpEntity.totalRecords));
                        }
                    }
                }
                else
                {
                    error = msg.ToString();
                    break;
                }

                // The next page starts 2000 rows later.
                st += count;
            } while (bResult);

            return bResult;
        }


        /// <summary>
        /// 有风险未认证发票查询
        /// </summary>
        /// <param name="rzzt">认证状态：1.已认证</param>
        /// <param name="fpResp">查询到的发票信息</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        public static bool BdkfpQuery(string rzzt, out List<InterfaceModel.FPInfoQueryModel> fpResp, out string error)
        {
            // Pages through records with typeOfService "12" for the given rzzt. glzt and fplx are
            // set to "-1", and the invoice code, invoice number and seller id are left empty.
            // Paging, the extra empty-page request and the num/totalnum result check work as in
            // the first SswrzFpQuery, but no records are filtered out.
            fpResp = new List<InterfaceModel.FPInfoQueryModel>();
            error = "";
            bool bResult = false;
            int num = 0, totalnum = 0;
            bool bIsMore = false;
            Int32 nCount = 2000;
            Int32 st = 0;

            do
            {
                Jx51Model.NDkFP bdkfp = new Jx51Model.NDkFP();
                bdkfp.typeOfService = "12";
                Jx51Model.NDkFPItem item = new Jx51Model.NDkFPItem()
                {
                    fpdm = "",
                    fphm = "",
                    rqq = InterfaceModel.QyxxInfo.GxFpStart.ToString("yyyy-MM-dd"),
                    rqz = InterfaceModel.QyxxInfo.GxFpEnd.ToString("yyyy-MM-dd"),
                    xfsbh = "",
                    rzzt = rzzt,
                    glzt = "-1",
                    fplx = "-1",
                    startRow = st.ToString(),
                    contentRows = nCount.ToString()
                };
                bdkfp.data = item;
                StringBuilder msg = new StringBuilder();
                bIsMore = TALSABEX_Invoice_Query_Req.BdkfpQuery(bdkfp, out msg);

                if (bIsMore)
                {
                    // Responses deserialize into NdkfpcxBack, not the NrzFPBack used for type
                    // "02".
                    var resp = JsonConvert.DeserializeObject<Jx51Model.NdkfpcxBack>(msg.ToString());
                    var rfpEntity = resp.sendParameter;
                    var rfpList = rfpEntity.invoice;

                    if (Convert.ToInt32(rfpEntity.returnRecords) == 0)
                    {
                        break;
                    }

                    //处理返回的发票信息
                    foreach (var item2 in rfpList)
                    {
                        InterfaceModel.FPInfoQueryModel itemModel = new InterfaceModel.FPInfoQueryModel()
                        {
                            fpdm = item2.fpdm,
                            fphm = item2.fphm,
                            fplx = item2.fplx,
                            kprq = item2.kprq,
                            nsrsbh = item2.nsrsbh,
                            xfnsrmc = item2.xfnsrmc,
                            xfsbh = item2.xfsbh,
                            fpje = item2.fpje,
                            fpse = item2.fpse,
                            yxse = item2.yxse,
                            fpzt = item2.fpzt,
                            gxzt = item2.gxzt,
                            gxsj = item2.gxsj,
                            rzzt = item2.rzzt,
                            xxly = item2.xxly,
                            glzt = item2.glzt
                        };
                        fpResp.Add(itemModel);
                    }

                    totalnum = Convert.ToInt32(rfpEntity.totalRecords);
                    num += Convert.ToInt32(rfpEntity.returnRecords);
                }
                else
                {
                    error = msg.ToString();
                    break;
                }
                st += nCount;

            } while (bIsMore);

            // A true result needs both an end on an empty page and num not below the last
            // totalRecords. For example, pages of 2000 and 300 against totalRecords 2300 give num
            // 2300 and a true result.
            if (num >= totalnum && bIsMore) bResult = true;

            return bResult;
        }
    }
}
