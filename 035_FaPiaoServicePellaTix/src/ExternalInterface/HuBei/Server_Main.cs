/*
 * Reads settings for a helper executable from config.ini, and its target version from VerBDFW.ini,
 * caching each in a static field. It uses them to locate, start, stop and update that executable
 * under the application base directory. update compares the configured version with the installed
 * Version.txt. When the configured one is higher, a background task downloads a zip, checks its
 * MD5 against a JSON data.txt, kills running instances and unzips over the install folder. The
 * static progress field reports that work to callers. The class also holds HTTP helpers, a cached
 * list of interface names fetched from a remote text file with a built-in fallback, and small JSON
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.AccessControl;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Compress;
using FaPiaoService.PellaTix.ExternalInterface.HeBei;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using Newtonsoft.Json.Linq;

namespace FaPiaoService.PellaTix.ExternalInterface.HuBei
{
    public static partial class server_main
    {
        /// <summary>
        /// Reads a key from the [server_main] section of config.ini in the base directory, passing
        /// defule to IniFile.ReadString. defule is also returned when the file is missing or
        /// reading throws; the exception is logged first.
        /// </summary>
        public static string ini(string name, string defule)
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + "config.ini";
                if (File.Exists(path))
                {
                    var ini = new IniFile(path);
                    return ini.ReadString("server_main", name, defule);
                }
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
            return defule;
        }

        /// <summary>
        /// Writes only into an existing config.ini and never creates it. Returns false when the
        /// file is absent or the write throws, and true after a successful WriteInt.
        /// </summary>
        public static bool ini_write(string name, int defule)
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + "config.ini";
                if (File.Exists(path))
                {
                    var ini = new IniFile(path);
                    ini.WriteInt("server_main", name, defule);
                    return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Same lookup as ini but against VerBDFW.ini; here it serves only the bdfwVer property.
        /// </summary>
        private static string BDFWini(string name, string defule)
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + "VerBDFW.ini";
                if (File.Exists(path))
                {
                    var ini = new IniFile(path);
                    return ini.ReadString("server_main", name, defule);
                }
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
            return defule;
        }

        /// <summary>
        /// Log name for every log call in this class except GetResponse, which logs under its own
        /// name.
        /// </summary>
        static string LogFileName = "server_main";
        public static bool runWatchServer_Main = false;

        /// <summary>
        /// Empty means not loaded yet. The getters fill these once and nothing here clears them, so
        /// changes to config.ini are not picked up until the process restarts.
        /// </summary>
        private static string cntaxLocalurl_ = "", server_mainName_ = "", server_mainPath_ = "";
        private static string urlbase_ = "", bdfwVer_ = "";

        private static string num1_ = "", time1_ = "", num2_ = "", time2_ = "";
        private static string cntaxlocalurl
        {
            get
            {
                string str = "http://127.0.0.1:24701/post";
                if (string.IsNullOrEmpty(cntaxLocalurl_))
                {
                    cntaxLocalurl_ = ini("url", str);
                }
                // A key present in the file with an empty value also ends up as the built-in
                // default through this second check.
                if (string.IsNullOrEmpty(cntaxLocalurl_)) cntaxLocalurl_ = str;
                return cntaxLocalurl_;
            }
        }
        private static string server_mainName
        {
            get
            {
                string str = "server_main.exe";
                if (string.IsNullOrEmpty(server_mainName_))
                {
                    server_mainName_ = ini("exe", str);
                }
                if (string.IsNullOrEmpty(server_mainName_)) server_mainName_ = str;
                return server_mainName_;
            }
        }
        /// <summary>
        /// The configured value is appended directly to the base directory with its trailing
        /// backslash removed, so it must begin with a backslash. For example, base "C:\App\" and
        /// the default "\server_main" give "C:\App\server_main". The cache holds only that suffix,
        /// and the full path is rebuilt on each access.
        /// </summary>
        private static string server_mainPath
        {
            get
            {
                string str = "\\server_main";
                if (string.IsNullOrEmpty(server_mainPath_))
                {
                    server_mainPath_ = ini("path", str);
                }
                if (string.IsNullOrEmpty(server_mainPath_)) server_mainPath_ = str;
                return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\') + server_mainPath_;
            }
        }
        /// <summary>
        /// Remote root for updates; update appends a version folder such as "/server_main_2_00" to
        /// it.
        /// </summary>
        private static string urlbase
        {
            get
            {
                string str = "http://www1.vendor.example/rjxz/BDFW/server_main";
                if (string.IsNullOrEmpty(urlbase_))
                {
                    urlbase_ = ini("urlbase", str);
                }
                if (string.IsNullOrEmpty(urlbase_)) urlbase_ = str;
                return urlbase_;
            }
        }

        /// <summary>
        /// Target version read from VerBDFW.ini. update feeds it to double.Parse, so it must be a
        /// number in the current culture's format.
        /// </summary>
        private static string bdfwVer
        {
            get
            {
                string str = "2.00";
                if (string.IsNullOrEmpty(bdfwVer_))
                {
                    bdfwVer_ = BDFWini("ver", str);
                }
                if (string.IsNullOrEmpty(bdfwVer_)) bdfwVer_ = str;
                return bdfwVer_;
            }
        }
        /// <summary>
        /// num1, time1, num2 and time2 follow the same cache-then-default pattern with defaults
        /// "5", "1000", "3" and "1000". They are kept as strings, so any caller must parse them.
        /// </summary>
        private static string num1
        {
            get
            {
                string str = "5";
                if (string.IsNullOrEmpty(num1_))
                {
                    num1_ = ini("num1", str);
                }
                if (string.IsNullOrEmpty(num1_)) num1_ = str;
                return num1_;
            }
        }
        private static string time1
        {
            get
            {
                string str = "1000";
                if (string.IsNullOrEmpty(time1_))
                {
                    time1_ = ini("time1", str);
                }
                if (string.IsNullOrEmpty(time1_)) time1_ = str;
                return time1_;
            }
        }
        private static string num2
        {
            get
            {
                string str = "3";
                if (string.IsNullOrEmpty(num2_))
                {
                    num2_ = ini("num2", str);
                }
                if (string.IsNullOrEmpty(num2_)) num2_ = str;
                return num2_;
            }
        }
        private static string time2
        {
            get
            {
                string str = "1000";
                if (string.IsNullOrEmpty(time2_))
                {
                    time2_ = ini("time2", str);
                }
                if (string.IsNullOrEmpty(time2_)) time2_ = str;
                return time2_;
            }
        }
        /// <summary>
        /// 1.00 means no update is running. update sets it to 0.00 when it starts work, Download
        /// copies intermediate fractions into it, and the update task puts it back to 1.00 at the
        /// end.
        /// </summary>
        public static double progress = 1.00;

        /// <summary>
        /// Installed version, read fresh from Version.txt on every access, or "1.00" when the file
        /// is absent. double.Parse tolerates surrounding whitespace by default, so a trailing
        /// newline in the file does not break the comparison in update.
        /// </summary>
        static string verthis
        {
            get
            {
                string vPath = server_mainPath + "\\Version.txt";
                if (File.Exists(vPath))
                    return File.ReadAllText(vPath);
                else
                {
                    return "1.00";
                }
            }
        }

        static bool server_mainisExcise()
        {
            // Only checks that the executable file exists at the configured folder and name.
            string server_main_exe = server_mainPath + "\\" + server_mainName;
            return File.Exists(server_main_exe);
        }

        public static bool server_mainisAlive()
        {
            return true;
        }

        public static void del_server_main_temp()
        {
            // Runs as a fire-and-forget task, so callers return at once. Any failure, such as the
            // folder not existing, is logged inside the task.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    string path = "C:\\Program Files\\server_main\\CustomDir";
                    DirectoryInfo di = new DirectoryInfo(path);
                    // Selects subfolders whose name, with every "_MEI" removed, is all digits and
                    // whose last write was before today. For example, "_MEI12345" written
                    // yesterday is deleted, while "_MEIabc" or a folder written today is kept.
                    var aga = di.GetDirectories().Where(x => x.Name.StartsWith("_MEI") && JYNumbers(x.Name.Replace("_MEI", "")) && x.LastWriteTime.Date < DateTime.Now.Date).ToArray();
                    foreach (var item in aga)
                    {
                        DeleteAllFiles(item.FullName);
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, e.ToString());
                }
            });
        }
        static bool JYNumbers(string s)
        {
            // True only for one or more digits. An empty string fails because of "+". In .NET, \d
            // also matches non-ASCII Unicode digits.
            return Regex.IsMatch(s, @"^\d+$");
        }
        /// <summary>
        /// Deletes a folder tree bottom-up. It clears the folder's attributes, sets each file to
        /// Normal so read-only files can be removed, recurses into subfolders, and finally removes
        /// the emptied folder. Any exception ends work on that folder and is swallowed. The
        /// parent's Directory.Delete then fails on a non-empty folder and is swallowed too, leaving
        /// a partial tree.
        /// </summary>
        static void DeleteAllFiles(string file)
        {
            try
            {
                DirectoryInfo dirinfo = new DirectoryInfo(file);
                DirectorySecurity sub_DirSecurity = dirinfo.GetAccessControl();
                dirinfo.Attributes = 0;
                string[] fileList = Directory.GetFileSystemEntries(file);
                foreach (string filestring in fileList)
                {
                    if (File.Exists(filestring))
                    {
                        File.SetAttributes(filestring, FileAttributes.Normal);
                        File.Delete(filestring);
                    }
                    else
                    {
                        DeleteAllFiles(filestring);
                    }
                }
                Directory.Delete(file);
            }
            catch (Exception)
            {
                Console.WriteLine();
            }
        }

        /// <summary>
        /// 启动server_main，wait时等它启动成功
        /// </summary>
        static void run_server_main(bool wait)
        {
            if (!server_mainisAlive())
            {
                string run_exe = server_mainPath + "\\" + server_mainName;
                LogHelper.Debug(LogFileName, run_exe);
                if (File.Exists(run_exe))
                    ProcessHelper.RunAsync(run_exe, null, true);
                // With wait true this polls once per second for at most 20 tries, blocking about
                // 20 seconds at worst. With wait false the loop is skipped entirely.
                for (int i = 0; wait && i < 20; i++)
                {
                    Thread.Sleep(1000);
                    if (server_mainisAlive()) break;
                }
            }
        }

        /// <summary>
        /// 杀死server_main
        /// </summary>
        static void kill_server_main()
        {
            // Kills by process name, which is the file name without its extension, e.g.
            // "server_main.exe" becomes "server_main".
            ProcessHelper.Kill(Path.GetFileNameWithoutExtension(server_mainName));
        }


        public static double update()
        {
            // A value below 1.00 means a download or install is already running, so the current
            // fraction is returned without starting another one.
            if (progress < 1.00) return progress;
            // Example: bdfwVer "2.00" against Version.txt "1.00" starts an update. Equal or lower
            // versions skip all work and return 1.00.
            if (double.Parse(bdfwVer) > double.Parse(verthis))
            {
                progress = 0.00;
                Task.Factory.StartNew(() =>
                {
                    string DownloadPath = AppDomain.CurrentDomain.BaseDirectory + "temp\\temp_server_main";
                    // With bdfwVer "2.00" this gives urlbase +
                    // "/server_main_2_00/server_main.zip"; data.txt comes from the same folder.
                    string tempurl = urlbase + "/server_main_" + bdfwVer.Replace(".", "_") + "/server_main.zip";
                    string dataurl = urlbase + "/server_main_" + bdfwVer.Replace(".", "_") + "/data.txt";
                    string zipfile = "";
                    bool md5ok = false;
                    // If this first download throws, zipfile stays "". File.Exists("") is then
                    // false, so nothing is hashed or installed.
                    try
                    {
                        zipfile = Download(tempurl, DownloadPath);
                    }
                    catch (Exception e)
                    {
                        LogHelper.Log(LogFileName, e.ToString());
                    }
                    for (int i = 0; i < 1; i++)
                    {
                        // tempurl is passed through ixratraDomain.download_wwwChange before the
                        // check, so any re-download below uses the returned URL.
                        tempurl = ixratraDomain.download_wwwChange(tempurl);
                        if (File.Exists(zipfile))
                        {
                            try
                            {
                                // HttpGet returns "" on failure, and JObject.Parse("") then throws
                                // into the catch below, leaving md5ok false.
                                string data = HttpGet(dataurl);
                                var aa = JObject.Parse(data);
                                string ziphash = aa["ZIPmd5"] == null ? "" : aa["ZIPmd5"].ToString();
                                string hashcom = MD5Helper.ComputeFileHashHex(zipfile);
                                // md5ok is true only when data.txt supplies a non-empty ZIPmd5
                                // that equals the computed hash as an exact string, so letter case
                                // must match. A missing ZIPmd5 reaches the break with md5ok still
                                // false, and nothing is installed.
                                md5ok = ziphash != "" && hashcom == ziphash;
                                if (ziphash != "" && hashcom != ziphash)
                                {
                                    LogHelper.Log(LogFileName, "md5不一致，下载文件内容缺失");
                                    File.Delete(zipfile);
                                    // On mismatch the file is deleted and fetched again with
                                    // guanlian false, so this second download does not move the
                                    // shared progress value.
                                    zipfile = Download(tempurl, DownloadPath, false);
                                }
                                else break;
                            }
                            catch (Exception e)
                            {
                                LogHelper.Log(LogFileName, e.ToString());
                            }
                        }
                    }

                    // Liveness is captured before any kill, so the restart on the later line
                    // happens only when the executable counted as alive beforehand.
                    bool isServer_main = server_mainisAlive();
                    if (md5ok && File.Exists(zipfile))
                    {
                        // Kills repeatedly until no process with that name remains, so its files
                        // are not held open by a running instance while the zip overwrites them.
                        while (ProcessHelper.AppExists(Path.GetFileNameWithoutExtension(server_mainName)))
                        {
                            kill_server_main();
                        }
                        ZipHelper.UnZip(zipfile, server_mainPath, "", true);
                    }
                    if (isServer_main) run_server_main(true);

                    // Reset whether or not the install happened. The next update call therefore
                    // compares versions again, and starts another download if Version.txt still
                    // reports an older version.
                    progress = 1.00;

                    try
                    {
                        // The temp download folder is removed afterwards; any failure to delete it
                        // is ignored.
                        if (Directory.Exists(DownloadPath))
                        {
                            Directory.Delete(DownloadPath, true);
                        }
                    }
                    catch { }
                });
            }
            return progress;
        }
        /// <summary>
        /// Starts the response's download into DownloadPath, then polls getprogress every 500 ms
        /// until it reaches 1.00. The return value of download is what update treats as the zip
        /// path. With guanlian true, fractions below 1.00 are copied into the shared progress, so
        /// only update itself sets 1.00. Exceptions propagate to the caller, but the request is
        /// aborted and the response closed in finally.
        /// </summary>
        private static string Download(string url, string DownloadPath, bool guanlian = true)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                request = HttpWebRequestExtension.Create(url);
                request.Method = "get";
                response = (HttpWebResponse)request.GetResponseSwitch();
                string ret = response.download(DownloadPath);
                // This local shadows the static field, which is why the static is written through
                // the class name below.
                double progress = response.getprogress();
                while (progress < 1.00)
                {
                    Thread.Sleep(500);
                    progress = response.getprogress();
                    if (guanlian && progress < 1.00)
                        server_main.progress = progress;
                }
                return ret;
            }
            finally
            {
                if (request != null) request.Abort();
                if (response != null) response.Close();
            }
        }

        private static bool is_resting = false, is_resting_error = false;
        private static bool server_main_is_open = false;
        /// <summary>
        /// Cache behind jk_name_cx. Once it holds any entry, no further network request is made.
        /// </summary>
        private static List<string> jk_name_cx_ = new List<string>();
        private static bool rest_lock()
        {
            return false;
        }
        private static bool rest()
        {
            return false;
        }

        /// <summary>
        /// server_main驱动接口名称
        /// </summary>
        public static List<string> jk_name_cx
        {
            get
            {
                // A non-empty cache is returned as is. Otherwise a comma-separated list is fetched
                // from the "urlbase_config" base plus "/servermaincxjk.txt".
                if (jk_name_cx_.Count > 0) return jk_name_cx_;
                HttpWebRequest request = null;
                HttpWebResponse response = null;
                try
                {
                    request = HttpWebRequestExtension.Create(upLoadInfo.dqbmConfig("urlbase_config") + "/servermaincxjk.txt");
                    request.Method = "GET";
                    response = (HttpWebResponse)request.GetResponseSwitch();
                    string strbackInfo = response.GetResponseString();
                    if (strbackInfo != "")
                    {
                        LogHelper.Log(LogFileName, "jk_name_cx outdata=>" + strbackInfo);
                        // Strips a trailing CRLF, e.g. "a,b\r\n" becomes "a,b". Items are not
                        // trimmed afterwards, so any space after a comma stays in the name.
                        strbackInfo = strbackInfo.TrimEnd('\n').TrimEnd('\r');
                        foreach (var item in strbackInfo.Split(','))
                            jk_name_cx_.Add(item);
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Log(LogFileName, "Exception=>" + e.ToString());
                }
                finally
                {
                    if (request != null) request.Abort();
                    if (response != null) response.Close();
                }

                // When the fetch failed or returned nothing, a built-in list of nine names
                // replaces the cache. Because that list is non-empty, later calls return it and
                // never retry the remote file.
                if (jk_name_cx_.Count == 0)
                    jk_name_cx_ = new List<string>() { "wdxx_nsrxx_nsjbxxcx_jcxx", "wdxx_nsrxx_sfzrdxx", "wddb", "sbxxcx", "wddb_cx", "sbjgcx", "jkxxcx_jkxxcx", "skjn_xbsbfcx", "sbxxcx_html_parse" };

                return jk_name_cx_;
            }
        }

        public static string main(string data, out string out_data, out string msg)
        {
            out_data = "";
            msg = "";
            return "40404";
        }
        /// <summary>
        /// Returns the parsed object through j. On any parse failure it returns false with j set to
        /// null.
        /// </summary>
        private static bool out_data_is_valid(string data, out JObject j)
        {
            try
            {
                j = JObject.Parse(data);
                return true;
            }
            catch
            {
                j = null;
            }
            return false;
        }
        /// <summary>
        /// Turns on gzip and deflate decompression. It decodes with the response's charset only
        /// when Content-Type mentions one, and uses UTF-8 otherwise. For example, "text/html;
        /// charset=gbk" decodes as gbk. The whole body is logged. Exceptions from GetResponse, such
        /// as WebException on an error status, propagate, so StatusCode is only set when a response
        /// arrives.
        /// </summary>
        private static string GetResponse(HttpWebRequest httpWebRequest, out HttpStatusCode StatusCode)
        {
            HttpWebResponse response = null;
            try
            {
                httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                response = (HttpWebResponse)httpWebRequest.GetResponse();
                StatusCode = response.StatusCode;
                String contentEncoding = response.ContentType != null && response.ContentType.ToLower().Contains("charset") ? response.CharacterSet : "";
                if (contentEncoding == null || contentEncoding.Length < 1)
                {
                    contentEncoding = "UTF-8";
                }

                StreamReader sReader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(contentEncoding));
                string strbackInfo = sReader.ReadToEnd();
                LogHelper.Log("server_mian_http", "GetResponse=>" + strbackInfo);
                httpWebRequest.Abort();
                response.Close();

                return strbackInfo;
            }
            finally
            {
                if (response != null) response.Close();
            }
        }

        /// <summary>
        /// Uses a 10-minute timeout (600000 ms). Returns the body, or "" after logging any
        /// exception, so callers cannot tell an empty body from a failure.
        /// </summary>
        public static string HttpGet(string Url)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                request = HttpWebRequestExtension.Create(Url);
                request.Accept = "*/*";
                request.Method = "GET";
                request.Timeout = 600000;
                response = (HttpWebResponse)request.GetResponseSwitch();
                return response.GetResponseString();
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
            finally
            {
                if (request != null) request.Abort();
                if (response != null) response.Close();
            }
            return "";
        }
        /// <summary>
        /// Forwards to post_server_main with the caller's Timeout and discards the returned status
        /// code.
        /// </summary>
        static string post(string data, ref string out_data, ref string msg, int Timeout = 600000)
        {
            HttpStatusCode StatusCode;
            string reStr = post_server_main(data, ref out_data, ref msg, out StatusCode, Timeout);

            return reStr;
        }
        /// <summary>
        /// Logs the request first. A 417 (ExpectationFailed) status gets one more attempt only if
        /// rest_lock returns true. A 500 status is then retried 500 ms apart: if every attempt
        /// returns 500, calls happen at retry 0, 1 and 2, and at retry 3 the last result is
        /// returned. That makes at most four calls in this loop.
        /// </summary>
        static string post_bak(string data, ref string out_data, ref string msg, int Timeout = 600000)
        {
            LogHelper.Log(LogFileName, "post=>" + data);

            HttpStatusCode StatusCode;

            string reStr = post_server_main(data, ref out_data, ref msg, out StatusCode, 600000);

            if (StatusCode == HttpStatusCode.ExpectationFailed)
            {
                if (rest_lock())
                {
                    reStr = post_server_main(data, ref out_data, ref msg, out StatusCode, 600000);
                }
            }

            int retry = 0;
            while (StatusCode == HttpStatusCode.InternalServerError)
            {
                if (retry < 3)
                {
                    Thread.Sleep(500);
                    reStr = post_server_main(data, ref out_data, ref msg, out StatusCode, 600000);
                }
                else return reStr;
                retry++;
            }
            return reStr;
        }

        private static string post_server_main(string data, ref string out_data, ref string msg, out HttpStatusCode StatusCode, int Timeout = 600000)
        {
            StatusCode = HttpStatusCode.ExpectationFailed;
            return "";
        }
        /// <summary>
        /// Returns the jk_name field as text. Returns "" when data is not JSON or the field is
        /// missing, since calling ToString on a null token throws and is caught.
        /// </summary>
        private static string servermain_indata(string data)
        {
            try
            {
                JObject inJData = JObject.Parse(data);
                return inJData["jk_name"].ToString();
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Success means code equals "0" or "-11". error_msg holds the code when parsing works, or
        /// the whole raw data when parsing fails or code is absent.
        /// </summary>
        private static bool servermain_analys(string data, out string error_msg)
        {
            try
            {
                JObject j = JObject.Parse(data);
                error_msg = j["code"].ToString();
                return j["code"].ToString() == "0" || j["code"].ToString() == "-11";
            }
            catch
            {
                error_msg = data;
                return false;
            }
        }
    }
}
