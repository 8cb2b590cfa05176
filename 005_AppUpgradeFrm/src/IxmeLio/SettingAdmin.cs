using Microsoft.Win32;

namespace IxmeLio
{
    /// <summary>
    /// 服务配置：HKLM\Software\Alritec\AlritecService 下的字符串值
    /// </summary>
    public static class SettingAdmin
    {
        private static string SettingPath = @"Software\Alritec\AlritecService";

        public static void WriteSetting(string Key, string Setting)
        {
            RegistryKey item = Registry.LocalMachine.CreateSubKey(SettingPath);
            if (item == null)
            {
                return;
            }
            try
            {
                item.SetValue(Key, Setting);
            }
            catch (System.Exception)
            {
                return;
            }
            finally
            {
                item.Close();
            }
        }

        public static string ReadSetting(string Key, string Default)
        {
            RegistryKey item = Registry.LocalMachine.OpenSubKey(SettingPath);
            if (item == null)
                return Default;
            object obj = item.GetValue(Key, Default);
            item.Close();
            return obj as string ?? "-1";
        }
    }
}
