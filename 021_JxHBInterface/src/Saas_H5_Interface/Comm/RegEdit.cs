/*
 * Static helpers for reading and writing the Windows registry through Microsoft.Win32.RegistryKey.
 * Each helper opens the subkey it needs, does one read, write or check, and closes it again, so no
 * handle is kept between calls. KeyExist and ValueExist return false for a missing key, while
 * ReadValue and WriteValue expect the key to exist already; KeyCreate before WriteValue and
 * ValueExist before ReadValue give that order.
 */
using Microsoft.Win32;
using System;
using System.Linq;

namespace Saas_H5_Interface.Comm
{
    public class RegEdit
    {

        #region 讀取註冊表鍵值

        /// <summary>
        /// 檢測指定目錄是否存在
        /// </summary>
        /// <param name="rootkey">根目錄</param>
        /// <param name="subkey">子目錄，若存在返回真</param>
        /// <returns></returns>
        public static bool KeyExist(RegistryKey rootkey, string subkey)
        {
            RegistryKey folder = rootkey.OpenSubKey(subkey);
            if (folder != null)
            {
                folder.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 在Windows註冊表中創建指定目錄
        /// </summary>
        /// <param name="rootkey">根目錄</param>
        /// <param name="subkey">子目錄</param>
        public static void KeyCreate(RegistryKey rootkey, string subkey)
        {
            // Creating only when KeyExist is false means repeated calls have no further effect.
            if (KeyExist(rootkey, subkey) == false)
            {
                RegistryKey created = rootkey.CreateSubKey(subkey);
                if (created != null)
                {
                    created.Close();
                }
            }
        }


        /// <summary>
        /// 檢測指定目錄中的指定鍵值對是否存在，如果目錄不存在直接返回假
        /// </summary>
        /// <param name="rootkey">根目錄</param>
        /// <param name="subkey">子目錄</param>
        /// <param name="name">指定鍵名稱</param>
        /// <returns></returns>
        public static bool ValueExist(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey folder = rootkey.OpenSubKey(subkey);
            if (folder == null)
            {
                return false;
            }
            try
            {
                object value = folder.GetValue(name);
                // A value that exists but is empty still counts, since only a null result means
                // absent.
                return (!(value == null));
            }
            finally
            {
                folder.Close();
            }
        }

        /// <summary>
        /// 在Windows註冊表中根據指定目錄，讀取一個值
        /// </summary>
        /// <param name="rootkey">根目錄</param>
        /// <param name="subkey">子目錄</param>
        /// <param name="name">指定鍵的名稱</param>
        /// <returns></returns>
        public static string ReadValue(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey folder = rootkey.OpenSubKey(subkey);
            // A missing subkey or a missing value gives null.
            if (folder == null)
            {
                return null;
            }
            try
            {
                return folder.GetValue(name)?.ToString();
            }
            finally
            {
                folder.Close();
            }
        }

        /// <summary>
        /// 在某目錄中寫入鍵
        /// </summary>
        /// <param name="rootkey">根目錄</param>
        /// <param name="subkey">子目錄名</param>
        /// <param name="name">鍵名</param>
        /// <param name="value">鍵值</param>
        public static void WriteValue(RegistryKey rootkey, string subkey, string name, string value)
        {
            // The key is opened writable and must already exist, so call KeyCreate first; SetValue
            // with a string stores a REG_SZ value.
            RegistryKey folder = rootkey.OpenSubKey(subkey, true);
            try
            {
                folder.SetValue(name, value);
            }
            finally
            {
                folder.Close();
            }
        }
        /// <summary>
        /// Searches only the direct children of SubKeyName under HKEY_LOCAL_MACHINE for one whose
        /// ValueName value, as text, equals Value exactly and case-sensitively, stopping at the
        /// first match; a missing or denied SubKeyName yields false, a child that fails is skipped.
        /// </summary>
        public static bool SearchKeyAndValue(string SubKeyName, string ValueName, string Value)
        {
            try
            {
                bool isFind = false;

                // 打开HKEY_LOCAL_MACHINE下的指定子项
                RegistryKey rtl_MachineSubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SubKeyName);
                string[] rtl_AllSubKey = rtl_MachineSubKey.GetSubKeyNames();
                rtl_MachineSubKey.Close();

                foreach (string rtl_Child in rtl_AllSubKey)
                {
                    try
                    {
                    rtl_MachineSubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SubKeyName + "\\" + rtl_Child);
                    string[] rtl_KeyValues = rtl_MachineSubKey.GetValueNames();
                    // Children without ValueName are skipped, so the value is read only where it
                    // exists.
                    if (rtl_KeyValues.Contains(ValueName))
                    {
                        string rtl_CheckValue = rtl_MachineSubKey.GetValue(ValueName).ToString();
                        rtl_MachineSubKey.Close();
                        if (Value == rtl_CheckValue)
                        {
                            isFind = true;
                            break;
                        }
                    }
                    else
                    {
                        rtl_MachineSubKey.Close();
                    }
                    }
                    catch (Exception)
                    {
                        if (rtl_MachineSubKey != null) rtl_MachineSubKey.Close();
                    }
                }
                return isFind;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

    }

}
