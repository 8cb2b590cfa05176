using System;
using System.Text;
using System.IO;

namespace FaPiaoService.PellaTix.CommonBase
{
    class HostsHelper
    {

        /// <summary>
        /// 修改本地Hosts文件。
        /// </summary>
        /// <param name="domain">域名</param>
        /// <param name="ip">IP地址</param>
        public static void ModifyHosts(string domain, string ip)
        {
            string hostsFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"system32\drivers\etc\hosts");


            if (File.Exists(hostsFilePath))
            {
                string[] lines = File.ReadAllLines(hostsFilePath);

                for (int i = 0; i < lines.Length; ++i)
                {
                    if (lines[i].EndsWith(" " + domain) || lines[i].EndsWith("\t" + domain))
                    {
                        lines[i] = ip + " " + domain;
                        string tempPath = hostsFilePath + ".tmp";
                        File.WriteAllLines(tempPath, lines, Encoding.GetEncoding("GB18030"));
                        if (File.Exists(hostsFilePath))
                            File.Delete(hostsFilePath);
                        File.Move(tempPath, hostsFilePath);
                        return;
                    }
                }
            }
            File.AppendAllText(hostsFilePath, Environment.NewLine + ip + " " + domain);
        }
    }
}
