/*
 * Decides whether a requested tool may start, returning an empty string to allow it or a message
 * that explains the refusal. state runs three checks in order and stops at the first message: the
 * device comparison, the single-instance rule, and the rule that tools in the softlist may only
 * serve the values recorded under RunState in ProDownload.INI. softliststate runs first because
 * its result in softlistrun makes the device check skip and makes currpro refuse instead of
 * recording new values. PublicVar holds process-wide values and builds the back-end URL from
 * config.ini.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;
using System.ServiceProcess;
namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool
{
    class openstate
    {
        public static string appPath = AppDomain.CurrentDomain.BaseDirectory;
        public static CommonBase.Config.IniFile IniConfig = new CommonBase.Config.IniFile(appPath + "ProDownload.INI");
        public static bool softlistrun = false;
        /// <summary>
        /// softlist is read once, when the type initializes, and nothing here reads it again.
        /// </summary>
        public static string softlist = IniConfig.ReadString("RunState", "softlist", "");//更新设备信息是记得同步

        public static string state(string name, string qysh,string fjh, string sbbm)
        {
            softlistrun = softliststate();
            string errors = CheckProjectRunning(name, qysh,fjh,sbbm);
            if (string.IsNullOrEmpty(errors))
            {
                string errors_only = runonly(name);
                if (string.IsNullOrEmpty(errors_only))
                {
                    // currpro runs last, so the RunState values are rewritten only after the
                    // device and single-instance checks have both passed.
                    string errors_curr = currpro(name, qysh, fjh, sbbm);
                    return errors_curr;
                }
                else
                    return errors_only;
            }
            else
                return errors;

        }

        public static string CheckProjectRunning(string name, string qysh, string fjh, string sbbm)//开票软件设备检测
        {
            switch (name)
            {
                case "KP_JSP":
                case "KPV3_JSP":
                case "KP_SKP":
                case "KP_UKEY":
                    // When a softlist tool is already running, the device probe is skipped
                    // entirely and currpro enforces the recorded values instead.
                    if (softlistrun) return "";
                    Funs p = new Funs();
                    findDeviceRtn frtn = JsonConvert.DeserializeObject<findDeviceRtn>(p.findDevice(""));
                    // An empty qysh in the deserialized data is treated as no device found.
                    if (string.IsNullOrEmpty(frtn.data.qysh)) return "未检测到设备";
                    // For sblx "4" the match compares sbbh with sbbm and ignores fjh; for any
                    // other sblx it compares fjh. Both sides are trimmed, so surrounding spaces
                    // never cause a mismatch.
                    if (frtn.data.sblx == "4")
                    {
                        if (frtn.data.qysh.Trim() != qysh.Trim() || frtn.data.sbbh.Trim() != sbbm.Trim())
                            return "检测到税号" + frtn.data.qysh.Trim() + ",设备编号" + frtn.data.sbbh.Trim() + "的设备，请打开此税号的相关工具";
                    }
                    else
                    {
                        if (frtn.data.qysh.Trim() != qysh.Trim() || frtn.data.fjh.Trim() != fjh.Trim())
                            return "检测到税号" + frtn.data.qysh.Trim() + "." + frtn.data.fjh.Trim() + "的设备，请打开此税号的相关工具";
                    }
                    return "";
                default:
                    return "";
            }
        }


        public static string runonly(string name)//同一时刻 不能重复启动
        {
           
            string includeonly = IniConfig.ReadString(name, "runonly", "");
            string runname = IniConfig.ReadString(name, "runname", "");
            string proname_B = Encoding.UTF8.GetString(Convert.FromBase64String(IniConfig.ReadString(name, "NameB", "")));
            // Only the exact string "true" enables this check. NameB is decoded from Base64 UTF-8
            // text and is used only in the message.
            if (includeonly == "true")//只允许运行一个本软件
                if (Process.GetProcessesByName(runname).ToList().Count > 0)
                    return "已经有软件\"" + proname_B + "\"在运行，不允许重复启动";
                else
                    return "";
            return "";
        }

        public static string currpro(string name, string qysh, string fjh, string sbbm)
        {
            if (new List<string>(softlist.Split(',')).Contains(name))
            {
                string currQysh = IniConfig.ReadString("RunState", "currQysh", "");
                string currFjh = IniConfig.ReadString("RunState", "currFjh", "");
                string currSbbm = IniConfig.ReadString("RunState", "currSbbm", "");
                bool qyshState = qysh.Trim() == currQysh.Trim();
                bool fjhState = fjh.Trim() == currFjh.Trim();
                bool sbbmState = sbbm.Trim() == currSbbm.Trim();
                // Fires when any of the three values differs. Example: stored A, 0 and empty
                // against a request of A, 1 and empty gives fjhState false; with softlistrun true
                // and currSbbm empty the message names A.0, otherwise A, 1 and empty are written
                // and the launch is allowed.
                if (!(qyshState && fjhState) || !sbbmState)
                {
                    if (softlistrun)
                        if (!string.IsNullOrEmpty(currSbbm))
                            return "已打开税号" + currQysh + "，设备编号" + currSbbm + "相关工具，只能打开此税号的相关工具";
                        else
                            return "已打开税号" + currQysh + "." + currFjh + "相关工具，只能打开此税号的相关工具";
                    else
                    {
                        //应用中 只能有一个软件启动，启动后立刻更改
                        IniConfig.WriteString("RunState", "currQysh", qysh);
                        IniConfig.WriteString("RunState", "currFjh", fjh);
                        IniConfig.WriteString("RunState", "currSbbm", sbbm);
                        return "";
                    }
                   
                }
                else
                    return "";

            }
            else return "";
            
        }
        public static bool softliststate()//判断应用中列表软件、合伙人总控作为列表进行判断
        {
            string[] list=softlist.Split(',');
            
            foreach (string s in list)
            {
                string currRunName = IniConfig.ReadString(s, "runname", "");
                // Returns at the first listed tool that has a running process, so only that tool's
                // runname is recorded in currRunName, even when several are running.
                if (Process.GetProcessesByName(currRunName).ToList().Count > 0)//判断程序是否运行，如果运行
                {
                    IniConfig.WriteString("RunState", "currRunName", currRunName);//只更新应用中列表里的运行过哪个软件记录
                    return true;    
                }
            }
            return false;
        }




    }

    static class PublicVar
    {
        public static string G_Token;
        public static string GetBackSvrUrl()
        {
            FaPiaoService.PellaTix.CommonBase.Config.IniFile ini = new FaPiaoService.PellaTix.CommonBase.Config.IniFile(AppDomain.CurrentDomain.BaseDirectory + "config.ini");
            // The third argument is passed as the default. A slash is always appended to whatever
            // value comes back, and the file is opened again on every call.
            string url = ini.ReadString("YCS", "url", "https://api2.invoicegateway.example/gateway");
            return url+"/";
        }
        public static string EnterpriseName = "";
        public static string EnterpriseTaxNo = "";
        public static string InvoiceMachineNo = "";
        /// <summary>
        /// Holds the time at which the type was initialized until it is reassigned.
        /// </summary>
        public static DateTime G_TokenDead = DateTime.Now;
        public static string ZSKL = "";
        public static string DefaultRegionCode = "1300";
        public static string DefaultProjectCode = "20190010";
    }
}
