/*
 * Keeps process-wide lookup data and string helpers: invoice type letters and their numeric codes,
 * a list of rate strings, two settable shared lists, and the splitting of a combined
 * address-and-phone field. None of these members use locking, and the two property-backed fields
 * are null until something assigns them.
 */
using InterfaceModel.nono;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace NuoNuo_Http_Interface
{
    static class PublicVar
    {
        /// <summary>
        /// Starts empty and is shared by every caller in the process.
        /// </summary>
        public static Dictionary<string, string> KPID = new Dictionary<string, string>();
       
      
        //查询发票库存状态使用
        public static List<string> FPZLListNuo = new List<string>() { "s", "c", "r", "p", "b" };
        /// <summary>
        /// The rates are stored as text, so a lookup only matches the exact form, for example "0.1"
        /// and not "0.10".
        /// </summary>
        public static List<string> sl = new List<string>() { "0", "0.01", "0.03", "0.04", "0.05", "0.06", "0.09", "0.1", "0.11", "0.13", "0.16", "0.17" };

       
        /// <summary>
        /// Passes straight through to the static PZXX field, which stays null until it is set.
        /// </summary>
        public static List<pzxxlist> PZXX_Data
        {
            get { return PZXX; }
            set { PZXX = value; }
        }
        static List<pzxxlist> PZXX;

        public static Dictionary<string, List<string>> FPZLListDic
        {
            get { return FPZLList; }
            set { FPZLList = value; }
        }

        //查询发票库存种类
        static Dictionary<string, List<string>> FPZLList;

        /// <summary>
        /// Extension method that maps the letters in FPZLListNuo to numeric type codes, so "r"
        /// gives "41". Any other input, including upper case or null, falls through the switch and
        /// gives "".
        /// </summary>
        public static string ChangeFPZLDM(this string fpzl)
        {
            string fpzl_dm = "";
            switch (fpzl)
            {
                case "s":
                    fpzl_dm = "0";
                    break;

                case "c":
                    fpzl_dm = "2";
                    break;

                case "r":
                    fpzl_dm = "41";
                    break;

                case "p":
                    fpzl_dm = "51";
                    break;

                case "b":
                    fpzl_dm = "52";
                    break;
            }


            return fpzl_dm;
        }


        /// <summary>
        /// Exact inverse of ChangeFPZLDM, so "41" gives "r"; any code not listed gives "".
        /// </summary>
        public static string ChangeFPZLLetter(string fpzl)
        {
            string fpzl_dm = "";
            switch (fpzl)
            {
                case "0":
                    fpzl_dm = "s";
                    break;

                case "2":
                    fpzl_dm = "c";
                    break;

                case "41":
                    fpzl_dm = "r";
                    break;

                case "51":
                    fpzl_dm = "p";
                    break;

                case "52":
                    fpzl_dm = "b";
                    break;
            }


            return fpzl_dm;
        }

        /// <summary> 
        /// 地址电话的分割
        /// </summary>
        /// <param name="dzdh">完整的地址和电话</param>
        /// <param name="dz">仅地址</param>
        /// <param name="dh">仅电话</param>
        public static bool ParseDzDh(string dzdh, out string dz, out string dh)
        {
            // dzdh must not be null, because Trim is called on it.
            dzdh = dzdh.Trim();
            // RightToLeft makes the regex pick the phone-like match nearest the end of the text:
            // an 11-digit run, a 400 or 800 number, or an optional 3–4 digit prefix plus 7–8
            // digits with an optional extension.
            dh = Regex.Match(dzdh, @"(([0-9]{11})|((400|800)([0-9\\-]{7,10})|(([0-9]{4}|[0-9]{3})(-| )?)?([0-9]{7,8})((-| |转)*([0-9]{1,4}))?))", RegexOptions.RightToLeft).Value;

            // The match is used only if it ends the text; "Some Road 13800000000" gives dz "Some
            // Road" and dh the 11 digits.
            if (!string.IsNullOrEmpty(dh) && dzdh.EndsWith(dh))
            {
                dz = dzdh.Substring(0, dzdh.Length - dh.Length).Trim();
            }
            else
            {
                // Otherwise the text after the last space becomes the phone. If there is no space,
                // or the only one is at index 0, both outputs are empty and the method returns
                // false.
                var i = dzdh.LastIndexOf(' ');
                if (i > 0)
                {
                    dz = dzdh.Substring(0, i).Trim();
                    dh = dzdh.Substring(i, dzdh.Length - i).Trim();
                }
                else
                {
                    dz = "";
                    dh = "";
                    return false;
                }
            }
            return true;
        }

    }
}
