using AppUpgradeFrm.Utils;
using FaPiaoService.PellaTix.CommonBase.Config;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace UpdateService
{
    public class Program
    {
        /// <summary>
        /// 本次要执行的升级命令行：有参数时即本进程的命令行
        /// </summary>
        public static List<string[]> rundll(string args1, string proPath)
        {
            List<string[]> list = new List<string[]>();
            if (!string.IsNullOrEmpty(args1))
                list.Add(Environment.GetCommandLineArgs());
            return list;
        }

        /// <summary>
        /// 经下载平台 ProDownload.exe 打开（或下载）工具 name，不等待
        /// </summary>
        public static void RunEXENoSync(string strPlan, string name, string openkey, string qysh, string fjh)
        {
            try
            {
                strPlan = strPlan.TrimEnd('\\') + "\\";
                if (!File.Exists(strPlan + "ProDownload.INI"))
                    return;
                string url = new IniFile(strPlan + "ProDownload.INI").ReadString(name, "Web_url", "");
                if (string.IsNullOrEmpty(url))
                    return;
                string obj = JsonConvert.SerializeObject(new { exeplan = url, name = name, openkey = openkey, open = false, hide = true });
                ProcHelper.RunAsync(strPlan + "ProDownload.exe", Convert.ToBase64String(Encoding.UTF8.GetBytes(obj)), null);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// cmd /c 执行命令，返回标准输出，启动失败返回 null
        /// </summary>
        public static string RunCmd(string command)
        {
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.Arguments = "/c " + command;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                return p.StandardOutput.ReadToEnd();
            }
            catch
            {
                return null;
            }
        }
    }
}
