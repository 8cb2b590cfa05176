/*
 * Declares plain data-holder classes whose members are all strings or arrays of other holder
 * types, with no logic, validation or conversion of their own. Each class keeps a private backing
 * field behind each public property, and the accessors only read or write that field. A new
 * instance therefore has every value null until something sets it. Nesting is the only link
 * between the classes: InvoiceInventory wraps an array of InvKindStock, QueryInvResp an array of
 * QueryInvFpxx, LXFPCXJZ an array of LXFPXX, and _51TaxControl an array of _51TaxCtrl.
 * QueryInvSpmx and FpkjxxXmxxs carry largely the same line fields.
 */
using System.Web;

namespace InvIntf_H5
{
    /// <summary>
    /// Seven string properties, each a straight pass-through to its backing field. Any numeric or
    /// time content it carries stays as text, so code reading it must parse the value itself and
    /// cope with null, empty or malformed strings.
    /// </summary>
    public class InvKindStock
    {
        private string _fpzl_dm;

        public string fpzl_dm
        {
            get { return _fpzl_dm; }
            set { _fpzl_dm = value; }
        }
        private string _dqfpdm;

        public string dqfpdm
        {
            get { return _dqfpdm; }
            set { _dqfpdm = value; }
        }

        private string _dqfphm;

        public string dqfphm
        {
            get { return _dqfphm; }
            set { _dqfphm = value; }
        }

        private string _dqjsyfs;

        public string dqjsyfs
        {
            get { return _dqjsyfs; }
            set { _dqjsyfs = value; }
        }

        private string _zsyfs;

        public string zsyfs
        {
            get { return _zsyfs; }
            set { _zsyfs = value; }
        }

        private string _cxsj;

        public string cxsj
        {
            get { return _cxsj; }
            set { _cxsj = value; }
        }

        private string _cplx;

        public string cplx
        {
            get { return _cplx; }
            set { _cplx = value; }
        }
    }

    /// <summary>
    /// Declared internal, so unlike the public classes around it, it can only be used from inside
    /// this assembly.
    /// </summary>
    internal class InvoiceInventory
    {
        /// <summary>
        /// A public field rather than a property, left null until assigned, so readers must check
        /// it before indexing or iterating. An empty array and a null field are different states
        /// here.
        /// </summary>
        public InvKindStock[] noname;
    }

    /// <summary>
    /// Every parameter is held as a string with no range or format check, including any that look
    /// like dates or counts. The code that fills it decides the format, and the code that consumes
    /// it must validate it.
    /// </summary>
    public class QueryInvParam
    {
        private string _nsrsbh;

        public string nsrsbh
        {
            get { return _nsrsbh; }
            set { _nsrsbh = value; }
        }

        private string _fjh;

        public string fjh
        {
            get { return _fjh; }
            set { _fjh = value; }
        }

        /// <summary>
        /// kprqq and kprqz are independent strings. Nothing here checks that both are set or that
        /// one comes before the other.
        /// </summary>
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

        /// <summary>
        /// The same property name and type appear on InvKindStock, so a value can be copied
        /// straight across between the two without conversion.
        /// </summary>
        private string _fpzl_dm;

        public string fpzl_dm
        {
            get { return _fpzl_dm; }
            set { _fpzl_dm = value; }
        }

        private string _cxys;

        public string cxys
        {
            get { return _cxys; }
            set { _cxys = value; }
        }

        private string _ts;

        public string ts
        {
            get { return _ts; }
            set { _ts = value; }
        }
    }

    /// <summary>
    /// Has the same string fields as FpkjxxXmxxs from fphxz through byzd5, plus a leading sphxh,
    /// but lacks hsdj and hsje. A member-by-member copy between the two classes therefore leaves
    /// the unmatched members at null.
    /// </summary>
    public class QueryInvSpmx
    {
        private string _sphxh;

        public string sphxh
        {
            get { return _sphxh; }
            set { _sphxh = value; }
        }

        private string _fphxz;

        public string fphxz
        {
            get { return _fphxz; }
            set { _fphxz = value; }
        }

        private string _xmmc;

        public string xmmc
        {
            get { return _xmmc; }
            set { _xmmc = value; }
        }

        private string _xmdw;

        public string xmdw
        {
            get { return _xmdw; }
            set { _xmdw = value; }
        }

        private string _ggxh;

        public string ggxh
        {
            get { return _ggxh; }
            set { _ggxh = value; }
        }

