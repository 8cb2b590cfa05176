/*
 * Invoice data response: CommonResult plus one DataGram holding fpzs and an array of QueryInvFpxx
 * records.
 */
namespace InvIntf_H5
{
    public class LanvirexInvoiceDataQueryResult:CommonResult
    {
        private DataGram _dataGram;

        public DataGram dataGram
        {
            get { return _dataGram; }
            set { _dataGram = value; }
        }

        public class DataGram
        {
            /// <summary>
            /// fpzs is a string kept apart from fpxx; nothing keeps it equal to the array's length.
            /// </summary>
            private string _fpzs;

            public string fpzs
            {
                get { return _fpzs; }
                set { _fpzs = value; }
            }
            public QueryInvFpxx[] fpxx;
        }
    }
}
