using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // The device and deduction commands run alone: they plug in the stand-in device (TAXDEVICE_FILE) and
    // point the e-tax login at a stand-in (EtaxHost), which the other collections also set.
    [CollectionDefinition("Deduction", DisableParallelization = true)]
    public class DeductionCollection { }

    // Once a command uses Mono's System.Web, it takes over the settings and Tests.dll.config is no longer read:
    // the token library reads its addresses (app.config: a closed local port) when the tests load.
    static class TokenPlatforms
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Read()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(PublicInterface._51CaToken).TypeHandle);
        }
    }

    public partial class QuaneTiaFunsTests
    {
        // 51617 device commands (findDevice, SBXXCX) and the deduction workflow, through Funs.main,
        // with the stand-in device (stubs/Devices) plugged in.
        [Collection("Deduction")]
        public class Deduction : IDisposable
        {
            const string Qysh = "91130100MA0TEST01X";
            readonly string file = Path.GetTempFileName();
            readonly Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
            readonly object funs;
            readonly DeductionPlatform.Server platform;

            [DllImport("libdl.so.2")]
            static extern IntPtr dlopen(string path, int flags);

            public Deduction()
            {
                // xunit runs a shadow copy of FaPiaoService.dll: load the stand-in from the test folder first
                dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libtaxdevice.so"), 0x102);
                dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libpelteria_fpdk.so"), 0x102);
                foreach (string key in new[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\szzskey.exe", @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\NISEC_Tool.exe", @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\SWUKey_SafeToolkit" })
                    Registry.LocalMachine.CreateSubKey(key).Close();
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxdevice.txt"), file, true);
                Environment.SetEnvironmentVariable("TAXDEVICE_FILE", file);
                funs = Activator.CreateInstance(type, true);
                // the deduction platform, the e-tax login and the invoice centre: one stand-in, its
                // address where the program reads it (JxConfig.ini HbServiceUrl, EtaxHost, fpcurl)
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                platform = new DeductionPlatform.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "platform.txt"));
                platform.Start(port);
                // where the program looks: BaseDirectory + "JxFile\\", whatever the host's BaseDirectory ends with
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "JxFile");
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "JxFile/JxConfig.ini", "[JxHBToken]\nHbServiceUrl=" + platform.Url + "\n");
                Type.GetType("Jx_HB_Interface.PublicVar, Jx_HB_Interface", true).GetField("HbServiceUrl").SetValue(null, platform.Url);
                InterfaceModel.tokenadmin.fpdk_is_init = false;
                // a fresh platform knows no session: forget the company's token of an earlier test
                string error = "";
                InterfaceModel.tokenadmin.add(Qysh, ref error, "");
                InterfaceModel.tokenadmin.EtaxHost = platform.Url;
                // the e-tax ledgers' client takes its address once
                Type.GetType("ChinaTax.Business.EtaxPost, ChinaTax", true).GetField("Host").SetValue(null, platform.Url);
                SelteNia.FPCService.urlbase = platform.Url + "fpc/";
            }

            public void Dispose()
            {
                platform.Stop();
                File.Delete(file);
                Environment.SetEnvironmentVariable("TAXDEVICE_FILE", null);
            }

            internal JObject Main(string func, string data)
            {
                return JObject.Parse((string)type.GetMethod("main").Invoke(funs, new object[] { func, data }));
            }

            internal static string B64(string json)
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
            }

            JObject Call(string func, string json)
            {
                return Main(func, B64(json));
            }

            static string Invoices(string gxzt, params string[] fphm)
            {
                return "{\"qysh\":\"" + Qysh + "\",\"GxFp\":[" + string.Join(",", Array.ConvertAll(fphm, n => "{\"fpdm\":\"1300204130\",\"fphm\":\"" + n + "\",\"kprq\":\"2026-10-12\",\"gxzt\":\"" + gxzt + "\",\"se\":\"65.00\",\"yxse\":\"65.00\",\"fplx\":\"01\"}")) + "]}";
            }

            [Fact]
            public void FindDeviceAnswersThePluggedDevice_UnpluggedNone()
            {
                JObject found = Main("findDevice", "");
                Assert.Equal(200, (int)found["state"]["code"]);
                Assert.Equal("4", found["data"]["sblx"].ToString());
                Assert.Equal("539912345678", found["data"]["sbbh"].ToString());
                Assert.Equal("91130100MA0TEST01X", found["data"]["qysh"].ToString());
                File.Delete(file);
                JObject none = Main("findDevice", "");
                Assert.Equal(400, (int)none["state"]["code"]);
                Assert.True(string.IsNullOrEmpty((string)none["data"]["qysh"]));
            }

            [Fact]
            public void SbxxcxChecksTheDevicePassword_OtherKindRefused()
            {
                JObject ok = Main("SBXXCX", B64("{\"sblx\":\"4\",\"pwd\":\"12345678\"}"));
                Assert.Equal(200, (int)ok["state"]["code"]);
                Assert.Equal("91130100MA0TEST01X", ok["data"]["qysh"].ToString());
                Assert.Equal(3, ((JArray)ok["data"]["fplx"]).Count);
                JObject wrong = Main("SBXXCX", B64("{\"sblx\":\"4\",\"pwd\":\"11111111\"}"));
                Assert.Equal(400, (int)wrong["state"]["code"]);
                Assert.Equal("设备口令错误", wrong["state"]["detail"].ToString());
                Assert.Equal(400, (int)Main("SBXXCX", B64("{\"sblx\":\"0\"}"))["state"]["code"]);
            }

            [Fact]
            public void JxloginWithDevicePassword_WrongPasswordRefused()
            {
                JObject wrong = Call("JXlogin", "{\"qysh\":\"" + Qysh + "\",\"Equip_Pwd\":\"11111111\"}");
                Assert.Equal(900, (int)wrong["state"]["code"]);
                Assert.StartsWith("密码错误", wrong["state"]["detail"].ToString());
                Assert.Equal(200, (int)Call("JXlogin", "{\"qysh\":\"" + Qysh + "\",\"Equip_Pwd\":\"12345678\"}")["state"]["code"]);
                // the company's token is kept, so the signature password check needs no new login
                Assert.Equal(200, (int)Call("QRQMIsSet", "{\"qysh\":\"" + Qysh + "\"}")["state"]["code"]);
                JObject state = Call("WorkStateQuery", "{\"qysh\":\"" + Qysh + "\"}");
                Assert.Equal(DateTime.Today.AddMonths(-1).ToString("yyyyMM"), state["data"]["ssq"].ToString());
                Assert.Equal("1", state["data"]["workstate"].ToString());
            }

            [Fact]
            public void SelectionStatisticsAndSignature()
            {
                Assert.Equal(200, (int)Call("JXlogin", "{\"qysh\":\"" + Qysh + "\",\"Equip_Pwd\":\"12345678\"}")["state"]["code"]);
                Assert.Equal(3, (int)Call("FPGXCX", "{\"qysh\":\"" + Qysh + "\",\"gxzt\":\"0\",\"sjlx\":\"1\"}")["data"]["TotalNumber"]);
                Assert.Equal(200, (int)Call("QRGX", Invoices("1", "20000001", "20000002"))["state"]["code"]);
                Assert.Equal(200, (int)Call("QXGX", Invoices("0", "20000002"))["state"]["code"]);
                JObject selected = Call("FPGXCX", "{\"qysh\":\"" + Qysh + "\",\"gxzt\":\"1\",\"sjlx\":\"1\"}");
                Assert.Equal("20000001", selected["data"]["fpxx"].Single()["fphm"].ToString());
                // an invoice the platform doesn't hold is refused
                Assert.Equal(900, (int)Call("QRGX", Invoices("1", "99999999"))["state"]["code"]);
                // the batch goes up as a workbook, which the platform reads and refuses the same way
                Assert.Equal("批量确认勾选失败:发票不存在:1300204130 99999999;", Call("PLQRGX", Invoices("1", "99999999"))["state"]["detail"].ToString());

                JObject tj = Call("TJ", "{\"qysh\":\"" + Qysh + "\",\"tjbz\":\"1\"}");
                Assert.Equal("65.00", tj["data"]["qrqmtjjg"][0]["zyxse"].ToString());
                Assert.Equal("密码不能为空", Call("QRQM", "{\"qysh\":\"" + Qysh + "\",\"password\":\"\"}")["state"]["detail"].ToString());
                Assert.Equal("签名密码错误", Call("QRQM", "{\"qysh\":\"" + Qysh + "\",\"password\":\"000000\"}")["state"]["detail"].ToString());
                Assert.Equal(200, (int)Call("QRQM", "{\"qysh\":\"" + Qysh + "\",\"password\":\"666666\"}")["state"]["code"]);
                Assert.Equal("3", Call("WorkStateQuery", "{\"qysh\":\"" + Qysh + "\"}")["data"]["workstate"].ToString());
                Assert.Equal(200, (int)Call("UPssq", "{\"qysh\":\"" + Qysh + "\"}")["state"]["code"]);
                Assert.Contains(platform.Records, r => r.StartsWith("qyxx/addQyxx") && r.Contains(Qysh));
            }

            [Fact]
            public void BatchCountThenSelectAllStatisticsAndSignature()
            {
                string qy = "\"qysh\":\"" + Qysh + "\",\"EtaxCardId\":\"130100199001010011\",\"EtaxPwd\":\"Etax1234\",\"Equip_Pwd\":\"12345678\"";
                JObject counted = Call("PLFPTJCX", "{\"runmodel\":\"1\",\"qy\":[{" + qy + ",\"gxzt\":\"0,1\"}]}");
                Assert.Equal(3, (int)counted["data"]["qy"][0]["wgx"]["fs"]);
                Assert.Equal("3500.00", counted["data"]["qy"][0]["wgx"]["je"].ToString());
                Assert.Equal("455.00", counted["data"]["qy"][0]["wgx"]["se"].ToString());
                JObject done = Call("PLFPGX", "{\"runmodel\":\"1\",\"qy\":[{" + qy + ",\"gxcz\":\"1\",\"password\":\"666666\"}]}");
                Assert.Equal(200, (int)done["data"]["qy"][0]["state"]["code"]);
                JObject state = Call("WorkStateQuery", "{\"qysh\":\"" + Qysh + "\"}");
                Assert.Equal("3", state["data"]["workstate"].ToString());
                Assert.Equal("3", state["data"]["qrqmtjjg"][0]["fpfs"].ToString());
            }

            [Fact]
            public void GetfpxxGetmodel1ReadsTheDevicesInvoicesThroughCylaTix()
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION/CylaTix";
                Directory.CreateDirectory(dir);
                foreach (string dll in new[] { "CylaTix.dll", "InvoiceTaxClient.dll" })
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), Path.Combine(dir, dll), true);
                string backup = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backup", "h22.json");
                File.Delete(backup);
                string fpxx = "{\"runmodel\":\"1\",\"openkey\":\"" + B64("{\"qy\":[{\"OptID\":\"xx\",\"getmodel\":\"1\",\"dayonly\":\"0\",\"EtaxCardId\":\"130100199001010011\",\"EtaxPwd\":\"Etax1234\",\"Equip_Pwd\":\"12345678\","
                    + "\"params\":{\"qysh\":\"" + Qysh + "\",\"kssj\":\"2026-12\",\"jssj\":\"2026-12\",\"fjh\":\"0\",\"bookId\":\"h22\"}}]}") + "\"}";
                JObject answer = Main("getfpxx", fpxx);
                Assert.True(200 == (int)answer["state"]["code"], answer.ToString());
                for (int i = 0; i < 50 && !File.Exists(backup); i++) System.Threading.Thread.Sleep(100);
                Assert.Contains("00000001", File.ReadAllText(backup));
                Assert.Contains("00000002", File.ReadAllText(backup));
            }

            static void WaitFor(string file, string text)
            {
                for (int i = 0; i < 600 && !(File.Exists(file) && File.ReadAllText(file).Contains(text)); i++) System.Threading.Thread.Sleep(100);
            }

            [Fact]
            public void GetfpxxGetmodel23KeepsTheEtaxInvoicesWhenTheInvoicingSystemFails()
            {
                // getmodel 3 asks the token platforms, which the tests' config puts at a closed port: that source fails
                string backup = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backup", "h22g2.json");
                File.Delete(backup);
                // the e-tax client's list of logged-in companies is not safe for the parallel sources' first logins
                // (a fault apart from this one): the company is logged in to it before
                Type.GetType("ChinaTax.PublicVar, ChinaTax", true).GetMethod("getUsers").Invoke(null, new object[] { Qysh, null, "130100199001010011", "Etax1234", "" });
                string fpxx = "{\"runmodel\":\"1\",\"openkey\":\"" + B64("{\"qy\":[{\"OptID\":\"jx,xx\",\"getmodel\":\"2,3\",\"jxpp\":\"0\",\"dayonly\":\"0\",\"EtaxCardId\":\"130100199001010011\",\"EtaxPwd\":\"Etax1234\","
                    + "\"params\":{\"qysh\":\"" + Qysh + "\",\"kssj\":\"2026-10\",\"jssj\":\"2026-11\",\"fjh\":\"0\",\"bookId\":\"h22g2\"}}]}") + "\"}";
                Main("getfpxx", fpxx);
                WaitFor(backup, "20000003");
                Assert.Contains("20000001", File.ReadAllText(backup));
                // the e-tax ledger's sales: the invoice centre is asked their detail state, the e-tax the tax paid
                Assert.Contains("30000001", File.ReadAllText(backup));
                Assert.Contains("30000002", File.ReadAllText(backup));
            }

            [Fact]
            public void GetpzxxAnswersTheEtaxInvoiceKinds()
            {
                // the e-tax login the program keeps for the company (pwdcheck), then the kinds of nsrxx/query/pzhd
                Assert.Equal(200, (int)Main("pwdcheck", "{\"openkey\":\"" + B64("{\"qysh\":\"" + Qysh + "\",\"idcard\":\"130100199001010011\",\"pwd\":\"Etax1234\"}") + "\"}")["state"]["code"]);
                Assert.Equal(200, (int)Call("getpzxx", "{\"qy\":[{\"progress\":\"h22pz\",\"qysh\":\"" + Qysh + "\",\"sksb\":[{\"sbbh\":\"539912345678\",\"fjh\":\"0\",\"sblx\":\"4\"}]}]}")["state"]["code"]);
                JObject progress = null;
                for (int i = 0; i < 300 && (progress == null || (string)progress["data"]["percent"] != "100.00"); i++, System.Threading.Thread.Sleep(100))
                    progress = Call("getprogress", "{\"id\":\"h22pz\"}");
                JToken device = JObject.Parse((string)progress["data"]["remark"])["sksb"][0];
                Assert.Equal(200, (int)device["state"]["code"]);
                Assert.Equal(new[] { "1", "10" }, device["fpzlxx"].Select(k => (string)k["fpzldm"]));
                Assert.Equal("100000.00", (string)device["fpzlxx"][0]["fpxe"]);
            }

            [Fact]
            public void OpenAlritecC51DownloadsAndStartsTheAssistant_EmptyPasswordRefused()
            {
                // the command finds ProDownload and its settings at BaseDirectory + name: run it where that ends with a separator
                string baseDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/", root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                string opened = baseDir + "FUNCTION/AlritecC51/opened.log";
                if (Directory.Exists(Path.GetDirectoryName(opened))) Directory.Delete(Path.GetDirectoryName(opened), true);
                Directory.CreateDirectory(root);
                using (var zip = System.IO.Compression.ZipFile.Open(Path.Combine(root, "C51InvoiceAssist.ZIP"), System.IO.Compression.ZipArchiveMode.Create))
                    System.IO.Compression.ZipFileExtensions.CreateEntryFromFile(zip, baseDir + "C51InvoiceAssist.exe", "C51InvoiceAssist.exe");
                var server = new UpgradeServer.Server(root, StartTests.FreePort());
                server.Start();
                AppDomain domain = AppDomain.CreateDomain("QuaneTiaFunsTests.C51", null, new AppDomainSetup { ApplicationBase = baseDir });
                try
                {
                    var commands = (Print.Commands)domain.CreateInstanceAndUnwrap(typeof(Print.Commands).Assembly.FullName, typeof(Print.Commands).FullName);
                    var ini = new FaPiaoService.PellaTix.CommonBase.Config.IniFile(baseDir + "ProDownload.INI");
                    ini.WriteString("AlritecC51", "Web_url", "http://127.0.0.1:" + server.Port + "/C51InvoiceAssist.ZIP");
                    ini.WriteString("AlritecC51", "prostate", "");
                    string open = "{\"qysh\":\"" + Qysh + "\",\"fjh\":\"539912345678\",\"Equip_Pwd\":\"";
                    Func<string, JObject> call = pwd => JObject.Parse(commands.Main("openAlritecC51", B64(open + pwd + "\"}")));
                    Assert.Equal("请先设置设备口令", call("")["state"]["detail"].ToString());
                    Assert.Equal(200, (int)call("12345678")["state"]["code"]);
                    // downloaded, then started with the password as its key; once there, it is started again
                    WaitFor(opened, B64("12345678"));
                    Assert.Equal(200, (int)call("12345678")["state"]["code"]);
                    WaitFor(opened, B64("12345678") + Environment.NewLine + B64("12345678"));
                    Assert.Equal(2, File.ReadAllLines(opened).Length);
                }
                finally
                {
                    AppDomain.Unload(domain);
                    server.Stop();
                    Directory.Delete(root, true);
                    File.Delete(baseDir + "ProDownload.INI");
                }
            }

            [Fact]
            public void GetfpxxGetmodel1WrongUkeyPasswordAnswersIt()
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION/CylaTix";
                Directory.CreateDirectory(dir);
                foreach (string dll in new[] { "CylaTix.dll", "InvoiceTaxClient.dll" })
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), Path.Combine(dir, dll), true);
                string fpxx = "{\"runmodel\":\"1\",\"openkey\":\"" + B64("{\"qy\":[{\"OptID\":\"xx\",\"getmodel\":\"1\",\"dayonly\":\"0\",\"Equip_Pwd\":\"11111111\","
                    + "\"params\":{\"qysh\":\"" + Qysh + "\",\"kssj\":\"2026-12\",\"jssj\":\"2026-12\",\"fjh\":\"0\"}}]}") + "\"}";
                Assert.Equal("销项获取失败:税务UKey口令错误;", Main("getfpxx", fpxx)["state"]["detail"].ToString());
            }

            [Fact]
            public void GetfpxxRunmodel1KeepsAnEarlierCompanysErrorWhenALaterOneSucceeds()
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory + "FUNCTION/CylaTix";
                Directory.CreateDirectory(dir);
                foreach (string dll in new[] { "CylaTix.dll", "InvoiceTaxClient.dll" })
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), Path.Combine(dir, dll), true);
                string qy = "{\"OptID\":\"xx\",\"getmodel\":\"1\",\"dayonly\":\"0\",\"Equip_Pwd\":\"{0}\",\"params\":{\"qysh\":\"" + Qysh + "\",\"kssj\":\"2026-12\",\"jssj\":\"2026-12\",\"fjh\":\"0\"}}";
                string fpxx = "{\"runmodel\":\"1\",\"openkey\":\"" + B64("{\"qy\":[" + qy.Replace("{0}", "11111111") + "," + qy.Replace("{0}", "12345678") + "]}") + "\"}";
                JObject answer = Main("getfpxx", fpxx);
                Assert.True(901 == (int)answer["state"]["code"], answer.ToString());
                Assert.Equal("销项获取失败:税务UKey口令错误;", answer["state"]["detail"].ToString());
            }

            [Fact]
            public void DeviceCommandsCheckThePluggedDevice()
            {
                // devicecheck: any kind when sblx is empty, the tax number must match
                Assert.Equal("200", Call("devicecheck", "{\"qysh\":\"" + Qysh + "\",\"sbbh\":\"539912345678\",\"sblx\":\"\"}")["data"]["code"].ToString());
                Assert.Equal("400", Call("devicecheck", "{\"qysh\":\"91130100OTHER\",\"sblx\":\"4\"}")["data"]["code"].ToString());
                string open = "{\"qysh\":\"91130100OTHER\",\"fjh\":\"539912345678\",\"Equip_Pwd\":\"12345678\"}";
                Assert.Equal("请求的企业税号与插入的税控设备不相符", Call("openAlritecC51", open)["state"]["detail"].ToString());
                string fpxx = "{\"runmodel\":\"1\",\"openkey\":\"" + B64("{\"qy\":[{\"OptID\":\"xx\",\"getmodel\":\"1\",\"params\":{\"qysh\":\"91130100OTHER\",\"kssj\":\"2026-11\",\"jssj\":\"2026-11\",\"fjh\":\"0\"}}]}") + "\"}";
                Assert.Equal("插入的税控设备与请求的不一致", Main("getfpxx", fpxx)["state"]["detail"].ToString());
                File.Delete(file);
                Assert.Equal("请先插入税控设备", Call("openAlritecC51", open)["state"]["detail"].ToString());
                Assert.Equal("请插入税控设备", Main("getfpxx", fpxx)["state"]["detail"].ToString());
            }
        }

        // 51617 getfpxx getmodel 3: the invoicing system's invoices of a company registered at the token platform
        // (stubs/CaToken; getpzxx with a SaaS account registers it, as its users do) come from the 365 centre's
        // stand-in (stubs/Center365, its invoices.json). The token library reads its settings once: its own domain.
        [Collection("Deduction")]
        public class Saas : IDisposable
        {
            const string Qysh = "91130100MA0TEST01X";
            readonly string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            readonly CaToken.CaTokenServer tokens;
            readonly Center365.Center365Server centre;
            readonly AppDomain domain;
            readonly Print.Commands commands;

            public Saas()
            {
                tokens = new CaToken.CaTokenServer(StartTests.FreePort(), "0123456789abcdef");
                tokens.Start();
                // the key 036 _51CaToken signs with for a company whose token comes from the HB platform
                centre = new Center365.Center365Server(StartTests.FreePort(), "local", "<HB_HMAC_PASSWORD>");
                centre.Start();
                string config = Path.Combine(baseDir, "QuaneTiaFunsTests.Saas.config");
                File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"UrlquanoVan\" value=\"" + centre.Url + "w/\"/>"
                    + "<add key=\"HbPtsUrl\" value=\"" + tokens.HbUrl + "\"/><add key=\"HbPtsKey\" value=\"0123456789abcdef\"/>"
                    + "<add key=\"ZbPtsUrl\" value=\"" + tokens.ZbUrl + "\"/><add key=\"ZbPtsPublicKey\" value=\"" + tokens.PublicKey + "\"/></appSettings></configuration>");
                domain = AppDomain.CreateDomain("QuaneTiaFunsTests.Saas", null, new AppDomainSetup { ApplicationBase = baseDir, ConfigurationFile = config });
                string ca = domain.BaseDirectory + "ca";
                Directory.CreateDirectory(ca);
                foreach (string name in new[] { "trust.txt", "quanovan.cer", "HBPT0001.pfx" })
                    if (!File.Exists(Path.Combine(ca, name)))
                        File.Copy(Path.Combine(baseDir, "ca", name), Path.Combine(ca, name));
                commands = (Print.Commands)domain.CreateInstanceAndUnwrap(typeof(Print.Commands).Assembly.FullName, typeof(Print.Commands).FullName);
            }

            public void Dispose()
            {
                AppDomain.Unload(domain);
                centre.Stop();
                tokens.Stop();
            }

            [Fact]
            public void GetpzxxWithASaasAccountAnswersTheStock_ThenGetmodel3ReadsTheInvoicingSystemsInvoices()
            {
                Assert.Equal("200", (string)JObject.Parse(commands.Main("getpzxx", Deduction.B64("{\"qy\":[{\"progress\":\"h22saas\",\"qysh\":\"" + Qysh + "\",\"qymc\":\"Test Company Co.\","
                    + "\"saasaccount\":\"saasuser\",\"saaspwd\":\"saaspwd\",\"sksb\":[{\"sbbh\":\"539912345678\",\"fjh\":\"0\",\"sblx\":\"4\"}]}]}")))["state"]["code"]);
                JObject progress = null;
                for (int i = 0; i < 300 && (progress == null || (string)progress["data"]["percent"] != "100.00"); i++, System.Threading.Thread.Sleep(100))
                    progress = JObject.Parse(commands.Main("getprogress", Deduction.B64("{\"id\":\"h22saas\"}")));
                // the stock of the centre's rolls.json less the invoices of invoices.json: special (1) 1 + 25 - 1, plain (4) 9 - 1
                JToken device = JObject.Parse((string)progress["data"]["remark"])["sksb"][0];
                Assert.Equal("25", (string)device["fpzlxx"].FirstOrDefault(k => (string)k["fpzldm"] == "1")?["kcsl"]);
                Assert.Equal("8", (string)device["fpzlxx"].FirstOrDefault(k => (string)k["fpzldm"] == "4")?["kcsl"]);
                string backup = Path.Combine(baseDir, "backup", "h22g3.json");
                File.Delete(backup);
                commands.Main("getfpxx", "{\"runmodel\":\"1\",\"openkey\":\"" + Deduction.B64("{\"qy\":[{\"OptID\":\"xx\",\"getmodel\":\"3\",\"dayonly\":\"0\",\"EtaxCardId\":\"130100199001010011\",\"EtaxPwd\":\"Etax1234\","
                    + "\"params\":{\"qysh\":\"" + Qysh + "\",\"kssj\":\"2026-12\",\"jssj\":\"2026-12\",\"fjh\":\"0\",\"bookId\":\"h22g3\"}}]}") + "\"}");
                for (int i = 0; i < 100 && !File.Exists(backup); i++) System.Threading.Thread.Sleep(100);
                Assert.Contains("40000001", File.ReadAllText(backup));
                Assert.Contains("40000002", File.ReadAllText(backup));
            }
        }
    }
}
