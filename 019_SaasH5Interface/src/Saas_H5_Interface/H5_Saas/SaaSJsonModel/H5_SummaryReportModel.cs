/*
 * Holds a summary report record as plain strings: the values nsrsbh, fjh, ssyf and fpzl_dm, ten
 * further string values, and a list of H5_SummaryReport_QuerySL rows that each carry a rate, an
 * issuing type and two totals. Every property reads and writes its backing field with no
 * conversion or checking, so numbers stay as text and any formatting is left to whoever fills or
 * reads the object. If the record is serialized with Newtonsoft.Json default settings, the
 * property names become the JSON keys, so renaming one changes the wire format.
 */
using System.Collections.Generic;

namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    class H5_SummaryReportModel
    {
        /// <summary>
        /// Backing fields start as null, so an unset property reads as null rather than as an empty
        /// string.
        /// </summary>
        private string _nsrsbh;

        private string _fjh;

        private string _ssyf;

        private string _fpzl_dm;

        private string _qckcfs;

        private string _qmkcfs;

        private string _gjfpfs;

        private string _thfpfs;

        private string _shfpfs;

        private string _fpfpfs;

        private string _zsfpkjfs;

        private string _zsfpzffs;

        private string _fsfpkjfs;

        private string _fsfpzffs;

        /// <summary>
        /// The list is not created here, so yhzxxs stays null until it is assigned and must be
        /// checked before iterating.
        /// </summary>
        private List<H5_SummaryReport_QuerySL> _yhzxxs;

        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        /// <summary>
        /// 分机号
        /// </summary>
        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        public string ssyf
        {
            get { return _ssyf; }
            set { _ssyf = value; }
        }
        public string fpzl_dm
        {
            get { return _fpzl_dm; }
            set { _fpzl_dm = value; }
        }
        public string qckcfs
        {
            get { return _qckcfs; }
            set { _qckcfs = value; }
        }
        public string qmkcfs
        {
            get { return _qmkcfs; }
            set { _qmkcfs = value; }
        }
        public string gjfpfs
        {
            get { return _gjfpfs; }
            set { _gjfpfs = value; }
        }
        public string thfpfs
        {
            get { return _thfpfs; }
            set { _thfpfs = value; }
        }
        public string shfpfs
        {
            get { return _shfpfs; }
            set { _shfpfs = value; }
        }
        public string fpfpfs
        {
            get { return _fpfpfs; }
            set { _fpfpfs = value; }
        }
        public string zsfpkjfs
        {
            get { return _zsfpkjfs; }
            set { _zsfpkjfs = value; }
        }
        public string zsfpzffs
        {
            get { return _zsfpzffs; }
            set { _zsfpzffs = value; }
        }
        public string fsfpkjfs
        {
            get { return _fsfpkjfs; }
            set { _fsfpkjfs = value; }
        }
        public string fsfpzffs
        {
            get { return _fsfpzffs; }
            set { _fsfpzffs = value; }
        }
        /// <summary>
        /// The caller builds and assigns the whole list; entries are neither copied nor validated.
        /// </summary>
        public List<H5_SummaryReport_QuerySL> yhzxxs
        {
            get { return _yhzxxs; }
            set { _yhzxxs = value; }
        }
    }

    /// <summary>
    /// One row of yhzxxs. Unlike the outer class, this class is public, so other assemblies can
    /// build rows.
    /// </summary>
    public class H5_SummaryReport_QuerySL
    {
        private string _sl;

        private string _kplx;

        private string _hjje;

        private string _hjse;

        /// <summary>
        /// 增值税征收率征收率(小数形式)
        /// </summary>
        public string sl
        {
            get { return _sl; }
            set { _sl = value; }
        }
        /// <summary>
        /// 开票类型开票类型 0 蓝字 1 红字 不填查全部
        /// </summary>
        public string kplx
        {
            get { return _kplx; }
            set { _kplx = value; }
        }
        /// <summary>
        /// 合计金额合计金额
        /// </summary>
        public string hjje
        {
            get { return _hjje; }
            set { _hjje = value; }
        }
        /// <summary>
        /// 合计税额合计税额
        /// </summary>
        public string hjse
        {
            get { return _hjse; }
            set { _hjse = value; }
        }
    }
}
