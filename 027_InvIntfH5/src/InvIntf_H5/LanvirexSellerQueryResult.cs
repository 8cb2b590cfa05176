/*
 * Seller query response: CommonResult plus a list of DataGram records, each holding six strings
 * (fjh, xhf_dzdh, xhf_yhzh, kpy, sky, fhr) stored as given.
 */
using System.Collections.Generic;

namespace InvIntf_H5
{
    public class LanvirexSellerQueryResult:CommonResult
    {
        /// <summary>
        /// Not initialized, so an absent payload leaves dataGram null rather than empty.
        /// </summary>
        private List<DataGram> _dataGram;

        public List<DataGram> dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }

        public class DataGram
        {
            private string _fjh;

            public string fjh
            {
                get { return _fjh; }
                set { _fjh = value; }
            }
            /// <summary>
            /// The underscored property names differ from their camel-case fields; the property
            /// name is what a name-based serializer reads and writes.
            /// </summary>
            private string _xhfDzdh;

            public string xhf_dzdh
            {
                get { return _xhfDzdh; }
                set { _xhfDzdh = value; }
            }
            private string _xhfYhzh;

            public string xhf_yhzh
            {
                get { return _xhfYhzh; }
                set { _xhfYhzh = value; }
            }
            /// <summary>
            /// kpy, sky and fhr share their names with properties on QueryInvFpxx, but nothing
            /// copies values between the two types.
            /// </summary>
            private string _kpy;

            public string kpy
            {
                get { return _kpy; }
                set { _kpy = value; }
            }
            private string _sky;

            public string sky
            {
                get { return _sky; }
                set { _sky = value; }
            }
            private string _fhr;

            public string fhr
            {
                get { return _fhr; }
                set { _fhr = value; }
            }
        }
    }
}
