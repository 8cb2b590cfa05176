/*
 * What the upgrade commands of Funs (upversion, upversionServer, upversionYSPGJ, upversionTeltavanDC)
 * use beside upVer: the names of the files and settings (tools), the unpacking of a downloaded
 * package (zipHelper), and the service upgrade over the upgrade server that upVer reads
 * (UpgradeAddress.ini [Upgrade] urlPath): ConfVar gives the versions, UpviceInf downloads the newer
 * packages into upVer's folder, and InformMenu hands over to the replacing tool, as upversion does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using QuaneTia.Tips;

namespace WinService
{
    static class tools
    {
        public const string Reg_functionPath = "functionPath";
        public const string ProDownload = "ProDownload.INI";
        public const string TeltavanDC = "TeltavanDC";
        public const string url = "Web_url";
        public const string tarTeltavanDCzip = "TeltavanDC.zip";
        public const string tarTeltavanDCName = "TeltavanDC";
        public const string server_Ser = "server_winsev";
        public const string server_Mini = @"Tools\UpgradeTool\IxmeLio.exe";
        public const string dbjson_url = "db.json";
    }

    static class zipHelper
    {
        /// <summary>
        /// 解压安装包到目录，返回包内第一个文件的名称，失败为空
        /// </summary>
        public static string un7zip(string dir, string zipfile)
        {
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(zipfile))
                {
                    foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Name != ""))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(dir + e.FullName));
                        e.ExtractToFile(dir + e.FullName, true);
                    }
                    return zip.Entries.Where(e => e.Name != "").Select(e => e.FullName).FirstOrDefault() ?? "";
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
                return "";
            }
        }
    }

    static class ConfVar
    {
        /// <summary>
        /// 升级服务器上的最新版本，没有更新时为本地版本
        /// </summary>
        public static string mainver()
        {
            List<Verinfo> list = upVer.selectUpGrade(upVer.getLocalVersion(), "", "");
            return list.Count == 0 ? upVer.getLocalVersion() : list[list.Count - 1].verctrl;
        }

        /// <summary>
        /// 本地数据库版本（Version.INI [sys] dbver）
        /// </summary>
        public static string dbver()
        {
            return new IniFile(AppDomain.CurrentDomain.BaseDirectory + "Version.INI").ReadString("sys", "dbver", "");
        }

        /// <summary>
        /// 已下载升级包的数据库版本
        /// </summary>
        public static string rdbver()
        {
            return new IniFile(upVer.savefilename + "\\Version.INI").ReadString("sys", "dbver", "");
        }
    }

    static class UpviceInf
    {
        /// <summary>
        /// 下载比本地新的升级包：全部下载完成返回“启动服务”，没有更新为空，否则为错误信息
        /// </summary>
        public static string GetListResult(string name, string netver, string netdb, Action<string> callback)
        {
            List<Verinfo> list = upVer.selectUpGrade(upVer.getLocalVersion(), "", "");
            if (list.Count == 0) return "";
            foreach (Verinfo v in list)
            {
                callback(v.verctrl);
                if (!Funs.DoUpGrade(v, name)) return "下载升级包失败";
            }
            return "启动服务";
        }
    }

    static class MyUpviceInf
    {
        public static void UpviceCallback(string ver)
        {
            LogHelper.WriteLine("下载升级包：" + ver);
        }
    }

    static class InformMenu
    {
        /// <summary>
        /// 记下地区编码，替换工具在位时返回 true
        /// </summary>
        public static bool _RefreshServerByAddress(UpdateService UpdateService)
        {
            new SettingAdmin().WriteSetting("address", UpdateService.address);
            return File.Exists(UpdateService.serviceFilePath + tools.server_Mini);
        }
    }

    partial class Funs
    {
        /// <summary>
        /// 下载一个升级包，校验后解压到升级临时目录（upVer.savefilename）
        /// </summary>
        internal static bool DoUpGrade(Verinfo v, string name)
        {
            string zip = upVer.downloadFile + "\\" + name + ".zip";
            string error = "";
            Directory.CreateDirectory(upVer.downloadFile);
            if (HttpHelper.HttpDownload(out error, v.zip_url, ref zip) && new upVer().downCheck(v, zip, ref error)) return true;
            LogHelper.WriteLine("升级包" + v.verctrl + "：" + error);
            return false;
        }

        /// <summary>
        /// 记录本次服务升级
        /// </summary>
        void changeupsys(UpdateService UpdateService, string strPlan, string netver, string netdb, string name)
        {
            LogHelper.WriteLine(name + "升级到" + netver + (string.IsNullOrEmpty(netdb) ? "" : "，含" + netdb) + "：" + UpdateService.serviceFilePath);
        }
    }
}
