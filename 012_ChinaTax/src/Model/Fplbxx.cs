namespace ChinaTax.Model
{
    /// <summary>
    /// 发票下载列表查询请求
    /// </summary>
    class Fplbxx
    {
        /// <summary>
        /// 查询身份 00开具 01受票 02查询所有
        /// </summary>
        public string cxsf { get; set; }
        /// <summary>
        /// 发票类别
        /// </summary>
        public string fplb { get; set; }
        /// <summary>
        /// 开票日期起
        /// </summary>
        public string kprqq { get; set; }
        /// <summary>
        /// 开票日期止
        /// </summary>
        public string kprqz { get; set; }
        public string fpdm { get; set; }
        public string fphm { get; set; }
        public string pageIndex { get; set; }
        public string pageSize { get; set; }
    }
}
