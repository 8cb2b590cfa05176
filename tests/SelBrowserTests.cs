using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class SelBrowserTests
    {
        [Fact]
        public void NoBrowserFoundOpensTheUrlThroughTheShell()
        {
            // A stand-in xdg-open first on PATH records what the shell fallback hands it.
            string dir = Path.Combine(Path.GetTempPath(), "selbrowser" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string got = Path.Combine(dir, "opened.txt");
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$@\" > '" + got + "'\n");
            Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
            var psi = new ProcessStartInfo("mono", "\"" + typeof(SelBrowser.Form1).Assembly.Location + "\" 360,HH,GG,Edge \"http://127.0.0.1:1/a?b=1&c=2\"")
            {
                UseShellExecute = false,
                WorkingDirectory = dir,
            };
            psi.EnvironmentVariables["PATH"] = dir + ":" + Environment.GetEnvironmentVariable("PATH");
            using (var p = Process.Start(psi))
            {
                Assert.True(p.WaitForExit(60000));
            }
            for (int i = 0; i < 50 && !File.Exists(got); i++) System.Threading.Thread.Sleep(100);
            Assert.Equal("http://127.0.0.1:1/a?b=1&c=2", File.ReadAllText(got).Trim());
            Directory.Delete(dir, true);
        }
    }
}
