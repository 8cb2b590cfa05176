/*
 * Shapes the reply to a red-letter request query. HPXXBSCOUTPUT1 pairs a RETURN block (CODE and
 * MESS) with a DATA block whose REDINVREQBILL list holds one HPXXBSCOUTPUTREDINVREQBILLXX per
 * bill. HPXXBSCDATA offers a second layout, in which the rows sit under an extra
 * HPXXBSCOUTPUTREDINVREQBILL level next to a COUNT. All values are strings held as set, and lists
 * and nested objects stay null until assigned.
 */
using System.Collections.Generic;

namespace NuoNuo_Http_Interface.NuoNuo_Http.NuoNuoJsonModel
{
    public class HPXXBSCOUTPUT1
    {
        private HPXXBSCRETURN desReturn;
        private HPXXBSCDATA1 desData;
        /// <summary>
        /// RETURN and DATA are independent, and nothing here sets DATA, so reading it needs a null
        /// check.
        /// </summary>
        public HPXXBSCRETURN RETURN
        {
            get { return desReturn; }
            set { this.desReturn = value; }
        }

        public HPXXBSCDATA1 DATA
        {
            get { return desData; }
            set { this.desData = value; }
        }
    }
    public class HPXXBSCDATA1
    {
        /// <summary>
        /// A null list is distinct from an empty one, so check for null before iterating.
        /// </summary>
        public List<HPXXBSCOUTPUTREDINVREQBILLXX> REDINVREQBILL { get; set; }

    }


    public class HPXXBSCRETURN
    {
        /// <summary>
        /// 返回代码
        /// </summary>
        private string desCODE;
        /// <summary>
        /// 返回消息
        /// </summary>
        private string desMESS;
        public string CODE
        {
            get { return desCODE; }
            set { this.desCODE = value; }
        }
        public string MESS
        {
            get { return desMESS; }
            set { this.desMESS = value; }
        }
    }

    /// <summary>
    /// Unlike HPXXBSCDATA1, REDINVREQBILL here is a single object, and the rows sit one level down
    /// in its REDINVREQBILLMX list.
    /// </summary>
    public class HPXXBSCDATA
    {

        public HPXXBSCOUTPUTREDINVREQBILL REDINVREQBILL { get; set; }
    }
    public class HPXXBSCOUTPUTREDINVREQBILL
    {
	    private string desCOUNT;


	    /// <summary>
	    /// COUNT is text and is not compared with the list length, so "3" may sit beside a list of
	    /// any size.
	    /// </summary>
	    public string COUNT {
		 get { return desCOUNT; }
		 set { this.desCOUNT = value; }
        }

        public List<HPXXBSCOUTPUTREDINVREQBILLXX> REDINVREQBILLMX { get; set; }
    }

    /// <summary>
    /// 红冲单查询文档
    /// </summary>
    public class HPXXBSCOUTPUTREDINVREQBILLXX
    {
        /// <summary>
        /// 请求流水号
        /// </summary>
        private string desREQBILLNO;
        /// <summary>
        /// 诺诺网返回红字发票申请单编号
        /// </summary>
        private string desRESBILLNO;
        /// <summary>
        /// 26位电子底账号（单据状态为60 ，申请单红冲成功后返回）
        /// </summary>
        private string desYDDK;
        /// <summary>
        /// "电子底账备案短码
        ///（单据状态为60，申请单红冲成功后返回）"
        /// </summary>
        private string desDKBDBS;
        /// <summary>
        /// 购买方名称
        /// </summary>
        private string desGFMC;
        /// <summary>
        /// 购买方地址电话
        /// </summary>
        private string desGFDZDH;
        /// <summary>
        /// 购买方银行帐号
        /// </summary>
        private string desGFYHZH;
        /// <summary>
        /// 状态代码（参见"红冲单状态"）"
        /// 查询后状态说明
        /// 未审批 审批通过 审批不通过 待开票 开票成
        /// 功 开票失败 已关闭 审批已终止 开票已终止 红冲成
        /// 功
        /// 10  20  30  40 50 51 60 70 80 90"
        /// </summary>
        private string desSTATUSDM;
        /// <summary>
        /// 状态代码描述
        /// </summary>
        private string desSTATUSMC;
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
        /// YDDK and DKBDBS stay null unless the reply supplies them, so code that reads them should
        /// allow for that at other status codes.
        /// </summary>
        public string YDDK
        {
            get { return desYDDK; }
            set { this.desYDDK = value; }
        }
        public string DKBDBS
        {
            get { return desDKBDBS; }
            set { this.desDKBDBS = value; }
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
        /// Because STATUSDM is a string, it must be matched as text, for example "60", not as the
        /// number 60.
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
    }
}
