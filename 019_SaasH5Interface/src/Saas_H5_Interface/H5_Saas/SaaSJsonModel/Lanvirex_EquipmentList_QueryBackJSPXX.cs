/*
 * Holds the tax-control device details returned by an equipment query. These include the
 * registration number, machine number, invoice type, device clock, version and deadline dates,
 * printing flags, and stored purchase and return invoice data. Each private field is reached only
 * through a public property of the same name without the underscore, and that name is what a
 * property-based serialiser emits. Nothing is parsed or converted, so dates like 20150512 and
 * yes/no flags remain strings.
 */
namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    partial class Lanvirex_EquipmentList_QueryBackJSPXX
    {
        //税务登记号码
        private string _nsrsbh;
        //服卷号代码 (专票为：10位,普票为:8位)
        private string _fjh;
        //票证种类代码
        private string _fpzl_dm;
        //防伪税控系统时钟
        private string _ssrq;
        //生产版本号日期，税务局发布版本时提供，形如 20150512
        private string _scbsrq;
        //生产截止日期，形如 20100328
        private string _csqsrq;
        //是否打印申请单
        private string _sfdbsq;
        //是否打印收据
        private string _sfdssq;
        //编码表种类
        private string _bszl;
        //购票发票信息（抗报的购票，存放购票电子信息）
        private string _grfpxx;
        //退回发票信息（退回的发票电子信息）
        private string _thfpxx;
        //更新时间
        private string _gxsj;

        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        /// <summary>
        /// The different lengths for the two invoice kinds are not enforced here, so a string of
        /// any length is accepted.
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        public string fpzl_dm
        {
            get { return _fpzl_dm; }
            set { _fpzl_dm = value; }
        }
        public string ssrq
        {
            get { return _ssrq; }
            set { _ssrq = value; }
        }
        public string scbsrq
        {
            get { return _scbsrq; }
            set { _scbsrq = value; }
        }
        public string csqsrq
        {
            get { return _csqsrq; }
            set { _csqsrq = value; }
        }
        /// <summary>
        /// The flag values are stored as the text given; no mapping to true or false happens in
        /// this class.
        /// </summary>
        public string sfdbsq
        {
            get { return _sfdbsq; }
            set { _sfdbsq = value; }
        }
        public string sfdssq
        {
            get { return _sfdssq; }
            set { _sfdssq = value; }
        }
        public string bszl
        {
            get { return _bszl; }
            set { _bszl = value; }
        }
        /// <summary>
        /// Holds the electronic data as one opaque string, and this class never reads its inner
        /// layout.
        /// </summary>
        public string grfpxx
        {
            get { return _grfpxx; }
            set { _grfpxx = value; }
        }
        public string thfpxx
        {
            get { return _thfpxx; }
            set { _thfpxx = value; }
        }
        public string gxsj
        {
            get { return _gxsj; }
            set { _gxsj = value; }
        }
    }
}
