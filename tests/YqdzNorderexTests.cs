using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using FaPiaoService.PellaTix.InternalInterface.YqdzGS;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // 035 yqdz_norderex (YQDZGSSJQY.Invoke) for the products yqdz, yqzs and yzf against the payroll-tax
    // platforms' stand-in (config.ini [dqbm] yqdz_host, yqzs_host, yqzs_uc_host, yzf_host), its results
    // uploaded to the e-tax stand-in ([dqbm] urlbase_cookie).
    [Collection("config.ini")]
    public class YqdzNorderexTests : IDisposable
    {
        readonly PayrollPlatform.Platform platform = new PayrollPlatform.Platform(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "payroll.txt"));
        readonly EtaxPortal.Portal etax = new EtaxPortal.Portal(0);

        public YqdzNorderexTests()
        {
            platform.Start(0);
            etax.Start();
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "config.ini", "[dqbm]\r\nyqdz_host=" + platform.Url + "/yqdz\r\nyqzs_host=" + platform.Url
                + "/yqcs\r\nyqzs_uc_host=" + platform.Url + "/uc\r\nyzf_host=" + platform.Url + "/yzf\r\nurlbase_cookie=http://127.0.0.1:" + etax.Port + "\r\n");
        }

        public void Dispose()
        {
            platform.Stop();
            etax.Stop();
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "config.ini");
        }

        static string Invoke(string func, object body, out string respStr, out string errMsg)
        {
            return YQDZGSSJQY.Invoke(new JObject { { "func", func }, { "body", JObject.FromObject(body) } }.ToString(), out respStr, out errMsg);
        }

        // getQYXX of the companies over qyrqq..qyrqz: waits for the run's report and returns it
        JObject Migrate(string product, string qyrqq, string qyrqz, params string[] qysh)
        {
            string uuid = Guid.NewGuid().ToString("N");
            Assert.Equal("10000", Invoke("getQYXX", new { productType = product, uuid, qyrqq, qyrqz, qyxx = qysh.Select(q => new { qysh = q }) }, out _, out _));
            for (int i = 0; i < 300 && !etax.Finished.Any(f => (string)f["uuid"] == uuid); i++) Thread.Sleep(100);
            return etax.Finished.Single(f => (string)f["uuid"] == uuid);
        }

        static string Entry(byte[] zip, string name)
        {
            using (ZipArchive a = new ZipArchive(new MemoryStream(zip)))
            using (StreamReader r = new StreamReader(a.GetEntry(name).Open(), Encoding.UTF8))
                return r.ReadToEnd();
        }

        [Fact]
        public void YqdzListsTheCompaniesAndMovesOneIntoTheEtax()
        {
            Assert.Equal("41000", Invoke("getQYList", new { productType = "yqdz", account = "13900000001", pwd = "wrong" }, out _, out string wrong));
            Assert.Contains("账号或密码错误", wrong);

            Assert.Equal("10000", Invoke("getQYList", new { productType = "yqdz", account = "13900000001", pwd = "Yqdz1234" }, out string list, out string errMsg));
            JArray customers = (JArray)JObject.Parse(list)["datagram"]["customerList"];
            Assert.Equal(new[] { "91440300MA5YQDZ01X", "91440300MA5YQDZ02X" }, customers.Select(c => (string)c["taxNo"]));

            JObject report = Migrate("yqdz", "202601", "202603", "91440300MA5YQDZ02X");
            Assert.True((string)report["success"]["count"] == "1", report.ToString());
            Assert.Equal("成功", (string)report["success"]["List"][0]["msg"]);
            EtaxPortal.Portal.Upload upload = etax.Uploads.Single(u => u.Uuid == (string)report["uuid"]);
            Assert.Equal("yqdz", upload.ProductType);
            Assert.Contains("王测试", Entry(upload.Zip, "YGXX.txt"));
            // a month of salary (202602) and a quarter of business income ending 202603
            using (ZipArchive a = new ZipArchive(new MemoryStream(upload.Zip)))
            using (MemoryStream inner = new MemoryStream())
            {
                a.GetEntry("202602-202603.zip").Open().CopyTo(inner);
                JObject march = JObject.Parse(Entry(inner.ToArray(), "202603.txt"));
                Assert.Equal("440305198512203314", (string)march["scjy"][0]["licenseNumber"]);
                JObject february = JObject.Parse(Entry(inner.ToArray(), "202602.txt"));
                Assert.Equal(6000m, (decimal)february["gzxj"]["income"]);
            }
        }

        [Fact]
        public void YqdzReportsTheMigrationWhenAnEntryLacksItsTaxNumber()
        {
            Assert.Equal("10000", Invoke("getQYList", new { productType = "yqdz", account = "13900000001", pwd = "Yqdz1234" }, out _, out _));
            string uuid = Guid.NewGuid().ToString("N");
            Assert.Equal("10000", Invoke("getQYXX", new { productType = "yqdz", uuid, qyrqq = "202601", qyrqz = "202603", qyxx = new object[] { new { qysh = "91440300MA5YQDZ02X" }, new { } } }, out _, out _));
            for (int i = 0; i < 300 && !etax.Finished.Any(f => (string)f["uuid"] == uuid); i++) Thread.Sleep(100);
            Assert.Equal("1", (string)etax.Finished.Single(f => (string)f["uuid"] == uuid)["success"]["count"]);
        }

        [Fact]
        public void YqzsListsTheCompaniesAndMovesOneIntoTheEtax()
        {
            Assert.Equal("10000", Invoke("getQYList", new { productType = "yqzs", account = "13900000002", pwd = "Yqzs1234" }, out string list, out string errMsg));
            Assert.Equal("91440100MA5YQZS01X", (string)JObject.Parse(list)["datagram"]["customerList"][0]["taxNo"]);

            JObject report = Migrate("yqzs", "202601", "202603", "91440100MA5YQZS01X");
            Assert.True((string)report["success"]["count"] == "1", report.ToString());
            EtaxPortal.Portal.Upload upload = etax.Uploads.Single(u => u.Uuid == (string)report["uuid"]);
            Assert.Equal(new[] { "QYXX.txt", "YGXX.txt", "202601-202602.zip" }, upload.Entries);
        }

        const string C1001 = "91130100MA0YZF001X", C1002 = "91130200MA0YZF002X";

        [Fact]
        public void YzfListsTheCompaniesAndMovesTheDeclarationsOfOne()
        {
            Assert.Equal("41000", Invoke("getQYList", new { productType = "yzf", account = "yzf001", pwd = "wrong" }, out string respStr, out string errMsg));
            Assert.Equal("账号或密码错误", errMsg);

            Assert.Equal("10000", Invoke("getQYList", new { productType = "yzf", account = "yzf001", pwd = "Yzf12345" }, out respStr, out errMsg));
            JArray list = (JArray)JObject.Parse(respStr)["datagram"]["customerList"];
            Assert.Equal(new[] { C1001 }, list.Select(c => (string)c["nsrsbh"]));
            Assert.Equal("1301", (string)list[0]["dqbm"]);

            JObject finish = Migrate("yzf", "202312", "202403", C1001, "91130000MA0NOSUCH1");
            Assert.Equal(C1001, (string)finish["success"]["List"][0]["qysh"]);
            Assert.Equal("91130000MA0NOSUCH1", (string)finish["absent"]["List"][0]["qysh"]);

            byte[] zip = etax.Uploads.Single(u => u.Uuid == (string)finish["uuid"]).Zip;
            Assert.Equal("石家庄云账示例商贸有限公司", (string)JObject.Parse(Entry(zip, "QYXX.txt"))["companyName"]);
            // the books open in 202401, so the months run from there; 202402's business report is not declared
            using (ZipArchive a = new ZipArchive(new MemoryStream(zip)))
            using (MemoryStream inner = new MemoryStream())
            {
                a.GetEntry("202401-202403.zip").Open().CopyTo(inner);
                JObject jan = JObject.Parse(Entry(inner.ToArray(), "202401.txt"));
                Assert.Equal(JTokenType.Null, jan["scjy"].Type);
                Assert.Equal("20000.00", (string)jan["gzxj"]["data"]["ryxx"].Single(c => (string)c["location"] == "C3")["value"]);
                Assert.Equal("李四", (string)JObject.Parse(Entry(inner.ToArray(), "202402.txt"))["gzxj"]["data"]["ryxx"].Single(c => (string)c["location"] == "A2")["value"]);
                Assert.Equal("18000.00", (string)JObject.Parse(Entry(inner.ToArray(), "202403.txt"))["scjy"]["data"]["scjysdnssbb"].Single(c => (string)c["location"] == "B3")["value"]);
            }
        }

        [Fact]
        public void YzfMovesACompanyListedOnlyInAnEarlierMonthOfTheRange()
        {
            // C1002 is served until 202402: the list of 2024-01..2024-03 names it, the last month's does not
            Assert.Equal("10000", Invoke("getQYList", new { productType = "yzf", account = "yzf001", pwd = "Yzf12345", qyrqq = "2024-01", qyrqz = "2024-03" }, out string respStr, out string errMsg));
            Assert.Contains(C1002, ((JArray)JObject.Parse(respStr)["datagram"]["customerList"]).Select(c => (string)c["nsrsbh"]));
            Assert.Equal(C1002, (string)Migrate("yzf", "202401", "202403", C1002)["success"]["List"].Single()["qysh"]);
        }
    }
}
