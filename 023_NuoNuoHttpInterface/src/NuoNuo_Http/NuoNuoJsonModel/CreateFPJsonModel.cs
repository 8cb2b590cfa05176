/*
 * Holds the data of a red-letter invoice request bill. HPXXBJGREDINVREQBILLXX carries the header
 * (request and response numbers, status, original invoice code and number, seller and buyer
 * details, totals and memo) and a list of HPXXBJGGOODSMX lines, one per goods item. Every member
 * is a string, with either a plain get/set over a private des-prefixed field or an auto-property,
 * so nothing is converted, checked or defaulted on the way in or out. Whoever builds or reads an
 * instance must format amounts, dates and codes and must create the item list.
 */
using System.Collections.Generic;

namespace NuoNuo_Http_Interface.NuoNuo_Http.NuoNuoJsonModel
{
    /// <summary>
    /// 货票信息报告单
    /// </summary>
    public class HPXXBJGREDINVREQBILLXX
    {
        /// <summary>
        /// 请求流水号（原32位货票通知单编号）
        /// </summary>
        private string desREQBILLNO;
        /// <summary>
        /// 红字发票申请单编号（诺诺网返回）32位
        /// </summary>
        private string desRESBILLNO;
        /// <summary>
        /// 状态代码（参见"红冲单状态"）
        /// </summary>
        private string desSTATUSDM;
        /// <summary>
        /// 状态代码描述
        /// </summary>
        private string desSTATUSMC;
        /// <summary>
        /// 单据类型（参见“发票类型”）
        /// </summary>
        private string desBILLTYPE;
        /// <summary>
        /// 原发票代码
        /// </summary>
        private string desYFPDM;
        /// <summary>
        /// 原发票号码
        /// </summary>
        private string desYFPHM;

        /// <summary>
        /// 发票种类（s:专用发票，c:普通发票，r:收购发票，p：卷式发票，b：通行费发票）
        /// </summary>
        private string desSZLB;
        /// <summary>
        /// 原蓝字发票是否已进行了多税率计税标志，
        ///              默认值N，
        ///              Y-已进行多税率计税，
        ///              N-未进行多税率计算
        /// </summary>
        private string desISMUTIRATE;
        /// <summary>
        /// 开票日期
        /// </summary>
        private string desDATE;
        /// <summary>
        /// 销方识别号
        /// </summary>
        private string desXFSH;
        /// <summary>
        /// 销方名称
        /// </summary>
        private string desXFMC;
        /// <summary>
        /// 购方识别号
        /// </summary>
        private string desGFSH;
        /// <summary>
        /// 购方名称
        /// </summary>
        private string desGFMC;
        /// <summary>
        /// 购方地址电话
        /// </summary>
        private string desGFDZDH;
        /// <summary>
        /// 购买方银行帐号
        /// </summary>
        private string desGFYHZH;
        /// <summary>
        /// 价税合计（计算冲红金额时必须上送）
        /// </summary>
        private string desHJJE;

        /// <summary>
        /// 合计税额（计算冲红金额时必须上送）
        /// </summary>
        private string desHJSE;
        /// <summary>
        /// 备注
        /// </summary>
        private string desREQMEMO;
        /// <summary>
        /// 编码表版本号
        /// </summary>
        private string desBMBBH;
        /// <summary>
        /// These are the backing fields for YYSBZ, YDBS and DKBDBS; like every other field they
        /// start as null and change only through their properties.
        /// </summary>
        private string desYYSBZ;
        private string desYDBS;
        private string desDKBDBS;


