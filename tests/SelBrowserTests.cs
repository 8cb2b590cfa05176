using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests
{
    public class SelBrowserTests
    {
        [Fact]
        public void ABrowserEntryWithoutIconIsReplacedByALaterOne()
        {
            // The uninstall list is searched before the WOW6432Node one: the first Chrome entry has no icon.
            string name = "selbrowser" + Guid.NewGuid().ToString("N");
            string first = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + name;
            string later = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + name;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(first))
                key.SetValue("DisplayName", "Google Chrome");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(later))
            {
                key.SetValue("DisplayName", "Google Chrome");
                key.SetValue("DisplayIcon", "/opt/chrome/chrome,0");
            }
            try
            {
                using (var form = new SelBrowser.BrowserSelectForm())
                {
                    form.SearchBrowser();
                    Assert.Equal("/opt/chrome/chrome", typeof(SelBrowser.BrowserSelectForm).GetField("strGG", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(first, false);
                Registry.CurrentUser.DeleteSubKeyTree(later, false);
            }
        }

        [Fact]
        public void NoBrowserFoundOpensTheUrlThroughTheShell()
        {
            // A stand-in xdg-open first on PATH records what the shell fallback hands it.
            string dir = Path.Combine(Path.GetTempPath(), "selbrowser" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string got = Path.Combine(dir, "opened.txt");
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$@\" > '" + got + "'\n");
            Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
            var psi = new ProcessStartInfo("mono", "\"" + typeof(SelBrowser.BrowserSelectForm).Assembly.Location + "\" 360,HH,GG,Edge \"http://127.0.0.1:1/a?b=1&c=2\"")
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
