/*
 * Holds one invoice-type authorisation entry from an equipment query reply. It carries the invoice
 * type, start date, total limit, deadline, traffic ceiling and remaining amounts, and an array of
 * SQSLXX entries nested under it. Every value, including amounts and dates, is kept as the string
 * received, so callers must parse and compare the values themselves.
 */
namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    partial class Lanvirex_EquipmentList_QueryBackPZSQXX
    {
        private string _fpzl_dm;
        private string _ssrq;
        /// <summary>
        /// No numeric form is kept, so a limit such as 1000000.00 stays text until a caller
        /// converts it.
        /// </summary>
        private string _dzkpxe;
        private string _scjzrq;
        /// <summary>
        /// Stored as a string, and the listed values 1, 20, 200 and 1000 are not checked here, so
        /// any text passes through unchanged.
        /// </summary>
        private string _lxsx;
        private string _lxxe;
        private string _lxsyje;
        private string _lxkzxx;
        /// <summary>
        /// Null when the reply carries no such list; each element holds only one sl string.
        /// </summary>
        private Lanvirex_EquipmentList_QueryBackSQSLXX[] _sqslxx;
        /// <summary>
        /// 网上提交的票种类型(本数字段专票和普票，采用该类确认为网上提交。)
        /// </summary>
        public string fpzl_dm
        {
            get { return _fpzl_dm; }
            set { _fpzl_dm = value; }
        }
        /// <summary>
        /// 启用日期
        /// </summary>
        public string ssrq
        {
            get { return _ssrq; }
            set { _ssrq = value; }
        }
        /// <summary>
        /// 总的上限额度
        /// </summary>
        public string dzkpxe
        {
            get { return _dzkpxe; }
            set { _dzkpxe = value; }
        }
        /// <summary>
        /// 收票截至日期，形如：20100330
        /// </summary>
        public string scjzrq
        {
            get { return _scjzrq; }
            set { _scjzrq = value; }
        }
        /// <summary>
        /// 流量上线，就是M波数，取值为1、20、200、1000
        /// </summary>
        public string lxsx
        {
            get { return _lxsx; }
            set { _lxsx = value; }
        }
        /// <summary>
        /// 流量限额
        /// </summary>
        public string lxxe
        {
            get { return _lxxe; }
            set { _lxxe = value; }
        }
        /// <summary>
        /// 流量剩余金额
        /// </summary>
        public string lxsyje
        {
            get { return _lxsyje; }
            set { _lxsyje = value; }
        }
        /// <summary>
        /// 流量控制开始时间
        /// </summary>
        public string lxkzxx
        {
            get { return _lxkzxx; }
            set { _lxkzxx = value; }
        }
        /// <summary>
        /// 授权上限列表
        /// </summary>
        public Lanvirex_EquipmentList_QueryBackSQSLXX[] sqslxx
        {
            get { return _sqslxx; }
            set { _sqslxx = value; }
        }
    }
}