        /// <summary>
        /// REQBILLNO and RESBILLNO also appear, with the same names, on
        /// HPXXBSCOUTPUTREDINVREQBILLXX, the query result row, so a returned row can be lined up
        /// with the bill sent by either number.
        /// </summary>
        public string REQBILLNO
        {
            get { return desREQBILLNO; }
            set { this.desREQBILLNO = value; }
        }
        public string RESBILLNO
        {
            get { return desRESBILLNO; }
            set { this.desRESBILLNO = value; }
        }
        /// <summary>
        /// STATUSDM and STATUSMC are set independently, and nothing keeps the description in step
        /// with the code.
        /// </summary>
        public string STATUSDM
        {
            get { return desSTATUSDM; }
            set { this.desSTATUSDM = value; }
        }
        public string STATUSMC
        {
            get { return desSTATUSMC; }
            set { this.desSTATUSMC = value; }
        }
        /// <summary>
        /// BILLTYPE and SZLB are separate properties, and neither is derived from the other.
        /// </summary>
        public string BILLTYPE
        {
            get { return desBILLTYPE; }
            set { this.desBILLTYPE = value; }
        }
        /// <summary>
        /// Code YFPDM and number YFPHM are kept as text, so leading zeros survive; for example,
        /// "00012345" stays eight characters.
        /// </summary>
        public string YFPDM
        {
            get { return desYFPDM; }
            set { this.desYFPDM = value; }
        }
        public string YFPHM
        {
            get { return desYFPHM; }
            set { this.desYFPHM = value; }
        }
        /// <summary>
        /// The seller fields XFSH and XFMC and the buyer fields GFSH through GFYHZH are stored
        /// exactly as set, with no trimming or length check.
        /// </summary>
        public string XFSH
        {
            get { return desXFSH; }
            set { this.desXFSH = value; }
        }
        public string XFMC
        {
            get { return desXFMC; }
            set { this.desXFMC = value; }
        }
        public string GFSH
        {
            get { return desGFSH; }
            set { this.desGFSH = value; }
        }
        public string GFMC
        {
            get { return desGFMC; }
            set { this.desGFMC = value; }
        }
        public string GFDZDH
        {
            get { return desGFDZDH; }
            set { this.desGFDZDH = value; }
        }
        public string GFYHZH
        {
            get { return desGFYHZH; }
            set { this.desGFYHZH = value; }
        }



        /// <summary>
        /// 发票种类（s:专用发票，c:普通发票，r:收购发票）
        /// </summary>
        public string SZLB
        {
            // SZLB takes the letter form of the invoice kind; these are the same five letters that
            // PublicFuc.ChangeFPZLDM maps to numeric codes, for example "s" to "0".
            get { return desSZLB; }
            set { this.desSZLB = value; }
        }



        /// <summary>
        /// 原蓝字发票是否已进行了多税率计税标志，
        ///              默认值N，
        ///              Y-已进行多税率计税，
        ///              N-未进行多税率计算
        /// </summary>
        public string ISMUTIRATE
        {
            // Nothing applies the N default named on the field: an unset ISMUTIRATE stays null, so
            // set "N" explicitly when it is needed.
            get { return desISMUTIRATE; }
            set { this.desISMUTIRATE = value; }
        }


        /// <summary>
        /// 开票日期	
        /// </summary>
        public string DATE
        {
            // DATE is plain text, and no date format is enforced here, so the caller decides the
            // layout.
            get { return desDATE; }
            set { this.desDATE = value; }
        }

        /// <summary>
        /// 编码表版本号
        /// </summary>
        public string BMBBH
        {
            get { return desBMBBH; }
            set { this.desBMBBH = value; }
        }

        /// <summary>
        /// HJJE and HJSE are strings, so a total like "117.00" passes through with whatever
        /// decimals the caller wrote, and nothing checks it against the item lines.
        /// </summary>
        public string HJJE
        {
            get { return desHJJE; }
            set { this.desHJJE = value; }
        }


        public string HJSE
        {
            get { return desHJSE; }
            set { this.desHJSE = value; }
        }


        public string REQMEMO
        {
            get { return desREQMEMO; }
            set { this.desREQMEMO = value; }
        }


        public string YYSBZ
        {
            get { return desYYSBZ; }
            set { this.desYYSBZ = value; }
        }

        public string YDBS
        {
            get { return desYDBS; }
            set { this.desYDBS = value; }
        }
        public string DKBDBS
        {
            get { return desDKBDBS; }
            set { this.desDKBDBS = value; }
        }

