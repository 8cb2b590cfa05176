/*
 * Points a domain at an IP in the Windows hosts file. The first line ending in a space or tab
 * followed by the domain is replaced with "ip domain", and the whole file is written in GB18030 to
 * a temporary file that then takes the old one's place. Lines with anything after the domain
 * don't match. When nothing matches, or the file is missing, the pair is appended on a new line
 * instead.
 */
using System;
using System.IO;
using System.Text;

namespace QuaneTia.Tool
{
    class HostsHelper
    {
        public static void ModifyHosts(string domain, string ip)
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows),
                @"system32\drivers\etc\hosts");
            if (File.Exists(path))
            {
                var text = File.ReadAllLines(path);
                for (var i = 0; i < text.Length; i++)
                {
                    if (text[i].EndsWith(" " + domain) || text[i].EndsWith("\t" + domain))
                    {
                        text[i] = ip + " " + domain;
                        var tempPath = path + ".tmp";
                        File.WriteAllLines(tempPath, text, Encoding.GetEncoding("GB18030"));
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        File.Move(tempPath, path);
                        return;
                    }
                }
            }
            File.AppendAllText(path, Environment.NewLine + ip + " " + domain);
        }
    }
}
