/*
 * Paths and settings of this part: the JxFile folder and the [JxHBToken] section of JxConfig.ini
 * (service version and the service address handed to the native fpdk library).
 */
using System;

namespace Jx_HB_Interface
{
    class PublicVar
    {
        public static string AppPath = AppDomain.CurrentDomain.BaseDirectory + @"JxFile\";

        public static string LogPath = AppPath + @"Log\";

        public static Common.IniFile Ini = new Common.IniFile(AppPath + "JxConfig.ini");

        public static string SvrVersion = Ini.ReadString("JxHBToken", "SvrVersion", "");

        public static string HbServiceUrl = Ini.ReadString("JxHBToken", "HbServiceUrl", "");
    }

    /// <summary>
    /// 综合服务平台返回码
    /// </summary>
    enum ReturnFlag
    {
        Success = 0,
        LoginTimeOut = 6
    }
}
