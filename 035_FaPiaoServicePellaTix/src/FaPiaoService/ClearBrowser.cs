/*
 * The 61617 route ClearChche ("给清楚浏览器缓存"): clears the caches of the program's own browsers
 * at once, the same folders that otherPro clears once a day at start (_365WebBrowserQT_huan_cun,
 * _365WebBrowser_huan_cun): the QT browser's LocalStorage\Common and, for the 51temp and
 * nuonuotemp profiles of 365WebBrowser, their Cache folder and 000003.log.
 */
using FaPiaoService.PellaTix.CommonBase;
using System;
using System.IO;

namespace FaPiaoService
{
    public static class ClearBrowser
    {
        static readonly String LogFileName = "ClearBrowser";

        public static string main(string data, out string out_data, out string msg)
        {
            out_data = "";
            msg = "";
            try
            {
                string runpathQT = AppDomain.CurrentDomain.BaseDirectory + "plugQT\\365WebBrowserQT";
                if (Directory.Exists(runpathQT + "\\LocalStorage\\Common"))
                    Directory.Delete(runpathQT + "\\LocalStorage\\Common", true);

                string cefcatch = AppDomain.CurrentDomain.BaseDirectory + "plug\\365WebBrowser\\cefcatch\\";
                foreach (var l in new string[] { "51temp", "nuonuotemp" })
                {
                    if (Directory.Exists(cefcatch + l + "\\Cache"))
                        Directory.Delete(cefcatch + l + "\\Cache", true);
                    if (File.Exists(cefcatch + l + "\\000003.log"))
                        File.Delete(cefcatch + l + "\\000003.log");
                }
                return "10000";
            }
            catch (Exception e)
            {
                LogHelper.Log(LogFileName, e.ToString());
                msg = "清除浏览器缓存失败";
                return "40000";
            }
        }
    }
}
