/*
 * Carries one invoice record from a query: codes, dates, the seller's name and id, the amount and
 * tax, the status fields, the selection and confirmation state with their times, and a taxpayer
 * id. Every value, money and timestamps included, is a string in a private one-letter field behind
 * a pass-through property. The class therefore never parses, converts or validates anything.
 * Callers must read formats such as YYYYMMDD, or a YYYYMMDDHHMMSS time, themselves, and must
 * handle null or empty values.
 */
namespace JxPublicInterface.InterfaceModel
{
    /// <summary>
    /// 发票信息表
    /// </summary>
    public class TSFPInfoQueryModel
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        private string c;
        public string fpdm
        {
            get { return c; }
            set { c = value; }
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        private string d;
        public string fphm
        {
            get { return d; }
            set { d = value; }
        }

        /// <summary>
        /// 开票日期YYYYMMDD
        /// </summary>
        private string e;
        public string kprq
        {
            get { return e; }
            set { e = value; }
        }

        /// <summary>
        /// 销方纳税人名称
        /// </summary>
        private string f;
        public string xfnsrmc
        {
            get { return f; }
            set { f = value; }
        }

        /// <summary>
        /// 发票金额
        /// </summary>
        private string g;
        /// <summary>
        /// The amount is text, so a value such as 100.00 is stored verbatim, and no arithmetic or
        /// rounding happens in this class.
        /// </summary>
        public string fpje
        {
            get { return g; }
            set { g = value; }
        }

        /// <summary>
        /// 发票税额
        /// </summary>
        private string h;
        /// <summary>
        /// Like the amount, the tax is not checked against anything, so the class never tests it
        /// against the amount.
        /// </summary>
        public string fpse
        {
            get { return h; }
            set { h = value; }
        }

        /// <summary>
        /// 发票状态
        /// </summary>
        private string i;
        /// <summary>
        /// The meaning of each status value is not defined in this class, so any string is stored.
        /// </summary>
        public string fpzt
        {
            get { return i; }
            set { i = value; }
        }

        /// <summary>
        /// 认证方式
        /// </summary>
        private string j;
        public string rzfs
        {
            get { return j; }
            set { j = value; }
        }

        /// <summary>
        /// 发票类型
        /// </summary>
        private string k;
        public string fplx
        {
            get { return k; }
            set { k = value; }
        }

        /// <summary>
        /// 信息来源
        /// </summary>
        private string l;
        public string xxly
        {
            get { return l; }
            set { l = value; }
        }

        /// <summary>
        /// 勾选状态
        /// </summary>
        private string m;
        /// <summary>
        /// This is separate from qrzt, and the model does not link the selection state to the
        /// confirmation state.
        /// </summary>
        public string gxzt
        {
            get { return m; }
            set { m = value; }
        }

        /// <summary>
        /// 勾选日期(YYYYMMDDHHMMSS)
        /// </summary>
        public string gxsj { get { return n; } set { n = value; } }
        /// <summary>
        /// This field is declared after its property, which has no effect in C#, and the same
        /// layout is used for the remaining fields.
        /// </summary>
        private string n;

        /// <summary>
        /// 确认状态
        /// </summary>
        public string qrzt { get { return o; } set { o = value; } }
        private string o;

        /// <summary>
        /// 确认时间
        /// </summary>
        public string qrsj { get { return p; } set { p = value; } }
        /// <summary>
        /// No format is stated for this time, unlike gxsj, so callers cannot assume one.
        /// </summary>
        private string p;

        /// <summary>
        /// 管理纬度
        /// </summary>
        public string glzt { get { return q; } set { q = value; } }
        private string q;

        /// <summary>
        /// 销方识别号
        /// </summary>
        public string xfsbh { get { return r; } set { r = value; } }
        private string r;

        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh { get { return s; } set { s = value; } }
        /// <summary>
        /// This id is stored independently of xfsbh, and the class never compares or checks the
        /// two.
        /// </summary>
        private string s;
    }
}
