/*
 * Holds four string values (dqssq, ywjd, fpzs, hjhsje) behind plain get/set properties, all set
 * together by the only constructor.
 */
namespace SeldaVik
{
    class JxData_Inner
    {
        private string _dqssq;
        public string dqssq
        {
            get {return this._dqssq; }
            set { this._dqssq = value; }
        }
        private string _ywjd;
        public string ywjd
        {
            get { return this._ywjd; }
            set { this._ywjd = value; }
        }
        private string _fpzs;
        public string fpzs
        {
            get { return this._fpzs; }
            set { this._fpzs = value; }
        }
        private string _hjhsje;
        public string hjhsje
        {
            get { return this._hjhsje; }
            set { this._hjhsje = value; }
        }

        /// <summary>
        /// The first argument is stored in dqssq; each other argument goes to the property of the
        /// same name.
        /// </summary>
        public JxData_Inner(string ssq, string ywjd, string fpzs, string hjhsje)
        {
            this.dqssq = ssq;
            this.ywjd = ywjd;
            this.fpzs = fpzs;
            this.hjhsje = hjhsje;
        }
    }
}
