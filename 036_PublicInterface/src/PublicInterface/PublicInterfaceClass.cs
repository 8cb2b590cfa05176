/*
 * Declares the operations an invoicing back end must provide. These cover enterprise registration
 * and the front-end connection, device information and login, invoice stock queries, summary
 * reports, copy-report and card clearing, and stock download and upload. They also cover offline
 * recovery, failed-invoice queries, issuing, voiding, red-letter applications and status queries.
 * Almost every method reports success through its bool result and failure text through an out
 * string, and most are addressed by taxpayer identification number and device extension number.
 * Results come back in out parameters typed by the model classes, such as CBQKInfo for clearing
 * results or TaxControlOperation for device operation records.
 */
using System.Collections.Generic;
using PublicInterface.InterfaceModel;
using System;



namespace PublicInterface
{
    /// <summary>
    /// A few members break the usual pattern. FPKJ_Submit, OrderStatus_Query and
    /// TaxControlOperation_Query take their model by ref, so the caller's variable is both input
    /// and output and may be replaced. The second FPKJ_Submit overload takes the request by value
    /// and hands back an FPKJXXBack through an out parameter. FPZF_Submit has no error string; it
    /// returns kplx, zfsj and an order status code and message instead. InvoiceRecovery_Submit and
    /// InvoiceData_Query accept callbacks whose arguments and return values the implementation
    /// defines.
    /// </summary>
    public interface PublicInterfaceClass
    {
        /// <summary>
        /// 初始化软件
        /// </summary>
        void InitProgram();
        


        #region 前置库接口
        /// <summary>
        /// 查询企业是否注册
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <returns></returns>
        bool IsRegister(string nsrsbh,string type, string Dqbm, out string errorMsg);
        
        /// <summary>
        /// 用于申报连接接口人工触发调用，可覆盖定时自动调用的SBConnectStatic
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fjh"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool SBConnectStatic(string nsrsbh,string fjh, out string error);
        #endregion

        /// <summary>
        /// 注册企业
        /// </summary>
        /// <returns></returns>
        bool Register(string Customerid,string CustomerToken,string Dqbm,string nsrsbh,string nsrmc,string LXR,string phone,string email, out string errorMsg);



        /// <summary>
        /// 查询税控设备基本信息
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="tax"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        bool Tax_ControlInfo(string nsrsbh, out TaxControlInfo tax, out string error);

        /// <summary>
        /// 登录开票机
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">分机号</param>
        /// <param name="pwd">开票员密码</param>
        /// <param name="error">错误信息</param>
        /// <returns>登录成功，返回true</returns>
        bool Login(string nsrsbh, string fjh, string pwd,  out string error);
        

        #region 开票机库存票信息查询

        /// <summary>
        /// 结余票查询
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">设备分机号</param>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <param name="stockInfo">库存结余票查询信息</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool SurplusStockQuery(string nsrsbh, string fjh, string fpzl_dm,
            out List<SurplusStockInvoiceInfo> stockInfo, out string error);

