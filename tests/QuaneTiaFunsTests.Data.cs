using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // The customer and product commands and the upgrade commands run alone: they write system.ini,
    // ProDownload.INI, UpgradeAddress.ini and Version.INI beside the program, which other tests also read.
    [CollectionDefinition("ProgramSettings", DisableParallelization = true)]
    public class ProgramSettingsCollection { }

    public partial class QuaneTiaFunsTests
    {
        [Collection("ProgramSettings")]
        public class Data
        {
            // the test host's base directory has no trailing separator: settings go where the code's own
            // concatenations (BaseDirectory + name) and path joins (BaseDirectory + "\\" + name) look
            static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
            static readonly string[] SystemIni = { BaseDir + "system.ini", Path.Combine(BaseDir, "system.ini") };

            static void WriteSystemIni(string text)
            {
                foreach (string ini in SystemIni) File.WriteAllText(ini, text);
            }
            readonly Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
            readonly object funs;

            [DllImport("libdl.so.2")]
            static extern IntPtr dlopen(string path, int flags);

            public Data()
            {
                // xunit runs shadow copies of the assemblies: load the UUID and SOFC stand-ins from the test folder first
                dlopen(Path.Combine(BaseDir, "libtaxdevice.so"), 0x102);
                dlopen(Path.Combine(BaseDir, "libSOFC.so"), 0x102);
                funs = Activator.CreateInstance(type, true);
            }

            JObject Main(string func, string data)
            {
                return JObject.Parse((string)type.GetMethod("main").Invoke(funs, new object[] { func, data }));
            }

            static string B64(string json)
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
            }

            [Fact]
            public void CustomersAndProductsAreKeptLookedUpAndDeletedAtTheCentre()
            {
                var centre = new Center365.Center365Server(StartTests.FreePort(), "local", "localsign");
                centre.Start();
                string settings = "[LANVIREX]\r\nurl=" + centre.Url + "center\r\nusr=local\r\npk=localsign\r\n[W]\r\nUrl=" + centre.Url + "w/\r\n[SPKH]\r\np=localsign\r\n";
                string certificates = "Pa=/ca\r\nTF=ca.pem\r\nPb=center.pem\r\nPr=client.pfx\r\nPP=123456\r\n";
                WriteSystemIni(settings + certificates);
                try
                {
                    // the second customer has no tax number: its bm is a new UUID (rpcrt4 stand-in)
                    Assert.Equal(200, (int)Main("changeKHXX", B64("{\"strkhxxs\":[{\"qysh\":\"91130100MA0TEST01X\",\"khmc\":\"甲乙丙丁有限公司\",\"khsh\":\"911301000000000001\",\"dzdh\":\"石家庄 0311-1\",\"yhzh\":\"工行 6222\"},"
                        + "{\"qysh\":\"91130100MA0TEST01X\",\"khmc\":\"甲乙丙丁二号公司\",\"khsh\":\"\"}]}"))["state"]["code"]);
                    Assert.Equal(200, (int)Main("changeSPXX", B64("{\"strkhxxs\":[{\"qysh\":\"91130100MA0TEST01X\",\"spmc\":\"办公用纸\",\"spbm\":\"1060201010000000000\",\"slv\":\"0.13\"},"
                        + "{\"qysh\":\"91130100MA0TEST01X\",\"id\":\"sp2\",\"spmc\":\"打印用纸\",\"spbm\":\"1060201020000000000\",\"slv\":\"0.13\"}]}"))["state"]["code"]);

                    Func<JArray> list = () => (JArray)Main("GetQyxxList", B64("{\"interfaceCode\":\"1\",\"model\":\"1\",\"qysh\":\"91130100MA0TEST01X\",\"cxtj\":\"甲乙丙丁\"}"))["qyxxs"];
                    Assert.Equal(2, list().Count);
                    JObject mx = Main("GetQyxxMx", B64("{\"interfaceCode\":\"1\",\"qysh\":\"91130100MA0TEST01X\",\"qyxx\":{\"qymc\":\"甲乙丙丁有限公司\",\"qysh\":\"911301000000000001\",\"local\":\"false\"}}"));
                    Assert.Equal("工行 6222", mx["QyxxMx"]["yhzh"].ToString());
                    JArray spbms = (JArray)Main("GetSpxxList", B64("{\"interfaceCode\":\"1\",\"qysh\":\"91130100MA0TEST01X\",\"cxtj\":\"打印\"}"))["bmInfos"];
                    Assert.Equal("1060201020000000000", Assert.Single(spbms)["spbm"].ToString());

                    JObject del = Main("delKHXX", B64("{\"qysh\":\"91130100MA0TEST01X\",\"datas\":[\"911301000000000001\",\"NOSUCH\"]}"));
                    Assert.Equal("1", del["state"]["detail"].ToString());
                    Assert.Equal("1", Main("delSPXX", B64("{\"qysh\":\"91130100MA0TEST01X\",\"datas\":[\"sp2\"]}"))["state"]["detail"].ToString());
                    Assert.Empty((JArray)Main("GetSpxxList", B64("{\"interfaceCode\":\"1\",\"qysh\":\"91130100MA0TEST01X\",\"cxtj\":\"打印\"}"))["bmInfos"]);

                    // without the certificate keys the file names read before stay as they were
                    WriteSystemIni(settings);
                    Assert.Equal("甲乙丙丁二号公司", Assert.Single(list())["qymc"].ToString());

                    // a request signed with another key is refused by the centre
                    WriteSystemIni(settings.Replace("pk=localsign", "pk=other"));
                    Assert.Equal(400, (int)Main("delKHXX", B64("{\"qysh\":\"91130100MA0TEST01X\",\"datas\":[\"x\"]}"))["state"]["code"]);
                }
                finally
                {
                    foreach (string ini in SystemIni) File.Delete(ini);
                    centre.Stop();
                }
            }

            [Fact]
            public void DownloadstateFollowsTheProgressProDownloadReports()
            {
                var server = (FaPiaoService.HttpRequestServer)Activator.CreateInstance(Assembly.Load("QuaneTia").GetType("WinService.MyHttpServer"), 51617);
                new Thread(server.listen) { IsBackground = true }.Start();
                var mem = new MemoryStream();
                using (ZipArchive archive = new ZipArchive(mem, ZipArchiveMode.Create, true))
                    using (var w = new StreamWriter(archive.CreateEntry("ToolP.exe").Open())) w.Write("x");
                try
                {
                    using (var files = new LocalServer(new System.Collections.Generic.Dictionary<string, byte[]> { { "/ToolP.ZIP", mem.ToArray() } }))
                    {
                        Assert.Equal(400, (int)Main("downloadstate", "{\"proname\":\"ToolP\"}")["state"]["code"]);
                        string arg = B64("{\"name\":\"ToolP\",\"exeplan\":\"" + files.Url + "ToolP.ZIP\",\"progress\":\"ToolP\"}");
                        using (var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(BaseDir, "ProDownload.exe") + "\" " + arg) { UseShellExecute = false }))
                            Assert.True(p.WaitForExit(60000));
                    }
                    JObject state = Main("downloadstate", "{\"proname\":\"ToolP\"}");
                    Assert.Equal(200, (int)state["state"]["code"]);
                    Assert.Equal("100.00", state["state"]["detail"].ToString());
                }
                finally
                {
                    server.Listener.Stop();
                    if (Directory.Exists(Path.Combine(BaseDir, "FUNCTION/ToolP"))) Directory.Delete(Path.Combine(BaseDir, "FUNCTION/ToolP"), true);
                }
            }

            [Fact]
            public void UpgradeFindsAndDownloadsANewerVersion_OpenrunNeedsTheToolsAddress()
            {
                string root = Path.Combine(Path.GetTempPath(), "upg" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(root + "/YCSFW");
                using (ZipArchive archive = ZipFile.Open(root + "/YCSFW/9.0.zip", ZipArchiveMode.Create))
                    using (var w = new StreamWriter(archive.CreateEntry("server_main.txt").Open())) w.Write("x");
                var server = new UpgradeServer.Server(root, 0);
                server.Start();
                string url = "http://127.0.0.1:" + server.Port;
                string[] files = { "UpgradeAddress.ini", "Version.INI", "ProDownload.INI" };
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                File.WriteAllText(BaseDir + files[0], "[Upgrade]\r\nurlPath=" + url + "\r\n");
                File.WriteAllText(BaseDir + files[1], "[sys]\r\nver=1.0\r\n");
                File.WriteAllText(BaseDir + files[2], "[url]\r\nurl1=" + url + "/\r\n");
                try
                {
                    string openrun = "{\"proname\":\"server_main\",\"openkey\":\"\",\"hide\":\"0\",\"open\":\"0\"}";
                    Assert.Equal("文件未路径未配置", Main("openrun", openrun)["state"]["detail"].ToString());

                    // the version list names the download host: through the stand-in as proxy, as README runs it
                    WebRequest.DefaultWebProxy = new WebProxy(url);
                    JObject up = Main("upversion", "");
                    Assert.Equal(201, (int)up["state"]["code"]);
                    Assert.Equal("本地服务需要升级正在下载", up["state"]["detail"].ToString());
                    string unpacked = BaseDir + "temp/365基础服务/server_main.txt";
                    for (int i = 0; i < 100 && !File.Exists(unpacked); i++) Thread.Sleep(200);
                    Assert.True(File.Exists(unpacked));
                }
                finally
                {
                    WebRequest.DefaultWebProxy = proxy;
                    foreach (string f in files) File.Delete(BaseDir + f);
                    foreach (string d in new[] { "temp/365基础服务", "temp/tempWinSerAbout" })
                        if (Directory.Exists(BaseDir + d)) Directory.Delete(BaseDir + d, true);
                    server.Stop();
                    Directory.Delete(root, true);
                }
            }
        }
    }
}
