/*
 * Static helpers over Microsoft.Win32 registry keys that check, create, read and write a key or a
 * named value under a given root. Each helper opens the subkey itself and closes it, so callers
 * pass only a root key and a path. The search helper always works under HKEY_LOCAL_MACHINE and
 * scans one level of child keys for a matching value.
 */
using Microsoft.Win32;
using System;
using System.Linq;

namespace Saas_H5_Interface.Comm
{
    /// <summary>
    /// 操作注册表语言
    /// </summary>
    public class RegEdit
    {
        /// <summary>
        /// 判断某键是否存在
        /// </summary>
        /// <param name="rootkey">注册表根值</param>
        /// <param name="subkey">要查询的项值</param>
        /// <returns></returns>
        public static bool KeyExist(RegistryKey rootkey, string subkey)
        {
            // OpenSubKey opens the key read-only and yields null when the path doesn't exist; that
            // null is the only existence test used.
            RegistryKey temp = rootkey.OpenSubKey(subkey);
            if (temp != null)
            {
                temp.Close();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 创建某项
        /// </summary>
        /// <param name="rootkey">注册表根值</param>
        /// <param name="subkey">要创建的项的值</param>
        public static void KeyCreate(RegistryKey rootkey, string subkey)
        {
            if (!KeyExist(rootkey, subkey))//如果不存在
            {
                // Checking first leaves an existing key untouched. CreateSubKey also creates any
                // missing intermediate keys in the path.
                RegistryKey created = rootkey.CreateSubKey(subkey);
                if (created != null)
                    created.Close();
            }
        }

        /// <summary>
        /// 判断键值（name）是否存在
        /// </summary>
        /// <param name="rootkey">根</param>
        /// <param name="subkey">子</param>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public static bool ValueExist(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey temp = rootkey.OpenSubKey(subkey);
            if (temp == null)
                return false;
            try
            {
                // GetValue yields null when the name is absent, so a present value of any registry
                // type counts as existing.
                object obj = temp.GetValue(name);
                if (obj == null)
                    return false;
                else
                    return true;
            }
            finally
            {
                temp.Close();
            }
        }

        /// <summary>
        /// 读取某个名称(name)对应的值(value)
        /// </summary>
        /// <param name="rootkey">根</param>
        /// <param name="subkey">子</param>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public static string ReadValue(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey temp = rootkey.OpenSubKey(subkey);
            if (temp == null)
                return null;
            try
            {
                // The value comes back as text through ToString; a DWORD holding 5 is returned as
                // "5".
                return temp.GetValue(name)?.ToString();
            }
            finally
            {
                temp.Close();
            }
        }

        /// <summary>
        /// 写入值
        /// </summary>
        /// <param name="rootkey">根</param>
        /// <param name="subkey">子</param>
        /// <param name="name">键值名称</param>
        /// <param name="value">键值</param>
        public static void WriteValue(RegistryKey rootkey, string subkey, string name, string value)
        {
            // The true argument opens the key writable, which SetValue needs. The subkey must
            // already exist, because nothing here creates it.
            RegistryKey temp = rootkey.OpenSubKey(subkey, true);
            try
            {
                temp.SetValue(name, value);
            }
            finally
            {
                temp.Close();
            }
        }

        /// <summary>
        /// 查找一个路径下，指定名称和值的注册表是否存在
        /// </summary>
        /// <param name="SubKeyName">路径</param>
        /// <param name="ValueName">指定值名称</param>
        /// <param name="Value">指定值</param>
        /// <returns></returns>
        public static bool SearchKeyAndValue(string SubKeyName, string ValueName, string Value)
        {
            try
            {
                bool b = false;
                RegistryKey key = Registry.LocalMachine.OpenSubKey(SubKeyName);
                // Child key names are read once, and the parent is closed before the loop reopens
                // each child by its full path.
                string[] subkeyNames = key.GetSubKeyNames();
                key.Close();
                foreach (string subkeyName in subkeyNames)
                {
                    try
                    {
                    key = Registry.LocalMachine.OpenSubKey(SubKeyName + "\\" + subkeyName);
                    string[] valuename = key.GetValueNames();
                    // Only children that carry ValueName are read. With SubKeyName S, the loop
                    // checks S\A, then S\B, and so on, and stops at the first child whose value
                    // text equals Value.
                    if (valuename.Contains(ValueName))
                    {
                        string value = key.GetValue(ValueName).ToString();
                        key.Close();
                        // The comparison is exact and case-sensitive on the ToString form of the
                        // stored value.
                        if (Value == value)
                        {
                            b = true;
                            break;
                        }
                    }
                    else
                    {
                        key.Close();
                    }
                    }
                    catch (Exception)
                    {
                        if (key != null) key.Close();
                    }
                }
                return b;
            }
            catch (Exception)
            {
                // A failure on SubKeyName itself, such as a missing path or a denied read, is
                // reported as not found; a child that fails is skipped.
                return false;
            }
        }

    }
}
