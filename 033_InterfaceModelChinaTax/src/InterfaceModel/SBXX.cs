using System.Collections.Generic;

namespace InterfaceModel
{
    public class SBXX
    {
        public string nsrsbh = "";
        public string fjh = "";
        public string sblx = "";
        public string sbbh = "";
        public string cplx = "";
        public string nsrmc = "";
        public string swjgdm = "";
        public string swjgmc = "";
        public string fxdqbh = "";
        public string dqsz = "";
        public string qysj = "";
        public string bbh = "";
        public string qylx = "";
        public string sbrl = "";
        public string jsplx = "";
        public string sqjzrq = "";
        public string qtkzxx = "";
        public List<pzsqxx> pzsqxx = new List<pzsqxx>();
        public string gxsj = "";
        public string online = "";
    }
    public class pzsqxx
    {
        public string nsrsbh = "";
        public string fjh = "";
        public string fpzl_dm = "";
        public string fpzl_mc = "";
        public string ssrq = "";
        public string dzkpxe = "";
        public string scjzrq = "";
        public string lxsx = "";
        public string lxxe  = "";
        public string lxsyje = "";
        public string lxkzxx = "";
        public string sqslxx = "";
        public string scbsrq = "";
        public string csqsrq = "";
        public string sfdbsq  = "";
        public string sfdssq  = "";
        public string bszl  = "";
        public string grfpxx = "";
        public string thfpxx = "";
        public string fpkc = "";
        public string cbzt = "";
        public string qkzt = "";
    }
}
