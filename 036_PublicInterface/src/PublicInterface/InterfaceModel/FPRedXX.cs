/*
 * Holds one red-letter notice request as a flat set of string fields plus an array of
 * FPRedXXItemMx item lines. Each public property reads and writes its own private backing field
 * with no conversion, validation or cross-checking, so values are stored exactly as given and
 * unset ones stay null. Header fields are independent of each other. The item array is the only
 * link to the line-level data, so callers must fill it themselves.
 */
namespace PublicInterface.InterfaceModel
{
    /// <summary>
    /// 开具红字发票通知单
    /// </summary>
    public class FPRedXX
    {
        /// <summary>
        /// Backing fields carry a trailing 1 so the public properties can use the bare names; every
        /// one is null until its property setter runs.
        /// </summary>
        private string nsrsbh1;
        private string fjh1;
        private string fpzl1;
        private string xxblsh1;
        private string xxblx1;
        private string yfpdm1;
        private string yfphm1;
        private string szlb1;
        /// <summary>
        /// Both date values are plain strings, so nothing here parses them or enforces a format;
        /// whatever text is set is returned unchanged.
        /// </summary>
        private string kprq1;
        private string date1;
        private string xfsh1;
        private string xfmc1;
        private string xfdzdh1;
        private string xfyhzh1;
        private string gfsh1;
        private string gfmc1;
        private string gfdzdh1;
        private string gfyhzh1;
        /// <summary>
        /// Totals are kept as text and are never recomputed from the item lines, so hjje and hjse
        /// do not change when redItem is altered. They match the items only if the caller sets them
        /// to match.
        /// </summary>
        private string hjje1;
        private string hjse1;
        private string reqmemo1;
        private string bmbbh1;
        private string yysbz1;
        private string jbr1;
        /// <summary>
        /// The array reference is stored and returned as is, so changes to its elements are seen
        /// through the property too. It stays null until assigned, and an empty array is accepted.
        /// </summary>
        private FPRedXXItemMx[] redItem1;
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh { get => nsrsbh1; set => nsrsbh1 = value; }
        /// <summary>
        /// 分机号
        /// </summary>
        public string fjh { get => fjh1; set => fjh1 = value; }
        /// <summary>
        /// 发票种类
        /// </summary>
        public string fpzl { get => fpzl1; set => fpzl1 = value; }
        /// <summary>
        /// 信息表编号
        /// </summary>
        public string xxblsh { get => xxblsh1; set => xxblsh1 = value; }
        /// <summary>
        /// 信息表类型
        /// </summary>
        public string xxblx { get => xxblx1; set => xxblx1 = value; }
        /// <summary>
        /// 原发票代码
        /// </summary>
        public string yfpdm { get => yfpdm1; set => yfpdm1 = value; }
        /// <summary>
        /// 原发票号码
        /// </summary>
        public string yfphm { get => yfphm1; set => yfphm1 = value; }
        /// <summary>
        /// 税种类别
        /// </summary>
        public string szlb { get => szlb1; set => szlb1 = value; }
        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq { get => kprq1; set => kprq1 = value; }
        /// <summary>
        /// 日期,2016-07-10 22:35:58
        /// </summary>
        public string date { get => date1; set => date1 = value; }
        /// <summary>
        /// 销方识别号
        /// </summary>
        public string xfsh { get => xfsh1; set => xfsh1 = value; }
        /// <summary>
        /// 销方名称
        /// </summary>
        public string xfmc { get => xfmc1; set => xfmc1 = value; }
        /// <summary>
        /// 销方地址电话
        /// </summary>
        public string xfdzdh { get => xfdzdh1; set => xfdzdh1 = value; }
        /// <summary>
        /// 销方银行账号
        /// </summary>
        public string xfyhzh { get => xfyhzh1; set => xfyhzh1 = value; }
        /// <summary>
        /// 购方识别号
        /// </summary>
        public string gfsh { get => gfsh1; set => gfsh1 = value; }
        /// <summary>
        /// 购方名称
        /// </summary>
        public string gfmc { get => gfmc1; set => gfmc1 = value; }
        /// <summary>
        /// 购方地址电话
        /// </summary>
        public string gfdzdh { get => gfdzdh1; set => gfdzdh1 = value; }
        /// <summary>
        /// 购方银行账号
        /// </summary>
        public string gfyhzh { get => gfyhzh1; set => gfyhzh1 = value; }
        /// <summary>
        /// 合计金额
        /// </summary>
        public string hjje { get => hjje1; set => hjje1 = value; }
        /// <summary>
        /// 合计税额
        /// </summary>
        public string hjse { get => hjse1; set => hjse1 = value; }
        /// <summary>
		/// 备注
		/// </summary>
		public string reqmemo { get => reqmemo1; set => reqmemo1 = value; }
        /// <summary>
        /// 编码表版本号
        /// </summary>
        public string bmbbh { get => bmbbh1; set => bmbbh1 = value; }
        /// <summary>
        /// 营业税标志
        /// </summary>
        public string yysbz { get => yysbz1; set => yysbz1 = value; }
        /// <summary>
        /// 经办人姓名
        /// </summary>
        public string jbr { get => jbr1; set => jbr1 = value; }
        /// <summary>
        /// 明细项目行
        /// </summary>
        public FPRedXXItemMx[] redItem { get => redItem1; set => redItem1 = value; }
               
        /// <summary>
        /// The empty constructor leaves every field null, so a new object has no items and no
        /// header values until each property is set.
        /// </summary>
        public FPRedXX()
        {
        }
    }
}
