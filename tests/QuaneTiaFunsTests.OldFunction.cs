using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Tests
{
    // Many 51617 commands reach the device library (openrun's state check asks findDevice), and Mono keeps a
    // failed library lookup: load the stand-in from the test folder when the tests load, before any test runs.
    static class DeviceLibrary
    {
        [DllImport("libdl.so.2")]
        static extern IntPtr dlopen(string path, int flags);

        [ModuleInitializer]
        internal static void Load()
        {
            dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libtaxdevice.so"), 0x102);
        }
    }

    public partial class QuaneTiaFunsTests
    {
        // The 51617 commands moved from 035's OldFunction Funs, through Funs.main, with the sales
        // platform's stand-in (stubs/SalesPlatform) on 127.0.0.1 behind the nuonuo.Model.url settings.
        [Collection("nuonuo")]
        public class OldFunction : IDisposable
        {
            readonly Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
            readonly object funs;
            readonly SalesPlatform.SalesPlatformServer platform;
            const string qysh = "91130100MA0TEST01X";

            public OldFunction()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                platform = new SalesPlatform.SalesPlatformServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "companies.json"));
                platform.Start();
                nuonuo.Model.url.plant_url = nuonuo.Model.url.nuonuo_url = platform.Url;
                funs = Activator.CreateInstance(type, true);
            }

            public void Dispose()
            {
                platform.Stop();
            }

            JObject Main(string func, string json, bool base64 = true)
            {
                return JObject.Parse((string)type.GetMethod("main").Invoke(funs, new object[] { func, base64 ? Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) : json }));
            }

            void Login()
            {
                string key = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"qysh\":\"" + qysh + "\",\"idcard\":\"nnuser\",\"pwd\":\"nnpass\"}"));
                Assert.Equal(200, (int)Main("pwdcheck", "{\"runmodel\":\"nono\",\"openkey\":\"" + key + "\"}", false)["state"]["code"]);
            }

            static string Invoice(string buyer, string xhf_dzdh)
            {
                return "{\"runmodel\":\"nono\",\"data\":{\"nsrsbh\":\"" + qysh + "\",\"xhf_nsrsbh\":\"" + qysh + "\",\"xhfmc\":\"测试企业\",\"xhf_dzdh\":\"" + xhf_dzdh + "\","
                    + "\"ghfmc\":\"" + buyer + "\",\"kplx\":\"0\",\"fpzl_dm\":\"2\",\"kphjje\":\"113\",\"hjbhsje\":\"100\",\"hjse\":\"13\","
                    + "\"fpkjmx\":[{\"fphxz\":\"0\",\"xmmc\":\"服务费\",\"xmsl\":\"1\",\"xmdj\":\"100\",\"xmje\":\"100\",\"sl\":\"0.13\",\"se\":\"13\",\"hsje\":\"113\"}]}}";
            }

            [Fact]
            public void FpkjIssuesTwoInvoicesAndOrderStatusFindsEach_EmptySellerAddressRefused()
            {
                Login();
                JObject first = Main("FPKJ", Invoice("甲公司", "石家庄市 0311-1234567"));
                JObject second = Main("FPKJ", Invoice("乙公司", "石家庄市 0311-1234567"));
                Assert.Equal(200, (int)first["state"]["code"]);
                Assert.NotEqual((string)first["data"]["fpqqlsh"], (string)second["data"]["fpqqlsh"]);

                string[] numbers = new string[2];
                int i = 0;
                foreach (JObject issued in new[] { first, second })
                {
                    JObject status = Main("OrderStatus_Query", "{\"runmodel\":\"nono\",\"FPKJXXBack\":{\"nsrsbh\":\"" + qysh + "\",\"fpqqlsh\":\"" + issued["data"]["fpqqlsh"] + "\"}}");
                    Assert.Equal(200, (int)status["state"]["code"]);
                    Assert.Equal("4000", (string)status["FPKJXXBack"]["ddzt_code"]);
                    Assert.Equal("013001900111", (string)status["FPKJXXBack"]["fp_dm"]);
                    numbers[i++] = (string)status["FPKJXXBack"]["fp_hm"];
                }
                Assert.Equal(new[] { "10000001", "10000002" }, numbers);

                JObject refused = Main("FPKJ", Invoice("丙公司", ""));
                Assert.Equal(400, (int)refused["state"]["code"]);
                Assert.Equal("销售方地址电话不能为空！", (string)refused["state"]["detail"]);
            }

            [Fact]
            public void FpcyChecksAnIssuedInvoice_WrongAmountRefused()
            {
                typeof(FPCY_Interface.CheckPublicInterfaceClass).Assembly.GetType("FPCY_Interface.PublicVar").GetField("Url").SetValue(null, platform.Url + "/");
                Login();
                JObject issued = Main("FPKJ", Invoice("甲公司", "石家庄市 0311-1234567"));
                JObject status = Main("OrderStatus_Query", "{\"runmodel\":\"nono\",\"FPKJXXBack\":{\"nsrsbh\":\"" + qysh + "\",\"fpqqlsh\":\"" + issued["data"]["fpqqlsh"] + "\"}}");
                string fp = "{\"fpzl\":\"04\",\"fpdm\":\"" + status["FPKJXXBack"]["fp_dm"] + "\",\"fphm\":\"" + status["FPKJXXBack"]["fp_hm"] + "\",\"kprq\":\"20261218\",\"qysh\":\"" + qysh + "\",\"jym\":\"\",\"fpje\":";
                JObject checkedfp = Main("fpcy", "{\"fps\":[" + fp + "\"100\"}," + fp + "\"99\"}]}");
                Assert.Equal(200, (int)checkedfp["state"]["code"]);
                Assert.Equal("", (string)checkedfp["data"]["fps"][0]["error"]);
                Assert.Equal("发票信息不一致", (string)checkedfp["data"]["fps"][1]["error"]);
            }

            [Fact]
            public void TaxControlInfoStockAndDeviceStateComeFromThePlatform()
            {
                Login();
                JObject info = Main("Tax_ControlInfo", "{\"runmodel\":\"nono\",\"nsrsbh\":\"" + qysh + "\"}");
                Assert.Equal(200, (int)info["state"]["code"]);
                Assert.Equal("539912345678", (string)info["TaxControlInfo"]["skxx"][0]["sbbh"]);
                Assert.Equal(2, info["TaxControlInfo"]["skxx"][0]["pzsqxx"].Count());

                JObject stock = Main("SurplusStockQuery", "{\"runmodel\":\"nono\",\"nsrsbh\":\"" + qysh + "\",\"fjh\":\"0\",\"fpzl_dm\":\"0\"}");
                Assert.Equal(200, (int)stock["state"]["code"]);
                Assert.Equal("20", (string)stock["SurplusStockInvoiceInfo"][0]["zsyfs"]);

                Assert.Equal(200, (int)Main("SBConnectStatic", "{\"runmodel\":\"nono\",\"nsrsbh\":\"" + qysh + "\",\"fjh\":\"0\"}")["state"]["code"]);
                Assert.Equal(400, (int)Main("SBConnectStatic", "{\"runmodel\":\"nono\",\"nsrsbh\":\"" + qysh + "\",\"fjh\":\"9\"}")["state"]["code"]);
            }

            [Fact]
            public void IsRegisterAsksThePlatform()
            {
                string request = "{\"runmodel\":\"nono\",\"nsrsbh\":\"91130100REG0001\",\"type\":\"0\",\"dqbm\":\"130100\"}";
                JObject refused = Main("IsRegister", request);
                Assert.Equal(400, (int)refused["state"]["code"]);
                Assert.Equal("该企业未在平台注册", (string)refused["state"]["detail"]);

                platform.Register(new SalesPlatform.SalesPlatformServer.Company { taxNum = "91130100REG0001", account = "0", password = "130100" });
                Assert.Equal(200, (int)Main("IsRegister", request)["state"]["code"]);
            }

            [Fact]
            public void PrintInvoiceAsksThePlatformForThePrintData_NoPrintToolInstalled()
            {
                Login();
                JObject unknown = Main("PrintInvoice", "{\"runmodel\":\"nono\",\"nsrsbh\":\"" + qysh + "\",\"fpqqlsh\":\"000\"}");
                Assert.Equal(400, (int)unknown["state"]["code"]);
                Assert.Equal("打印失败，错误信息：未找到该发票", (string)unknown["state"]["detail"]);
                Assert.Equal(400, (int)Main("PrintExsis", "{\"runmodel\":\"nono\"}")["state"]["code"]);
            }
        }

        // devicecheck and jsbykp with the stand-in device plugged in as the Deduction tests plug it
        [Collection("Deduction")]
        public class DeviceCheck
        {
            [Fact]
            public void DevicecheckMatchesThePluggedDevice_OtherTaxNumberRefused_NoJsb()
            {
                using (new Deduction())
                {
                    Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
                    object funs = Activator.CreateInstance(type, true);
                    Func<string, string, JObject> main = (func, json) => JObject.Parse((string)type.GetMethod("main").Invoke(funs, new object[] { func, Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) }));

                    JObject ok = main("devicecheck", "{\"qysh\":\"91130100MA0TEST01X\",\"sbbh\":\"539912345678\",\"pwd\":\"12345678\"}");
                    Assert.Equal("200", (string)ok["data"]["code"]);
                    JObject other = main("devicecheck", "{\"qysh\":\"91130100OTHER0001\",\"pwd\":\"12345678\"}");
                    Assert.Equal("400", (string)other["data"]["code"]);
                    Assert.Equal("插入的税控设备与请求的不一致", (string)other["data"]["detail"]);

                    JObject jsb = main("jsbykp", "{}");
                    Assert.Equal("400", (string)jsb["data"]["code"]);
                    Assert.Equal("未检测到JSB设备", (string)jsb["data"]["detail"]);
                }
            }
        }

        [Fact]
        public void ComputeSplitsPriceAndTax_NegativeRateRefused()
        {
            Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
            object funs = Activator.CreateInstance(type, true);
            Func<string, JObject> compute = json => JObject.Parse((string)type.GetMethod("main").Invoke(funs, new object[] { "Compute", Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) }));

            JObject split = compute("{\"PriceTax\":{\"TaxInclusiveFlag\":\"1\",\"Quantity\":2,\"UnitPriceInclTax\":113,\"TaxRate\":0.13,\"change\":1}}");
            Assert.Equal(200, (int)split["state"]["code"]);
            Assert.Equal(200.0, (double)split["PriceTax"]["AmountExclTax"]);
            Assert.Equal(26.0, (double)split["PriceTax"]["TaxAmount"]);
            Assert.Equal(100.0, (double)split["PriceTax"]["UnitPriceExclTax"]);

            JObject refused = compute("{\"PriceTax\":{\"TaxInclusiveFlag\":\"1\",\"Quantity\":1,\"UnitPriceInclTax\":10,\"TaxRate\":-0.1,\"change\":1}}");
            Assert.Equal(400, (int)refused["state"]["code"]);
            Assert.Equal("税率不能小于零", (string)refused["state"]["detail"]);
        }

        [Fact]
        public void GetprogressAnswersAJobsProgress_AddProgressFeedsOpenurl()
        {
            Type type = Assembly.Load("QuaneTia").GetType("WinService.Funs");
            object funs = Activator.CreateInstance(type, true);
            Func<string, string, string> main = (func, data) => (string)type.GetMethod("main").Invoke(funs, new object[] { func, data });
            Func<string, string> b64 = json => Convert.ToBase64String(Encoding.UTF8.GetBytes(json));

            InterfaceModel.Progress.addProgress("job-progress-1", "91130100PRG", 1, 1, "获取票种信息中", 4);
            JObject progress = JObject.Parse(main("getprogress", b64("{\"id\":\"job-progress-1\"}")));
            Assert.Equal(200, (int)progress["state"]["code"]);
            Assert.Equal("25.00", (string)progress["data"]["percent"]);
            Assert.Equal("获取票种信息中", (string)progress["data"]["remark"]);
            Assert.Equal(400, (int)JObject.Parse(main("getprogress", b64("{\"id\":\"no-such-job\"}")))["state"]["code"]);

            // the plug-in browser is not installed: openurl starts its download and answers its progress
            Assert.Equal("200", main("AddProgress", "{\"name\":\"Browser\",\"progress\":\"42\"}"));
            JObject open = JObject.Parse(main("openurl", b64("{\"url\":\"http://127.0.0.1/\"}")));
            Assert.Equal(201, (int)open["state"]["code"]);
            Assert.Equal("42.00", (string)open["state"]["detail"]);
        }
    }
}
