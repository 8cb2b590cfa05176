/*
 * An invoice to issue or an issued invoice (FPKJXX) with its lines (FPKJMX). Kept in the bottom
 * assembly so that ModelFunc can convert it; callers name it PublicInterface.InterfaceModel.
 */
using System.Collections.Generic;

namespace PublicInterface.InterfaceModel
{
    public class FPKJXX
    {
        private string fpqqlsh1;
        private string hzfpxxbbh1;
        private string nsrmc1;
        private string nsrsbh1;
        private string fjh1;//机械编码
        private string sgbz1;
        private string bmb_bbh1;
        private string xhfmc1;
        private string xhf_nsrsbh1;
        private string xhf_dzdh1;
        private string xhf_yhzh1;
        private string ghfmc1;
        private string ghf_nsrsbh1;
        private string ghf_dzdh1;
        private string ghf_yhzh1;
        private string ghf_email1;
        private string ghf_sj1;
        private string kpy1;
        private string sky1;
        private string fhr1;
        private string kplx1;
        private string fpzl_dm1;
        private string yfp_dm1;
        private string yfp_hm1;
        private string qd_bz1;
        private string kphjje1;
        private string hjbhsje1;
        private string hjse1;
        private string bz1;
        private List<FPKJMX> fpkjmx1;
        private string fp_dm1;
        private string fp_hm1;
        private string kprq1;
        private string zfsj1;
        private string chbz1;
        private string ychje1;
        private string pdf_url1;
        private string jym1;
        private string ddzt_code1;
        private string ddzt_msg1;
        private string SYH1;
        private string SCBZ1;