        /// <summary>
        /// Quantity-like and price-like members such as this one are plain strings. No rounding,
        /// precision or sign rules apply, so any arithmetic must parse them first and decide how to
        /// treat null or empty text.
        /// </summary>
        private string _xmsl;

        public string xmsl
        {
            get { return _xmsl; }
            set { _xmsl = value; }
        }

        private string _hsbz;

        public string hsbz
        {
            get { return _hsbz; }
            set { _hsbz = value; }
        }

        private string _xmdj;

        public string xmdj
        {
            get { return _xmdj; }
            set { _xmdj = value; }
        }
        private string _spbm;

        public string spbm
        {
            get { return _spbm; }
            set { _spbm = value; }
        }

        private string _zxbm;

        public string zxbm
        {
            get { return _zxbm; }
            set { _zxbm = value; }
        }

        private string _yhzcbs;

        public string yhzcbs
        {
            get { return _yhzcbs; }
            set { _yhzcbs = value; }
        }

        private string _lslbs;

        public string lslbs
        {
            get { return _lslbs; }
            set { _lslbs = value; }
        }

        private string _zzstsgl;

        public string zzstsgl
        {
            get { return _zzstsgl; }
            set { _zzstsgl = value; }
        }

        private string _xmje;

        public string xmje
        {
            get { return _xmje; }
            set { _xmje = value; }
        }

        private string _sl;

        public string sl
        {
            get { return _sl; }
            set { _sl = value; }
        }

        private string _se;

        public string se
        {
            get { return _se; }
            set { _se = value; }
        }

        private string _kce;

        public string kce
        {
            get { return _kce; }
            set { _kce = value; }
        }

        /// <summary>
        /// byzd1 to byzd5 are five numbered slots with the same pass-through shape. The class gives
        /// them no meaning or default beyond null.
        /// </summary>
        private string _byzd1;

        public string byzd1
        {
            get { return _byzd1; }
            set { _byzd1 = value; }
        }

        private string _byzd2;

        public string byzd2
        {
            get { return _byzd2; }
            set { _byzd2 = value; }
        }

        private string _byzd3;

        public string byzd3
        {
            get { return _byzd3; }
            set { _byzd3 = value; }
        }

        private string _byzd4;

        public string byzd4
        {
            get { return _byzd4; }
            set { _byzd4 = value; }
        }

        private string _byzd5;

        public string byzd5
        {
            get { return _byzd5; }
            set { _byzd5 = value; }
        }
    }

    /// <summary>
    /// fpzs is a string and fpxx an array, and nothing ties them together. The count text is never
    /// compared with fpxx.Length, and either can be null while the other is set.
    /// </summary>
    public class QueryInvResp
    {
        private string _fpzs;

        public string fpzs
        {
            get { return _fpzs; }
            set { _fpzs = value; }
        }

        /// <summary>
        /// The getter hands back the stored array reference itself. A caller that replaces elements
        /// in it changes this object's contents without going through the setter.
        /// </summary>
        private QueryInvFpxx[] _fpxx;

        public QueryInvFpxx[] fpxx
        {
            get { return _fpxx; }
            set { _fpxx = value; }
        }
    }

    /// <summary>
    /// Uses upper-case member names, unlike the lower-case properties of the other classes. Each of
    /// its nine string properties only stores and returns its backing field.
    /// </summary>
    public class LXFPXX
    {
        private string _FPDM;

        public string FPDM
        {
            get { return _FPDM; }
            set { _FPDM = value; }
        }

        private string _FPHM;

        public string FPHM
        {
            get { return _FPHM; }
            set { _FPHM = value; }
        }

        private string _FPZL_DM;

        public string FPZL_DM
        {
            get { return _FPZL_DM; }
            set { _FPZL_DM = value; }
        }

        private string _GFMC;

        public string GFMC
        {
            get { return _GFMC; }
            set { _GFMC = value; }
        }

        private string _GFSH;

        public string GFSH
        {
            get { return _GFSH; }
            set { _GFSH = value; }
        }

        private string _HJSE;

        public string HJSE
        {
            get { return _HJSE; }
            set { _HJSE = value; }
        }

        private string _KPHJJE;

        public string KPHJJE
        {
            get { return _KPHJJE; }
            set { _KPHJJE = value; }
        }

        private string _KPLX;

        public string KPLX
        {
            get { return _KPLX; }
            set { _KPLX = value; }
        }

        private string _KPRQ;

        public string KPRQ
        {
            get { return _KPRQ; }
            set { _KPRQ = value; }
        }

    }

