using System;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public partial class QuaneTiaFunsTests
    {
        // 51617 PrintInvoice on the SaaS path: the invoice is issued by FPKJ at the sales platform's stand-in, its
        // print data comes from the 365 centre's stand-in (UrlquanoVan) and goes to the printing tool's stand-in
        // (App Paths\发票打印). The program reads its addresses from appSettings once: run it in its own domain.
        [Collection("nuonuo")]
        public class Print : IDisposable
        {
            public class Commands : MarshalByRefObject
            {
                readonly Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
                readonly object funs;

                public Commands()
                {
                    funs = Activator.CreateInstance(type, true);
                    // the platform addresses are read once; in a test domain Mono's appSettings come back empty after
                    // the login (QuaneTia.exe keeps them), so let the token library read its own before
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(PublicInterface._51CaToken).TypeHandle);
                }

                public string Main(string func, string data) { return (string)type.GetMethod("main").Invoke(funs, new object[] { func, data }); }
            }

            const string qysh = "91130100MA0TEST01X";
            const string printTool = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\发票打印";
            readonly string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            readonly string toolDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            readonly SalesPlatform.SalesPlatformServer platform;
            readonly Center365.Center365Server centre;
            readonly AppDomain domain;
            readonly Commands commands;

            public Print()
            {
                platform = new SalesPlatform.SalesPlatformServer(StartTests.FreePort(), Path.Combine(baseDir, "companies.json"));
                platform.Start();
                // the signing key that 036 _51CaToken holds for the platform
                centre = new Center365.Center365Server(StartTests.FreePort(), "local", "<AXH_HMAC_PASSWORD>");
                centre.Start();
                Directory.CreateDirectory(Path.Combine(toolDir, "bin"));
                File.Copy(Path.Combine(baseDir, "Com.Alritec.Printer.dll"), Path.Combine(toolDir, "bin", "Com.Alritec.Printer.dll"));
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(printTool))
                    key.SetValue("Path", toolDir);
                string config = Path.Combine(baseDir, "QuaneTiaFunsTests.Print.config");
                File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"UrlquanoVan\" value=\"" + centre.Url + "w/\"/>"
                    + "<add key=\"NuonuoUrl\" value=\"" + platform.Url + "\"/><add key=\"NuonuoPlantUrl\" value=\"" + platform.Url + "\"/></appSettings></configuration>");
                domain = AppDomain.CreateDomain("QuaneTiaFunsTests.Print", null, new AppDomainSetup { ApplicationBase = baseDir, ConfigurationFile = config });
                // the client's certificates where the token library looks: BaseDirectory + "ca\\", whatever the domain's BaseDirectory ends with
                string ca = domain.BaseDirectory + "ca";
                Directory.CreateDirectory(ca);
                foreach (string name in new[] { "trust.txt", "quanovan.cer", "AXHPT001.pfx" })
                    if (!File.Exists(Path.Combine(ca, name)))
                        File.Copy(Path.Combine(baseDir, "ca", name), Path.Combine(ca, name));
                commands = (Commands)domain.CreateInstanceAndUnwrap(typeof(Commands).Assembly.FullName, typeof(Commands).FullName);
            }

            public void Dispose()
            {
                AppDomain.Unload(domain);
                Registry.LocalMachine.DeleteSubKeyTree(printTool, false);
                Directory.Delete(toolDir, true);
                centre.Stop();
                platform.Stop();
            }

            JObject Main(string func, string json)
            {
                return JObject.Parse(commands.Main(func, Convert.ToBase64String(Encoding.UTF8.GetBytes(json))));
            }

            [Fact]
            public void PrintInvoiceOfAnIssuedInvoicePrintsTheCentresPrintData_NoInvoiceNumberRefused()
            {
                string key = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"qysh\":\"" + qysh + "\",\"idcard\":\"nnuser\",\"pwd\":\"nnpass\"}"));
                Assert.Equal(200, (int)JObject.Parse(commands.Main("pwdcheck", "{\"runmodel\":\"nono\",\"openkey\":\"" + key + "\"}"))["state"]["code"]);
                JObject issued = Main("FPKJ", "{\"runmodel\":\"nono\",\"data\":{\"nsrsbh\":\"" + qysh + "\",\"xhf_nsrsbh\":\"" + qysh + "\",\"xhf_dzdh\":\"石家庄市 0311-1234567\",\"ghfmc\":\"甲公司\","
                    + "\"kplx\":\"0\",\"fpzl_dm\":\"2\",\"hjbhsje\":\"100\",\"fpkjmx\":[{\"fphxz\":\"0\",\"xmmc\":\"服务费\",\"xmje\":\"100\",\"sl\":\"0.13\",\"se\":\"13\"}]}}");
                JObject invoice = (JObject)Main("OrderStatus_Query", "{\"runmodel\":\"nono\",\"FPKJXXBack\":{\"nsrsbh\":\"" + qysh + "\",\"fpqqlsh\":\"" + issued["data"]["fpqqlsh"] + "\"}}")["FPKJXXBack"];

                JObject printed = Main("PrintInvoice", "{\"fpqqlsh\":\"" + invoice["fpqqlsh"] + "\",\"nsrsbh\":\"" + qysh + "\",\"fjh\":\"0\",\"fp_dm\":\"" + invoice["fp_dm"] + "\",\"fp_hm\":\"" + invoice["fp_hm"]
                    + "\",\"kprq\":\"" + invoice["kprq"] + "\",\"hjbhsje\":100,\"kphjse\":13,\"fpzl_dm\":\"2\"}");
                Assert.Equal(200, (int)printed["state"]["code"]);
                string line = File.ReadAllText(Path.Combine(toolDir, "bin", "printed.log")).Trim();
                JObject data = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(line.Substring(line.LastIndexOf(' ') + 1))));
                Assert.Equal((string)invoice["fp_hm"], (string)data["fp_hm"]);
                Assert.Equal("100", (string)data["hjbhsje"]);

                JObject refused = Main("PrintInvoice", "{\"nsrsbh\":\"" + qysh + "\",\"fp_dm\":\"" + invoice["fp_dm"] + "\",\"fp_hm\":\"\"}");
                Assert.Equal(400, (int)refused["state"]["code"]);
                Assert.StartsWith("打印失败，错误信息：", (string)refused["state"]["detail"]);
            }
        }
    }
}
