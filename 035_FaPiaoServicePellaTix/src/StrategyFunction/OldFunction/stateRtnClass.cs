/*
 * Defines JSON-shaped request and reply models for device calls, plus a process-wide password
 * cache. Replies that derive from state_base carry an out_base whose code starts as the string
 * "200" and whose detail starts empty, until a handler changes them. devicePwd keeps one entry per
 * sbbh key in a static dictionary, and its add and get methods read and write the two passwords on
 * that shared entry independently.
 */
using System.Collections.Generic;
using System.Linq;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction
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

    public class finddevice : state_base
    {
        public List<string> sblxs = new List<string>();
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

    public class cardcheck_data
    {
        public string sblx = "";
        public string zskl = "";
        public string qysh = "";
        public string fjh = "";
        public string sbbh = "";
    }

    public class cardmodify_data:cardcheck_data 
    {
        public string zsklnew = "";
    }

    public class sbkl_data
    {
        public string sblx = "";
        public string sbklold = "";
        public string qysh = "";
        public string fjh = "";
        public string sbbh = "";
    }

    public class sbklmodify_data : sbkl_data 
    {
        public string sbklnew = "";
    }

    public class devicePwd
    {
        /// <summary>
        /// Shared by every caller in the process. Each key maps to one devicePwd that holds both
        /// passwords, so a key set only through addZSKL still has an empty SBKL.
        /// </summary>
        public static Dictionary<string, devicePwd> Pwds = new Dictionary<string, devicePwd>();
 
        
        public string ZSKL="";
        public string SBKL = "";

        static public void addZSKL(string sbbh,string pwd)
        {
            // Finds the entry by scanning the pairs with ordinal string equality, which matches
            // the dictionary's default key comparison. For an existing entry only ZSKL is replaced
            // and SBKL is left untouched.
            var target = Pwds.Where(t => t.Key == sbbh).ToList();
            if (target.Count > 0)
                target[0].Value.ZSKL = pwd;
            else
            {
                devicePwd t = new devicePwd();
                t.ZSKL = pwd; 
                // A null sbbh never matches the scan and reaches Add, which throws
                // ArgumentNullException.
                Pwds.Add(sbbh, t);
            }        
        }

        static public void addSBKL(string sbbh, string pwd)
        {
            var target = Pwds.Where(t => t.Key == sbbh).ToList();
            if (target.Count > 0)
                target[0].Value.SBKL = pwd;
            else
            {
                devicePwd t = new devicePwd();
                t.SBKL = pwd; 
                Pwds.Add(sbbh, t);
            }
        }


        static public string getZSKL(string sbbh)
        {
            var target = Pwds.Where(t => t.Key == sbbh).ToList();
            if (target.Count > 0)
            {
                return target[0].Value.ZSKL;
            }
            // A missing key and a stored empty password both come back as an empty string, so a
            // caller cannot tell them apart.
            return "";
                 
        }

        static public string getSBKL(string sbbh)
        {
            var target = Pwds.Where(t => t.Key == sbbh).ToList();
            if (target.Count > 0)
            {
                return target[0].Value.SBKL;
            }
            return "";
        }
    }
}
