/*
 * Static wrappers over RegistryKey that test, create, read and write keys and values under a root
 * the caller supplies, plus a scan of the child keys of a path under HKEY_LOCAL_MACHINE for one
 * whose named value equals given text. Each method opens its own subkey handle and closes it
 * before returning, so no handles are shared between calls. WriteValue expects its subkey to exist
 * already, so KeyCreate would come first.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Saas_H5_Interface.Comm
{
    public class RegEdit
    {
        #region 注册表信息查询、设置，修改，删除
        /// <summary>
        /// 判断指定注册表项是否存在
        /// </summary>
        /// <param name="rootkey"></param>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static bool KeyExist(RegistryKey rootkey, string subkey)
        {
            //打开指定子项
            RegistryKey currentkey = rootkey.OpenSubKey(subkey);
            // OpenSubKey returns null for a missing subkey; the handle is only opened to test
            // existence, so it is closed at once.
            if (currentkey != null)
            {
                currentkey.Close();
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 创建子健
        /// </summary>
        /// <param name="rootkey"></param>
        /// <param name="subkey"></param>
        public static void KeyCreate(RegistryKey rootkey, string subkey)
        {
            if (!KeyExist(rootkey, subkey))
            {
                // CreateSubKey also creates any missing intermediate keys in the path.
                rootkey.CreateSubKey(subkey)?.Close();
            }
        }
        /// <summary>
        /// 判断某值是否存在
        /// </summary>
        /// <param name="rootkey">根目录</param>
        /// <param name="subkey">子目录全路径</param>
        /// <param name="name">值的名称</param>
        /// <returns>存在标志</returns>
        public static bool ValueExist(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey currentkey = rootkey.OpenSubKey(subkey);
            if (currentkey == null)
                return false;
            try
            {
                // GetValue returns null when the name is absent, which is what marks the value as
                // missing.
                object objValue = currentkey.GetValue(name);
                if (objValue == null)    //如果此值不存在
                    return false;
                else                                  //若存在
                    return true;
            }
            finally
            {
                currentkey.Close();
            }

        }
        /// <summary>
        /// 读取
        /// </summary>
        /// <param name="rootkey">根目录</param>
        /// <param name="subkey">子目录全路径</param>
        /// <param name="name">值的名称</param>
        /// <returns>读取的值</returns>
        public static string ReadValue(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey currentkey = rootkey.OpenSubKey(subkey);
            if (currentkey == null)
                return null;
            try
            {
                // The value is turned into text with ToString, so a DWORD of 5 reads back as "5".
                return currentkey.GetValue(name)?.ToString();
            }
            finally
            {
                currentkey.Close();
            }
        }
        /// <summary>
        /// 写入或修改
        /// </summary>
        /// <param name="rootkey">根目录</param>
        /// <param name="subkey">子目录全路径</param>
        /// <param name="name">值的名称</param>
        /// <param name="value">值</param>
        public static void WriteValue(RegistryKey rootkey, string subkey, string name, string value)
        {
            // The second argument opens the subkey writable; SetValue with a string argument
            // stores a REG_SZ value, creating it or overwriting it.
            RegistryKey currentkey = rootkey.OpenSubKey(subkey, true);
            try
            {
                currentkey.SetValue(name, value);
            }
            finally
            {
                currentkey.Close();
            }
        }
        #endregion

        #region 遍历注册表查找可执行文件存在

        /// <summary>
        /// 查询注册表中是否存在相应的键值
        /// </summary>
        /// <param name="SubKeyName">要查询的目的已知的项的名称</param>
        /// <param name="ValueName">该项下实例的键值名称</param>
        /// <param name="Value">实例的取值</param>
        /// <returns>bool型，true代表注册表有相应的键值，false代表没有相应的键值</returns>
        public static bool SearchKeyAndValue(string SubKeyName, string ValueName, string Value)
        {
            try
            {
                bool res = false;//要返回的值
                //注意，打开的是相对子键的位置
                RegistryKey subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SubKeyName);//打开已知子键下得相应的子键,选择路径
                // Child names are read first and the parent handle is closed before each child is
                // opened by its full path.
                string[] subkeynames = subkey.GetSubKeyNames();//子键的字符数组
                subkey.Close();
                foreach (string cur in subkeynames)
                {
                    try
                    {
                    subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SubKeyName + "\\" + cur);
                    string[] valuenames = subkey.GetValueNames();//获得子键下面的键值
                    // Contains compares names exactly, so the letter case of the value name must
                    // match.
                    if (valuenames.Contains(ValueName))//是否包含这个实例，不包含的话直接跳至下个子键的判断
                    {
                        string test = subkey.GetValue(ValueName).ToString();
                        subkey.Close();
                        // The texts are compared ordinally; for example, if child "B" holds
                        // ValueName with text equal to Value, the method returns true and stops
                        // the scan.
                        if (Value == test)
                        {
                            res = true;
                            break;
                        }
                    }
                    else
                        subkey.Close();
                    }
                    catch (Exception)
                    {
                        if (subkey != null) subkey.Close();
                    }
                }
                return res;
            }
            catch (Exception)
            {
                // A failure on SubKeyName itself, such as a missing path or denied access, is
                // reported as false rather than thrown; a child that fails is skipped.
                return false;
            }

        }
        #endregion
    }
}
