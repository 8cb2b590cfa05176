/*
 * Describes one goods line for XML serialization. Each public property wraps a private string
 * field and carries an XmlElement attribute, so XmlSerializer writes and reads that element by the
 * given upper-case name. Every value, including prices, amounts, quantities and rates, is kept as
 * text. Nothing is parsed, rounded or checked here, so callers must supply already-formatted
 * strings.
 */
using System.Xml.Serialization;

namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
    /// <summary>
    /// Declared public, which XmlSerializer needs in order to handle the type. A property left null
    /// is omitted from the output, while an empty string is written as an empty element.
    /// </summary>
    public class HPXXBJGGOODSMX
    {
        private string xmmc;

        private string jldw;

        private string ggxh;

        private string xmdj;

        private string xmje;

        private string xmsl;

        private string sl;

        private string se;

        private string spbm;

        private string qyzxbm;

        private string sfyhzc;

        private string yhzcnr;

        private string lslbs;

        /// <summary>
        /// 项目名称
        /// </summary>
        [XmlElement("XMMC")]
        public string XMMC
        {
            get => xmmc;
            set => xmmc = value;
        }

        /// <summary>
        /// 单位
        /// </summary>
        [XmlElement("JLDW")]
        public string JLDW
        {
            get => jldw;
            set => jldw = value;
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [XmlElement("GGXH")]
        public string GGXH
        {
            get => ggxh;
            set => ggxh = value;
        }

        /// <summary>
        /// 单价
        /// </summary>
        [XmlElement("XMDJ")]
        public string XMDJ
        {
            get => xmdj;
            set => xmdj = value;
        }

        /// <summary>
        /// 金额（商品总价，不含税）
        /// </summary>
        [XmlElement("XMJE")]
        public string XMJE
        {
            // No total is derived here. For example, XMDJ "10" and XMSL "3" do not produce XMJE
            // "30"; the caller must set it.
            get => xmje;
            set => xmje = value;
        }

        /// <summary>
        /// 数量
        /// </summary>
        [XmlElement("XMSL")]
        public string XMSL
        {
            get => xmsl;
            set => xmsl = value;
        }

        /// <summary>
        /// 税率
        /// </summary>
        [XmlElement("SL")]
        public string SL
        {
            get => sl;
            set => sl = value;
        }

        /// <summary>
        /// 金额（税额）
        /// </summary>
        [XmlElement("SE")]
        public string SE
        {
            // Also not computed: with XMJE "100" and SL "0.13", SE keeps whatever text was
            // assigned, such as "13".
            get => se;
            set => se = value;
        }

        /// <summary>
        /// 税收分类编码
        /// </summary>
        [XmlElement("SPBM")]
        public string SPBM
        {
            get => spbm;
            set => spbm = value;
        }

        /// <summary>
        /// Mapped to element QYZXBM in the same way as the other properties.
        /// </summary>
        [XmlElement("QYZXBM")]
        public string QYZXBM
        {
            get => qyzxbm;
            set => qyzxbm = value;
        }

        /// <summary>
        /// 是否优惠政策 0否1是
        /// </summary>
		[XmlElement("SFYHZC")]
        public string SFYHZC
        {
            get => sfyhzc;
            set => sfyhzc = value;
        }

        /// <summary>
        /// SFYHZC=1时必填
        /// </summary>
		[XmlElement("YHZCNR")]
        public string YHZCNR
        {
            // The setter accepts any value whatever SFYHZC holds, so the requirement that goes
            // with SFYHZC=1 is left to the caller.
            get => yhzcnr;
            set => yhzcnr = value;
        }

        /// <summary>
        /// 零税率标识(空：非零税率 1：免税 2：不征收 3普通零稅率)
        /// SFYHZC=1时必填
        /// </summary>
		[XmlElement("LSLBS")]
        public string LSLBS
        {
            get => lslbs;
            set => lslbs = value;
        }
    }
}
