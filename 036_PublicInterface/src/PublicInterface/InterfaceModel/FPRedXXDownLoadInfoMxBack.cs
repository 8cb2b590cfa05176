/*
 * Holds one item line of a downloaded red-letter application as plain text fields: name, unit,
 * specification, unit price, amount, quantity, tax rate, tax amount, commodity and in-house codes,
 * and the preferential-policy and zero-rate markers. Every property is a string backed by a
 * private field. Every setter stores the value as given, with no parsing, trimming or checks. The
 * caller decides how to read and format each value.
 */
namespace PublicInterface.InterfaceModel
{
    /// <summary>
    /// 已身份认证专用发票申请下载信息的明细
    /// </summary>
    public class FPRedXXDownLoadInfoMxBack
    {
        /// <summary>
        /// Backing fields start as null, so a property that was never assigned reads back as null
        /// rather than as an empty string.
        /// </summary>
        private string _xmmc;

        /// <summary>
        /// 项目名称
        /// </summary>
        public string XMMC
        {
            get { return _xmmc; }
            set
            {
                _xmmc = value;
            }
        }
        private string _jldw;
        /// <summary>
        /// 计量单位
        /// </summary>
        public string JLDW
        {
            get { return _jldw; }
            set
            {
                _jldw = value;
            }
        }
        private string _ggxh;
        /// <summary>
        /// 规格型号
        /// </summary>
        public string GGXH
        {
            get { return _ggxh; }
            set
            {
                _ggxh = value;
            }
        }
        /// <summary>
        /// Price, amount, quantity, rate and tax amount are kept as strings, so their digits and
        /// decimal places pass through unchanged. Any arithmetic between them, or any check that
        /// they agree, is left to the code that reads them.
        /// </summary>
        private string _xmdj;
        /// <summary>
        /// 项目单价
        /// </summary>
        public string XMDJ
        {
            get { return _xmdj; }
            set
            {
                _xmdj = value;
            }
        }
        private string _xmje;
        /// <summary>
        /// 项目金额
        /// </summary>
        public string XMJE
        {
            get { return _xmje; }
            set
            {
                _xmje = value;
            }
        }
        private string _xmsl;
        /// <summary>
        /// 项目数量
        /// </summary>
        public string XMSL
        {
            get { return _xmsl; }
            set
            {
                _xmsl = value;
            }
        }
        private string _sl;
        /// <summary>
        /// 税率
        /// </summary>
        public string SL
        {
            get { return _sl; }
            set
            {
                _sl = value;
            }
        }
        private string _se;
        /// <summary>
        /// 税额
        /// </summary>
        public string SE
        {
            get { return _se; }
            set
            {
                _se = value;
            }
        }
        private string _spbm;
        /// <summary>
        /// 商品编码
        /// </summary>
        public string SPBM
        {
            get { return _spbm; }
            set
            {
                _spbm = value;
            }
        }
        private string _qyzxbm;
        /// <summary>
        /// 企业自行编码
        /// </summary>
        public string QYZXBM
        {
            get { return _qyzxbm; }
            set
            {
                _qyzxbm = value;
            }
        }
        /// <summary>
        /// The policy flag and the zero-rate marker are strings too, not bools, so whatever code
        /// values the source sends are kept exactly as sent.
        /// </summary>
        private string _sfyhzc;
        /// <summary>
        /// 是否优惠政策
        /// </summary>
        public string SFYHZC
        {
            get { return _sfyhzc; }
            set
            {
                _sfyhzc = value;
            }
        }
        private string _yhzcnr;
        /// <summary>
        /// 优惠政策内容
        /// </summary>
        public string YHZCNR
        {
            get { return _yhzcnr; }
            set
            {
                _yhzcnr = value;
            }
        }
        private string _lslbs;
        /// <summary>
        /// 零税率标识
        /// </summary>
        public string LSLBS
        {
            get { return _lslbs; }
            set
            {
                _lslbs = value;
            }
        }
    }
}
