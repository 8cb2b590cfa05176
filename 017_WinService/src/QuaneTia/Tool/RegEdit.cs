/*
 * Static registry helpers that open a subkey, act on it and close it before returning, so callers
 * never hold key handles. SearchKeyAndValue scans the children of a subkey under
 * HKEY_LOCAL_MACHINE for a value with given text.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace QuaneTia.Tool
{
    public class RegEdit
    {
        /// <summary>
        /// True when the subkey can be opened for reading, and the handle is closed at once.
        /// </summary>
        public static bool KeyExist(RegistryKey rootkey, string subkey)
        {
            RegistryKey rk = rootkey.OpenSubKey(subkey);
            if (rk != null)
            {
                rk.Close();
                return true;
            }
            else
                return false;
        }

        public static void KeyCreate(RegistryKey rootkey, string subkey)
        {
            if (!KeyExist(rootkey, subkey))
            {
                // Runs only when the key is absent, and the returned handle is closed right away.
                rootkey.CreateSubKey(subkey)?.Close();
            }
        }

        /// <summary>
        /// False when the subkey is missing or the named value is absent; the key is closed in
        /// finally on every path after a successful open.
        /// </summary>
        public static bool ValueExist(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey rk = rootkey.OpenSubKey(subkey);
            if (rk == null)
                return false;
            try
            {
                Object retvalue = rk.GetValue(name);
                return retvalue == null ? false : true;
            }
            finally
            {
                rk.Close();
            }
        }

        /// <summary>
        /// Returns null both for a missing subkey and for a missing value; other value kinds come
        /// back through ToString.
        /// </summary>
        public static string ReadValue(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey rk = rootkey.OpenSubKey(subkey);
            if (rk == null)
                return null;
            try
            {
                return rk.GetValue(name)?.ToString();
            }
            finally
            {
                rk.Close();
            }
        }

        public static void WriteValue(RegistryKey rootkey, string subkey, string name, string value)
        {
            // Opens the subkey writable. It must already exist, for instance created with
            // KeyCreate.
            RegistryKey rk = rootkey.OpenSubKey(subkey, true);
            try
            {
                rk.SetValue(name, value);
            }
            finally
            {
                rk.Close();
            }
        }
        /// <summary>
        /// 查找注册表键值里面是否存在指定路径包含的关键字.
        /// </summary>
        /// <param name="SubKeyName"></param>
        /// <param name="ValueName"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static bool SearchKeyAndValue(string SubKeyName, string ValueName, string Value)
        {
            try
            {
                bool find = false;
                RegistryKey findkey = Registry.LocalMachine.OpenSubKey(SubKeyName);
                // Errors opening or listing the parent key, such as a missing key, reach the outer
                // catch and return false.
                string[] subkeyname = findkey.GetSubKeyNames();
                findkey.Close();
                foreach (var item in subkeyname)
                {
                    try
                    {
                    // Only direct children of SubKeyName are checked, one level down.
                    findkey = Registry.LocalMachine.OpenSubKey(SubKeyName + "\\" + item);
                    var skn = findkey.GetValueNames();
                    if (skn.Contains(ValueName))
                    {
                        string ret = findkey.GetValue(ValueName).ToString();
                        findkey.Close();
                        // The comparison is exact, case-sensitive string equality on the value's
                        // ToString text, and the first match ends the loop.
                        if (Value == ret)
                        {
                            find = true;
                            break;
                        }
                    }
                    else
                    {
                        findkey.Close();
                    }
                    }
                    catch (Exception)
                    {
                        // A child that fails to read is closed if open and skipped, and the search
                        // goes on.
                        if (findkey != null) findkey.Close();
                    }
                }
                return find;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
