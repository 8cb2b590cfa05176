using System.Xml.Serialization;

namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    /// <summary>
    /// 发票查询接口，返回发票结果集合
    /// </summary>
    class H5_Invoice_QueryList
    {
        /// <summary>
        /// 合作方发票请求流水号
        /// </summary>
        public string fpqqlsh { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string ddh { get; set; }
        /// <summary>
        /// 订单时间
        /// </summary>
        public string ddsj { get; set; }
        /// <summary>
        /// 纳税人(销方)识别号
        /// </summary>
        public string nsrsbh { get; set; }
        /// <summary>
        /// 纳税人(销方)名称
        /// </summary>
        public string nsrmc { get; set; }
        /// <summary>
        /// 税务机关代码
        /// </summary>
        public string swjg_dm { get; set; }
        /// <summary>
        /// 纳税人分机号
        /// </summary>
        public string fjh { get; set; }
        /// <summary>
        /// 代开标志:Y:代开，N 或空：非代开
        /// </summary>
        public string dkbz { get; set; }
        /// <summary>
        /// 收购标志:Y:收购，N 或空：非收购
        /// </summary>
        public string sgbz { get; set; }
        /// <summary>
        /// 平台代码
        /// </summary>
        public string pydm { get; set; }
        /// <summary>
        /// 开票项目
        /// </summary>
        public string kpxm { get; set; }
        /// <summary>
        /// 编码表版本号
        /// </summary>
        public string bmb_bbh { get; set; }
        /// <summary>
        /// 销货方识别号
        /// </summary>
        public string xhf_nsrsbh { get; set; }
        /// <summary>
        /// 销货方名称
        /// </summary>
        public string xhfmc { get; set; }
        /// <summary>
        /// 销货方地址电话
        /// </summary>
        public string xhf_dzdh { get; set; }
        /// <summary>
        /// 销货方银行账号
        /// </summary>
        public string xhf_yhzh { get; set; }
        /// <summary>
        /// 购货方名称
        /// </summary>
        public string ghfmc { get; set; }
        /// <summary>
        /// 购货方纳税人识别号
        /// </summary>
        public string ghf_nsrsbh { get; set; }
        /// <summary>
        /// 购货方地址电话
        /// </summary>
        public string ghf_dzdh { get; set; }
        /// <summary>
        /// 购货方手机
        /// </summary>
        public string ghf_sj { get; set; }
        /// <summary>
        /// 购货方Email
        /// </summary>
        public string ghf_email { get; set; }
        /// <summary>
        /// 购货方企业类型
        /// </summary>
        public string ghf_qylx { get; set; }
        /// <summary>
        /// 购货方银行账号
        /// </summary>
        public string ghf_yhzh { get; set; }
        /// <summary>
        /// 经济行为代码
        /// </summary>
        public string hy_dm { get; set; }
        /// <summary>
        /// 经济行为名称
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
        /// 复核员
        /// </summary>
        public string fhr { get; set; }
        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq { get; set; }
        /// <summary>
        /// 开票类型
        /// </summary>
        public string kplx { get; set; }
        /// <summary>
        /// 发票种类代码
        /// </summary>
        public string fpzl_dm { get; set; }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fp_dm { get; set; }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fp_hm { get; set; }
        /// <summary>
        /// 原发票代码
        /// </summary>
        public string yfp_dm { get; set; }
        /// <summary>
        /// 原发票号码
        /// </summary>
        public string yfp_hm { get; set; }
        /// <summary>
        /// 冲红标志 N 未冲红 Y 已冲红 S 部分冲红
        /// </summary>
        public string chbz { get; set; }
        /// <summary>
        /// 清单标志Y 清单N空 非清单
        /// </summary>
        public string qd_bz { get; set; }
        /// <summary>
        /// 冲红原因
        /// </summary>
        public string chyy { get; set; }
        /// <summary>
        /// 特殊冲红标志1-发票代码号码重复2-发票流水号重复3-金额校验不一致4-异常凭证不存在5-金额相等税额相反6-明细行重复7-购方纳税人识别号不符+
        /// </summary>
        public string tschbz { get; set; }
        /// <summary>
        /// 开票合计金额
        /// </summary>
        public string kphjje { get; set; }
        /// <summary>
        /// 开票合计不含税金额
        /// </summary>
        public string hjbhsje { get; set; }
        /// <summary>
        /// 开票合计税额
        /// </summary>
        public string hjse { get; set; }
        /// <summary>
        /// 异常金额
        /// </summary>
        public string ychje { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string bz { get; set; }
        /// <summary>
        /// PDF下载地址
        /// </summary>
        public string pdf_url { get; set; }
        /// <summary>
        /// 打印标志N未打印 Y已打印
        /// </summary>
        public string dybz { get; set; }
        /// <summary>
        /// 作废时间
        /// </summary>
        public string zfsj { get; set; }
        /// <summary>
        /// 兑奖发票代码
        /// </summary>
        public string dqfpdm { get; set; }
        /// <summary>
        /// 兑奖发票号码
        /// </summary>
        public string dqfphm { get; set; }
        /// <summary>
        /// 开具状态00-已申请未开具10-正在开具已提交20-正在开具开具中30-成功开具40-开具失败50-正在作废60-已作废70-发票已配送80-部分已配送90-全部已配送
        /// </summary>
        public string fpkj_zt { get; set; }
        /// <summary>
        /// 开票状态描述
        /// </summary>
        public string fpzt_ms { get; set; }
        /// <summary>
        /// 电票号
        /// </summary>
        public string ewm { get; set; }
        /// <summary>
        /// 明细数量
        /// </summary>
        public string mxsl { get; set; }
        /// <summary>
        /// 校验码
        /// </summary>
        public string jym { get; set; }
        /// <summary>
        /// 机器编号
        /// </summary>
        public string jqbh { get; set; }
        /// <summary>
        /// 备用字段1,该字段作废
        /// </summary>
        public string byzd1 { get; set; }
        /// <summary>
        /// 备用字段2,该字段作废
        /// </summary>
        public string byzd2 { get; set; }
        /// <summary>
        /// 备用字段3,该字段作废
        /// </summary>
        public string byzd3 { get; set; }
        /// <summary>
        /// 备用字段4,该字段作废
        /// </summary>
        public string byzd4 { get; set; }
        /// <summary>
        /// 备用字段5,该字段作废
        /// </summary>
        public string byzd5 { get; set; }
        /// <summary>
        /// 开票明细数据
        /// </summary>
        public H5_Invoice_QueryItemMx[] fpkj_xmxxs { get; set; }
    }

    class H5_Invoice_QueryItemMx
    {
        /// <summary>
        /// 商品行标号
        /// </summary>
        public string sphxh { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string xmmc { get; set; }
        /// <summary>
        /// 项目单位
        /// </summary>
        public string xmdw { get; set; }
        /// <summary>
        /// 规格型号 
        /// </summary>
        public string ggxh { get; set; }
        /// <summary>
        /// 项目数量
        /// </summary>
        public string xmsl { get; set; }
        /// <summary>
        /// 含税标志(单价含税标志(0:不含税 1:含税 2:享受差额征税优惠政策))
        /// </summary>
        public string hsbz { get; set; }
        /// <summary>
        /// 发票行性质
        /// </summary>
        public string fphxz { get; set; }
        /// <summary>
        /// 项目单价
        /// </summary>
        public string xmdj { get; set; }
        /// <summary>
        /// 商品编码 
        /// </summary>
        public string spbm { get; set; }
        /// <summary>
        /// 自行编码 
        /// </summary>
        public string zxbm { get; set; }
        /// <summary>
        /// 优惠政策标识 
        /// </summary>
        public string yhzcbs { get; set; }
        /// <summary>
        /// 零税率标识
        /// </summary>
        public string lslbs { get; set; }
        /// <summary>
        /// 增值税特殊管理 
        /// </summary>
        public string zzstsgl { get; set; }
        /// <summary>
        /// 项目金额 
        /// </summary>
        public string xmje { get; set; }
        /// <summary>
        /// 扣除额 
        /// </summary>
        public string kce { get; set; }
        /// <summary>
        /// 税率 
        /// </summary>
        public string sl { get; set; }
        /// <summary>
        /// 税额 
        /// </summary>
        public string se { get; set; }
        /// <summary>
        /// 备用字段1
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
    }
}
