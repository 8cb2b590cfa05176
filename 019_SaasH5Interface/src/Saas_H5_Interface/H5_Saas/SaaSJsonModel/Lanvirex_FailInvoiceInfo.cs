using System.Collections.Generic;
using PublicInterface.InterfaceModel;

namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    /// <summary>
    /// 单张离线发票查询结果（业务结果信息解码后）
    /// </summary>
    class Lanvirex_SingleOfflineFailInvoiceInfo
    {
        /// <summary>
        /// 离线标志 0:无离线发票
        /// </summary>
        public string LXBZ { get; set; }
        /// <summary>
        /// 离线发票信息
        /// </summary>
        public List<OffLineInvoiceInfo> LXFPXX { get; set; }
    }

    /// <summary>
    /// 验签失败发票查询结果（业务结果信息解码后）
    /// </summary>
    class Lanvirex_SignatureVerifyFailureInvoiceInfo
    {
        public List<FailInvoiceInfo> FPXX { get; set; }
    }
}