        public string sslkjly { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string ddh { get; set; }

        public string fpqqlsh
        {
            get
            {
                return fpqqlsh1;
            }

            set
            {
                fpqqlsh1 = value;
            }
        }

        public string hzfpxxbbh
        {
            get
            {
                return hzfpxxbbh1;
            }

            set
            {
                hzfpxxbbh1 = value;
            }
        }

        public string nsrmc
        {
            get
            {
                return nsrmc1;
            }

            set
            {
                nsrmc1 = value;
            }
        }

        public string nsrsbh
        {
            get
            {
                return nsrsbh1;
            }

            set
            {
                nsrsbh1 = value;
            }
        }

        public string fjh
        {
            get
            {
                return fjh1;
            }

            set
            {
                fjh1 = value;
            }
        }

        public string sgbz
        {
            get
            {
                return sgbz1;
            }

            set
            {
                sgbz1 = value;
            }
        }

        public string bmb_bbh
        {
            get
            {
                return bmb_bbh1;
            }

            set
            {
                bmb_bbh1 = value;
            }
        }

        public string xhfmc
        {
            get
            {
                return xhfmc1;
            }

            set
            {
                xhfmc1 = value;
            }
        }

        public string xhf_nsrsbh
        {
            get
            {
                return xhf_nsrsbh1;
            }

            set
            {
                xhf_nsrsbh1 = value;
            }
        }

        public string xhf_dzdh
        {
            get
            {
                return xhf_dzdh1;
            }

            set
            {
                xhf_dzdh1 = value;
            }
        }

        public string xhf_yhzh
        {
            get
            {
                return xhf_yhzh1;
            }

            set
            {
                xhf_yhzh1 = value;
            }
        }

        public string ghfmc
        {
            get
            {
                return ghfmc1;
            }

            set
            {
                ghfmc1 = value;
            }
        }

        public string ghf_nsrsbh
        {
            get
            {
                return ghf_nsrsbh1;
            }

            set
            {
                ghf_nsrsbh1 = value;
            }
        }

        public string ghf_dzdh
        {
            get
            {
                return ghf_dzdh1;
            }

            set
            {
                ghf_dzdh1 = value;
            }
        }

        public string ghf_yhzh
        {
            get
            {
                return ghf_yhzh1;
            }

            set
            {
                ghf_yhzh1 = value;
            }
        }

        public string ghf_email
        {
            get
            {
                return ghf_email1;
            }

            set
            {
                ghf_email1 = value;
            }
        }

        public string ghf_sj
        {
            get
            {
                return ghf_sj1;
            }

            set
            {
                ghf_sj1 = value;
            }
        }

        public string kpy
        {
            get
            {
                return kpy1;
            }

            set
            {
                kpy1 = value;
            }
        }

        public string sky
        {
            get
            {
                return sky1;
            }

            set
            {
                sky1 = value;
            }
        }

        public string fhr
        {
            get
            {
                return fhr1;
            }

            set
            {
                fhr1 = value;
            }
        }

        public string kplx
        {
            get
            {
                return kplx1;
            }

            set
            {
                kplx1 = value;
            }
        }

        public string fpzl_dm
        {
            get
            {
                return fpzl_dm1;
            }

            set
            {
                fpzl_dm1 = value;
            }
        }

        public string yfp_dm
        {
            get
            {
                return yfp_dm1;
            }

            set
            {
                yfp_dm1 = value;
            }
        }

        public string yfp_hm
        {
            get
            {
                return yfp_hm1;
            }

            set
            {
                yfp_hm1 = value;
            }
        }

        public string qd_bz
        {
            get
            {
                return qd_bz1;
            }

            set
            {
                qd_bz1 = value;
            }
        }

        public string kphjje
        {
            get
            {
                return kphjje1;
            }

            set
            {
                kphjje1 = value;
            }
        }

        public string hjbhsje
        {
            get
            {
                return hjbhsje1;
            }

            set
            {
                hjbhsje1 = value;
            }
        }

        public string hjse
        {
            get
            {
                return hjse1;
            }

            set
            {
                hjse1 = value;
            }
        }

        public string bz
        {
            get
            {
                return bz1;
            }

            set
            {
                bz1 = value;
            }
        }

        public List<FPKJMX> fpkjmx
        {
            get
            {
                return fpkjmx1;
            }

            set
            {
                fpkjmx1 = value;
            }
        }

        public string fp_dm
        {
            get
            {
                return fp_dm1;
            }

            set
            {
                fp_dm1 = value;
            }
        }

        public string fp_hm
        {
            get
            {
                return fp_hm1;
            }

            set
            {
                fp_hm1 = value;
            }
        }

        public string kprq
        {
            get
            {
                return kprq1;
            }

            set
            {
                kprq1 = value;
            }
        }

        public string zfsj
        {
            get
            {
                return zfsj1;
            }

            set
            {
                zfsj1 = value;
            }
        }

        public string chbz
        {
            get
            {
                return chbz1;
            }

            set
            {
                chbz1 = value;
            }
        }

        public string ychje
        {
            get
            {
                return ychje1;
            }

            set
            {
                ychje1 = value;
            }
        }

        public string pdf_url
        {
            get
            {
                return pdf_url1;
            }

            set
            {
                pdf_url1 = value;
            }
        }

        public string jym
        {
            get
            {
                return jym1;
            }

            set
            {
                jym1 = value;
            }
        }

        public string ddzt_code
        {
            get
            {
                return ddzt_code1;
            }

            set
            {
                ddzt_code1 = value;
            }
        }

        public string ddzt_msg
        {
            get
            {
                return ddzt_msg1;
            }

            set
            {
                ddzt_msg1 = value;
            }
        }

        public string SYH
        {
            get
            {
                return SYH1;
            }

            set
            {
                SYH1 = value;
            }
        }

        public string SCBZ
        {
            get
            {
                return SCBZ1;
            }

            set
            {
                SCBZ1 = value;
            }
        }
    }

    public class FPKJMX
    {
        public string fphxz { get; set; }
        public string xmmc { get; set; }
        public string xmdw { get; set; }
        public string ggxh { get; set; }
        public string xmsl { get; set; }
        public string xmdj { get; set; }
        public string xmje { get; set; }
        public string hsdj { get; set; }
        public string hsje { get; set; }
        public string sl { get; set; }
        public string se { get; set; }
        public string spbm { get; set; }
        public string yhzcbs { get; set; }
        public string lslbs { get; set; }
        public string zzstsgl { get; set; }
        public string kce { get; set; }
    }
}
