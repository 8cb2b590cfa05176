using System;
using System.Diagnostics;
using System.IO;
using FaPiaoService;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // 61617 routes whose handler is joined or written in 035 (ClearChche, openrun's opensbf).
    public partial class FaPiaoServiceTests
    {
        [Fact]
        public void ClearChcheRouteClearsTheBrowsersCachesAndKeepsTheirLogins()
        {
            // where the route looks: BaseDirectory + "plug...", whatever the host's BaseDirectory ends with
            string qtStorage = AppDomain.CurrentDomain.BaseDirectory + "plugQT/365WebBrowserQT/LocalStorage/Common";
            string cefcatch = AppDomain.CurrentDomain.BaseDirectory + "plug/365WebBrowser/cefcatch";
            string cache = Path.Combine(cefcatch, "51temp", "Cache");
            string login = Path.Combine(cefcatch, "kx", "1_51");
            foreach (string dir in new[] { qtStorage, cache, login })
            {
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "f"), "x");
            }
            File.WriteAllText(Path.Combine(cefcatch, "51temp", "000003.log"), "x");
            try
            {
                JObject answer = JObject.Parse(analys.funcSelect_("/ClearChche", "{}", analys.not_need_token, "", false));
                Assert.Equal("10000", (string)answer["code"]);
                Assert.False(Directory.Exists(qtStorage));
                Assert.False(Directory.Exists(cache));
                Assert.False(File.Exists(Path.Combine(cefcatch, "51temp", "000003.log")));
                Assert.True(File.Exists(Path.Combine(login, "f")));
                // nothing left to clear is no failure
                Assert.Equal("10000", (string)JObject.Parse(analys.funcSelect_("/ClearChche", "{}", analys.not_need_token, "", false))["code"]);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(qtStorage), true);
                Directory.Delete(cefcatch, true);
            }
        }

        [Fact]
        public void OpensbfStartsTheSocialInsuranceToolOnlyFromItsOwnFolder()
        {
            // the tool as its installer registers it: DisplayName and InstallLocation under Uninstall
            string dir = Path.Combine(Path.GetTempPath(), "sbf-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            string key = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\sbftest_is1";
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "EPEvenue_SB.exe", "#!/bin/sh\n");
            Process.Start("chmod", "+x " + dir + "EPEvenue_SB.exe").WaitForExit();
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
            {
                k.SetValue("DisplayName", "社保费管理客户端");
                k.SetValue("InstallLocation", dir);
            }
            Func<string, string> open = path => (string)JObject.Parse(analys.funcSelect_("/openrun",
                new JObject { ["func"] = "opensbf", ["data"] = new JObject { ["arg"] = "x", ["path"] = path } }.ToString(), analys.not_need_token, "", false))["code"];
            try
            {
                Assert.Equal("10000", open(""));
                Assert.Equal("10000", open(dir + "EPEvenue_SB.exe"));
                // a program outside the tool's folder is not started
                Assert.Equal("40001", open("/bin/true"));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(key);
                Directory.Delete(dir, true);
            }
        }
    }
}
