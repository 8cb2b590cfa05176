/*
 * Finds where certain installed programs live by reading HKEY_LOCAL_MACHINE, picking the lookup by
 * name through CheckKprjInstall, and can also report a version number from an uninstall entry.
 * Each lookup opens a fixed registry path and reads one value. Some lookups also check that the
 * folder exists before returning it. Every method turns a missing key, a missing value or an
 * exception into an empty string, so callers test for "" rather than null. Most folder results end
 * with a backslash so file names can be appended directly.
 */
using Microsoft.Win32;
using System.IO;

namespace ProDownload
{
    class Envirment
    {
        /// <summary>
        /// Registry paths under HKEY_LOCAL_MACHINE. The two UKey entries differ only by the
        /// WOW6432Node branch, where 64-bit Windows keeps entries written by 32-bit installers.
        /// </summary>
        static string kprj20 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\fwkp.exe";
        static string kprj30 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\alritec.skfp.exe";
        static string kprj_swukey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\增值税发票开票软件（税务UKey版）_is1";
        static string kprj_swukey2 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\增值税发票开票软件（税务UKey版）_is1";
        static string kprj_yspgj = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SocialInvoice";

        /// <summary>
        /// Returns the default, unnamed value of the App Paths entry as stored, without checking
        /// that the path exists or adding a backslash.
        /// </summary>
        public static string LANVIREX_CheckKey()
        {
            try
            {
                string keyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\jzkp.exe";

                if (RegEdit.ValueExist(Registry.LocalMachine, keyPath, ""))
                {
                    return RegEdit.ReadValue(Registry.LocalMachine, keyPath, "");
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

        public static string SKP_CheckKey()
        {
            try
            {
                string keyPath = @"SOFTWARE\WOW6432Node\skfpkprj\skfpkprj";
                if (RegEdit.ValueExist(Registry.LocalMachine, keyPath, "installdir"))
                {
                    // A trailing backslash is appended to installdir. A missing value gives ""
                    // rather than a lone backslash.
                    return RegEdit.ReadValue(Registry.LocalMachine, keyPath, "installdir") + @"\";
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
        /// 检测安装类型
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string CheckKprjInstall(string name)
        {
            // Unknown names, null included, match no case and fall through to the empty string.
            switch (name)
            {
                case "LANVIREX":
                    {
                        return Envirment.LANVIREX_CheckKey();
                    }
                case "KP_JSP":
                    {
                        return Envirment.CheckKprjInstallV20();
                    }
                case "KPV3_JSP":
                    {
                        return Envirment.CheckKprjInstallV30();
                    }
                case "KP_SKP":
                    {
                        return SKP_CheckKey();
                    }
                case "KP_UKEY":
                    {
                        return Envirment.CheckKprjInstall_SwUkey();
                    }
            }
            return "";
        }

        private static string CheckKprjInstallV30()
        {
            try
            {
                // The using statement covers the whole if/else, so the key is disposed whichever
                // branch returns. A missing Path value makes ToString throw, and the catch turns
                // that into "".
                using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey(kprj30))

                if (rkey != null)
                {
                    string installPath = rkey.GetValue("Path").ToString();
                    if (System.IO.Directory.Exists(installPath))
                        return installPath + @"\";
                    else
                        return "";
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
        /// 检测金税开票环境
        /// </summary>
        /// <returns></returns>
        private static string CheckKprjInstallV20()
        {
            try
            {
                using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey(kprj20))

                if (rkey != null)
                {
                    // Only the first name GetSubKeyNames returns is used. An empty list ends the
                    // lookup with "".
                    string[] subKeyNames = rkey.GetSubKeyNames(); //取得子项名称数组

                    if (subKeyNames.Length == 0)
                    {
                        return "";
                    }
                    string installPath;
                    using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(kprj20 + @"\" + subKeyNames[0])) //$subKeyNames[0]值 示例"ALRITEC"
                        installPath = subKey.GetValue("Path").ToString();

                    // The Path value is treated as an entry inside the install folder, and its
                    // parent is returned. For example, a Path of C:\A\B gives C:\A\. A null subKey
                    // or a missing Path throws and is caught as "".
                    if (System.IO.Directory.Exists(Directory.GetParent(installPath).ToString()))
                    {
                        DirectoryInfo dirInfo = Directory.GetParent(installPath);
                        return dirInfo.FullName + @"\";
                    }
                    else
                        return "";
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
        /// 查找开票软件UKey版路径
        /// </summary>
        /// <returns></returns>
        private static string CheckKprjInstall_SwUkey()
        {
            try
            {

                // The path without WOW6432Node is tried first. If that key exists, its answer is
                // final even when the folder is missing, and it is returned without a trailing
                // backslash. The WOW6432Node key is consulted only when the first key is absent.
                using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey(kprj_swukey))

                if (rkey != null)
                {
                    string installPath = rkey.GetValue("InstallLocation").ToString();

                    if (System.IO.Directory.Exists(installPath))
                    {
                        return installPath;
                    }
                    else
                    {
                        return "";
                    }

                }

                // This branch, unlike the first, appends a backslash to an existing folder.
                using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey(kprj_swukey2))
                if (rkey != null)
                {
                    string installPath = rkey.GetValue("InstallLocation").ToString();
                    if (System.IO.Directory.Exists(installPath))
                        return installPath + @"\";
                    else
                        return "";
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

        public static string CheckKprjYSPGJ()
        {
            try
            {
                using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey(kprj_yspgj))

                if (rkey != null)
                {
                    // Gives the DisplayVersion text of the uninstall entry. A missing value throws
                    // on ToString and is caught as "".
                    string version = rkey.GetValue("DisplayVersion").ToString();

                    return version;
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


    }
}
