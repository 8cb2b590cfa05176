/*
 * Invoice data request: everything from H5StockDetailsQueryPostModel plus four strings, kprqq,
 * kprqz, cxys and ts, each stored as given with no checks.
 */
using Newtonsoft.Json;   

namespace InvIntf_H5
{
    public class LanvirexInvoiceDataQueryPostModel:H5StockDetailsQueryPostModel
    {
        /// <summary>
        /// kprqq and kprqz are independent strings; nothing here enforces any ordering or format
        /// between them.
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
}