        /// <summary>
        /// This auto-property has no initializer, so it is null until assigned; create the list
        /// before adding items, and check for null when reading.
        /// </summary>
        public List<HPXXBJGGOODSMX> REDINVREQBILLMX { get; set; }

    }

    /// <summary>
    /// Holds one goods line of the request; a bill holds any number of these in REDINVREQBILLMX.
    /// </summary>
    public class HPXXBJGGOODSMX
    {
        /// <summary>
        /// 销售货物名称
        /// </summary>
        private string desXMMC;
        /// <summary>
        /// 单位
        /// </summary>
        private string desJLDW;
        /// <summary>
        /// 型号
        /// </summary>
        private string desGGXH;
        /// <summary>
        /// 单价（含税，计算含税金额时必须上送）
        /// </summary>
        private string desXMDJ;
        /// <summary>
        /// 金额（含税，计算含税金额时必须上送） 
        /// </summary>
        private string desXMJE;
        /// <summary>
        /// 数量（计算含税金额时必须上送）
        /// </summary>
        private string desXMSL;
        /// <summary>
        /// 税率
        /// </summary>
        private string desSL;

        /// <summary>
        /// 税额（计算含税金额时必须上送，默认值是0）
        /// </summary>
        private string desSE;
        /// <summary>
        /// 商品编码
        /// </summary>
        private string desSPBM;
        /// <summary>
        /// 企业自行编码
        /// </summary>
        private string desQYZXBM;
        /// <summary>
        /// 是否享受优惠政策0：不享受;1:享受30%先征后退;2享受100%先征后退;3享受50%先征后退;4享受60%生物柴油先征后退;6享受60%乙醇汽油先征后退;5享受50% 简易征收增值税减按1.5%计征;7征免（不通过开票软件税控系统传输发票数据，但需登录发票管理系统进行报送）
        /// </summary>
        private string desSFYHZC;
        /// <summary>
        /// 优惠政策内容
        /// </summary>
        private string desYHZCNR;
        /// <summary>
        /// 零税率标识（0普通零税率，1出口零税率，2不征收增值税，3税率代码,为空时优先不征增税，免税对应税率代码）
        /// </summary>
        private string desLSLBS;

        public string XMMC
        {
            get { return desXMMC; }
            set { this.desXMMC = value; }
        }
        public string JLDW
        {
            get { return desJLDW; }
            set { this.desJLDW = value; }
        }
        public string GGXH
        {
            get { return desGGXH; }
            set { this.desGGXH = value; }
        }
        /// <summary>
        /// XMDJ, XMJE and XMSL are not cross-checked: a price of "10" with a quantity of "3" and an
        /// amount of "31" is kept as given, so the caller must make them agree.
        /// </summary>
        public string XMDJ
        {
            get { return desXMDJ; }
            set { this.desXMDJ = value; }
        }
        public string XMJE
        {
            get { return desXMJE; }
            set { this.desXMJE = value; }
        }
        public string XMSL
        {
            get { return desXMSL; }
            set { this.desXMSL = value; }
        }
        /// <summary>
        /// SL and SE are independent strings, and the tax amount is not computed from the rate or
        /// the amount.
        /// </summary>
        public string SL
        {
            get { return desSL; }
            set { this.desSL = value; }
        }
        public string SE
        {
            get { return desSE; }
            set { this.desSE = value; }
        }
        public string SPBM
        {
            get { return desSPBM; }
            set { this.desSPBM = value; }
        }
        public string QYZXBM
        {
            get { return desQYZXBM; }
            set { this.desQYZXBM = value; }
        }


        /// <summary>
        /// SFYHZC, YHZCNR and LSLBS are separate strings: choosing a policy code in SFYHZC does not
        /// fill YHZCNR, and LSLBS is not tied to either.
        /// </summary>
        public string SFYHZC
        {
            get { return desSFYHZC; }
            set { this.desSFYHZC = value; }
        }


        public string YHZCNR
        {
            get { return desYHZCNR; }
            set { this.desYHZCNR = value; }
        }
        public string LSLBS
        {
            get { return desLSLBS; }
            set { this.desLSLBS = value; }
        }


    }
}
