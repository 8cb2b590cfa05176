using FaPiaoService.PellaTix.CommonBase.Config;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace ProDownload
{
    /// <summary>
    /// 下载平台：参数为 Base64 的 json（exeplan、name、openkey、open、hide），
    /// 按 ProDownload.INI 下载工具包并解压到 FUNCTION\name，状态记在 [name] prostate，需要时打开工具
    /// </summary>
    public class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            PublicVar.LogPathCread();
            if (args.Length == 0)
                return;
            ProDownInfo info = JsonConvert.DeserializeObject<ProDownInfo>(Encoding.UTF8.GetString(Convert.FromBase64String(args[0])));
            PublicVar.hide = info.hide;
            Run(info);
        }

        public static bool Run(ProDownInfo info)
        {
            IniFile ini = new IniFile(PublicVar.AppPath + "ProDownload.INI");
            PublicVar.functionPath = RegEdit.ReadSetting(@"Software\Alritec\AlritecService", "functionPath", "");
            if (string.IsNullOrEmpty(PublicVar.functionPath) || PublicVar.functionPath == "-1")
                PublicVar.functionPath = PublicVar.AppPath;
            string file = info.exeplan.Replace("\"", "");
            string url = file.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? file : ini.ReadString("url", "url1", "") + file;
            PublicVar.filePlan = PublicVar.functionPath + "FUNCTION\\" + info.name + "\\";
            string zip = PublicVar.AppPath + "temp\\" + Path.GetFileName(file);
            ini.WriteString(info.name, "prostate", "downloding");
            try
            {
                Directory.CreateDirectory(PublicVar.AppPath + "temp");
                Download(url, zip, PublicVar.LogPath + info.name + ".list", info.progress);
                using (ZipArchive archive = ZipFile.OpenRead(zip))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        string target = PublicVar.filePlan + entry.FullName.Replace('/', '\\');
                        Directory.CreateDirectory(target.Substring(0, target.LastIndexOf('\\')));
                        if (entry.Name != "")
                            entry.ExtractToFile(target, true);
                    }
                }
                File.Delete(zip);
                ini.WriteString(info.name, "prostate", "ok");
            }
            catch (Exception ex)
            {
                File.AppendAllText(PublicVar.LogPath + info.name + ".list", ex.ToString() + "\r\n");
                ini.WriteString(info.name, "prostate", "");
                return false;
            }
            if (info.open)
            {
                ProcessStartInfo start = new ProcessStartInfo((PublicVar.filePlan + Path.GetFileNameWithoutExtension(file) + ".exe").Replace('\\', Path.DirectorySeparatorChar), info.openkey);
                start.UseShellExecute = false;
                start.CreateNoWindow = info.hide;
                start.WorkingDirectory = PublicVar.filePlan.Replace('\\', Path.DirectorySeparatorChar);
                Process.Start(start);
            }
            return true;
        }

        /// <summary>
        /// 下载到 path，进度（百分比）逐行写入 listFile，并以 progress 为名报给本地服务
        /// </summary>
        private static void Download(string url, string path, string listFile, string progress)
        {
            HttpWebRequest request = HttpWebRequestExtension.Create(url);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (FileStream fs = File.Create(path))
            {
                byte[] buffer = new byte[8192];
                long total = response.ContentLength, done = 0;
                int size, last = -1;
                while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fs.Write(buffer, 0, size);
                    done += size;
                    int percent = total > 0 ? (int)(done * 100 / total) : 0;
                    if (percent != last)
                    {
                        File.AppendAllText(listFile, percent + "\r\n");
                        Report(progress, percent);
                        last = percent;
                    }
                }
            }
        }

        /// <summary>
        /// 下载进度报给本地服务的进度列表（51617 AddProgress，downloadstate 1：正在下载）
        /// </summary>
        private static void Report(string progress, int percent)
        {
            if (string.IsNullOrEmpty(progress)) return;
            string data = JsonConvert.SerializeObject(new { name = progress, progress = percent.ToString(), downloadstate = "1" });
            try
            {
                using (WebClient client = new WebClient())
                    client.DownloadString("http://127.0.0.1:51617/?func=AddProgress&data=" + Uri.EscapeDataString(data));
            }
            catch (WebException)
            {
            }
        }
    }

    public class ProDownInfo
    {
        public string exeplan = "";//下载方案
        public string name = "";//softname
        public string openkey = "";
        public bool open = false;//下载后打开
        public bool hide = true;
        public string progress = "";
        public string usingenuoyun = "";
    }
}
