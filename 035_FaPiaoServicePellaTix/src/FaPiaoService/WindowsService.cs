/*
 * Upgrades a service in the background. It reads a JSON descriptor from an update URL and compares
 * its EXEmd5 with the hash of the local executable. On a mismatch it downloads a zip on a separate
 * thread, checks the zip's MD5, unzips it into a temp folder, stops the service, copies the files
 * over the application directory and loads the service again. The caller polls the download
 * through two fields that the download thread writes: resp, whose getprogress reaches 1 on
 * success, and percent, which is set to 1 only after both hosts fail. Unzipping and copying share
 * one lock, so the two never run at the same time.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Config;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using FaPiaoService.PellaTix.CommonBase.Compress;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace FaPiaoService
{
    class WindowsService
    {
        public static string LogPath = System.AppDomain.CurrentDomain.BaseDirectory + "Log\\WindowsService";
        public static string serviceName = FaPiaoService.PellaTix.CommonBase.SystemService.serviceName;
        private static string serviceFilePath = AppDomain.CurrentDomain.BaseDirectory;

        #region 静态访问方法
        /// <summary>
        /// Returns the UTF-8 body of a GET with a 1000 ms timeout. On any exception it logs and
        /// returns "".
        /// </summary>
        public static string HttpGet(string Url)
        {
            HttpWebRequest rep = null;
            HttpWebResponse response = null;
            try
            {
                rep = HttpWebRequestExtension.Create(Url);
                rep.Method = "GET";
                rep.Timeout = 1000;
                response = (HttpWebResponse)rep.GetResponseSwitch();
                Stream streamReceive = response.GetResponseStream();
                StreamReader streamReader = new StreamReader(streamReceive, Encoding.GetEncoding("utf-8"));
                string strResult = streamReader.ReadToEnd();
                streamReader.Close();
                streamReceive.Close();
                return strResult;
            }
            catch (Exception ex)
            {
                LogHelper.Log(LogPath, ex.ToString());
            }
            finally
            {
                // This finally block runs after the return inside try as well as after a failure,
                // so the request is aborted and the response closed on both paths.
                if (rep != null) rep.Abort();//关闭、销毁连接类对象
                if (response != null) response.Close();//关闭、销毁响应类对象
            }
            // needUp passes this empty string to JObject.Parse, which rejects it, so an
            // unreachable update URL means no upgrade.
            return "";
        }
        #endregion

        /// <summary>
        /// windosService程序升级，用于远程升级子服务程序
        /// </summary>
        /// <param name="ServiceFilePath">子服务程序安装位置（如：d://Program Files(86)/CloudTaxBaseService//）</param>
        public static void upWindowsService(String ServiceFilePath)
        {
            // All the work runs on a task, so upWindowsService returns at once and the caller
            // never sees the outcome or any exception.
            Task.Factory.StartNew(() =>
            {
                upVer up = new upVer();
                string ZIPmd5 = "";
                string error = "";
                string downloadprgsPath = upVer.downloadFile;
                // needUp fills ZIPmd5 through ref. An empty ZIPmd5, from a missing key, skips the
                // upgrade even when the executable hashes differ.
                if (up.needUp(ref ZIPmd5))
                {
                    if (!string.IsNullOrEmpty(ZIPmd5))
                    {
                        up.DownLoad(downloadprgsPath);
                        float downloadprgs = 0f;
                        // The loop exits when the response reports progress 1 or when DownLoad
                        // sets percent to 1 after both hosts fail. resp stays null until
                        // DownLoadFile assigns it on the download thread, hence the null check.
                        while (downloadprgs != 1f && up.percent != 1f)
                        {
                            Thread.Sleep(200);
                            if (up.resp != null)
                            {
                                downloadprgs = (float)up.resp.getprogress();
                            }
                        }
                        // The archive is expected at downloadFile + "\\" + serviceName + ".zip",
                        // inside the temp folder passed to DownLoad.
                        if (!up.downCheck(ZIPmd5, downloadprgsPath + "\\" + serviceName + ".zip", ref error))
                        {
                            LogHelper.Log(LogPath, "校验解压删除失败=》" + error);
                        }
                        else if (File.Exists(upVer.savefilename + "\\" + serviceName + ".exe"))
                        {
                            // The service is stopped before its files are overwritten.
                            SystemService.ServiceStop();
                            // The copy target is serviceFilePath, the application base directory.
                            // The ServiceFilePath argument is only passed to Service_Load.
                            if (!upVer.CopyDirectory(upVer.savefilename, serviceFilePath))
                            {
                                LogHelper.Log(LogPath, "复制升级文件失败，升级失败！");
                            }
                            else
                            {
                                SystemService.Service_Load(ServiceFilePath);
                            }
                            // The extraction folder is removed whether or not the copy succeeded,
                            // and errors are ignored.
                            try
                            {
                                if (Directory.Exists(upVer.savefilename)) Directory.Delete(upVer.savefilename, true);
                            }
                            catch { }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// A single instance is shared by upWindowsService and the download thread through percent
        /// and resp. The paths and locks are static.
        /// </summary>
        public class upVer
        {
            public float percent = 0;
            public string zipfilename = "";
            public HttpWebResponse resp;
            //服务器地址
            private static string strPlan = System.AppDomain.CurrentDomain.BaseDirectory;
            private static string UpgradeAddress = strPlan + "config.ini";
            private static string upurl = "";
            private static string upURL
            {
                get
                {
                    if (string.IsNullOrEmpty(upurl))
                    {
                        upurl = GetIniHelpPath(UpgradeAddress, "FaPiaoProtectService", "url");
                    }
                    if (string.IsNullOrEmpty(upurl)) upurl = "http://download.update-host.example/rjxz/product/BDFW/FaPiaoProtectService";
                    return upurl + "/";
                }
            }
            //需要升级的路径
            public static string savefilename = strPlan + "temp\\FaPiaoProtectService";
            private static readonly object savefilenameLock = new object();
            //升级文件的临时保存路径
            public static string downloadFile = strPlan + "temp\\tempWinSerAbout";
            private static readonly object percentLock = new object();
            /// <summary>
            /// 校验该程序是否需要升级，并返回升级包的MD5
            /// </summary>
            /// <returns>是否需要升级</returns>
            public bool needUp(ref string ZIPmd5)
            {
                string detail = WindowsService.HttpGet(upURL + "FaPiaoProtectService.txt");
                JObject json;
                try
                {
                    json = JObject.Parse(detail);
                }
                catch (Exception ex)
                {
                    LogHelper.Log(LogPath, ex.ToString());
                    return false;
                }
                string EXEmd5 = json["EXEmd5"] == null ? "" : json["EXEmd5"].ToString();
                ZIPmd5 = json["ZIPmd5"] == null ? "" : json["ZIPmd5"].ToString();
                string fileMD5 = MD5Helper.ComputeFileHashHex(strPlan + WindowsService.serviceName + ".exe");
                return fileMD5 != EXEmd5;
            }

            /// <summary>
            /// 启用多线程下载更新包
            /// </summary>
            /// <param name="path">更新包下载到本地的路径（d:/下载/aaa/vvv）</param>
            public void DownLoad(string path)
            {
                //主服务链接

                string url = upURL + WindowsService.serviceName + ".zip";
                // The download runs on its own thread, and DownLoad returns immediately. On
                // failure the host part of the URL is swapped between the two update hosts and
                // tried once more; a URL that contains neither host is retried unchanged.
                Thread t = new Thread(new ThreadStart(() =>
                {
                    if (!DownLoadFile(url, path))
                    {
                        //下载失败时切换到另一个服务器地址
                        if (url.Contains("download.update-host.example"))
                            url = url.Replace("download.update-host.example", "www.update-host.example:8080");
                        else
                            url = url.Replace("www.update-host.example:8080", "download.update-host.example");
                        if (!DownLoadFile(url, path))
                        {
                            zipfilename = "";
                            // Success leaves percent at 0, so on that path the poll in
                            // upWindowsService depends on resp.getprogress reaching 1.
                            percent = 1f;
                        }
                    }
                }));
                t.Start();
            }

            /// <summary>
            /// 校验，解压缩，删除临时文件
            /// </summary>
            public bool downCheck(string ZIPmd5, string zipfile, ref string error)
            {
                try
                {
                    string ziporgMD55 = MD5Helper.ComputeFileHashHex(zipfile);
                    if (ZIPmd5 != ziporgMD55)
                    {
                        LogHelper.Log(LogPath, "下载的安装包不完整");
                        error = "下载的安装包不完整";
                        return false;
                    }
                }
                catch
                {
                    error = "安装包MD5对比失败";
                    return false;
                }
                LogHelper.Log(LogPath," 下载成功！");
                try
                {
                    Thread.Sleep(100);
                    lock (savefilenameLock)
                    {
                        // Unzipping into savefilename is done under savefilenameLock, so it cannot
                        // interleave with CopyDirectory.
                        ZipHelper.UnZip(zipfile, savefilename, "", true);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Log(LogPath, "升级包解压缩失败，升级失败！" + ex.Message);
                    error = "升级包解压缩失败，升级失败！";
                    return false;
                }
                //下载完成，删除升级包文件
                try
                {
                    Thread.Sleep(100);
                    File.Delete(zipfile);
                    // After the zip is deleted, its folder is removed only if it holds no files. A
                    // folder that still has subfolders makes Directory.Delete throw, and the catch
                    // below absorbs that.
                    string dir = Directory.GetParent(zipfile.TrimEnd('\\')).FullName;
                    if (Directory.GetFiles(dir, "*.*").Count() == 0) Directory.Delete(dir);
                    LogHelper.Log(LogPath, "删除安装包成功");
                }
                catch (Exception) { }
                return true;
            }

            /// <summary>
            /// 下载指定链接文件到指定路径
            /// </summary>
            /// <param name="url">下载的链接</param>
            /// <param name="DownloadPath">本地保存路径</param>
            private bool DownLoadFile(string url, string DownloadPath)
            {
                HttpWebRequest req = null;
                try
                {
                    req = HttpWebRequestExtension.Create(url);
                    req.Method = "get";
                    resp = (HttpWebResponse)req.GetResponseSwitch();
                    String savefileName = resp.download(DownloadPath); //保存下载文件
                    while (resp.getprogress() < 1) Thread.Sleep(200);
                    return true;
                }
                catch (Exception ex) {
                    LogHelper.Log(LogPath, ex.ToString());
                    return false;
                }
                finally
                {
                    if (req != null) req.Abort();//关闭、销毁连接类对象
                    if (resp != null) resp.Close();//关闭、销毁响应类对象
                }
            }

            /// <summary>
            /// 复制文件夹到指定路径
            /// </summary>
            /// <param name="sPath">原路径</param>
            /// <param name="dPath">目标路径</param>
            public static bool CopyDirectory(string sPath, string dPath)
            {
                // Takes the same lock as the unzip in downCheck.
                lock (savefilenameLock)
                {
                    return copyDirectory(sPath, dPath);
                }
            }

            /// <summary>
            /// url字符串转码
            /// </summary>
            /// <param name="str">转码参数</param>
            /// <returns>转码后字符串</returns>
            public static string UrlEncode(string str)
            {
                StringBuilder sb = new StringBuilder();
                byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str);
                for (int i = 0; i < byStr.Length; i++)
                {
                    sb.Append(@"%" + byStr[i].ToString("x2"));
                }

                return (sb.ToString());
            }

            /// <summary>
            /// 读取ini文件配置
            /// </summary>
            /// <param name="FPath"></param>
            /// <param name="first"></param>
            /// <param name="last"></param>
            /// <returns></returns>
            private static string GetIniHelpPath(string FPath, string first, string last)
            {
                // Passes "" as the third argument of ReadString along with the section and key
                // names.
                IniFile ini = new IniFile(FPath);
                string value = ini.ReadString(first, last, "");
                return value;
            }

            /// <summary>
            /// 复制文件到指定位置
            /// </summary>
            /// <param name="sPath">原路径</param>
            /// <param name="dPath">目标路径</param>
            private static bool copyDirectory(string sPath, string dPath)
            {
                string[] directories = System.IO.Directory.GetDirectories(sPath);

                if (!Directory.Exists(dPath))
                {
                    Directory.CreateDirectory(dPath);
                }

                DirectoryInfo dInfo = new DirectoryInfo(sPath);
                DirectoryInfo[] Dinfos = dInfo.GetDirectories();

                if (!CopyFile(dInfo, dPath)) return false;

                if (Dinfos.Length != 0)
                {
                    foreach (DirectoryInfo d in Dinfos)
                    {
                        string bPath = d.FullName;
                        // The target is formed by replacing sPath with dPath in the subfolder's
                        // full path, so sPath C:\t\A and subfolder C:\t\A\sub with dPath D:\x give
                        // D:\x\sub.
                        string fPath = bPath.Replace(sPath, dPath);
                        if (!Directory.Exists(fPath))
                        {
                            Directory.CreateDirectory(fPath);
                        }
                        if (!CopyFile(d, fPath)) return false;
                        if (!copyDirectory(bPath, fPath)) return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// 将源目录下的全部文件复制到指定目录下
            /// </summary>
            /// <param name="path">原目录（需包含文件名）</param>
            /// <param name="desPath">目标目录（需包含文件名）</param>
            private static bool CopyFile(DirectoryInfo path, string desPath)
            {
                string trueFolder = path.FullName;
                FileInfo[] files = path.GetFiles();

                foreach (FileInfo f in files)
                {
                    string srcFile = f.FullName;
                    string desFile = srcFile.Replace(trueFolder, desPath);
                    try
                    {
                        f.CopyTo(desFile, true);
                    }
                    catch
                    { 
                        return false;
                    }
                }
                return true;
            }

        }

    }
}
