using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.InternalInterface;
using FaPiaoService;
using FaPiaoService.PellaTix.CommonBase.Compress;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using System.Net;
using System.Web;
using FaPiaoService.PellaTix.Common;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;
using FaPiaoService.PellaTix.InternalInterface.QDPT;

namespace FaPiaoService.PellaTix.StrategyFunction.FaPiao
{
    class BrowserQT
    {
        static string LogFileName = "BrowserQT";
        static List<string> pipe_ids = new List<string> { };
        private static bool open_quick(string arg)
        {
            bool err = false;
            lock (lock_open_quick)
            {
                if (pipe_ids.Count > 0)
                {
                    string pipe_id = pipe_ids[0];
                    pipe_ids.Remove(pipe_id);
                    string respStr;
                    HTTPHelper.NamedPipeRequest(arg, out respStr, ".", pipe_id);
                    LogHelper.Log(LogFileName, pipe_id + "=>" + respStr);
                    err = true;
                }
            }
            return err;
        }
        static object lock_open_quick = new object();
        static DateTime cf_time = DateTime.Now;
        static int cf_count = 0;
        static string cf_jslist = "";
        private static void ZDY_js(string reqStr, ref BrowserQT req)
        {
            JObject jo = JObject.Parse(reqStr);
            if (jo["aout_login"] != null)
            {
                string type = jo["aout_login"]["type"].ToString();
                string val = jo["aout_login"]["val"].ToString();
                if (type == "newDZSWJ_home")
                {
                    string _qysh_2024_ = jo["aout_login"]["val"]["_qysh_2024_"].ToString();
                    string _acnt_2024_ = jo["aout_login"]["val"]["_acnt_2024_"].ToString();
                    string _type_2024_ = jo["aout_login"]["val"]["_type_2024_"].ToString();
                    if (_type_2024_ != "97") _type_2024_ = "98";

                    LogHelper.Log(LogFileName, type + "=>" + _qysh_2024_ + _acnt_2024_ + _type_2024_);

                    string errmsg, server;
                    string inStr = "{\"func\":\"userinfo\",\"dlfs\":\"1\",\"params\":{\"qysh\":\""
                        + _qysh_2024_ + "\",\"account\":\"" + _acnt_2024_ + "\",\"type\":\"" + _type_2024_ + "\",\"encode\":true}}";
                    string errcode = QDPTAPI.InvokeLogin(inStr, out errmsg, out server);
                    if (errcode != "10000")
                    {
                        LogHelper.Log(LogFileName, "userinfo报错=>" + errmsg);
                        return;
                    }
                    jo["aout_login"]["val"]["_userinfo_2024_"] = errmsg;
                    var lc = new LoginCache();
                    lc.qysh = _qysh_2024_;
                    QDPTIterface.GetQyxx_local_first(_qysh_2024_ + _acnt_2024_ + _type_2024_, ref lc);

                    if (jo["aout_login"]["val"]["_poen_url_2024_"] == null)
                    {
                        inStr = "{\"isBatch\":true,\"func\":\"Login\",\"real\":false,\"dlfs\":\"5\",\"params\":{\"qysh\":\"" + _qysh_2024_ + "\",\"account\":\"" + _acnt_2024_ + "\",\"pwd\":" + JsonConvert.SerializeObject(lc.pwd) + ",\"dqbm\":\"" + lc.RegionCode + "\",\"type\":\"" + _type_2024_ + "\"}}";
                        errcode = QDPTAPI.InvokeLogin(inStr, out errmsg, out server);
                        if (errcode != "10000")
                        {
                            LogHelper.Log(LogFileName, "获取新电局地址报错=>" + errmsg);
                            return;
                        }
                        jo["aout_login"]["val"]["_poen_url_2024_"] = errmsg;
                    }
                    else
                    {
                        if (jo["aout_login"]["val"]["_2025_url_host_"] != null)
                        {
                            string newhost = "https://";
                            switch (jo["aout_login"]["val"]["_2025_url_host_"].ToString())
                            {
                                case "etax":
                                    newhost += lc.etax_host;
                                    break;
                                case "dppt":
                                    newhost += "dppt." + lc.RegionName + ".chinatax.gov.cn:8443";
                                    break;
                                case "tpass":
                                    newhost += "tpass." + lc.RegionName + ".chinatax.gov.cn:8443";
                                    break;
                            }
                            string oldurl = jo["aout_login"]["val"]["_poen_url_2024_"].ToString();
                            if (oldurl.ToLower().StartsWith("https://"))
                            {
                                var oldurls = oldurl.Split('/');
                                oldurl = "";
                                for (int i = 3; i < oldurls.Count(); i++) oldurl += "/" + oldurls[i];
                            }
                            jo["aout_login"]["val"]["_poen_url_2024_"] = newhost + oldurl;
                        }
                    }
                    jo["aout_login"]["val"]["_token_2024_"] = lc.kxtxcatch.access_token;
                    jo["aout_login"]["val"]["_tpass_2024_"] = lc.tpass;
                    jo["aout_login"]["val"]["_dqmc_2024_"] = lc.RegionName;
                    jo["aout_login"]["val"]["_new_key16_2024_"] = lc.kxtxcatch.privkey_datagram;
                    jo["aout_login"]["val"]["_natureuuid_2024_"] = lc.kxtxcatch.natureuuid;
                    if (jo["aout_login"]["val"]["_home_url_2025_"] == null)
                        jo["aout_login"]["val"]["_home_url_2025_"] = "https://" + lc.etax_host;
                    req.dqbm = lc.RegionCode;
                    jo["aout_login"]["val"]["_kx_clientid_2024_"] = lc.X_APP_CLIENTID;
                    val = jo["aout_login"]["val"].ToString();
                }
                string url = "";
                string js = "";
                string err = "";
                string cookie = "";
                if (Browser.ShenCheng_js(jo.ToString(), ref url, ref js, ref err, ref cookie))
                {
                    req.url = url;
                    req.js = js;
                    req.id = "3";
                    req.jslist = JsonConvert.DeserializeObject<List<jslists>>(err);
                    if (req.dqbm == "133")
                    {
                        req.url = "https://tpass.hebei.chinatax.gov.cn:8443/#/login?redirect_uri=https%3A%2F%2Fetax.hebei.chinatax.gov.cn%3A8443%2Fmhzx%2Fapi%2Fmh%2Ftpass%2Fcode&client_id=YOUR_TPASS_CLIENT_ID&response_type=code&state=YOUR_TPASS_STATE&client_pid=YOUR_TPASS_CLIENT_ID";
                        foreach (var jsmx in req.jslist)
                        {
                            if (jsmx.url.StartsWith("tpass."))
                            {
                                req.js = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(jsmx.js));
                                // 河北定制js，获取二维码图片
                                req.js = req.js.Replace("img')!=null){", "img')!=null){alert(document.querySelector('#qrcodeDiv>img').src);");
                                req.jslist.Remove(jsmx);
                                break;
                            }
                        }
                    }
                    req.cookie = JsonConvert.DeserializeObject<List<cookies>>(cookie);
                    req.cookie.Add(new cookies() { domain = "etax.hebei.chinatax.gov.cn", name = "tpass_YOUR_TPASS_CLIENT_ID", value = "" });
                    req.cookie.Add(new cookies() { domain = "tpass.hebei.chinatax.gov.cn", name = "token", value = "" });
                }
            }
        }
        public static string main(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            string err;
            try
            {
                BrowserQT req = JsonConvert.DeserializeObject<BrowserQT>(reqStr);
                // 定制特殊业务
                ZDY_js(reqStr, ref req);
                #region 如果几初期的请求
                progress progress = null;
                progress = progressAdmin.new_progress(out respStr);
                progress.proId = "12";
                progress.proSum++;
                if (req.open)
                {
                    progress.proSum++;
                }
                respStr = "{\"progress_id\":\"" + respStr + "\"}";
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        main(req, ref progress);
                    }
                    catch (Exception e)
                    {
                        progress.error = true;
                        progress.errorcode = "49000";
                        progress.errormsg = e.ToString();
                    }
                    try
                    {
                        if (zipPath != "") { if (File.Exists(zipPath)) File.Delete(zipPath); }
                    }
                    catch (Exception) { }
                    progress.over();
                }); err = "10000";
                #endregion
            }
            catch { errMsg = "参数错误"; err = "49000"; }
            return err;
        }
        public class Setting
        {
            public string titletext = "";
            public string offset_y = "0";
            public string offset_x = "0";
            public string formtext = "";
            public string cpname = "";
        }
        public class cookies
        {
            public string domain = "";
            public string name = "";
            public string value = "";
        }
        public class jslists
        {
            public string url = "";
            public string js = "";
            public string state = "0";
        }
        public string not_admin = "0";
        public string id = "";
        public string size_w = "";
        public string size_h = "";
        public string filepath = "";
        public string exe = "";
        public string url = "";
        public string dqbm = "";
        public string js = "";
        public bool open = true;
        public Setting setting = new Setting();
        public List<cookies> cookie = new List<cookies>();
        public List<jslists> jslist = new List<jslists>();
        public bool autclose = false;
        public bool visible = true;
        public bool quick = false;
        public string pipe_id = "";
        public string filename= "LIST_temp_" + Guid.NewGuid().ToString();

        private static void main(BrowserQT req, ref progress progress)
        {
            #region 安装浏览器
            if (!install(req, ref progress)) return;
            progress.proNow++;
            #endregion
            #region 运行浏览器
            LogHelper.Log(LogFileName, "open?" + req.open.ToString());
            if (req.open)
            {
                if (!run(req, ref progress)) return;
                progress.proNow++;
            }
            #endregion
            progress.over();
            Task.Factory.StartNew(() =>
            {
                try
                {
                    upver();
                }
                catch (Exception e) { LogHelper.Log(LogFileName, e.ToString()); };
            });

        }

        public static bool install(BrowserQT req, ref progress progress)
        {
            #region 修复操作
            if (!isrun())
            {
                LogHelper.Log(LogFileName, "程序没正在运行");
                lock (lock_upver)
                {
                    if (File.Exists(TempPath + "\\Version.txt"))
                    {
                        if (DirectoryHelp.copyDirectory(TempPath, SrcPath)) DirectoryHelp.delFile(TempPath);
                    }
                }
            }
            #endregion

            LogHelper.Log(LogFileName, "判断是否安装");
            progress i_pro = new progress(progress.getSendid());
            i_pro.proId = "12.1";
            i_pro.proSum = 2;
            progress.Add(i_pro);
            if (!ishave())
            {
                LogHelper.Log(LogFileName, "未安装浏览器");
                #region 如果没安装尝试安装
                try
                {
                    string pan = System.AppDomain.CurrentDomain.BaseDirectory.Split(':')[0];
                    LogHelper.Log(LogFileName, "PAN=>" + pan);
                    System.IO.DriveInfo drive = new System.IO.DriveInfo(pan);
                    long freespace = drive.AvailableFreeSpace;
                    double restSpaceMb = freespace / 1048576.00;
                    if (restSpaceMb < 300)
                    {
                        i_pro.error = true;
                        i_pro.errorcode = "40110";
                        i_pro.errormsg = pan + "盘剩余空间不足，所需300M空间，剩余" + restSpaceMb.ToString("#0") + "M";
                        i_pro.over();
                        return false;
                    }
                }
                catch (Exception e) { LogHelper.Log(LogFileName, e.ToString()); }

                bool isnode = false;
                bool unpack = false;
                #region 下载数据
                var download_pro = new progress(progress.getSendid());
                download_pro.proId = "12.1.1";
                download_pro.proSum = 10000;
                i_pro.Add(download_pro);
                progress unpack_pro;
                while (true)
                {
                    LogHelper.Log(LogFileName, "开始下载");
                    download();
                    LogHelper.Log(LogFileName, "下载中，已建立下载任务，等下载结束");
                    while (download_pro.proNow < download_pro.proSum && !string.IsNullOrEmpty(zipPath))
                    {
                        System.Threading.Thread.Sleep(1000);
                        download_pro.proNow = downloadpro;
                    }
                    LogHelper.Log(LogFileName, "下载结束 zipPath=>" + zipPath);
                    if (!ishave() && !File.Exists(zipPath))
                    {
                        download_pro.errorcode = "40111";
                        download_pro.errormsg = "下载全量包失败";
                        LogHelper.Log(LogFileName, download_pro.errormsg);
                        download_pro.error = true;
                        zipPath = "";
                        return false;
                    }
                    download_pro.over();
                    i_pro.proNow++;
                    #endregion
                    #region 解压数据
                    unpack_pro = new progress(progress.getSendid());
                    unpack_pro.proId = "12.1.2";
                    unpack_pro.proSum = 2;
                    i_pro.Add(unpack_pro);
                    LogHelper.Log(LogFileName, "准备解压");
                    if (File.Exists(zipPath))
                    {
                        JObject jo = get_information();
                        string md5 = (jo == null ? "" : jo["ZIPmd5"].ToString());
                        LogHelper.Log(LogFileName, "网络MD5=>" + md5);
                        Thread.Sleep(1000);
                        string downloadzipPath_md5 = "";
                        try
                        {
                            downloadzipPath_md5 = MD5Helper.ComputeFileHashHex(zipPath);
                            LogHelper.Log(LogFileName, "下载MD5=>" + downloadzipPath_md5.ToLower());
                        }
                        catch (Exception e) { LogHelper.Log(LogFileName, e.ToString()); }
                        if (md5 != "")
                        {
                            LogHelper.Log(LogFileName, "校验MD5");
                            if (md5.ToUpper() != downloadzipPath_md5.ToUpper())
                            {
                                LogHelper.Log(LogFileName, "校验失败");
                                if (isnode)
                                {
                                    LogHelper.Log(LogFileName, "已切换还是失败");
                                    unpack_pro.errorcode = "40111";
                                    unpack_pro.errormsg = "下载全量包校验失败";
                                    unpack_pro.error = true;
                                    try
                                    {
                                        if (File.Exists(zipPath)) File.Delete(zipPath);
                                    }
                                    catch (Exception e) { LogHelper.Log(LogFileName, e.ToString()); }
                                    zipPath = "";
                                    return false;
                                }
                                LogHelper.Log(LogFileName, "切换url重新下载");
                                isnode = true;
                                zipPath = "";
                                downloadpro = 0;
                                download_url = url_change(download_url);
                                download_pro.proNow = 0;
                                i_pro.proNow--;
                            }
                            else
                            {
                                LogHelper.Log(LogFileName, "校验成功");
                                unpack = true;
                                break;
                            }
                        }
                        else
                        {
                            unpack = true;
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                if (unpack)
                {
                    unpack_pro.proNow++;
                    try
                    {
                        LogHelper.Log(LogFileName, "准备解压");
                        ZipHelper.UnZip(zipPath, SrcPath, "", true);
                        LogHelper.Log(LogFileName, "解压完成");
                        File.Delete(zipPath);
                        LogHelper.Log(LogFileName, "已删除压缩包");
                    }
                    catch (Exception e) { LogHelper.Log(LogFileName, e.ToString()); }
                    unpack_pro.proNow++;
                }
                #endregion
                unpack_pro.over();
                i_pro.proNow++;
                #endregion
            }
            i_pro.over();
            return true;
        }
        static string plugPath = "plugQT";
        static string filePath = "365WebBrowserQT";
        static string TempPath = AppDomain.CurrentDomain.BaseDirectory + "temp\\" + filePath;
        static string SrcPath = AppDomain.CurrentDomain.BaseDirectory + plugPath + "\\" + filePath;
        public static bool KillProInstall()
        {
            try
            {
                lock (lock_upver)
                {
                    if (File.Exists(TempPath + "\\Version.txt"))
                    {
                        if (isrun())
                        {
                            ProcessHelper.Kill(filePath);
                        }
                        int i = 10;
                        do
                        {
                            if (DirectoryHelp.copyDirectory(TempPath, SrcPath)) { DirectoryHelp.delFile(TempPath); break; }
                            Thread.Sleep(1000);
                            i--;
                        } while (i > 0);
                    }
                }
                return true;
            }
            catch (Exception) { return false; }
        }
        private static bool run(BrowserQT req, ref progress progress)
        {
            LogHelper.Log(LogFileName, "准备开启");
            progress r_pro = new progress(progress.getSendid());
            r_pro.proId = "12.2";
            r_pro.proSum = 2;
            progress.Add(r_pro);
            progress s_pro = new progress(progress.getSendid());
            s_pro.proId = "12.2.1";
            s_pro.proSum = 1;
            r_pro.Add(s_pro);
            int fromcount = getFromCount(req);

            #region 重复启进程问题
            try
            {
                if (cf_time.AddMinutes(3) > DateTime.Now)
                {
                    string jmd5 = MD5Helper.ComputeUTF8HashHex(JsonConvert.SerializeObject(req.cookie) + JsonConvert.SerializeObject(req.setting));
                    if (cf_jslist == jmd5)
                        cf_count++;
                    cf_jslist = jmd5;
                }
                else
                {
                    cf_count = 0;
                    cf_jslist = "";
                }
                cf_time = DateTime.Now;
                int count = Process.GetProcessesByName("365WebBrowserQT").ToList().Count;
                LogHelper.Log(LogFileName, "数量=>" + count);
                if (count > 50 || cf_count > 1)
                {
                    cf_count = 0;
                    LogHelper.Log(LogFileName, "数量Kill");
                    // 如果连续多次请求间隔区域过短会触发多进程
                    ProcessHelper.Kill("365WebBrowserQT");
                }

            }
            catch (Exception e) { LogHelper.Log(LogFileName, e.ToString()); }
            #endregion
            File.WriteAllText(SrcPath + "\\" + req.filename, JsonConvert.SerializeObject(req.jslist), Encoding.UTF8);
            LogHelper.Debug(LogFileName, "jslist=>" + req.jslist.Count);
            req.jslist = new List<jslists> { };
            string arg = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(req)));
            LogHelper.Log(LogFileName, "arg" + arg.Length);
            bool err = req.quick && open_quick(arg);
            if (!err)
            {
                bool isopen = false;
                if (req.not_admin == "1")
                {
                    isopen = ProcessHelper.RunAsync(SrcPath + "\\" + filePath + ".exe", arg, false);
                }
                else
                {
                    isopen = openrun_new.RunAsync(SrcPath + "\\" + filePath + ".exe", arg, out s_pro.errormsg, true);
                }
                if (!isopen)
                {
                    s_pro.errorcode = "40121";
                    s_pro.errormsg = "打开软件失败";
                    s_pro.error = true;
                    return false;
                }
                zipPath = "";
                s_pro.proNow++;
                s_pro.over();
                r_pro.proNow++;
                progress t_pro = new progress(progress.getSendid());
                t_pro.proId = "12.2.2";
                t_pro.proSum = 1;
                r_pro.Add(t_pro);
                for (int i = 0; i < 100; i++)
                {
                    if (fromcount < getFromCount(req))
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }
                t_pro.proNow++;
                t_pro.over();
            }
            r_pro.proNow++;
            r_pro.over();
            return true;
        }
        private static int getFromCount(BrowserQT req)
        {
            int count = 0;
            foreach (Process thisProc in Process.GetProcesses())
            {
                string formtext = string.IsNullOrEmpty(req.setting.formtext) ? "365WebBrowserQT" : req.setting.formtext;
                if (thisProc.MainWindowTitle == formtext || thisProc.ProcessName == formtext) count++;
            }
            return count;
        }

        static readonly object lock_upver = new object();
        public static void upver()
        {
            lock (lock_upver) { 
                var product = new browserQT();
                product.Update();
                while (true)
                {
                    if (product.RunState == RunState.OK || product.RunState == RunState.NoUp)
                    {
                        break;
                    }
                    else if (product.Faild)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 浏览器是否已安装
        /// </summary>
        /// <returns></returns>
        static bool ishave()
        {
            if (!System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + plugPath)) System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + plugPath);
            if (!System.IO.Directory.Exists(SrcPath)) System.IO.Directory.CreateDirectory(SrcPath);
            return System.IO.File.Exists(SrcPath + "\\libcef.dll");
        }

        public static bool isrun()
        {
            return ProcessHelper.AppExists(filePath);
        }
        static string Url = "http://download.vendor-cdn.example/rjxz/APP365/YCSFW/365WebBrowser/";
        static string download_url = Url + "BrowserQT.zip";
        static string url_change(string url)
        {
            if (url.Contains("download.vendor-cdn.example"))
                return url.Replace("download.vendor-cdn.example", "www.vendor-cdn.example:8080");
            else
                return url.Replace("www.vendor-cdn.example:8080", "download.vendor-cdn.example");
        }

        static string zipPath = "";
        static int downloadpro = 0;
        private static void download()
        {
            LogHelper.Log(LogFileName, "开始下载");
            if (string.IsNullOrEmpty(zipPath))
            {
                for (int i = 0; i < 2; i++)
                {
                    HttpWebRequest request = null;
                    HttpWebResponse resp = null;
                    try
                    {
                        LogHelper.Log(LogFileName, "download_url=>" + download_url);
                        request = HttpWebRequestExtension.Create(download_url);
                        request.Method = "get";
                        request.Timeout = 3600000;
                        request.KeepAlive = true;   //是否保持活动状态

                        resp = (HttpWebResponse)(request.GetResponse());
                        if (resp.StatusCode == HttpStatusCode.OK)
                        {
                            zipPath = resp.download(TempPath);

                            Task.Factory.StartNew(() =>
                            {
                                double progress = resp.getprogress();
                                while (progress < 1)
                                {
                                    Thread.Sleep(1000);
                                    progress = resp.getprogress();
                                    downloadpro = int.Parse((progress * 10000).ToString("#0"));
                                }
                                downloadpro = int.Parse((progress * 10000).ToString("#0"));
                                if (request != null) request.Abort();
                                if (resp != null) resp.Close();
                            });
                            break;
                        }
                        else
                        {
                            download_url = url_change(download_url);
                        }
                    }
                    catch { download_url = url_change(download_url); }
                }
            }
        }
        static JObject get_information_(string url)
        {
            HttpWebRequest request = null;
            HttpWebResponse resp = null;
            try
            {
                request = HttpWebRequestExtension.Create(url);
                request.Method = "GET";
                resp = (HttpWebResponse)request.GetResponseSwitch();
                if (resp.StatusCode == HttpStatusCode.OK)
                {
                    string jsonString = resp.GetResponseString();
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        JObject pv_obj = JObject.Parse(jsonString);
                        return pv_obj;
                    }
                    else return null;
                }
            }
            catch { }
            finally
            {
                if (request != null) request.Abort();
                if (resp != null) resp.Close();
            }
            return null;
        }
        static JObject get_information()
        {
            string url = Url + "dataQT.txt";
            for (int i = 0; i < 2; i++)
            {
                var ml = get_information_(url);
                if (ml == null) url = url_change(url);
                else return ml;
            }
            return null;
        }
        public class browserQT : ZipManager
        {
            List<object> UrlInfomation_ = new List<object>();
            public browserQT()
            {
                StartType = StartType.NextReplace;
            }
            protected override string MainExeInnerPath
            {
                get { return filePath + ".exe"; }
            }
            protected override string LastVersion
            {
                get
                {
                    JObject product = get_information();
                    if (product != null)
                        return product["ver"].ToString();
                    else
                        return "9.99";
                }
            }
            protected override string CurVersion
            {
                get
                {
                    string curUpVersionInfPath = TempPath + "\\Version.txt";
                    if (File.Exists(curUpVersionInfPath))
                    {
                        return File.ReadAllText(curUpVersionInfPath);
                    }
                    else
                    {
                        curUpVersionInfPath = SrcPath + "\\Version.txt";
                        if (File.Exists(curUpVersionInfPath))
                        {
                            return File.ReadAllText(curUpVersionInfPath);
                        }
                        else
                            return "9.99";
                    }
                }
            }
            protected override List<object> InformaTion
            {
                get
                {
                    if (UrlInfomation_.Count > 0)
                        return UrlInfomation_;
                    JObject product = get_information();
                    var ma = new InformationZip();
                    ma.DownZipFileMd5 = product == null ? "" : product["UPmd5"].ToString();
                    ma.DownloadUrl = Url + "BrowserUpQT.zip";
                    UrlInfomation_.Add(ma);
                    return UrlInfomation_;
                }
            }
            protected override string InstallPath
            {
                get { return SrcPath; }
            }
        }
    }
}
