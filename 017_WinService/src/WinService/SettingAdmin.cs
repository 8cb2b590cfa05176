/*
 * Reads and writes string values under fixed local-machine registry keys and caller-given
 * classes-root keys. It also checks the registry and running processes for installed tax-device
 * drivers and tools. Each write opens or creates its key, then sets or deletes one value. It
 * swallows exceptions from that step and always closes the key. Each read returns the caller's
 * default when the key is absent. When the key is present, it returns the value if that value is a
 * string and a fixed fallback if it is not.
 */
using System;
using Microsoft.Win32;
using QuaneTia.Tool;

namespace WinService
{
    class SettingAdmin
    { 
        private string SettingPath = @"Software\Alritec\AlritecService";
        /// <summary>
        /// This is the Run key in the 32-bit registry view. WriteSettingRun adds entries here and
        /// removes them again.
        /// </summary>
        private string SettingPathRun = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// This is the same subkey as SettingPath, also opened under LocalMachine, so
        /// WriteSettingUser and WriteSetting write the same values.
        /// </summary>
        private string SettingPathUser = @"Software\Alritec\AlritecService";
        /// <summary>
        /// CreateSubKey creates the path on first use. It runs outside the try, so an access error
        /// there reaches the caller. A failing SetValue is ignored, and the caller gets no sign of
        /// it.
        /// </summary>
        public void WriteSetting(string Key, string Setting)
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

        /// <summary>
        /// A null Default becomes "-1". A missing value returns Default through GetValue. A
        /// non-string value returns "-1": for example, a DWORD 5 gives "-1", not "5".
        /// </summary>
        public string ReadSetting(string Key,string Default)
        {
            if (Default == null)
            {
                Default = "-1";
            }
            RegistryKey item = Registry.LocalMachine.OpenSubKey(SettingPath);
            if (item != null)
            {
                object obj = item.GetValue(Key, Default);
                item.Close();
                if (obj != null)
                {
                    if (!(obj is string))
                    {
                        return "-1";
                    }
                    else
                    {
                        string str = obj.ToString();
                        return str;
                    }
                }
                else
                    return "-1";
            }
            else
                return Default;
        }

