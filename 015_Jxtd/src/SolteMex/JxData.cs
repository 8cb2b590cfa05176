/*
 * The reply this program hands back (Output.SaveMsg): code, message and the payload as text;
 * JxData_Inner is the period summary that the second SaveMsg puts into that text.
 */
namespace SolteMex
{
    class JxData
    {
        public string code { get; set; }
        public string message { get; set; }
        public string data { get; set; }
    }

    class JxData_Inner
    {
        public string dqssq { get; set; }
        public string ywjd { get; set; }
        public string fpzs { get; set; }
        public string hjhsje { get; set; }

        public JxData_Inner(string ssq, string ywjd, string fpzs, string hjhsje)
        {
            this.dqssq = ssq;
            this.ywjd = ywjd;
            this.fpzs = fpzs;
            this.hjhsje = hjhsje;
        }
    }
}
