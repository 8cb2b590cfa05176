/*
 * Finds the installed companion application through its uninstall registry entry, and hands its
 * download to ProDownload.exe when it is absent. The download URL comes from ProDownload.INI. The
 * request is a ProDownload object serialized to JSON, UTF-8 encoded and then Base64 encoded into a
 * single command-line argument.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace InvoiceTaxClient
{
    class Envirment
    {
   
        static string kprj_yspgj = "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\SocialInvoice";

        /// <summary>
        /// 返回应收票管家安装位置
        /// </summary>
        /// <returns>应收票管家安装位置</returns>
        public static String GetInstalledIconPath()
        {
            try
            {
                using (Microsoft.Win32.RegistryKey localAppName = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(kprj_yspgj))
                if (localAppName != null)
                {
                    // A missing DisplayIcon value makes ToString throw. The catch turns that into
                    // an empty string, the same result as a missing key.
                    String filePath = localAppName.GetValue("DisplayIcon").ToString();
                    return filePath;
                }

                return "";
            }
            catch
            {
                return "";
            }
        }
        public static void YSPGJInstalled()
        {
            try
            {
                string Name = "YSPGJ";
                string appPath = System.AppDomain.CurrentDomain.BaseDirectory;
                string planWEBUrl = Envirment.GetIniHelpPath(appPath + "ProDownload.INI", Name, "Web_url");


                Envirment.ProDownload pro = new Envirment.ProDownload();
                pro.name = Name;
                pro.exeplan = planWEBUrl;
                pro.openkey = "";
                pro.open = true;
                pro.hide = false;
                // Launched without waiting and without an exit handler. Any exception is
                // swallowed, so callers get no sign of failure here.
                Common.ProcHelper.RunAsync(appPath + "ProDownload.exe",
                      Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(pro))), null);

            }
            catch (Exception)
            {
            }
        }

        public static string GetIniHelpPath(string FPath, string first, string last)
        {
            Common.IniFile local_inifile = new Common.IniFile(FPath);
            string path = local_inifile.ReadString(first, last, "");
            return path;
        }

        /// <summary>
        /// JsonConvert serializes these public fields under these exact names, which become the
        /// keys of the downloader's JSON payload.
        /// </summary>
        public class ProDownload
        {
            public string exeplan = "";
            public string name = "";
            public string openkey = "";
            public bool open = false;
            public bool hide = true;
        }
    }
}
