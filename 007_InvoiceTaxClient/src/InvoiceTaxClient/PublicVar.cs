/*
 * Holds this run's process-wide settings in static fields and fills them from the launch
 * arguments. Init must run before anything reads the company fields. It decodes the second
 * argument, a Base64 string of UTF-8 JSON, and points LogPath to a folder named after the tax
 * number. The other helpers use INI-format files under AppPath for a per-company authorization
 * flag and a run-state marker. They also check whether the companion application is installed or
 * running.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using System.IO;
using Common;

namespace InvoiceTaxClient
{
    class PublicVar
    {
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory + @"FUNCTION\CylaTix\";
        public static string LogPath = AppPath + @"Log\hb\";
        /// <summary>
        /// Set once, when the type is initialized, so a run that goes past midnight keeps the first
        /// day's folder.
        /// </summary>
        public static string DataPath = AppPath + @"Data\" + DateTime.Now.ToString("yyyyMMdd") + "\\";

        public static string CompanyName = "";
        public static string TaxNumber = "";
        public static string DeviceNumber = "";
        public static string G_OutputFilename = "";
        public static string CertKey = "";
        public static string RegionCode = "1300";

        public static string ProjectCode = "20190010";
        public static string DeclarationType = "";
        public static string bookId = "";
        public static string G_Token;
        public static string saveResout = "";
        public static string data = "";
        public static string datamodel = "";
        public static string runmodel = "";
        public static DateTime StartTime;
        public static DateTime EndTime;
        
        public static string   progress = "";


        public static bool Init(string[] args)
        {
            if (args.Length < 2)
                return false;
            // The Base64 payload at index 1 is left out of the logged arguments.
            LogHelper.WriteLine("启动参数:" + string.Join(" ", args.Where((a, i) => i != 1)));
            try
            {
                
                var procArgs = Encoding.UTF8.GetString(Convert.FromBase64String(args[1]));
                JObject jO = JObject.Parse(procArgs);
                CompanyName = jO["qymc"].ToString();
                TaxNumber = jO["qysh"].ToString();
                DeviceNumber = jO["fjh"].ToString();
                CertKey = jO["zskl"].ToString();
                RegionCode = jO["dqbm"].ToString();     //地区
                DeclarationType = jO["sblx"].ToString();
                bookId = jO["bookId"] == null ? "" : jO["bookId"].ToString();
                // Required keys (qymc, qysh, fjh, zskl, dqbm, sblx and progress) throw when
                // missing, and the catch then makes Init return false. Only bookId and data are
                // optional.
                progress = jO["progress"].ToString();
                LogPath = AppPath + "Log\\" + TaxNumber + "\\";
                
                data = jO["data"] == null ? "" : jO["data"].ToString();
                if (!string.IsNullOrEmpty(data))
                {
                    // data is itself parsed as JSON. Once data is non-empty, both runmodel and
                    // datamodel must be present.
                    runmodel = JObject.Parse(data)["runmodel"].ToString();
                    datamodel = JObject.Parse(data)["datamodel"].ToString();
                }
                switch (runmodel)
                {
                    case "syfpslcx":
                        break;
                    case "XXTJCX":
                        StartTime = DateTime.Parse(jO["kssj"].ToString());
                        EndTime = DateTime.Parse(jO["jssj"].ToString());
                        break;
                    // Any other mode becomes CXFPXX, including the empty mode left when data is
                    // absent and any unknown name. CXFPXX also needs saveResout besides kssj and
                    // jssj.
                    default: 
                        runmodel = "CXFPXX";
                        StartTime = DateTime.Parse(jO["kssj"].ToString());
                        EndTime = DateTime.Parse(jO["jssj"].ToString());
                        saveResout = jO["saveResout"].ToString();
                        break;
                }
                return true;
            }
            catch
            {
                return false;
            }

        }
        public static bool CheckSq()
        {

            bool checksq = false;
            string[] randomSkey = { "20190010" };
            string filePath = "";
            filePath = PublicVar.AppPath + @"Tools\FenteRio\TaxCloudKey.dll";
            Common.IniFile inifile = new Common.IniFile(filePath);

            if (File.Exists(filePath))
            {
                foreach (string skey in randomSkey)
                {
                    // The company counts as authorized only if the file exists and every listed
                    // key reads exactly "1" under the section named by the tax number. A missing
                    // entry falls back to "0".
                    checksq = inifile.ReadString(PublicVar.TaxNumber, skey, "0") == "1";
                    if (!checksq)
                    {
                        break;
                    }
                }

            }
            return checksq;
        }

        public static void SetRunState(bool run)
        {
            string filePath = PublicVar.AppPath + @"RunSate.dll";

            Common.IniFile inifile = new Common.IniFile(filePath);
            string secname = "xx";
            // Writes "1" for running and an empty value otherwise, under section xx, key state.
            inifile.WriteString(secname, "state", run ? "1" : "");
        }
        public static bool openYSPGJ()
        {

            string downloadProcessPath = Envirment.GetInstalledIconPath();

            bool isDK = System.Diagnostics.Process.GetProcessesByName("MainExecuteS").ToList().Count > 0 ? true : false;


            // Not registered and not running: a download is started, and false tells the caller
            // the application is not available yet.
            if (string.IsNullOrEmpty(downloadProcessPath) && !isDK)
            {
                Envirment.YSPGJInstalled();
                return false;
            }
            else
            {
                if (!string.IsNullOrEmpty(downloadProcessPath))
                {
                    if (System.IO.File.Exists(downloadProcessPath))
                    {
                        if (!isDK)
                        {
                            Common.ProcHelper.RunAsync(downloadProcessPath, "", null);
                        }
                    }
                    else if (!isDK)
                    {
                        // A registered path that points to a missing file is treated as not
                        // installed.
                        Envirment.YSPGJInstalled();
                        return false;
                    }
                }
            }

            // Also reached when only a running process was found, or when the registered file
            // exists and was either already running or has just been launched.
            return true;
        }
    }
}
