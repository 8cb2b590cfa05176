/*
 * Decides whether a tool called name may start, returning an empty string to allow it or a message
 * to refuse it. state runs three checks in order: a hardware device match for four device-based
 * names, a single-instance check read from ProDownload.INI, and a rule that tools in the softlist
 * group must share one qysh, fjh and sbbm while any of them is running. The same INI file holds
 * both the configuration and a RunState record of the current identity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using WinService;

namespace QuaneTia.Tool
{
    class openstate
    {
        public static string appPath = AppDomain.CurrentDomain.BaseDirectory;
        public static IniFile ini = new IniFile(appPath + "ProDownload.INI");
        public static bool softlistrun = false;
        /// <summary>
        /// Static initializers run in textual order, so ini exists before softlist is read;
        /// softlist is read only once, so later edits to the INI are not seen by this process.
        /// </summary>
        public static string softlist = ini.ReadString("RunState", "softlist", "");
        
        public static string state(string name,string qysh,string fjh,string sbbm)
        {
            // Refreshed first because CheckKprjConflict and currpro both branch on it.
            softlistrun = softliststate();
            string re = CheckKprjConflict(name, qysh, fjh, sbbm);
            if (string.IsNullOrEmpty(re))
            {
                string re2 = runonly(name);
                if (string.IsNullOrEmpty(re2))
                {
                    string re3 = currpro(name, qysh, fjh, sbbm);
                    return re3;
                }
                else
                {
                    return re2;
                }
            }
            else
            {
                return re;
            }
        }
        public static string CheckKprjConflict(string name, string qysh, string fjh, string sbbm)
        {
            switch (name)
            {
                case "KP_JSP":
                case "KPV3_JSP":
                case "KP_SKP":
                case "KP_UKEY":
                    // While a softlist tool is running, the device check is skipped and currpro
                    // enforces the identity instead.
                    if (softlistrun)
                    {
                        return "";
                    }
                    Funs funs = new Funs();
                    findDeviceRtn fdrtn = Newtonsoft.Json.JsonConvert.DeserializeObject<findDeviceRtn>(funs.findDevice(""));
                    if (string.IsNullOrEmpty(fdrtn.data.qysh))
                    {
                        return "未检测到设备";
                    }
                    else
                    {
                        // Devices with sblx "4" are matched on qysh and on sbbh against sbbm; all
                        // others are matched on qysh and fjh, with both sides trimmed.
                        if (fdrtn.data.sblx == "4")
                        {
                            if (fdrtn.data.qysh.Trim() != qysh.Trim() || fdrtn.data.sbbh.Trim() != sbbm.Trim())
                            {
                                return "检测到税号" + fdrtn.data.qysh.Trim() + ",设备编号" + fdrtn.data.sbbh.Trim() + "的设备，请打开此税号的相关工具";
                            }
                        }
                        else
                        if (fdrtn.data.qysh.Trim() != qysh.Trim() || fdrtn.data.fjh.Trim() != fjh.Trim())
                        {
                            return "检测到税号" + fdrtn.data.qysh.Trim() + "." + fdrtn.data.fjh.Trim() + "的设备，请打开此税号的相关工具";
                        }
                        return "";
                    }
                    
                default:
                    break;
            }
            return "";
        }

        public static string runonly(string name)
        {
            
            string iniRunonly = ini.ReadString(name, "runonly", "");
            string runname = ini.ReadString(name, "runname", "");
            // NameB holds the display name as Base64 of UTF-8 text, and it is decoded even when
            // runonly is not "true".
            string neame = Encoding.UTF8.GetString(Convert.FromBase64String(ini.ReadString(name, "NameB", "")));
            if (iniRunonly == "true")
            {
                // Process names are matched without the .exe extension, so runname must be stored
                // in that form.
                if (Process.GetProcessesByName(runname).ToList().Count > 0)
                {
                    return "已经有软件\"" + neame + "\"在运行，不允许重复启动";
                }
                else
                {
                    return "";
                }
            }
            return "";
            
            
        }

        public static string currpro(string name, string qysh, string fjh, string sbbm)
        {
            // softlist is a comma-separated list of names, and Contains needs an exact match, so
            // spaces around the commas would stop a name from matching.
            List<string> list = softlist.Split(',').ToList();
            if (list.Contains(name))
            {
                 string currQysh=ini.ReadString("RunState","currQysh","");
                 string currFjh=ini.ReadString("RunState", "currFjh", "");
                 string currSbbm = ini.ReadString("RunState", "currSbbm", "");
                 bool isqysh=qysh.Trim()==currQysh.Trim()?true:false;
                 bool isfjh=fjh.Trim()==currFjh.Trim()?true:false;
                 bool isSbbm=sbbm.Trim()==currSbbm.Trim()?true:false;
                 // A difference in any of the three counts as a different identity; if all three
                 // are equal after trimming, the start is allowed and nothing is written.
                 if(!isqysh||!isfjh||!isSbbm)
                 {
                     if (softlistrun)
                     {
                         // A stored currSbbm selects the message form that names the device
                         // number; otherwise qysh and fjh are shown.
                         if (!string.IsNullOrEmpty(currSbbm))
                         {
                             return "已打开税号" + currQysh + "，设备编号" + currSbbm + "相关工具，只能打开此税号的相关工具";
                         }
                         else
                         {
                             return "已打开税号" + currQysh + "." + currFjh + "相关工具，只能打开此税号的相关工具";
                         }

                     }
                     else {
                         // With no softlist tool running, the new caller takes over: its untrimmed
                         // values become the recorded identity that later calls are compared
                         // against.
                         ini.WriteString("RunState", "currQysh", qysh);
                         ini.WriteString("RunState", "currFjh", fjh);
                         ini.WriteString("RunState", "currSbbm", sbbm);
                         return "";
                     }
                 }
                 else
                 {
                     return "";
                 }
            }
            
                return "";

        }
        public static bool softliststate()
        {
            var listName = softlist.Split(',');
            // Stops at the first running program and records its process name in currRunName, so
            // that entry reflects the first match in list order, not every running tool.
            foreach (string name in listName)
            {
                string neame = ini.ReadString(name, "runname", "");
                if (Process.GetProcessesByName(neame).ToList().Count > 0)
                {
                    ini.WriteString("RunState", "currRunName", neame);
                    return true;
                }
            }
            return false;
        }
    }
}
