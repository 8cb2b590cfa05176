using FaPiaoService.PellaTix.CommonBase;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public partial class admin_funcTests
    {
        private static void Run(string exe, string arg)
        {
            using (var p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + arg + "\"") { UseShellExecute = false }))
                Assert.True(p.WaitForExit(60000));
        }

        [Fact]
        public void CommandFileOutsideTheBaseDirIsRefused()
        {
            // Without administrator rights admin_func restarts itself elevated.
            Assert.True(ProcessHelper.IsAdministrator());
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "admin_func.exe");
            string baseDir = Path.GetDirectoryName(exe) + "/";
            string outside = Path.Combine(Path.GetTempPath(), "cmd" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(outside, "{\"func\":\"desk_url_lnk\"}");
            string up = string.Concat(Enumerable.Repeat("../", baseDir.Split('/').Length)) + outside.TrimStart('/');

            Run(exe, up);
            Assert.True(File.Exists(outside));

            File.WriteAllText(baseDir + "cmd_inside.json", "{\"func\":\"desk_url_lnk\"}");
            Run(exe, "cmd_inside.json");
            Assert.False(File.Exists(baseDir + "cmd_inside.json"));
            File.Delete(outside);
        }
    }
}
