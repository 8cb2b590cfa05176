/*
 * The update of a program that ships as zip packages: when the last version is above the current
 * one, each package of InformaTion is downloaded, checked against its MD5 (where one is given) and
 * unpacked into InstallPath, or with StartType.NextReplace into ReplacePath, from where the program
 * moves it in at its next start. RunState tells the stage reached; Faild that the run stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Compress;
using FaPiaoService.PellaTix.CommonBase.Crypto;

namespace FaPiaoService.PellaTix.Common
{
    /// <summary>
    /// One package of an update: where to download it and the MD5 of the zip ("" for no check).
    /// </summary>
    public class InformationZip
    {
        public string DownloadUrl = "";
        public string DownZipFileMd5 = "";
    }

    public abstract class ZipManager
    {
        static string LogFileName = "ZipManager";

        public StartType StartType = StartType.UpNow;
        public RunState RunState = RunState.NoBegin;
        public bool Faild = false;

        /// <summary>
        /// The program's main file, relative to the install folder; an unpacked update must hold it.
        /// </summary>
        protected abstract string MainExeInnerPath { get; }
        protected abstract string LastVersion { get; }
        protected abstract string CurVersion { get; }
        /// <summary>
        /// The packages (InformationZip) of the update, in the order they are unpacked.
        /// </summary>
        protected abstract List<object> InformaTion { get; }
        protected abstract string InstallPath { get; }

        /// <summary>
        /// Where a NextReplace update is unpacked: temp\&lt;install folder's name&gt; under the program.
        /// </summary>
        protected virtual string ReplacePath
        {
            get
            {
                string install = InstallPath.TrimEnd('\\', '/');
                return AppDomain.CurrentDomain.BaseDirectory + "temp\\" + install.Substring(install.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            }
        }

        /// <summary>
        /// The last version is above the current one.
        /// </summary>
        public bool IsNeedUpdata1()
        {
            return AppManager.CompareVersion(LastVersion, CurVersion) > 0;
        }

        public void Update()
        {
            string zip = "";
            try
            {
                if (!IsNeedUpdata1())
                {
                    RunState = RunState.NoUp;
                    return;
                }
                string target = StartType == StartType.NextReplace ? ReplacePath : InstallPath;
                Directory.CreateDirectory(target);
                foreach (InformationZip info in InformaTion)
                {
                    RunState = RunState.download;
                    zip = target.TrimEnd('\\', '/') + ".zip";
                    HttpWebRequest request = HttpWebRequestExtension.Create(info.DownloadUrl);
                    using (WebResponse resp = request.GetResponse())
                    using (Stream s = resp.GetResponseStream())
                    using (FileStream f = File.Create(zip))
                        s.CopyTo(f);
                    RunState = RunState.ZipMd5;
                    if (info.DownZipFileMd5 != "" && !MD5Helper.ComputeFileHashHex(zip).Equals(info.DownZipFileMd5, StringComparison.OrdinalIgnoreCase))
                    {
                        LogHelper.Log(LogFileName, info.DownloadUrl + " MD5不符");
                        Faild = true;
                        return;
                    }
                    RunState = RunState.UnZip;
                    ZipHelper.UnZip(zip, target, "", true);
                    File.Delete(zip);
                }
                RunState = RunState.MainFileMd5;
                if (!File.Exists(Path.Combine(target, MainExeInnerPath)) && !File.Exists(Path.Combine(InstallPath, MainExeInnerPath)))
                {
                    LogHelper.Log(LogFileName, "更新后缺少" + MainExeInnerPath);
                    Faild = true;
                    return;
                }
                RunState = RunState.OK;
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
                if (zip != "" && File.Exists(zip)) File.Delete(zip);
                Faild = true;
            }
        }
    }
}
