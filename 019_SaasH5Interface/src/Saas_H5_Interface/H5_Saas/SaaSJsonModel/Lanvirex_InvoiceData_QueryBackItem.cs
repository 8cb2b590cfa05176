/*
 * Describes one line item of an invoice record. It holds an item number and discount-line nature,
 * descriptive text, quantity, price, codes, tax flags, amount, rate, tax, deduction and five spare
 * fields. Every member is a string behind a get/set property over its own private field. No
 * conversion or validation happens, so numbers arrive as text, and a member that is never set
 * stays null. Each property is independent, so setting one never changes another.
 */
namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    /// <summary>
    /// Instances appear as elements of the fpkj_xmxxs array on Lanvirex_InvoiceData_QueryBackList,
    /// one element per line item.
    /// </summary>
    public class Lanvirex_InvoiceData_QueryBackItem
    {
        /// <summary>
        /// 商品序号
        /// </summary>
        private string _sphxh;
        /// <summary>
        /// Like every property here, this only stores and returns the text it is given, so any
        /// format rule for the item number is left to whoever fills it.
        /// </summary>
        public string sphxh
        {
            get { return _sphxh; }
            set { _sphxh = value; }
        }

        /// <summary>
        /// 折扣行性质
        /// </summary>
        private string _fphxz;
        public string fphxz
        {
            get { return _fphxz; }
            set { _fphxz = value; }
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        private string _xmmc;
        public string xmmc
        {
            get { return _xmmc; }
            set { _xmmc = value; }
        }

        /// <summary>
        /// 项目单位
        /// </summary>
        private string _xmdw;
        public string xmdw
        {
            get { return _xmdw; }
            set { _xmdw = value; }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        private string _ggxh;
        public string ggxh
        {
            get { return _ggxh; }
            set { _ggxh = value; }
        }

        /// <summary>
        /// 项目数量
        /// </summary>
        private string _xmsl;
        /// <summary>
        /// The quantity is text, so arithmetic needs parsing first. For example, "2" times a price
        /// of "3.50" gives 7.00 only after both strings are converted, and an empty or null value
        /// has nothing to parse.
        /// </summary>
        public string xmsl
        {
            get { return _xmsl; }
            set { _xmsl = value; }
        }

        /// <summary>
        /// 含税标志
        /// </summary>
        private string _hsbz;
        public string hsbz
        {
            get { return _hsbz; }
            set { _hsbz = value; }
        }

        /// <summary>
        /// 项目单价
        /// </summary>
        private string _xmdj;
        /// <summary>
        /// The price is a string as well, so whether it includes tax must be read from hsbz, which
        /// is kept separately and is not consulted by this property.
        /// </summary>
        public string xmdj
        {
            get { return _xmdj; }
            set { _xmdj = value; }
        }

        /// <summary>
        /// 商品编码
        /// </summary>
        private string _spbm;
        public string spbm
        {
            get { return _spbm; }
            set { _spbm = value; }
        }

        /// <summary>
        /// 自行编码
        /// </summary>
        private string _zxbm;
        public string zxbm
        {
            get { return _zxbm; }
            set { _zxbm = value; }
        }

        /// <summary>
        /// 优惠政策标识
        /// </summary>
        private string _yhzcbs;
        public string yhzcbs
        {
            get { return _yhzcbs; }
            set { _yhzcbs = value; }
        }

        /// <summary>
        /// 零税率标识
        /// </summary>
        private string _lslbs;
        public string lslbs
        {
            get { return _lslbs; }
            set { _lslbs = value; }
        }

        /// <summary>
        /// 增值税特殊管理
        /// </summary>
        private string _zzstsgl;
        public string zzstsgl
        {
            get { return _zzstsgl; }
            set { _zzstsgl = value; }
        }

        /// <summary>
        /// 项目金额
        /// </summary>
        private string _xmje;
        /// <summary>
        /// The amount, rate and tax are three separate strings, and nothing here computes one from
        /// the others, so a caller that wants them to agree must parse and compare them itself.
        /// </summary>
        public string xmje
        {
            get { return _xmje; }
            set { _xmje = value; }
        }

        /// <summary>
        /// 税率
        /// </summary>
        private string _sl;
        public string sl
        {
            get { return _sl; }
            set { _sl = value; }
        }

        /// <summary>
        /// 税额
        /// </summary>
        private string _se;
        public string se
        {
            get { return _se; }
            set { _se = value; }
        }

        /// <summary>
        /// 扣除额
        /// </summary>
        private string _kce;
        public string kce
        {
            get { return _kce; }
            set { _kce = value; }
        }

        /// <summary>
        /// 备用字段1
        /// </summary>
        private string _byzd1;
        /// <summary>
        /// The five spare fields carry no meaning inside this class; they are stored and returned
        /// unchanged.
        /// </summary>
        public string byzd1
        {
            get { return _byzd1; }
            set { _byzd1 = value; }
        }

        /// <summary>
        /// 备用字段2
        /// </summary>
        private string _byzd2;
        public string byzd2
        {
            get { return _byzd2; }
            set { _byzd2 = value; }
        }

        /// <summary>
        /// 备用字段3
        /// </summary>
        private string _byzd3;
        public string byzd3
        {
            get { return _byzd3; }
            set { _byzd3 = value; }
        }

        /// <summary>
        /// 备用字段4
        /// </summary>
        private string _byzd4;
        public string byzd4
        {
            get { return _byzd4; }
            set { _byzd4 = value; }
        }

        /// <summary>
        /// 备用字段5
        /// </summary>
        private string _byzd5;
        public string byzd5
        {
            get { return _byzd5; }
            set { _byzd5 = value; }
        }
    }
}
