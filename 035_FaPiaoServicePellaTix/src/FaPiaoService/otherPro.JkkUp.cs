/*
 * The rest of otherPro: jkk_up, started at start-up like the other helper programs. A new version
 * left in FUNCTION\jkk_up_Download replaces FUNCTION\jkk_up (the running copy is closed first),
 * then jkk_up.exe is started unless it runs already.
 */
using System;
using System.IO;
using System.Threading;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService
{
    public partial class otherPro
    {
        /// <summary>
        /// jkk_up升级或启动
        /// </summary>
        private static void jkk_up_open()
        {
            try
            {
                string runpath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\jkk_up";
                string downpath = System.AppDomain.CurrentDomain.BaseDirectory + "FUNCTION\\jkk_up_Download";
                if (Directory.Exists(downpath) && Directory.GetFiles(downpath, "*", SearchOption.AllDirectories).Length > 0)
                {
                    if (ProcessHelper.AppExists("jkk_up"))
                    {
                        ProcessHelper.Kill("jkk_up");
                        Thread.Sleep(1000);
                    }
                    copyDirectory(downpath, runpath);
                    Directory.Delete(downpath, true);
                }
                if (File.Exists(runpath + "\\jkk_up.exe") && !ProcessHelper.AppExists("jkk_up"))
                    ProcessHelper.RunAsync(runpath + "\\jkk_up.exe", "");
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
            }
        }
    }
}
