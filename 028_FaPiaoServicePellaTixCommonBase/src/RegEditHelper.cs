/*
 * Registry helpers shared by the service parts: key and value checks, reads and writes under a
 * given root key, and searches over the subkeys or value names of one key.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace FaPiaoService.PellaTix.CommonBase
{
    public static class RegEditHelper
    {
        public static bool KeyExist(RegistryKey rootkey, string subkey)
        {
            using (RegistryKey item = rootkey.OpenSubKey(subkey))
            {
                return item != null;
            }
        }

        public static bool ValueExist(RegistryKey rootkey, string subkey, string name)
        {
            using (RegistryKey item = rootkey.OpenSubKey(subkey))
            {
                return item != null && item.GetValue(name) != null;
            }
        }

        /// <summary>
        /// The value as text; "" when the key or the value is missing.
        /// </summary>
        public static string ReadValue(RegistryKey rootkey, string subkey, string name)
        {
            using (RegistryKey item = rootkey.OpenSubKey(subkey))
            {
                return item == null ? "" : Convert.ToString(item.GetValue(name));
            }
        }

        /// <summary>
        /// Writes a string value, creating the key when it is missing.
        /// </summary>
        public static void WriteValue(RegistryKey rootkey, string subkey, string name, string value)
        {
            using (RegistryKey item = rootkey.CreateSubKey(subkey))
            {
                item.SetValue(name, value);
            }
        }

        /// <summary>
        /// Writes a DWORD value, creating the key when it is missing.
        /// </summary>
        public static void WriteValue(RegistryKey rootkey, string subkey, string name, int value)
        {
            using (RegistryKey item = rootkey.CreateSubKey(subkey))
            {
                item.SetValue(name, value, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// The names of the subkeys of subkey; none when it is missing.
        /// </summary>
        public static string[] SearchFileContains(RegistryKey rootkey, string subkey)
        {
            using (RegistryKey item = rootkey.OpenSubKey(subkey))
            {
                return item == null ? new string[0] : item.GetSubKeyNames();
            }
        }

        /// <summary>
        /// Looks for a value name of subkey that contains text; on a match it is handed back in
        /// found and the result is true.
        /// </summary>
        public static bool SearchKeyAndValue(RegistryKey rootkey, string subkey, ref string found, string text)
        {
            try
            {
                using (RegistryKey item = rootkey.OpenSubKey(subkey))
                {
                    string name = item?.GetValueNames().FirstOrDefault(n => n.Contains(text));
                    if (name == null) return false;
                    found = name;
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
