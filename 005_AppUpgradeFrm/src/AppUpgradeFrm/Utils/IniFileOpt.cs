using FaPiaoService.PellaTix.CommonBase.Config;

namespace AppUpgradeFrm.Utils
{
    public class IniFileOpt
    {
        public void GetIniConfig(string path, string section, string key, out string value)
        {
            value = new IniFile(path).ReadString(section, key, "");
        }
    }
}
