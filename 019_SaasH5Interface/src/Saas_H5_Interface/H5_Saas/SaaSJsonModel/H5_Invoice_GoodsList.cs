namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    class H5_Invoice_GoodsList
    {
        /// <summary>
        /// 父发票行序列
        /// </summary>
        public string fphxz { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string  xmmc { get; set; }
        /// <summary>
        /// 项目单位
        /// </summary>
       public string   xmdw { get; set; }
        /// <summary>
        /// 规格型号
        /// </summary>
       public string   ggxh { get; set; }
        /// <summary>
        /// 项目数量
        /// </summary>
        public string   xmsl { get; set; }
        /// <summary>
        /// 含税标志
        /// </summary>
       public string   hsbz { get; set; }
        /// <summary>
        /// 项目单价
        /// </summary>
       public string   xmdj { get; set; }
        /// <summary>
        /// 商品编码
        /// </summary>
        public string  spbm { get; set; }
        /// <summary>
        /// 自行编码
        /// </summary>
        public string  zxbm { get; set; }
        /// <summary>
        /// 优惠政策标识
        /// </summary>
        public string  yhzcbs { get; set; }
        /// <summary>
        /// 零税率标识
        /// </summary>
        public string  lslbs { get; set; }
        /// <summary>
        /// 增值税特殊处理
        /// </summary>
        public string        zzstsgl { get; set; }
        /// <summary>
        /// 项目金额
        /// </summary>
        public string   xmje { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public string   sl { get; set; }
        /// <summary>
        /// 税额
        /// </summary>
        public string   se { get; set; }
        /// <summary>
        /// 扣除额
        /// </summary>
        public string   kce { get; set; }
        /// <summary>
        /// 备用字段1
        /// </summary>
       public string   byzd1 { get; set; }
        /// <summary>
        /// 备用字段2
        /// </summary>
        public string   byzd2 { get; set; }
        /// <summary>
        /// 备用字段3
        /// </summary>
        public string   byzd3 { get; set; }
        /// <summary>
        /// 备用字段4
        /// </summary>
        public string   byzd4 { get; set; }
        /// <summary>
        /// 备用字段5
        /// </summary>
        public string   byzd5 { get; set; }
    }
}
