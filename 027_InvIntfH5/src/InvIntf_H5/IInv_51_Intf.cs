/*
 * Declares a second COM contract, with its own Guid, for tax-control and invoicing calls. Apart
 * from Init and three string helpers, every member returns a boolean and writes error text into a
 * ref StringBuilder. DispIds 2 to 12 take typed arguments such as taxpayer numbers or parameter
 * objects. DispIds 16 to 25 repeat those calls in the same order, except
 * lanvirex_invoiceData_query_all; each takes one JSON request string and has a name ending in 2.
 * DispIds 13 to 15 return strings for a new serial number and for two code conversions. Clients
 * bind through these DispIds, so new members need new numbers.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace InvIntf_H5
{
    /// <summary>
    /// ICOM接口规范
    /// </summary>
    [Guid("0E91A4B6-E739-4F82-B889-3D7C1AA2E1EB")]
    public interface IInv_51_Intf
    {
        
        /// <summary>
        /// 获得需要初始化的主要路径和配置
        /// </summary>
        [DispId(1)]
        void Init();

        #region 税控服务器接口

        #region 税控服务器接口
        /// <summary>
        /// 税控设备查询接口
        /// </summary>
        /// <param name="ErrorMsg">异常信息</param>
        [DispId(2)]
        bool lanvirex_taxControl_query(string nsrsbh, ref StringBuilder ErrorMsg);

        #endregion

        #region 发票库存查询接口
        #region 发票库存查询接口
        /// <summary>
        /// 发票库存查询
        /// </summary>
        /// <param name="fpzldm">非必填，发票种类代码</param>
        /// <param name="ErrorMsg">异常信息</param>
        [DispId(3)]
        bool lanvirex_invoiceInventory_query(string nsrsbh, string fjh, string fpzldm, ref StringBuilder ErrorMsg);
        #endregion
        #endregion

        #region 发票明细查询
        /// <summary>
        /// 发票明细查询
        /// </summary>
        /// <param name="ErrorMsg">异常信息</param>
        [DispId(4)]
        bool lanvirex_invoiceData_query(QueryInvParam qryinv, ref StringBuilder ErrorMsg);
        #endregion


        /// <summary>
        /// Unlike DispId 4, this takes a start DateTime, an end DateTime and fpzldm directly
        /// instead of a QueryInvParam; DateTime crosses COM as an OLE DATE. It is the only typed
        /// call without a JSON twin among DispIds 16 to 25, and its first parameter is spelled
        /// atartdate.
        /// </summary>
        [DispId(5)]
        bool lanvirex_invoiceData_query_all(DateTime atartdate, DateTime deadline,string fpzldm, ref StringBuilder ErrorMsg);

        #region 发票开具接口
        /// <summary>
        /// 发票开具
        /// </summary>
        /// <param name="ErrorMsg">异常信息</param>
        [DispId(6)]
        bool h5_invoice_issue(FpkjxxParam_Dp kpxx, ref StringBuilder ErrorMsg);

        #endregion
        #region 批量开票订单受理(废弃接口，请勿使用)
        /// <summary>
        /// 批量开票订单受理(废弃接口，请勿使用)
        /// </summary>
        [DispId(7)]
        bool h5_batchBookingOrder_accept(FpkjxxParam_Dp kpxx, ref StringBuilder ErrorMsg);
        #endregion

        #region 开票结果查询
        /// <summary>
        /// Typed result lookup by fpqqlsh together with nsrsbh and fjh, the same pair of
        /// identifiers the inventory query at DispId 3 takes; DispId 21 is its JSON form.
        /// </summary>
        [DispId(8)]
        bool h5_orderStatus_query(string fpqqlsh, string nsrsbh, string fjh, ref StringBuilder ErrorMsg);

        #endregion

        #region 查询纳税人发票类型
        /// <summary>
        /// 查询纳税人发票类型
        /// </summary>
        [DispId(9)]
        bool h5_invocieTypeCode_query(string nsrsbh,ref StringBuilder ErrorMsg);

        #endregion

        #region 发票受理作废申请
        /// <summary>
        /// 发票受理作废申请
        /// </summary>
        [DispId(10)]
        bool h5_issueOrder_cancel(string fpqqlsh, string nsrsbh, string jqbh, ref StringBuilder ErrorMsg);
        #endregion

        #region 纸票接口
        /// <summary>
        /// 纸票接口
        /// </summary>
        [DispId(11)]
        bool h5_paper_invoice_issue(FpkjxxParam_Zp kpxx, ref StringBuilder ErrorMsg);
        #endregion

        #region 给指定的税控服务器推送请打印某号码的发票的数据
        /// <summary>
        ///  给指定的税控服务器推送请打印某号码的发票的数据，存储到打印队列里
        /// </summary>
        /// <param name="req">_51PrintReq</param>
        /// <param name="ErrorMsg">异常信息</param>
        [DispId(12)]
        bool h5_printMessage_send(_51PrintReq req, ref StringBuilder ErrorMsg);


        #endregion

        /// <summary>
        /// 新发票流水号
        /// </summary>
        [DispId(13)]
        string NewFplsh();

        /// <summary>
        /// 发票种类代码转数字
        /// </summary>
        [DispId(14)]
        string FpzlDm_CharToNum(string fh);

        /// <summary>
        /// 发票红字标志varchar(3)DEFAULT NULL COMMENT 'Y允许红冲，S允许换开红冲，F不允许红冲，空null未获取',
        /// 发票红字标志varchar(2)DEFAULT NULL COMMENT '0不能红冲，1允许红冲，2允许换开红冲，3数电专票红冲，4数电专票换开红冲',
        /// </summary>
        /// <param name="fphxz_db"></param>
        [DispId(15)]
        string FphxzConvert(string fphxz_db);
        #endregion

        #region JSON服务
        #region 税控服务器接口
        /// <summary>
        /// 税控设备查询接口
        /// </summary>
        /// <param name="ErrorMsg">异常信息</param>
        [DispId(16)]
        bool lanvirex_taxControl_query2(string requset, ref StringBuilder ErrorMsg);

        #endregion

        #region 发票库存查询接口
        #region 发票库存查询接口
        /// <summary>
        /// 发票库存查询
        /// </summary>
        /// <param name="ErrorMsg">异常信息</param>
        [DispId(17)]
        bool lanvirex_invoiceInventory_query2(string requset, ref StringBuilder ErrorMsg);
        #endregion
        #endregion

        #region 发票明细查询
        /// <summary>
        /// 发票明细查询
        /// </summary>
        /// <param name="ErrorMsg">异常信息</param>
        [DispId(18)]
        bool lanvirex_invoiceData_query2(string requset, ref StringBuilder ErrorMsg);
        #endregion

        #region 发票开具接口
        /// <summary>
        /// 发票开具
        /// </summary>
        /// <param name="ErrorMsg">异常信息</param>
        [DispId(19)]
        bool h5_invoice_issue2(string requset, ref StringBuilder ErrorMsg);

        #endregion
        #region 批量开票订单受理(废弃接口，请勿使用)
        /// <summary>
        /// 批量开票订单受理(废弃接口，请勿使用)
        /// </summary>
        [DispId(20)]
        bool h5_batchBookingOrder_accept2(string requset, ref StringBuilder ErrorMsg);
        #endregion

        #region 开票结果查询
        /// <summary>
        /// JSON form of DispId 8: the three identifiers travel inside the single request string,
        /// whose parameter is spelled requset as in the other JSON members, and the outcome comes
        /// back only as the flag and ErrorMsg.
        /// </summary>
        [DispId(21)]
        bool h5_orderStatus_query2(string requset, ref StringBuilder ErrorMsg);

        #endregion

        #region 查询纳税人发票类型
        /// <summary>
        /// 查询纳税人发票类型
        /// </summary>
        [DispId(22)]
        bool h5_invocieTypeCode_query2(string requset, ref StringBuilder ErrorMsg);

        #endregion

        #region 发票受理作废申请
        /// <summary>
        /// 发票受理作废申请
        /// </summary>
        [DispId(23)]
        bool h5_issueOrder_cancel2(string requset, ref StringBuilder ErrorMsg);
        #endregion

        #region 纸票接口
        /// <summary>
        /// 纸票接口
        /// </summary>
        [DispId(24)]
        bool h5_paper_invoice_issue2(string requset, ref StringBuilder ErrorMsg);
        #endregion

        #region 给指定的税控服务器推送请打印某号码的发票的数据
        /// <summary>
        ///  给指定的税控服务器推送请打印某号码的发票的数据，存储到打印队列里
        /// </summary>
        /// <param name="ErrorMsg">异常信息</param>
        [DispId(25)]
        bool h5_printMessage_send2(string requset, ref StringBuilder ErrorMsg);
        #endregion
        #endregion

    }

}
