using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Tests
{
    public partial class admin_funcTests
    {
        [Fact]
        public void DeskUrlLnkWritesTheDesktopShortcutForTheDefaultBrowser()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "admin_func.exe");
            string baseDir = Path.GetDirectoryName(exe) + "/";
            string home = Path.Combine(Path.GetTempPath(), "lnk" + Guid.NewGuid().ToString("N"));
            // the default browser, named by the registry's http command (a registry of its own for the run)
            string command = Path.Combine(home, "reg/ClassesRoot/http/shell/open/command");
            Directory.CreateDirectory(command);
            File.WriteAllText(home + "/browser.exe", "");
            File.WriteAllText(command + "/values.xml", "<values>\n<value name=\"\"\ntype=\"string\">&quot;" + home + "/browser.exe&quot; %1</value>\n</values>\n");
            File.WriteAllText(baseDir + "cmd_lnk.json", "{\"func\":\"desk_url_lnk\",\"url\":\"https://example.test/开票\",\"name\":\"开票平台\",\"ico\":\"app.ico\"}");
            try
            {
                var start = new ProcessStartInfo("mono", "\"" + exe + "\" cmd_lnk.json") { UseShellExecute = false };
                start.EnvironmentVariables["LD_LIBRARY_PATH"] = baseDir;
                start.EnvironmentVariables["MONO_REGISTRY_PATH"] = home + "/reg";
                start.EnvironmentVariables["HOME"] = home;
                using (var p = Process.Start(start))
                    Assert.True(p.WaitForExit(60000));

                byte[] lnk = File.ReadAllBytes(home + "/Desktop/开票平台.lnk");
                Assert.Equal(0x4C, BitConverter.ToInt32(lnk, 0));
                Assert.Equal(new Guid("00021401-0000-0000-C000-000000000046"), new Guid(lnk.Skip(4).Take(16).ToArray()));
                Assert.Contains(home + "/browser.exe\0", Encoding.UTF8.GetString(lnk));
                byte[] arguments = Encoding.Unicode.GetBytes("https://example.test/开票");
                Assert.Contains(Enumerable.Range(0, lnk.Length - arguments.Length), i => lnk.Skip(i).Take(arguments.Length).SequenceEqual(arguments));
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }
    }
}