        static string kprj_yspgj = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SocialInvoice";
        /// <summary>
        /// A missing key gives "". A missing DisplayVersion makes ToString throw, and the catch
        /// also turns that into "".
        /// </summary>
        public static string CheckSocialInvoiceVersion()
        {
            try
            {
                RegistryKey item = Registry.LocalMachine.OpenSubKey(kprj_yspgj);
                if (item != null)
                {
                    using (item)
                    {
                        var myVersion = item.GetValue("DisplayVersion").ToString();
                        return myVersion;
                    }
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// With del set to true, the value is removed instead of set. DeleteValue throws for a name
        /// that does not exist, and that exception is swallowed, so deleting an absent entry is
        /// silent.
        /// </summary>
        public void WriteSettingRun(string Key, string Setting,bool del)
        {
            RegistryKey item = Registry.LocalMachine.CreateSubKey(SettingPathRun);

            if (item == null)
            {
                return;
            }
            try
            {
                if (!del)
                {
                    item.SetValue(Key, Setting);
                }
                else
                {
                    item.DeleteValue(Key);
                }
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

        /// <summary>
        /// Uses the same fallbacks as ReadSetting, applied to the Run key.
        /// </summary>
        public string ReadSettingRun(string Key, string Default)
        {
            if (Default == null)
            {
                Default = "-1";
            }
            RegistryKey item = Registry.LocalMachine.OpenSubKey(SettingPathRun);
            if (item != null)
            {
                object obj = item.GetValue(Key, Default);
                item.Close();
                if (obj != null)
                {
                    if (!(obj is string))
                    {
                        return "-1";
                    }
                    else
                    {
                        string str = obj.ToString();
                        return str;
                    }
                }
                else
                    return "-1";
            }
            else
                return Default;
        }


        public void WriteSettingUser(string Key, string Setting)
        {
            RegistryKey item = Registry.LocalMachine.CreateSubKey(SettingPathUser);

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

        public string ReadSettingUser(string Key, string Default)
        {
            if (Default == null)
            {
                Default = "-1";
            }
            RegistryKey item = Registry.LocalMachine.OpenSubKey(SettingPathUser);
            if (item != null)
            {
                object obj = item.GetValue(Key, Default);
                item.Close();
                if (obj != null)
                {
                    if (!(obj is string))
                    {
                        return "-1";
                    }
                    else
                    {
                        string str = obj.ToString();
                        return str;
                    }
                }
                else
                    return "-1";
            }
            else
                return Default;
        }
        /// <summary>
        /// Returns true when any of four signs is found: the App Paths key, or a running process
        /// under any of the three names. Only when none of these is found does the service key
        /// decide. That key counts only if its ImagePath names an existing file.
        /// </summary>
        public static bool CheckJspInstalled()
        {
            string SettingPath1 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\szzskey.exe";
            bool result1 = QuaneTia.Tool.RegEdit.KeyExist(Registry.LocalMachine, SettingPath1);

            bool result2 = ProcHelper.AppExists("ServiceIoApi");
            bool result3 = ProcHelper.AppExists("wtautoreg");
            bool result4 = ProcHelper.AppExists("usautoreg");
            SettingPath1 = @"SYSTEM\CurrentControlSet\Services\Alritec jsp shuikong";
            bool result = RegEdit.KeyExist(Registry.LocalMachine, SettingPath1);
            if (result)
            {
                string ss = RegEdit.ReadValue(Registry.LocalMachine, SettingPath1, "ImagePath");
                result = System.IO.File.Exists(ss);
            }

            // Same as result1 || result2 || result3 || result4 || result.
            return (result1 || result2 || result3 || result4 ) ? true : result;
        }
        /// <summary>
        /// The key existing is enough to count as installed. No value or file is checked.
        /// </summary>
        public static bool CheckSkpInstalled()
        {
            const string RegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\NISEC_Tool.exe";
            return QuaneTia.Tool.RegEdit.KeyExist(Registry.LocalMachine, RegKey);
        }
        public static bool CheckSWZSInstalled()
        {
            const string RegKey = @"SYSTEM\CurrentControlSet\Services\CHINATAX_CRYPT";
            return QuaneTia.Tool.RegEdit.KeyExist(Registry.LocalMachine, RegKey);
        }
        public static bool CheckSWUKInstalled()
        {
            const string RegKey = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SWUKey_SafeToolkit";
            return QuaneTia.Tool.RegEdit.KeyExist(Registry.LocalMachine, RegKey);
        }



        /// <summary>
        /// Writes under ClassesRoot. The subkey path comes from the caller, and a missing path is
        /// created.
        /// </summary>
        public void WriteSettingRoot(string Key, string Setting, string SettingPaths)
        {
            RegistryKey item = Registry.ClassesRoot.CreateSubKey(SettingPaths);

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

        /// <summary>
        /// Here the fallback is the empty string, not "-1". The key is opened with CreateSubKey, so
        /// reading a path that does not exist creates an empty key, and Default then comes back
        /// from GetValue.
        /// </summary>
        public string ReadSettingRoot(string Key, string Default, string SettingPaths)
        {
            if (Default == null)
            {
                Default = "";
            }
            RegistryKey item = Registry.ClassesRoot.CreateSubKey(SettingPaths);
            if (item != null)
            {
                object obj = item.GetValue(Key, Default);
                item.Close();
                if (obj != null)
                {
                    if (!(obj is string))
                    {
                        return "";
                    }
                    else
                    {
                        string str = obj.ToString();
                        return str;
                    }
                }
                else
                    return "";
            }
            else
                return Default;
        }

    }

}
