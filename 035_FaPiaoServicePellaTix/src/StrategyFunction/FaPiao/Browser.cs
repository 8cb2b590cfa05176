/*
 * The plug-in browser (plug\365WebBrowser): its install from the full package, its update through
 * the packages staged in plug\365WebBrowser\download (moved in when it isn't running), its start
 * with the caller's request, and the auto-login scripts: ShenCheng_js fills the template of an
 * aout_login type with the caller's values. The templates come from the configuration server
 * (config.ini [dqbm] urlbase_config, aout_login/aout_login.txt, base64 JSON
 * {type:{url, js, jslist:[{url, js, state}], cookie:[{domain, name, value}]}}), kept in aout_login_
 * until the service clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using FaPiaoService.PellaTix.Common;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.StrategyFunction.FaPiao
{
    class Browser
    {
        static string LogFileName = "Browser";
        public static string aout_login_ = "";
        public string exe = "";

        static string filePath = "365WebBrowser";
        static string SrcPath = AppDomain.CurrentDomain.BaseDirectory + "plug\\" + filePath;
        static string DownPath = SrcPath + "\\download";
        static string Url = "http://download.vendor-cdn.example/rjxz/APP365/YCSFW/365WebBrowser/";
        static readonly object lock_upver = new object();

        /// <summary>
        /// Installs the browser where needed and starts it with reqStr; respStr names the progress.
        /// </summary>
        public static string main(string reqStr, out string respStr, out string errMsg)
        {
            errMsg = "";
            respStr = "";
            try
            {
                Browser req = JsonConvert.DeserializeObject<Browser>(reqStr);
                progress progress = progressAdmin.new_progress(out respStr);
                progress.proId = "12";
                progress.proSum = 2;
                respStr = "{\"progress_id\":\"" + respStr + "\"}";
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        if (install(req, ref progress))
                        {
                            progress.proNow++;
                            if (ProcessHelper.RunAsync(SrcPath + "\\" + filePath + ".exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(reqStr)), false))
                                progress.proNow++;
                            else
                            {
                                progress.error = true;
                                progress.errorcode = "40121";
                                progress.errormsg = "打开软件失败";
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        progress.error = true;
                        progress.errorcode = "49000";
                        progress.errormsg = e.ToString();
                    }
                    progress.over();
                    upver();
                });
                return "10000";
            }
            catch
            {
                errMsg = "参数错误";
                return "49000";
            }
        }

        /// <summary>
        /// Moves a staged update in, then installs the full package when the browser is missing.
        /// </summary>
        public static bool install(Browser req, ref progress progress)
        {
            KillProInstall();
            if (ishave()) return true;
            LogHelper.Log(LogFileName, "未安装浏览器，下载全量包");
            new browser().Update();
            if (ishave()) return true;
            progress.error = true;
            progress.errorcode = "40111";
            progress.errormsg = "下载全量包失败";
            return false;
        }

        public static void upver()
        {
            lock (lock_upver)
            {
                if (ishave()) new browser().Update();
            }
        }

        /// <summary>
        /// Moves a staged update into the browser's folder, ending the browser first.
        /// </summary>
        public static bool KillProInstall()
        {
            try
            {
                lock (lock_upver)
                {
                    if (!File.Exists(DownPath + "\\Version.txt")) return true;
                    if (ProcessHelper.AppExists(filePath)) ProcessHelper.Kill(filePath);
                    if (!DirectoryHelp.copyDirectory(DownPath, SrcPath)) return false;
                    DirectoryHelp.delFile(DownPath);
                }
                return true;
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
                return false;
            }
        }

        static bool ishave()
        {
            return File.Exists(SrcPath + "\\" + filePath + ".exe") && File.Exists(SrcPath + "\\Version.txt");
        }

        /// <summary>
        /// Fills the auto-login template of jo.aout_login.type with the values of jo.aout_login.val
        /// (each key of val is replaced by its value); jslist's scripts come back base64. err holds
        /// the jslist on success, else why it failed.
        /// </summary>
        public static bool ShenCheng_js(string json, ref string url, ref string js, ref string err, ref string cookie)
        {
            try
            {
                JObject jo = JObject.Parse(json);
                string type = jo["aout_login"]["type"].ToString();
                if (aout_login_ == "")
                    aout_login_ = Https.http_cul_htxx_config(upLoadInfo.dqbmConfig("urlbase_config") + "/aout_login/aout_login.txt");
                JToken template = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(aout_login_)))[type];
                if (template == null)
                {
                    err = "不支持的登录类型:" + type;
                    return false;
                }
                string text = template.ToString(Formatting.None);
                if (jo["aout_login"]["val"] is JObject)
                {
                    foreach (JProperty prop in ((JObject)jo["aout_login"]["val"]).Properties())
                    {
                        string value = JsonConvert.ToString(prop.Value.ToString());
                        text = text.Replace(prop.Name, value.Substring(1, value.Length - 2));
                    }
                }
                JObject filled = JObject.Parse(text);
                url = filled["url"].ToString();
                js = filled["js"].ToString();
                foreach (JToken item in filled["jslist"])
                    item["js"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(item["js"].ToString()));
                err = filled["jslist"].ToString(Formatting.None);
                cookie = filled["cookie"].ToString(Formatting.None);
                return true;
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
                err = "生成自动登录脚本失败";
                return false;
            }
        }

        static JObject get_information()
        {
            try
            {
                System.Net.HttpWebRequest request = System.Net.HttpWebRequestExtension.Create(Url + "data.txt");
                using (System.Net.HttpWebResponse resp = (System.Net.HttpWebResponse)request.GetResponse())
                    return JObject.Parse(System.Net.HttpWebResponseExtension.GetResponseString(resp));
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.Message);
                return null;
            }
        }

        /// <summary>
        /// The browser's packages (data.txt: ver, ZIPmd5, UPmd5): the full package Browser.zip
        /// unpacked in place where it isn't installed, else the update BrowserUp.zip staged in
        /// download.
        /// </summary>
        public class browser : ZipManager
        {
            JObject information = get_information();
            bool installed = ishave();

            public browser()
            {
                if (installed) StartType = StartType.NextReplace;
            }
            protected override string MainExeInnerPath
            {
                get { return filePath + ".exe"; }
            }
            protected override string LastVersion
            {
                get { return information == null ? "0" : information["ver"].ToString(); }
            }
            protected override string CurVersion
            {
                get
                {
                    if (!installed) return "0";
                    if (File.Exists(DownPath + "\\Version.txt")) return File.ReadAllText(DownPath + "\\Version.txt");
                    return File.ReadAllText(SrcPath + "\\Version.txt");
                }
            }
            protected override List<object> InformaTion
            {
                get
                {
                    return new List<object> { new InformationZip {
                        DownloadUrl = Url + (installed ? "BrowserUp.zip" : "Browser.zip"),
                        DownZipFileMd5 = information[installed ? "UPmd5" : "ZIPmd5"].ToString() } };
                }
            }
            protected override string InstallPath
            {
                get { return SrcPath; }
            }
            protected override string ReplacePath
            {
                get { return DownPath; }
            }
        }
    }
}
