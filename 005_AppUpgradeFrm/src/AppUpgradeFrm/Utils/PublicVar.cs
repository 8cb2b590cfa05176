using System;

namespace AppUpgradeFrm.Utils
{
    public class PublicVar
    {
        /// <summary>
        /// 升级工具目录（下载包、Log、Res 在此）
        /// </summary>
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        public static string productName = "";
        public static string taxNumber = "";
        public static string areaNumber = "";
        public static string productArg = "";
        public static innerjs inner_js = new innerjs();
        /// <summary>
        /// 产品目录：解压目标，放 Version.INI、UpgradeAddress.INI
        /// </summary>
        public static string RootPath = "";
        public static string MainExePath = "";
        public static string MainExeName = "";
        public static string Version = "";
        public static volatile bool upOver = false;
        public static string MIROVEL365Pro_urlPath = "";
        public static string MIROVEL365Pro_urlPath2 = "";
        public static string Upgrade_urlPath = "";
        public static string UpgradeTool_urlPath = "";

        public static void InitCPRootPath(innerjs inner)
        {
            RootPath = inner.path;
            MainExePath = inner.path;
            MainExeName = inner.mainexe;
        }

        /// <summary>
        /// 产品 Version.INI 的 [sys] ver
        /// </summary>
        public static string ReadVersion()
        {
            string ver;
            new IniFileOpt().GetIniConfig(MainExePath + @"\Version.INI", "sys", "ver", out ver);
            return ver;
        }
    }
}
