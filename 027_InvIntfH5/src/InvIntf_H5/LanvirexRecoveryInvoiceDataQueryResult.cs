/*
 * Recovery invoice response that hides the inherited dataGram with its own, whose fpxx entries are
 * Fpxx records extending QueryInvFpxx with appid.
 */
namespace InvIntf_H5
{
    public class LanvirexRecoveryInvoiceDataQueryResult:LanvirexInvoiceDataQueryResult
    {
        /// <summary>
        /// This field is separate from the base class's private one; code that holds this object as
        /// LanvirexInvoiceDataQueryResult reads the base property and sees null unless it was set
        /// through that type.
        /// </summary>
        private DataGram _dataGram;

        public new DataGram dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }

        public new class DataGram
        {
            private string _fpzs;

            public string fpzs
            {
                get { return _fpzs; }
                set { _fpzs = value; }
            }
            public Fpxx[] fpxx;
        }

        public class Fpxx:QueryInvFpxx
        {
            private string _appid;

            public string appid
            {
                get { return _appid; }
                set { _appid = value; }
            }
        }
    }
}
