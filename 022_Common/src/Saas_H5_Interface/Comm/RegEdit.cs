/*
 * Wraps common registry tasks under a root key chosen by the caller: testing for and creating
 * subkeys; testing, reading and writing string values; and searching the direct children of an
 * HKLM key for a given name and value. Read methods return false or null when a key or value is
 * missing. WriteValue requires the subkey to exist already.
 */
using System.Collections;
using Microsoft.Win32;

namespace Saas_H5_Interface.Comm
{
    //操作注册表常用类
    public class RegEdit
    {
        //判断是否存在此键
        public static bool KeyExist(RegistryKey rootkey, string subkey)
        {
            // Opened read-only and closed at once, since only existence matters.
            RegistryKey targetKey = rootkey.OpenSubKey(subkey);
            if (targetKey != null)
            {
                targetKey.Close();
                return true;
            }
            return false;
        }

        //创建新键，如果待创建的键不存在，则在父键下创建，否则不创建
        public static void KeyCreate(RegistryKey rootkey, string subkey)
        {
            if (!KeyExist(rootkey, subkey))
            {
                // CreateSubKey would also open an existing key; the using block only closes the
                // handle.
                using (RegistryKey newKey = rootkey.CreateSubKey(subkey)) { }
            }
        }

        //判断是否存在此键值
        public static bool ValueExist(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey targetKey = rootkey.OpenSubKey(subkey);
            if (targetKey == null)
            {
                return false;
            }
            try
            {
                object value = targetKey.GetValue(name);
                // GetValue returns null for an absent name, so a present value of any type counts.
                return (value != null);
            }
            finally
            {
                targetKey.Close();
            }
        }

        //读取键中的键值
        public static string ReadValue(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey targetKey = rootkey.OpenSubKey(subkey);
            if (targetKey == null)
            {
                return null;
            }
            try
            {
                // Non-string values come back through ToString, so a DWORD reads as its decimal
                // text.
                return targetKey.GetValue(name)?.ToString();
            }
            finally
            {
                targetKey.Close();
            }
        }

        //写入键值
        public static void WriteValue(RegistryKey rootkey, string subkey, string name, string value)
        {
            // Opened writable. If the subkey is missing, targetKey is null and a
            // NullReferenceException follows, so call KeyCreate first.
            RegistryKey targetKey = rootkey.OpenSubKey(subkey, true);
            try
            {
                // The value is stored as a string, whatever its content.
                targetKey.SetValue(name, value);
            }
            finally
            {
                targetKey.Close();
            }
        }

        //查找目录下所有子键里是否存在特定的键值
        public static bool SearchKeyAndValue(string SubKeyName, string ValueName, string Value)
        {
            try
            {
                bool Exist = false;
                // A missing base key leaves baseKey null; the exception from GetSubKeyNames then
                // reaches the outer catch, which returns false.
                RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(SubKeyName);
                string[] subkeyNames = baseKey.GetSubKeyNames();
                baseKey.Close();
                foreach (string item in subkeyNames)
                {
                    // Errors on one child are swallowed, so the scan moves on to the next child.
                    try
                    {
                    baseKey = Registry.LocalMachine.OpenSubKey(SubKeyName + "\\" + item);
                    string[] RegistryValueNames = baseKey.GetValueNames();
                    // Matches the value name as listed, case included, and compares the value text
                    // with case-sensitive equality; the first match ends the scan.
                    if (((IList)RegistryValueNames).Contains(ValueName))
                    {
                        string v = baseKey.GetValue(ValueName).ToString();
                        baseKey.Close();
                        if (Value == v)
                        {
                            Exist = true;
                            break;
                        }
                    }
                    else
                    {
                        baseKey.Close();
                    }
                    }
                    catch (System.Exception)
                    {
                        if (baseKey != null) baseKey.Close();
                    }
                }
                return Exist;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
