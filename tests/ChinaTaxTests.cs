using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    [Collection("EtaxHost")]
    public class ChinaTaxTests
    {
        [Fact]
        public void InvoiceDetailQuerySendsTicketAndReadsReply_ExpiredSessionWithoutAccountFails()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            string path = "", cookie = "", body = "";
            string[] replies = { "{\"success\":true,\"message\":\"\"}", "{\"success\":false,\"message\":\"登录超时\"}" };
            Task server = Task.Run(() =>
            {
                foreach (string reply in replies)
                {
                    var ctx = listener.GetContext();
                    path = ctx.Request.Url.AbsolutePath;
                    cookie = ctx.Request.Headers["Cookie"];
                    body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    byte[] b = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                Type.GetType("ChinaTax.Business.EtaxPost, ChinaTax", true).GetField("Host").SetValue(null, url);
                var fpxxcx = Type.GetType("ChinaTax.Business.Query, ChinaTax", true).GetMethod("fpxxcx");
                object[] args = { "91130100X", "tgc1", "01", "01", "044001", "12345678", null, null };
                Assert.True((bool)fpxxcx.Invoke(null, args));
                Assert.Equal("/nsrfp/query/fpxxcx", path);
                Assert.Contains("DZSWJ_TGC=tgc1", cookie);
                Assert.Contains("\"fphm\":\"12345678\"", body);

                args = new object[] { "91130100X", "tgc1", "01", "01", "044001", "12345678", null, null };
                Assert.False((bool)fpxxcx.Invoke(null, args));
                Assert.Equal("TGC无效，登录失败", args[6]);
                server.Wait(5000);
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void LedgerQueriesAnswerTheStandInsInvoicesAndKinds()
        {
            string tgc;
            var platform = StartPlatformAndLogIn(out tgc);
            try
            {
                object[] args = { "91130100MA0TEST01X", tgc, "01", "00", "2026-10-01", "2026-10-31", "1", "40", null, null, "", "" };
                Assert.True((bool)Type.GetType("ChinaTax.Business.FPInfo, ChinaTax", true).GetMethod("fplbxx").Invoke(null, args));
                var bought = (InterfaceModel.fplbxx)args[9];
                Assert.Equal("2", bought.value.total);
                Assert.Equal(new[] { "20000001", "20000002" }, bought.value.result.ConvertAll(r => r.fphm));

                args = new object[] { "91130100MA0TEST01X", tgc, null, null };
                Assert.True((bool)Type.GetType("ChinaTax.Business.Nsrxx, ChinaTax", true).GetMethod("getpzhd").Invoke(null, args));
                Assert.Equal(new[] { "增值税专用发票", "增值税普通发票（电子）" }, ((InterfaceModel.ChinaTax.pzhd)args[3]).value.ConvertAll(k => k.fpzlmc));

                args = new object[] { "91130100MA0TEST01X", tgc, "130020413030000002", null, null, "" };
                Assert.True((bool)Type.GetType("ChinaTax.Business.fpweb, ChinaTax", true).GetMethod("dkxx_detail").Invoke(null, args));
                Assert.Equal("309.00", ((InterfaceModel.ChinaTax.dkxx_detail)args[4]).value.jshj);
            }
            finally
            {
                platform.Stop();
            }
        }

        [Fact]
        public void LedgerQueryOverMoreThanThreeMonthsFetchesTheChunksBoundaryDayOnce()
        {
            string tgc;
            var platform = StartPlatformAndLogIn(out tgc);
            try
            {
                // the first three months end on 2026-10-12, the day invoice 20000001 was issued
                object[] args = { "91130100MA0TEST01X", tgc, "01", "00", "2026-07-12", "2026-12-31", null, null };
                Assert.True((bool)Type.GetType("ChinaTax.Business.FPInfo, ChinaTax", true).GetMethod("fpxxAll").Invoke(null, args));
                var bought = (InterfaceModel.fplbxx)args[7];
                Assert.Equal(new[] { "20000001", "20000002", "20000003" }, bought.value.result.ConvertAll(r => r.fphm));
                Assert.Equal("3", bought.value.total);
            }
            finally
            {
                platform.Stop();
            }
        }

        [Fact]
        public void LedgerQueryOverMoreThanThreeMonthsFailsWhenAChunkFails()
        {
            string url = "http://127.0.0.1:" + StartTests.FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            string[] replies =
            {
                "{\"success\":true,\"message\":\"\",\"value\":{\"result\":[{\"fpdm\":\"044001\",\"fphm\":\"20000001\"}],\"total\":\"1\"}}",
                "{\"success\":false,\"message\":\"系统繁忙\"}"
            };
            Task server = Task.Run(() =>
            {
                foreach (string reply in replies)
                {
                    var ctx = listener.GetContext();
                    byte[] b = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                Type.GetType("ChinaTax.Business.EtaxPost, ChinaTax", true).GetField("Host").SetValue(null, url);
                object[] args = { "91130100X", "tgc1", "01", "00", "2026-07-12", "2026-12-31", null, null };
                Assert.False((bool)Type.GetType("ChinaTax.Business.FPInfo, ChinaTax", true).GetMethod("fpxxAll").Invoke(null, args));
                Assert.Equal("系统繁忙", args[6]);
                Assert.Equal(new[] { "20000001" }, ((InterfaceModel.fplbxx)args[7]).value.result.ConvertAll(r => r.fphm));
                server.Wait(5000);
            }
            finally
            {
                listener.Close();
            }
        }

        /// <summary>The ledger stand-in on a free port, its e-tax login, and ChinaTax pointed at it.</summary>
        static DeductionPlatform.Server StartPlatformAndLogIn(out string tgc)
        {
            var platform = new DeductionPlatform.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "platform.txt"));
            platform.Start(StartTests.FreePort());
            try
            {
                string login = new WebClient().UploadString(platform.Url + "login", "{\"nsrsbh\":\"91130100MA0TEST01X\",\"account\":\"130100199001010011\",\"password\":\"Etax1234\"}");
                tgc = (string)Newtonsoft.Json.Linq.JObject.Parse(login)["value"]["DZSWJ_TGC"];
            }
            catch
            {
                platform.Stop();
                throw;
            }
            Type.GetType("ChinaTax.Business.EtaxPost, ChinaTax", true).GetField("Host").SetValue(null, platform.Url);
            return platform;
        }
    }
}
