using System.Collections.Generic;

namespace InterfaceModel
{
    public class in_base
    {
        public string func = "";
        public string license = "<LICENSE_KEY>";
    }

    public class out_base
    {
        public string code = "200";
        public string detail ="";
    }

    public class state_base
    {
        public out_base state = new out_base();
    }
    public class cardquery_data
    {
        public string sblx = "";
        public string sbkl = "";
    }

    public class cardquery 
    {
        public string qysh = "";
        public string qymc="";
        public string sbbh = "";
        public string dqbm = "";
        public string swjgdm = "";
        public string swjg = "";
        public string sblx = "";
        public string fjh = "";
    }

    public class devicequery_data
    {
        public string sblx = "";
        public string sbkl = "";
    }

    public class devicequery:cardquery
    {
        public string dqsz = "";
        public string fjh = "";
        public string qylx="";
        /// <summary>
        /// Starts as an empty list so callers can add device_fplx items without a null check, while
        /// sl inside device_fplx has no initializer and stays null until it is set.
        /// </summary>
        public List<device_fplx> fplx = new List<device_fplx>();
        public string cbzt = "";
        public string qkzt = "";
        public string ydsb = "";
    }

   

    public class device_fplx
    {
        
        public string fplxmc = "";
        public string[] sl;
        public string dzkpxe="";
        public string lxxe="";
        public string zxbsrq="";
        public string bsqsrq="";
        public string kpjzrq="";
        public string lxkpsc="";
        public string cbzt = "";
        public string qkzt="";
    }
    public class cardquerydata : in_base
    {
        public cardquery_data data = new cardquery_data();
    }
    public class outcardquery : state_base
    {
        public cardquery data = new cardquery();
    }
    public class devicequerydata : in_base
    {
        public devicequery_data data = new devicequery_data();
    }
    public class outdevicequery : state_base
    {
        public devicequery data = new devicequery();
    }
}
