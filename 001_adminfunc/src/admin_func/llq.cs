using FaPiaoService.PellaTix.CommonBase;
using System.IO;

namespace admin_func
{
    /// <summary>
    /// 浏览器（llq）：用谷歌浏览器打开，查找默认浏览器
    /// </summary>
    internal class llq
    {
        public static void llq_open(string cmd)
        {
            string path = "";
            if (!google.CheckChromeInstallation(ref path))
            {
                LogHelper.Log("未安装谷歌浏览器");
                return;
            }
            ProcessHelper.RunAsync(Path.Combine(path, "chrome.exe"), cmd, false);
        }

        /// <summary>
        /// 默认浏览器路径，找不到返回空串
        /// </summary>
        public static string FindBrowsers()
        {
            return BrowserHelper.GetDefaultBrowserPath() ?? "";
        }
    }

    /// <summary>
    /// 桌面快捷方式（lnk）
    /// </summary>
    internal class lnk
    {
        public static bool CreateProgramShortcut(string exePath, string arguments, string name, string iconPath, string description)
        {
            return ShellLinkHelper.CreateDesktopShortcut(exePath, name, arguments, iconPath, description);
        }
    }
}
