/*
 * Exposes to COM a set of paired wrappers for remote invoice and tax-device operations, followed
 * by static holders and data classes for tax-control details. Each ByModel method serializes its
 * typed request to JSON with Newtonsoft, passes it to its ByJson sibling, and packs the outcome
 * into a result object. Each ByJson method sends that JSON under a fixed method name through the
 * shared HTTP helper on _51InvPubIntf and returns the helper's bool. One StringBuilder travels by
 * ref through both calls: the ByModel methods expose it as ErrorMsg and, on success, parse its
 * text as the response payload. The trailing classes only store values in string and array
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using PublicInterface;
using Newtonsoft.Json;
using System.Web;

namespace InvIntf_H5
{
    /// <summary>
    /// The fixed Guid gives COM clients a stable class identity. ClassInterfaceType.None means no
    /// class interface is generated, so COM callers reach these members only through
    /// IInv13_51_Intf, and a method added here must also appear on that interface to be reachable
    /// from COM.
    /// </summary>
    [Guid("F336132C-116F-4BA6-8EBA-BCA4199B3254")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Inv13_51_Intf : IInv13_51_Intf
    {
        #region h5.invoiceVoid.accept (发票作废)
        /// <summary>
        /// 发票作废
        /// </summary>
        /// <param name="h5InvoicVoidAcceptPostModel"></param>
        /// <returns></returns>
        public CommonResult H5_InvoiceVoid_AcceptByModel(H5InvoicVoidAcceptPostModel h5InvoicVoidAcceptPostModel)
        {
            // Built before the call so that IsPass and ErrorMsg are both set on every normal
            // return, whichever way the request goes.
            CommonResult CR = new CommonResult();
            // A null model serializes to the text null and is sent as is; nothing here checks the
            // request before it goes out.
            string jsonStr = JsonConvert.SerializeObject(h5InvoicVoidAcceptPostModel);

            // A fresh builder for each call; the callee can append to it or replace it through
            // ref, so its final contents are whatever the HTTP helper left.
            StringBuilder errmsg = new StringBuilder();
            // IsPass mirrors the JSON variant's bool, which mirrors the helper's; this path has no
            // try/catch, so an exception thrown by the helper reaches the caller of this method.
            CR.IsPass = H5_InvoiceVoid_AcceptByJson(jsonStr, ref errmsg);
            // Read after the call, so the result holds the builder instance left behind through
            // ref. This request parses no payload, so on success any response text the helper
            // wrote is available only here.
            CR.ErrorMsg = errmsg;

            return CR;
        }


        /// <summary>
        /// 发票作废
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_InvoiceVoid_AcceptByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends the method name h5.invoiceVoid.accept. The trailing true is the same flag
            // every call in this class passes to the helper.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.invoiceVoid.accept", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.redInvoiceApplication.submit(红字专票申请单开具)
        /// <summary>
        /// 红字专票申请单开具
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public CommonResult H5_RedInvoiceApplication_SubmitByModel(H5RedInvoiceApplicationSubmitPostModel postModel)
        {
            CommonResult CR = new CommonResult();
            // Same flow as the void request: serialize, forward, copy the flag and the text. The
            // result is a plain CommonResult, so a caller that needs response fields must parse
            // ErrorMsg itself.
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            CR.IsPass = H5_RedInvoiceApplication_SubmitByJson(jsonStr, ref errmsg);
            CR.ErrorMsg = errmsg;

            return CR;
        }

        /// <summary>
        /// 红字专票申请单开具
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_RedInvoiceApplication_SubmitByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.redInvoiceApplication.submit. The if and the two returns pass the helper's
            // bool through unchanged.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.redInvoiceApplication.submit", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.redInvoiceApplication.upload(上传红字信息表)
        /// <summary>
        /// 上传红字信息表
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5RedInvoiceApplicationUploadResult H5_RedInvoiceApplication_UploadByModel(H5RedInvoiceApplicationUploadPostModel postModel)
        {
            // This result type adds a dataGram to IsPass and ErrorMsg; dataGram keeps its default
            // value unless the call succeeds.
            H5RedInvoiceApplicationUploadResult reslutModel = new H5RedInvoiceApplicationUploadResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = H5_RedInvoiceApplication_UploadByJson(jsonStr, ref errmsg);
            // Set before parsing, so on success the caller sees the raw response text here as well
            // as the parsed dataGram.
            reslutModel.ErrorMsg = errmsg;
            // Parsing is gated on IsPass because a failed call leaves error text rather than JSON
            // in the builder, and that text would make DeserializeObject throw.
            if (reslutModel.IsPass)
            {
                // Reads the response as an H5TaxControlOperationResultQueryPostModel, the same
                // type H5_TaxControlOperationResult_QueryByModel takes as input, so the parsed
                // value can be passed straight to that query. Text that is not valid JSON for this
                // type throws here, and nothing in this method catches it.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5TaxControlOperationResultQueryPostModel>(errmsg.ToString());
            }

            return reslutModel;
        }

        /// <summary>
        /// 上传红字信息表
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_RedInvoiceApplication_UploadByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.redInvoiceApplication.upload. There is no try/catch, so an exception from
            // the helper leaves both this method and UploadByModel.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.redInvoiceApplication.upload", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region H5_RedInvoiceApplication_CancleByJson(红字专票申请单撤销)
        /// <summary>
        /// 红字专票申请单撤销
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5RedInvoiceApplicationCancleResult H5_RedInvoiceApplication_CancleByModel(H5RedInvoiceApplicationCanclePostModel postModel)
        {
            H5RedInvoiceApplicationCancleResult reslutModel = new H5RedInvoiceApplicationCancleResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            // CancleByJson sends the method name h5.redInvoiceApplication.cancel.
            reslutModel.IsPass = H5_RedInvoiceApplication_CancleByJson(jsonStr, ref errmsg);

            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // As with upload, a successful response is parsed into the operation-result query
                // model. A response body of the text null leaves dataGram null instead of
                // throwing, so check it before use.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5TaxControlOperationResultQueryPostModel>(errmsg.ToString());
            }

            return reslutModel;
        }

        /// <summary>
        /// 红字专票申请单撤销
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_RedInvoiceApplication_CancleByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Wire name h5.redInvoiceApplication.cancel. When the helper returns false, ErrorMsg
            // carries its text and CancleByModel skips parsing.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.redInvoiceApplication.cancel", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.redInvoiceApplication.download(下载红字信息表)
        /// <summary>
        /// 下载红字信息表
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5RedInvoiceApplicationDownloadResult H5_RedInvoiceApplication_DownloadByModel(H5RedInvoiceApplicationDownloadPostModel postModel)
        {
            H5RedInvoiceApplicationDownloadResult reslutModel = new H5RedInvoiceApplicationDownloadResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = H5_RedInvoiceApplication_DownloadByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;
            if (reslutModel.IsPass)
            {
                // Also parsed into the operation-result query model. Under Newtonsoft's default
                // settings, JSON properties that this type lacks are ignored, and properties the
                // JSON omits keep their default values.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5TaxControlOperationResultQueryPostModel>(errmsg.ToString());
            }


            return reslutModel;

        }

        /// <summary>
        /// 下载红字信息表
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_RedInvoiceApplication_DownloadByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.redInvoiceApplication.download; the bool comes straight from the helper.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.redInvoiceApplication.download", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.summaryReport.query(汇总表查询)
        /// <summary>
        /// 汇总表查询
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5SummaryReportQueryResult H5_SummaryReport_QueryResultByModel(H5SummaryReportQueryPostModel postModel)
        {
            // Unlike the submit-style calls, this query's dataGram is a List of the nested
            // DataGram type, so the response must be a JSON array.
            H5SummaryReportQueryResult reslutModel = new H5SummaryReportQueryResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = H5_SummaryReport_QueryByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Example: a body holding an array of two objects yields a list of two entries,
                // and [] yields an empty list rather than null. A single object where an array is
                // expected makes DeserializeObject throw.
                reslutModel.dataGram = JsonConvert.DeserializeObject<List<H5SummaryReportQueryResult.DataGram>>(errmsg.ToString());
            }

            return reslutModel;

        }

        /// <summary>
        /// 汇总表查询
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_SummaryReport_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.summaryReport.query.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.summaryReport.query", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.taxSummary.submit(税控汇总)
        /// <summary>
        /// 税控汇总
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5TaxSummarySubmitResult H5_TaxSummary_SubmitByModel(H5TaxSummarySubmitPostModel postModel)
        {
            H5TaxSummarySubmitResult reslutModel = new H5TaxSummarySubmitResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            // ErrorMsg holds the StringBuilder itself, not a string copy, so later Append or Clear
            // calls on that builder change what this result reports.
            reslutModel.IsPass = H5_TaxSummary_SubmitByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Parsed like the other submit operations; on failure dataGram stays at its
                // default.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5TaxControlOperationResultQueryPostModel>(errmsg.ToString());
            }

            return reslutModel;
        }

        /// <summary>
        /// 税控汇总
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_TaxSummary_SubmitByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.taxSummary.submit.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.taxSummary.submit", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.deviceClear.submit(金税设备清卡)
        /// <summary>
        /// 金税设备清卡
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5DeviceClearSubmitResult H5_DeviceClear_SubmitByModel(H5DeviceClearSubmitPostModel postModel)
        {
            H5DeviceClearSubmitResult reslutModel = new H5DeviceClearSubmitResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            // When IsPass is false, ErrorMsg is the only detail the caller gets, because no
            // dataGram is parsed.
            reslutModel.IsPass = H5_DeviceClear_SubmitByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Success output has the same shape as the other submit calls and can be fed to
                // the operation-result query.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5TaxControlOperationResultQueryPostModel>(errmsg.ToString());
            }

            return reslutModel;
        }

        /// <summary>
        /// 金税设备清卡
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_DeviceClear_SubmitByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.deviceClear.submit.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.deviceClear.submit", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.invoiceInventoryDownload.submit(发票库存下载)
        /// <summary>
        /// 发票库存下载
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5InvoiceInventoryDownloadSubmitResult H5_InvoiceInventoryDownload_SubmitByModel(H5InvoiceInventoryDownloadSubmitPostModel postModel)
        {
            H5InvoiceInventoryDownloadSubmitResult reslutModel = new H5InvoiceInventoryDownloadSubmitResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = H5_InvoiceInventoryDownload_SubmitByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Parsed into the operation-result query model, as for the other submits.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5TaxControlOperationResultQueryPostModel>(errmsg.ToString());
            }

            return reslutModel;
        }

        /// <summary>
        /// 发票库存下载
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_InvoiceInventoryDownload_SubmitByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.invoiceInventoryDownload.submit.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.invoiceInventoryDownload.submit", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.invoiceUpload.submit(发票库存上传)
        /// <summary>
        /// 发票库存上传
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5InvoiceUploadSubmitResult H5_InvoiceUpload_SubmitByModel(H5InvoiceUploadSubmitPostModel postModel)
        {
            H5InvoiceUploadSubmitResult reslutModel = new H5InvoiceUploadSubmitResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            // The JSON variant here is named H5_InvoiceUpload_SubmitPostModelByJson; it sends
            // h5.invoiceUpload.submit.
            reslutModel.IsPass = H5_InvoiceUpload_SubmitPostModelByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Parsed only on success, into the same model as the other submit operations.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5TaxControlOperationResultQueryPostModel>(errmsg.ToString());
            }

            return reslutModel;
        }

        /// <summary>
        /// 发票库存上传
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_InvoiceUpload_SubmitPostModelByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.invoiceUpload.submit.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.invoiceUpload.submit", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.invoiceRecovery.submit(发票库存回收)
        /// <summary>
        /// 发票库存回收
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5InvoceRecoverySubmitResult H5_InvoceRecovery_SubmitByModel(H5InvoceRecoverySubmitPostModel postModel)
        {
            H5InvoceRecoverySubmitResult reslutModel = new H5InvoceRecoverySubmitResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            // Calls H5_InvoceRecovery_SubmitPostModelByJson, which sends
            // h5.invoiceRecovery.submit.
            reslutModel.IsPass = H5_InvoceRecovery_SubmitPostModelByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Success output uses the operation-result query model, like the other submits.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5TaxControlOperationResultQueryPostModel>(errmsg.ToString());
            }
            return reslutModel;
        }

        /// <summary>
        /// 发票库存回收
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_InvoceRecovery_SubmitPostModelByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.invoiceRecovery.submit.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.invoiceRecovery.submit", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.taxControlOperationResult.query(税控操作结果查询)
        /// <summary>
        /// 税控操作结果查询
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5TaxControlOperationResultQueryResult H5_TaxControlOperationResult_QueryByModel(H5TaxControlOperationResultQueryPostModel postModel)
        {
            // This query's input type is the type the submit-style calls above parse their success
            // output into, so that output can be passed in here directly.
            H5TaxControlOperationResultQueryResult reslutModel = new H5TaxControlOperationResultQueryResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = H5_TaxControlOperationResult_QueryByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Its own response is read into the nested
                // H5TaxControlOperationResultQueryResult.DataGram, a single object rather than a
                // list.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5TaxControlOperationResultQueryResult.DataGram>(errmsg.ToString());
            }

            return reslutModel;
        }

        /// <summary>
        /// 税控操作结果查询
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_TaxControlOperationResult_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.taxControlOperationResult.query.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.taxControlOperationResult.query", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.deviceOnlineStatus.query(机器上线状态查询)
        /// <summary>
        /// 机器上线状态查询
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5DeviceOnlineStatusQueryResult H5_DeviceOnlineStatus_QueryByModel(H5DeviceOnlineStatusQueryPostModel postModel)
        {
            H5DeviceOnlineStatusQueryResult reslutModel = new H5DeviceOnlineStatusQueryResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = H5_DeviceOnlineStatus_QueryByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Expects a JSON array: one entry per element, with an empty array giving an empty
                // list.
                reslutModel.dataGram = JsonConvert.DeserializeObject<List<H5DeviceOnlineStatusQueryResult.DataGram>>(errmsg.ToString());
            }

            return reslutModel;

        }

        /// <summary>
        /// 机器上线状态查询
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_DeviceOnlineStatus_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.deviceOnlineStatus.query.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.deviceOnlineStatus.query", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.invoicePrintData.query(查询发票打印数据)
        /// <summary>
        /// 查询发票打印数据
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5InvoicePrintDataQueryResult H5_InvoicePrintData_QueryByModel(H5InvoicePrintDataQueryPostModel postModel)
        {
            H5InvoicePrintDataQueryResult reslutModel = new H5InvoicePrintDataQueryResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = H5_InvoicePrintData_QueryByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // A single DataGram object, not a list; an array body here makes DeserializeObject
                // throw.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5InvoicePrintDataQueryResult.DataGram>(errmsg.ToString());
            }

            return reslutModel;

        }

        /// <summary>
        /// 查询发票打印数据
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_InvoicePrintData_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // Sends h5.invoicePrintData.query.
            if (!_51InvPubIntf.Lanvirex_Common_Http("h5.invoicePrintData.query", jsonStr, ref ErrorMsg, true))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region h5.stockDetails.submit(发票库存明细提交)
        /// <summary>
        /// 发票库存明细提交
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5StockDetailsSubmitResult H5_StockDetails_SubmitByModel(H5StockDetailsSubmitPostModel postModel)
        {
            H5StockDetailsSubmitResult reslutModel = new H5StockDetailsSubmitResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            // From this pair onward the JSON variants catch exceptions from the helper, so a
            // thrown error comes back as IsPass false with its message in ErrorMsg.
            // Deserialization below is still outside any catch.
            reslutModel.IsPass = H5_StockDetails_SubmitByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // On success the body is parsed into the operation-result query model, as for the
                // other submits.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5TaxControlOperationResultQueryPostModel>(errmsg.ToString());
            }

            return reslutModel;
        }

        /// <summary>
        /// 发票库存明细提交
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_StockDetails_SubmitByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            // The try covers only the helper call. Any exception it throws becomes a false return
            // instead of propagating.
            try
            {
                // Sends h5.stockDetails.submit.
                if (!_51InvPubIntf.Lanvirex_Common_Http("h5.stockDetails.submit", jsonStr, ref ErrorMsg, true))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ee)
            {
                // Appends rather than replaces, so the exception message follows any text the
                // helper had already written to the builder.
                ErrorMsg.Append(ee.Message);
                return false;
            }
        }
        #endregion

        #region h5.stockDetails.query(发票库存明细查询)
        /// <summary>
        /// 发票库存明细查询
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5StockDetailsQueryResult H5_StockDetails_QueryByModel(H5StockDetailsQueryPostModel postModel)
        {
            H5StockDetailsQueryResult reslutModel = new H5StockDetailsQueryResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = H5_StockDetails_QueryByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Expects a JSON array of stock-detail entries.
                reslutModel.dataGram = JsonConvert.DeserializeObject<List<H5StockDetailsQueryResult.DataGram>>(errmsg.ToString());
            }

            return reslutModel;
        }

        /// <summary>
        /// 发票库存明细查询
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_StockDetails_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            try
            {
                // Sends h5.stockDetails.query.
                if (!_51InvPubIntf.Lanvirex_Common_Http("h5.stockDetails.query", jsonStr, ref ErrorMsg, true))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ee)
            {
                // Same rule as the submit variant: the message is appended after any existing
                // text, and the return is false.
                ErrorMsg.Append(ee.Message);
                return false;
            }
        }
        #endregion

        #region h5.singleOfflineInvoice.query(单张离线发票查询)
        /// <summary>
        /// 单张离线发票查询
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public H5TaxSummarySubmitResult H5_SingleOfflineInvoice_QueryByModel(H5StockDetailsSubmitPostModel postModel)
        {
            // Takes H5StockDetailsSubmitPostModel and returns H5TaxSummarySubmitResult, so the
            // JSON sent is whatever that stock-details model serializes to, and the reply is read
            // into the operation-result query model.
            H5TaxSummarySubmitResult reslutModel = new H5TaxSummarySubmitResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = H5_SingleOfflineInvoice_QueryByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Parsed only when IsPass is true, as in every other typed wrapper here.
                reslutModel.dataGram = JsonConvert.DeserializeObject<H5TaxControlOperationResultQueryPostModel>(errmsg.ToString());
            }

            return reslutModel;

        }

        /// <summary>
        /// 单张离线发票查询
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool H5_SingleOfflineInvoice_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            try
            {
                // Sends h5.singleOfflineInvoice.query.
                if (!_51InvPubIntf.Lanvirex_Common_Http("h5.singleOfflineInvoice.query", jsonStr, ref ErrorMsg, true))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ee)
            {
                // Turns an exception into a false return, with its message appended to ErrorMsg.
                ErrorMsg.Append(ee.Message);
                return false;
            }
        }
        #endregion

        #region lanvirex.seller.query(查询销售方)
        /// <summary>
        /// 查询销售方
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public LanvirexSellerQueryResult Lanvirex_Seller_QueryByModel(LanvirexSellerQueryPostModel postModel)
        {
            // Seller query; its dataGram is a List of the nested DataGram type.
            LanvirexSellerQueryResult reslutModel = new LanvirexSellerQueryResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = Lanvirex_Seller_QueryByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Expects a JSON array; an empty array gives an empty list.
                reslutModel.dataGram = JsonConvert.DeserializeObject<List<LanvirexSellerQueryResult.DataGram>>(errmsg.ToString());
            }

            return reslutModel;
        }

        /// <summary>
        /// 查询销售方
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool Lanvirex_Seller_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            try
            {
                // Sends lanvirex.seller.query.
                if (!_51InvPubIntf.Lanvirex_Common_Http("lanvirex.seller.query", jsonStr, ref ErrorMsg, true))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ee)
            {
                // Appends the exception message and reports failure instead of throwing.
                ErrorMsg.Append(ee.Message);
                return false;
            }
        }
        #endregion

        #region lanvirex.equipmentList.query(查询销售机具信息)
        /// <summary>
        /// 查询销售机具信息
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public LanvirexEquipmentListQueryResult Lanvirex_EquipmentList_QueryByModel(LanvirexEquipmentListQueryPostModel postModel)
        {
            LanvirexEquipmentListQueryResult reslutModel = new LanvirexEquipmentListQueryResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = Lanvirex_EquipmentList_QueryByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // A single DataGram object here, not a list.
                reslutModel.dataGram = JsonConvert.DeserializeObject<LanvirexEquipmentListQueryResult.DataGram>(errmsg.ToString());
            }

            return reslutModel;

        }

        /// <summary>
        /// 查询销售机具信息
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool Lanvirex_EquipmentList_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            try
            {
                // Sends lanvirex.equipmentList.query.
                if (!_51InvPubIntf.Lanvirex_Common_Http("lanvirex.equipmentList.query", jsonStr, ref ErrorMsg, true))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ee)
            {
                // Appends the exception message and reports failure instead of throwing.
                ErrorMsg.Append(ee.Message);
                return false;
            }
        }
        #endregion

        #region lanvirex.invoiceData.query(查询开票机打印数据)
        /// <summary>
        /// 查询开票机打印数据
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public LanvirexInvoiceDataQueryResult Lanvirex_InvoiceData_QueryByModel(LanvirexInvoiceDataQueryPostModel postModel)
        {
            LanvirexInvoiceDataQueryResult reslutModel = new LanvirexInvoiceDataQueryResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = Lanvirex_InvoiceData_QueryByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Single-object DataGram; an array body would throw during deserialization.
                reslutModel.dataGram = JsonConvert.DeserializeObject<LanvirexInvoiceDataQueryResult.DataGram>(errmsg.ToString());
            }

            return reslutModel;

        }

        /// <summary>
        /// 查询开票机打印数据
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool Lanvirex_InvoiceData_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            try
            {
                // Sends lanvirex.invoiceData.query.
                if (!_51InvPubIntf.Lanvirex_Common_Http("lanvirex.invoiceData.query", jsonStr, ref ErrorMsg, true))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ee)
            {
                // Appends the exception message and reports failure instead of throwing.
                ErrorMsg.Append(ee.Message);
                return false;
            }
        }
        #endregion

        #region lanvirex.recoveryInvoiceData.query(查询回收发票数据)
        /// <summary>
        /// 查询回收发票数据
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        public LanvirexRecoveryInvoiceDataQueryResult Lanvirex_RecoveryInvoiceData_QueryByModel(LanvirexRecoveryInvoiceDataQueryPostModel postModel)
        {
            LanvirexRecoveryInvoiceDataQueryResult reslutModel = new LanvirexRecoveryInvoiceDataQueryResult();
            string jsonStr = JsonConvert.SerializeObject(postModel);

            StringBuilder errmsg = new StringBuilder();
            reslutModel.IsPass = Lanvirex_RecoveryInvoiceData_QueryByJson(jsonStr, ref errmsg);
            reslutModel.ErrorMsg = errmsg;

            if (reslutModel.IsPass)
            {
                // Single-object DataGram, parsed only on success like every other typed wrapper
                // here.
                reslutModel.dataGram = JsonConvert.DeserializeObject<LanvirexRecoveryInvoiceDataQueryResult.DataGram>(errmsg.ToString());
            }

            return reslutModel;
        }
        /// <summary>
        /// 查询回收发票数据
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="ErrorMsg"></param>
        /// <returns></returns>
        public bool Lanvirex_RecoveryInvoiceData_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg)
        {
            try
            {
                // Sends lanvirex.recoveryInvoiceData.query.
                if (!_51InvPubIntf.Lanvirex_Common_Http("lanvirex.recoveryInvoiceData.query", jsonStr, ref ErrorMsg, true))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ee)
            {
                // Appends the exception message and reports failure instead of throwing.
                ErrorMsg.Append(ee.Message);
                return false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Static holders shared by all code in the application domain. The class has no methods and
    /// shows no locking, so every reader and writer of these fields works on the same values.
    /// </summary>
    public class _51InvoiceInformation
    {
        /// <summary>
        /// No initializer, so this field starts null, as do InvStock and InvQuery; read them only
        /// after a null check.
        /// </summary>
        public static _51TaxControl _51TaxCtrlInfo;
        public static InvKindStock[] InvStock;
        public static QueryInvResp InvQuery;
        /// <summary>
        /// Starts as an empty list, so it is non-null unless it is reassigned. Entries stay until
        /// some code removes them.
        /// </summary>
        public static List<QueryInvResp> InvQueryAll = new List<QueryInvResp>();      //查询到的所有发票信息
        /// <summary>
        /// Created eagerly, like _51invtpye, so both are non-null from the first use of the class.
        /// </summary>
        public static OrderStatus _51orderstate = new OrderStatus();
        public static InvTypeResp _51invtpye = new InvTypeResp();
    }


    /// <summary>
    /// 授权税率
    /// </summary>
    public class _51Slv
    {
        #region sl 税率
        /// <summary>
        /// Stores one authorized tax rate as text; nothing here parses it as a number.
        /// </summary>
        private string _sl;

        /// <summary>
        /// Under Newtonsoft's default naming this property name is the JSON key, so renaming it
        /// changes what is read and written.
        /// </summary>
        public string sl
        {
            get { return _sl; }
            set { _sl = value; }
        }
        #endregion
    }
    /// <summary>
    /// 票种授权信息
    /// </summary>
    public class _51Pzsqxx
    {
        #region dzkpxe 电子开票限额
        /// <summary>
        /// Every scalar in this class is a string, limits and amounts included. Values arrive
        /// unparsed, and callers must convert them and handle empty or malformed text themselves.
        /// </summary>
        private string _dzkpxe;

        public string dzkpxe
        {
            get { return _dzkpxe; }
            set { _dzkpxe = value; }
        }
        #endregion

        #region fpzl_dm 发票种类代码
        private string _fpzl_dm;

        /// <summary>
        /// Kept as text like every other field; comparisons on it are string comparisons.
        /// </summary>
        public string fpzl_dm
        {
            get { return _fpzl_dm; }
            set { _fpzl_dm = value; }
        }
        #endregion

        #region lxkzxx 离线控制信息
        private string _lxkzxx;

        public string lxkzxx
        {
            get { return _lxkzxx; }
            set { _lxkzxx = value; }
        }
        #endregion

        #region lxsx 离线上限
        private string _lxsx;

        /// <summary>
        /// Stored as text; compare it numerically only after parsing.
        /// </summary>
        public string lxsx
        {
            get { return _lxsx; }
            set { _lxsx = value; }
        }
        #endregion

        #region lxsyje 离线剩余金额
        private string _lxsyje;

        /// <summary>
        /// An amount held as a string; arithmetic needs a conversion first.
        /// </summary>
        public string lxsyje
        {
            get { return _lxsyje; }
            set { _lxsyje = value; }
        }
        #endregion

        #region lxxe 离线限额
        private string _lxxe;

        public string lxxe
        {
            get { return _lxxe; }
            set { _lxxe = value; }
        }
        #endregion

        #region scjzrq
        private string _scjzrq;

        /// <summary>
        /// Stored as a plain string with no format enforced here.
        /// </summary>
        public string scjzrq
        {
            get { return _scjzrq; }
            set { _scjzrq = value; }
        }
        #endregion

        #region ssrq
        private string _ssrq;

        /// <summary>
        /// Plain string, with no format enforced.
        /// </summary>
        public string ssrq
        {
            get { return _ssrq; }
            set { _ssrq = value; }
        }
        #endregion

        #region sqslxx 授权税率信息
        /// <summary>
        /// Nested array of _51Slv entries. A JSON property that is absent leaves it null, so check
        /// for null before iterating.
        /// </summary>
        private _51Slv[] _sqslxx;

        public _51Slv[] sqslxx
        {
            get { return _sqslxx; }
            set { _sqslxx = value; }
        }
        #endregion
    }

    /// <summary>
    /// 税控信息
    /// </summary>
    public class _51TaxCtrl
    {
        #region nsrmc 纳税人名称
        private string _nsrmc;

        /// <summary>
        /// Every scalar in _51TaxCtrl is a string as well, and the lowercase property names double
        /// as the JSON keys under default Newtonsoft naming.
        /// </summary>
        public string nsrmc
        {
            get { return _nsrmc; }
            set { _nsrmc = value; }
        }
        #endregion

        #region nsrsbh 纳税人识别号
        private string _nsrsbh;

        /// <summary>
        /// Text, so leading zeros and letters are kept as given.
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        #endregion

        #region fjh 分机号
        private string _fjh;

        /// <summary>
        /// Kept as a string, so a value such as 0 stays text and is not converted to a number.
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        #endregion

        #region qylx 企业类型
        private string _qylx;

        public string qylx
        {
            get { return _qylx; }
            set { _qylx = value; }
        }
        #endregion

        #region bbh 版本号
        private string _bbh;

        public string bbh
        {
            get { return _bbh; }
            set { _bbh = value; }
        }
        #endregion

        #region cplx 产品类型
        private string _cplx;

        public string cplx
        {
            get { return _cplx; }
            set { _cplx = value; }
        }
        #endregion

        #region dqsz
        private string _dqsz;

        /// <summary>
        /// Plain string, passed through unchanged.
        /// </summary>
        public string dqsz
        {
            get { return _dqsz; }
            set { _dqsz = value; }
        }
        #endregion

        #region jspbh 介质编号
        private string _jspbh;

        public string jspbh
        {
            get { return _jspbh; }
            set { _jspbh = value; }
        }
        #endregion

        #region jsplx 介质类型
        private string _jsplx;

        public string jsplx
        {
            get { return _jsplx; }
            set { _jsplx = value; }
        }
        #endregion

        #region jsprl 介质容量
        private string _jsprl;

        /// <summary>
        /// A capacity held as text; parse it before any numeric use.
        /// </summary>
        public string jsprl
        {
            get { return _jsprl; }
            set { _jsprl = value; }
        }
        #endregion

        #region ptlx 平台类型
        private string _ptlx;

        public string ptlx
        {
            get { return _ptlx; }
            set { _ptlx = value; }
        }
        #endregion

        #region ptxh 平台型号
        private string _ptxh;

        public string ptxh
        {
            get { return _ptxh; }
            set { _ptxh = value; }
        }
        #endregion

        #region pzsqxx 票种授权信息
        /// <summary>
        /// Array of _51Pzsqxx, each of which may hold its own _51Slv array, forming a three-level
        /// tree of _51TaxCtrl, _51Pzsqxx and _51Slv. Either array can be null when the JSON omits
        /// it.
        /// </summary>
        private _51Pzsqxx[] _pzsqxx;

        public _51Pzsqxx[] pzsqxx
        {
            get { return _pzsqxx; }
            set { _pzsqxx = value; }
        }
        #endregion

        #region qtkzxx 其它控制信息
        private string _qtkzxx;

        public string qtkzxx
        {
            get { return _qtkzxx; }
            set { _qtkzxx = value; }
        }
        #endregion

        #region qysj
        private string _qysj;

        /// <summary>
        /// Plain string; no parsing is done here.
        /// </summary>
        public string qysj
        {
            get { return _qysj; }
            set { _qysj = value; }
        }
        #endregion

        #region sqjzrq 授权截止日期
        private string _sqjzrq;

        /// <summary>
        /// A date held as text, with no format enforced here.
        /// </summary>
        public string sqjzrq
        {
            get { return _sqjzrq; }
            set { _sqjzrq = value; }
        }
        #endregion

        #region swjgdm 税务机关代码
        private string _swjgdm;

        public string swjgdm
        {
            get { return _swjgdm; }
            set { _swjgdm = value; }
        }
        #endregion

        #region swjgmc 税务机关名称
        private string _swjgmc;

        public string swjgmc
        {
            get { return _swjgmc; }
            set { _swjgmc = value; }
        }
        #endregion

        #region fxdqbh
        private string _fxdqbh;

        /// <summary>
        /// Plain string, passed through unchanged.
        /// </summary>
        public string fxdqbh
        {
            get { return _fxdqbh; }
            set { _fxdqbh = value; }
        }
        #endregion
    }
}
