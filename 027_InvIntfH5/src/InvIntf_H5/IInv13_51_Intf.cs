/*
 * Declares a COM-visible contract for the H5 and Lanvirex service calls, identified to COM by the
 * Guid below. Calls come in pairs: each odd DispId takes a typed post model and returns a result
 * object, and the next even DispId takes the same request as a raw JSON string, returning a
 * boolean and writing any error text into the caller's StringBuilder. The DispIds run from 1 to 40
 * without gaps. Late-bound clients call by these numbers, so renumbering or reordering members
 * breaks them.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace InvIntf_H5
{
    /// <summary>
    /// 接口名称：作废接口 h5.invoice.void.accept
    ///服务: H5InvoiceVoidAcceptService
    ///服务分组: h5-service
    ///版本: 1.0.0
    /// </summary>
    [Guid("E7D8C605-FB53-4990-A739-5142BEC7DBD3")]
    public interface IInv13_51_Intf
    {
        /// <summary>
        /// Like DispId 3, this returns the shared CommonResult type rather than a result class
        /// specific to the call.
        /// </summary>
        [DispId(1)]
        CommonResult H5_InvoiceVoid_AcceptByModel(H5InvoicVoidAcceptPostModel h5InvoicVoidAcceptPostModel);

        /// <summary>
        /// JSON twin of DispId 1: the request travels as a string, and failure comes back through
        /// the boolean and ErrorMsg, which is passed by ref so the callee can fill or replace the
        /// caller's buffer.
        /// </summary>
        [DispId(2)]
        bool H5_InvoiceVoid_AcceptByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 接口名称：发票申请 h5.redInvoiceApplication.submit
        ///服务: H5RedInvoiceApplicationSubmitService
        ///服务分组: h5-service
        ///版本: 1.0.0
        /// </summary>
        [DispId(3)]
        CommonResult  H5_RedInvoiceApplication_SubmitByModel(H5RedInvoiceApplicationSubmitPostModel postModel);

        /// <summary>
        /// JSON form of the red invoice application submit, paired with DispId 3, which also
        /// returns CommonResult.
        /// </summary>
        [DispId(4)]
        bool H5_RedInvoiceApplication_SubmitByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 接口名称：发票申请上传 h5.redInvoiceApplication.upload
        ///服务: H5RedInvoiceApplicationUploadService
        ///服务分组: h5-service
        ///版本: 1.0.0
        /// </summary>
         [DispId(5)]
        H5RedInvoiceApplicationUploadResult  H5_RedInvoiceApplication_UploadByModel(H5RedInvoiceApplicationUploadPostModel postModel);

        /// <summary>
        /// JSON form of the upload call at DispId 5; no result object comes back, only the flag and
        /// the error text.
        /// </summary>
        [DispId(6)]
        bool H5_RedInvoiceApplication_UploadByJson(string jsonStr, ref StringBuilder ErrorMsg);


        /// <summary>
        /// 接口名称：发票申请取消 h5.redInvoiceApplication.cancle
        ///服务: H5RedInvoiceApplicationCancleService
        ///服务分组: h5-service
        ///版本: 1.0.0
        /// </summary>
        [DispId(7)]
        H5RedInvoiceApplicationCancleResult H5_RedInvoiceApplication_CancleByModel(H5RedInvoiceApplicationCanclePostModel postModel);

        /// <summary>
        /// JSON form of the cancel call at DispId 7; the spelling Cancle is part of the member
        /// names that name-based late binding looks up, so keep it.
        /// </summary>
        [DispId(8)]
        bool H5_RedInvoiceApplication_CancleByJson(string jsonStr, ref StringBuilder ErrorMsg);


        /// <summary>
        /// 接口名称：发票申请下载 h5.redInvoiceApplication.download
        ///服务: H5RedInvoiceApplicationDownloadService
        ///服务分组: h5-service
        ///版本: 1.0.0
        /// </summary>
        [DispId(9)]
        H5RedInvoiceApplicationDownloadResult H5_RedInvoiceApplication_DownloadByModel(H5RedInvoiceApplicationDownloadPostModel postModel);

        /// <summary>
        /// JSON form of the download call at DispId 9; the bool and ErrorMsg are all the caller
        /// receives from it.
        /// </summary>
        [DispId(10)]
        bool H5_RedInvoiceApplication_DownloadByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 接口名称：汇总表查询 h5.summaryReport.query
        ///服务: H5SummaryReportQueryService
        ///服务分组: h5-service
        ///版本: 1.0.0
        /// </summary>
        [DispId(11)]
        H5SummaryReportQueryResult H5_SummaryReport_QueryResultByModel(H5SummaryReportQueryPostModel postModel);
 
         /// <summary>
         /// JSON form of DispId 11, whose typed name ends in QueryResultByModel instead of the
         /// QueryByModel pattern used elsewhere.
         /// </summary>
         [DispId(12)]
         bool H5_SummaryReport_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 接口名称：汇总表回传接口 h5.taxSummary.submit
        ///服务: H5TaxSummarySubmitService
        ///服务分组: h5-service
        ///版本: 1.0.0
        /// </summary>
        [DispId(13)]
        H5TaxSummarySubmitResult H5_TaxSummary_SubmitByModel(H5TaxSummarySubmitPostModel postModel);

        /// <summary>
        /// JSON form of the tax summary submit at DispId 13.
        /// </summary>
        [DispId(14)]
        bool H5_TaxSummary_SubmitByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 接口名称：设备清零接口 h5.deviceClear.submit
        ///服务: H5DeviceClearSubmitService
        ///服务分组: h5-service
        ///版本: 1.0.0
        /// </summary>
        [DispId(15)]
        H5DeviceClearSubmitResult H5_DeviceClear_SubmitByModel(H5DeviceClearSubmitPostModel postModel);

        /// <summary>
        /// JSON form of the device clear submit at DispId 15.
        /// </summary>
        [DispId(16)]
        bool H5_DeviceClear_SubmitByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 接口名称：发票库存明细查询 h5.invoiceInventoryDownload.submit
        ///服务: H5InvoiceInventoryDownloadSubmitService
        ///服务分组: h5-service
        ///版本: 1.0.0
        /// </summary>
        [DispId(17)]
        H5InvoiceInventoryDownloadSubmitResult H5_InvoiceInventoryDownload_SubmitByModel(H5InvoiceInventoryDownloadSubmitPostModel postModel);

        /// <summary>
        /// JSON form of the inventory download submit at DispId 17.
        /// </summary>
        [DispId(18)]
        bool H5_InvoiceInventoryDownload_SubmitByJson(string jsonStr, ref StringBuilder ErrorMsg);

         /// <summary>
         /// 接口名称：发票上传 h5.invoiceUpload.submit
        ///服务: H5InvoiceUploadSubmitService
        ///服务分组: h5-service
        ///版本: 1.0.0
         /// </summary>
         [DispId(19)]
        H5InvoiceUploadSubmitResult H5_InvoiceUpload_SubmitByModel(H5InvoiceUploadSubmitPostModel postModel);

        /// <summary>
        /// JSON form of DispId 19; this name and the one at DispId 22 keep PostModel before ByJson,
        /// unlike the other JSON members.
        /// </summary>
        [DispId(20)]
        bool H5_InvoiceUpload_SubmitPostModelByJson(string jsonStr, ref StringBuilder ErrorMsg);

         /// <summary>
         /// 接口名称：发票恢复 h5.invoceRecovery.submit
        ///服务: H5InvoceRecoverySubmitService
        ///服务分组: h5-service
        ///版本: 1.0.0
         /// </summary>
         [DispId(21)]
        H5InvoceRecoverySubmitResult H5_InvoceRecovery_SubmitByModel(H5InvoceRecoverySubmitPostModel postModel);

        /// <summary>
        /// JSON form of the recovery submit at DispId 21; Invoce is spelled as in the typed member.
        /// </summary>
        [DispId(22)]
        bool H5_InvoceRecovery_SubmitPostModelByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 接口名称：操作结果查询 h5.taxControlOperationResult.query
        ///服务: H5TaxControlOperationResultQueryService
        ///服务分组: h5-service
        ///版本: 1.0.0
        /// </summary>
        [DispId(23)]
        H5TaxControlOperationResultQueryResult H5_TaxControlOperationResult_QueryByModel(H5TaxControlOperationResultQueryPostModel postModel);

        /// <summary>
        /// JSON form of the operation result query at DispId 23.
        /// </summary>
        [DispId(24)]
        bool H5_TaxControlOperationResult_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 接口名称：设备在线状态查询 h5.deviceOnlineStatus.query
        ///服务: H5DeviceOnlineStatusQueryService
        ///服务分组: h5-service
        ///版本: 1.0.0
        /// </summary>
        [DispId(25)]
        H5DeviceOnlineStatusQueryResult H5_DeviceOnlineStatus_QueryByModel(H5DeviceOnlineStatusQueryPostModel postModel);

        /// <summary>
        /// JSON form of the device online status query at DispId 25.
        /// </summary>
        [DispId(26)]
        bool H5_DeviceOnlineStatus_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg);
        /// <summary>
        /// 接口名称：发票打印数据查询 h5.invoicePrintData.query
        ///服务: H5InvoicePrintDataQueryService
        ///服务分组: h5-service
        ///版本: 1.0.0
        /// </summary>
        [DispId(27)]
        H5InvoicePrintDataQueryResult H5_InvoicePrintData_QueryByModel(H5InvoicePrintDataQueryPostModel postModel);

        /// <summary>
        /// JSON form of the print data query at DispId 27.
        /// </summary>
        [DispId(28)]
        bool H5_InvoicePrintData_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 库存明细上报 h5.stockDetails.submit
        /// </summary>
        [DispId(29)]
        H5StockDetailsSubmitResult H5_StockDetails_SubmitByModel(H5StockDetailsSubmitPostModel postModel);

        /// <summary>
        /// JSON form of the stock details submit at DispId 29.
        /// </summary>
        [DispId(30)]
        bool H5_StockDetails_SubmitByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 库存明细查询 h5.stockDetails.query
        /// </summary>
        [DispId(31)]
        H5StockDetailsQueryResult H5_StockDetails_QueryByModel(H5StockDetailsQueryPostModel postModel);

        /// <summary>
        /// JSON form of the stock details query at DispId 31.
        /// </summary>
        [DispId(32)]
        bool H5_StockDetails_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg);


        /// <summary>
        /// 办理入口查询 lanvirex.seller.query
        /// </summary>
        [DispId(33)]
        LanvirexSellerQueryResult Lanvirex_Seller_QueryByModel(LanvirexSellerQueryPostModel postModel);

        /// <summary>
        /// From here on the pairs carry the Lanvirex prefix instead of H5; this is the JSON form of
        /// DispId 33.
        /// </summary>
        [DispId(34)]
        bool Lanvirex_Seller_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 设备明细查询 lanvirex.equipmentList.query
        /// </summary>
        [DispId(35)]
        LanvirexEquipmentListQueryResult Lanvirex_EquipmentList_QueryByModel(LanvirexEquipmentListQueryPostModel postModel);

        /// <summary>
        /// JSON form of the equipment list query at DispId 35.
        /// </summary>
        [DispId(36)]
        bool Lanvirex_EquipmentList_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg);

        /// <summary>
        /// 发票明细查询 lanvirex.invoiceData.query
        /// </summary>
        [DispId(37)]
        LanvirexInvoiceDataQueryResult Lanvirex_InvoiceData_QueryByModel(LanvirexInvoiceDataQueryPostModel postModel);

        /// <summary>
        /// JSON form of the invoice data query at DispId 37.
        /// </summary>
        [DispId(38)]
        bool Lanvirex_InvoiceData_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg);
        

        /// <summary>
        /// 已开发票回收数据明细查询 lanvirex.recoveryInvoiceData.query
        /// </summary>
        [DispId(39)]
        LanvirexRecoveryInvoiceDataQueryResult Lanvirex_RecoveryInvoiceData_QueryByModel(LanvirexRecoveryInvoiceDataQueryPostModel postModel);

        /// <summary>
        /// JSON form of DispId 39 and the last member at DispId 40; a new call should take the next
        /// free numbers rather than reuse any.
        /// </summary>
        [DispId(40)]
        bool Lanvirex_RecoveryInvoiceData_QueryByJson(string jsonStr, ref StringBuilder ErrorMsg);
    }
}
