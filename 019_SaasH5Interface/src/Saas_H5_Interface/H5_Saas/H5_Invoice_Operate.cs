/*
 * Runs invoice operations against the remote service in three patterns. Most methods send a
 * request through H5_Invoice_Operate_Req, read ywlsh from the JSON reply, and pass it with a
 * number to Tax_Control_Req to get the operation result. Some methods then check that result's
 * ywjgdm and ywlx, decode its Base64 ywjgms and turn the JSON into result lists. Print data and
 * remaining stock are single calls whose reply is parsed at once. Every method returns false with
 * a message in error on failure, and all out values get defaults before any call, so an early
 * return still leaves them assigned.
 */
using Newtonsoft.Json.Linq;
using Saas_H5_Interface.H5_Saas.SaaSHttpFile;
using Saas_H5_Interface.H5_Saas.SaaSJsonModel;
using PublicInterface.InterfaceModel;
using System;
using System.Collections.Generic;
using System.Text;

namespace Saas_H5_Interface.H5_Saas
{
    /// <summary>
    /// 发票箱存放手工测试接口
    /// </summary>
    class H5_Invoice_Operate
    {
        /// <summary>
        /// 淘宝开票-发票清单下载接口 h5.invoiceInventoryDownload.submit
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="pzlx"></param>
        /// <param name="taxResult"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool InvoiceInventoryDownload_Submit(string nsrsbh, string fjh, string pzlx, out TaxControlOperation taxResult, out string error)
        {
            taxResult = new TaxControlOperation();
            error = "";

            StringBuilder msg = new StringBuilder();

            if (H5_Invoice_Operate_Req.InvoiceInventoryDownload_Submit(nsrsbh, fjh, pzlx, out msg))
            {

                // The submit reply only acknowledges the request; its ywlsh is the key for
                // fetching the real result. A reply without ywlsh makes the indexer yield null,
                // and ToString then throws out of this method.
                JObject jobj = JObject.Parse(msg.ToString());

                string ywlsh = jobj["ywlsh"].ToString();

                taxResult = new TaxControlOperation { nsrsbh = nsrsbh, fjh = fjh, ywlsh = ywlsh };

                // TaxControlOperationResult fills taxResult through ref, so the caller sees
                // whatever it set even when it returns false. Success here depends on that call
                // alone; taxResult.ywjgdm is not checked, unlike in StockDetails_Query.
                if (Tax_Control_Req.TaxControlOperationResult(ref taxResult, 15, out error))
                {

                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Whatever text the failed request left in msg is passed on unchanged as error.
                error = msg.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 淘宝开票-上传发票清单 h5.invoiceUpload.submit
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="taxResult"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool InvoiceUpload_Submit(string nsrsbh, string fjh, out TaxControlOperation taxResult, out string error)
        {
            taxResult = new TaxControlOperation();
            error = "";

            StringBuilder msg;

            //在淘宝同意开票信息的时候，需要在终端管理里面选择线上传送方式；  启动通行宝之后，不需要again
            if (H5_Invoice_Operate_Req.InvoiceUpload_Submit(nsrsbh, fjh, "", "", out msg))
            {
                JObject jobj = JObject.Parse(msg.ToString());

                string ywlsh = jobj["ywlsh"].ToString();

                taxResult = new TaxControlOperation { nsrsbh = nsrsbh, fjh = fjh, ywlsh = ywlsh };

                // The result lookup here gets 1 instead of the 15 used by the other methods; any
                // error text comes from that lookup.
                if (Tax_Control_Req.TaxControlOperationResult(ref taxResult, 1, out error))
                {
                    
                }
                else
                {
                    return false;
                }

            }
            else
            {
                error = msg.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 发票作废恢复以及统计对账信息作废 h5.invoice.kpc.zf.fphfhzfxx
        /// </summary>
        /// <returns></returns>
        public static bool InvoiceRecovery_Submit(string nsrsbh,string fjh, DateTime ssyf,string fphm,string fpqh,string fpzh, Func<int, int, bool> func, out string error)
        {
            error = "";

            // The yyyyMM format gives four year digits followed by a zero-padded two-digit month,
            // such as 03.
            string _ssyf = ssyf.ToString("yyyyMM");

            StringBuilder msg = new StringBuilder();

            if (H5_Invoice_Operate_Req.InvoiceRecovery_Submit(nsrsbh,fjh, _ssyf, fphm, fpqh, fpzh, out msg))
            {
                JObject jobj = JObject.Parse(msg.ToString());

                string ywlsh = jobj["ywlsh"].ToString();

                // Unlike the other methods, this one uses TaxControlOperationResultResponse,
                // passing the caller's func through together with 100. No TaxControlOperation is
                // returned, so error and the bool are the only outcome.
                if (Tax_Control_Req.TaxControlOperationResultResponse(nsrsbh,fjh, ywlsh, 100, func, out error))
                {

                }
                else
                {
                    return false;
                }
            }
            else
            {
                error = msg.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查询打印数据扩展接口 h5.getFpdysj.submit
        /// </summary>
        /// <returns></returns>
        public static bool InvoicePrintData_Query(string nsrsbh, string fjh, string fp_dm, string fp_hm, string kprq, string hjbhsje, string kphjse, string fpzl_dm, string jym,
            out string sjlx, out string fpdysj, out string error)
        {
            sjlx = "";
            fpdysj = "";
            error = "";

            StringBuilder msg = new StringBuilder();

            if (H5_Invoice_Operate_Req.InvoicePrintData_Query(nsrsbh, fjh, fp_dm, fp_hm, kprq, hjbhsje, kphjse, fpzl_dm, jym, out msg))
            {
                // Print data needs no ywlsh step: the reply itself holds sjlx and fpdysj, which
                // are copied out as text.
                JObject jobj = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(msg.ToString());

                sjlx = jobj["sjlx"].ToString();
                fpdysj = jobj["fpdysj"].ToString();

            }
            else
            {
                error = msg.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 发票库存明细查询 h5.invoiceInventory.submit
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="fpzl_dm"></param>
        /// <param name="stockInvoice"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool StockDetails_Query(string nsrsbh, string fjh, string fpzl_dm, out List<StockInvoiceInfo> stockInvoice, out string error)
        {
            stockInvoice = new List<StockInvoiceInfo>();
            error = "";

            StringBuilder msg = new StringBuilder();

            // Stock details take two requests. StockDetails_Submit starts the job and yields a
            // ywlsh, and StockDetails_Query is called only after that result reports ywjgdm
            // "000000".
            if (H5_Invoice_Operate_Req.StockDetails_Submit(nsrsbh, fjh, out msg))
            {
                JObject jobj = JObject.Parse(msg.ToString());

                string ywlsh = jobj["ywlsh"].ToString();

                TaxControlOperation taxResult = new TaxControlOperation { nsrsbh = nsrsbh, fjh = fjh, ywlsh = ywlsh };

                if(Tax_Control_Req.TaxControlOperationResult(ref taxResult, 15, out error))
                {
                    // Any other ywjgdm fails the method, with ywjgms used as the error text
                    // exactly as returned, without decoding.
                    if (taxResult.ywjgdm == "000000")
                    {
                        StringBuilder sb = new StringBuilder();

                        if(H5_Invoice_Operate_Req.StockDetails_Query(nsrsbh, fjh, fpzl_dm, out sb))
                        {
                            // The query reply is read as a JSON array of stock models, and each
                            // field is copied one to one. An empty array leaves stockInvoice empty
                            // but still returns true.
                            Saas_H5_Interface.H5_Saas.SaaSJsonModel.Lanvirex_InvoiceStockModel[] oBJ = Newtonsoft.Json.JsonConvert.DeserializeObject<Saas_H5_Interface.H5_Saas.SaaSJsonModel.Lanvirex_InvoiceStockModel[]>(sb.ToString());
                            foreach(var item in oBJ)
                            {
                                StockInvoiceInfo TempData = new StockInvoiceInfo();
                                TempData.fpzl_dm = item.fpzl_dm; //发票种类代码
                                TempData.fpjsxh = item.fpjsxh; //发票计数序号
                                TempData.fpdm = item.fpdm; //发票代码
                                TempData.qshm = item.qshm; //起始号码
                                TempData.fpfs = item.fpfs;//发票份数
                                TempData.syfs = item.syfs; //剩余份数
                                TempData.gmrq = item.gmrq; //购买日期 8
                                TempData.gxsj = item.gxsj; //更新时间
                                TempData.dqjbz = item.dqjbz; //当前监标志
                                stockInvoice.Add(TempData);
                            }
                        }
                        else
                        {
                            // Here the query's own text in sb becomes the error, not msg from the
                            // submit step.
                            error = sb.ToString();
                            return false;
                        }
                    }
                    else
                    {
                        error = taxResult.ywjgms;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                error = msg.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查询离线发票信息 h5.invoice.kpc.cx.lxfpxx
        /// </summary>
        /// <returns></returns>
        public static bool SingleOfflineInvoice_query(string nsrsbh, string fjh, out TaxControlOperation taxResult, out List<OffLineInvoiceInfo> failInvoiceList, out string error)
        {
            // taxResult starts as null here, unlike in the other methods, so a caller reading it
            // after a failed first request gets null.
            taxResult = null;
            failInvoiceList = new List<OffLineInvoiceInfo>();
            error = "";

            StringBuilder msg = new StringBuilder();

            if (H5_Invoice_Operate_Req.SingleOfflineInvoice_query(nsrsbh, fjh, out msg))
            {
                //查单
                JObject jobj = JObject.Parse(msg.ToString());

                string ywlsh = jobj["ywlsh"].ToString();

                taxResult = new TaxControlOperation { nsrsbh = nsrsbh, fjh = fjh, ywlsh = ywlsh };

                if (Tax_Control_Req.TaxControlOperationResult(ref taxResult, 15, out error))
                {
                    if (taxResult.ywjgdm == "000000")//查询完成
                    {
                        // Success requires both ywjgdm "000000" and ywlx "52"; a success code with
                        // any other ywlx is reported as a wrong business type.
                        if (taxResult.ywlx != "52")
                        {
                            error = "税控信息返回业务类型不正确：" + taxResult.ywlx;
                            return false;
                        }
                        //解码 业务结果信息
                        string strDecode = Common.Base64.DecodeBase64(Encoding.GetEncoding("GB18030"), taxResult.ywjgms);

                        // The decoded text is parsed twice: first loosely, to test LXBZ, then into
                        // Lanvirex_SingleOfflineFailInvoiceInfo for the list.
                        var oData = JObject.Parse(strDecode);

                        // LXBZ "0" ends the method with false and a message. Having no offline
                        // invoices therefore counts as a failure, not as an empty list.
                        if(oData["LXBZ"].ToString() == "0")
                        {
                            error = "无离线发票";
                            return false;
                        }

                        var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<Lanvirex_SingleOfflineFailInvoiceInfo>(strDecode);

                        //数据解析 离线发票个数 
                        foreach (var item in obj.LXFPXX)
                        {
                            OffLineInvoiceInfo TempData = new OffLineInvoiceInfo();
                            TempData.FPDM = item.FPDM; //发票代码
                            TempData.FPHM = item.FPHM; //发票号码
                            TempData.KPRQ = item.KPRQ; //开票日期

                            failInvoiceList.Add(TempData);
                        }
                    }
                    else
                    {
                        error = taxResult.ywjgms;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                error = msg.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 验签异常发票查单  h5.invoice.kpc.cx.ycfpxx
        /// </summary>
        /// <returns></returns>
        public static bool SignatureVerifyFailureInvoice_Query(string nsrsbh, string fjh, out TaxControlOperation taxResult, out List<FailInvoiceInfo> failInvoiceList, out string error)
        {
            // taxResult starts as an empty object here rather than null, so the caller can always
            // read its members.
            taxResult = new TaxControlOperation();
            failInvoiceList = new List<FailInvoiceInfo>();
            error = "";

            StringBuilder msg = new StringBuilder();

            if (H5_Invoice_Operate_Req.SignatureVerifyFailureInvoice_Query(nsrsbh, fjh, out msg))
            {
                //查单
                JObject jobj = JObject.Parse(msg.ToString());

                string ywlsh = jobj["ywlsh"].ToString();

                taxResult = new TaxControlOperation { nsrsbh = nsrsbh, fjh = fjh, ywlsh = ywlsh };

                if (Tax_Control_Req.TaxControlOperationResult(ref taxResult, 15, out error))
                {
                    if (taxResult.ywjgdm == "000000")//查询完成
                    {
                        //「业务类型-业务结果码-业务结果明细」=「51-000000-000」
                        if (taxResult.ywlx != "51")
                        {
                            error = "税控信息返回业务类型不正确：" + taxResult.ywlx;
                            return false;
                        }
                        // UTF-8 is used here, while the offline query uses GB18030.
                        string strDecode = Common.Base64.DecodeBase64(Encoding.GetEncoding("UTF-8"), taxResult.ywjgms);
    
                        var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<Lanvirex_SignatureVerifyFailureInvoiceInfo>(strDecode);

                        //数据解析
                        foreach (var item in obj.FPXX)
                        {

                            FailInvoiceInfo TempData = new FailInvoiceInfo();
                            TempData.FPDM = item.FPDM; //发票代码
                            TempData.FPHM = item.FPHM; //发票号码
                            TempData.FPZL_DM = item.FPZL_DM; //发票种类代码
                            TempData.GFMC = item.GFMC; //购方名称
                            TempData.GFSH = item.GFSH; //购方税号

                            TempData.HJSE = item.HJSE; //合计税额

                            TempData.KPHJJE = item.KPHJJE; //总金额

                            //发票类型 example: 0:蓝字发票; 1:红字发票
                            TempData.KPLX = item.KPLX; //开票类型

                            TempData.KPRQ = item.KPRQ; //开票日期

                            failInvoiceList.Add(TempData);
                        }
                    }
                    else
                    {
                        error = taxResult.ywjgms;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                error = msg.ToString();
                return false;
            }

            return true;
        }


        /// <summary>
        /// 剩余发票统计查询接口  h5.invoiceInventorySY.query
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="fpzl_dm"></param>
        /// <param name="stockInfo"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool SurplusStockQuery(string nsrsbh, string fjh, string fpzl_dm, out List<SurplusStockInvoiceInfo> stockInfo, out string error)
        {
            stockInfo = new List<SurplusStockInvoiceInfo>();
            error = "";

            StringBuilder msg = new StringBuilder();

            // Remaining stock is a single request with no ywlsh step; the reply is read directly
            // as an array of Lanvirex_InvoiceStockSY_QueryBack.
            if (H5_Invoice_Operate_Req.Invoice_Inventory_Query(nsrsbh, fjh, fpzl_dm, out msg))
            {
                Saas_H5_Interface.H5_Saas.SaaSJsonModel.Lanvirex_InvoiceStockSY_QueryBack[] json =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<Saas_H5_Interface.H5_Saas.SaaSJsonModel.Lanvirex_InvoiceStockSY_QueryBack[]>(msg.ToString());

                // Each array element produces one SurplusStockInvoiceInfo in reply order, keeping
                // only fpzl_dm, dqfpdm, dqfphm and zsyfs.
                for (int i = 0; i < json.Length; i++)
                {
                    SurplusStockInvoiceInfo TempData = new SurplusStockInvoiceInfo();
                    TempData.fpzl_dm = json[i].fpzl_dm;
                    TempData.dqfpdm = json[i].dqfpdm; //当前发票代码
                    TempData.dqfphm = json[i].dqfphm; //当前发票号码
                    TempData.zsyfs = json[i].zsyfs; //总剩余份数

                    stockInfo.Add(TempData);
                }
            }
            else
            {
                error = msg.ToString();
                return false;
            }

            return true;
        }
    }
}
