namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    class H5_Invoice_Query
    {
        /// <summary>
        /// 发票张数
        /// </summary>
        public string           fpzs { get; set; }
        /// <summary>
        /// 查询返回的发票信息节点
        /// </summary>
        public H5_Invoice_QueryList[] fpxx { get; set; }
    }
}
