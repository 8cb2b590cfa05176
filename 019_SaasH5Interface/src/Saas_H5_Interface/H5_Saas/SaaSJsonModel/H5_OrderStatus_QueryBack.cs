namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    class H5_OrderStatus_QueryBack
    {
        /// <summary>
        /// 服务器返回发票请求流水号
        /// </summary>
        public string fpqqlsh { get; set; }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string   nsrsbh { get; set; }
        /// <summary>
        /// 开票方终端号
        /// </summary>
        public string   fjh { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string   ddh { get; set; }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string   fp_dm { get; set; }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string   fp_hm { get; set; }
        /// <summary>
        /// 开票日期
        /// </summary>
        public string   kprq { get; set; }
        /// <summary>
        /// 开票类型
        /// </summary>
        public string   kplx { get; set; }
        /// <summary>
        /// 合计不含税金额
        /// </summary>
        public string   hjbhsje { get; set; }
        /// <summary>
        /// 开票合计税额
        /// </summary>
        public string   kphjse { get; set; }
        /// <summary>
        /// 文件类型
        /// </summary>
        public string   url_lx { get; set; }
        /// <summary>
        /// 发票文件
        /// </summary>
        public string   pdf_file { get; set; }
        /// <summary>
        /// PDF文件地址
        /// </summary>
        public string   pdf_url { get; set; }
        /// <summary>
        /// 订单状态
        /// </summary>
       public string   ddzt_code { get; set; }
        /// <summary>
        /// 状态描述
        /// </summary>
        public string   ddzt_msg { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string gxsj { get; set; }
        /// <summary>
        /// 发票种类代码
        /// </summary>
        public string   fpzl_dm { get; set; }
        /// <summary>
        /// 校验码
        /// </summary>
        public string   jym { get; set; }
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
    }
}
