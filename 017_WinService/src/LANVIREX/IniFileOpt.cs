using System;

namespace LANVIREX
{
    class IniFileOpt
    {
        public static void GetTeltaVanAPICfg(ref string urlApi, ref string prikey, ref string apiUser, ref string version)
        {
            string iniFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\system.ini";
            WinService.IniFile ini = new WinService.IniFile(iniFilePath);

            urlApi = ini.ReadString("LANVIREX", "url", urlApi);
            prikey = ini.ReadString("LANVIREX", "pk", prikey);
            apiUser = ini.ReadString("LANVIREX", "usr", apiUser);
            version = ini.ReadString("LANVIREX", "ver", version);
        }
    }
}
