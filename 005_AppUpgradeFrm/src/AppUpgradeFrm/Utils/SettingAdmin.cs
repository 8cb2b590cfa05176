using Microsoft.Win32;

namespace AppUpgradeFrm.Utils
{
    public class SettingAdmin
    {
        /// <summary>
        /// 32 位视图下的开机启动项
        /// </summary>
        private string SettingPathRun = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// 写开机启动项；del 为 true 时删除，删除不存在的项不报错
        /// </summary>
        public void WriteSettingRun(string Key, string Setting, bool del)
        {
            RegistryKey item = Registry.LocalMachine.CreateSubKey(SettingPathRun);
            if (item == null)
            {
                return;
            }
            try
            {
                if (!del)
                    item.SetValue(Key, Setting);
                else
                    item.DeleteValue(Key);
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
    }
}
