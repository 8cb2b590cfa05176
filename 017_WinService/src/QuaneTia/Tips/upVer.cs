/*
 * Runs the upgrade flow. It reads local version numbers from INI files in the base directory and
 * asks the upgrade server which versions exist. It filters those versions by number and by address
 * and qysh allow-lists, downloads a package on a background thread, checks its MD5, unzips it,
 * copies folders and launches the IxmeLio tool. selectUpGrade produces Verinfo entries whose
 * zip_url and zip_md5 are used by DownLoad and downCheck, and DownLoad reports failure only
 * through the zipfilename and percent fields. The static savefilenameLock is shared by the unzip
 * into savefilename, getSaveVersion() and CopyDirectory, so those members do not run over each
 * other.
 */
using MD5Helper = AppUpgradeFrm.Utils.MD5Helper;
using QuaneTia.Tool;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WinService;

namespace QuaneTia.Tips
{
    public class upVer
    {
        /// <summary>
        /// Root for every INI file, temp folder and tool path in this class; it is joined directly
        /// to file names, so it is relied on to end with a separator. Static initializers run in
        /// textual order, so the fields built from it must stay declared after it.
        /// </summary>
        private static string strPlan = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The [Upgrade] urlPath key of this INI is read once into upURL, which is the base of
        /// every server request below.
        /// </summary>
        private static string UpgradeAddress = strPlan + "UpgradeAddress.ini";
        //升级域名
        private static string upURL = GetIniHelpPath(UpgradeAddress, "Upgrade", "urlPath");
        //cpid
        private static string cpId = "YCSFW";
        /// <summary>
        /// 临时文件解压路径
        /// </summary>
        public static string savefilename = strPlan + @"temp\365基础服务";
        /// <summary>
        /// 临时文件解压路径锁
        /// </summary>
        private static readonly object savefilenameLock = new object();
        /// <summary>
        /// 临时文件路径
        /// </summary>
        public static string downloadFile = strPlan + @"temp\tempWinSerAbout";
        /// <summary>
        /// DownLoad sets this to 1 at the same moment it clears zipfilename, when both download
        /// attempts have failed.
        /// </summary>
        public float percent = 0;
        /// <summary>
        /// 升级包压缩文件
        /// </summary>
        public string zipfilename = "";
        /// <summary>
        /// Passed by ref to the download call in DownLoadFile, which can write to it.
        /// </summary>
        public string guid = "";
        private static readonly object percentLock = new object();
        /// <summary>
        /// Cache for urlrepleas; once it is filled, including with the built-in fallback host,
        /// ProDownload.INI is not read again.
        /// </summary>
        private static string Urlrepleas = "";
        /// <summary>
        /// Host that replaces the default download host in package URLs: it comes from [url]
        /// urlupdate in ProDownload.INI, or from a built-in host when that key is empty.
        /// </summary>
        public static string urlrepleas
        {
            get
            {
                if (string.IsNullOrEmpty(Urlrepleas))
                {
                    Urlrepleas = GetIniHelpPath(strPlan + "ProDownload.INI", "url", "urlupdate");
                }
                if (string.IsNullOrEmpty(Urlrepleas)) Urlrepleas = "download.vendor.example";
                return Urlrepleas;
            }
        }
        /// <summary>
        /// 获取本地版本号
        /// </summary>
        /// <returns></returns>
        public static string getLocalVersion()
        {
            try
            {
                // Reads [sys] ver from Version.INI. A missing file or any exception gives an empty
                // string, which selectVersion treats as no filter, while selectUpGrade fails on it
                // inside Double.Parse and returns an empty list.
                string path = strPlan + "Version.INI";
                if (!File.Exists(path))
                {
                    LogHelper.WriteLine("配置文件不存在");
                    return "";
                }
                return GetIniHelpPath(path, "sys", "ver");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return "";
            }
        }
        /// <summary>
        /// 获取本地版本号展示
        /// </summary>
        /// <returns></returns>
        public static string getLocalVerShow()
        {
            try
            {
                // Same lookup as getLocalVersion but for the display key vershow, with the same
                // empty-string fallbacks.
                string path = strPlan + "Version.INI";
                if (!File.Exists(path))
                {
                    LogHelper.WriteLine("配置文件不存在");
                    return "";
                }
                return GetIniHelpPath(path, "sys", "vershow");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return "";
            }
        }
        /// <summary>
        /// 获取最新更新
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public static bool getNewNolineVersion(ref version version)
        {
            try
            {
                string verNew = "0";
                // The body {"cpId":...} is AES-encrypted, percent-encoded byte by byte through
                // UrlEncode, and then wrapped as the data field of a new JSON object before
                // posting.
                string reqStr = "{\"cpId\":\"" + cpId + "\"}";
                string reqAesStr = AESEncrypt.AesEncrypt(reqStr, "YOUR_AES_KEY_16B", "YOUR_AES_IV__16B");
                string reReq = WinService.HttpHelper.HttpPost(upURL + "/produce/UpGrade/selectVersionByCode", "{\"data\":\"" + UrlEncode(reqAesStr) + "\"}");
                // The ref argument is overwritten here, so on a non-200 reply the caller still
                // gets the parsed reply object, or whatever deserialization produced.
                version = JsonConvert.DeserializeObject<version>(reReq);
                if (version != null && version.code == "200")
                {
                    verNew = version.verinfo;
                }
                else
                {
                    LogHelper.WriteLine("获取最新版本失败");
                    LogHelper.WriteLine("selectVersionByCode=>" + reReq);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from encryption, the HTTP call or JSON parsing all end up here; if
                // the failure came before deserialization, the ref argument is left as it was.
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
            // Reached only when the reply parsed and its code was "200".
            return true;
        }

        /// <summary>
        /// 筛选升级版本
        /// </summary>
        /// <param name="ver"></param>
        /// <param name="upver"></param>
        public static void selectVersion(string ver, ref List<Verinfo> upver)
        {
            // Keeps the entries whose verctrl is numerically greater than ver. For example, ver
            // "1.05" with entries "1.04" and "1.10" keeps only "1.10". A null or empty ver leaves
            // the list untouched, an unparsable number throws to the caller, and parsing follows
            // the current culture.
            if (!string.IsNullOrEmpty(ver))
                upver = upver.Where(t => Double.Parse(t.verctrl) > Double.Parse(ver)).ToList();
        }
        /// <summary>
        /// 获取升级version
        /// </summary>
        /// <param name="localVer"></param>
        /// <param name="address"></param>
        /// <param name="qysh"></param>
        /// <returns></returns>
        public static List<Verinfo> selectUpGrade(string localVer, string address, string qysh)
        {
            List<Verinfo> ListVerinfo = new List<Verinfo>();
            try
            {
                // An empty address falls back to the saved "address" setting, the same setting
                // openIxmeLio reads.
                if (string.IsNullOrEmpty(address)) address = new SettingAdmin().ReadSetting("address", "");
                string path = upURL + "/produce/UpGrade/selectUpGrade";
                string postdata = "{\"cpId\":\"" + cpId + "\"}";
                // Unlike getNewNolineVersion, this request is posted as plain JSON without
                // encryption.
                string backJson = WinService.HttpHelper.HttpPost(path, postdata);
                verinfoResp resp = JsonConvert.DeserializeObject<verinfoResp>(backJson);
                if (resp.code == "200")
                {
                    for (int i = 0; i < resp.verinfo.Count; i++)
                    {
                        // Entries whose verctrl is not above localVer are skipped, and so are
                        // entries with active "0". A verctrl or localVer that does not parse ends
                        // the scan through the catch.
                        if (Double.Parse(resp.verinfo[i].verctrl) <= Double.Parse(localVer))
                            continue;
                        if (resp.verinfo[i].active == "0")
                            continue;
                        // allkey "1" offers the entry to everyone; otherwise dskey or shkey must
                        // target it, and an entry with neither key set is dropped.
                        if (resp.verinfo[i].allkey == "1")
                        {
                            ListVerinfo.Add(resp.verinfo[i]);
                        }
                        else if (resp.verinfo[i].dskey == "1" || resp.verinfo[i].shkey == "1")
                        {
                            // When both keys are "1", dskey wins: dsvalue is searched for address
                            // and shvalue is ignored. For example, dsvalue "A1,B2" with address
                            // "B2" gives index 1, so the entry is kept. Matching is exact and
                            // case-sensitive, with no trimming of spaces.
                            string[] arrds = (resp.verinfo[i].dskey == "1" ? resp.verinfo[i].dsvalue : resp.verinfo[i].shvalue).Split(',');
                            string jsbindex = Array.IndexOf(arrds, resp.verinfo[i].dskey == "1" ? address : qysh).ToString();
                            if (jsbindex != "-1")
                                ListVerinfo.Add(resp.verinfo[i]);
                        }
                    }
                    // Only kept entries are rewritten, with the default download host in zip_url
                    // swapped for urlrepleas.
                    foreach (var item in ListVerinfo)
                    {
                        item.zip_url = item.zip_url.Replace("download.vendor.example", urlrepleas);
                    }
                    return ListVerinfo;
                }
                else
                {
                    // On a non-200 code the server message is logged and an empty list is
                    // returned.
                    LogHelper.WriteLine("selectUpGrade:" + resp.msg);
                    return ListVerinfo;
                }
            }
            catch (Exception ex)
            {
                // Returns the list as it stood when the exception was thrown, without the host
                // rewrite; the list is empty if the first entry failed.
                LogHelper.WriteLine("selectUpGrade:" + ex.ToString());
                return ListVerinfo;
            }
        }
        /// <summary>
        /// 获取临时version文件版本
        /// </summary>
        /// <returns></returns>
        public static string getSaveVersion()
        {
            try
            {
                // Version of the package already unpacked into savefilename; "1.00" is returned
                // when no Version.INI exists or the read fails.
                string path = savefilename + @"\Version.INI";
                if (!File.Exists(path))
                {
                    return "1.00";
                }
                // The read takes savefilenameLock so it cannot interleave with downCheck unzipping
                // into this folder or with CopyDirectory; the existence check above runs outside
                // the lock.
                lock (savefilenameLock)
                {
                    return GetIniHelpPath(path, "sys", "ver");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return "1.00";
            }
        }
        /// <summary>
        /// 获取临时文件中的version文件
        /// </summary>
        /// <param name="savefileplan"></param>
        /// <returns></returns>
        public static string getSaveVersion(string savefileplan)
        {
            try
            {
                // Same as the parameterless overload but for a caller-chosen folder, and without
                // taking savefilenameLock.
                string path = savefileplan + @"\Version.INI";
                if (!File.Exists(path))
                {
                    return "1.00";
                }
                return GetIniHelpPath(path, "sys", "ver");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return "1.00";
            }
        }
        /// <summary>
        /// 文件下载 异步
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        public void DownLoad(string url, string path)
        {
            // Runs on a new foreground thread, so the call returns at once and the process stays
            // alive until the thread ends.
            Thread T_down = new Thread(() =>
            {
                if (!DownLoadFile(url, path))
                {
                    // After a first failure, a URL on the default host is retried against a
                    // fallback host on port 8080; any other URL is retried unchanged.
                    if (url.Contains("download.vendor.example"))
                        url = url.Replace("download.vendor.example", "www.vendor.example:8080");
                    if (!DownLoadFile(url, path))
                    {
                        // Both attempts failed; because the method returns nothing, an empty
                        // zipfilename with percent 1 is the only way a caller can see the failure.
                        zipfilename = "";
                        percent = 1;
                    }
                }
            });
            T_down.Start();
        }
        /// <summary>
        /// 下载文件打包校验解压缷缩
        /// </summary>
        /// <param name="zipfile"></param>
        /// <returns></returns>
        public bool downCheck(Verinfo upver, string zipfile, ref string error)
        {
            string sMD5;
            try
            {
                // The file's MD5 is compared to zip_md5 as plain strings, so the server value must
                // equal MD5Helper's output exactly, including letter case. A hashing exception is
                // reported as a comparison failure rather than as an incomplete package.
                sMD5 = MD5Helper.GetMD5HashFromFile(zipfile);
                if (upver.zip_md5 != sMD5)
                {
                    LogHelper.WriteLine("下载的安装包不完整");
                    error = "下载的安装包不完整";
                    return false;
                }
            }
            catch
            {
                error = "安装包MD5对比失败";
                return false;
            }
            LogHelper.WriteLine(upver.zip_file + " 下载成功！");
            try
            {
                Thread.Sleep(100);
                // Unzips into the shared savefilename while holding savefilenameLock, so
                // getSaveVersion() and CopyDirectory wait for it to finish.
                lock (savefilenameLock)
                {
                    AppUpgradeFrm.SharpZip.UnZip(zipfile, savefilename, null);
                }
            }
            catch (Exception Ex)
            {
                LogHelper.WriteLine("升级包解压缩失败，升级失败！" + Ex.Message);
                error = "升级包解压缩失败，升级失败！";
                return false;
            }
            try
            {
                Thread.Sleep(100);
                // Deletes the zip, then removes its folder when no files remain in it.
                // Directory.GetFiles does not count subfolders, so a folder holding only
                // subfolders makes Directory.Delete throw.
                File.Delete(zipfile);
                string dir = Directory.GetParent(zipfile.TrimEnd('\\')).FullName;
                if (Directory.GetFiles(dir, "*.*").Count() == 0)
                    Directory.Delete(dir);
                LogHelper.WriteLine("删除安装包成功");
            }
            catch (Exception Ex)
            {
            }
            // Cleanup errors are swallowed above, so true means the package passed the MD5 check
            // and unpacked, whether or not it was deleted.
            return true;
        }
        /// <summary>
        /// 下载文件打包校验解压缷缩
        /// </summary>
        /// <param name="zipfile"></param>
        /// <returns></returns>
        public bool downCheck(Verinfo upver, string zipfile, string savefileplan, ref string error)
        {
            // Same check, unzip and cleanup as the other overload, but it unpacks into
            // savefileplan without taking savefilenameLock; getSaveVersion(string) reads the
            // version from such a folder.
            string sMD5;
            try
            {
                sMD5 = MD5Helper.GetMD5HashFromFile(zipfile);
                if (upver.zip_md5 != sMD5)
                {
                    LogHelper.WriteLine("下载的安装包不完整");
                    error = "下载的安装包不完整";
                    return false;
                }
            }
            catch
            {
                error = "安装包MD5对比失败";
                return false;
            }
            LogHelper.WriteLine(upver.zip_file + " 下载成功！");
            try
            {
                Thread.Sleep(100);
                AppUpgradeFrm.SharpZip.UnZip(zipfile, savefileplan, null);
            }
            catch (Exception Ex)
            {
                LogHelper.WriteLine("升级包解压缩失败，升级失败！" + Ex.Message);
                error = "升级包解压缩失败，升级失败！";
                return false;
            }
            try
            {
                Thread.Sleep(100);
                File.Delete(zipfile);
                string dir = Directory.GetParent(zipfile.TrimEnd('\\')).FullName;
                if (Directory.GetFiles(dir, "*.*").Count() == 0)
                    Directory.Delete(dir);
                LogHelper.WriteLine("删除安装包成功");
            }
            catch (Exception Ex)
            {
            }
            return true;
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool DownLoadFile(string url, string path)
        {
            try
            {
                // path is handed to the download call as its content argument, together with
                // browser-style fetch headers, an empty cookie collection and guid passed by ref.
                string method = "";
                string content = path;
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Sec-Fetch-Site", "none");
                headers.Add("Sec-Fetch-Mode", "navigate");
                headers.Add("Sec-Fetch-Dest", "empty");
                headers.Add("Accept-Encoding", "gzip, deflate, br");
                headers.Add("Accept-Language", "zh-CN,zh;q=0.9");
                System.Net.CookieCollection cookies = new System.Net.CookieCollection();
                FaPiaoService.PellaTix.CommonBase.Https.download(url, false, headers, method, cookies, content, ref guid, "");
                // The result is judged only by whether the call threw, and DownLoad relies on that
                // to decide whether to retry.
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// 启动更新程序
        /// </summary>
        public static bool openIxmeLio(string arg)
        {
            // Starts the tool with the saved "address" setting, or "1300" when it is unset,
            // followed by a space and arg; for example, no setting and arg "x" gives "1300 x".
            // Returns false without launching when the executable is missing, and true only means
            // RunAsync was called.
            string clientupgradefram = strPlan + @"Tools\UpgradeTool\IxmeLio.exe";
            if (File.Exists(clientupgradefram))
            {
                SettingAdmin setting = new SettingAdmin();
                string port = setting.ReadSetting("address", "");
                ProcHelper.RunAsync(clientupgradefram, (string.IsNullOrEmpty(port) ? "1300" : port) + " " + arg, null);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="sPath"></param>
        /// <param name="dPath"></param>
        /// <returns></returns>
        public static bool CopyDirectory(string sPath, string dPath)
        {
            // Holds savefilenameLock for the whole recursive copy, so the copy cannot overlap the
            // locked unzip into savefilename or getSaveVersion().
            lock (savefilenameLock)
            {
                return copyDirectory(sPath, dPath);
            }
        }
        #region 私有方法
        /// <summary>
        /// HTTP字符编码
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string UrlEncode(string str)
        {
            // Percent-encodes every UTF-8 byte as two lowercase hex digits, letters and digits
            // included; for example, "A=" becomes "%41%3d", and an empty string gives an empty
            // result.
            StringBuilder builder = new StringBuilder();
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < bytes.Length; i++)
            {
                builder.Append("%" + bytes[i].ToString("x2"));
            }
            return builder.ToString();
        }

        /// <summary>
        /// 筛选具体文件节点
        /// </summary>
        /// <param name="FPath"></param>
        /// <param name="first"></param>
        /// <param name="last"></param>
        /// <returns></returns>
        private static string GetIniHelpPath(string FPath, string first, string last)
        {
            // Every INI lookup in this class goes through here: key last in section first of
            // FPath, with an empty string passed as the default.
            IniFile inin = new IniFile(FPath);
            string str = inin.ReadString(first, last, "");
            return str;
        }
        /// <summary>
        /// 复制文件夹
        /// </summary>
        /// <param name="sPath"></param>
        /// <param name="dPath"></param>
        private static bool copyDirectory(string sPath, string dPath)
        {
            // Creates dPath if needed and copies sPath's own files. Then, for each direct
            // subfolder, it creates the target, copies that subfolder's files and recurses. The
            // first failed copy stops the walk and returns false, and files already copied stay in
            // place.
            string[] strs = Directory.GetDirectories(sPath);
            if (!Directory.Exists(dPath))
            {
                Directory.CreateDirectory(dPath);
            }
            DirectoryInfo dInfo = new DirectoryInfo(sPath);
            DirectoryInfo[] dInfos = dInfo.GetDirectories();
            if (!CopyFile(dInfo, dPath))
                return false;
            if (dInfos.Length > 0)
            {
                foreach (DirectoryInfo d in dInfos)
                {
                    string f = d.FullName;
                    // String.Replace is case-sensitive and swaps every occurrence, so this relies
                    // on d.FullName starting with sPath spelled the same way.
                    string fPath = f.Replace(sPath, dPath);
                    if (!Directory.Exists(fPath))
                    {
                        Directory.CreateDirectory(fPath);
                    }
                    if (!CopyFile(d, fPath))
                        return false;
                    if (!copyDirectory(f, fPath))
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="desPath"></param>
        private static bool CopyFile(System.IO.DirectoryInfo path, string desPath)
        {
            // Copies only the files directly in path, overwriting existing targets, and builds
            // each target by replacing the source folder path within the file name. The first
            // failing copy returns false, and the remaining files are not tried.
            string f = path.FullName;
            FileInfo[] fInfos = path.GetFiles();
            foreach (FileInfo file in fInfos)
            {
                string fileName = file.FullName;
                string filePath = fileName.Replace(f, desPath);
                try
                {
                    file.CopyTo(filePath, true);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
