/*
 * The tax UKey's invoice query reply (FPCX): the invoices read from the key, each with its fee lines
 * (fyxm) and list lines (qdxm). Field names are the JSON keys.
 */
using System.Collections.Generic;

namespace InterfaceModel.swukey
{
    public class FPCX
    {
        public List<FPCXfp> fpxx = new List<FPCXfp>();
    }

    public class FPCXfp
    {
        public string fpdm = "";
        public string fphm = "";
        public string fplx = "";
        public string kprq = "";
        public string scbz = "";
        public string bmbbbh = "";
        public string tspz = "";
        public string hsslbs = "";
        public string xhdwsbh = "";
        public string xhdwmc = "";
        public string xhdwdzdh = "";
        public string xhdwyhzh = "";
        public string ghdwsbh = "";
        public string ghdwmc = "";
        public string ghdwdzdh = "";
        public string ghdwyhzh = "";
        public string hjje = "";
        public string hjse = "";
        public string jshj = "";
        public string ykfsje = "";
        public string zyspmc = "";
        public string spsm = "";
        public string bz = "";
        public string kpr = "";
        public string skr = "";
        public string fhr = "";
        public string yfpdm = "";
        public string yfphm = "";
        public string zfr = "";
        public string zfrq = "";
        public string qdbz = "";
        public string tzdbh = "";
        public string sksbbh = "";
        public string skm = "";
        public string tqm = "";
        public string ptlx = "";
        public string ptxh = "";
        public string qmz = "";
        public string ssyf = "";
        public List<FPCXmx> fyxm = new List<FPCXmx>();
        public List<FPCXmx> qdxm = new List<FPCXmx>();
    }

    public class FPCXmx
    {
        public string fphxz = "";
        public string spmc = "";
        public string spsm = "";
        public string ggxh = "";
        public string dw = "";
        public string spsl = "";
        public string dj = "";
        public string je = "";
        public string sl = "";
        public string se = "";
        public string hsbz = "";
        public string spbm = "";
        public string zxbm = "";
        public string yhzcbs = "";
        public string slbs = "";
        public string zzstsgl = "";
    }
}