        /// <summary>
        /// 发票分类(明细查询)
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">税控设备分机号</param>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <param name="stockInfo">发票分类(明细查询)信息返回结果</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool DetailStockQuery(string nsrsbh, string fjh, string fpzl_dm, out List<StockInvoiceInfo> stockInfo,
            out string error);

        #endregion

        #region 开票机统计报表
        /// <summary>
        /// 统计报表
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">税控设备分机号</param>
        /// <param name="fpzl_dm">发票种类代码</param>
        /// <param name="startyf">查询起始月份</param>
        /// <param name="endyf">查询截至月份</param>
        /// <param name="sumPeport">统计报表返回结果信息</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool SummaryReport_Query(string nsrsbh, string fjh, string fpzl_dm, DateTime startyf, DateTime endyf, out List<SummaryReport> sumPeport, out string error);

        #endregion

        #region 税控装置klek抄报清卡报税接口
        /// <summary>
        /// 税控装置klek报税接口
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">税控设备分机号</param>
        /// <param name="taxResult">报税返回结果信息</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool TaxSummaryDeviceClear_Submit(string nsrsbh, string fjh, out List<CBQKInfo> taxResult, out string error);
        #endregion


        #region 发票库存更新
        /// <summary>
        /// 发票库存更新接口
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">税控设备分机号</param>
        /// <param name="pzlx">发票领购方式（0,表示正数发票，1，表示退回发票）</param>
        /// <param name="taxResult">税控装置操作记录</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool InvoiceInventoryDownload_Submit(string nsrsbh, string fjh, string pzlx, out TaxControlOperation taxResult, out string error);

        /// <summary>
        /// 本地报送发票信息给税局接口
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">税控设备分机号</param>
        /// <param name="taxResult">税控装置操作记录数</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool InvoiceUpload_Submit(string nsrsbh, string fjh, out TaxControlOperation taxResult, out string error);

        #endregion

        #region 离线发票修复
        /// <summary>
        /// 发票恢复开票接口，将某时间段内的发票信息恢复到本机中
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">税控设备分机号</param>
        /// <param name="kprqq">开票日期起</param>
        /// <param name="kprqz">开票日期止</param>
        /// <param name="fpdm">发票代码</param>
        /// <param name="fpqh">发票起号</param>
        /// <param name="fpzh">发票止号</param>
        /// <param name="func">回调函数</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool InvoiceRecovery_Submit(string nsrsbh, string fjh, DateTime kprqq, DateTime kprqz, string fpdm, string fpqh, string fpzh, Func<int, int, List<FPKJXX>, int> func, out string error);
        #endregion

        #region 离线失败发票查询及删除接口
        /// <summary>
        /// 离线失败发票查询
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">税控设备分机号</param>
        /// <param name="taxResult">税控装置操作返回结果信息</param>
        /// <param name="failInvoiceList">返回的失败的发票列表</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool SingleOfflineInvoice_query(string nsrsbh, string fjh, out TaxControlOperation taxResult, out List<OffLineInvoiceInfo> failInvoiceList, out string error);
        #endregion

        #region 验签失败发票查询及删除接口
        /// <summary>
        /// 验签失败发票查询
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">税控设备分机号</param>
        /// <param name="taxResult">税控操作装置操作返回结果信息</param>
        /// <param name="failInvoiceList">验签失败的发票信息</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool SignatureVerifyFailureInvoice_Query(string nsrsbh, string fjh, out TaxControlOperation taxResult, out List<FailInvoiceInfo> failInvoiceList, out string error);
        #endregion

        #region 发票作废
        /// <summary>
        /// 发票作废接口
        /// </summary>
        /// <param name="fpzf">发票作废信息</param>
        /// <param name="kplx">开票类型</param>
        /// <param name="zfsj">作废时间</param>
        /// <param name="ddztCode">订单状态代码</param>
        /// <param name="ddztMsg">订单状态信息</param>
        ///<returns></returns>
        bool FPZF_Submit(FPZFXX fpzf, out string kplx, out string zfsj,out string ddztCode, out string ddztMsg);
        #endregion

        #region 发票已身份认证专用发票信息申请单红字信息表申请
        /// <summary>
        /// 已身份认证专用发票信息申请单红字信息表申请接口
        /// </summary>
        /// <param name="redXX">已认证的红字发票查询条件</param>
        /// <param name="taxResult">税控设备操作记录</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool InvoiceRed_Submit(FPRedXX redXX, out TaxControlOperation taxResult, out string error);
        #endregion

        #region 发票已身份认证专用发票信息申请单红字信息表撤销
        /// <summary>
        /// 已身份认证专用发票信息申请单红字信息表撤销
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fjh">税控设备分机号</param>
        /// <param name="xxblsh">信息表编号</param>
        /// <param name="xxbbh">信息表版本号</param>
        /// <param name="ywlsh">业务流水号</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool InvoiceRed_Cancel(string nsrsbh, string fjh, string xxblsh,string xxbbh, out string ywlsh, out string error);
        #endregion


        #region 已身份认证专用发票申请下载接口


        /// <summary>
        /// 已身份认证专用发票申请下载
        /// </summary>
        /// <param name="downReq">已身份认证专用发票申请下载</param>
        /// <param name="taxResult">税控设备操作记录</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool InvoiceRed_DownLoad(FPRedXXDownLoadInfo downReq, out TaxControlOperation taxResult, out string error);

        #endregion

        #region 发票开具状态查询(仅供内网调用)
        /// <summary>
        /// 发票开具状态查询
        /// </summary>
        /// <param name="fpkjBack">发票开具状态查询</param>
        /// <param name="n">查询发票满28包的顺序不参数默认为0</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool OrderStatus_Query(ref FPKJXXBack fpkjBack, int n, out string error);
        #endregion

        #region 发票开具状态查询
        /// <summary>
        /// 发票开具接口
        /// </summary>
        /// <param name="fpjk">发票开具请求参数</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool FPKJ_Submit(ref FPKJXX fpjk, out string error);
        #endregion


        #region 发票开具(普通开票增加返回参数)
        /// <summary>
        /// 发票开具接口
        /// </summary>
        /// <param name="fpjk">发票开具请求参数</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool FPKJ_Submit(FPKJXX fpjk, out FPKJXXBack fpkjBack, out string error);
        #endregion


        #region 发票开具状态查询
        /// <summary>
        /// 发票开具结果查询
        /// </summary>
        /// <param name="taxResult">税控操作装置操作记录查询条件</param>
        /// <param name="n">查询发票满28包的顺序不参数默认为0</param>
        /// <param name="error">错误信息</param>
        ///<returns></returns>
        bool TaxControlOperation_Query(ref TaxControlOperation taxResult, int n, out string error);
        #endregion

        #region 已开编辑差异票据查询
        /// <summary>
        /// 已开发票票据查询接口
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <param name="fp_dm">发票代码</param>
        /// <param name="fp_hm">发票号码</param>
        /// <param name="kprqq">开票日期起</param>
        /// <param name="kprqz">开票日期止</param>
        /// <param name="fpzl_dm"> 发票类型代码</param>
        /// <param name="fpxx">已开发票集合</param>
        /// <param name="error">错误信息</param>
        /// <param name="func">回调函数</param>
        ///<returns></returns>
        bool InvoiceData_Query(string nsrsbh, string fjh, string fp_dm, string fp_hm, string fpzl_dm, DateTime kprqq, DateTime kprqz,  Func<int,int, bool> func,
               out List<FPKJXX> fpxx, out string error);
        #endregion


        /// <summary>
        /// 是否本地开票
        /// </summary>
        bool IsLocal();
    }
}
