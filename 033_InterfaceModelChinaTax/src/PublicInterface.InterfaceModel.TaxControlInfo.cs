/*
 * Describes a tax-control information reply in three nested levels. TaxControlInfo holds a list of
 * SKXX device records, each SKXX holds a pzsqxx list of PZSQXX entries, and each PZSQXX holds a
 * sqslxx list of SQSLXX items with a single sl string. Newtonsoft.Json binds keys by member name.
 * No member has a starting value, so any key the reply leaves out, lists included, stays null.
 */
using System.Collections.Generic;

namespace PublicInterface.InterfaceModel
{
    #region SAAS开票
    public class TaxControlInfo
    {
        /// <summary>
        /// A public field rather than a property; Newtonsoft.Json binds both, so the key skxx fills
        /// it. It stays null until the reply sets it, so check for null before iterating.
        /// </summary>
        public List<SKXX> skxx;
 
    }
    public class SKXX
    {
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string nsrsbh { get; set; }
        /// <summary>
        /// 纳税人名称
        /// </summary>
        public string nsrmc { get; set; }
        /// <summary>
        /// 分机号
        /// </summary>
        public string fjh { get; set; }
        /// <summary>
        /// 税控设备编号
        /// </summary>
        public string sbbh { get; set; }
        /// <summary>
        /// 税务机关代码
        /// </summary>
        public string swjgdm { get; set; }
        /// <summary>
        /// 税务机关名称
        /// </summary>
        public string swjgmc { get; set; }
        /// <summary>
        /// 发行地区编号
        /// </summary>
        public string fxdqbh { get; set; }
        public string dqsz { get; set; }
        /// <summary>
        /// 设备启用时间
        /// </summary>
        public string qysj { get; set; }
        /// <summary>
        /// 税盘版本号
        /// </summary>
        public string bbh { get; set; }
        /// <summary>
        /// 企业类型
        /// </summary>
        public string qylx { get; set; }
        public string sqjzrq { get; set; }
        /// <summary>
        /// 开票有关信息项列表
        /// </summary>
        public List<PZSQXX> pzsqxx { get; set; }
    }
    public class PZSQXX
    {
        /// <summary>
        /// Every PZSQXX member is a string bound by its exact name, and values that look numeric
        /// are not parsed here.
        /// </summary>
        public string fpzl_dm { get; set; }
        public string ssrq { get; set; }
        public string scbsrq { get; set; }
        public string csqsrq { get; set; }
        public string sfdbsq { get; set; }
        public string sfdssq { get; set; }
        public string bszl { get; set; }
        public string grfpxx { get; set; }
        public string thfpxx { get; set; }
        public string dzkpxe { get; set; }
        public string scjzrq { get; set; }
        public string lxsx { get; set; }
        public string lxxe { get; set; }
        /// <summary>
        /// 剩余限额
        /// </summary>
        public string lxsyje { get; set; }
        public string lxkzxx { get; set; }
        /// <summary>
        /// 税率项数据
        /// </summary>
        public List<SQSLXX> sqslxx { get; set; }
    }
    public class SQSLXX
    {
        public string sl { get; set; }
    }
    #endregion
}
