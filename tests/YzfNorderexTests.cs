using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using FaPiaoService.PellaTix.InternalInterface.YqdzGS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // 035's migration route (yqdz_norderex) for productType yzf against the payroll platforms'
    // stand-in ([dqbm] yzf_host); the results go to a listener at [dqbm] urlbase_cookie that keeps
    // the uploaded zips and the finish report.
    [Collection("config.ini")]
    public class YzfNorderexTests
    {
        const string C1001 = "91130100MA0YZF001X", C1002 = "91130200MA0YZF002X";

        class Migration : IDisposable
        {
            readonly PayrollPlatform.Platform platform = new PayrollPlatform.Platform(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "payroll.txt"));
            readonly HttpListener target = new HttpListener();
            public readonly List<byte[]> Zips = new List<byte[]>();
            public JObject Finish;

            public Migration()
            {
                platform.Start(0);
                string url = "http://127.0.0.1:" + StartTests.FreePort();
                target.Prefixes.Add(url + "/");
                target.Start();
                new Thread(() =>
                {
                    while (true)
                    {
                        HttpListenerContext c;
                        try { c = target.GetContext(); } catch { return; }
                        MemoryStream ms = new MemoryStream();
                        c.Request.InputStream.CopyTo(ms);
                        if (c.Request.Url.AbsolutePath.EndsWith("/finish"))
                            Finish = JObject.Parse(Encoding.UTF8.GetString(ms.ToArray()));
                        else
                            lock (Zips) Zips.Add(FilePart(ms.ToArray(), c.Request.ContentType));
                        byte[] ok = Encoding.UTF8.GetBytes("{\"code\":\"0\"}");
                        c.Response.OutputStream.Write(ok, 0, ok.Length);
                        c.Response.Close();
                    }
                }) { IsBackground = true }.Start();
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "config.ini", "[dqbm]\r\nyzf_host=" + platform.Url + "/yzf\r\nurlbase_cookie=" + url + "\r\n");
            }

            // the zip of a multipart post: from its first local header to the next boundary
            static byte[] FilePart(byte[] body, string contentType)
            {
                string text = Encoding.GetEncoding("ISO-8859-1").GetString(body);
                int start = text.IndexOf("PK\u0003\u0004");
                int end = text.IndexOf("\r\n--" + contentType.Substring(contentType.IndexOf("boundary=") + 9), start);
                return body.Skip(start).Take(end - start).ToArray();
            }

            public JObject WaitForFinish()
            {
                for (int i = 0; i < 200 && Finish == null; i++) Thread.Sleep(100);
                Assert.NotNull(Finish);
                return Finish;
            }

            public void Dispose()
            {
                target.Close();
                platform.Stop();
                File.Delete(AppDomain.CurrentDomain.BaseDirectory + "config.ini");
            }
        }

        static string Invoke(string func, object body, out string respStr, out string errMsg)
        {
            return YQDZGSSJQY.Invoke(JsonConvert.SerializeObject(new { func, body }), out respStr, out errMsg);
        }

        static Dictionary<string, string> Entries(byte[] zip)
        {
            using (ZipArchive a = new ZipArchive(new MemoryStream(zip)))
                return a.Entries.ToDictionary(e => e.FullName, e => { using (StreamReader r = new StreamReader(e.Open())) return r.ReadToEnd(); });
        }

        static Dictionary<string, byte[]> BinaryEntries(byte[] zip)
        {
            using (ZipArchive a = new ZipArchive(new MemoryStream(zip)))
                return a.Entries.ToDictionary(e => e.FullName, e => { MemoryStream m = new MemoryStream(); using (Stream s = e.Open()) s.CopyTo(m); return m.ToArray(); });
        }

        [Fact]
        public void YzfListsTheCompaniesAndMovesTheDeclarationsOfOne()
        {
            using (Migration m = new Migration())
            {
                Assert.Equal("41000", Invoke("getQYList", new { productType = "yzf", account = "yzf001", pwd = "wrong" }, out string respStr, out string errMsg));
                Assert.Equal("账号或密码错误", errMsg);

                Assert.Equal("10000", Invoke("getQYList", new { productType = "yzf", account = "yzf001", pwd = "Yzf12345" }, out respStr, out errMsg));
                JArray list = (JArray)JObject.Parse(respStr)["datagram"]["customerList"];
                Assert.Equal(new[] { C1001 }, list.Select(c => (string)c["nsrsbh"]));
                Assert.Equal("1301", (string)list[0]["dqbm"]);

                Assert.Equal("10000", Invoke("getQYXX", new { productType = "yzf", uuid = "u1", qyrqq = "202312", qyrqz = "202403", qyxx = new[] { new { qysh = C1001 }, new { qysh = "91130000MA0NOSUCH1" } } }, out respStr, out errMsg));
                JObject finish = m.WaitForFinish();
                Assert.Equal(C1001, (string)finish["success"]["List"][0]["qysh"]);
                Assert.Equal("91130000MA0NOSUCH1", (string)finish["absent"]["List"][0]["qysh"]);

                Dictionary<string, byte[]> zip = BinaryEntries(m.Zips.Single());
                Assert.Equal("石家庄云账示例商贸有限公司", (string)JObject.Parse(Encoding.UTF8.GetString(zip["QYXX.txt"]))["companyName"]);
                // the books open in 202401, so the months run from there; 202402's business report is not declared
                Dictionary<string, string> months = Entries(zip["202401-202403.zip"]);
                Assert.Equal(new[] { "202401.txt", "202402.txt", "202403.txt" }, months.Keys.OrderBy(k => k));
                JObject jan = JObject.Parse(months["202401.txt"]);
                Assert.Equal(JTokenType.Null, jan["scjy"].Type);
                Assert.Equal("20000.00", (string)jan["gzxj"]["data"]["ryxx"].Single(c => (string)c["location"] == "C3")["value"]);
                Assert.Equal("李四", (string)JObject.Parse(months["202402.txt"])["gzxj"]["data"]["ryxx"].Single(c => (string)c["location"] == "A2")["value"]);
                Assert.Equal("18000.00", (string)JObject.Parse(months["202403.txt"])["scjy"]["data"]["scjysdnssbb"].Single(c => (string)c["location"] == "B3")["value"]);
            }
        }

        [Fact]
        public void YzfMovesACompanyListedOnlyInAnEarlierMonthOfTheRange()
        {
            using (Migration m = new Migration())
            {
                // C1002 is served until 202402: the list of 2024-01..2024-03 names it, the last month's does not
                Assert.Equal("10000", Invoke("getQYList", new { productType = "yzf", account = "yzf001", pwd = "Yzf12345", qyrqq = "2024-01", qyrqz = "2024-03" }, out string respStr, out string errMsg));
                Assert.Contains(C1002, ((JArray)JObject.Parse(respStr)["datagram"]["customerList"]).Select(c => (string)c["nsrsbh"]));

                Invoke("getQYXX", new { productType = "yzf", uuid = "u2", qyrqq = "202401", qyrqz = "202403", qyxx = new[] { new { qysh = C1002 } } }, out respStr, out errMsg);
                Assert.Equal(C1002, (string)m.WaitForFinish()["success"]["List"].Single()["qysh"]);
            }
        }
    }
}
