/*
 * Starting a tool (openrun: server_main, Browser, the FUNCTION programs) and the download progress
 * list it watches (ResetProgress), joined from the later version of this class (035
 * StrategyFunction/OldFunction/Funs.cs); run_serverapp starts the tax-disk server_app the same way
 * run_server_main starts server_main.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using InterfaceModel;

namespace WinService
{
    partial class Funs
    {
        public string openrun(string data)
        {
            try
            {
                LogHelper.WriteLine("openrun:" + data);
                stateRtn outdata = new stateRtn();

                openrun indata = JsonConvert.DeserializeObject<openrun>(data);
                errorstr = "";
                string strPlan = AppDomain.CurrentDomain.BaseDirectory;
                string openkey = Encoding.UTF8.GetString(Convert.FromBase64String(keymodel(indata.openkey)));
                string qysh = "";
                string fjh = "";
                string sbbm = "";
                bool hide = ((string.IsNullOrEmpty(indata.hide)) ? true : (indata.hide == "0") ? false : true);
                bool open = ((string.IsNullOrEmpty(indata.open)) ? true : (indata.open == "0") ? false : true);
                bool update = false;
                if (!string.IsNullOrEmpty(openkey) && indata.proname != "Browser")
                {
                    JObject jobject = JObject.Parse(openkey);
                    if (indata.proname != "server_main")
                    {
                        qysh = jobject["qysh"] == null ? JObject.Parse(jobject["params"].ToString())["qysh"].ToString() : jobject["qysh"].ToString();
                        fjh = jobject["fjh"] == null ? JObject.Parse(jobject["params"].ToString())["fjh"].ToString() : jobject["fjh"].ToString();
                        sbbm = jobject["sbbm"] == null ? JObject.Parse(jobject["params"].ToString())["sbbm"].ToString() : jobject["sbbm"].ToString();
                    }
                    if (jobject["update"] != null && jobject["update"].ToString() == "1")
                        update = true;
                    else
                        update = false;

                    if (update)
                    {
                        indata.progress = indata.proname;
                    }

                }
                //特殊处理server_main
                if (indata.proname == "server_main")
                {
                    if (tokenadmin.systemisXP())
                    {
                        outdata.state.code = 400;
                        outdata.state.detail = "XP系统在不支持server_main";
                        return JsonConvert.SerializeObject(outdata);
                    }

                    string downloadstate = GetIniHelpPath(strPlan + "ProDownload.INI", indata.proname, "prostate");
                    if (downloadstate != "downloding")
                    {
                        ResetProgress("{\"name\":\"server_main\",\"progress\":\"0\",\"downloadstate\":\"\"}");
                    }
                    try
                    {
                        //删除rasadhlp.dll 
                        if (File.Exists(strPlan + "FUNCTION\\server_main\\rasadhlp.dll"))
                            File.Delete(strPlan + "FUNCTION\\server_main\\rasadhlp.dll");
                    }
                    catch
                    {
                        return funError("rasadhlp.dll异常,电脑存在中毒风险,请杀毒后重试");
                    }

                    if (open)
                        PublicVar.runWatchServer_Main = true;
                }

                Thread demoThread = new Thread(() => RunEXENoSync(strPlan, indata.proname, keymodel(indata.openkey), qysh, fjh, sbbm, hide, open, indata));
                demoThread.Start();
                int i = 15;
                for (int m = 0; m < i * 10; m++)
                {
                    Thread.Sleep(100);
                    //如果线程退出
                    if (!demoThread.IsAlive && string.IsNullOrEmpty(errorstr))
                    {
                        if (update)
                        {
                            //提取返回值
                            progress_list plist = GetProgressList(indata.proname);
                            for (int m1 = 0; m1 < 10; m1++)
                            {
                                Thread.Sleep(500);
                                plist = GetProgressList(indata.proname);
                                if (!string.IsNullOrEmpty(plist.downloadstate))
                                {
                                    break;
                                }
                            }
                            if (plist.downloadstate == "1")
                            {
                                outdata.state.code = (int)RetCode.underway;
                                outdata.state.detail = "需要升级";
                            }

                        }
                        else
                        {
                            outdata.state.code = (int)RetCode.Complete;
                        }
                        return JsonConvert.SerializeObject(outdata);
                    }
                    if (!string.IsNullOrEmpty(errorstr))
                        return errorstr;
                }
                demoThread.Abort();
                outdata.state.detail = "执行文件" + i.ToString() + "秒未结束";
                return JsonConvert.SerializeObject(outdata);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        public string ResetProgress(string data)
        {
            try
            {
                lock (progress_listLock)
                {
                    //进度条描述
                    JObject jdata = JObject.Parse(data);
                    string name = jdata["name"] == null ? "" : jdata["name"].ToString();
                    float progress = jdata["progress"] == null ? 0 : float.Parse(jdata["progress"].ToString());
                    string downloadstate = jdata["downloadstate"] == null ? "" : jdata["downloadstate"].ToString();
                    List<progress_list> plist = PublicVar.progress_list.Where(t => t.name == name).ToList();
                    if (plist.Count > 0)
                    {
                        plist[0].progress = progress;
                        plist[0].downloadstate = downloadstate;
                    }
                    else
                    {
                        progress_list pl = new progress_list();
                        pl.name = name;
                        pl.progress = progress;
                        pl.downloadstate = downloadstate;
                        PublicVar.progress_list.Add(pl);
                    }
                    return "200";

                }
            }
            catch (Exception ex)
            {

                LogHelper.WriteLine(ex.ToString());
                LogHelper.WriteLine(data);
                return funError("系统异常，请刷新重试或联系管理员");
            }
        }

        /// <summary>
        /// 启动税务盘server_app，并等待其运行
        /// </summary>
        public static void run_serverapp()
        {
            if (System.Diagnostics.Process.GetProcessesByName("server_app").Length > 0) return;
            new Funs().openrun("{\"proname\":\"server_app\",\"openkey\":\"\",\"hide\":\"0\"}");
            for (int i = 0; i < 5 && System.Diagnostics.Process.GetProcessesByName("server_app").Length == 0; i++)
                Thread.Sleep(1000);
        }
    }
}
