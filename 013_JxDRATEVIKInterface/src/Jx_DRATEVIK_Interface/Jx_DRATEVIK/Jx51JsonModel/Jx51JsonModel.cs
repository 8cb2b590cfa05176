/*
 * Declares request models for the invoice query services. The wrapper classes pair a typeOfService
 * string with a data object, and the item classes hold the query fields. Every member is a string,
 * including the paging values startRow and contentRows, so numbers and codes are sent as JSON
 * strings. The public property names are lowercase and become the JSON keys when Json.NET
 * serializes public members, so renaming a property changes the wire format. The classes hold no
 * logic: callers fill the properties and serialize the top-level object.
 */
using Saas_H5_Interface.Comm;

namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51JsonModel

{
    /// <summary>
    /// 农产品发票查询模型
    /// </summary>
    class NDateFPItem
    {
        /// <summary>
        /// The backing fields are private, so default Json.NET serialization sees only the public
        /// properties and writes each one once under its lowercase name.
        /// </summary>
        private string _fpdm;

        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }
        private string _fphm;

        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }
        }
        private string _rqq;

        public string rqq
        {
            get { return _rqq; }
            set { _rqq = value; }
        }
        private string _rqz;

        public string rqz
        {
            get { return _rqz; }
            set { _rqz = value; }
        }
        /// <summary>
        /// startRow and contentRows are strings, so a caller sets text such as "0" and "20" rather
        /// than numbers; an unset value stays null.
        /// </summary>
        private string _startRow;

        public string startRow
        {
            get { return _startRow; }
            set { _startRow = value; }
        }
        private string _contentRows;

        public string contentRows
        {
            get { return _contentRows; }
            set { _contentRows = value; }
        }
    }
   /// <summary>
   /// 异常发票查询
   /// </summary>
    class YcFP
    {
        /// <summary>
        /// typeOfService sits next to data at the top level, giving the
        /// {"typeOfService":...,"data":{...}} envelope that the request methods elsewhere build by
        /// hand.
        /// </summary>
        private string _typeOfService;

        public string typeOfService
        {
            get { return _typeOfService; }
            set { _typeOfService = value; }
        }
        /// <summary>
        /// data is null until it is assigned, and with default Json.NET settings it is then written
        /// as "data":null rather than left out.
        /// </summary>
        private YcFPItem _data;

        public YcFPItem data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// YcFPItem has every field of NDateFPItem plus qt and tjyf. The two are separate types with no
    /// shared base, so a change to one is not carried over to the other.
    /// </summary>
    class YcFPItem
    {
        private string _fpdm;

        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }
        private string _fphm;

        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }
        }
        private string _rqq;

        public string rqq
        {
            get { return _rqq; }
            set { _rqq = value; }
        }
        private string _rqz;

        public string rqz
        {
            get { return _rqz; }
            set { _rqz = value; }
        }
        private string _qt;

        public string qt
        {
            get { return _qt; }
            set { _qt = value; }
        }
        private string _tjyf;

        public string tjyf
        {
            get { return _tjyf; }
            set { _tjyf = value; }
        }
        private string _startRow;

        public string startRow
        {
            get { return _startRow; }
            set { _startRow = value; }
        }
        private string _contentRows;

        public string contentRows
        {
            get { return _contentRows; }
            set { _contentRows = value; }
        }
    }
    /// <summary>
    /// 抵扣发票表请求
    /// </summary>
    class NDkFP
    {
        /// <summary>
        /// This is the same envelope as YcFP, with an NDkFPItem as its payload.
        /// </summary>
        private string _typeOfService;

        public string typeOfService
        {
            get { return _typeOfService; }
            set { _typeOfService = value; }
        }
        private NDkFPItem _data;

        public NDkFPItem data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// Adds xfsbh, rzzt, glzt and fplx to the shared fpdm, fphm, rqq, rqz and paging fields;
    /// nothing here checks whether any of them is set.
    /// </summary>
    class NDkFPItem
    {
        private string _fpdm;

        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }
        private string _fphm;

        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }
        }
        private string _rqq;

        public string rqq
        {
            get { return _rqq; }
            set { _rqq = value; }
        }
        private string _rqz;

        public string rqz
        {
            get { return _rqz; }
            set { _rqz = value; }
        }
        private string _xfsbh;

        public string xfsbh
        {
            get { return _xfsbh; }
            set { _xfsbh = value; }
        }
        private string _rzzt;

        public string rzzt
        {
            get { return _rzzt; }
            set { _rzzt = value; }
        }
        private string _glzt;

        public string glzt
        {
            get { return _glzt; }
            set { _glzt = value; }
        }
        private string _fplx;

        public string fplx
        {
            get { return _fplx; }
            set { _fplx = value; }
        }
        private string _startRow;

        public string startRow
        {
            get { return _startRow; }
            set { _startRow = value; }
        }
        private string _contentRows;

        public string contentRows
        {
            get { return _contentRows; }
            set { _contentRows = value; }
        }
    }
    /// <summary>
    /// 退税发票查询
    /// </summary>
    class TsFPCX
    {
        private string _typeOfService;

        public string typeOfService
        {
            get { return _typeOfService; }
            set { _typeOfService = value; }
        }
        private TsFPCXItem _data;

        public TsFPCXItem data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// This class has the widest field set. It holds every NDkFPItem field except rzzt, plus qt and
    /// tjyf from YcFPItem, and adds qrzt, gxzt and fpzt.
    /// </summary>
    class TsFPCXItem
    {
        private string _qt;

        public string qt
        {
            get { return _qt; }
            set { _qt = value; }
        }
        private string _fpdm;

        public string fpdm
        {
            get { return _fpdm; }
            set { _fpdm = value; }
        }
        private string _fphm;

        public string fphm
        {
            get { return _fphm; }
            set { _fphm = value; }
        }
        private string _rqq;

        public string rqq
        {
            get { return _rqq; }
            set { _rqq = value; }
        }
        private string _rqz;

        public string rqz
        {
            get { return _rqz; }
            set { _rqz = value; }
        }
        private string _tjyf;

        public string tjyf
        {
            get { return _tjyf; }
            set { _tjyf = value; }
        }
        private string _xfsbh;

        public string xfsbh
        {
            get { return _xfsbh; }
            set { _xfsbh = value; }
        }
        private string _qrzt;

        public string qrzt
        {
            get { return _qrzt; }
            set { _qrzt = value; }
        }
        private string _gxzt;

        public string gxzt
        {
            get { return _gxzt; }
            set { _gxzt = value; }
        }
        private string _fpzt;

        public string fpzt
        {
            get { return _fpzt; }
            set { _fpzt = value; }
        }
        private string _glzt;

        public string glzt
        {
            get { return _glzt; }
            set { _glzt = value; }
        }
        private string _fplx;

        public string fplx
        {
            get { return _fplx; }
            set { _fplx = value; }
        }
        private string _startRow;

        public string startRow
        {
            get { return _startRow; }
            set { _startRow = value; }
        }
        private string _contentRows;

        public string contentRows
        {
            get { return _contentRows; }
            set { _contentRows = value; }
        }
    }


    /// <summary>
    /// No envelope class wraps this one, and its names use underscores (fpzl_dm, fp_dm, fp_hm)
    /// unlike the fpdm and fphm spelling of the other models, so fields cannot be copied across by
    /// name.
    /// </summary>
    class XFPXXSelect
    {
        private string _fjh;

        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }
        private string _kprqq;

        public string kprqq
        {
            get { return _kprqq; }
            set { _kprqq = value; }
        }
        private string _kprqz;

        public string kprqz
        {
            get { return _kprqz; }
            set { _kprqz = value; }
        }
        private string _rqbz;

        public string rqbz
        {
            get { return _rqbz; }
            set { _rqbz = value; }
        }
        private string _fpzl_dm;

        public string fpzl_dm
        {
            get { return _fpzl_dm; }
            set { _fpzl_dm = value; }
        }
        private string _fp_dm;

        public string fp_dm
        {
            get { return _fp_dm; }
            set { _fp_dm = value; }
        }
        private string _fp_hm;

        public string fp_hm
        {
            get { return _fp_hm; }
            set { _fp_hm = value; }
        }

        private string _certpwd;
        /// <summary>
        /// stock_Info also declares certpwd, but there it is a public field that starts as an empty
        /// string; here it is a property that stays null until it is set.
        /// </summary>
        public string certpwd
        {
            get { return _certpwd; }
            set { _certpwd = value; }
        }
        private string _sksbkl;
        public string sksbkl
        {
            get { return _sksbkl; }
            set { _sksbkl = value; }
        }
    }

    /// <summary>
    /// 设备口令参数类
    /// </summary>
   class stock_Info
   {
       /// <summary>
       /// 发卡卡号
       /// </summary>
       public string fkh = "";
       /// <summary>
       /// 设备口令密码
       /// </summary>
       public string certpwd = "";
   }
}
