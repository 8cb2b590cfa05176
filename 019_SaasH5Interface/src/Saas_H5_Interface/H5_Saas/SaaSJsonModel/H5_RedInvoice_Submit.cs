/*
 * Shapes the red-letter (credit) invoice request as a header object plus an array of detail lines.
 * Callers fill H5_RedInvoice_SubmitItem with taxpayer, seller, buyer, original-invoice and total
 * fields. They then attach the detail array and hand the H5_RedInvoice_Submit root to
 * serialisation. All header values are strings with no validation and no defaults, so an unset
 * field stays null. Formatting dates and amounts is left entirely to the caller.
 */
namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    /// <summary>
    /// 切换为H5保存地址的时候，数据保存使用该实体类。
    /// </summary>
    public class H5_RedInvoice_Submit
    {
        /// <summary>
        /// The fields use mixed-case names, but only the lowercase properties hzzpsqb_txx and
        /// hzzpsqb_mx are public, so those property names are what a property-based serialiser
        /// writes.
        /// </summary>
        private H5_RedInvoice_SubmitItem _hZZPSQB_TXX;
        /// <summary>
        /// Null until assigned, so a missing detail array and an empty one are different values for
        /// whatever reads this object.
        /// </summary>
        private H5_RedInvoice_SubmitMX[] _hZZPSQB_MX;

        public  H5_RedInvoice_SubmitItem hzzpsqb_txx
        {
            get { return _hZZPSQB_TXX; }
            set { _hZZPSQB_TXX = value; }
        }
        public  H5_RedInvoice_SubmitMX[] hzzpsqb_mx
        {
            get { return _hZZPSQB_MX; }
            set { _hZZPSQB_MX = value; }
        }

    }

    /// <summary>
    /// This is the request header. The private fields carry the documentation, and the properties
    /// in the region below only pass values through, with no checks, conversion or side effects.
    /// </summary>
    public class H5_RedInvoice_SubmitItem
    {
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// 防伪税控系统开票机号
        /// </summary>
        private string _fjh;
        /// <summary>
        /// 发票种类
        /// </summary>
        private string _fpzl;
        /// <summary>
        /// 信息表类型（蓝冲时填写）
        /// </summary>
        private string _xxblsh;
        /// <summary>
        /// 信息表类型（蓝冲时填写）
        /// </summary>
        private string _xxblx;
        /// <summary>
        /// 原发票代码（蓝冲时填写）
        /// </summary>
        private string _yfpdm;
        /// <summary>
        /// 原发票号码（蓝冲时填写）
        /// </summary>
        private string _yfphm;
        /// <summary>
        /// 是否历史数据
        /// </summary>
        private string _szlb;
        /// <summary>
        /// 开票日期
        /// </summary>
        private string _kprq;
        /// <summary>
        ///  发票生成UTC时间
        /// </summary>
        private string _date;
        /// <summary>
        /// 销方识别号
        /// </summary>
        private string _xfsh;
        /// <summary>
        /// 销方名称
        /// </summary>
        private string _xfmc;
        /// <summary>
        /// 购方识别号
        /// </summary>
        private string _gfsh;
        /// <summary>
        /// 购方名称
        /// </summary>
        private string _gfmc;
        /// <summary>
        /// 合计金额
        /// </summary>
        private string _hjje;
        /// <summary>
        /// 合计税额
        /// </summary>
        private string _hjse;
        /// <summary>
        /// 开票备注
        /// </summary>
        private string _reqmemo;
        /// <summary>
        /// 编码表版本号
        /// </summary>
        private string _bmbbh;
        /// <summary>
        /// 启用特定税控码控制开关
        /// </summary>
        private string _yysbz;
        /// <summary>
        /// 经办人
        /// </summary>
        private string _jbr;
        /// <summary>
        /// 操作类型，默认为“”全发票。 
        /// 按整票红冲时传入：“KC”（传入发票代码、发票号码、信息表类型、原发票代码、原发票号码）
        /// </summary>
        private string _czlx;
        /// <summary>
        /// 备用字段
        /// </summary>
        private string _byzd1;
        /// <summary>
        /// 备用字段
        /// </summary>
        private string _byzd2;

        #region 属性
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public  string nsrsbh
        {
            // Every accessor in this region reads or writes its backing field directly, so a value
            // set here is returned unchanged and a value never set reads as null.
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        /// <summary>
        /// 防伪税控系统开票机号
        /// </summary>
        public  string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        /// <summary>
        /// 发票种类
        /// </summary>
        public  string fpzl
        {
            get { return _fpzl; }
            set { _fpzl = value; }
        }
        /// <summary>
        /// 信息表类型（蓝冲时填写）
        /// </summary>
        public  string xxblsh
        {
            get { return _xxblsh; }
            set { _xxblsh = value; }
        }
        /// <summary>
        /// 信息表类型（蓝冲时填写）
        /// </summary>
        public  string xxblx
        {
            // This is a separate key from xxblsh, and setting one does not fill the other.
            get { return _xxblx; }
            set { _xxblx = value; }
        }
        /// <summary>
        /// 原发票代码（蓝冲时填写）
        /// </summary>
        public  string yfpdm
        {
            // yfpdm and yfphm stay null unless the caller copies them from the original invoice;
            // nothing in this class requires them.
            get { return _yfpdm; }
            set { _yfpdm = value; }
        }
        /// <summary>
        /// 原发票号码（蓝冲时填写）
        /// </summary>
        public  string yfphm
        {
            get { return _yfphm; }
            set { _yfphm = value; }
        }
        /// <summary>
        /// 是否历史数据
        /// </summary>
        public  string szlb
        {
            // szlb is a string flag whose allowed values are not checked, so whatever text the
            // caller supplies is sent.
            get { return _szlb; }
            set { _szlb = value; }
        }
        /// <summary>
        /// 开票日期
        /// </summary>
        public  string kprq
        {
            // kprq and date are independent strings. Neither is derived from the other or from the
            // clock, so a caller must set both in whatever format the service expects.
            get { return _kprq; }
            set { _kprq = value; }
        }
        /// <summary>
        /// 发票生成UTC时间
        /// </summary>
        public  string date
        {
            get { return _date; }
            set { _date = value; }
        }
        /// <summary>
        /// 销方识别号
        /// </summary>
        public  string xfsh
        {
            get { return _xfsh; }
            set { _xfsh = value; }
        }
        /// <summary>
        /// 销方名称
        /// </summary>
        public  string xfmc
        {
            get { return _xfmc; }
            set { _xfmc = value; }
        }
        /// <summary>
        /// 购方识别号
        /// </summary>
        public  string gfsh
        {
            get { return _gfsh; }
            set { _gfsh = value; }
        }
        /// <summary>
        /// 购方名称
        /// </summary>
        public  string gfmc
        {
            get { return _gfmc; }
            set { _gfmc = value; }
        }
        /// <summary>
        /// 合计金额
        /// </summary>
        public  string hjje
        {
            // hjje is not computed from hzzpsqb_mx. If the line amounts are 100.00 and 50.00, the
            // caller must set 150.00 itself, and a mismatch is not caught here.
            get { return _hjje; }
            set { _hjje = value; }
        }
        /// <summary>
        /// 合计税额
        /// </summary>
        public  string hjse
        {
            // As with hjje, the tax total is supplied by the caller and is not summed from the
            // detail lines.
            get { return _hjse; }
            set { _hjse = value; }
        }
        /// <summary>
        /// 开票备注
        /// </summary>
        public  string reqmemo
        {
            get { return _reqmemo; }
            set { _reqmemo = value; }
        }
        /// <summary>
        /// 编码表版本号
        /// </summary>
        public  string bmbbh
        {
            get { return _bmbbh; }
            set { _bmbbh = value; }
        }
        /// <summary>
        /// 启用特定税控码控制开关
        /// </summary>
        public  string yysbz
        {
            // The switch is text rather than a bool, so its on and off values are whatever the
            // caller and the service use.
            get { return _yysbz; }
            set { _yysbz = value; }
        }
        /// <summary>
        /// 经办人
        /// </summary>
        public  string jbr
        {
            get { return _jbr; }
            set { _jbr = value; }
        }
        /// <summary>
        /// 操作类型，默认为“”全发票。 
        /// 按整票红冲时传入：“KC”（传入发票代码、发票号码、信息表类型、原发票代码、原发票号码）
        /// </summary>
        public  string czlx
        {
            // The field has no initialiser, so an unset czlx reads as null rather than the empty
            // string. When it is "KC", nothing here checks that the listed fields were filled.
            get { return _czlx; }
            set { _czlx = value; }
        }
        /// <summary>
        /// 备用字段
        /// </summary>
        public  string byzd1
        {
            // byzd1 and byzd2 are carried as plain strings, and this class gives them no meaning.
            get { return _byzd1; }
            set { _byzd1 = value; }
        }
        /// <summary>
        /// 备用字段
        /// </summary>
        public  string byzd2
        {
            get { return _byzd2; }
            set { _byzd2 = value; }
        }
        #endregion
    }
}
