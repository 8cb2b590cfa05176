using System.Text;

namespace InvIntf_H5
{
    /// <summary>
    /// 接口调用结果
    /// </summary>
    public class CommonResult
    {
        private bool _isPass;
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsPass
        {
            get { return _isPass; }
            set { _isPass = value; }
        }

        private StringBuilder _errorMsg;
        /// <summary>
        /// 成功时为返回数据，失败时为错误信息
        /// </summary>
        public StringBuilder ErrorMsg
        {
            get { return _errorMsg; }
            set { _errorMsg = value; }
        }
    }

    /// <summary>
    /// 上传红字信息表结果
    /// </summary>
    public class H5RedInvoiceApplicationUploadResult : CommonResult
    {
        private H5TaxControlOperationResultQueryPostModel _dataGram;
        /// <summary>
        /// 处理结果数据
        /// </summary>
        public H5TaxControlOperationResultQueryPostModel dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }
    }

    /// <summary>
    /// 发票作废（报文同 h5.invoiceVoid.accept）
    /// </summary>
    public class H5InvoicVoidAcceptPostModel : Saas_H5_Interface.H5_Saas.SaaSJsonModel.H5_InvoiceVoid_Accept
    {
    }

    /// <summary>
    /// 红字专票申请单开具（报文同 h5.redInvoiceApplication.submit）
    /// </summary>
    public class H5RedInvoiceApplicationSubmitPostModel : Saas_H5_Interface.H5_Saas.SaaSJsonModel.H5_RedInvoice_Submit
    {
    }
}
