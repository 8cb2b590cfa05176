/*
 * Models a local executable and its update package. Subclasses supply the paths, download URL,
 * versions and download type. From these the base works out whether each file exists, each file's
 * MD5 hash, and whether LastVersion is newer than CurVersion according to CompareVersion.
 * SetupManager is the variant for installer packages: it pins the download type to Setup and adds
 * the arguments for the setup run.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Configuration.Install;
using System.Windows.Forms;
using System.IO;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Crypto;

namespace FaPiaoService.PellaTix.Common
{
    /// <summary>
    /// Derived properties cache nothing. The existence checks and MD5 hashes touch the disk on
    /// every read, and IsNeedUpdata re-reads both version properties each time.
    /// </summary>
    public abstract class AppManager
    {
        /// <summary>
        /// 本地文件下载后保存的临时文件保存目录
        /// </summary>
        protected abstract string TempPathName { get; }

        /// <summary>
        /// 本地文件被数据的目录
        /// </summary>
        protected string TempPath
        {
            get
            {
                // If TempPathName is an absolute path, Path.Combine returns it alone and the TEMP
                // folder under the application base is bypassed.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TEMP", TempPathName);
                // The check runs on every read, so callers always receive a directory that exists;
                // CreateDirectory also creates a missing TEMP parent.
                if(!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// 本地文件地址
        /// </summary>
        public abstract string ExePath { get; }

        /// <summary>
        /// 是否存在本地文件
        /// </summary>
        public bool IsExists => File.Exists(ExePath);

        /// <summary>
        /// 本地文件下载地址
        /// </summary>
        public abstract string DownloadUrl { get; }

        /// <summary>
        /// 本地文件更新包下载到本地的文件保存地址
        /// </summary>
        public abstract string DownloadFilePath { get; }

        public abstract DownloadType downloadType { get; }

        /// <summary>
        /// 本地文件的MD5值
        /// </summary>
        protected string MainFileMd5 => MD5Helper.ComputeFileHashHex(ExePath);

        /// <summary>
        /// 本地文件更新包的MD5值
        /// </summary>
        public string DownloadFileMd5 => MD5Helper.ComputeFileHashHex(DownloadFilePath);

        /// <summary>
        /// 是否存在本地文件更新包
        /// </summary>
        public bool IsDownload => File.Exists(DownloadFilePath);

        /// <summary>
        /// 当前版本号
        /// </summary>
        public abstract string CurVersion { get; }

        /// <summary>
        /// 最新版本号
        /// </summary>
        public abstract string LastVersion { get; }

        /// <summary>
        /// 最新版本号大于本地版本号（应该要更新）
        /// </summary>
        public bool IsNeedUpdata => CompareVersion(LastVersion, CurVersion) > 0;

        /// <summary>
        /// Compares dot-separated segments from left to right and returns positive when a is newer,
        /// negative when older and zero when equal. The first differing segment decides.
        /// </summary>
        public static int CompareVersion(string a, string b)
        {
            // Null counts as an empty version, which splits into one empty segment that then
            // compares as text.
            string[] pa = (a ?? "").Split('.');
            string[] pb = (b ?? "").Split('.');
            for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
            {
                // Missing trailing segments count as "0", so "1.0" and "1" compare equal.
                string sa = i < pa.Length ? pa[i] : "0";
                string sb = i < pb.Length ? pb[i] : "0";
                // Segments compare as numbers when both parse as long, so "1.10" beats "1.9"
                // because 10 > 9. Otherwise they compare as strings, where "10" sorts before "9a".
                int c = long.TryParse(sa, out long na) && long.TryParse(sb, out long nb) ? na.CompareTo(nb) : string.Compare(sa, sb);
                if (c != 0) return c;
            }
            return 0;
        }

        /// <summary>
        /// 下载更新包
        /// </summary>
        /// <returns></returns>
        private bool Download()
        {
            return false;
        }

        /// <summary>
        /// 更新文件
        /// </summary>
        /// <returns></returns>
        public abstract bool Updata();

        /// <summary>
        /// 运行本地文件
        /// </summary>
        /// <returns></returns>
        public bool Start()
        {
            return false;
        }

        protected void ProcessStart(string path,string arg)
        {

        }

    }

    /// <summary>
    /// 如果下载的是安装包,则需要运行setup.exe，附加此功能
    /// </summary>
    abstract class SetupManager : AppManager
    {
        /// <summary>
        /// 运行Setup.exe 附加的参数
        /// </summary>
        public abstract string SetupArg { get; }

        public override DownloadType downloadType => DownloadType.Setup;

        /// <summary>
        /// 安装本地下载的安装包
        /// </summary>
        /// <returns></returns>
        public bool Setup()
        {
            return false;
        }
    }
}
