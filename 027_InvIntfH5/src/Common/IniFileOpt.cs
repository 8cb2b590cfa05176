/*
 * Settings of this part from system.ini beside the program. The 365 centre address, key, user and
 * version come from section LANVIREX (url, pk, usr, ver), as the program's own copy reads them; the
 * other loaders clear the cached PublicVar values so that their next read takes them from the file.
 */
using InvIntf_H5;

namespace Common
{
    class IniFileOpt
    {
        public static void GetTeltaVanAPICfg(ref string urlApi, ref string prikey, ref string apiUser, ref string version)
        {
            IniFile ini = new IniFile(PublicVar.AppPath + "\\system.ini");
            urlApi = ini.ReadString("LANVIREX", "url", urlApi);
            prikey = ini.ReadString("LANVIREX", "pk", prikey);
            apiUser = ini.ReadString("LANVIREX", "usr", apiUser);
            version = ini.ReadString("LANVIREX", "ver", version);
        }

        public static void GetCAEncryptCfg()
        {
            PublicVar.CATrustFile = null;
            PublicVar.CAPublicFile = null;
            PublicVar.CAPrivateFile = null;
            PublicVar.CAPrivatePwd = null;
        }

        public static void GetHMacSHA256Cfg()
        {
            PublicVar.HMacSHA256Pwd = null;
        }

        public static void GetPingTaiInfo()
        {
            PublicVar._51TaxUrl = null;
            PublicVar._51Ptsbm = null;
        }

        public static void GetSqMdlCfg()
        {
            PublicVar.MDLUrl = null;
        }
    }
}
