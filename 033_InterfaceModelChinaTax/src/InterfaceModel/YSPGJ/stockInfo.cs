using System.Collections.Generic;

namespace InterfaceModel.YSPGJ
{
    #region 税盘信息类
    public class stockInfo
    {
        /// <summary>
        /// 发票类型代码
        /// </summary>
        public string InvoiceTypeCode = "";
        /// <summary>
        /// 征税额 征管模式
        /// </summary>
        public string CollectionMode = "";//税务机关接收征税信息类型代码  02：核定征收税额 03：实报实缴征收税额 04：农产品核定扣除  99：其他
    }
    public partial class jsdisk
    {
        public InvoiceTypeInfo VehicleInvoice = new InvoiceTypeInfo();
        public InvoiceTypeInfo GeneralInvoice = new InvoiceTypeInfo();
        public TaxControlInfo2 TaxControlData = new TaxControlInfo2();
        public OtherInfo OtherData = new OtherInfo();
    }

    public class TaxControlInfo2
    {
        /// <summary>
        /// 纳税人身份标识
        /// </summary>
        public string nsrsbh = "";
        /// <summary>
        /// 所属分机号
        /// </summary>
        public string fjh = "";
        /// <summary>
        /// 纳税人性质 1增值税一般纳税人 2非增值税一般纳税人
        /// </summary>
        public string nsrxz = "";
        /// <summary>
        /// 初次领用日期
        /// </summary>
        public string jssbdqrq = "";

        /// <summary>
        /// 税务机关关系码
        /// </summary>
        public string fxdqbh = "";//  地区编号 
        /// <summary>
        /// 票种类型
        /// </summary> 
        public string cplx = "";//	产品类型
        /// <summary>
        /// 服务器代码(发行码)
        /// </summary>
        public string jspbh = "";//	JSP 编号
        /// <summary>
        /// 是否数电票
        /// </summary>
        public string lxsx = "";  //是否数电票
        /// <summary>
        /// 电子发票模式
        /// </summary>
        public string dyzlxfpkjsj = "";
    }

    #endregion


    /// <summary>
    /// 进销存
    /// </summary>
    internal partial class XFPXXSelectBack
    {
        /// <summary>
        /// 销方发票信息
        /// </summary>
        private List<XFPXXSelectBackList> _XFPXXList;
        public List<XFPXXSelectBackList> Invoices
        {
            get { return _XFPXXList; }
            set { _XFPXXList = value; }
        }
        /// <summary>
        /// 发票份数
        /// </summary>
        private string _fpzs;
        public string InvoiceCount
        {
            get { return _fpzs; }
            set { _fpzs = value; }
        }
    }
}
