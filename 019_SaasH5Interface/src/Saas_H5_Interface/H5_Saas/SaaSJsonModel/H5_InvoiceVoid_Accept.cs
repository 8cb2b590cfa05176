namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    public class H5_InvoiceVoid_Accept
    {
        /// <summary>
        /// 发票红冲请求流水号
        /// </summary>
        public string fpqqlsh { get; set; }
        /// <summary>
        /// 平台识别码
        /// </summary>
        public string   ptsbm { get; set; }

        public string   ddh {get;set;}
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string   nsrsbh { get; set; }
        /// <summary>
        /// 终端号
        /// </summary>
        public string   fjh { get; set; }
        /// <summary>
        /// 纳税人名称
        /// </summary>
        public string   nsrmc { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string   bmb_bbh { get; set; }
        /// <summary>
        /// 销货方纳税人识别号
        /// </summary>
        public string   xhf_nsrsbh { get; set; }
        /// <summary>
        /// 销货方名称
        /// </summary>
        public string   xhfmc { get; set; }
        /// <summary>
        /// 销货方地址电话
        /// </summary>
        public string   xhf_dzdh { get; set; }
        /// <summary>
        /// 销货方银行账号
        /// </summary>
        public string   xhf_yhzh { get; set; }
        /// <summary>
        /// 开票人
        /// </summary>
        public string   kpy { get; set; }
        /// <summary>
        /// 收款人
        /// </summary>
        public string   sky { get; set; }
        /// <summary>
        /// 复核人
        /// </summary>
        public string   fhr { get; set; }
        /// <summary>
        /// 开票类型
        /// </summary>
        public string   kplx { get; set; }
        /// <summary>
        /// 发票种类代码
        /// </summary>
        public string   fpzl_dm { get; set; }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string   fp_dm { get; set; }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string   fp_hm { get; set; }
    }
}
