/*
 * Thin helpers over Microsoft.Win32 registry keys: existence checks, key creation, reading and
 * writing values, and a search across subkeys for a matching value. Most methods take their root
 * key from the caller, while SearchKeyAndValue, WriteSetting and ReadSetting always work under
 * HKEY_LOCAL_MACHINE. Each method opens its own subkey rather than holding one between calls.
 * Error handling differs: some methods return false or a default value, while others let registry
 * exceptions reach the caller.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace ProDownload
{
    public class RegEdit
    {
        /// <summary>
        /// 检测指定目录是否存在
        /// </summary>
        /// <param name="subkey"> </param>
        /// <returns>是否存在</returns>
        public static bool KeyExist(RegistryKey rootkey, string subkey)
        {
            // A read-only open is enough to prove the key exists, and the handle is closed at
            // once. A null rootkey throws.
            RegistryKey item = rootkey.OpenSubKey(subkey);
            if (item != null)
            {
                item.Close();
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// 创建指定目录
        /// </summary>
        /// <param name="subkey"> </param>
        /// <param name="subkey"> </param>
        public static void KeyCreate(RegistryKey rootkey, string subkey)
        {
            // CreateSubKey opens with write access and returns a handle, which is closed at once
            // through ?. in case it is null.
            if (!KeyExist(rootkey, subkey))
                rootkey.CreateSubKey(subkey)?.Close();
        }

        /// <summary>
        /// 检测指定目录中是否存在指定的键值
        /// </summary>
        /// <param name="subkey"> </param>
        /// <param name="name">键值名称</param>
        /// <returns>是否存在</returns>
        public static bool ValueExist(RegistryKey rootkey, string subkey, string name)
        {
            // Passing "" as name tests the key's default, unnamed value, which is how Envirment
            // checks App Paths entries.
            RegistryKey item = rootkey.OpenSubKey(subkey);
            if (item == null) return false;
            try
            {
                object v = item.GetValue(name);
                return v != null;
            }
            finally
            {
                item.Close();
            }
        }

        /// <summary>
        /// 读取指定目录中的键值
        /// </summary>
        /// <param name="subkey"> </param>
        public static string ReadValue(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey item = rootkey.OpenSubKey(subkey);
            // A missing key gives null, and a missing value also gives null through ?. A
            // non-string value comes back as its ToString text, so a DWORD of 5 reads as "5".
            if (item == null) return null;
            try
            {
                return item.GetValue(name)?.ToString();
            }
            finally
            {
                item.Close();
            }
        }

        /// <summary>
        /// 设置键名和特定值
        /// </summary>
        /// <param name="rootKey">例如：Registry.LocalMachine</param>
        /// <param name="subkey"></param>
        /// <param name="name">键的名称</param>
        /// <param name="value">键的特定值</param>
        public static void WriteValue(RegistryKey rootkey, string subkey, string name, string value)
        {
            // Opens the key writable but never creates it. The key must already exist, and no
            // failure is caught here.
            RegistryKey item = rootkey.OpenSubKey(subkey, true);
            try
            {
                item.SetValue(name, value);
            }
            finally
            {
                item.Close();
            }

        }
        /// <summary>
        /// 查询某Key下的子Key是否存在值相匹配的键
        /// </summary>
        /// <param name="SubKeyName">Key名</param>
        /// <param name="ValueName">值名</param>
        /// <param name="Value">值</param>
        /// <returns>是否查询到</returns>
        public static bool SearchKeyAndValue(string SubKeyName, string ValueName, string Value)
        {
            try
            {
                bool result = false;
                // The parent is listed and then closed before each child is opened by its full
                // path. A missing parent key makes GetSubKeyNames throw, and the outer catch turns
                // that into false.
                RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(SubKeyName);
                string[] subKeyNames = RegKey.GetSubKeyNames();
                RegKey.Close();
                foreach(var item in subKeyNames)
                {
                    try
                    {
                    RegKey = Registry.LocalMachine.OpenSubKey(SubKeyName + "\\" + item);
                    string[] names = RegKey.GetValueNames();
                    // Values are compared as text with ordinal string equality after ToString, so
                    // a DWORD of 1 matches "1". The loop stops at the first match.
                    if(names.Contains(ValueName))
                    {
                        string val = RegKey.GetValue(ValueName).ToString();
                        RegKey.Close();
                        if (Value == val)
                        {
                            result = true;
                            break;
                        }
                    }
                    else
                        RegKey.Close();

                    }
                    catch (Exception)
                    {
                        // A child that fails to open or read is skipped, so one bad subkey does
                        // not end the search.
                        if (RegKey != null) RegKey.Close();
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                //异常则返回默认false
                return false;
            }

        }

        /// <summary>
        /// 创建键，对目标键赋值
        /// </summary>
        /// <param name="Key">需要保存的目标键</param>
        /// <param name="Setting">需要保存的参数</param>
        public static void WriteSetting(string subkey, string Key, string Setting)
        {
            //要保存的键
            RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(subkey);
            // CreateSubKey opens the key or creates it with write access. A null result ends the
            // call silently.
            if (key == null)
            { //若信息项Key不存在
                return;
            }
            else
            {
                //若存在
                try
                {
                    // Write errors are swallowed, and finally still closes the key on that return
                    // path.
                    key.SetValue(Key, Setting);
                }
                catch(Exception e)
                {
                    return;
                }
                finally
                {
                    //保存之后关闭
                    key.Close();
                }

            }
        }
        /// <summary>
        /// 获取指定键的值
        /// </summary>
        /// <param name="SubKeyName">需要读取的键</param>
        /// <param name="Key">需要获取其值的键</param>
        /// <param name="Default">读取异常时的默认值</param>
        /// <returns>指定键的值</returns>
        public static string ReadSetting(string subkey, string Key, string Default)
        {
            // A null default becomes "-1". The default is returned when the subkey is missing and,
            // through GetValue's second argument, when the value is missing. A non-string value
            // gives "-1". For example, a missing value with Default "abc" gives "abc", and a
            // REG_DWORD of 7 gives "-1".
            if (Default == null)
            {
                Default = "-1";
            }
            RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(subkey);
            if (RegKey != null)
            {
           
                Object o = RegKey.GetValue(Key, Default); //加上第二个参数  当Key值不存在 返回Default值
                RegKey.Close();
                if (o != null)
                {
                    if (!(o is string))
                    {
                        return "-1";
                    }
                    string _o = o.ToString();
                    return _o;
                }
                return "-1";
            }

            return Default;
        }
    }
}
