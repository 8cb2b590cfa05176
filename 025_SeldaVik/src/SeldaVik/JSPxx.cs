/*
 * Shape of the JSON reply that Json.NET fills in CBQKZT. Every field starts as an empty string or
 * an empty list, so keys absent from the reply keep those defaults.
 */
using System.Collections.Generic;

namespace SeldaVik
{
    public class JSPxx
    {
        public string sksbbh = "";
        public string fjh = "";
        public string bbhrq = "";
        public string nsrmc = "";
        public string nsrsbh = "";
        public string fxdqm = "";
        public string swjgdm = "";
        public string swjgmc = "";
        public string lxkpsc = "";
        public List<fplx> fplx = new List<fplx>();
        public string sbrl = "";
        public string dqsz = "";
        public string returncode = "";
        public string returnmsg = "";
    }
    /// <summary>
    /// One entry per item in the reply's fplx array; CBQKZT reads only ssrq and sccbrq.
    /// </summary>
    public class fplx
    {
        public string fplxmc = "";
        public string dzkpxe = "";
        public string lxxe = "";
        public string sccbrq = "";
        public string cbqsrq = "";
        public string ssrq = "";
    }
}
