using InterfaceModel;
using InterfaceModel.FPCModel;
using Newtonsoft.Json.Linq;
using SelteNia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    public class SelteNiaTests
    {
        [Fact]
        public void StoredInvoicesAreFoundByQuery()
        {
            var stored = new List<JToken>();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            new Thread(() =>
            {
                while (http.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = http.GetContext(); } catch { return; }
                    JObject req = JObject.Parse(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    string answer;
                    if (ctx.Request.Url.AbsolutePath == "/fapiao/fpxx/addFpxx")
                    {
                        lock (stored) stored.AddRange(req["fpxx"]);
                        answer = "{\"code\":\"200\",\"message\":\"\",\"data\":{\"cgzs\":\"" + ((JArray)req["fpxx"]).Count + "\",\"sbzs\":\"0\"}}";
                    }
                    else
                    {
                        int found = stored.FindAll(t => (string)t["xfsh"] == (string)req["qysh"] && (string)t["fphm"] == (string)req["fphm"]).Count;
                        answer = "{\"code\":\"200\",\"message\":\"\",\"data\":{\"total\":\"" + found + "\",\"current\":\"1\"}}";
                    }
                    byte[] body = Encoding.UTF8.GetBytes(answer);
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            try
            {
                File.WriteAllText(Path.Combine(Path.GetDirectoryName(new Uri(typeof(FPCService).Assembly.CodeBase).LocalPath), "SelteNia.ini"), "[config]\r\nfpcurl=http://127.0.0.1:" + port + "/\r\n");
                FPCService.urlbase = null;
                var fp = new FPXX();
                fp.FPC.fpxx.Add(new fpxx { fpdm = "1300000000", fphm = "00000001", jxxbs = "2", xfsh = "91130000000000000X" });
                fp.FPC.fpxx.Add(new fpxx { fpdm = "1300000000", fphm = "00000002", jxxbs = "2", xfsh = "91130000000000000X" });

                Assert.True(FPCService.addFpxx(fp, out string error), error);
                Assert.Contains("成功条数2", error);
                var data = new XxfpByPagedata();
                Assert.True(FPCService.searchXxfpDataByPage(new XxfpByPage { qysh = "91130000000000000X", fphm = "00000002" }, ref data, out error), error);
                Assert.Equal("1", data.total);

                http.Stop();
                Assert.False(FPCService.addFpxx(fp, out error));
                Assert.Equal("上传发票信息失败:网络异常;", error);
            }
            finally
            {
                if (http.IsListening) http.Stop();
            }
        }

        [Fact]
        public void AnUploadThePlatformRefusesWithoutCountsIsReportedAsFailed()
        {
            string url = "http://127.0.0.1:" + StartTests.FreePort() + "/";
            var http = new HttpListener();
            http.Prefixes.Add(url);
            http.Start();
            new Thread(() =>
            {
                while (http.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = http.GetContext(); } catch { return; }
                    byte[] body = Encoding.UTF8.GetBytes("{\"code\":\"300\",\"message\":\"上传失败\"}");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            try
            {
                FPCService.urlbase = url;
                var fp = new FPXX();
                fp.FPC.fpxx.Add(new fpxx { fpdm = "1300000000", fphm = "00000003", jxxbs = "2", xfsh = "91130000000000000X" });
                Assert.False(FPCService.addFpxx(fp, out string error));
                Assert.Equal("上传发票信息失败:成功条数0，失败条数0;", error);
            }
            finally
            {
                http.Stop();
                FPCService.urlbase = null;
            }
        }

        [Fact]
        public void CompaniesAreLookedUpAtTheDeductionPlatform()
        {
            var platform = new DeductionPlatform.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "platform.txt"));
            platform.Start(StartTests.FreePort());
            try
            {
                FPCService.jzkpurl = platform.Url;
                Assert.True(FPCService.khmhcx("91130100MA0TEST01X", "supplier two", out List<bdEntMessage> qys, out string error), error);
                Assert.Single(qys);
                Assert.Equal("91130300MA0SUPP02X", qys[0].qysh);
                Assert.Equal("Supplier Two Co.", qys[0].qymc);
                Assert.False(string.IsNullOrEmpty(qys[0].yhzh));
                Assert.True(FPCService.khmhcx("91130100MA0TEST01X", "MA0SUPP", out qys, out error), error);
                Assert.Equal(2, qys.Count);
                Assert.True(FPCService.khmhcx("91130100MA0TEST01X", "No Such Co.", out qys, out error), error);
                Assert.Empty(qys);
            }
            finally
            {
                platform.Stop();
                FPCService.jzkpurl = null;
            }
        }
    }
}
