/*
 * Holds the settings and collected data for one run, and callers pass a single instance through
 * all the work steps so they share it. Init decodes the launch arguments into the fields. Later
 * steps read the login details, run mode and date range from it and fill the lists. SetRunState
 * writes a run flag through IniFile under AppPath. PublicVars builds an instance with only G_Qysh
 * set.
 */
using Common;
using InterfaceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using SelteNia;

namespace Jxtd
{
    public class PublicVar
    {
        public string AppPath = AppDomain.CurrentDomain.BaseDirectory + @"FUNCTION\CylaTix\";
        public string LogPath = AppDomain.CurrentDomain.BaseDirectory + @"FUNCTION\CylaTix\Log\SolteMex\";
        /// <summary>
        /// The date is taken when the instance is constructed, so an instance kept past midnight
        /// still points at the earlier day's folder.
        /// </summary>
        public string DataPath = AppDomain.CurrentDomain.BaseDirectory + @"FUNCTION\CylaTix\Data\" + DateTime.Now.ToString("yyyyMMdd") + @"\";

        public string G_Qymc = "";
        public string G_Qysh = "";
        public string LogionType = "";
        public string ZSKL = "";
        public string G_YMBB = "4.0.13";
        public string G_DQBM = "1300";
        public string G_Skssq = "";
        public string G_Token;
        public string DZSWJ_User;
        public string DZSWJ_Pwd;
        public DateTime KSSJ;
        public DateTime JSSJ;
        public string G_Czjzrq = "";
        public string G_Kpqsrq = "";
        public string G_Kpjzrq = "";
        public string G_OutputFilename = "";
        public string bookId = "";
        public string saveResout = "";
        public string TongDao = "1";
        public string data = "";//参数
        public string datamodel = "";//类型
        public string runmodel = "";//类型
        public string progress="";
        public string DZSWJ_TGC="";
        public string jxmx = "";//发票明细权限
        public string gxzts = "";//更新状态

        public List<string> FpInfoDkList = new List<string>();//待勾选模块
        public List<string> FpInfoBdkList = new List<string>();//认证模块
        public List<string> FpInfoYrzList = new List<string>();//认证模块
        public List<saveInvoice> FpList = new List<saveInvoice>();//认证模块
        public List<FPInfoQueryModel> FPInfoQueryModels = new List<FPInfoQueryModel>();//待勾选模块

        //批量认证
        public List<string> TS_TsGxcxList = new List<string>();//提示更新
        public List<string> TS_QrGxcxList = new List<string>();//确认更新（比对后多的发票）
        public List<string> TS_GxQdcxList = new List<string>();//更新勾选数据

        public int LoginWays = 0;
        public string CertPwd = "";
        public string IDCard = "";
        public string PassWord = "";

        /// <summary>
        /// Needs at least two arguments: args[0] is only logged, and args[1] must be Base64 of
        /// UTF-8 JSON. Keys qysh, dlfs, zskl, sfzh, pwd, ymbb and progress are required, because a
        /// missing one yields null, ToString throws, and the catch returns false. Fields assigned
        /// before the failing key keep their values, so progress stays empty if an earlier key is
        /// missing.
        /// </summary>
        public bool Init(string[] args)
        {
            if (args.Length < 2)
            {
                return false;
            }
            LogHelper.WriteLine(args[0]);
            try
            {
                string jsonstr = Encoding.UTF8.GetString(Convert.FromBase64String(args[1]));           
                JObject Obj = JObject.Parse(jsonstr);
                G_Qysh = Obj["qysh"].ToString();
                LogionType = Obj["dlfs"].ToString();
                ZSKL = Obj["zskl"].ToString();
                DZSWJ_User = Obj["sfzh"].ToString();
                DZSWJ_Pwd = Obj["pwd"].ToString();
                G_YMBB = Obj["ymbb"].ToString();
                // G_DQBM is set to the same value as its initializer whatever the input holds.
                G_DQBM = "1300";
                bookId = Obj["bookId"] == null ? "" : Obj["bookId"].ToString(); ;
                progress = Obj["progress"].ToString();
                // data is a nested JSON string that is parsed again for each key. Inside it
                // runmodel and datamodel are required, while the other keys fall back to defaults;
                // gxzts defaults to "0,1".
                data= Obj["data"] == null ? "" : Obj["data"].ToString();
                if (!string.IsNullOrEmpty(data))
                {
                    runmodel = JObject.Parse(data)["runmodel"].ToString();
                    datamodel = JObject.Parse(data)["datamodel"].ToString();
                    DZSWJ_TGC = JObject.Parse(data)["DZSWJ_TGC"]==null? "": JObject.Parse(data)["DZSWJ_TGC"].ToString();
                    jxmx = JObject.Parse(data)["jxmx"] == null ? "" : JObject.Parse(data)["jxmx"].ToString();
                    gxzts = JObject.Parse(data)["gxzts"] == null ? "0,1" : JObject.Parse(data)["gxzts"].ToString();
                }
                // kssj, jssj and saveResout are read only in the CXFPXX run mode; otherwise KSSJ
                // and JSSJ keep the DateTime default.
                if (runmodel == "CXFPXX")
                {
                    KSSJ = DateTime.Parse(Obj["kssj"].ToString());
                    JSSJ = DateTime.Parse(Obj["jssj"].ToString());
                    saveResout = Obj["saveResout"].ToString();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes "1" for true and an empty value for false to key state in section jx.
        /// </summary>
        public void SetRunState(bool run)
        {
            IniFile ini = new IniFile(AppPath + "RunSate.dll");
            ini.WriteString("jx", "state", run?"1":"");
        }

       
    }

    class PublicVars
    {
        /// <summary>
        /// Init is not called, so every field except G_Qysh keeps its initializer.
        /// </summary>
        public static PublicVar getPublicVar(string qysh)
        {

            PublicVar PublicVar = new PublicVar();
            PublicVar.G_Qysh = qysh;
            return PublicVar;
        }
    }
}
