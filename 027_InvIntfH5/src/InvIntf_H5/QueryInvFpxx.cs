/*
 * One invoice record, used by the invoice data response and extended by the recovery response's
 * Fpxx. Every scalar value is a string whatever it holds, so no parsing, range or format check
 * happens on the way in or out. fpkj_xmxxs carries nested QueryInvSpmx entries.
 */
using Newtonsoft.Json;

namespace InvIntf_H5
{
    public class QueryInvFpxx
    {
        /// <summary>
        /// Only fpqqlsh uses an explicit backing field; the rest are auto-properties, which behave
        /// the same for reading and writing.
        /// </summary>
        private string _fpqqlsh;

        public string fpqqlsh
        {
            get { return _fpqqlsh; }
            set { _fpqqlsh = value; }
        }
        /// <summary>
        /// Auto-properties default to null, so any value missing from the source stays null rather
        /// than empty.
        /// </summary>
        public string ddh{ get; set;}
        public string ddsj{ get; set;}
        public string nsrmc{ get; set;}
        public string nsrsbh{ get; set;}
        public string swjg_dm{ get; set;}
        public string fjh{ get; set;}
        public string dkbz{ get; set;}
        public string sgbz{ get; set;}
        public string pydm{ get; set;}
        public string kpxm{ get; set;}
        public string bmb_bbh{ get; set;}
        public string xhfmc{ get; set;}
        public string xhf_nsrsbh{ get; set;}
        public string xhf_dzdh{ get; set;}
        public string xhf_yhzh{ get; set;}
        public string ghf_qylx{ get; set;}
        public string ghfmc{ get; set;}
        public string ghf_nsrsbh{ get; set;}
        public string ghf_dzdh{ get; set;}
        public string ghf_yhzh{ get; set;}
        public string ghf_email{ get; set;}
        public string ghf_sj{ get; set;}
        public string hy_dm{ get; set;}
        public string hy_mc{ get; set;}
        public string kpy{ get; set;}
        public string sky{ get; set;}
        public string fhr{ get; set;}
        public string kprq{ get; set;}
        public string kplx{ get; set;}
        public string fpzl_dm{ get; set;}
        public string fp_dm{ get; set;}
        public string fp_hm{ get; set;}
        public string yfp_dm{ get; set;}
        public string yfp_hm{ get; set;}
        public string qd_bz{ get; set;}
        public string chbz{ get; set;}
        public string chyy{ get; set;}
        public string tschbz{ get; set;}
        public string kphjje{ get; set;}
        public string hjbhsje{ get; set;}
        public string hjse{ get; set;}
        public string ychje{ get; set;}
        public string bz{ get; set;}
        public string pdf_url{ get; set;}
        public string dybz{ get; set;}
        public string zfsj{ get; set;}
        public string dqfpdm{ get; set;}
        public string dqfphm{ get; set;}
        public string fpkj_zt{ get; set;}
        public string fpzt_ms{ get; set;}
        public string ewm{ get; set;}
        public string mxsl{ get; set;}
        public string jym{ get; set;}
        public string jqbh{ get; set;}
        /// <summary>
        /// byzd1 to byzd5 are five independent strings with the same shape; nothing here gives them
        /// distinct rules.
        /// </summary>
        public string byzd1{ get; set;}
        public string byzd2{ get; set;}
        public string byzd3{ get; set;}
        public string byzd4{ get; set;}
        public string byzd5{ get; set;}

        /// <summary>
        /// Null when no items were supplied; an empty array and a missing one are distinct, so
        /// check for null before taking Length or iterating.
        /// </summary>
        public QueryInvSpmx[] fpkj_xmxxs { get; set; }
    }
}
