/*
 * Process-wide state shared by the service client: paths built from the assembly's folder, the
 * token and its expiry, and company values that Init reads from the command line. Back-end URLs
 * are read from SelteNia.ini on every call rather than cached. CheckSq reads licence flags from an
 * ini-format file.
 */
using System;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.IO;
using Common;

namespace SelteNia
{
    internal class PublicVar
    {
        public static string G_Token;
        /// <summary>
        /// Folder of this assembly with a trailing backslash; every other path here is built from
        /// it.
        /// </summary>
        public static string AppPath = getDllPath();

        /// <summary>
        /// Replaced by a per-tax-number folder once Init succeeds.
        /// </summary>
        public static string LogPath = AppPath + "Log\\ObbezoBackSvr\\";

        public static string G_Qymc = "";
        public static string G_Qysh = "";
        public static string G_Fjh = "";
        /// <summary>
        /// Because this starts at process start with a null token, the first getToken call always
        /// requests a new token.
        /// </summary>
        public static DateTime G_TokenDead = DateTime.Now;
        public static string ZSKL = "";
        public static string G_DQBM = "1300";
        public static string G_Xmbm = "20190010";

        /// <summary>
        /// Expects args[1] to be Base64 of UTF-8 JSON holding qymc, qysh, fjh, zskl and dqbm. It
        /// returns false if the argument is absent, is not Base64 or JSON, or lacks a key; keys
        /// read before a missing one stay assigned.
        /// </summary>
        public static bool Init()
        {
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length < 2) return false;

            try
            {
                string jsonStr = Encoding.UTF8.GetString(Convert.FromBase64String(args[1]));
                JObject joInfo = JObject.Parse(jsonStr);

                G_Qymc = joInfo["qymc"].ToString();
                G_Qysh = joInfo["qysh"].ToString();
                G_Fjh = joInfo["fjh"].ToString();
                ZSKL = joInfo["zskl"].ToString();
                G_DQBM = joInfo["dqbm"].ToString();
                // Logs from this point on go to a folder named after the tax number.
                LogPath = AppPath + "Log\\" + G_Qysh + "\\";
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 检查授权
        /// </summary>
        public static bool CheckSq()
        {
            // Returns true only if the file exists and every listed code reads "1" under the
            // section named by the tax number. A missing file gives false.
            bool b = false;
            string[] xmArr = new string[] { "20190010"};
            string IniFilePath = AppPath + "Tools\\FenteRio\\TaxCloudKey.dll";
            IniFile iniSq = new IniFile(IniFilePath);
            if (File.Exists(IniFilePath))
            {
                foreach (string xmbm in xmArr)
                {
                    // Stops at the first code that is not set to "1", so b ends as false.
                    b = iniSq.ReadString(PublicVar.G_Qysh, xmbm, "0") == "1";
                    if (!b)
                    {
                        break;
                    }
                }
            }
            return b;
        }
        public static string GetBackSvrUrl()
        {
            IniFile ini = new IniFile(AppPath + "SelteNia.ini");
            string url = ini.ReadString("config", "baksvrurl", "");
            return url;
        }
        /// <summary>
        /// Reads an arbitrary key from the config section, so callers can select a different URL by
        /// key name.
        /// </summary>
        public static string GetBackSvrUrl(string port)
        {
            IniFile ini = new IniFile(AppPath + "SelteNia.ini");
            string url = ini.ReadString("config", port, "");
            return url;
        }

        public static string getDllPath()
        {
            // CodeBase is a file URI. Its Path part is still escaped, so unescaping turns
            // sequences such as %20 back into spaces before the directory is taken.
            string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            UriBuilder uri = new UriBuilder(codeBase);
            string path = Uri.UnescapeDataString(uri.Path);
            return Path.GetDirectoryName(path) + "\\";
        }
    }
}
