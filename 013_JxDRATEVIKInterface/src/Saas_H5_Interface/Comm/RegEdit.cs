using System;
using System.Linq;
using Microsoft.Win32;


namespace Saas_H5_Interface.Comm
{
    /// <summary>
    /// Helper class for accessing windows registry.
    /// </summary>
    public class RegEdit
    {
        /// <summary>
        /// Determines whether the specified key exist.
        /// </summary>
        /// <param name="rootkey">The rootkey.</param>
        /// <param name="subkey">The subkey.</param>
        /// <returns>
        /// 	<c>true</c> if the specified key exist; otherwise, <c>false</c>.
        /// </returns>
         public static bool KeyExist(RegistryKey rootkey, string subkey)
        {
            RegistryKey key = rootkey.OpenSubKey(subkey);

            if (key != null)
            {
                key.Close();
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Create the specified key if it's not exist.
        /// </summary>
        /// <param name="rootkey">The rootkey.</param>
        /// <param name="subkey">The subkey.</param>
         public static void KeyCreate(RegistryKey rootkey, string subkey)
        {
            if (!KeyExist(rootkey, subkey))
            {
                using (rootkey.CreateSubKey(subkey)) { }
            }
        }

        /// <summary>
        /// Determines whether the specified value exist.
        /// </summary>
        /// <param name="rootkey">The rootkey.</param>
        /// <param name="subkey">The subkey.</param>
        /// <param name="name">The name.</param>
        /// <returns>
        /// 	<c>true</c> if the specified value exist; otherwise, <c>false</c>.
        /// </returns>
         public static bool ValueExist(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey key = rootkey.OpenSubKey(subkey);
            if (key == null)
                return false;
            try
            {
                object o = key.GetValue(name);
                if (o == null)
                    return false;
                else
                    return true;
            }
            finally
            {
                key.Close();
            }
        }

        /// <summary>
        /// Reads the value.
        /// </summary>
        /// <param name="rootkey">The rootkey.</param>
        /// <param name="subkey">The subkey.</param>
        /// <param name="name">The name.</param>
        /// <returns>The value as a string.</returns>
         public static string ReadValue(RegistryKey rootkey, string subkey, string name)
        {
            RegistryKey key = rootkey.OpenSubKey(subkey);
            if (key == null)
                return null;
            try
            {
               
                object o = key.GetValue(name);
                string sponsor = o == null ? null : o.ToString();
                return sponsor;
            }
            finally
            {
                key.Close();
            }
        }

        /// <summary>
        /// Writes the value.
        /// </summary>
        /// <param name="rootkey">The rootkey.</param>
        /// <param name="subkey">The subkey.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
         public static void WriteValue(RegistryKey rootkey, string subkey, string name, string value)
        {
            RegistryKey key = rootkey.OpenSubKey(subkey, true);
            try
            {

                key.SetValue(name,value);
            }
            finally
            {
                key.Close();
            }
        }

        /// <summary>
        /// 查询Key-Value信息
        /// </summary>
        /// <param name="SubKeyName">HKEY_LOCAL_MACHINE下的子目录</param>
        /// <param name="ValueName">Key--键名</param>
        /// <param name="Value">Value--键值</param>
        /// <returns></returns>
         public static bool SearchKeyAndValue(string SubKeyName,string ValueName, string Value)
        {
            try
            {
                bool flag = false;
                RegistryKey r_main = Registry.LocalMachine.OpenSubKey(SubKeyName);

                string[] strArr = r_main.GetSubKeyNames();
                r_main.Close();

                foreach (string temp in strArr)
                {
                    try
                    {
                        r_main = Registry.LocalMachine.OpenSubKey(SubKeyName + "\\" + temp);
                        string[] strArr1 = r_main.GetValueNames();
                        if (strArr1.Contains(ValueName))
                        {
                            string r_name = r_main.GetValue(ValueName).ToString();
                            if (Value == r_name)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (r_main != null)
                            r_main.Close();
                    }
                }

                return flag;
            }
            catch (Exception)
            {
                return false;
            }
        }
       
    }
}
