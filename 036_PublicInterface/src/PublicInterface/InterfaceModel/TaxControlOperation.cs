/*
 * Carries one tax-control business record as seven string properties: taxpayer ID, issuing machine
 * number, business serial number, agency code and description, business type and statistics time.
 * Each is a plain get/set over its own private field, with no validation or conversion.
 */
namespace PublicInterface.InterfaceModel
{
    public class TaxControlOperation
    {
        /// <summary>
        /// Backing field of nsrsbh. The fields fq through fw pair in declaration order with the
        /// seven properties, one field each.
        /// </summary>
        private string fq;

        private string fr;

        private string fs;

        private string ft;

        private string fu;

        private string fv;

        private string fw;

        /// <summary>
        /// 企业税号
        /// </summary>
        public string nsrsbh
        {
            get
            {
                return this.fq;
            }
            set
            {
                this.fq = value;
            }
        }

        /// <summary>
        /// 发行机号
        /// </summary>
        public string fjh
        {
            get
            {
                return this.fr;
            }
            set
            {
                this.fr = value;
            }
        }

        /// <summary>
        /// 业务流水号
        /// </summary>
        public string ywlsh
        {
            get
            {
                return this.fs;
            }
            set
            {
                this.fs = value;
            }
        }

        /// <summary>
        /// 业务机构代码
        /// </summary>
        public string ywjgdm
        {
            get
            {
                return this.ft;
            }
            set
            {
                this.ft = value;
            }
        }

        /// <summary>
        /// 业务机构描述
        /// </summary>
        public string ywjgms
        {
            get
            {
                return this.fu;
            }
            set
            {
                this.fu = value;
            }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string ywlx
        {
            get
            {
                return this.fv;
            }
            set
            {
                this.fv = value;
            }
        }

        /// <summary>
        /// 统计时间
        /// </summary>
        public string tssj
        {
            // The statistics time stays unparsed text, so its format is whatever the producer of
            // the record supplies; no date type or check is applied here.
            get
            {
                return this.fw;
            }
            set
            {
                this.fw = value;
            }
        }
    }
}
