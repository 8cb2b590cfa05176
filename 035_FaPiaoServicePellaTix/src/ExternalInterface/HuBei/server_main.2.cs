/*
 * Keeps a local helper executable running and forwards JSON requests to it over HTTP. Settings
 * come lazily from ini files and are cached in static fields. update() compares the version in
 * VerBDFW.ini with the local Version.txt; when the published one is newer, a background task
 * downloads, verifies and unzips a package and reports through the shared progress field. RunWatch
 * runs that update once, then checks liveness and restarts the process while runWatchServer_Main
 * is true. main() starts the process on demand when that flag is off and posts each request
 * through post().
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Compress;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using FaPiaoService.PellaTix.CommonBase.Web;
using FaPiaoService.PellaTix.ExternalInterface.HeBei;
using FaPiaoService.PellaTix.InternalInterface;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static FaPiaoService.PellaTix.StrategyFunction.Function.init;

namespace FaPiaoService.PellaTix.ExternalInterface.HuBei
{
    /// <summary>
    /// 湖北服务调用接口
    /// </summary>
    public static class server_main
    {
        private static string LogFileName = "server_main";

        /// <summary>
        /// Reads a key from the [server_main] section of config.ini in the application base
        /// directory. A missing file, or any exception (which is logged), gives back defule.
        /// </summary>
        private static string ini(string name, string defule)
        {
            try
            {
                string inipath = AppDomain.CurrentDomain.BaseDirectory + ("config.ini");
                if (File.Exists(inipath))
                {
                    var inilg = new IniFile(inipath);
                    return inilg.ReadString("server_main", name, defule);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
            }
            return defule;
        }

        /// <summary>
        /// Same lookup as ini(), but against VerBDFW.ini, which holds the published version read by
        /// bdfwVer.
        /// </summary>
        private static string BDFWini(string name, string defule)
        {
            try
            {
                string inipath = AppDomain.CurrentDomain.BaseDirectory + ("VerBDFW.ini");
                if (File.Exists(inipath))
                {
                    var inilg = new IniFile(inipath);
                    return inilg.ReadString("server_main", name, defule);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
            }
            return defule;
        }

        private static string cntaxLocalurl_ = "";
        /// <summary>
        /// Local endpoint of the helper. The ini is consulted only while the cached value is empty,
        /// so once a non-empty value is cached, later edits to config.ini are not seen while the
        /// process runs.
        /// </summary>
        private static string cntaxlocalurl
        {
            get {
                var value = "http://127.0.0.1:24701/post";
                if (string.IsNullOrEmpty(cntaxLocalurl_))
                {
                    cntaxLocalurl_ = ini("url", value);
                }
                // Covers an existing key with an empty value, so callers never get an empty URL.
                if (string.IsNullOrEmpty(cntaxLocalurl_)) cntaxLocalurl_ = value;
                return cntaxLocalurl_;
                
            }
            
        }

        private static string server_mainName_ = "";
        /// <summary>
        /// Executable file name, cached the same way. It builds the launch path and, without its
        /// extension, is the process name used for kill and existence checks.
        /// </summary>
        private static string server_mainName
        {
            get
            {
                string filename = "server_main.exe";
                if (string.IsNullOrEmpty(server_mainName_))
                {
                    server_mainName_ = ini("exe", filename);
                }
                if (string.IsNullOrEmpty(server_mainName_)) server_mainName_ = filename;
                return server_mainName_;
                
            }
        }

        private static string server_mainPath_ = "";
        /// <summary>
        /// Read by RunWatch and main(). While it is true, RunWatch health-checks the process and
        /// main() skips its own start attempt. RunWatch clears it after a failed check, a restart
        /// and a second failed check.
        /// </summary>
        public static bool runWatchServer_Main = false;
        private static string server_mainPath
        {
            get
            {
                var path = @"\server_main";
                if (string.IsNullOrEmpty(server_mainPath_))
                {
                    server_mainPath_ = ini("path", path);
                }
                if (string.IsNullOrEmpty(server_mainPath_)) server_mainPath_ = path;
                // Appends the configured subfolder to the base directory with trailing backslashes
                // trimmed. For example, base "C:\app\" and the default "\server_main" give
                // "C:\app\server_main", so a configured value needs its own leading backslash.
                return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(@"\".ToCharArray()) + server_mainPath_;
                
            }
        }

        private static string urlbase_ = "";
        /// <summary>
        /// Remote root folder for update packages, cached like the other settings.
        /// </summary>
        private static string urlbase
        {
            get
            {
                string urlbase = "http://downloads.example/rjxz/BDFW/server_main";
                if (string.IsNullOrEmpty(urlbase_))
                {
                    urlbase_ = ini("urlbase", urlbase);
                }
                if (string.IsNullOrEmpty(urlbase_)) urlbase_ = urlbase;
                return urlbase_;
            }
        }


        /// <summary>
        /// 取外部最新版本号
        /// </summary>
        private static string bdfwVer_ = "";
        /// <summary>
        /// Published version, "2.00" when VerBDFW.ini or its key is absent. It also forms part of
        /// the download folder name in update().
        /// </summary>
        private static string bdfwVer
        {
            get
            {
                
                string url = "2.00";
                if (string.IsNullOrEmpty(bdfwVer_))
                {
                    bdfwVer_ = BDFWini("ver", url);
                }
                if (string.IsNullOrEmpty(bdfwVer_)) bdfwVer_ = url;
                return bdfwVer_;
            }
        }

        /// <summary>
        /// 取本地server_main版本
        /// </summary>
        private static string verthis
        {
            get
            {
                // The file text is returned untrimmed (update() trims it before parsing), and
                // "1.00" stands in when no Version.txt exists.
                string path = server_mainPath + @"\Version.txt";
                if (File.Exists(path)) return File.ReadAllText(path);
                else return "1.00";
            }
        }

        /// <summary>
        /// 本地server_main存在
        /// </summary>
        private static bool server_mainisExcise()
        {
            // Checks only the primary install path, not the FUNCTION fallback that run_server_main
            // also tries.
            string path = server_mainPath + @"\" + server_mainName;
            return File.Exists(path);
        }

        /// <summary>
        /// 服务是否活动中
        /// </summary>
        /// <returns></returns>
        private static bool server_mainisAlive()
        {
            // Any response counts as alive: post() returns "10000" without looking at the body, so
            // this request with an empty jk_name only has to reach the endpoint within 2 seconds.
            string data = "{\"jk_name\":\"\"}";
            try
            {
                string msg = "";
                string out_data = "";
                var code = post(data,ref out_data,ref msg, 2000);
                return code == "10000" && msg ==""; //能连接就算启动成功了
            }
            catch(Exception)
            {
                return false;
            }
            
        }
        
        /// <summary>
        /// Does nothing on XP or when the endpoint already answers. Otherwise it launches the
        /// executable and blocks the caller for up to about 20 seconds, polling once a second until
        /// the endpoint answers.
        /// </summary>
        private static void run_server_main()
        {
            if (!ConfigAdmin.systemisXP())
            {
                if (!server_mainisAlive())
                {
                    //启动服务
                    string run_exe = server_mainPath + "\\" + server_mainName;
                    LogHelper.Debug(LogFileName, run_exe);
                    if (File.Exists(run_exe))
                    {
                        ProcessHelper.RunAsync(run_exe, null, true);
                    }
                    else
                    {
                        // Fallback location: every occurrence of "server_main" in the full path,
                        // including any in the base directory, becomes FUNCTION\server_main. If
                        // neither file exists nothing is launched, but the polling loop below
                        // still runs its full course.
                        run_exe = server_mainPath.Replace("server_main", @"FUNCTION\server_main") + "\\" + server_mainName;
                        LogHelper.Debug(LogFileName, run_exe);
                        if (File.Exists(run_exe))
                        {
                            ProcessHelper.RunAsync(run_exe, null, true);
                        }
                    }
                    //连接确保启动成功
                    for (int i = 0; i < 20; i++)
                    {
                        Thread.Sleep(1000);
                        if (server_mainisAlive())
                        {
                            LogHelper.Debug(LogFileName, "server_mainisAlive=》已启动");
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Kills by the process name taken from server_mainName without its extension.
        /// </summary>
        private static void kill_server_main()
        {
            //关闭服务
           ProcessHelper.Kill(Path.GetFileNameWithoutExtension(server_mainName));
        }

        /// <summary>
        /// Shared update progress from 0 to 1. A value of 1 means idle or finished; anything below
        /// 1 means an update task is running. The task sets it back to 1 when it ends, whether it
        /// succeeds or an exception is logged.
        /// </summary>
        public static double progress = 1;

        //释放函数
        public static double update()
        {
            

            // While an update runs, repeated calls return its current progress instead of starting
            // a second task.
            if (progress < 1) return progress;
            else
            {
                // Versions compare as decimals in the invariant culture: "2.00" against a local
                // "1.00" starts an update, while "2.00" against "2.00" does not. Non-numeric text
                // makes decimal.Parse throw to the caller.
                if (decimal.Parse(bdfwVer.Trim(), CultureInfo.InvariantCulture) > decimal.Parse(verthis.Trim(), CultureInfo.InvariantCulture))
                {
                    // Set to 0 before the task starts, so later calls take the early return above.
                    progress = 0;
                    
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                        var tmp = AppDomain.CurrentDomain.BaseDirectory + @"temp\temp_server_main";
                        // Dots in the version become underscores in the folder name, e.g. "2.00"
                        // gives ".../server_main_2_00/server_main.zip". A data.txt in the same
                        // folder carries the expected ZIPmd5.
                        string url = urlbase + "/server_main_" +bdfwVer.Replace(".", "_") + "/server_main.zip";
                        string app_url_json = urlbase + "/server_main_" + bdfwVer.Replace(".", "_") + "/data.txt";
                        var DownloadPath = Download(url, tmp);
                        bool md5ok = false;
                        // At most two passes. A hash mismatch deletes the file and downloads it
                        // again without updating progress, and the next pass checks that copy.
                        // md5ok ends true only when data.txt supplies a hash and the file matches
                        // it; a missing hash breaks out with md5ok false, so nothing is installed.
                        // An empty HttpGet result makes JObject.Parse throw, which is logged, and
                        // the loop moves on.
                        for (var i=0;i< 2; i++)
                        {
                            // The URL returned by ixratraDomain.download_wwwChange on each pass is
                            // the one the re-download below uses.
                            url = ixratraDomain.download_wwwChange(url);
                            if (System.IO.File.Exists(DownloadPath))
                            {
                                try
                                {//下载文件md5检验
                                    var data_json = HttpGet(app_url_json);
                                    var drequest = JObject.Parse(data_json);
                                    var sZIPmd5 = drequest["ZIPmd5"] == null ? "" : drequest["ZIPmd5"].ToString();
                                    var nowmd5 = MD5Helper.ComputeFileHashHex(DownloadPath);
                                    if (sZIPmd5 != "" && nowmd5 != sZIPmd5)
                                    {
                                        LogHelper.Log(LogFileName, "md5不一致，下载文件内容缺失");
                                        md5ok = false;
                                        System.IO.File.Delete(DownloadPath);
                                        DownloadPath = Download(url, tmp, false);
                                    }
                                    else
                                    {
                                        md5ok = sZIPmd5 != "";
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.Log(LogFileName, ex.ToString());
                                }
                            }
                        }
                        
                        // Whether the service answered before the update decides whether it is
                        // started again afterward.
                        bool exciseserver = server_mainisAlive();
                        // Only a verified package is installed. Every process with the service's
                        // name is killed in a loop until none remains, and then the archive is
                        // extracted over server_mainPath.
                        if (md5ok && System.IO.File.Exists(DownloadPath))
                        {
                            //先杀进程
                            while (ProcessHelper.AppExists(Path.GetFileNameWithoutExtension(server_mainName)))
                            {
                                kill_server_main();
                            }
                            //解压到目标文件夹(addFolderName表示是否在解压路径中创建压缩文件夹同名目录)
                            ZipHelper.UnZip(DownloadPath, server_mainPath, "", true);
                        }
                        if (exciseserver) run_server_main();
                        progress = 1;
                        try
                        {
                            // Removes the temporary download folder; failures here are ignored.
                            if (Directory.Exists(tmp))
                            {
                                Directory.Delete(tmp, true);
                            }
                        }
                        catch
                        {
                        }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Log(LogFileName, ex.ToString());
                            progress = 1;
                        }
                    });
                }
                return progress;
            }
        }
        

        /// <summary>
        /// Starts the transfer through the response's download extension, then polls getprogress
        /// every 500 ms until it reports 1, blocking the calling thread until then. With guanlian
        /// true, values below 1 are copied into progress for callers of update().
        /// </summary>
        private static string Download(string url, string DownloadPath, bool guanlian=true)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            httpWebRequest.Method = "get";
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponseSwitch();
            string DPath = httpWebResponse.download(DownloadPath);
            double aprogress = httpWebResponse.getprogress();
            while (aprogress < 1)
            {
                Thread.Sleep(500);
                aprogress = httpWebResponse.getprogress();
                if(guanlian && aprogress < 1) progress = aprogress;
            }
            return DPath;
        }
        
        /// <summary>
        /// 进程监控-保持server_main一直存在
        /// </summary>
        public static void RunWatch()
        {
            try
            {
                
                // On XP nothing starts. Elsewhere a background loop with no exit condition runs
                // update() once, then wakes every 25 seconds (plus up to 10 s of checks) and
                // health-checks only while runWatchServer_Main is true.
                if (!ConfigAdmin.systemisXP())
                {
                    Task.Factory.StartNew(() =>
                    {
                        update();
                        while (true){
                            if (runWatchServer_Main)
                            {
                                // The first failed check kills and restarts the process. If the
                                // check 5 s later also fails, watching is switched off, and the
                                // loop only sleeps until runWatchServer_Main is set true again.
                                for (int i = 0; i < 2; i++)
                                {
                                    Thread.Sleep(5000);
                                    if (server_mainisAlive())
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (i >= 1)
                                        {
                                            runWatchServer_Main = false;
                                            break;
                                        }
                                        kill_server_main();
                                        LogHelper.Log(LogFileName, "杀死server_main" + i.ToString() + "次");
                                        run_server_main();
                                    }
                                }
                            }
                            Thread.Sleep(25000);
                        }
                        
                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
            }
        }
        
        #region 请求服务
        /// <summary>
        /// 调用服务入口
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string main(string data,out string out_data,out string msg)
        {
            // With the watcher off, each request makes sure the process runs, which can block for
            // up to about 20 s when it must be started.
            if (!runWatchServer_Main) run_server_main();
            
            msg = "";out_data = "";
            LogHelper.Debug(LogFileName, "post发送=》" + data);
            
            string CODE = post(data,ref out_data,ref msg);
            // Only a reachable endpoint gets a second check. When the request's nsrsbh field is
            // present and Register.is_sq rejects the response for it, one more post is sent and
            // its result is returned as is. data must be JSON here, or JObject.Parse throws to the
            // caller.
            if (CODE == "10000")
            {
                //返回验证
                JObject drequest = JObject.Parse(data);
                var nsrsbh = drequest["nsrsbh"] == null ? "" : drequest["nsrsbh"].ToString();
                if (nsrsbh!= "" && !Register.is_sq(out_data,nsrsbh))
                {
                    CODE = post(data, ref out_data, ref msg);
                }
            }
            return CODE;
            
        }

        private static string GetResponse(HttpWebRequest httpWebRequest)
        {
            // Decompression is enabled before the response is fetched, so gzip or deflate bodies
            // arrive already decoded.
            httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponseSwitch())
            {
            // The response charset is used only when Content-Type mentions one; otherwise the body
            // is read as UTF-8.
            string contentEncoding = httpWebResponse.ContentType != null && httpWebResponse.ContentType.ToLower().Contains("charset") ? httpWebResponse.CharacterSet : "";
            if (contentEncoding == null || contentEncoding.Length < 1)
            {
                contentEncoding = "UTF-8";
            }
            using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding)))
            {
            return streamReader.ReadToEnd();
            }
            }
        }


        public static string HttpGet(string Url)
        {
            HttpWebRequest request;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(Url);
                request.Accept = "*/*";
                request.Method = "GET";
                // Any failure is logged and gives an empty string, so callers cannot tell an empty
                // body from an error.
                request.Timeout = 600000;//超时时间
                return GetResponse(request);
            }
            catch(Exception ex)
            {
                LogHelper.Log(LogFileName, ex.ToString());
            }
            return "";
        }

        /// <summary>
        /// 通信通行证platform获取表服务-post配合
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static string post(string data,ref string out_data,ref string msg,int Timeout = 600000)
        {
            // Any response read without an exception yields "10000", with the body in out_data.
            // Any exception (connection, timeout, read) yields "40000", with its text in msg. The
            // default timeout is 600000 ms.
            try
            {
                HttpWebRequest request;
                request = (HttpWebRequest)WebRequest.Create(cntaxlocalurl);
                request.Accept = "*/*";
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = Timeout;//超时时间
                // The JSON body is sent as UTF-8.
                byte[] postData = Encoding.UTF8.GetBytes(data);
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(postData, 0, postData.Length);
                }
                out_data = GetResponse(request);
                return "10000";
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogFileName, "server_main异常=》"+ ex.ToString());
                msg = ex.ToString();
                return "40000";
            }
        }

        #endregion
    }
}
