/*
 * Decides whether a named tool may start, returning an empty string when it may and a message when
 * it may not. state runs three checks in order and stops at the first message: runkprj matches the
 * connected device to the requested qysh/fjh/sbbm, runonly blocks a second instance, and currpro
 * enforces the qysh/fjh/sbbm recorded in the RunState section of ProDownload.INI. The static ini,
 * softlist and softlistrun are shared by all of these. softlistrun is set by softliststate at the
 * start of state, so runkprj and currpro must be called through state for that flag to be current.
 */
using FaPiaoService.PellaTix.CommonBase.Config;
using GALNOVO.FaPiaoService.PellaTix.ExternalInterface.HeBei;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction.Tool
{
    class openstate
    {
        // 获取exe所在的文件夹路径
        public static string appPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// ini and softlist are read once, when the type initialises, so later edits to the
        /// softlist key are not seen until restart.
        /// </summary>
        public static IniFile ini = new IniFile(appPath + "ProDownload.INI");
        // 当前打开工具为软件列表工具的flag
        public static bool softlistrun = false;
        // 软件列表，只允许打开一个，其他工具禁止手工打开
        public static string softlist = ini.ReadString("RunState", "softlist", "");

        /// <summary>
        /// softlistrun is refreshed first because both runkprj and currpro branch on it.
        /// </summary>
        public static string state(string name, string qysh, string fjh, string sbbm)
        {
        
            // 确定当前打开的工具是属于软件列表打开的，还是手工打开的
            softlistrun = softliststate();

            // 需要先校验开票软件的税号跟盘上设备的税号是否一致
            string res = runkprj(name, qysh, fjh, sbbm);
            if (string.IsNullOrEmpty(res))
            {
                // 开票软件校验通过后，校验是否存在runonly的工具已经打开
                string rores = runonly(name);
                if (string.IsNullOrEmpty(rores))
                {
                    // 以上都没问题，确定当前打开的工具是不是可以打开的
                    string curres = currpro(name, qysh, fjh, sbbm);
                    return curres;
                }
                else
                {
                    return rores;
                }
            }
            else
            {
                return res;
            }
        }

        /*
         * 每个开票软件都有相应设备的唯一性判断
         */
        public static string runkprj(string name, string qysh, string fjh, string sbbm)
        {
            // Only the four listed names are device-checked; any other name returns "". When a
            // softlist tool is running, the check is skipped and "" is returned.
            string res = "";
            switch (name)
            {
                case "KP_JSP":
                case "KPV3_JSP":
                case "KP_SKP":
                case "KP_UKEY":
                    // 如果只开启了总控工具，允许一切金税盘设备登录
                    if (softlistrun)
                        break;

                    // The device info arrives as JSON from findDevice(""). An empty qysh in it
                    // means no device is connected.
                    Funs fun = new Funs();
                    // 1、先获取当前盘设备的税号
                    findDeviceRtn jspsh = JsonConvert.DeserializeObject<findDeviceRtn>(fun.findDevice(""));
                    // 1.1 校验设备连接状态
                    if (string.IsNullOrEmpty(jspsh.data.qysh))
                    {
                        res = "未检测到设备";
                        break;
                    }
                    // 1.2 校验设备跟税号的对应关系
                    if (jspsh.data.sblx == "4") // 盘类型为UKEY时
                    {
                        // For sblx "4" the device number sbbh must match sbbm. Other types compare
                        // fjh instead. Both sides are trimmed.
                        if (jspsh.data.qysh.Trim() != qysh.Trim() || jspsh.data.sbbh.Trim() != sbbm.Trim())
                        {
                            res = "检测到税号" + jspsh.data.qysh.Trim() + ",设备编号" + jspsh.data.sbbh.Trim() + "的设备，请打开此税号的相关工具";
                            break;
                        }
                    }
                    else if (jspsh.data.qysh.Trim() != qysh.Trim() || jspsh.data.fjh.Trim() != fjh.Trim())
                    {
                        res = "检测到税号" + jspsh.data.qysh.Trim() + "." + jspsh.data.fjh.Trim() + "的设备，请打开此税号的相关工具";
                        break;
                    }

                    break;
            }
            return res;
        }

        public static string runonly(string name)
        {
            // 1、先判断runonly是什么值：true-此工具需要校验runname在不在，false-此工具不需要校验
            string runonly = ini.ReadString(name, "runonly", "");
            string toolname = ini.ReadString(name, "runname", "");
            // 1.1 获取对应的文本名称
            string namequery = Encoding.UTF8.GetString(Convert.FromBase64String(ini.ReadString(name, "NameB", "")));
            // A case-sensitive match on "true" is required. Then any running process named runname
            // blocks the start.
            if (runonly == "true")
            {
                if (Process.GetProcessesByName(toolname).ToList().Count() > 0)
                {
                    return "已经有软件\"" + namequery + "\"在运行，不允许重复启动";
                }
                else
                {
                    return "";
                }
            }
            else
                return "";
        }

        public static string currpro(string name, string qysh, string fjh, string sbbm)
        {
            // 1、如果是普通软件，就需要进行现在启动程序是否跟当前设备对应
            // 1.1 获取当前启动程序是否是两个中任一个，单个机构税号除外
            List<string> softname = new List<string>(softlist.Split(','));
            if (softname.Contains(name))
            {   // 1.2 其他工具是否允许运行
                // 1.2.1 获取当前能操作的工具(操作工具就是能开票的工具，如果是总控工具打开，可以开票的工具，是能看到对应进销存的工具)
                string currQysh = ini.ReadString("RunState", "currQysh", "");
                string currFjh = ini.ReadString("RunState", "currFjh", "");
                string currSbbm = ini.ReadString("RunState", "currSbbm", "");
                // 1.2.2 比较当前能操作的工具，是否跟输入的相同
                bool qyshRes = qysh.Trim() == currQysh.Trim();
                bool fjhRes = fjh.Trim() == currFjh.Trim();
                bool sbbmRes = sbbm.Trim() == currSbbm.Trim();
                // 1.2.3 不相等的情况下，如果开启的是软件列表工具，则反馈错误；否则，替换成当前开启的工具
                if (!qyshRes || !fjhRes || !sbbmRes)
                {
                    // While a softlist tool runs, the recorded values are locked. The message uses
                    // the sbbm form when currSbbm is set, and the fjh form otherwise.
                    if (softlistrun)
                    {
                        if (!string.IsNullOrEmpty(currSbbm))
                            return "已打开税号" + currQysh + "，设备编号" + currSbbm + "相关工具，只能打开此税号的相关工具";
                        else
                            return "已打开税号" + currQysh + "." + currFjh + "相关工具，只能打开此税号的相关工具";
                    }
                    else
                    {
                        // With no softlist tool running, the new values replace the lock and
                        // execution falls through to return "", so the tool may start.
                        ini.WriteString("RunState", "currQysh", qysh);
                        ini.WriteString("RunState", "currFjh", fjh);
                        ini.WriteString("RunState", "currSbbm", sbbm);
                    }
                }
                else
                {
                    return "";
                }
            }
            else
                return "";
            return "";
        }

        public static bool softliststate()
        {
            // 分割放到数组里，遍历监测是否有其一启动
            string[] res = softlist.Split(',');
            foreach (string str in res)
            {
                string runname = ini.ReadString(str, "runname", "");
                if (Process.GetProcessesByName(runname).ToList().Count() > 0)
                {
                    ini.WriteString("RunState", "currRunName", runname);
                    return true;
                }
            }
            return false;
        }
    }
}
