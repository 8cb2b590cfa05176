/*
 * Holds one red-invoice download result as plain string properties, each backed by a private field
 * and set or read with no checks, plus a list of FPRedXXDownLoadInfoMxBack items in redXXMX.
 * Codes, amounts and the date are all kept as text, so callers parse them themselves. Six of its
 * property names, REQBILLNO, RESBILLNO, YDBS, DKBDBS, STATUSDM and STATUSMC, also appear on
 * FPRedXXUpdateInfo.
 */
using System.Collections.Generic;

namespace PublicInterface.InterfaceModel
{
    public class FPRedXXDownLoadInfoBack
    {
        /// <summary>
        /// 请求流水
        /// </summary>
        private string _REQBILLNO;
        public string REQBILLNO
        {
            get { return _REQBILLNO; }
            set { _REQBILLNO = value; }
        }
        /// <summary>
        /// 响应流水
        /// </summary>
        private string _RESBILLNO;
        public string RESBILLNO
        {
            get { return _RESBILLNO; }
            set { _RESBILLNO = value; }
        }
        /// <summary>
        /// 0未开票
        ///1已开票
        ///2开票中
        ///3确认开票失败：开具异常红字发票表的明细未全绑定蓝字发票
        ///4红字发票待冲红
        ///5开票失败
        /// </summary>
        private string _STATUSDM;
        /// <summary>
        /// STATUSDM is a string, so status codes compare as text such as "3", not as numbers; no
        /// value outside the listed codes is rejected.
        /// </summary>
        public string STATUSDM
        {
            get { return _STATUSDM; }
            set { _STATUSDM = value; }
        }
        /// <summary>
        /// 开票状态名称
        /// </summary>
        private string _STATUSMC;
        /// <summary>
        /// The class does not derive STATUSMC from STATUSDM; the two are set separately.
        /// </summary>
        public string STATUSMC
        {
            get { return _STATUSMC; }
            set { _STATUSMC = value; }
        }
        /// <summary>
        /// BILLTYPE has no comment or default and stays null until assigned.
        /// </summary>
        private string _BILLTYPE;
        public string BILLTYPE
        {
            get { return _BILLTYPE; }
            set { _BILLTYPE = value; }
        }
        /// <summary>
        /// 被红冲的蓝字发票代码
        /// </summary>
        private string _YFPDM;
        public string YFPDM
        {
            get { return _YFPDM; }
            set { _YFPDM = value; }
        }
        /// <summary>
        /// 被红冲的蓝字发票号码
        /// </summary>
        private string _YFPHM;
        public string YFPHM
        {
            get { return _YFPHM; }
            set { _YFPHM = value; }
        }
        /// <summary>
        /// 纸质10
        ///电子2
        /// </summary>
        private string _SZLB;
        /// <summary>
        /// SZLB holds the listed codes as text, for example "10" or "2"; the setter accepts any
        /// string.
        /// </summary>
        public string SZLB
        {
            get { return _SZLB; }
            set { _SZLB = value; }
        }
        private string _ISMUTIRATE;
        public string ISMUTIRATE
        {
            get { return _ISMUTIRATE; }
            set { _ISMUTIRATE = value; }
        }
        /// <summary>
        /// 格式yyyyMMddHHmmss
        /// </summary>
        private string _DATE;
        /// <summary>
        /// The yyyyMMddHHmmss format is not enforced; DATE is stored as given and never parsed
        /// here.
        /// </summary>
        public string DATE
        {
            get { return _DATE; }
            set { _DATE = value; }
        }
        /// <summary>
        /// 销方税号
        /// </summary>
        private string _XFSH;
        public string XFSH
        {
            get { return _XFSH; }
            set { _XFSH = value; }
        }
        /// <summary>
        /// 销方名称
        /// </summary>
        private string _XFMC;
        public string XFMC
        {
            get { return _XFMC; }
            set { _XFMC = value; }
        }
        /// <summary>
        /// 购方税号
        /// </summary>
        private string _GFSH;
        public string GFSH
        {
            get { return _GFSH; }
            set { _GFSH = value; }
        }
        /// <summary>
        /// 购方名称
        /// </summary>
        private string _GFMC;
        public string GFMC
        {
            get { return _GFMC; }
            set { _GFMC = value; }
        }
        /// <summary>
        /// GFDZDH and GFYHZH, like the other uncommented properties below, are stored unchanged and
        /// default to null.
        /// </summary>
        private string _GFDZDH;
        public string GFDZDH
        {
            get { return _GFDZDH; }
            set { _GFDZDH = value; }
        }
        private string _GFYHZH;
        public string GFYHZH
        {
            get { return _GFYHZH; }
            set { _GFYHZH = value; }
        }
        /// <summary>
        /// 合计金额
        /// </summary>
        private string _HJJE;
        /// <summary>
        /// Amounts are strings, so HJJE and HJSE keep whatever precision and format the sender
        /// used; summing them needs a parse first.
        /// </summary>
        public string HJJE
        {
            get { return _HJJE; }
            set { _HJJE = value; }
        }
        /// <summary>
        /// 合计税额
        /// </summary>
        private string _HJSE;
        public string HJSE
        {
            get { return _HJSE; }
            set { _HJSE = value; }
        }
        /// <summary>
        /// REQMEMO stays null until set; nothing trims it or limits its length.
        /// </summary>
        private string _REQMEMO;
        public string REQMEMO
        {
            get { return _REQMEMO; }
            set { _REQMEMO = value; }
        }
        private string _BMBBH;
        public string BMBBH
        {
            get { return _BMBBH; }
            set { _BMBBH = value; }
        }
        private string _YDBS;
        public string YDBS
        {
            get { return _YDBS; }
            set { _YDBS = value; }
        }
        private string _DKBDBS;
        public string DKBDBS
        {
            get { return _DKBDBS; }
            set { _DKBDBS = value; }
        }
        private string _YYSBZ;
        public string YYSBZ
        {
            get { return _YYSBZ; }
            set { _YYSBZ = value; }
        }
        /// <summary>
        /// The list is not created by the class, so redXXMX is null until assigned and callers
        /// should check it before iterating.
        /// </summary>
        private List<FPRedXXDownLoadInfoMxBack> _redXXMX;
        public List<FPRedXXDownLoadInfoMxBack> redXXMX
        {
            get { return _redXXMX; }
            set { _redXXMX = value; }
        }  
    }
   
}
