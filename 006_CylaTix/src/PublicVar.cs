/*
 * Holds the run's shared settings and parses the launch arguments into them, then prepares the
 * working folders under the application's FUNCTION\CylaTix directory. Init must run first: it
 * decodes args[1] as Base64 JSON, fills the fields and the three ref outputs, and then starts
 * ObbezoTask with the operation id. Init relies on creatINI to create the state file and on
 * deleteLogFile to remove log, list and hb files under Log that were not created today. openYSPGJ
 * starts an external program found through Envirment unless a MainExecuteS process is already
 * running.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using System.ServiceProcess;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Common;
namespace CylaTix
{
  class PublicVar
    {
        /// <summary>
        /// Only AppPath swaps backslashes for the platform separator; the other path fields keep
        /// backslashes as written.
        /// </summary>
        public string AppPath = (AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\CylaTix\\").Replace('\\', Path.DirectorySeparatorChar);
        public string LogPath = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\CylaTix\\Log\\"; 
        /// <summary>
        /// Folder named after the date when the object is built, e.g. Data\20240215\.
        /// </summary>
        public string DataPath = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\CylaTix\\Data\\"+ DateTime.Now.ToString("yyyyMMdd") + "\\";
        public string DataPathFileRlt = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\CylaTix\\Data\\";

        public string G_Qymc = "";
        public string G_Qysh = "";
        public string G_Fjh = "";
        public string G_EquipNo = "";
        public string G_FjhEquipNo = "";
        public bool G_EquipConnect=false;
        public string G_Dqbm = "1300";
        public string G_Sblx = "";
        public string OptID = "";
        public string progress = "";
        public string kssj = "";
        public string jssj = "" ;
        public string bookId = "";
        public string saveResout = "null";
        public string resoutid = "";
        public string tbsj = "";
        public string txtmsg_cbqk = "";
        public string txtmsg_jx = "";
        public string txtmsg_xx = "";
        public string QycxParams = "";
        /// <summary>
        /// Separator text "###" kept for callers that join or split values.
        /// </summary>
        public string StringSpliter = "###";
        public string Etax_Id = "";
        public string Etax_UserId = "";
        public string Etax_Pwd = "";
        public string Equip_Id = "";
        public string Equip_Pwd = "";
        public string QyLoginInfo = "";
        public string data = "";
        public string datamodel = "";
        public string runmodel = "";    
        public string DZSWJ_TGC = "";
        public string findDevice = "";
        public string Qysh = "";
        public string Fjh = "";
        public string Sbbh = "";
        public ObbezoTask ObbezoTask = new ObbezoTask();
        /// <summary>
        /// Returns false when fewer than two arguments are given or when any decoding or parsing
        /// step throws; the catch turns a missing OptID or params key, bad Base64 or bad JSON into
        /// false.
        /// </summary>
        public bool Init(string[] args,ref string qysh,ref string fjh,ref string sbbh)
        {
            // Set before the argument check, so it holds a dated path even when Init returns
            // false.
            saveResout = AppPath + "saveResout\\" + DateTime.Now.ToString("yyyyMMdd")+"\\";
            if (args.Length < 2 )
            {
               return false;
            }

            if (!File.Exists(AppPath + "RunSate.dll"))
            {
                // Creates AppPath before writing the state file, since WriteAllText needs the
                // folder to exist.
                Directory.CreateDirectory(AppPath);
                creatINI(AppPath + "RunSate.dll");
            }
            // Log must exist before deleteLogFile runs, because Directory.GetFiles throws on a
            // missing folder.
            if (!Directory.Exists(AppPath + "Log"))
            {
                Directory.CreateDirectory(AppPath+"Log");
            }
            deleteLogFile(AppPath, "*.log");
            deleteLogFile(AppPath, "*.list");
            deleteLogFile(AppPath, "*.hb");
            try
            {
               string  argsJson = Encoding.UTF8.GetString(Convert.FromBase64String(args[1]));

                JObject argsObj = JObject.Parse(argsJson);
                OptID = argsObj["OptID"].ToString();
                data = argsObj["data"]==null?"":argsObj["data"].ToString();
                // runmodel and datamodel are required once data is present; if either is absent,
                // ToString on null throws and Init returns false. The other keys default to an
                // empty string.
                if (!string.IsNullOrEmpty(data))
                {
                    runmodel = JObject.Parse(data)["runmodel"].ToString();
                    datamodel = JObject.Parse(data)["datamodel"].ToString();
                    DZSWJ_TGC = JObject.Parse(data)["DZSWJ_TGC"] == null ? "" : JObject.Parse(data)["DZSWJ_TGC"].ToString();
                    Etax_UserId = JObject.Parse(data)["Etax_Id"] == null ? "" : JObject.Parse(data)["Etax_Id"].ToString();
                    Etax_Pwd = JObject.Parse(data)["Etax_Pwd"] == null ? "" : JObject.Parse(data)["Etax_Pwd"].ToString();
                    // findDevice is itself Base64 and is decoded to UTF-8 text.
                    findDevice = JObject.Parse(data)["findDevice"] == null ? "" : System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(JObject.Parse(data)["findDevice"].ToString()));
                    Equip_Pwd = JObject.Parse(data)["Equip_Pwd"] == null ? "" : JObject.Parse(data)["Equip_Pwd"].ToString();
                }
                QycxParams = argsObj["params"].ToString();

                JObject paramsObj = JObject.Parse(QycxParams);
                progress = paramsObj["progress"]==null?"": paramsObj["progress"].ToString();
                 qysh = paramsObj["qysh"] == null ? "" : paramsObj["qysh"].ToString();
                 fjh = paramsObj["fjh"] == null ? "" : paramsObj["fjh"].ToString() ;
                 // The device number is read from the key "quip_no".
                 sbbh = paramsObj["quip_no"] == null ? "" : paramsObj["quip_no"].ToString() ;
                // A month such as "2024-02" becomes the first day, "2024-02-1".
                kssj = paramsObj["kssj"] == null ? "": paramsObj["kssj"].ToString() + "-1";
                // The month is extended to its last day using days, e.g. "2024-02" becomes
                // "2024-02-29".
                jssj = paramsObj["jssj"] == null ? "" : paramsObj["jssj"].ToString() +  "-" + days(paramsObj["jssj"].ToString());
                 bookId = paramsObj["bookId"] == null ? "" : paramsObj["bookId"].ToString();
                resoutid = paramsObj["resoutid"] == null ? "" : paramsObj["resoutid"].ToString();
                // Log output is redirected into a subfolder named after the parsed qysh.
                LogPath = AppPath + "Log\\" + qysh+"\\";
                ObbezoTask.TaskInit(OptID);
                return true;
            }
            catch
            {
              return false;
            }
        }

        /// <summary>
        /// Splits "yyyy-MM" on '-'; with no dash it returns 1. An unparsable year falls back to
        /// 2020 and an unparsable month to 1, so "x-2" gives 29. A month outside 1–12 makes
        /// DaysInMonth throw.
        /// </summary>
        public static int days(string month_time)
        {
            string[] month_timeArray = month_time.Split('-');
            if (month_timeArray.Length<2)
            {
                return 1;
            }
            int year = 2020;
            int month = 1;
            if (!int.TryParse(month_timeArray[0], out year)) year = 2020;
            if (!int.TryParse(month_timeArray[1], out month)) month = 1;
            return DateTime.DaysInMonth(year, month);
        }
        public static void deleteLogFile(string AppPath,string fileType)
        {
            // Searches Log and all of its subfolders for the given pattern.
            string[] dirArray = Directory.GetFiles(AppPath + "Log", fileType, SearchOption.AllDirectories);
            foreach (string dir in dirArray)
            {
                FileInfo filepath = new FileInfo(dir);
                // Compares only the creation date as yyyyMMdd, so files created earlier today are
                // kept.
                if (filepath.CreationTime.ToString("yyyyMMdd") != DateTime.Now.ToString("yyyyMMdd"))
                {
                    try
                    {
                        // Delete failures such as locked files are ignored so cleanup never stops
                        // Init.
                        File.Delete(dir);
                    }
                    catch
                    {
                    }
                }
            }
        }

        public static void creatINI(string path){
            // Three sections, cbqk, jx and xx, each start with an empty state, a busy message and
            // a runname.
            string mainStr = "[cbqk]" + "\r\n" +
                            "state" + "=" + "" + "\r\n" +
                            "message=抄报清卡正在运行，请稍后再试\r\n" +
                             "runname" + "=" + "SeldaVik" + "\r\n" +
                            "\r\n" +
                            "[jx]" + "\r\n" +
                            "state" + "=" + "" + "\r\n" +
                            "message=进项信息正在运行，请稍后再试\r\n" +
                            "runname" + "=" + "SolteMex" + "\r\n" +
                            "\r\n" +
                            "[xx]" + "\r\n" +
                            "state" + "=" + "" + "\r\n" +
                            "message=销项信息正在运行，请稍后再试\r\n" +
                            "runname" + "=" + "OBBEZO_Xx" + "\r\n";
            // Written with Encoding.Default, the system ANSI code page, so the Chinese messages
            // depend on that code page.
            File.WriteAllText(path, mainStr, System.Text.Encoding.Default);
        }

        public static void openYSPGJ()
        {
            string path = Envirment.CheckKprjYSPGJ();
            // Any running process named MainExecuteS blocks a second launch.
            bool isluck = Process.GetProcessesByName("MainExecuteS").ToList().Count > 0 ? true : false;
            if (!string.IsNullOrEmpty(path) && File.Exists(path) && !isluck)
            {
                // Started without arguments; the call does not wait for the program to finish.
                ProcHelper.RunAsync(path,"",null);
            }
        }
    }
}
