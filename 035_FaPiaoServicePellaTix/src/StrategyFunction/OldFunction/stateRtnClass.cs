/*
 * Defines JSON-shaped request and reply models for device calls, plus a process-wide password
 * cache. Replies that derive from state_base carry an out_base whose code starts as the string
 * "200" and whose detail starts empty, until a handler changes them. devicePwd keeps one entry per
 * sbbh key in a static dictionary, and its add and get methods read and write the two passwords on
 * that shared entry independently.
 */
using InterfaceModel;
using System.Collections.Generic;
using System.Linq;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction
{
    public class finddevice : state_base
    {
        public List<string> sblxs = new List<string>();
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
