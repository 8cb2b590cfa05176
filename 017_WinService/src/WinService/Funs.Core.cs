/*
 * The core of Funs: the shared state, the error reply, and main(func, data), the command table the
 * 51617 server dispatches ?func= to, joined from the later version of this class (035
 * StrategyFunction/OldFunction/Funs.cs). The table holds the commands whose methods are built; an
 * unknown command answers 900 "未安装此功能". The device commands go through the 035 device handler
 * (sksb). close answers, then ends the program: AppUpgradeFrm sends it before replacing files and
 * the uninstaller before removing them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using InterfaceModel;

namespace WinService
{
    enum RetCode
    {
        Complete = 200,
        underway = 201,
        NoUpdate = 300,
        CodePar = 400,
        ErrOth = 900,
    }

    partial class Funs
    {
        private static string errorstr = "";
        private static string deviceError = "";
        private static int updateing = 0;
        public static readonly object progress_listLock = new object();

        public string funError(string ex = "")
        {
            stateRtn outdata = new stateRtn();
            outdata.state.code = (int)RetCode.ErrOth;
            if (ex != "")
                outdata.state.detail = ex;
            else
                outdata.state.detail = "未知";
            return JsonConvert.SerializeObject(outdata);
        }
        public delegate string MyDelegate(string s);

        /// <summary>
        /// json功能入口
        /// </summary>
        /// <param name="func">功能</param>
        /// <param name="data">数据</param>
        /// <returns></returns>
        public string main(string func, string data = "")
        {
            MyDelegate a = new MyDelegate(funError);
            string outout = "";
            switch (func)
            {
                case "close":
                    a = new MyDelegate(close);
                    break;
                case "findDevice":
                    a = new MyDelegate(findDevice);
                    break;
                case "SBXXCX":
                    a = new MyDelegate(SBXXCX);
                    break;
                case "openrun":
                    a = new MyDelegate(openrun);
                    break;
                case "downloadstate":
                    a = new MyDelegate(downloadstate);
                    break;
                case "upversion":
                    a = new MyDelegate(upversion);
                    break;
                case "upversionAll":
                    a = new MyDelegate(upversionAll);
                    break;
                case "upverProgress":
                    a = new MyDelegate(upverProgress);
                    break;
                case "pwdcheck":
                    a = new MyDelegate(pwdcheck);
                    break;
                case "JXlogin":
                    a = new MyDelegate(JXlogin);
                    break;
                case "WorkStateQuery":
                    a = new MyDelegate(WorkStateQuery);
                    break;
                case "FPGXCX":
                    a = new MyDelegate(QueryInvoiceUpdates);
                    break;
                case "FPGXCXEXT":
                    a = new MyDelegate(QueryInvoiceUpdatesExt);
                    break;
                case "QRGX":
                    a = new MyDelegate(ConfirmInvoiceSelection);
                    break;
                case "QXGX":
                    a = new MyDelegate(ConfirmInvoiceSelection);
                    break;
                case "PLQRGX":
                    a = new MyDelegate(BatchConfirmInvoiceSelection);
                    break;
                case "PLQXGX":
                    a = new MyDelegate(BatchConfirmInvoiceSelection);
                    break;
                case "TJ":
                    a = new MyDelegate(SummarizeInvoiceTotals);
                    break;
                case "QRQM":
                    a = new MyDelegate(ConfirmSignature);
                    break;
                case "QRQMIsSet":
                    a = new MyDelegate(QRQMIsSet);
                    break;
                case "CXTJQM":
                    a = new MyDelegate(SummarizeInvoiceTotals);
                    break;
                case "PLFPTJCX":
                    a = new MyDelegate(PLFPTJCX);
                    break;
                case "PLFPGX":
                    a = new MyDelegate(PLFPGX);
                    break;
                case "UPssq":
                    a = new MyDelegate(UPssq);
                    break;
                case "GetQyxxList":
                    a = new MyDelegate(GetQyxxList);
                    break;
                case "GetQyxxMx":
                    a = new MyDelegate(GetQyxxMx);
                    break;
                case "GetSpxxList":
                    a = new MyDelegate(GetSpxxList);
                    break;
                case "changeKHXX":
                    a = new MyDelegate(changeKHXX);
                    break;
                case "changeSPXX":
                    a = new MyDelegate(changeSPXX);
                    break;
                case "delKHXX":
                    a = new MyDelegate(delKHXX);
                    break;
                case "delSPXX":
                    a = new MyDelegate(delSPXX);
                    break;
                case "getfpxx":
                    a = new MyDelegate(GetInvoiceInfo);
                    break;
                case "openAlritecC51":
                    a = new MyDelegate(openAlritecC51);
                    break;
                case "getpzxx":
                    a = new MyDelegate(getpzxx);
                    break;
                case "devicecheck":
                    a = new MyDelegate(devicecheck);
                    break;
                case "jsbykp":
                    a = new MyDelegate(jsbykp);
                    break;
                case "getprogress":
                    a = new MyDelegate(getprogress);
                    break;
                case "fpcy":
                    a = new MyDelegate(fpcy);
                    break;
                case "openurl":
                    a = new MyDelegate(openurl);
                    break;
                case "AddProgress":
                    a = new MyDelegate(AddProgress);
                    break;
                case "IsRegister":
                    a = new MyDelegate(IsRegister);
                    break;
                case "SBConnectStatic":
                    a = new MyDelegate(SBConnectStatic);
                    break;
                case "Tax_ControlInfo":
                    a = new MyDelegate(Tax_ControlInfo);
                    break;
                case "SurplusStockQuery":
                    a = new MyDelegate(SurplusStockQuery);
                    break;
                case "FPKJ":
                    a = new MyDelegate(FPKJ);
                    break;
                case "OrderStatus_Query":
                    a = new MyDelegate(OrderStatus_Query);
                    break;
                case "Compute":
                    a = new MyDelegate(Compute);
                    break;
                case "PrintInvoice":
                    a = new MyDelegate(PrintInvoice);
                    break;
                case "PrintExsis":
                    a = new MyDelegate(PrintExsis);
                    break;
                case "downloadPrint":
                    a = new MyDelegate(downloadPrint);
                    break;
                default:
                    outout = funError("未安装此功能");
                    return outout;
            }
            return a(data);
        }

        /// <summary>
        /// 关闭服务：记录是否继续监控，回复后结束程序
        /// </summary>
        public string close(string data)
        {
            stateRtn outdata = new stateRtn();
            try
            {
                LogHelper.WriteLine("close:" + data);
                close indata = string.IsNullOrEmpty(data) ? new close() : JsonConvert.DeserializeObject<close>(data);
                if (indata.runWatch == "close") PublicVar.runWatch = false;
                else if (indata.runWatch == "open") PublicVar.runWatch = true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
            }
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);
                Environment.Exit(0);
            });
            return JsonConvert.SerializeObject(outdata);
        }

        /// <summary>
        /// 启动时清空运行标识：升级后重启时保留已打开工具的税号记录（ProDownload.INI [RunState]）
        /// </summary>
        public static void clearRunState(bool upgrade)
        {
            updateing = 0;
            errorstr = "";
            deviceError = "";
            PublicVar.FunctionUpdate = "";
            lock (progress_listLock)
            {
                PublicVar.progress_list.Clear();
            }
            if (upgrade) return;
            IniFile ini = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI");
            ini.WriteString("RunState", "currQysh", "");
            ini.WriteString("RunState", "currFjh", "");
            ini.WriteString("RunState", "currSbbm", "");
            ini.WriteString("RunState", "currRunName", "");
        }

        /// <summary>
        /// 返回结果转换为统一格式
        /// </summary>
        public string outstring<T>(string out_data)
        {
            JObject outdata = JObject.Parse(out_data);    //逐条解析
            T outdata2 = JsonConvert.DeserializeObject<T>(out_data);
            JObject outdata3 = JObject.Parse(JsonConvert.SerializeObject(outdata2));    //逐条解析
            outdata3["state"]["code"] = int.Parse(outdata["code"].ToString());
            outdata3["state"]["detail"] = outdata["msg"].ToString();
            return JsonConvert.SerializeObject(outdata3);
        }

        public string findDevice(string data)
        {
            try
            {
                FaPiaoService.PellaTix.StrategyFunction.Function.sksb newsksb = new FaPiaoService.PellaTix.StrategyFunction.Function.sksb();
                string outdata = newsksb.findDevice("");
                return (outstring<findDeviceRtn>(outdata));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// 设备类型：查找设备后把设备类型名换成编号
        /// </summary>
        public string getSblx(string data)
        {
            findDeviceRtn outdata = JsonConvert.DeserializeObject<findDeviceRtn>(findDevice(data));
            outdata.data.sblx = getsblx(outdata.data.sblx ?? "");
            return JsonConvert.SerializeObject(outdata);
        }

        public string SBXXCX(string data)
        {
            try
            {
                data = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(data)));
                FaPiaoService.PellaTix.StrategyFunction.Function.sksb newsksb = new FaPiaoService.PellaTix.StrategyFunction.Function.sksb();
                if (string.IsNullOrEmpty(data))
                    data = "{}";
                JObject outdata = JObject.Parse(data);
                if (outdata["sblx"] != null)
                {
                    if (outdata["sblx"].ToString() == "")
                        outdata["sblx"] = 1;
                }
                string outout = newsksb.SBXXCX(outdata.ToString());
                return outstring<outdevicequery>(outout);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        private progress_list GetProgressList(string data)
        {
            try
            {
                lock (progress_listLock)
                {
                    List<progress_list> plist = PublicVar.progress_list.Where(t => t.name == data).ToList();
                    if (plist.Count > 0)
                    {
                        return plist[0];
                    }
                    return new progress_list();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return new progress_list();
            }
        }

        /// <summary>
        /// 运行状态判断
        /// </summary>
        public static string GetProRunState(string name, string openkey)
        {
            string openoneini = GetIniHelpPath(AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI", name, "openoneini");
            if (string.IsNullOrEmpty(openoneini))
                return "";

            string functionPath = new SettingAdmin().ReadSetting("functionPath", "");
            if (!File.Exists(functionPath + "FUNCTION\\" + name + "\\" + openoneini))
                return "";

            string xmid = GetIniHelpPath(AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI", name, "xmid");
            if (string.IsNullOrEmpty(xmid))
                return "";
            string json = Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
            JObject jo = JObject.Parse(json);

            string[] resoutids = jo[xmid].ToString().Replace(" ", "").Split(',');
            foreach (string oneini in resoutids)
            {
                string runname = GetIniHelpPath(functionPath + "FUNCTION\\" + name + "\\" + openoneini, oneini, "runname");
                bool isrun = Process.GetProcessesByName(string.IsNullOrEmpty(runname) ? oneini : runname).ToList().Count > 0;
                if (!string.IsNullOrEmpty(GetIniHelpPath(functionPath + "FUNCTION\\" + name + "\\" + openoneini, oneini, "state")) & isrun)
                {
                    string message = GetIniHelpPath(functionPath + "FUNCTION\\" + name + "\\" + openoneini, oneini, "message");
                    return message;
                }
            }
            return "";
        }

        public static string GetIniHelpPath(string FPath, string first, string last)
        {
            IniFile ini = new IniFile(FPath);
            string iniText = ini.ReadString(first, last, "");
            return iniText;
        }

        public string getsblx(string t)
        {
            switch (t.Trim().ToUpper())
            {
                case "JSP":
                    return "0";
                case "":
                    return "1";
                case "SKP":
                    return "2";
                case "UKEY":
                    return "3";
                case "SWUKEY":
                    return "4";
                default:
                    return t;
            }
        }

        /// <summary>
        /// URL加密key模糊解码补全：兼容base64匹配和中间=转空格问题
        /// </summary>
        public string keymodel(string openkey)
        {
            openkey = openkey.Replace(":=", "==").Replace(": ", "=").Replace(":\u00A0", "=");
            string outStr;
            try
            {
                string testStr2 = Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
                outStr = openkey;
            }
            catch
            {
                openkey += "==";
                try
                {
                    string testStr2 = Encoding.UTF8.GetString(Convert.FromBase64String(openkey));
                    outStr = openkey;
                }
                catch
                {
                    outStr = "";
                }
            }
            return outStr;
        }
    }
}
