/*
 * Builds a URL from the url1 key of the url section in ProDownload.INI beside the executable,
 * downloads the text and fills a VersionInfo from its lines; any failure returns null.
 */
using System;
using System.Linq;

namespace WinService
{
    class upver
    {

        public static VersionInfo getvers(string name)
        {
            try
            {
                VersionInfo a = new VersionInfo();
              
                // Nothing is inserted between the INI value and name, so the INI value must end
                // with the needed separator; a missing key yields just name + ".XML".
                string url = GetIniHelpPath(AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI", "url", "url1") + name + ".XML";
                string outstr = HttpHelper.HttpGet(url);
                string[] vers = outstr.Split('\n');
                // The zt and tip keys are matched anywhere in the line and ver only at its start, so
                // one line can set several fields, and a later match overwrites an earlier one. The first 3 or 4 characters are dropped
                // as key and separator, e.g. "ver=1.2.3" gives "1.2.3", and the trailing \r of
                // CRLF lines is removed.
                foreach (string ssd in vers)
                {
                    if (ssd.Contains("zt"))
                    {
                        a.Title=ssd.Substring(3,ssd.Length-3).Replace("\r","");
                    }
                    if (ssd.StartsWith("ver"))
                    {
                        a.Version = ssd.Substring(4, ssd.Length - 4).Replace("\r","");
                    }
                    if (ssd.Contains("tip"))
                    {
                        a.Tip = ssd.Substring(4, ssd.Length - 4).Replace("\r", "");
                    }
                }
                return a;

            }
            catch { return null; }
        }
        private static string GetIniHelpPath(string FPath, string first, string last)
        {
            IniFile ifile = new IniFile(FPath);
            string t = ifile.ReadString(first, last, "");
            return t;
        }
    }
    /// <summary>
    /// Fields start as empty strings, so a missing line leaves "" rather than null.
    /// </summary>
    public class VersionInfo
    {
        public VersionInfo() { }
        public string Title = "";
        public string Version = "";
        public string Tip = "";

    }
}
