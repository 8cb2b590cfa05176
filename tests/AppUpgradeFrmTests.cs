using AppUpgradeFrm;
using AppUpgradeFrm.Utils;
using QuaneTia.Tips;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Tests
{
    public class AppUpgradeFrmTests
    {
        [Fact]
        public void UpToDateVersionMeansNoDownload()
        {
            string list = "{\"code\":\"200\",\"cpmc\":\"CylaTix\",\"verinfo\":[{\"verctrl\":\"2.0\",\"active\":\"1\",\"allkey\":\"1\",\"zip_file\":\"CylaTix_2.0.zip\"}]}";
            using (var server = new LocalServer(new Dictionary<string, byte[]> { { "/produce/UpGrade/selectUpGrade", System.Text.Encoding.UTF8.GetBytes(list) } }))
            {
                PublicVar.AppPath = Path.GetTempPath();
                Directory.CreateDirectory(PublicVar.AppPath + "Log");
                PublicVar.productName = "CylaTix";
                PublicVar.Upgrade_urlPath = server.Url;
                MethodInfo whetherUpgrade = typeof(updatePackageTip).Assembly.GetType("AppUpgradeFrm.Program").GetMethod("whetherUpgrade", BindingFlags.NonPublic | BindingFlags.Static);
                object[] upToDate = { "2.0", null };
                Assert.False((bool)whetherUpgrade.Invoke(null, upToDate));
                object[] older = { "1.0", null };
                Assert.True((bool)whetherUpgrade.Invoke(null, older));
                Assert.Equal("CylaTix_2.0.zip", ((verinfoResp)older[1]).verinfo[0].zip_file);
            }
        }

        [Fact]
        public void AreaOrTaxNumberReleaseReachesOnlyItsClients()
        {
            string list = "{\"code\":\"200\",\"cpmc\":\"CylaTix\",\"verinfo\":["
                + "{\"verctrl\":\"2.0\",\"active\":\"1\",\"allkey\":\"0\",\"dskey\":\"1\",\"shkey\":\"0\",\"dsvalue\":\"1300,1301\",\"shvalue\":\"\",\"zip_file\":\"CylaTix_2.0.zip\"},"
                + "{\"verctrl\":\"3.0\",\"active\":\"1\",\"allkey\":\"0\",\"dskey\":\"0\",\"shkey\":\"1\",\"dsvalue\":\"\",\"shvalue\":\"91130100MA0TEST01X\",\"zip_file\":\"CylaTix_3.0.zip\"}]}";
            using (var server = new LocalServer(new Dictionary<string, byte[]> { { "/produce/UpGrade/selectUpGrade", System.Text.Encoding.UTF8.GetBytes(list) } }))
            {
                PublicVar.AppPath = Path.GetTempPath();
                Directory.CreateDirectory(PublicVar.AppPath + "Log");
                PublicVar.productName = "CylaTix";
                PublicVar.Upgrade_urlPath = server.Url;
                MethodInfo whetherUpgrade = typeof(updatePackageTip).Assembly.GetType("AppUpgradeFrm.Program").GetMethod("whetherUpgrade", BindingFlags.NonPublic | BindingFlags.Static);
                try
                {
                    PublicVar.areaNumber = "1400";
                    PublicVar.taxNumber = "91140100MA0OTHER1X";
                    Assert.False((bool)whetherUpgrade.Invoke(null, new object[] { "1.0", null }));
                    PublicVar.areaNumber = "1301";
                    Assert.True((bool)whetherUpgrade.Invoke(null, new object[] { "1.0", null }));
                    PublicVar.areaNumber = "1400";
                    PublicVar.taxNumber = "91130100MA0TEST01X";
                    Assert.True((bool)whetherUpgrade.Invoke(null, new object[] { "1.0", null }));
                }
                finally
                {
                    PublicVar.areaNumber = PublicVar.taxNumber = "";
                }
            }
        }

        [Fact]
        public void FailedInstallEndsTheWaitForTheUpgrade()
        {
            string zip;
            string dir = PackageBesideTheUpgrader(out zip);
            PublicVar.Version = "1.0";
            PublicVar.upOver = false;
            // the package's MD5 does not match, so the install fails; Program then waits for upOver
            var resp = new verinfoResp { verinfo = new List<Verinfo> { new Verinfo { verctrl = "2.0", active = "1", allkey = "1", zip_url = new Uri(zip).AbsoluteUri, zip_file = "pack_test.zip", zip_md5 = "00000000000000000000000000000000" } } };
            var ui = new Thread(() => { using (var form = updatePackageTip.GetInstance(resp)) form.ShowDialog(); });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            for (int i = 0; i < 300 && !PublicVar.upOver; i++) Thread.Sleep(100);
            Assert.True(PublicVar.upOver);
            Assert.True(ui.Join(10000));
            Assert.False(File.Exists(Path.Combine(PublicVar.RootPath, "new.txt")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Md5MismatchIsRefused()
        {
            string zip;
            string dir = PackageBesideTheUpgrader(out zip);
            var form = new updatePackageTip(new verinfoResp());
            MethodInfo install = typeof(updatePackageTip).GetMethod("DownloadAndInstall", BindingFlags.NonPublic | BindingFlags.Instance);
            string url = new Uri(zip).AbsoluteUri;

            Assert.False((bool)install.Invoke(form, new object[] { url, "pack_test.zip", "00000000000000000000000000000000" }));
            Assert.False(File.Exists(Path.Combine(PublicVar.RootPath, "new.txt")));

            Assert.True((bool)install.Invoke(form, new object[] { url, "pack_test.zip", MD5Helper.GetMD5HashFromFile(zip) }));
            Assert.True(File.Exists(Path.Combine(PublicVar.RootPath, "new.txt")));
            form.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>A new folder as the upgrader's own and product root, holding pack.zip with one file new.txt.</summary>
        static string PackageBesideTheUpgrader(out string zip)
        {
            string dir = Path.Combine(Path.GetTempPath(), "upgrade" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            zip = Path.Combine(dir, "pack.zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
                using (var w = new StreamWriter(archive.CreateEntry("new.txt").Open())) w.Write("new");
            PublicVar.AppPath = dir + "/";
            PublicVar.RootPath = Path.Combine(dir, "product");
            PublicVar.MainExeName = "";
            PublicVar.inner_js = new innerjs();
            return dir;
        }
    }

    /// <summary>
    /// Answers GET and POST on 127.0.0.1 from a fixed map of paths, for the download tests.
    /// </summary>
    internal class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Url;

        public LocalServer(Dictionary<string, byte[]> files)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c;
                    try { c = listener.GetContext(); } catch { return; }
                    byte[] body;
                    c.Response.StatusCode = files.TryGetValue(c.Request.Url.AbsolutePath, out body) ? 200 : 404;
                    if (body != null) c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
