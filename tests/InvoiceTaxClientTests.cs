using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using InvoiceTaxClient;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    [Collection("TaxCloudCfg.ini")]
    public class InvoiceTaxClientTests
    {
        // Main as CylaTix runs task xx: args[1] is the base64 request
        internal static JObject Run(string sblx, string runmodel, string qysh)
        {
            JObject req = new JObject
            {
                ["qymc"] = "测试企业", ["qysh"] = qysh, ["fjh"] = "0", ["zskl"] = "88888888", ["dqbm"] = "1300", ["sblx"] = sblx,
                ["progress"] = "", ["kssj"] = "2026-12-01", ["jssj"] = "2026-12-02", ["saveResout"] = "",
                ["data"] = new JObject { ["runmodel"] = runmodel, ["datamodel"] = "" }.ToString()
            };
            string txtmsg = "";
            InvoiceTaxClient.Program.Main(new[] { "CylaTix", Convert.ToBase64String(Encoding.UTF8.GetBytes(req.ToString())) }, ref txtmsg);
            return JObject.Parse(txtmsg);
        }

        [Fact]
        public void TokenFetchOrdersMissingItemsAndGetsATokenOnlyOncePaid()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new TaxCloudServer.Server();
            server.Start(port);
            try
            {
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "TaxCloudCfg.ini", "[taxcloud]\r\nurl=" + server.Url + "\r\n");
                string token, err;
                Assert.False(GetQyToken.getQyTokenFun("91130000TOK" + port, "20190010", "测试企业", "1300", out token, out err));
                Assert.Equal("", token);
                Assert.Equal("项目未开通", err);
                Assert.Equal("获取Token失败", (string)Run("0", "CXFPXX", "91130000RUN" + port)["message"]);

                TaxCloudServer.Server.Paid = true;
                Assert.True(GetQyToken.getQyTokenFun("91130000TOKP" + port, "20190010", "测试企业", "1300", out token, out err));
                Assert.Equal(32, token.Length);
            }
            finally
            {
                TaxCloudServer.Server.Paid = false;
                server.Stop();
            }
        }
    }

    // The tax UKey branch (sblx 4) reads the stand-in device (stubs/Devices) and needs no token.
    [Collection("TAXDEVICE_FILE")]
    public class InvoiceTaxClientUKeyTests
    {
        [DllImport("libdl.so.2")]
        static extern IntPtr dlopen(string path, int flags);

        [Fact]
        public void ReadsTheUKeyInvoicesOfThePeriodAndFailsWithNoKeyPluggedIn()
        {
            string file = Path.GetTempFileName();
            dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libtaxdevice.so"), 0x102);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxdevice.txt"), file, true);
            Environment.SetEnvironmentVariable("TAXDEVICE_FILE", file);
            try
            {
                JObject answer = InvoiceTaxClientTests.Run("4", "CXFPXX", "91130100MA0TEST01X");
                Assert.Equal("200", (string)answer["code"]);
                JArray fps = (JArray)JObject.Parse((string)answer["data"])["FPC"]["fpxx"];
                Assert.Equal(new[] { "00000001", "00000002" }, new[] { (string)fps[0]["fphm"], (string)fps[1]["fphm"] });
                Assert.Equal(2, fps.Count);

                File.Delete(file);
                answer = InvoiceTaxClientTests.Run("4", "XXTJCX", "91130100MA0TEST01X");
                Assert.Equal("400", (string)answer["code"]);
                Assert.Equal("调用失败，错误代码：-1", (string)answer["message"]);
            }
            finally
            {
                File.Delete(file);
                Environment.SetEnvironmentVariable("TAXDEVICE_FILE", null);
            }
        }
    }
}
