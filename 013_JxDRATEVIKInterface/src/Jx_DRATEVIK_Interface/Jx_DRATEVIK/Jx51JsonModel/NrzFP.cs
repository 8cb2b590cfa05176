/*
 * Plain data classes for invoice queries, each property being a get/set pair over a private string
 * field with no logic. Requests wrap a typeOfService string and a data item holding filters and
 * paging: NrzFP with NrzFPItem, YrzFP with YrzFPItem, and NDateFP with NDateFPItem. Replies nest
 * three levels: an envelope with nsrsbh, typeOfService, isFinal and token, then a holder with
 * record counts, then a List of per-invoice items. This pattern covers the NrzFPBack, YrzFPBack
 * and NdkfpcxBack families. Every value, counts and amounts included, is a string, and nothing is
 * validated or defaulted, so unset properties stay null.
 */
using System.Collections.Generic;

namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51JsonModel
{
    /// <summary>
    /// Outer request object. typeOfService takes a code string like the "01" and "14" the login
    /// requests send, and data holds the filter. The class has no access modifier, so it is
    /// internal to this assembly, as are all classes here.
    /// </summary>
    class NrzFP
    {
        private string _typeOfService;
        public string typeOfService
        {
            get { return _typeOfService; }
            set { _typeOfService = value; }
        }

        private NrzFPItem _data;
        /// <summary>
        /// No default is set, so data is null until a caller creates and assigns the NrzFPItem.
        /// </summary>
        public NrzFPItem data
        {
            get { return _data; }
            set { _data = value; }
        }
    }

    /// <summary>
    /// Filter and paging fields for the NrzFP request. Status codes such as rzzt "4" or fpzt "1"
    /// from the comments are stored as text, not numbers.
    /// </summary>
    class NrzFPItem
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        private string _fpdm;
        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        private string _fphm;
        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }
        }

        /// <summary>
        /// 开具起期
        /// </summary>
        private string _rqq;
        /// <summary>
        /// rqq and rqz bound a date range as free text. The class checks neither their format nor
        /// that rqq comes before rqz.
        /// </summary>
        public string rqq
        {
            get { return _rqq; }
            set { _rqq = value; }
        }

        /// <summary>
        /// 开具哦止期
        /// </summary>
        private string _rqz;
        public string rqz
        {
            get { return _rqz; }
            set { _rqz = value; }
        }

        /// <summary>
        /// 销方识别号
        /// </summary>
        private string _xfsbh;
        public string xfsbh
        {
            get { return _xfsbh; }
            set { _xfsbh = value; }
        }

        /// <summary>
        /// 认证状态--未认证1 已认证2 推送失败3 全部4 已入账8 
        /// </summary>
        private string _rzzt;
        /// <summary>
        /// Only the string is held. Nothing here limits it to the codes listed above, so any value
        /// a caller sets is kept as is.
        /// </summary>
        public string rzzt
        {
            get { return _rzzt; }
            set { _rzzt = value; }
        }

        /// <summary>
        /// 勾选状态（否0是1）
        /// </summary>
        private string _glzt;
        /// <summary>
        /// This request-side glzt is described as a yes/no selection flag, whereas the reply items
        /// keep separate gxzt and glzt fields.
        /// </summary>
        public string glzt
        {
            get { return _glzt; }
            set { _glzt = value; }
        }

        /// <summary>
        /// 发票状态 正常1 红字2 异常3 作废4
        /// </summary>
        private string _fpzt;
        public string fpzt
        {
            get { return _fpzt; }
            set { _fpzt = value; }
        }

        /// <summary>
        /// 发票类型=01
        /// </summary>
        private string _fplx;
        public string fplx
        {
            get { return _fplx; }
            set { _fplx = value; }
        }

        /// <summary>
        /// 起始位置
        /// </summary>
        private string _startRow;
        /// <summary>
        /// Paging values are strings, so a caller converts its integers before assigning, for
        /// example 50 becomes "50". Nothing here checks that they are numeric or non-negative.
        /// </summary>
        public string startRow
        {
            get { return _startRow; }
            set { _startRow = value; }
        }

        /// <summary>
        /// 记录总数
        /// </summary>
        private string _contentRows;
        public string contentRows
        {
            get { return _contentRows; }
            set { _contentRows = value; }
        }
    }

    /// <summary>
    /// ！！！！返回查询认证单份发票
    /// </summary>
    class NrzFPBack
    {
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// All envelope fields are strings. isFinal in particular is text, so a caller testing it
        /// must compare against the exact string stored.
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        private string _typeOfService;
        public string typeOfService
        {
            get { return _typeOfService; }
            set { _typeOfService = value; }
        }

        /// <summary>
        /// 是否已实时
        /// </summary>
        private string _isFinal;
        public string isFinal
        {
            get { return _isFinal; }
            set { _isFinal = value; }
        }

        /// <summary>
        /// Token
        /// </summary>
        private string _token;
        /// <summary>
        /// This token is a separate string from the one GetAccessToken writes to the INI file;
        /// nothing in this class links the two.
        /// </summary>
        public string token
        {
            get { return _token; }
            set { _token = value; }
        }

        private NrzFPBackList _sendParameter;
        /// <summary>
        /// The invoice page sits under sendParameter, so callers reach each item through
        /// sendParameter.invoice. Both levels stay null unless set.
        /// </summary>
        public NrzFPBackList sendParameter
        {
            get { return _sendParameter; }
            set { _sendParameter = value; }
        }
    }

    /// <summary>
    /// Holds the counts and the page of items. totalRecords and returnRecords are strings, and
    /// nothing ties returnRecords to invoice.Count, so a loop should rely on the list itself.
    /// </summary>
    class NrzFPBackList
    {
        /// <summary>
        /// 总记录数
        /// </summary>
        private string _totalRecords;
        public string totalRecords
        {
            get { return _totalRecords; }
            set { _totalRecords = value; }
        }

        /// <summary>
        /// 返回记录数
        /// </summary>
        private string _returnRecords;
        public string returnRecords
        {
            get { return _returnRecords; }
            set { _returnRecords = value; }
        }
        /// <summary>
        /// The backing field has no access modifier, so it is private like the others.
        /// </summary>
        List<NrzFPBackItem> _invoice;
        public List<NrzFPBackItem> invoice
        {
            get { return _invoice; }
            set { _invoice = value; }
        }
    }

    /// <summary>
    /// One invoice in the reply. It has the same sixteen properties as NdkfpcxBackItem, and
    /// YrzFPBackItem has those plus rzlx. There is no shared base class, so a change to one shape
    /// must be repeated in each copy.
    /// </summary>
    class NrzFPBackItem
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        private string _fpdm;
        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        private string _fphm;
        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }

        }

        /// <summary>
        /// 发票类型
        /// </summary>
        private string _fplx;
        public string fplx
        {
            get { return _fplx; }
            set { _fplx = value; }
        }

        /// <summary>
        /// 开票日期
        /// </summary>
        private string _kprq;
        public string kprq
        {
            get { return _kprq; }
            set { _kprq = value; }
        }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        private string _nsrsbh;
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        /// <summary>
        /// 销方名称
        /// </summary>
        private string _xfnsrmc;
        public string xfnsrmc
        {
            get { return _xfnsrmc; }
            set { _xfnsrmc = value; }
        }

        /// <summary>
        /// 销方识别号
        /// </summary>
        private string _xfsbh;
        public string xfsbh
        {
            get { return _xfsbh; }
            set { _xfsbh = value; }
        }
        /// <summary>
        /// 金额
        /// </summary>
        private string _fpje;
        /// <summary>
        /// fpje, fpse and yxse are amounts held as strings, so any sum or comparison needs parsing
        /// by the caller. No decimal format is enforced here.
        /// </summary>
        public string fpje
        {
            get { return _fpje; }
            set { _fpje = value; }
        }

        /// <summary>
        /// 税额合计
        /// </summary>
        private string _fpse;
        public string fpse
        {
            get { return _fpse; }
            set { _fpse = value; }
        }
        /// <summary>
        /// 有效税额
        /// </summary>
        private string _yxse;
        public string yxse
        {
            get { return _yxse; }
            set { _yxse = value; }
        }
        /// <summary>
        /// 发票状态
        /// </summary>
        private string _fpzt;
        public string fpzt
        {
            get { return _fpzt; }
            set { _fpzt = value; }
        }
        /// <summary>
        /// 勾选状态
        /// </summary>
        private string _gxzt;
        /// <summary>
        /// gxzt and glzt are distinct fields on the item, and gxsj next to them holds a date as
        /// text.
        /// </summary>
        public string gxzt
        {
            get { return _gxzt; }
            set { _gxzt = value; }

        }

        /// <summary>
        /// 勾选日期
        /// </summary>
        private string _gxsj;
        public string gxsj
        {
            get { return _gxsj; }
            set { _gxsj = value; }
        }

        /// <summary>
        /// 认证状态
        /// </summary>
        private string _rzzt;
        public string rzzt
        {
            get { return _rzzt; }
            set { _rzzt = value; }

        }

        /// <summary>
        /// 信息来源
        /// </summary>
        private string _xxly;
        public string xxly
        {
            get { return _xxly; }
            set { _xxly = value; }
        }

        /// <summary>
        /// 工作状态
        /// </summary>
        private string _glzt;
        public string glzt
        {
            get { return _glzt; }
            set { _glzt = value; }
        }
    }


    /// <summary>
    /// 抵扣发票查询
    /// </summary>
    class YrzFP
    {
        /// <summary>
        /// Request for the deduction query. It has the same envelope shape as NrzFP, but data is a
        /// YrzFPItem.
        /// </summary>
        private string _typeOfService;
        public string typeOfService
        {
            get { return _typeOfService; }
            set { _typeOfService = value; }
        }

        private YrzFPItem _data;
        /// <summary>
        /// data has no default and stays null until assigned, so a caller must create the YrzFPItem
        /// before filling in filters.
        /// </summary>
        public YrzFPItem data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }
    }

    /// <summary>
    /// Filter for the YrzFP request. Compared with NrzFPItem, it keeps fpdm, fphm, rqq, rqz, xfsbh,
    /// startRow and contentRows. It drops rzzt, glzt, fpzt and fplx, and adds fply, tjyf and qt.
    /// </summary>
    class YrzFPItem
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        private string _fpdm;
        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        private string _fphm;
        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }
        }

        /// <summary>
        /// 开具起期
        /// </summary>
        private string _rqq;
        public string rqq
        {
            get { return _rqq; }
            set { _rqq = value; }
        }

        /// <summary>
        /// 开具哦止期
        /// </summary>
        private string _rqz;
        public string rqz
        {
            get { return _rqz; }
            set { _rqz = value; }
        }

        /// <summary>
        /// 销方识别号
        /// </summary>
        private string _xfsbh;
        public string xfsbh
        {
            get { return _xfsbh; }
            set { _xfsbh = value; }
        }

        /// <summary>
        /// 发票来源
        /// </summary>
        private string _fply;
        public string fply
        {
            get { return _fply; }
            set { _fply = value; }
        }

        private string _tjyf;
        /// <summary>
        /// tjyf and qt are plain strings with no further handling in this class.
        /// </summary>
        public string tjyf
        {
            get { return _tjyf; }
            set { _tjyf = value; }
        }

        private string _qt;
        public string qt
        {
            get { return _qt; }
            set { _qt = value; }
        }


        /// <summary>
        /// 起始位置
        /// </summary>
        private string _startRow;
        /// <summary>
        /// Paging is again held as strings, with no range or numeric check, as in NrzFPItem.
        /// </summary>
        public string startRow
        {
            get { return _startRow; }
            set { _startRow = value; }
        }

        /// <summary>
        /// 记录总数
        /// </summary>
        private string _contentRows;
        public string contentRows
        {
            get { return _contentRows; }
            set { _contentRows = value; }
        }
    }

    /// <summary>
    /// ！！！！返回抵扣发票查询
    /// </summary>
    class YrzFPBack
    {
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// Same envelope fields as NrzFPBack; only the type of sendParameter differs.
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        private string _typeOfService;
        public string typeOfService
        {
            get { return _typeOfService; }
            set { _typeOfService = value; }
        }

        /// <summary>
        /// 是否已实时
        /// </summary>
        private string _isFinal;
        public string isFinal
        {
            get { return _isFinal; }
            set { _isFinal = value; }
        }

        /// <summary>
        /// Token
        /// </summary>
        private string _token;
        public string token
        {
            get { return _token; }
            set { _token = value; }
        }

        private YrzFPBackList _sendParameter;
        /// <summary>
        /// Points to YrzFPBackList, whose invoice list holds YrzFPBackItem entries.
        /// </summary>
        public YrzFPBackList sendParameter
        {
            get { return _sendParameter; }
            set { _sendParameter = value; }
        }
    }

    /// <summary>
    /// Count holder for the deduction reply. As with NrzFPBackList, no code here keeps
    /// returnRecords in step with the length of invoice.
    /// </summary>
    class YrzFPBackList
    {

        /// <summary>
        /// 总记录数
        /// </summary>
        private string _totalRecords;
        public string totalRecords
        {
            get { return _totalRecords; }
            set { _totalRecords = value; }
        }

        /// <summary>
        /// 返回记录数
        /// </summary>
        private string _returnRecords;
        public string returnRecords
        {
            get { return _returnRecords; }
            set { _returnRecords = value; }
        }


        List<YrzFPBackItem> _invoice;
        /// <summary>
        /// invoice is null until set, so iterating it without a null check throws a
        /// NullReferenceException.
        /// </summary>
        public List<YrzFPBackItem> invoice
        {
            get { return _invoice; }
            set { _invoice = value; }
        }
    }

    /// <summary>
    /// Reply item for the deduction query. It is the only item class here with rzlx, which it
    /// carries alongside rzzt.
    /// </summary>
    class YrzFPBackItem
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        private string _fpdm;
        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        private string _fphm;
        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }

        }

        /// <summary>
        /// 发票类型
        /// </summary>
        private string _fplx;
        public string fplx
        {
            get { return _fplx; }
            set { _fplx = value; }
        }

        /// <summary>
        /// 开票日期
        /// </summary>
        private string _kprq;
        public string kprq
        {
            get { return _kprq; }
            set { _kprq = value; }
        }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        private string _nsrsbh;
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }

        /// <summary>
        /// 销方名称
        /// </summary>
        private string _xfnsrmc;
        public string xfnsrmc
        {
            get { return _xfnsrmc; }
            set { _xfnsrmc = value; }
        }
        /// <summary>
        /// 销方识别号
        /// </summary>
        private string _xfsbh;
        public string xfsbh
        {
            get { return _xfsbh; }
            set { _xfsbh = value; }
        }
        /// <summary>
        /// 金额
        /// </summary>
        private string _fpje;
        public string fpje
        {
            get { return _fpje; }
            set { _fpje = value; }
        }

        /// <summary>
        /// 税额合计
        /// </summary>
        private string _fpse;
        public string fpse
        {
            get { return _fpse; }
            set { _fpse = value; }
        }
        /// <summary>
        /// 有效税额
        /// </summary>
        private string _yxse;
        public string yxse
        {
            get { return _yxse; }
            set { _yxse = value; }
        }

        /// <summary>
        /// 发票状态
        /// </summary>
        private string _fpzt;
        public string fpzt
        {
            get { return _fpzt; }
            set { _fpzt = value; }
        }
        /// <summary>
        /// 勾选状态
        /// </summary>
        private string _gxzt;
        public string gxzt
        {
            get { return _gxzt; }
            set { _gxzt = value; }
        }

        /// <summary>
        /// 勾选日期
        /// </summary>
        private string _gxsj;
        public string gxsj
        {
            get { return _gxsj; }
            set { _gxsj = value; }

        }

        /// <summary>
        /// 认证状态
        /// </summary>
        private string _rzzt;
        public string rzzt
        {
            get { return _rzzt; }
            set { _rzzt = value; }
        }

        /// <summary>
        /// 认证类型
        /// </summary>
        private string _rzlx;
        /// <summary>
        /// rzlx sits beside rzzt, so a deduction item carries a status and a type as two separate
        /// strings.
        /// </summary>
        public string rzlx
        {
            get { return _rzlx; }
            set { _rzlx = value; }
        }

        /// <summary>
        /// 信息来源
        /// </summary>
        private string _xxly;
        public string xxly
        {
            get { return _xxly; }
            set { _xxly = value; }
        }

        /// <summary>
        /// 工作状态
        /// </summary>
        private string _glzt;
        public string glzt
        {
            get { return _glzt; }
            set { _glzt = value; }
        }
    }

    /// <summary>
    /// 认证结果查询
    /// </summary>
    class NdkfpcxBack
    {
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        private string _nsrsbh;
        /// <summary>
        /// Envelope for the result query. Its shape matches NrzFPBack and YrzFPBack, with
        /// sendParameter of type NdkfpcxBackList.
        /// </summary>
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        private string _typeOfService;
        public string typeOfService
        {
            get { return _typeOfService; }
            set { _typeOfService = value; }
        }

        /// <summary>
        /// 是否已实时
        /// </summary>
        private string _isFinal;
        public string isFinal
        {
            get { return _isFinal; }
            set { _isFinal = value; }
        }

        /// <summary>
        /// Token
        /// </summary>
        private string _token;
        public string token
        {
            get { return _token; }
            set { _token = value; }
        }

        private NdkfpcxBackList _sendParameter;
        /// <summary>
        /// Like the other envelopes, sendParameter is null until assigned.
        /// </summary>
        public NdkfpcxBackList sendParameter
        {
            get { return _sendParameter; }
            set { _sendParameter = value; }
        }
    }

    /// <summary>
    /// Count holder for the result query, following the same string-count pattern as the other list
    /// classes.
    /// </summary>
    class NdkfpcxBackList
    {
        /// <summary>
        /// 总记录数
        /// </summary>
        private string _totalRecords;
        public string totalRecords
        {
            get { return _totalRecords; }
            set { _totalRecords = value; }
        }

        /// <summary>
        /// 返回记录数
        /// </summary>
        private string _returnRecords;
        public string returnRecords
        {
            get { return _returnRecords; }
            set { _returnRecords = value; }
        }
        List<NdkfpcxBackItem> _invoice;
        /// <summary>
        /// No initializer, so the list is null until assigned; callers must check before adding or
        /// iterating.
        /// </summary>
        public List<NdkfpcxBackItem> invoice
        {
            get { return _invoice; }
            set { _invoice = value; }
        }
    }

    /// <summary>
    /// Its properties match NrzFPBackItem one for one. The two are unrelated types, so a value of
    /// one cannot be assigned to the other without copying each field.
    /// </summary>
    class NdkfpcxBackItem
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        private string _fpdm;
        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        private string _fphm;
        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }

        }

        /// <summary>
        /// 发票类型
        /// </summary>
        private string _fplx;
        public string fplx
        {
            get { return _fplx; }
            set { _fplx = value; }
        }

        /// <summary>
        /// 开票日期
        /// </summary>
        private string _kprq;
        public string kprq
        {
            get { return _kprq; }
            set { _kprq = value; }
        }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        private string _nsrsbh;
        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }
        /// <summary>
        /// 销方名称
        /// </summary>
        private string _xfnsrmc;
        public string xfnsrmc
        {
            get { return _xfnsrmc; }
            set { _xfnsrmc = value; }
        }

        /// <summary>
        /// 销方识别号
        /// </summary>
        private string _xfsbh;
        public string xfsbh
        {
            get { return _xfsbh; }
            set { _xfsbh = value; }
        }
        /// <summary>
        /// 金额
        /// </summary>
        private string _fpje;
        /// <summary>
        /// Amounts are again strings, and parsing and rounding are left to the caller.
        /// </summary>
        public string fpje
        {
            get { return _fpje; }
            set { _fpje = value; }
        }

        /// <summary>
        /// 税额合计
        /// </summary>
        private string _fpse;
        public string fpse
        {
            get { return _fpse; }
            set { _fpse = value; }
        }
        /// <summary>
        /// 有效税额
        /// </summary>
        private string _yxse;
        public string yxse
        {
            get { return _yxse; }
            set { _yxse = value; }
        }
        /// <summary>
        /// 发票状态
        /// </summary>
        private string _fpzt;
        public string fpzt
        {
            get { return _fpzt; }
            set { _fpzt = value; }
        }
        /// <summary>
        /// 勾选状态
        /// </summary>
        private string _gxzt;
        public string gxzt
        {
            get { return _gxzt; }
            set { _gxzt = value; }

        }

        /// <summary>
        /// 勾选日期
        /// </summary>
        private string _gxsj;
        public string gxsj
        {
            get { return _gxsj; }
            set { _gxsj = value; }
        }

        /// <summary>
        /// 认证状态
        /// </summary>
        private string _rzzt;
        /// <summary>
        /// rzzt is stored as text with no mapping to the code list given on NrzFPItem.
        /// </summary>
        public string rzzt
        {
            get { return _rzzt; }
            set { _rzzt = value; }

        }

        /// <summary>
        /// 信息来源
        /// </summary>
        private string _xxly;
        public string xxly
        {
            get { return _xxly; }
            set { _xxly = value; }
        }

        /// <summary>
        /// 工作状态
        /// </summary>
        private string _glzt;
        public string glzt
        {
            get { return _glzt; }
            set { _glzt = value; }
        }
    }


    /// <summary>
    /// 按开票日期认证结果查询
    /// </summary>
    class NDateFP
    {
        /// <summary>
        /// Request for the query by invoicing date, following the same typeOfService and data
        /// pattern as NrzFP and YrzFP.
        /// </summary>
        private string _typeOfService;
        public string typeOfService
        {
            get { return _typeOfService; }
            set { _typeOfService = value; }
        }

        private NDateFPItem _data;
        /// <summary>
        /// data is of type NDateFPItem and, like the other request items, stays null until a caller
        /// assigns it.
        /// </summary>
        public NDateFPItem data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
