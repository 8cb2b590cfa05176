/*
 * The tax bureau's web replies as the ChinaTax client reads them: an envelope (etaxbase) with
 * message and success, the invoice list (fplbxx: value.result rows of type result, value.total as
 * text). Field names are the JSON keys.
 */
using System.Collections.Generic;

namespace InterfaceModel
{
    public class etaxbase
    {
        public string message = "";
        public bool success = false;
        public string msgCode = "";
        public string msgParams = "";
        public string jylsh = "";
    }

    public class fplbxx : etaxbase
    {
        public value value = new value();
    }

    public class value
    {
        public List<result> result = new List<result>();
        /// <summary>
        /// total is text, not a number, so any count comparison must parse it first.
        /// </summary>
        public string total = "";
    }

    /// <summary>
    /// One invoice head as the bureau lists it; also the head (fpzt) of an invoice detail reply.
    /// </summary>
    public class result
    {
        public string bz = "";
        public string cjhj = "";
        public string cllx = "";
        public string clsbh = "";
        public string cphm = "";
        public string cpxh = "";
        public string djzh = "";
        public string dw = "";
        public string escdh = "";
        public string escdz = "";
        public string escmc = "";
        public string escsbh = "";
        public string escyhzh = "";
        public string fpdm = "";
        public string fphm = "";
        public string fpzlmc = "";
        public string fpzt = "";
        public string gfdh = "";
        public string gfdm = "";
        public string gfdz = "";
        public string gfdzdh = "";
        public string gfmc = "";
        public string gfsbh = "";
        public string gfyhzh = "";
        public string je = "";
        public string jshj = "";
        public string jym = "";
        public string jypmdh = "";
        public string jypmdz = "";
        public string jypmmc = "";
        public string jypmsbh = "";
        public string jypmyhzh = "";
        public string kpr = "";
        public string kprq = "";
        public string sbbh = "";
        public string se = "";
        public string sfzhm = "";
        public string skm = "";
        public string slv = "";
        public string swjgdm = "";
        public string swjgmc = "";
        public string xfdh = "";
        public string xfdm = "";
        public string xfdz = "";
        public string xfdzdh = "";
        public string xfmc = "";
        public string xfsbh = "";
        public string xfyhzh = "";
        public string zrdclglsmc = "";
    }
}
