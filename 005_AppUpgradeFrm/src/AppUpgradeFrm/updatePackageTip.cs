/*
 * Shows a small progress window that downloads and installs update packages on a background task,
 * then relaunches the main application and closes itself. When the form loads, a task walks the
 * server's version list. It skips entries that are not newer or not active, and entries whose
 * targeting does not match this install. Each remaining package goes through DownloadAndInstall:
 * download, MD5 check, stop the running product, unzip and delete the archive. The first failure
 * relaunches the app and closes the form. Either way a continuation sets PublicVar.upOver once the
 * work ends.
 */
using AppUpgradeFrm.Model;
using AppUpgradeFrm.Utils;
using QuaneTia.Tips;
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace AppUpgradeFrm
{
    public partial class updatePackageTip : BaseFrm
    {
        /// <summary>
        /// One downloader is shared by every package in the loop; its DownloadFile result of 0 is
        /// treated as success.
        /// </summary>
        HttpDownloadHelper dh = new HttpDownloadHelper();
        /// <summary>
        /// Version list handed in by the constructor or GetInstance; the load task reads it and
        /// would fail if it were left null by the parameterless constructor.
        /// </summary>
        verinfoResp outMsg;
        /// <summary>
        /// Set by the load task when a package fails, so the continuation knows the failure path
        /// already relaunched the app and closed the form.
        /// </summary>
        bool upFailed = false;
        public updatePackageTip()
        {
            InitializeComponent();
        }
        public updatePackageTip(verinfoResp resp)
        {
            InitializeComponent();
            this.outMsg = resp;
        }

        #region 单例
        /// <summary>
        /// Holds the most recent form built by GetInstance.
        /// </summary>
        private static updatePackageTip instance = null;
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Every call builds a new form under the lock and replaces the stored one, so callers get
        /// a fresh window each time rather than a shared one.
        /// </summary>
        public static updatePackageTip GetInstance(verinfoResp resp)
        {
            lock (syncRoot)
            {
                instance = new updatePackageTip(resp);
            }
            return instance;
        }
        #endregion

        private void updatePackageTip_Load(object sender, EventArgs e)
        {
            // The download loop runs off the UI thread so the window keeps painting; any closing
            // of the form goes back through Invoke.
            Task t = new Task(() =>
            {
                for (int i = 0; i < outMsg.verinfo.Count; i++)
                {
                    // Versions compare as numbers, so "1.5" against a current "1.2" is newer and
                    // is processed, while an equal or lower value is skipped; a value that does
                    // not parse throws and ends the task.
                    if (double.Parse(outMsg.verinfo[i].verctrl) <= double.Parse(PublicVar.Version))
                    {
                        continue;
                    }

                    // Entries marked inactive are ignored whatever their targeting.
                    if (outMsg.verinfo[i].active == "0")
                    {
                        continue;
                    }

                    bool rs = false;
                    //不分机构不分业扫码
                    if (outMsg.verinfo[i].allkey == "1")
                    {
                        // With allkey "1" the package applies to every install, with no area or
                        // tax number check.
                        rs = DownloadAndInstall(outMsg.verinfo[i].zip_url, outMsg.verinfo[i].zip_file, outMsg.verinfo[i].zip_md5);
                        if (rs == false)
                        {
                            // Stops further packages; newer entries after a failed one are not
                            // attempted.
                            upFailed = true;
                            srartApp();
                            Thread.Sleep(100);
                            // Close must run on the UI thread, so it is marshalled with Invoke
                            // from the task.
                            this.Invoke(new EventHandler((object o, EventArgs ep) =>
                            {
                                Close();
                            }));
                            return;
                        }
                    }
                    else
                    {
                        //分机构分业扫码
                        if (outMsg.verinfo[i].dskey == "1" && (outMsg.verinfo[i].shkey == "1" || outMsg.verinfo[i].shkey == "0"))
                        {
                            string[] dsArray = outMsg.verinfo[i].dsvalue.Split(',');
                            //判断地市编码是否在其中，如果在，则是返回数组下角标
                            string dsold = Array.IndexOf(dsArray, PublicVar.areaNumber).ToString();
                            // dsvalue is a comma list; with dsvalue "a,b" and areaNumber "b" the
                            // index is 1 and the package installs, while a missing code gives -1
                            // and the entry is passed over.
                            if (dsold != "-1")
                            {
                                rs = DownloadAndInstall(outMsg.verinfo[i].zip_url, outMsg.verinfo[i].zip_file, outMsg.verinfo[i].zip_md5);
                                if (rs == false)
                                {
                                    upFailed = true;
                                    srartApp();
                                    Thread.Sleep(100);
                                    this.Invoke(new EventHandler((object o, EventArgs ep) =>
                                    {
                                        Close();
                                    }));
                                    return;
                                }
                            }
                        }
                        else if (outMsg.verinfo[i].dskey == "0" && outMsg.verinfo[i].shkey == "1")
                        {
                            string[] shArray = outMsg.verinfo[i].shvalue.Split(',');
                            // Same list test as the area branch, but against the tax number when
                            // only shkey is "1".
                            string shold = Array.IndexOf(shArray, PublicVar.taxNumber).ToString();
                            if (shold != "-1")
                            {
                                rs = DownloadAndInstall(outMsg.verinfo[i].zip_url, outMsg.verinfo[i].zip_file, outMsg.verinfo[i].zip_md5);
                                if (rs == false)
                                {
                                    upFailed = true;
                                    srartApp();
                                    Thread.Sleep(100);
                                    this.Invoke(new EventHandler((object o, EventArgs ep) =>
                                    {
                                        Close();
                                    }));
                                    return;
                                }
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            });
            t.Start();

            // The continuation runs once the task ends, including when it ended by an exception;
            // then upFailed is still false and the normal launch path runs.
            t.ContinueWith((Task tc) =>
            {
                // The failure path already started the app and closed the form, so only the
                // completion flag is set here.
                if (upFailed)
                {
                    PublicVar.upOver = true;
                    return;
                }
                //启动应用
                srartApp();
                Thread.Sleep(100);
                // Closing and setting upOver happen together on the UI thread after the app has
                // been launched.
                this.Invoke(new EventHandler((object o, EventArgs ep) =>
                {
                    Close();
                    PublicVar.upOver = true;
                }));
            });
        }

        private void srartApp()
        {
            // The product is started only when a main executable file name is configured and
            // runonupcomplete is set, and it receives "upgrade" followed by productArg on its
            // command line.
            try
            {
                //启动最新的应用
                if (Path.GetFileName(PublicVar.MainExeName) != "" && PublicVar.inner_js.runonupcomplete)
                    BaseFrm.ShellExecute(IntPtr.Zero, "open", PublicVar.MainExeName, "upgrade " + PublicVar.productArg, "", ShowCommands.SW_SHOWNORMAL);
            }
            catch (System.Exception ex)
            {
                LogHelper.WriteLine("启动产品应用失败" + ex.ToString());
                Tips.SingleLineTip.ShwoMessage("提示", "启动产品应用失败！", 1);
            }
        }

        //下载、安装
        private bool DownloadAndInstall(string zip_url, string zip_file, string zip_md5)
        {
            try
            {
                // The archive is saved directly under the application folder, using the name given
                // by the server.
                string filePath = PublicVar.AppPath + "\\" + zip_file;
                // Rejects names such as "..\x.zip" that would resolve outside AppPath, before
                // anything is written.
                if (!IsUnderFolder(PublicVar.AppPath, filePath))
                {
                    LogHelper.WriteLine("升级包文件名无效：" + zip_file);
                    Tips.SingleLineTip.ShwoMessage("提示", "升级包文件名无效，升级失败！", 1);
                    return false;
                }
                int ret = dh.DownloadFile(zip_url, filePath);
                if (ret != 0)
                {
                    // A failed download is retried once, with the primary URL path replaced by the
                    // secondary one; only when both fail does the package fail.
                    string zip_url2 = zip_url.Replace(PublicVar.MIROVEL365Pro_urlPath, PublicVar.MIROVEL365Pro_urlPath2);
                    int revRes = dh.DownloadFile(zip_url2, filePath);
                    if (revRes != 0)
                    {
                        LogHelper.WriteLine("Upgrade_UpgradeTool" + "函数-下载升级工具失败");
                        Tips.SingleLineTip.ShwoMessage("提示", "下载的安装包失败，升级失败！", 1);
                        return false;
                    }
                }
                Thread.Sleep(100);
                //计算MD5值
                string code = AppUpgradeFrm.Utils.MD5Helper.GetMD5HashFromFile(filePath);
                // The exact string returned by MD5Helper must equal the server's zip_md5, so a
                // case or format difference also fails the package.
                if (zip_md5 != code)
                {
                    Tips.SingleLineTip.ShwoMessage("提示", "下载的安装包不完整，升级失败！", 1);
                    return false;
                }
                else
                {
                    LogHelper.WriteLine(zip_file + " 下载成功！");
                }
                //加压缩失败，必须重启软件（进电子税才考虑这个问题）
                try
                {
                    if (Path.GetFileName(PublicVar.MainExeName) != "")
                    {
                        Thread.Sleep(100);
                        //进电子税升级时，需要等待 stShell软件退出，款宝升级做修改。所以采用参数来决定是否等待。
                        if (!PublicVar.inner_js.upwait)
                        {
                            //杀死产品应用
                            ProcHelper.Kill2(Path.GetFileName(PublicVar.MainExeName));
                        }
                        else
                        {
                            // When upwait is set, the running product is left to exit by itself
                            // and this loop spins until it is gone, rather than being killed.
                            while (ProcHelper.AppExists(Path.GetFileName(PublicVar.MainExeName)))
                            {
                                //什么都不做
                            }
                        }
                    }
                    // Files are extracted over RootPath only after the product has stopped, and
                    // the archive is removed only after extraction succeeds.
                    Thread.Sleep(100);
                    //解压缩
                    SharpZip.UnZip(filePath, PublicVar.RootPath, null);
                    Thread.Sleep(100);
                    //删除安装压缩包
                    File.Delete(filePath);
                    LogHelper.WriteLine("删除安装包成功");
                    return true;
                }
                catch (Exception ex)
                {
                    // Errors from stopping the process, unzipping or deleting land here as an
                    // unzip failure; earlier errors reach the outer catch.
                    Tips.SingleLineTip.ShwoMessage("提示", "升级包解压缩失败，升级失败！" + ex.Message, 1);
                    return false;
                }

            }
            catch (Exception ex)
            {
                Tips.SingleLineTip.ShwoMessage("提示", "升级包下载失败，升级失败！" + ex.Message, 1);
                return false;
            }
        }

        //判断路径是否位于指定目录之内
        private static bool IsUnderFolder(string baseDir, string path)
        {
            // The trailing separator makes "C:\App" not match a sibling such as "C:\AppOld\x.zip".
            string root = Path.GetFullPath(baseDir + "\\");
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // Requiring a longer path excludes the folder itself, and the comparison ignores case
            // as Windows paths do.
            return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void pBClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void pBClose_MouseEnter(object sender, EventArgs e)
        {
            // Swaps in the pressed-state image from disk and disposes the replaced one so repeated
            // hovers release each previous image.
            Image oldImg = this.pBClose.BackgroundImage;
            this.pBClose.BackgroundImage = Image.FromFile(PublicVar.AppPath + "\\Res\\update\\btn_JiaZaiguanbia_down.png");
            if (oldImg != null) oldImg.Dispose();
        }

        private void pBClose_MouseLeave(object sender, EventArgs e)
        {
            Image oldImg = this.pBClose.BackgroundImage;
            this.pBClose.BackgroundImage = Image.FromFile(PublicVar.AppPath + "\\Res\\update\\btn_JiaZaiguanbi_normal.png");
            if (oldImg != null) oldImg.Dispose();
        }

        private void updatePackageTip_FormClosing(object sender, FormClosingEventArgs e)
        {

        }
    }
}
