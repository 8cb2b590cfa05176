/*
 * Holds the process-wide state shared by the routes: paths, the values parsed from the start
 * arguments, and the two status flags. Init must run first, since it fills the fields that the
 * routes read and builds the per-company log path and output file name.
 */
using System;
using Common;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
namespace SeldaVik
{
    class PublicVar
    {
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory + @"FUNCTION\CylaTix\";
        public static String LogPath = AppPath + @"Log\hb\";
        /// <summary>
        /// Evaluated once at type initialization, so the dated folder is for the day the class is
        /// first used, not the day of each call.
        /// </summary>
        public static String DataPath = AppPath + @"Data\" + DateTime.Now.ToString("yyyyMMdd") + @"\"; 
        public static String G_Token;
        public static string G_Qymc = "";
        public static string G_Qysh = "";
        public static string G_Fjh = "";
        public static string G_OutputFilename = "";
        public static string G_Sblx;
        public static string ZSKL = "";
        public static string G_DQBM = "1300";

        public static bool G_Doing = false;
        /// <summary>
        /// Stays "0" until the JSPC or skpc route overwrites it; the UKey route leaves both flags
        /// untouched.
        /// </summary>
        public static string G_Cbzt = "0";
        public static string G_Qkzt = "0";
        public static bool G_Succ = false;
        public static string G_Message = "";
        
        
        public static bool Init(string[] args)
        {
            // Needs at least two arguments: args[0] is only logged, and args[1] carries the
            // settings.
            if (args.Length < 2)
            {
                return false;
            }

            if (!System.IO.Directory.Exists(DataPath)) System.IO.Directory.CreateDirectory(DataPath);

            LogHelper.WriteLine("启动参数:" + args[0]);
            try
            {
                // args[1] is Base64 of UTF-8 JSON. Bad Base64, bad JSON, or any missing key (the
                // indexer returns null, so ToString throws) lands in the catch and returns false.
                string str = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(args[1]));


                var obj = Newtonsoft.Json.Linq.JObject.Parse(str);
                // The log copy drops zskl so that value is not written to the log.
                JObject logObj = (JObject)obj.DeepClone();
                logObj.Remove("zskl");
                LogHelper.WriteLine("启动参数:" + logObj.ToString(Newtonsoft.Json.Formatting.None));
                G_Qymc = obj["qymc"].ToString();
                G_Qysh = obj["qysh"].ToString();
                G_Fjh = obj["fjh"].ToString();
                ZSKL = obj["zskl"].ToString();
                G_DQBM = obj["dqbm"].ToString();
                G_Sblx = obj["sblx"].ToString();

                LogPath = AppPath + @"Log\" + G_Qysh + @"\";
                G_OutputFilename = DataPath + @"SeldaVik_" + G_Qysh + @"." + G_Sblx + ".log";

                // Deleting an earlier output file for this company and device type makes each run
                // start with a new file.
                if (File.Exists(G_OutputFilename)) File.Delete(G_OutputFilename);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public static void SetRunState(bool run)
        {
            // Through Common.IniFile, writes "1" to key state in section cbqk while the UKey route
            // runs, and an empty value afterwards.
            IniFile iniFile = new Common.IniFile(AppPath + @"RunSate.dll");
            iniFile.WriteString("cbqk", "state", run ? "1" : "");
        }
    }
}
