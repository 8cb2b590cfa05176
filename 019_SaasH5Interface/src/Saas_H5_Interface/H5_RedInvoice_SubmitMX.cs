/*
 * Holds two plain string-only carriers: one line item of a red-letter invoice submission, and one
 * set of filter and paging criteria for downloading red-letter notices. Every value is a string
 * kept in a private backing field behind a get/set property. There is no validation, default or
 * conversion, so whatever text a caller assigns comes back unchanged and unset members stay null.
 * Neither class carries serialization attributes, so the property names as written are the only
 * mapping to any external format. The line item is public, since InvIntf_H5 passes it on; the
 * download criteria stay internal to this assembly.
 */
namespace Saas_H5_Interface
{
    namespace H5_Saas.SaaSJsonModel
    {
        /// <summary>
        /// There is no constructor and no check, so a new instance has every member null and the
        /// caller must fill each required value before handing the object on.
        /// </summary>
        public class H5_RedInvoice_SubmitMX
        {
            /// <summary>
            /// All members are typed as string, including ones that carry numbers, so a value such
            /// as "1.50" is kept character for character and never rounded or reformatted; nothing
            /// in the class checks one member against another.
            /// </summary>
            private string _xmmc;
            private string _jldw;
            private string _ggxh;
            private string _xmsl;
            private string _xmdj;
            private string _spbm;
            private string _qyzxbm;
            private string _sfyhzc;
            private string _yhzcnr;
            private string _xmje;
            private string _lslbs;
            private string _kce;
            private string _sl;
            private string _se;

            public string xmmc
            {
                set { _xmmc = value; }
                get { return _xmmc; }
            }
            public string jldw
            {
                set { _jldw = value; }
                get { return _jldw; }
            }
            public string ggxh
            {
                set { _ggxh = value; }
                get { return _ggxh; }
            }
            public string xmsl
            {
                set { _xmsl = value; }
                get { return _xmsl; }
            }
            public string xmdj
            {
                set { _xmdj = value; }
                get { return _xmdj; }
            }
            public string spbm
            {
                set { _spbm = value; }
                get { return _spbm; }
            }
            public string qyzxbm
            {
                set { _qyzxbm = value; }
                get { return _qyzxbm; }
            }
            public string sfyhzc
            {
                set { _sfyhzc = value; }
                get { return _sfyhzc; }
            }
            public string yhzcnr
            {
                set { _yhzcnr = value; }
                get { return _yhzcnr; }
            }
            public string xmje
            {
                set { _xmje = value; }
                get { return _xmje; }
            }
            public string lslbs
            {
                set { _lslbs = value; }
                get { return _lslbs; }
            }
            public string kce
            {
                set { _kce = value; }
                get { return _kce; }
            }
            public string sl
            {
                set { _sl = value; }
                get { return _sl; }
            }
            public string se
            {
                set { _se = value; }
                get { return _se; }
            }
        }

        /// <summary>
        /// Like the line-item class, a fresh instance has every criterion null, and each property
        /// is independent, so leaving one unset just leaves it null for whatever reads the object.
        /// </summary>
        class H5_RedInvoice_Download
        {
            private string _nsrsbh;
            private string _fjh;
            private string _fpzl;
            private string _jspbh;
            private string _yqzt;
            /// <summary>
            /// tkrq_q and tkrq_z are stored separately, and nothing checks their format or which of
            /// them comes first.
            /// </summary>
            private string _tkrq_q;
            private string _tkrq_z;
            private string _gfsh;
            private string _xfsh;
            private string _xxbbh;
            private string _xxbfw;
            /// <summary>
            /// pageno and pagesize are strings, so a caller must supply them as text, for example
            /// "1" and "20"; no numeric or range check here rejects zero, negative or non-numeric
            /// values.
            /// </summary>
            private string _pageno;
            private string _pagesize;
            public string nsrsbh
            {
                set { _nsrsbh = value; }
                get { return _nsrsbh; }
            }
            public string fjh
            {
                set { _fjh = value; }
                get { return _fjh; }
            }
            public string fpzl
            {
                set { _fpzl = value; }
                get { return _fpzl; }
            }
            public string jspbh
            {
                set { _jspbh = value; }
                get { return _jspbh; }
            }
            public string yqzt
            {
                set { _yqzt = value; }
                get { return _yqzt; }
            }
            public string tkrq_q
            {
                set { _tkrq_q = value; }
                get { return _tkrq_q; }
            }
            public string tkrq_z
            {
                set { _tkrq_z = value; }
                get { return _tkrq_z; }
            }
            public string gfsh
            {
                set { _gfsh = value; }
                get { return _gfsh; }
            }
            public string xfsh
            {
                set { _xfsh = value; }
                get { return _xfsh; }
            }
            public string xxbbh
            {
                set { _xxbbh = value; }
                get { return _xxbbh; }
            }
            public string xxbfw
            {
                set { _xxbfw = value; }
                get { return _xxbfw; }
            }
            public string pageno
            {
                set { _pageno = value; }
                get { return _pageno; }
            }
            public string pagesize
            {
                set { _pagesize = value; }
                get { return _pagesize; }
            }

        }
    }
}
