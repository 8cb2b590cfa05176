using System.Collections.Generic;

namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    class H5_Invoice_IssueE
    {
        /// <summary>
        /// 回调地址
        /// </summary>
        private string callbackAddress;
        /// <summary>
        /// 发票头部信息
        /// </summary>
        private H5_Invoice_IssueItem invoiceHeader;
        /// <summary>
        /// 商品列表
        /// </summary>
        private List<H5_Invoice_GoodsList> goodsList;

        /// <summary>
        /// 回调地址
        /// </summary>
        public string hddz { get => callbackAddress; set => callbackAddress = value; }
        /// <summary>
        /// 发票头部信息
        /// </summary>
        public H5_Invoice_IssueItem fpkjxx_fptxx { get => invoiceHeader; set => invoiceHeader = value; }
        /// <summary>
        /// 商品列表
        /// </summary>
        public List<H5_Invoice_GoodsList> fpkjxx_xmxxs { get => goodsList; set => goodsList = value; }
    }
}
