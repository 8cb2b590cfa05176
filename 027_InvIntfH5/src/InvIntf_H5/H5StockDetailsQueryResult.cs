/*
 * Holds the response of a stock details query: the inherited CommonResult members plus a list of
 * DataGram records, each a flat set of string values with no logic of its own. Nothing here
 * validates or converts values, so every field is returned exactly as its setter received it.
 */
using System.Collections.Generic;

namespace InvIntf_H5
{
    public class H5StockDetailsQueryResult : CommonResult
    {
        /// <summary>
        /// Left unset, so dataGram is null rather than an empty list until something assigns it;
        /// check for null before iterating.
        /// </summary>
        private List<DataGram> _dataGram;

        public List<DataGram> dataGram
        {
            get
            {
                return _dataGram;
            }
            set
            {
                _dataGram = value;
            }
        }

        /// <summary>
        /// Nested, so its full name is H5StockDetailsQueryResult.DataGram; the other result classes
        /// declare their own unrelated DataGram types with the same short name.
        /// </summary>
        public class DataGram
        {
            private string _fpzlDm;

            public string fpzl_dm{
                get {return _fpzlDm;}
                set {_fpzlDm = value;}
            }
            private string _fpjsxh;

            public string fpjsxh{
                get {return _fpjsxh;}
                set {_fpjsxh = value;}
            }
            private string _fpdm;

            public string fpdm{
                get {return _fpdm;}
                set {_fpdm = value;}
            }
            private string _qshm;

            public string qshm{
                get {return _qshm;}
                set {_qshm = value;}
            }
            private string _fpfs;

            public string fpfs{
                get {return _fpfs;}
                set {_fpfs = value;}
            }
            private string _syfs;

            public string syfs{
                get {return _syfs;}
                set {_syfs = value;}
            }
            private string _gmrq;

            /// <summary>
            /// Held as a plain string, so any format it carries is neither parsed nor checked here.
            /// </summary>
            public string gmrq{
                get {return _gmrq;}
                set {_gmrq = value;}
            }
            private string _gxsj;

            public string gxsj{
                get {return _gxsj;}
                set {_gxsj = value;}
            }
            private string _dqjbz;

            public string dqjbz{
                get {return _dqjbz;}
                set {_dqjbz = value;}
            }
        }
    }
}
