/*
 * The full edition's installer download behind TCSTipForm. DownLoad runs the transfer on its own
 * thread (tDownLoad) through the suite's downloader; guid names it for the progress queries as soon
 * as it starts. The address is the tool's Web_url in ProDownload.INI ([YCSBrowser]). downCheck
 * accepts the finished file only when it is there and not empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using FaPiaoService.PellaTix.CommonBase;
using WinService;

namespace QuaneTia.YCSTip
{
    class YCSBrowserDown
    {
        public static string DOWNURL = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "ProDownload.INI").ReadString("YCSBrowser", "Web_url", "");
        public static string downloadFile = AppDomain.CurrentDomain.BaseDirectory + "temp\\YCSBrowser\\";
        public string guid = "";
        public Thread tDownLoad;

        public void DownLoad(string url, string path)
        {
            tDownLoad = new Thread(() =>
            {
                try
                {
                    if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                    Https.download(url, false, new Dictionary<string, string>(), "", new CookieCollection(), path, ref guid);
                }
                catch (Exception ex)
                {
                    WinService.LogHelper.WriteLine(ex.ToString());
                }
            });
            tDownLoad.Start();
        }

        public bool downCheck(string filepath, ref string strMessage)
        {
            if (!File.Exists(filepath) || new FileInfo(filepath).Length == 0)
            {
                strMessage = "安装包不完整，请重新下载！";
                return false;
            }
            return true;
        }
    }
}