    /// <summary>
    /// Groups two strings with an array of LXFPXX. As in the other wrappers, the array starts null,
    /// and its length is never checked against anything.
    /// </summary>
    public class LXFPCXJZ
    {
        private string _NSRSBH;

        public string NSRSBH
        {
            get { return _NSRSBH; }
            set { _NSRSBH = value; }
        }

        private string _LXBZ;

        public string LXBZ
        {
            get { return _LXBZ; }
            set { _LXBZ = value; }
        }

        /// <summary>
        /// In a type position C# looks only for types, so LXFPXX[] here still means the class. This
        /// holds even though the property below has the same name.
        /// </summary>
        private LXFPXX[] _LXFPXX;

        /// <summary>
        /// The property shares its name with its element type. Inside this class, code that must
        /// name the type in an expression can still get a property where it wanted the class, so
        /// fully qualifying the type avoids confusion.
        /// </summary>
        public LXFPXX[] LXFPXX
        {
            get { return _LXFPXX; }
            set { _LXFPXX = value; }
        }

    }

    /// <summary>
    /// Line-level holder that repeats the QueryInvSpmx shape without sphxh and adds two more
    /// strings at the end. All of its properties are unchecked pass-throughs.
    /// </summary>
    public class FpkjxxXmxxs
    {
        private string _fphxz;

        public string fphxz
        {
            get { return _fphxz; }
            set { _fphxz = value; }
        }

        private string _xmmc;

        public string xmmc
        {
            get { return _xmmc; }
            set { _xmmc = value; }
        }

        private string _xmdw;

        public string xmdw
        {
            get { return _xmdw; }
            set { _xmdw = value; }
        }

        private string _ggxh;

        public string ggxh
        {
            get { return _ggxh; }
            set { _ggxh = value; }
        }

        private string _xmsl;

        public string xmsl
        {
            get { return _xmsl; }
            set { _xmsl = value; }
        }

        private string _hsbz;

        public string hsbz
        {
            get { return _hsbz; }
            set { _hsbz = value; }
        }

        private string _xmdj;

        public string xmdj
        {
            get { return _xmdj; }
            set { _xmdj = value; }
        }

        private string _spbm;

        public string spbm
        {
            get { return _spbm; }
            set { _spbm = value; }
        }

        private string _zxbm;

        public string zxbm
        {
            get { return _zxbm; }
            set { _zxbm = value; }
        }

        private string _yhzcbs;

        public string yhzcbs
        {
            get { return _yhzcbs; }
            set { _yhzcbs = value; }
        }

        private string _lslbs;

        public string lslbs
        {
            get { return _lslbs; }
            set { _lslbs = value; }
        }

        private string _zzstsgl;

        public string zzstsgl
        {
            get { return _zzstsgl; }
            set { _zzstsgl = value; }
        }

        private string _xmje;

        public string xmje
        {
            get { return _xmje; }
            set { _xmje = value; }
        }

        private string _sl;

        public string sl
        {
            get { return _sl; }
            set { _sl = value; }
        }

        private string _se;

        public string se
        {
            get { return _se; }
            set { _se = value; }
        }

        private string _kce;

        public string kce
        {
            get { return _kce; }
            set { _kce = value; }
        }

        private string _byzd1;

        public string byzd1
        {
            get { return _byzd1; }
            set { _byzd1 = value; }
        }

        private string _byzd2;

        public string byzd2
        {
            get { return _byzd2; }
            set { _byzd2 = value; }
        }

        private string _byzd3;

        public string byzd3
        {
            get { return _byzd3; }
            set { _byzd3 = value; }
        }

        private string _byzd4;

        public string byzd4
        {
            get { return _byzd4; }
            set { _byzd4 = value; }
        }

        private string _byzd5;

        public string byzd5
        {
            get { return _byzd5; }
            set { _byzd5 = value; }
        }
        /// <summary>
        /// hsdj and hsje sit beside xmdj and xmje but are stored separately. Nothing here keeps one
        /// pair consistent with the other, so any relation between them has to be enforced by the
        /// code that sets them.
        /// </summary>
        private string _hsdj;

        public string hsdj
        {
            get { return _hsdj; }
            set { _hsdj = value; }
        }

        private string _hsje;

        public string hsje
        {
            get { return _hsje; }
            set { _hsje = value; }
        }
    }

    /// <summary>
    /// Like InvoiceInventory, exposes its array as a public field named skxx rather than a
    /// property. The field is null until assigned, so callers must check it before use.
    /// </summary>
    public class _51TaxControl
    {
        public _51TaxCtrl[] skxx;
    }

}
