using FaPiaoService.PellaTix.CommonBase.Config;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace Tests
{
    public class ProDownloadTests
    {
        [Fact]
        public void DownloadsOneToolAndRecordsItsState()
        {
            var mem = new MemoryStream();
            using (ZipArchive archive = new ZipArchive(mem, ZipArchiveMode.Create, true))
                using (var w = new StreamWriter(archive.CreateEntry("sub/Tool9.exe").Open())) w.Write("x");
            using (var server = new LocalServer(new Dictionary<string, byte[]> { { "/download/Tool9.ZIP", mem.ToArray() } }))
            {
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProDownload.exe");
                string baseDir = Path.GetDirectoryName(exe) + "/";
                var ini = new IniFile(baseDir + "ProDownload.INI");
                ini.WriteString("url", "url1", server.Url + "download/");
                Func<string, string> run = file =>
                {
                    string arg = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new ProDownload.ProDownInfo { name = "Tool9", exeplan = file })));
                    using (var p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arg) { UseShellExecute = false }))
                        Assert.True(p.WaitForExit(60000));
                    return ini.ReadString("Tool9", "prostate", "x");
                };

                Assert.Equal("ok", run("Tool9.ZIP"));
                Assert.True(File.Exists(baseDir + "FUNCTION/Tool9/sub/Tool9.exe"));
                Assert.Equal("", run("Missing.ZIP"));
            }
        }
    }
}
