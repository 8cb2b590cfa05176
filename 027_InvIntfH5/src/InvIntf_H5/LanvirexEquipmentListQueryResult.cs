/*
 * Holds the response of an equipment list query: CommonResult's members plus one DataGram object
 * with two arrays, skxx of _51TaxCtrl entries and jspxx of Jspxx records. Unlike the list-based
 * results, dataGram here is a single object.
 */
namespace InvIntf_H5
{
    public class LanvirexEquipmentListQueryResult:CommonResult
    {
        /// <summary>
        /// Null until assigned; a response with no payload leaves dataGram and both of its arrays
        /// null, so guard each level before use.
        /// </summary>
        private DataGram _dataGram;

        public DataGram dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }

        public class DataGram
        {
            /// <summary>
            /// These are public fields rather than properties; Json.NET's default contract includes
            /// public fields, so they map by name just like the properties elsewhere.
            /// </summary>
            public _51TaxCtrl[] skxx;
            public Jspxx[] jspxx;
        }

        /// <summary>
        /// A flat record of strings; each property wraps its own private field with no checks, so
        /// nulls and any text pass through unchanged.
        /// </summary>
        public class Jspxx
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
            /// The property is fpzl_dm while its field is _fpzlDm; name-based serializers go by the
            /// property, so renaming it changes the external key.
            /// </summary>
            private string _fpzlDm;

            public string fpzl_dm
            {
                get { return _fpzlDm; }
                set { _fpzlDm = value; }
            }
            private string _ssrq;

            public string ssrq
            {
                get { return _ssrq; }
                set { _ssrq = value; }
            }
            private string _scbsrq;

            public string scbsrq
            {
                get { return _scbsrq; }
                set { _scbsrq = value; }
            }
            private string _csqsrq;

            public string csqsrq
            {
                get { return _csqsrq; }
                set { _csqsrq = value; }
            }
            private string _sfdbsq;

            public string sfdbsq
            {
                get { return _sfdbsq; }
                set { _sfdbsq = value; }
            }
            private string _sfdssq;

            public string sfdssq
            {
                get { return _sfdssq; }
                set { _sfdssq = value; }
            }
            private string _bszl;

            public string bszl
            {
                get { return _bszl; }
                set { _bszl = value; }
            }
            private string _grfpxx;

            public string grfpxx
            {
                get { return _grfpxx; }
                set { _grfpxx = value; }
            }
            private string _thfpxx;

            public string thfpxx
            {
                get { return _thfpxx; }
                set { _thfpxx = value; }
            }
            private string _gxsj;

            public string gxsj
            {
                get { return _gxsj; }
                set { _gxsj = value; }
            }
        }
    }
}
