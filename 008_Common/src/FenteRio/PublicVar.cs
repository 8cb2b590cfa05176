/*
 * Holds process-wide static state: paths under the app base directory, service settings, company
 * data and product item codes. ReadHeTaxCloudCfg replaces the defaults from TaxCloudCfg.ini, and
 * company data comes from ReadTJ_QYXX or ReadArgs. ReadQYCpAuth and SaveQYCpAuth keep one flag per
 * item code in an INI-format file named TaxCloudKey.dll, under a section named by QYSH, so QYSH
 * and CPXMBM must be set before either is called.
 */
using System;
using System.Text;
using System.Windows.Forms;
using HeTaxCloudToken;
using Common;
using Newtonsoft.Json.Linq;
using System.Web;
using Newtonsoft.Json;

namespace FenteRio
{
    class PublicVar
    {
        /// <summary>
        /// Derived paths append "Log\\" and similar names directly to AppPath, so they rely on
        /// BaseDirectory ending in a separator.
        /// </summary>
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        public static string LogPath = AppPath + "Log\\";
        public static string ResPath = AppPath + "Res\\main2\\";
        public static string CPPath = "";
        public static string CAPath = AppPath + "ca\\taxcloud\\";
        public static string CATrustFile = "";
        public static string CAPublicFile = ""; 
		public static string CAPrivateFile = "";
        public static string CAPrivatePwd = "";
        public static string TaxCloudPtsbm = "YOUR_PTSBM";
        public static string TaxCloudPtszcm = "YOUR_PTSZCM";
        public static string Url = "http://api.taxcenter.example/CloudTaxCenter/v1.0";

        public const string JX = "20200503";
        public const string XX = "20190010";
        public const string SB = "20200504";
        /// <summary>
        /// These arrays are the item-code lists chosen per product name by Program and by
        /// SaveQYCpAuth.
        /// </summary>
        public static string[] CPXMBM_JX = new string[] { JX,SB };
        public static string[] CPXMBM_XX = new string[] { JX,XX, SB };
        public static string[] CPXMBM_SB = new string[] { XX, SB };
        /// <summary>
        /// CPXMBM is null until ReadArgs, Program's switch or SaveQYCpAuth assigns it.
        /// </summary>
        public static string[] CPXMBM;

        public static void ReadHeTaxCloudCfg()
        {
            string filename = AppPath + "TaxCloudCfg.ini";
            IniFile ini = new IniFile(filename);
            // The three CA file settings are read as names and turned into paths by prefixing
            // CAPath.
            CATrustFile = CAPath + ini.ReadString("taxcloud", "TF", CATrustFile);
            CAPublicFile = CAPath + ini.ReadString("taxcloud", "Pb", CAPublicFile);
            CAPrivateFile = CAPath + ini.ReadString("taxcloud", "Pr", CAPrivateFile);
            CAPrivatePwd = ini.ReadString("taxcloud", "PP", CAPrivatePwd);
            TaxCloudPtsbm = ini.ReadString("taxcloud", "ptsbm", TaxCloudPtsbm);
            TaxCloudPtszcm = ini.ReadString("taxcloud", "ptszcm", TaxCloudPtszcm);
            Url = ini.ReadString("taxcloud", "url", Url);
        }

        public static void GetTeltaVanAPICfg(ref string prikey, ref string apiUser, ref string version)
        {
            string filename = AppPath + "\\system.ini";
            IniFile ini = new IniFile(filename);
            prikey = ini.ReadString("LANVIREX", "pk", prikey);
            apiUser = ini.ReadString("LANVIREX", "usr", apiUser);
            version = ini.ReadString("LANVIREX", "ver", version);
        }

        /// <summary>
        /// Program compares args[2] with these strings exactly, so the case must match.
        /// </summary>
        public static string READQYFROM_TJFILE = "TJ_QYXX.INI";
        public static string READQYFROM_ARGS = "ARGS";

        public static string QYMC = "";
        public static string QYSH = "";
        public static string FJH = "";
        public static string DQBM = "";
        public static string SWJGDM = "";
        public static string CPMC = "";
        public static string LXR = "";
        public static string LXDH = "";
        public static string cOrderNo = "";
        public static string AccessToken = "";
        /// <summary>
        /// 读取参数
        /// </summary>
        /// <param name="filename">TJ_QYXX.ini文件的完整路径</param>
        public static void ReadTJ_QYXX(string filename)
        {
            IniFile ini = new IniFile(filename);
            QYMC = ini.ReadString("QYXX", "qymc", "");
            QYSH = ini.ReadString("QYXX", "qysh", "");
            FJH = ini.ReadString("QYXX", "fjh", "");
            string qym = ini.ReadString("QYXX", "qym", "");
            // DQBM comes from dropping the first 8 characters of qym, base64-decoding the rest as
            // UTF-8, then dropping 8 more characters. A shorter or non-base64 value throws.
            DQBM = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(qym.Substring(8))).Substring(8);

        }

        public static bool ReadArgs()
        {
            string[] argsx = System.Environment.GetCommandLineArgs();
            if (argsx.Length < 4)
                return false;

            // argsx[3] must be base64 of UTF-8 JSON with the keys qymc, qysh, fjh, dqbm and xmbm;
            // a missing key gives null and ToString throws. xmbm is split on commas with empty
            // parts dropped, e.g. "a,,b" becomes ["a","b"].
            string args = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(argsx[3]));
            JObject j = JObject.Parse(args);
            QYMC = j["qymc"].ToString();
            QYSH = j["qysh"].ToString();
            FJH = j["fjh"].ToString();
            DQBM = j["dqbm"].ToString();
            CPXMBM = j["xmbm"].ToString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            return true;
        }


        public static bool ReadQYCpAuth()
        {
            string filename = AppPath + "TaxCloudKey.dll";
            IniFile ini = new IniFile(filename);
            // The result is true only if every code in CPXMBM reads "1" under the QYSH section; an
            // empty array gives true.
            bool succ = true;
            foreach (string s in CPXMBM)
            {
                if (ini.ReadString(QYSH, s, "") != "1")
                {
                    succ = false;
                    break;
                }
            }
            return succ;
        }
        public static void SaveQYCpAuth(bool succ)
        {
            string filename = AppPath + "TaxCloudKey.dll";
            IniFile ini = new IniFile(filename);
            // CPXMBM is reset from CPMC before writing. Unlike Program's switch, QITA maps to
            // CPXMBM_SB here, and other names keep the current list.
            switch (CPMC)
            {
                case "YBDK":
                CPXMBM = CPXMBM_JX;
                break;
                case "FPGJ":
                CPXMBM = CPXMBM_XX;
                break;
                case "SB":
                case "QITA":
                CPXMBM = CPXMBM_SB;
                break;

            }
            foreach (string s in CPXMBM)
            {
                // Each code is written "1" or "0", which ReadQYCpAuth reads back.
                ini.WriteString(QYSH, s, succ ? "1" : "0");
            }
        }
    }
}
