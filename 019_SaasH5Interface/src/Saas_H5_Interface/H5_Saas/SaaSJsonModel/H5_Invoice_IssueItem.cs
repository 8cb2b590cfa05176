namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    /// <summary>
    /// 开票
    /// </summary>
    class H5_Invoice_IssueItem
    {
        /// <summary>
        /// 发票指令唯一标识
        /// </summary>
        public string fpqqlsh { get; set; }
        /// <summary>
        /// 红字信息表编号
        /// </summary>
        public string hzfpxxbbh { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string ddh { get; set; }
        /// <summary>
        /// 蓝红票标识
        /// </summary>
        public string cplx { get; set; }
        /// <summary>
        /// 计费方式
        /// </summary>
        public string jffs { get; set; }
        /// <summary>
        /// 纳税人名称
        /// </summary>
        public string nsrmc { get; set; }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh { get; set; }
        /// <summary>
        /// 所属税务机关代码
        /// </summary>
        public string swjg_dm { get; set; }
        /// <summary>
        /// 分机号
        /// </summary>
        public string fjh { get; set; }
        /// <summary>
        /// 代开标识
        /// </summary>
        public string dkbz { get; set; }
        /// <summary>
        /// 是否汇总税总机关标识
        /// </summary>
        public string sgbz { get; set; }
        /// <summary>
        /// 平台点代码
        /// </summary>
        public string pydm { get; set; }
        /// <summary>
        /// 开票项目名称
        /// </summary>
        public string kpxm { get; set; }
        /// <summary>
        /// 编码表版本号
        /// </summary>
        public string bmb_bbh { get; set; }
        /// <summary>
        /// 销货方名称
        /// </summary>
        public string xhfmc { get; set; }
        /// <summary>
        /// 销货方识别号
        /// </summary>
        public string xhf_nsrsbh { get; set; }
        /// <summary>
        /// 销货方地址、电话
        /// </summary>
        public string xhf_dzdh { get; set; }
        /// <summary>
        /// 销货方银行账号
        /// </summary>
        public string xhf_yhzh { get; set; }
        /// <summary>
        /// 购货方企业性质
        /// </summary>
        public string ghfqylx { get; set; }
        /// <summary>
        /// 购货方名称
        /// </summary>
        public string ghfmc { get; set; }
        /// <summary>
        /// 购货方识别号
        /// </summary>
        public string ghf_nsrsbh { get; set; }
        /// <summary>
        /// 购货方地址，电话
        /// </summary>
        public string ghf_dzdh { get; set; }
        /// <summary>
        /// 购货方银行账号
        /// </summary>
        public string ghf_yhzh { get; set; }
        /// <summary>
        /// 购货方邮箱
        /// </summary>
        public string ghf_email { get; set; }
        /// <summary>
        /// 购货方手机
        /// </summary>
        public string ghf_sj { get; set; }
        /// <summary>
        /// 行业代码
        /// </summary>
        public string hy_dm { get; set; }
        /// <summary>
        /// 行业名称
        /// </summary>
        public string hy_mc { get; set; }
        /// <summary>
        /// 开票员
        /// </summary>
        public string kpy { get; set; }
        /// <summary>
        /// 收款员
        /// </summary>
        public string sky { get; set; }
        /// <summary>
        /// 复核人
        /// </summary>
        public string fhr { get; set; }
        /// <summary>
        /// 开票类型 0蓝字发票 1红字发票
        /// </summary>
        public string kplx { get; set; }
        /// <summary>
        /// 开票日期 （yyyyMMddHHmmss）
        /// </summary>
        public string kprq { get; set; }
        /// <summary>
        /// 发票种类代码 1增值税专用发票 3普通发票 17卷票，25电子普通发票，26纸质专用发票
        /// </summary>
        public string fpzl_dm { get; set; }
        /// <summary>
        /// 原发票代码
        /// </summary>
        public string yfp_dm { get; set; }
        /// <summary>
        /// 原发票号码
        /// </summary>
        public string yfp_hm { get; set; }
        /// <summary>
        /// 清单标志 0 非清单 1清单
        /// </summary>
        public string qd_bz { get; set; }
        /// <summary>
        /// 冲红原因
        /// </summary>
        public string chyy { get; set; }
        /// <summary>
        /// 特殊冲红标志 空：非特殊冲红 0：换票冲红 1：作废冲红
        /// </summary>
        public string tschbz { get; set; }
        /// <summary>
        /// 价税合计
        /// </summary>
        public string kphjje { get; set; }
        /// <summary>
        /// 合计不含税金额（不含税合计）
        /// </summary>
        public string hjbhsje { get; set; }
        /// <summary>
        /// 合计税额（税额合计）
        /// </summary>
        public string hjse { get; set; }
        /// <summary>
        /// 发票备注
        /// </summary>
        public string bz { get; set; }
        /// <summary>
        /// 打印标志
        /// </summary>
        public string dybz { get; set; }
        /// <summary>
        /// 传销开票标志 0 否 1是
        /// </summary>
        public string cxkpbz { get; set; }
        /// <summary>
        /// 备用字段1，
        /// </summary>
        public string byzd1 { get; set; }
        /// <summary>
        /// 备用字段2
        /// </summary>
        public string byzd2 { get; set; }
        /// <summary>
        /// 备用字段3
        /// </summary>
        public string byzd3 { get; set; }
        /// <summary>
        /// 备用字段4
        /// </summary>
        public string byzd4 { get; set; }
        /// <summary>
        /// 备用字段5
        /// </summary>
        public string byzd5 { get; set; }
        /// <summary>
        /// 表示当前开票的分类编码版本
        /// </summary>
        public string spbmjc_bz { get; set; }
        /// <summary>
        /// 开票来源名称
        /// </summary>
        public string sslkjly { get; set; }
    }
}
