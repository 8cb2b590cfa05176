using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using RenleDex;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class RenleDexTests
    {
        [Fact]
        public void ResponseStringIsUnzippedAndReadInItsCharset()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                var serve = Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    var ms = new MemoryStream();
                    using (var gz = new GZipStream(ms, CompressionMode.Compress, true))
                    {
                        byte[] text = Encoding.GetEncoding("GB18030").GetBytes("企业列表");
                        gz.Write(text, 0, text.Length);
                    }
                    ctx.Response.AddHeader("Content-Type", "text/plain; charset=GB18030; x=1");
                    ctx.Response.AddHeader("Content-Encoding", "gzip");
                    ctx.Response.OutputStream.Write(ms.ToArray(), 0, (int)ms.Length);
                    ctx.Response.Close();
                });
                var req = (HttpWebRequest)WebRequest.Create(prefix + "qy");
                using (var resp = (HttpWebResponse)req.GetResponse())
                {
                    Assert.Equal("企业列表", resp.GetResponseStringQY());
                }
                serve.Wait();
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>A local portal for the nnydz client: replies by path, the customer export as an xls.</summary>
        static string Portal(Dictionary<string, object> replies, System.Action run)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            RenleDex.CommonBase.PublicVar.NnydzUrl = "http://127.0.0.1:" + port + "/";
            var asked = new StringBuilder();
            var serve = Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch (System.Exception) { return; }
                    string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
                    lock (asked) asked.Append(path).Append(' ');
                    object r = replies.ContainsKey(path) ? replies[path] : "{\"code\":0,\"data\":\"ok\"}";
                    byte[] b = r as byte[] ?? Encoding.UTF8.GetBytes((string)r);
                    ctx.Response.ContentType = r is byte[] ? "application/vnd.ms-excel" : "application/json;charset=UTF-8";
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            });
            try { run(); }
            finally { listener.Stop(); }
            return asked.ToString();
        }

        [Fact]
        public void CompanyListIsAskedForACaptchaFirst()
        {
            string resp = null, err = null, code = null;
            Portal(new Dictionary<string, object> { { "allow/createVCode", new byte[] { 0x89, 0x50, 0x4E, 0x47 } } }, () =>
                code = NORDEREXClass.Invoke("{\"func\":\"getQYList\",\"body\":{\"productType\":\"nnydz\",\"account\":\"a\",\"pwd\":\"p\"}}", out resp, out err));
            Assert.Equal("31000", code);
            Assert.Equal("iVBORw==", resp);
        }

        [Fact]
        public void CompanyListIsReadFromEveryTeamsCustomerExport()
        {
            var book = new HSSFWorkbook();
            var sheet = book.CreateSheet();
            sheet.CreateRow(0).CreateCell(0).SetCellValue("客户列表");
            string[][] rows = { new[] { "客户编码", "客户名称", "统一社会信用代码" }, new[] { "K01", "甲公司", "91130100MA0000001X" }, new[] { "K02", "乙公司", "" } };
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < 3; c++)
                    (sheet.GetRow(r + 1) ?? sheet.CreateRow(r + 1)).CreateCell(c).SetCellValue(rows[r][c]);
            var xls = new MemoryStream();
            book.Write(xls);
            string resp = null, err = null, code = null;
            string asked = Portal(new Dictionary<string, object>
            {
                { "company/listTeam", "{\"code\":200,\"data\":[{\"companyId\":\"T1\"}]}" },
                { "customer/export.do", xls.ToArray() },
            }, () => code = NORDEREXClass.Invoke("{\"func\":\"getQYList\",\"body\":{\"productType\":\"nnydz\",\"account\":\"a\",\"pwd\":\"p\",\"captcha\":\"1234\"}}", out resp, out err));
            Assert.Equal("10000", code);
            var list = JArray.Parse(resp);
            Assert.Single(list);
            Assert.Equal("91130100MA0000001X", (string)list[0]["qysh"]);
            Assert.Equal("甲公司", (string)list[0]["qyName"]);
            Assert.Equal("T1", (string)list[0]["jcfwCompanyId"]);
            Assert.Contains("allow/login check/login_resfunc sso/newLogin company/listTeam company/changeDzCompany customer/export.do user/getToken swch/ssoYdzLogin", asked);
        }

        /// <summary>a 61617 yqdz_norderex call of productType nnydz: func and body</summary>
        static string Norderex(string func, object body, out string resp, out string err)
        {
            JObject b = JObject.FromObject(body);
            b["productType"] = "nnydz";
            return FaPiaoService.PellaTix.InternalInterface.YqdzGS.YQDZGSSJQY.Invoke(new JObject { ["func"] = func, ["body"] = b }.ToString(), out resp, out err);
        }

        /// <summary>the payroll platform, started, with the nnydz portal and the upload address pointed at it</summary>
        static PayrollPlatform.Platform StartPayroll()
        {
            var platform = new PayrollPlatform.Platform(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "payroll.txt"));
            platform.Start(0);
            RenleDex.CommonBase.PublicVar.NnydzUrl = platform.Url + "/nnydz/";
            RenleDex.CommonBase.PublicVar.QyUploadUrl = platform.Url + "/upload";
            return platform;
        }

        /// <summary>the upload of that name, waited for up to 30 s, as getQYXX migrates in the background</summary>
        static string AwaitUpload(PayrollPlatform.Platform platform, string name)
        {
            string last = null;
            for (int i = 0; i < 300 && last == null; i++, System.Threading.Thread.Sleep(100))
                last = platform.Uploaded(name);
            return last;
        }

        [Fact]
        public void NnydzCompaniesAreListedAfterTheCaptchaAndTheirWagesAndBusinessIncomeUploaded()
        {
            var platform = StartPayroll();
            try
            {
                Assert.Equal("31000", Norderex("getQYList", new { account = "13900000001", pwd = "Nnydz123" }, out string resp, out string err));
                Assert.StartsWith("iVBORw0KGgo", resp);
                Assert.Equal("10000", Norderex("getQYList", new { account = "13900000001", pwd = "Nnydz123", captcha = platform.LastCaptcha }, out resp, out err));
                var list = JArray.Parse(resp);
                Assert.Equal(new[] { "91130100MA0NNY001X", "91130100MA0NNY002X", "91130600MA0NNY003X" }, list.Select(q => (string)q["qysh"]));
                Assert.Equal("T200", (string)list[2]["jcfwCompanyId"]);
                JArray qyxx = new JArray(list.Take(2).Select((q, i) => new JObject { ["qysh"] = q["qysh"], ["qyName"] = q["qyName"], ["jcfwQyId"] = q["jcfwQyId"], ["jcfwCompanyId"] = q["jcfwCompanyId"], ["id"] = i, ["jysdBz"] = i == 0 ? "N" : "Y", ["nsqxDm"] = "08", ["zrwLsh"] = "Z1" }));
                Assert.Equal("10000", Norderex("getQYXX", new { frwLsh = "F1", qyrqq = "202403", qyrqz = "202406", qyxx }, out resp, out err));
                string last = AwaitUpload(platform, "91130100MA0NNY002X_F1_Z1_202406_BUSINESS");
                Assert.Equal(3, JObject.Parse(platform.Uploaded("91130100MA0NNY001X_F1_Z1_BASE"))["nsrjcxx"].Count());
                var zhsd = JObject.Parse(platform.Uploaded("91130100MA0NNY001X_F1_Z1_202403_BUSINESS"))["zhsd"].Single(z => (string)z["zjhm"] == "130102198503151234");
                Assert.Equal(new[] { "66000.00", "330.00", "324.00", "2024-04" }, new[] { (string)zhsd["ljsre"], (string)zhsd["skjsYjne"], (string)zhsd["skjsYbtse"], (string)zhsd["sbyf"] });
                var jysd = JObject.Parse(last)["jysd"].Single(j => (string)j["zjhm"] == "130103197902023456");
                Assert.Equal(new[] { "110100.00", "3105.00", "8415.00" }, new[] { (string)jysd["ynssde"], (string)jysd["hxzgyjse"], (string)jysd["ybtse"] });
            }
            finally
            {
                platform.Stop();
            }
        }

        [Fact]
        public void ACompanyEntryLackingAFieldLeavesTheNextCompaniesMigrated()
        {
            var platform = StartPayroll();
            try
            {
                Norderex("getQYList", new { account = "13900000001", pwd = "Nnydz123" }, out string resp, out string err);
                Assert.Equal("10000", Norderex("getQYList", new { account = "13900000001", pwd = "Nnydz123", captcha = platform.LastCaptcha }, out resp, out err));
                var list = JArray.Parse(resp);
                // the first entry carries no jysdBz
                JArray qyxx = new JArray(list.Take(2).Select((q, i) => new JObject { ["qysh"] = q["qysh"], ["qyName"] = q["qyName"], ["jcfwQyId"] = q["jcfwQyId"], ["jcfwCompanyId"] = q["jcfwCompanyId"], ["id"] = i, ["nsqxDm"] = "08", ["zrwLsh"] = "Z1" }));
                qyxx[1]["jysdBz"] = "Y";
                Assert.Equal("10000", Norderex("getQYXX", new { frwLsh = "F2", qyrqq = "202403", qyrqz = "202403", qyxx }, out resp, out err));
                string last = AwaitUpload(platform, "91130100MA0NNY002X_F2_Z1_202403_BUSINESS");
                Assert.NotNull(last);
                Assert.Null(platform.Uploaded("91130100MA0NNY001X_F2_Z1_BASE"));
            }
            finally
            {
                platform.Stop();
            }
        }

        [Fact]
        public void AnUnsetPortalAddressIsToldAsNoHttpAddress()
        {
            RenleDex.CommonBase.PublicVar.NnydzUrl = "";
            Assert.Equal("41000", Norderex("getQYList", new { account = "a", pwd = "p" }, out string resp, out string err));
            Assert.Equal("验证码获取失败：The URI prefix is not recognized.", err);
        }

        [Fact]
        public void AFailedCompanyListTellsThePortalsReason()
        {
            string resp = null, err = null, code = null;
            Portal(new Dictionary<string, object> { { "company/listTeam", "{\"code\":500,\"msg\":\"团队列表获取失败\"}" } }, () =>
                code = Norderex("getQYList", new { account = "a", pwd = "p", captcha = "1234" }, out resp, out err));
            Assert.Equal("41000", code);
            Assert.Equal("企业信息获取失败：团队列表获取失败", err);
        }
    }
}
