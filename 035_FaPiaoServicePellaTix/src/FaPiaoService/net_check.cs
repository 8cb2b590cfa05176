using FaPiaoService.PellaTix.CommonBase;
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace FaPiaoService
{
    class net_check
    {
        static readonly String LogFileName = "net_check";
        static public bool need_up(ref string out_str)
        {
            Version net_max = get_net();
            out_str = "系统.net版本" + net_max.ToString();
            // The registry's Version of 4.5.2 is 4.5.51209; 4.5 and 4.5.1 write 4.5.50709 and 4.5.50938.
            Version can_use = new Version("4.5.51209");

            if (net_max >= can_use)
            {
                out_str = out_str + " 不需要升级";
                return false;}
            else
            {
                out_str = out_str + " 需要升级";
                return true;

            }
        }

        static private Version get_net()
        {
            Version net_max = new Version("1.0.0.0");
            try
            {
                List<String> listVersion;

                GetDotNetVersion(out listVersion);

                foreach (String s in listVersion)
                {
                    LogHelper.Log(LogFileName, "系统中的.net版本号: " + s);

                    Version version;
                    // Strings that are not valid Version text are skipped, and the highest parsed
                    // value wins.
                    if (Version.TryParse(s, out version))
                    {
                        if (version >= net_max) net_max = version;
                    }


                }
            }
            catch (Exception err)
            {
                LogHelper.Log(LogFileName, err.ToString());
            }

            return net_max;
        }


        static private void GetDotNetVersion(out List<String> list)
        {
            list = new List<String>();

            // An empty machine name opens the local HKEY_LOCAL_MACHINE. If the NDP key is missing,
            // key is null, and the resulting exception reaches get_net's catch.
            using (RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ""))
            using (RegistryKey key = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
            {
                foreach (string keyName in key.GetSubKeyNames())
                {
                    // A failure on one subkey only skips that subkey; the scan goes on.
                    try
                    {
                        // Only subkeys starting with "v" are read. A Version value on the key
                        // itself is taken and its children are skipped; otherwise each child key's
                        // Version value is collected.
                        if (keyName.StartsWith("v"))
                        {
                            using (RegistryKey childKey = key.OpenSubKey(keyName))
                            {
                                string version = (string)childKey.GetValue("Version", "");
                                if (!string.IsNullOrEmpty(version))
                                {
                                    list.Add(version);
                                    continue;
                                }

                                foreach (string subKeyName in childKey.GetSubKeyNames())
                                {
                                    using (RegistryKey subKey = childKey.OpenSubKey(subKeyName))
                                    {
                                        version = (string)subKey.GetValue("Version", "");
                                        if (!string.IsNullOrEmpty(version))
                                        {
                                            list.Add(version);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }
            }

        }
    }
}
