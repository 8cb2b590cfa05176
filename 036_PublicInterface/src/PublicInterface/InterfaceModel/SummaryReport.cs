/*
 * Holds one month's invoice stock and usage summary for one invoice type as twelve string
 * properties. Each property is a plain get/set over its own private field, with no parsing, range
 * check or format check, so the YYYYMM month and every count come out exactly as they were
 * assigned, null included. Because the counts are strings, a caller that adds or compares them has
 * to parse them first.
 */
namespace PublicInterface.InterfaceModel
{
    public class SummaryReport
    {
        /// <summary>
        /// Backing field of ssyf. The fields fe through fp pair in declaration order with the
        /// twelve properties below, one field per property, so any renamed or moved property must
        /// keep reading and writing its own field.
        /// </summary>
        private string fe;

        private string ff;

        private string fg;

        private string fh;

        private string fi;

        private string fj;

        private string fk;

        private string fl;

        private string fm;

        private string fn;

        private string fo;

        private string fp;

        /// <summary>
        /// 所属月份(格式(YYYYMM))
        /// </summary>
        public string ssyf
        {
            // Returns the month text as stored. Nothing checks that it has six digits or is a real
            // month, so 202413 or an empty string passes through unchanged.
            get
            {
                return this.fe;
            }
            set
            {
                this.fe = value;
            }
        }

        /// <summary>
        /// 发票种类代码
        /// </summary>
        public string fpzl_dm
        {
            get
            {
                return this.ff;
            }
            set
            {
                this.ff = value;
            }
        }

        /// <summary>
        /// 期初库存份数
        /// </summary>
        public string qckcfs
        {
            get
            {
                // Opening stock count kept as text. The class links it to nothing, neither the
                // closing stock in qmkcfs nor the usage counts, so any balance check belongs to
                // whoever fills or reads the report.
                return this.fg;
            }
            set
            {
                this.fg = value;
            }
        }

        /// <summary>
        /// 期末库存份数
        /// </summary>
        public string qmkcfs
        {
            get
            {
                return this.fh;
            }
            set
            {
                this.fh = value;
            }
        }

        /// <summary>
        /// 被盗(窃失)发票份数
        /// </summary>
        public string gjfpfs
        {
            get
            {
                return this.fi;
            }
            set
            {
                this.fi = value;
            }
        }

        /// <summary>
        /// 作废发票份数
        /// </summary>
        public string thfpfs
        {
            get
            {
                return this.fj;
            }
            set
            {
                this.fj = value;
            }
        }

        /// <summary>
        /// 损毁发票份数
        /// </summary>
        public string shfpfs
        {
            get
            {
                return this.fk;
            }
            set
            {
                this.fk = value;
            }
        }

        /// <summary>
        /// 丢失发票份数
        /// </summary>
        public string fpfpfs
        {
            get
            {
                return this.fl;
            }
            set
            {
                this.fl = value;
            }
        }

        /// <summary>
        /// 增值税发票开具份数
        /// </summary>
        public string zsfpkjfs
        {
            // Issued count kept as text. Zero, a negative number or non-numeric text is stored
            // just as given.
            get
            {
                return this.fm;
            }
            set
            {
                this.fm = value;
            }
        }

        /// <summary>
        /// 增值税发票作废份数
        /// </summary>
        public string zsfpzffs
        {
            get
            {
                return this.fn;
            }
            set
            {
                this.fn = value;
            }
        }

        /// <summary>
        /// 非增值税发票开具份数
        /// </summary>
        public string fsfpkjfs
        {
            get
            {
                return this.fo;
            }
            set
            {
                this.fo = value;
            }
        }

        /// <summary>
        /// 非增值税发票作废份数
        /// </summary>
        public string fsfpzffs
        {
            get
            {
                return this.fp;
            }
            set
            {
                this.fp = value;
            }
        }
    }
}
